using Charter;
using IdentificationLib;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace TesterLib.Models
{
    /// <summary>
    /// The reference (golden) plants: an identification file (.afr) read into the chart data of
    /// GraphParent, and the one or two plants of it that a result is compared with.
    /// </summary>
    public class RefPlantModel : INotifyPropertyChanged
    {
        private readonly string _ToolName;
        private string _AFRFile = "";
        private int _PlantIdx = -1;
        private int _PlantTwoIdx = -1;
        private bool _UsePlantTwo;

        public RefPlantModel(string toolName, string graphParent)
        {
            _ToolName = toolName;
            GraphParent = graphParent;
            BrowseAfrCommand = new CommandBrowseAfr(this);
            ShowPlantCommand = new CommandShowPlant(this);
        }

        public bool DataChanged { get; set; }

        /// <summary>The key of the file's chart data in the graphs handler.</summary>
        public string GraphParent { get; }

        public ICommand BrowseAfrCommand { get; }
        public ICommand ShowPlantCommand { get; }

        public string AFRFile
        {
            get => _AFRFile;
            private set { _AFRFile = value; OnPropertyChanged(nameof(AFRFile)); }
        }

        /// <summary>The chart data read from AFRFile; null when none is read.</summary>
        public GraphData GData { get; private set; }

        /// <summary>The plants of the file: the line titles of its gain chart.</summary>
        public List<string> Plants { get; set; }

        /// <summary>Index in Plants of the first reference plant, -1 for none.</summary>
        public int PlantIdx
        {
            get => _PlantIdx;
            set { DataChanged = true; _PlantIdx = value; OnPropertyChanged(nameof(PlantIdx)); }
        }

        /// <summary>Index in Plants of the second reference plant (the envelope's other side), -1 for none.</summary>
        public int PlantTwoIdx
        {
            get => _PlantTwoIdx;
            set { DataChanged = true; _PlantTwoIdx = value; OnPropertyChanged(nameof(PlantTwoIdx)); }
        }

        public bool UsePlantTwo
        {
            get => _UsePlantTwo;
            set { _UsePlantTwo = value; OnPropertyChanged(nameof(UsePlantTwo)); }
        }

        public bool PlantOneValid => Plants != null && PlantIdx >= 0 && PlantIdx < Plants.Count;

        /// <summary>
        /// Reads the file (an empty name clears the reference) and selects the plants; an unreadable
        /// file is reported and leaves no reference.
        /// </summary>
        public void ReadAndSetAfrFile(string file, int plantIdx = -1, int plantTwoIdx = -1)
        {
            GData = null;
            Plants = null;
            if (!string.IsNullOrEmpty(file))
            {
                try
                {
                    GData = new GraphFileHandler().ReadFile(file);
                }
                catch (System.Exception ex)
                {
                    PCSuiteControls.ModalDialogHandler.Instance.Show(_ToolName, $"Failed reading '{file}': {ex.Message}");
                }
                if (GData?.GainChart == null)
                {
                    GData = null;
                    file = "";
                }
                else
                {
                    GraphsHandler.Instance.AddOrUpdate(GraphParent, GData);
                    Plants = GData.GainChart.ChartLines.Select(l => l.Title).ToList();
                }
            }
            // Plants has no notifying setter; the plant choices read the new list from here.
            OnPropertyChanged(nameof(Plants));
            AFRFile = file ?? "";
            PlantIdx = plantIdx;
            PlantTwoIdx = plantTwoIdx;
        }

        /// <summary>The plant's own number, taken from its line title ("Gain_3" is 3).</summary>
        public int GetPlantRealIdx(int idx) => Plants != null && idx >= 0 && idx < Plants.Count ? ChartData.GetIndexFromLineTitle(Plants[idx]) : -1;

        public int GetPlantOneIdx() => GetPlantRealIdx(PlantIdx);

        /// <summary>Frequency, gain and phase of one plant of the file, or null.</summary>
        public IdentResults GetPlantData(int idx)
        {
            int realIdx = GetPlantRealIdx(idx);
            if (realIdx < 0 || GData?.PhaseChart == null)
                return null;
            var gain = GData.GainChart.ChartLines.FirstOrDefault(l => ChartData.GetIndexFromLineTitle(l.Title) == realIdx);
            var phase = GData.PhaseChart.ChartLines.FirstOrDefault(l => ChartData.GetIndexFromLineTitle(l.Title) == realIdx);
            if (gain?.XAxis == null || phase == null)
                return null;
            return new IdentResults(new List<double>(gain.XAxis.Data), new List<double>(gain.Data), new List<double>(phase.Data));
        }

        /// <summary>Only the selected plants are drawn.</summary>
        public void UpdateChartVisibility()
        {
            if (GData?.Charts == null)
                return;
            var shown = new List<int> { GetPlantOneIdx() };
            if (UsePlantTwo)
                shown.Add(GetPlantRealIdx(PlantTwoIdx));
            foreach (var chart in GData.Charts.Where(c => c.ChartLines != null))
                foreach (var line in chart.ChartLines)
                    line.IsVisibleOnGraph = shown.Contains(ChartData.GetIndexFromLineTitle(line.Title));
        }

        /// <summary>Shows the selected reference plants' chart.</summary>
        public void ShowPlants(bool isRef)
        {
            UpdateChartVisibility();
            ModalChart.Show(GraphParent, isRef ? "Reference plants" : "Plant");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
