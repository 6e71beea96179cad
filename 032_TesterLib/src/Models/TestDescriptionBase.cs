/*
 * Describes each test type: its display name, its XML tag, its report folder, and how to create
 * its model, runner and view. The static factory maps the XML tag stored with a test to a new
 * description instance. That instance then builds the model and fills it from the XML node. The
 * PTP description creates its view once and reuses it.
 */
using GeneralServices;
using System;
using System.Windows.Controls;
using System.Xml;
using TesterLib.Tests;
using TesterLib.Views;

namespace TesterLib.Models
{
    public abstract class TestDescriptionBase
    {
        public const string TestTypeXmlTag = "_TestType";

        public abstract string TestName { get; }
        public abstract string XmlTag { get; }
        public abstract string ReportFolderName { get; }

        public abstract TestBaseModel CreateTest();
        public abstract TestBaseModel CreateFromXML(System.Xml.XmlNode testNode, bool readBaseOnly);
        internal abstract RunTestBase CreateRunner();
        internal abstract UserControl GetViewInstance();

        /// <summary>
        /// Factory method - creates and returns the proper object according to the given xml tag.
        /// </summary>
        public static TestDescriptionBase DescriptionByXmlName(string xmlName)
        {
            // Each call returns a new description, so per-instance state such as a cached view is
            // not shared between calls; any unknown tag throws.
            switch (xmlName)
            {
                case TestDescriptionPTP.Tag: return new TestDescriptionPTP();
                case "ConstVelRipple": return new TestDescriptionConstVel();
                case "Jitter": return new TestDescriptionJitter();
                case "Ident": return new TestDescriptionIdent();
                    
                default: throw new ArgumentOutOfRangeException("Unknown TestType: " + xmlName);
            }
        }

        /// <summary>
        /// The default does no post-processing and returns null.
        /// </summary>
        internal virtual string PostProcess(RunSequence rs, string fileNoExt)
        {
            return null;
        }
    }

    //******************************** PTP TEST DESCRIPTION *******************************************
    public class TestDescriptionPTP : TestDescriptionBase
    {
        public const string Name = "PTP Settling";
        public const string Tag = "PTP";
        
        private UserControl _ViewInstance;
        
        public override string TestName
        {
            get { return Name; }
        }

        public override string XmlTag
        {
            get { return Tag; }
        }

        public override string ReportFolderName
        {
            // For the PTP tag this gives "TesterPTPOutput".
            get { return "Tester" + XmlTag + "Output"; }
        }

        public override TestBaseModel CreateTest()
        {
            return new TestPtpModel();
        }

        public override TestBaseModel CreateFromXML(System.Xml.XmlNode testNode, bool readBaseOnly)
        {
            // A fresh model is filled from the node, so any value missing from the XML keeps the
            // model's default.
            var ret = CreateTest();
            ret.ReadFromXML(testNode, readBaseOnly);
            return ret;
        }

        internal override RunTestBase CreateRunner()
        {
            return new RunTestPtp();
        }

        internal override UserControl GetViewInstance()
        {
            // Created on first request and then returned on every later call to this description
            // instance.
            if (_ViewInstance == null)
                _ViewInstance = new PtpMotionView();
            
            return _ViewInstance;
        }
    }
}
