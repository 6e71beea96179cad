/*
 * Holds the settings of a jitter test: how long to check, a fixed set of per-axis jitter limits,
 * and a failures threshold. Edits go through property setters that raise change notifications and
 * set DataChanged, so an edited copy can be told apart from a saved one. The same state is turned
 * into table rows for display, cloned field by field, checked by IsValid, and written to or read
 * from XML. The XML per-axis nodes are written in axis order, and ReadFromXML relies on that order
 * to put each value back on the right axis.
 */
using GeneralServices;
using SyvaZo.Services;
using PCSuiteCommons;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace TesterLib.Models
{
    public class TestJitterModel : TestBaseModel
    {
        /// <summary>
        /// The model counts as changed if the base or any single axis reports a change. Setting
        /// true only marks the base, while setting false also clears every axis so the getter then
        /// reads false.
        /// </summary>
        public override bool DataChanged
        {
            get
            {
                return base.DataChanged || JitterAxes.Any(d => d.DataChanged);
            }
            set
            {
                base.DataChanged = value;
                if (value)
                    return;

                foreach (var axis in JitterAxes)
                    axis.DataChanged = false;
            }
        }

        private int _TimeToCheckMs;
        public int TimeToCheckMs
        {
            get { return _TimeToCheckMs; }
            set
            {
                // DataChanged is set before the field, so even assigning the same value marks the
                // model as changed.
                DataChanged = true;
                _TimeToCheckMs = value;
                OnPropertyChanged(nameof(TimeToCheckMs));
                // Keeps TestDescription in step with the duration, so 500 gives "Jitter for: 500
                // msec".
                SetTestDescription();
            }
        }

        /// <summary>
        /// Builds a new list on each read, so callers see the current check state but changes to
        /// the returned list do nothing.
        /// </summary>
        public List<JitterAxisModel> AxesToTest => JitterAxes.Where(d => d.IsChecked).ToList();

        public List<JitterAxisModel> JitterAxes { get; } = new List<JitterAxisModel>();

        /// <summary>
        /// One axis entry is created per index up to MaxAxes, so later code can reach JitterAxes by
        /// the same index as other per-axis lists.
        /// </summary>
        public TestJitterModel()
        {
            for (int i = 0; i < MaxAxes; i++)
                JitterAxes.Add(new JitterAxisModel(i.ToAxis()));
        }

        /// <summary>
        /// Each inner list is one display row of label, value and unit; a checked axis with
        /// MaxJitter 5 adds a row for that axis with "Max. Jitter:", 5, "user-units".
        /// </summary>
        public override List<List<object>> GetTestDefinitions()
        {
            var result = base.GetTestDefinitions();
            result.Add(new List<object>() { "Jitter check duration:", TimeToCheckMs, "msec" });
            result.Add(new List<object>() { "Axes to test Jitter:" });
            foreach (var axis in AxesToTest)
                result.Add(new List<object>() { string.Format("Axis {0}", axis.Axis), "Max. Jitter:", axis.MaxJitter, "user-units" });

            result.Add(new List<object>() { "Failures threshold:", FailuresThreshold, "%" });
            return result;
        }

        public override void UpdateAvailableAxes(List<AxisModel> globalAxes)
        {
            base.UpdateAvailableAxes(globalAxes);

            // Axes are matched by position: the i-th global axis being checked makes the i-th
            // jitter axis available.
            for (int i = 0; i < globalAxes.Count; i++)
                JitterAxes[i].IsAvailable = globalAxes[i].IsChecked;
        }

        internal override List<string> GetTestAxes()
        {
            return AxesToTest.Select(d => d.Axis.ToString()).ToList();
        }

        public override object Clone()
        {
            // Assigning TimeToCheckMs through its setter also rebuilds the copy's description and
            // marks the copy as changed.
            var result = new TestJitterModel()
            {
                TestName = this.TestName,
                TimeToCheckMs = this.TimeToCheckMs,
                FailuresThreshold = this.FailuresThreshold
            };

            for (int i = 0; i < LocationAxes.Count; i++)
            {
                result.LocationAxes[i].IsAvailable = LocationAxes[i].IsAvailable;
                result.LocationAxes[i].StartLocation = LocationAxes[i].StartLocation;
            }
            for (int i = 0; i < JitterAxes.Count; i++)
            {
                result.JitterAxes[i].IsAvailable = JitterAxes[i].IsAvailable;
                result.JitterAxes[i].IsChecked = JitterAxes[i].IsChecked;
                result.JitterAxes[i].MaxJitter = JitterAxes[i].MaxJitter;
            }

            result.BrowseFileM.ParamsFileUsed = BrowseFileM.ParamsFileUsed;
            result.BrowseFileM.ParamsFile = BrowseFileM.ParamsFile;
            return result;
        }

        /// <summary>
        /// Returns the first error found, or an empty string when all checks pass; the base checks
        /// run first.
        /// </summary>
        internal override string IsValid()
        {
            string error = base.IsValid();
            if (!string.IsNullOrEmpty(error))
                return error;

            if (TimeToCheckMs == 0)
                return "'Time to check Jitter' can't be 0";

            if (AxesToTest.Count == 0)
                return "At least one Jitter axis must be selected";

            // Only checked axes must have a non-zero limit; unchecked axes may keep 0.
            if (AxesToTest.Any(d => d.MaxJitter == 0))
                return "'Maximal Jitter' can't be 0";

            return "";
        }

        internal override List<string> GetParametersForBackup()
        {
            return new List<string>(BrowseFileM.Parameters);
        }

        public override void WriteToXML(XmlTextWriterExt writer)
        {
            writer.StartSection(TestModelStr, 2);

            base.WriteToXML(writer);
            writer.WriteNode("TimeToCheckMs", TimeToCheckMs.ToString(), 3, false);
            // Every axis is written, checked or not, as a JitterAxisModel node followed by its
            // MaxJitter node.
            foreach (var axis in JitterAxes)
            {
                writer.WriteNode("JitterAxisModel", axis.IsChecked.ToString(), 3, false);
                writer.WriteNode("MaxJitter", axis.MaxJitter.ToString(), 3, false);
            }

            writer.WriteNode("FailuresThreshold", FailuresThreshold.ToString(), 3, false);

            writer.EndSection(2);
        }

        internal override void ReadFromXML(XmlNode testNode, bool readBaseOnly)
        {
            base.ReadFromXML(testNode, readBaseOnly);

            if (readBaseOnly)
                return;

            // Each node kind has its own counter, so the n-th JitterAxisModel and the n-th
            // MaxJitter node both go to axis n, even though the two kinds are interleaved in the
            // file.
            int maxIndex = 0, maxJitterIndex = 0;
            foreach (XmlNode node in testNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case "TimeToCheckMs":
                        // int.Parse and bool.Parse throw on text they cannot parse, which stops
                        // the read part way.
                        TimeToCheckMs = int.Parse(node.InnerText);
                        break;
                    case "JitterAxisModel":
                        JitterAxes[maxIndex++].IsChecked = bool.Parse(node.InnerText);
                        break;
                    case "MaxJitter":
                        JitterAxes[maxJitterIndex++].MaxJitter = int.Parse(node.InnerText);
                        break;
                }
            }
        }

        private void SetTestDescription()
        {
            TestDescription = string.Format("Jitter for: {0} msec", TimeToCheckMs);
        }
    }
}
