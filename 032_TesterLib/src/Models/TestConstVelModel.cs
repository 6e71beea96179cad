/*
 * Holds the settings for a constant-velocity test and checks them against the axis motion profile.
 * It works out how long the axis moves at constant speed from the speed, the acceleration, the
 * deceleration and the relative distance. The recording window (delay plus length) must fit inside
 * that time. The same settings are written to and read from XML, and are turned into motion
 * parameter strings for backup. Setting MethodIdx rebuilds the test description.
 */
using GeneralServices;
using System;
using System.Collections.Generic;

namespace TesterLib.Models
{
    public class TestConstVelModel : TestBaseMotionModel
    {
        /// <summary>
        /// -1 means no method has been chosen yet; IsValid rejects that value.
        /// </summary>
        private int _MethodIdx = -1;
        private int _RecDelayMs;
        private int _RecLengthMs;

        public int RecDelayMs
        {
            get { return _RecDelayMs; }
            set { _RecDelayMs = value; OnPropertyChanged("RecDelayMs"); }
        }

        public int RecLengthMs
        {
            get { return _RecLengthMs; }
            set { _RecLengthMs = value; OnPropertyChanged("RecLengthMs"); }
        }

        public int MethodIdx
        {
            get { return _MethodIdx; }
            // Rebuilds the description after each change, so the displayed method name always
            // follows the index.
            set { _MethodIdx = value; OnPropertyChanged("MethodIdx"); SetTestDescription(); }
        }

        private string MethodStr
        {
            // Only 0 maps to "AC RMS"; any other value, including the unselected -1, shows as
            // "Tolerance".
            get { return MethodIdx == 0 ? "AC RMS" : "Tolerance"; }
        }

        public override List<List<object>> GetTestDefinitions()
        {
            // Each row is a label, a value and an optional unit, appended after the base rows and
            // the location rows.
            var list = base.GetTestDefinitions();
            AddLocationsDef(list);
            list.Add(new List<object> { "Start recording after:", RecDelayMs, "msec" });
            list.Add(new List<object> { "Recording length:", RecLengthMs, "msec" });
            list.Add(new List<object> { "Method:", MethodStr });
            list.Add(new List<object> { "Failures Threshold:", FailuresThreshold, "%" });
            return list;
        }

        public override object Clone()
        {
            // The object initializer goes through the property setters, so change notifications
            // fire and the MethodIdx setter rebuilds the description.
            var clone = new TestConstVelModel
            {
                RecDelayMs = RecDelayMs,
                RecLengthMs = RecLengthMs,
                MethodIdx = MethodIdx
            };
            FillMotionData(clone);
            return clone;
        }

        internal override string IsValid()
        {
            // Returns the first failing check as a message, or an empty string when all checks
            // pass; the base checks run first.
            var msg = base.IsValid();

            if (!string.IsNullOrEmpty(msg))
                return msg;

            if (RecDelayMs == 0)
                return "'Recording delay' can't be 0";

            if (RecLengthMs == 0)
                return "'Recording length' can't be 0";

            if (MethodIdx == -1)
                return "Please select 'Method'";

            if (NumberOfRep > 8)
                return string.Format("Up to {0} repetitions are allowed", 8);

            // Constant-speed time minus the recording delay. For example, 900 ms of constant
            // motion with a 200 ms delay leaves 700 ms, so a RecLengthMs of 800 is rejected.
            var constMotionTimeMs = GetConstMotionTimeMs() - RecDelayMs;

            if (constMotionTimeMs < 0)
                return "Invalid motion settings: no constant motion";

            if (RecLengthMs > constMotionTimeMs)
                return string.Format("Using defined motion settings, maximal recording length is {0:F2} msec", constMotionTimeMs);

            return "";
        }

        internal override List<string> GetParametersForBackup()
        {
            // Copies the list, so adding the motion strings leaves BrowseFileM.Parameters
            // unchanged.
            var lst = new List<string>(BrowseFileM.Parameters);
            lst.AddRange(GetMotionParameters());
            return lst;
        }

        internal List<string> GetMotionParameters()
        {
            // Appends four axis-prefixed entries after the axis's own parameters. For axis "X"
            // with RelativeDistance 1000 they include "XRelTrgt=1000", "XAbsTrgt=0" and
            // "XMotionMode=1".
            return new List<string>(TestAxisM.GetParams())
            {
                string.Format("{0}EmrgDec={1}", AxisToTest, TestAxisM.Decel),
                string.Format("{0}RelTrgt={1}", AxisToTest, RelativeDistance),
                AxisToTest + "AbsTrgt=0",
                string.Format("{0}{1}={2}", AxisToTest, "MotionMode", 1)
            };
        }

        public override void WriteToXML(XmlTextWriterExt writer)
        {
            base.WriteToXML(writer);
            writer.WriteNode("RecDelayMs", RecDelayMs.ToString(), 3, false);
            writer.WriteNode("RecLengthMs", RecLengthMs.ToString(), 3, false);
            writer.WriteNode("MethodIdx", MethodIdx.ToString(), 3, false);
            writer.WriteNode("FailuresThreshold", FailuresThreshold.ToString(), 3, false); 
            // Closes the level-2 section after the derived nodes, so any node added here must come
            // before this call.
            writer.EndSection(2);
        }

        internal override void ReadFromXML(System.Xml.XmlNode testNode, bool readBaseOnly)
        {
            base.ReadFromXML(testNode, readBaseOnly);

            // With readBaseOnly set, the derived fields keep their defaults.
            if (readBaseOnly)
                return;

            foreach (System.Xml.XmlNode node in testNode.ChildNodes)
            {
                // Unknown node names are skipped; a non-numeric value makes int.Parse throw.
                switch (node.Name)
                {
                    case "RecDelayMs":
                        RecDelayMs = int.Parse(node.InnerText);
                        break;
                    case "RecLengthMs":
                        RecLengthMs = int.Parse(node.InnerText);
                        break;
                    case "MethodIdx":
                        MethodIdx = int.Parse(node.InnerText);
                        break;
                }
            }
        }

        protected override void SetTestDescription()
        {
            TestDescription = string.Format("{0} axis, {1} [user-units], {2} times, {3}", AxisToTest, RelativeDistance, NumberOfRep, MethodStr);
        }

        private double GetConstMotionTimeMs()
        {
            var accelTimeSec = AccelTimeSec(TestAxisM.Accel);
            // Distance covered while ramping linearly from zero to Speed is half of speed times
            // time.
            var accelDistance = 0.5 * TestAxisM.Speed * accelTimeSec;

            var decelTimeSec = AccelTimeSec(TestAxisM.Decel);
            var decelDistance = 0.5 * TestAxisM.Speed * decelTimeSec;

            var constDistance = RelativeDistance - (accelDistance + decelDistance);
            // For example, distance 1000, Speed 1000 and 0.1 s ramps give 50 + 50 ramp distance,
            // so 900 remains and this returns 900 ms.
            return 1000.0 * constDistance / TestAxisM.Speed;
        }

        /// <summary>
        /// Gets the duration (in seconds) of acceleration
        /// </summary>
        /// <param name="accel">Acceleration Param</param>
        /// <returns>Duration (in seconds) of acceleration</returns>
        internal double AccelTimeSec(int accel)
        {
            // Ramp time is Speed over (accel × AccelFactor), plus 2^SmoothValue loop samples
            // converted to seconds. For example, Speed 1000, accel 10000 and factor 1 give 0.1 s
            // before the smoothing term.
            return 1.0 * TestAxisM.Speed / (accel * TestAxisM.AccelFactor) + Math.Pow(2, TestAxisM.SmoothValue) / SyvaZo.CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
        }
    }
}
