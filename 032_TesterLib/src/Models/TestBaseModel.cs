/*
 * Base of every test model: it holds the name, description, failures threshold, parameters file,
 * one start location per axis and, after a run, the Result used for pass counting. Property
 * setters raise PropertyChanged, and edits mark DataChanged, which also reflects the file and
 * location submodels. Subclasses add their own settings and extend the definitions report,
 * validation and XML reading and writing. The base writes only the common nodes, inside a section
 * that the caller opens and closes.
 */
using GeneralServices;
using SyvaZo.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using TesterLib.Tests;

namespace TesterLib.Models
{
    /// <summary>
    /// One test of a sequence: its name and description, the start location of each axis, the
    /// parameters file it loads first, the failures threshold and, after a run, its result.
    /// </summary>
    public abstract class TestBaseModel : INotifyPropertyChanged, ICloneable
    {
        public const string TestModelStr = "TestModel";
        /// <summary>
        /// Fixed number of start-location slots; LocationAxes always holds this many, with index i
        /// for axis i.
        /// </summary>
        public const int MaxAxes = 8;

        private string _TestName = "";
        private string _TestDescription = "";
        private bool _AxesColumnTwoVisible;
        private int _FailuresThreshold;
        private bool _DataChanged;

        protected TestBaseModel()
        {
            // Each slot is built from its index, so LocationAxes[i] pairs with the i-th global
            // axis in UpdateAvailableAxes and with the i-th StartLocation node in XML.
            for (int i = 0; i < MaxAxes; i++)
                LocationAxes.Add(new AxisModelT(i.ToAxis()));
        }

        public virtual bool DataChanged
        {
            // The test counts as changed if its own flag or any submodel's flag is set.
            get => _DataChanged || BrowseFileM.DataChanged || LocationAxes.Any(d => d.DataChanged);
            set
            {
                _DataChanged = value;
                // Setting true marks only this test; setting false also clears the submodels, so a
                // single false resets the whole test.
                if (value)
                    return;
                BrowseFileM.DataChanged = false;
                foreach (var a in LocationAxes)
                    a.DataChanged = false;
            }
        }

        public string TestName
        {
            get => _TestName;
            set { DataChanged = true; _TestName = value; OnPropertyChanged(nameof(TestName)); }
        }

        /// <summary>Short text of what the test does, shown in the tests list.</summary>
        public string TestDescription
        {
            get => _TestDescription;
            protected set { _TestDescription = value; OnPropertyChanged(nameof(TestDescription)); }
        }

        /// <summary>Percent of failed repetitions that still passes.</summary>
        public int FailuresThreshold
        {
            get => _FailuresThreshold;
            set { DataChanged = true; _FailuresThreshold = value; OnPropertyChanged(nameof(FailuresThreshold)); }
        }

        public BrowseFileModel BrowseFileM { get; } = new BrowseFileModel();

        /// <summary>Where each available axis goes before the test starts.</summary>
        public List<AxisModelT> LocationAxes { get; } = new List<AxisModelT>();

        public bool AxesColumnTwoVisible
        {
            get => _AxesColumnTwoVisible;
            set { _AxesColumnTwoVisible = value; OnPropertyChanged(nameof(AxesColumnTwoVisible)); }
        }

        /// <summary>
        /// Null until the test has run; GetTestResults and GetNumPerformedPassed treat null as not
        /// performed.
        /// </summary>
        internal TestResultBase Result { get; set; }

        public override string ToString() => string.IsNullOrEmpty(TestDescription) ? TestName : $"{TestName}: {TestDescription}";

        public abstract object Clone();
        internal abstract List<string> GetParametersForBackup();
        internal abstract List<string> GetTestAxes();

        public virtual List<List<object>> GetTestDefinitions()
        {
            // The parameters file report row comes first. A start-location row follows only if
            // some axis is available; for example, two available axes give one row of five cells:
            // the label, then a name and location for each axis.
            var result = new List<List<object>> { BrowseFileM.ReportString };
            var axes = LocationAxes.Where(d => d.IsAvailable).ToList();
            if (axes.Count > 0)
            {
                var row = new List<object> { "Start location:" };
                foreach (var a in axes)
                {
                    row.Add($"Axis {a.Axis}");
                    row.Add(a.StartLocationInt);
                }
                result.Add(row);
            }
            return result;
        }

        public List<List<object>> GetTestResults() => Result?.GetResults() ?? new List<List<object>>();

        /// <summary>Only the axes checked in the global setup take part in the start location.</summary>
        public virtual void UpdateAvailableAxes(List<AxisModel> globalAxes)
        {
            // Pairs by index and stops at the shorter list; slots past the end of the global list
            // keep their previous availability.
            for (int i = 0; i < globalAxes.Count && i < LocationAxes.Count; i++)
                LocationAxes[i].IsAvailable = globalAxes[i].IsChecked;
        }

        /// <summary>Reads what the test takes from the connected controller; the base test takes nothing.</summary>
        public virtual void RefreshFromController()
        {
        }

        internal virtual string IsValid()
        {
            // Returns the first problem found as a message, or an empty string when the test is
            // valid.
            if (string.IsNullOrEmpty(TestName))
                return "The test has no name";
            if (BrowseFileM.ParamsFileUsed && string.IsNullOrEmpty(BrowseFileM.ParamsFile))
                return "No parameters file is selected";
            return "";
        }

        /// <summary>An absolute PTP of every available axis to its start location.</summary>
        internal List<string> GetGoToLocationParams()
        {
            // Two commands per available axis, target before begin; for example, a start location
            // of 500 gives "<axis>AbsTrgt=500" and then "<axis>Begin".
            var result = new List<string>();
            foreach (var a in LocationAxes.Where(d => d.IsAvailable))
            {
                result.Add($"{a.Axis}AbsTrgt={a.StartLocationInt}");
                result.Add($"{a.Axis}Begin");
            }
            return result;
        }

        public static void GetNumPerformedPassed(List<TestBaseModel> tests, out int numPerformed, out int numPassed)
        {
            // Passed tests are a subset of performed ones, each judged against its own
            // FailuresThreshold.
            numPerformed = tests.Count(d => d.Result != null);
            numPassed = tests.Count(d => d.Result != null && d.Result.IsPassed(d.FailuresThreshold));
        }

        #region XML

        /// <summary>Writes the common nodes inside the test's section, which the caller opens and closes.</summary>
        public virtual void WriteToXML(XmlTextWriterExt writer)
        {
            writer.WriteNode(nameof(TestName), TestName, 3, false);
            BrowseFileM.WriteToXML(writer, 3);
            // Every slot is written in slot order, available or not, because reading assigns
            // StartLocation nodes back by position.
            foreach (var a in LocationAxes)
                writer.WriteNode("StartLocation", a.StartLocationInt.ToString(), 3, false);
        }

        internal virtual void ReadFromXML(XmlNode testNode, bool readBaseOnly)
        {
            int locIdx = 0;
            // Reading goes through the property setters, so TestName and FailuresThreshold mark
            // the test changed. Unknown node names are skipped, leaving subclass nodes to the
            // subclass, and bool.Parse or int.Parse throws on malformed text.
            foreach (XmlNode node in testNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case nameof(TestName):
                        TestName = node.InnerText;
                        break;
                    case nameof(BrowseFileModel.ParamsFileUsed):
                        BrowseFileM.ParamsFileUsed = bool.Parse(node.InnerText);
                        break;
                    case nameof(BrowseFileModel.ParamsFile):
                        BrowseFileM.ParamsFile = node.InnerText;
                        break;
                    case "StartLocation":
                        // StartLocation nodes fill slots in order; any beyond MaxAxes are ignored.
                        if (locIdx < LocationAxes.Count)
                            LocationAxes[locIdx++].StartLocation = node.InnerText;
                        break;
                    case nameof(FailuresThreshold):
                        FailuresThreshold = int.Parse(node.InnerText);
                        break;
                }
            }
        }

        #endregion XML

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
