/*
 * Identification test model: one axis is identified by sinusoids or by the fast method, using an
 * IdentSetup and a fast setup built over it. Changing the axis or method rebuilds the description.
 * Unlike the motion tests, it writes and closes its own XML section, including the failures
 * threshold.
 */
using GeneralServices;
using IdentificationLib;
using IdentificationLib.FastIdent;
using IdentificationLib.TransferFunction;
using System.Collections.Generic;
using System.Xml;

namespace TesterLib.Models
{
    /// <summary>The two ways an identification test runs.</summary>
    public enum Identification
    {
        Sinusoid,
        Fast,
    }

    /// <summary>
    /// An identification (frequency response) of one axis, by sinusoids or the fast method, with
    /// the identification's own setup; the report compares it with the reference plants.
    /// </summary>
    public class TestIdentModel : TestBaseModel
    {
        private string _AxisToTest = "A";
        private Identification _IdentType;

        public TestIdentModel()
        {
            // The fast setup is built over this same Setup instance.
            Setup = new IdentSetup(new IdentState(null));
            FastIdentSetup = new FastIdentSetupM(Setup);
        }

        public string AxisToTest
        {
            get => _AxisToTest;
            set { DataChanged = true; _AxisToTest = value; OnPropertyChanged(nameof(AxisToTest)); SetTestDescription(); }
        }

        public Identification IdentType
        {
            get => _IdentType;
            set { DataChanged = true; _IdentType = value; OnPropertyChanged(nameof(IdentType)); SetTestDescription(); }
        }

        public IdentSetup Setup { get; }
        public FastIdentSetupM FastIdentSetup { get; }

        public bool IsRunInClosedLoop() => Setup.CommonM.RunInClosedLoop;

        private void SetTestDescription()
        {
            // For example, axis "A" with Fast gives "A axis, Fast".
            TestDescription = $"{AxisToTest} axis, {IdentType}";
        }

        internal override List<string> GetTestAxes() => new List<string> { AxisToTest };

        /// <summary>
        /// Returns a new list, so callers can change it without touching BrowseFileM.Parameters.
        /// </summary>
        internal override List<string> GetParametersForBackup() => new List<string>(BrowseFileM.Parameters);

        public override List<List<object>> GetTestDefinitions()
        {
            var result = base.GetTestDefinitions();
            result.Add(new List<object> { "Tested axis:", AxisToTest, "Identification:", IdentType.ToString() });
            return result;
        }

        public override object Clone()
        {
            // The initializer goes through the setters, so the clone is marked changed and its
            // description rebuilt; locations and the parameters file are copied afterwards.
            var result = new TestIdentModel
            {
                TestName = TestName,
                FailuresThreshold = FailuresThreshold,
                AxisToTest = AxisToTest,
                IdentType = IdentType
            };
            for (int i = 0; i < LocationAxes.Count; i++)
            {
                result.LocationAxes[i].IsAvailable = LocationAxes[i].IsAvailable;
                result.LocationAxes[i].StartLocation = LocationAxes[i].StartLocation;
            }
            result.BrowseFileM.ParamsFileUsed = BrowseFileM.ParamsFileUsed;
            result.BrowseFileM.ParamsFile = BrowseFileM.ParamsFile;
            return result;
        }

        public override void WriteToXML(XmlTextWriterExt writer)
        {
            // This class opens and closes its section itself. FailuresThreshold is written here
            // because the base writes no such node, and the base reader restores it.
            writer.StartSection(TestModelStr, 2);
            base.WriteToXML(writer);
            writer.WriteNode(nameof(AxisToTest), AxisToTest, 3, false);
            writer.WriteNode(nameof(IdentType), IdentType.ToString(), 3, false);
            writer.WriteNode(nameof(FailuresThreshold), FailuresThreshold.ToString(), 3, false);
            writer.EndSection(2);
        }

        internal override void ReadFromXML(XmlNode testNode, bool readBaseOnly)
        {
            base.ReadFromXML(testNode, readBaseOnly);
            // With readBaseOnly, only the common nodes are read; the axis and method keep their
            // defaults.
            if (readBaseOnly)
                return;
            foreach (XmlNode node in testNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case nameof(AxisToTest): AxisToTest = node.InnerText; break;
                    // The method is stored by enum name, so "Sinusoid" or "Fast" round-trips;
                    // Enum.Parse throws on any other text.
                    case nameof(IdentType): IdentType = (Identification)System.Enum.Parse(typeof(Identification), node.InnerText); break;
                }
            }
        }
    }
}
