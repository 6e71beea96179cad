/*
 * Three test descriptions, one per test kind, each a factory tied to a name and an XML tag. Each
 * creates empty or XML-loaded models, a runner, a cached settings view and the report
 * post-processing. The three differ only in these types and in what PostProcess returns.
 */
using System.Windows.Controls;
using TesterLib.Tests;
using TesterLib.Views;

namespace TesterLib.Models
{
    //******************************** CONSTANT VELOCITY TEST DESCRIPTION *****************************
    public class TestDescriptionConstVel : TestDescriptionBase
    {
        public const string Name = "Constant Velocity Ripple";
        public const string Tag = "ConstVelRipple";

        private UserControl _ViewInstance;

        public override string TestName => Name;
        public override string XmlTag => Tag;
        /// <summary>
        /// The folder name is built from the tag, for example "TesterConstVelRippleOutput".
        /// </summary>
        public override string ReportFolderName => "Tester" + XmlTag + "Output";

        public override TestBaseModel CreateTest() => new TestConstVelModel();

        public override TestBaseModel CreateFromXML(System.Xml.XmlNode testNode, bool readBaseOnly)
        {
            // A fresh model is created and then fills itself from the node, so defaults remain for
            // any node that is absent.
            var ret = CreateTest();
            ret.ReadFromXML(testNode, readBaseOnly);
            return ret;
        }

        internal override RunTestBase CreateRunner() => new RunTestConstVel();

        /// <summary>
        /// One view per description object, created on first request and reused afterwards.
        /// </summary>
        internal override UserControl GetViewInstance() => _ViewInstance ??= new ConstVelMotionView();

        internal override string PostProcess(RunSequence rs, string fileNoExt)
        {
            PostProcessHelper.ConstVel(rs.TestsS.Tests, fileNoExt, TestName);
            // Post-processing writes through the helper and returns null; the identification
            // description returns the helper's string instead.
            return null;
        }
    }

    //******************************** JITTER TEST DESCRIPTION ****************************************
    public class TestDescriptionJitter : TestDescriptionBase
    {
        public const string Name = "Jitter";
        public const string Tag = "Jitter";

        private UserControl _ViewInstance;

        public override string TestName => Name;
        public override string XmlTag => Tag;
        public override string ReportFolderName => "Tester" + XmlTag + "Output";

        public override TestBaseModel CreateTest() => new TestJitterModel();

        public override TestBaseModel CreateFromXML(System.Xml.XmlNode testNode, bool readBaseOnly)
        {
            var ret = CreateTest();
            ret.ReadFromXML(testNode, readBaseOnly);
            return ret;
        }

        internal override RunTestBase CreateRunner() => new RunTestJitter();

        internal override UserControl GetViewInstance() => _ViewInstance ??= new JitterView();

        /// <summary>
        /// Same as constant velocity but with the jitter helper; the result is always null.
        /// </summary>
        internal override string PostProcess(RunSequence rs, string fileNoExt)
        {
            PostProcessHelper.ConstJitter(rs.TestsS.Tests, fileNoExt, TestName);
            return null;
        }
    }

    //******************************** IDENTIFICATION TEST DESCRIPTION ********************************
    public class TestDescriptionIdent : TestDescriptionBase
    {
        public const string Name = "Identification";
        public const string Tag = "Ident";

        /// <summary>
        /// Typed as IdentView so CreateRunner can reach StatusesVM; the cast there always holds
        /// because this field only ever holds an IdentView.
        /// </summary>
        private IdentView _ViewInstance;

        public override string TestName => Name;
        public override string XmlTag => Tag;
        public override string ReportFolderName => "Tester" + XmlTag + "Output";

        public override TestBaseModel CreateTest() => new TestIdentModel();

        public override TestBaseModel CreateFromXML(System.Xml.XmlNode testNode, bool readBaseOnly)
        {
            var ret = CreateTest();
            ret.ReadFromXML(testNode, readBaseOnly);
            return ret;
        }

        /// <summary>The runner reports the sinusoid identification progress to the view's statuses.</summary>
        internal override RunTestBase CreateRunner() => new RunTestIdent(((IdentView)GetViewInstance()).StatusesVM);

        /// <summary>
        /// Calling CreateRunner builds the view if needed, so the runner and the displayed view
        /// share one StatusesVM.
        /// </summary>
        internal override UserControl GetViewInstance() => _ViewInstance ??= new IdentView();

        /// <summary>
        /// Returns the identification helper's string result, unlike the other two descriptions.
        /// </summary>
        internal override string PostProcess(RunSequence rs, string fileNoExt) => PostProcessHelper.Ident(rs, fileNoExt);
    }
}
