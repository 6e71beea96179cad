/*
 * Base of tests that repeatedly move one axis a relative distance. It adds the tested axis,
 * repetition count, wait between repetitions, per-motion timeout and distance, plus that axis's
 * motion settings in TestAxisM. Changing the axis, repetitions or distance rebuilds the
 * description through the subclass's SetTestDescription. The class extends change tracking, the
 * definitions report, validation and XML with these settings, and FillMotionData gives subclasses
 * a shared way to copy them into a clone. WriteToXML leaves its section open for the caller to
 * close.
 */
using GeneralServices;
using System.Collections.Generic;
using System.Xml;

namespace TesterLib.Models
{
    /// <summary>
    /// A test that moves one axis (AxisToTest, with its motion settings TestAxisM) a relative
    /// distance a number of times, waiting between repetitions and at most MaxTimeToWait per motion.
    /// </summary>
    public abstract class TestBaseMotionModel : TestBaseModel
    {
        private string _AxisToTest = "A";
        private int _NumberOfRep = 1;
        private int _WaitBetweenRepMsec;
        /// <summary>
        /// Default timeout of 10000 msec, i.e. 10 seconds per motion.
        /// </summary>
        private int _MaxTimeToWait = 10000;
        private int _RelativeDistance;

        protected TestBaseMotionModel()
        {
            // TestAxisM starts on the first character of the default axis and follows AxisToTest
            // from then on.
            TestAxisM = new AxisModel(_AxisToTest[0], null);
        }

        public override bool DataChanged
        {
            // Adds TestAxisM's flag to the base test's flag; clearing also clears TestAxisM, while
            // setting true marks only the base flag.
            get => base.DataChanged || TestAxisM.DataChanged;
            set
            {
                base.DataChanged = value;
                if (!value)
                    TestAxisM.DataChanged = false;
            }
        }

        public AxisModel TestAxisM { get; }

        public string AxisToTest
        {
            get => _AxisToTest;
            set
            {
                DataChanged = true;
                _AxisToTest = value;
                // Only the first character of the axis name goes to TestAxisM.
                TestAxisM.SetAxis(value[0]);
                OnPropertyChanged(nameof(AxisToTest));
                // The description is rebuilt after the new value is stored, so it reads the new
                // axis.
                SetTestDescription();
            }
        }

        public int NumberOfRep
        {
            get => _NumberOfRep;
            set { DataChanged = true; _NumberOfRep = value; OnPropertyChanged(nameof(NumberOfRep)); SetTestDescription(); }
        }

        public int WaitBetweenRepMsec
        {
            get => _WaitBetweenRepMsec;
            set { DataChanged = true; _WaitBetweenRepMsec = value; OnPropertyChanged(nameof(WaitBetweenRepMsec)); }
        }

        /// <summary>The longest wait for one motion to end, msec.</summary>
        public int MaxTimeToWait
        {
            get => _MaxTimeToWait;
            set { DataChanged = true; _MaxTimeToWait = value; OnPropertyChanged(nameof(MaxTimeToWait)); }
        }

        /// <summary>The distance of each motion, counts.</summary>
        public int RelativeDistance
        {
            get => _RelativeDistance;
            set { DataChanged = true; _RelativeDistance = value; OnPropertyChanged(nameof(RelativeDistance)); SetTestDescription(); }
        }

        protected abstract void SetTestDescription();

        internal override List<string> GetTestAxes() => new List<string> { AxisToTest };

        public override List<List<object>> GetTestDefinitions()
        {
            var result = base.GetTestDefinitions();
            // Two rows follow the base rows. For example, axis A, 2000 counts, 5 repetitions and
            // 100 msec give "Tested axis:", A, "Relative distance:", 2000, "counts" and then
            // "Repetitions:", 5, "Wait between repetitions:", 100, "msec".
            result.Add(new List<object> { "Tested axis:", AxisToTest, "Relative distance:", RelativeDistance, "counts" });
            result.Add(new List<object> { "Repetitions:", NumberOfRep, "Wait between repetitions:", WaitBetweenRepMsec, "msec" });
            return result;
        }

        /// <summary>The tested axis' motion settings, as the global axes rows of the report.</summary>
        protected void AddLocationsDef(List<List<object>> result)
        {
            var a = TestAxisM;
            // One row of eleven cells: the axis label, then a caption and value for each of five
            // settings.
            result.Add(new List<object> { $"Axis {a.Axis}:", "Accel.", a.Accel, "Decel.", a.Decel, "Accel. Factor", a.AccelFactor, "Speed", a.Speed, "Smooth", a.SmoothValue });
        }

        /// <summary>Copies the common and motion settings into a clone.</summary>
        protected void FillMotionData(TestBaseMotionModel target)
        {
            target.TestName = TestName;
            target.FailuresThreshold = FailuresThreshold;
            // Copying through the setters marks the clone changed and rebuilds its description;
            // both models hold MaxAxes slots, so the indexes match in the loop below.
            target.AxisToTest = AxisToTest;
            target.NumberOfRep = NumberOfRep;
            target.WaitBetweenRepMsec = WaitBetweenRepMsec;
            target.MaxTimeToWait = MaxTimeToWait;
            target.RelativeDistance = RelativeDistance;
            target.TestAxisM.Accel = TestAxisM.Accel;
            target.TestAxisM.Decel = TestAxisM.Decel;
            target.TestAxisM.AccelFactor = TestAxisM.AccelFactor;
            target.TestAxisM.Speed = TestAxisM.Speed;
            target.TestAxisM.SmoothValue = TestAxisM.SmoothValue;
            for (int i = 0; i < LocationAxes.Count; i++)
            {
                target.LocationAxes[i].IsAvailable = LocationAxes[i].IsAvailable;
                target.LocationAxes[i].StartLocation = LocationAxes[i].StartLocation;
            }
            target.BrowseFileM.ParamsFileUsed = BrowseFileM.ParamsFileUsed;
            target.BrowseFileM.ParamsFile = BrowseFileM.ParamsFile;
        }

        internal override string IsValid()
        {
            // Checks run in order and the first failure is returned; a negative distance is
            // accepted, and only zero is rejected.
            string error = base.IsValid();
            if (!string.IsNullOrEmpty(error))
                return error;
            if (!TestAxisM.IsValid)
                return $"The motion settings of axis {AxisToTest} are not valid";
            if (NumberOfRep <= 0)
                return "'Number of repetitions' must be positive";
            if (RelativeDistance == 0)
                return "'Relative distance' can't be 0";
            return "";
        }

        /// <summary>Opens the test's section and writes the common and motion nodes; the caller closes it.</summary>
        public override void WriteToXML(XmlTextWriterExt writer)
        {
            // Opened at level 2 with child nodes at level 3; there is no EndSection here, so
            // closing is left to the caller.
            writer.StartSection(TestModelStr, 2);
            base.WriteToXML(writer);
            writer.WriteNode(nameof(AxisToTest), AxisToTest, 3, false);
            writer.WriteNode(nameof(NumberOfRep), NumberOfRep.ToString(), 3, false);
            writer.WriteNode(nameof(WaitBetweenRepMsec), WaitBetweenRepMsec.ToString(), 3, false);
            writer.WriteNode(nameof(MaxTimeToWait), MaxTimeToWait.ToString(), 3, false);
            writer.WriteNode(nameof(RelativeDistance), RelativeDistance.ToString(), 3, false);
            TestAxisM.WriteToXML(writer, 3, true);
        }

        internal override void ReadFromXML(XmlNode testNode, bool readBaseOnly)
        {
            // The base reads the common nodes first; this loop walks the same children for the
            // motion nodes and ignores the ones the base handled.
            base.ReadFromXML(testNode, readBaseOnly);
            foreach (XmlNode node in testNode.ChildNodes)
            {
                switch (node.Name)
                {
                    // AxisToTest is written before the axis settings node, so when nodes keep that
                    // order SetAxis runs before TestAxisM reads its stored settings.
                    case nameof(AxisToTest): AxisToTest = node.InnerText; break;
                    case nameof(NumberOfRep): NumberOfRep = int.Parse(node.InnerText); break;
                    case nameof(WaitBetweenRepMsec): WaitBetweenRepMsec = int.Parse(node.InnerText); break;
                    case nameof(MaxTimeToWait): MaxTimeToWait = int.Parse(node.InnerText); break;
                    case nameof(RelativeDistance): RelativeDistance = int.Parse(node.InnerText); break;
                    case "AxisModel" + AxisModel.TAMPostfix: TestAxisM.ReadFromXML(node); break;
                }
            }
        }
    }
}
