/*
 * Holds the settings of a point-to-point motion test: the in-target tolerance and settle time that
 * count as end of motion, and the longest motion time allowed. Each setter marks the model as
 * changed and raises a property notification. The values become display rows, a cloned copy, a
 * validation result, controller parameter strings for backup, and XML nodes. The motion fields
 * shared with other tests are handled by the base class.
 */
using DataRecLib.Models;
using GeneralServices;
using PCSuiteCommons;
using System.Collections.Generic;
using System.Xml;

namespace TesterLib.Models
{
    public class TestPtpModel : TestBaseMotionModel
    {
        private int _TargetTolerance;
        public int TargetTolerance
        {
            get { return _TargetTolerance; }
            set
            {
                // DataChanged is set before the new value is stored, so any assignment, even of
                // the same number, marks the model as edited.
                DataChanged = true;
                _TargetTolerance = value;
                OnPropertyChanged(nameof(TargetTolerance));
            }
        }

        private int _TargetTimeMsec;
        public int TargetTimeMsec
        {
            get { return _TargetTimeMsec; }
            set
            {
                DataChanged = true;
                _TargetTimeMsec = value;
                OnPropertyChanged(nameof(TargetTimeMsec));
            }
        }

        private int _MaxMotionTimeMsec;
        public int MaxMotionTimeMsec
        {
            get { return _MaxMotionTimeMsec; }
            set
            {
                DataChanged = true;
                _MaxMotionTimeMsec = value;
                OnPropertyChanged(nameof(MaxMotionTimeMsec));
            }
        }

        /// <summary>
        /// Rows follow the base rows and location rows; with tolerance 20 and time 50 the
        /// end-of-motion row reads "Into +/- 20 counts, for 50 msec".
        /// </summary>
        public override List<List<object>> GetTestDefinitions()
        {
            var result = base.GetTestDefinitions();
            AddLocationsDef(result);
            result.Add(new List<object>() { "End of motion definition: Into +/-", TargetTolerance, "counts, for", TargetTimeMsec, "msec" });
            result.Add(new List<object>() { "Required performance:", MaxMotionTimeMsec, "msec" });
            result.Add(new List<object>() { "Failures Threshold:", FailuresThreshold, "%" });
            return result;
        }

        public override object Clone()
        {
            var result = new TestPtpModel()
            {
                TargetTolerance = TargetTolerance,
                TargetTimeMsec = TargetTimeMsec,
                MaxMotionTimeMsec = MaxMotionTimeMsec
            };

            // The three values above are set in the initializer, and the rest of the copy's state
            // is handed to FillMotionData.
            FillMotionData(result);

            return result;
        }

        /// <summary>
        /// An empty string means valid; the base result wins, then the first zero field in the
        /// order tolerance, target time, motion time.
        /// </summary>
        internal override string IsValid()
        {
            string error = base.IsValid();
            if (!string.IsNullOrEmpty(error))
                return error;

            if (TargetTolerance == 0)
                return "'Target tolerance' can't be 0";

            if (TargetTimeMsec == 0)
                return "'Target time' can't be 0";

            if (MaxMotionTimeMsec == 0)
                return "'Max allowed motion time' can't be 0";

            return "";
        }

        internal override List<string> GetParametersForBackup()
        {
            // A new list is built, so adding the initial parameters does not change
            // BrowseFileM.Parameters.
            var result = new List<string>(BrowseFileM.Parameters);
            result.AddRange(GetInitialParameters());
            return result;
        }

        internal List<string> GetInitialParameters()
        {
            // Starts from the test axis's parameters and adds three "axis+name=value" strings;
            // with AxisToTest printing as A and TargetTolerance 20, the first one is
            // "AInTargetTol=20". MotionMode is written as the integer value of the PTP enum
            // member.
            return new List<string>(TestAxisM.GetParams())
            {
                string.Format("{0}InTargetTol={1}", AxisToTest, TargetTolerance),
                string.Format("{0}InTargetTime={1}", AxisToTest, TargetTimeMsec),
                string.Format("{0}{1}={2}", AxisToTest, "MotionMode", (int)MotionLib.EMotionMode.PTP),
            };
        }

        public override void WriteToXML(XmlTextWriterExt writer)
        {
            base.WriteToXML(writer);
            // These nodes are written at depth 3 after the base's nodes and before the section at
            // level 2 is closed.
            writer.WriteNode("TargetTolerance", TargetTolerance.ToString(), 3, false);
            writer.WriteNode("TargetTimeMsec", TargetTimeMsec.ToString(), 3, false);
            writer.WriteNode("MaxMotionTimeMsec", MaxMotionTimeMsec.ToString(), 3, false);
            writer.WriteNode("FailuresThreshold", FailuresThreshold.ToString(), 3, false);

            writer.EndSection(2);
        }

        internal override void ReadFromXML(XmlNode testNode, bool readBaseOnly)
        {
            base.ReadFromXML(testNode, readBaseOnly);

            if (readBaseOnly)
                return;

            // Nodes with other names are ignored here, and int.Parse throws if a value is not a
            // valid integer.
            foreach (XmlNode node in testNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case "TargetTolerance":
                        TargetTolerance = int.Parse(node.InnerText);
                        break;
                    case "TargetTimeMsec":
                        TargetTimeMsec = int.Parse(node.InnerText);
                        break;
                    case "MaxMotionTimeMsec":
                        MaxMotionTimeMsec = int.Parse(node.InnerText);
                        break;
                }
            }
        }

        /// <summary>
        /// With RelativeDistance 1000 and NumberOfRep 10, the description reads "&lt;axis&gt; axis,
        /// 1000 [user-units], 10 times".
        /// </summary>
        protected override void SetTestDescription()
        {
            TestDescription = string.Format("{0} axis, {1} [user-units], {2} times", AxisToTest, RelativeDistance, NumberOfRep);
        }
    }
}
