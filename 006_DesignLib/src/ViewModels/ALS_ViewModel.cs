/*
 * The automatic loop-shaping view model: required performance limits (GM, PM, closed-loop peak
 * gain bounds), frequency restrains, which filters to optimise, and the search intensity. A run
 * hands the active design's gains and filters to the loop-shaping algorithm on a worker thread,
 * then writes the gains it reports back into the parameters tab and asks for a recalculation.
 * Its settings travel inside the design file as raw XML (GetXmlStringForDesignFile / ReadFromXML).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using AlgorithmsWrapper;
using SyvaZo.Services;
using DesignLib.AlsCommands;
using DesignLib.CurveMatch;
using DesignLib.Models;
using PCSuiteCommons.Converters;
using PCSuiteControls;

namespace DesignLib.ViewModels
{
    /// <summary>
    /// The parameters tab passed in is both where a run reads its gains and filters and where it
    /// writes the resulting gains. The restrain rows and filter groups are created here and kept
    /// for the object's lifetime.
    /// </summary>
    public class ALS_ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// GetXmlStringForDesignFile writes this element name and ReadFromXML looks for it under
        /// "Graph/". Renaming it stops settings in existing design files from being read.
        /// </summary>
        public const string XmlRoot = "ALS_Settings";
        /// <summary>
        /// The constructor creates exactly this many restrain rows, so the XML holds Restrain_0
        /// through Restrain_3.
        /// </summary>
        public const int NumOfRestrains = 4;

        private readonly Design_ControlParams _ParamsTab;
        private bool _RequiredPerfChecked;
        private bool _IsRunning;
        private string _InHouseCost = "";
        private string _Status = "";

        /// <summary>
        /// Raised on the UI thread when a run has written its gains into the parameters tab.
        /// </summary>
        public Action OptimizationEndedEvent { get; set; }

        public DoubleFieldWrapper GMWrapper { get; } = new DoubleFieldWrapper("GM", true);
        public DoubleFieldWrapper PMWrapper { get; } = new DoubleFieldWrapper("PM", true);
        public DoubleFieldWrapper CLPGMaxWrapper { get; } = new DoubleFieldWrapper("CLPGMax");
        public DoubleFieldWrapper CLPGMinWrapper { get; } = new DoubleFieldWrapper("CLPGMin");

        public bool RequiredPerfChecked
        {
            get => _RequiredPerfChecked;
            set { _RequiredPerfChecked = value; OnPropertyChanged(nameof(RequiredPerfChecked)); }
        }

        public List<string> SearchIntensities { get; } = new List<string> { "Low", "Medium", "High" };
        /// <summary>
        /// Both are indexes into SearchIntensities (0 = Low, 2 = High). ReadFromXML falls back to 0
        /// when the stored text is not an integer.
        /// </summary>
        public int BasicSearchIntensityIndex { get; set; }
        public int AdvancedSearchIntensityIndex { get; set; }
        /// <summary>
        /// Set from the chosen index (index + 1) by the run commands.
        /// </summary>
        public int SearchIntensityFactor { get; set; } = 1;
        public double BasicSelectedBW { get; set; }

        public List<ALS_RestrainModel> Restrains { get; } = new List<ALS_RestrainModel>();
        public ALS_FilterGroupViewModel PosFilters { get; } = new ALS_FilterGroupViewModel("Position Filters");
        public ALS_FilterGroupViewModel VelFilters { get; } = new ALS_FilterGroupViewModel("Velocity Filters");

        /// <summary>
        /// The performance cost of the active design; emptied when a run starts.
        /// </summary>
        public string InHouseCost
        {
            get => _InHouseCost;
            set { _InHouseCost = value; OnPropertyChanged(nameof(InHouseCost)); }
        }

        public string Status
        {
            get => _Status;
            private set { _Status = value; OnPropertyChanged(nameof(Status)); }
        }

        public bool IsRunning
        {
            get => _IsRunning;
            private set { _IsRunning = value; OnPropertyChanged(nameof(IsRunning)); }
        }

        /// <summary>
        /// Set only by CancelALSRunIfNeed and cleared when a run starts. The finish handler reads
        /// it to report a user cancel as "Canceled" rather than as a failure code.
        /// </summary>
        public bool CancelRequested { get; private set; }
        public bool HaltRequested { get; private set; }
        /// <summary>
        /// Index into MultiDesignChartHandler.AllDesignsCosts used by CalculateCurrentCost.
        /// </summary>
        public int ActiveDesignIdx { get; set; }

        public ICommand BasicRunCommand { get; }
        public ICommand AdvancedRunCommand { get; }
        public ICommand CalculateCostCommand { get; }
        public ICommand CancelRunCommand { get; }

        /// <summary>
        /// The command objects hold this instance and call back into its Run/Calculate/Cancel
        /// methods.
        /// </summary>
        public ALS_ViewModel(Design_ControlParams paramsTab)
        {
            _ParamsTab = paramsTab;
            for (int i = 0; i < NumOfRestrains; i++)
                Restrains.Add(new ALS_RestrainModel(i));

            BasicRunCommand = new BasicRunCommand(this);
            AdvancedRunCommand = new AdvancedRunCommand(this);
            CalculateCostCommand = new CalculateCostCommand(this);
            CancelRunCommand = new CancelRunCommand(this);
        }

        /// <summary>
        /// Both entry points lead to the same RunOptimization.
        /// </summary>
        public void RunBasicOptimization()
        {
            RunOptimization();
        }

        public void RunAdvancedOptimization()
        {
            RunOptimization();
        }

        /// <summary>
        /// The cost the design charts computed for the active design.
        /// </summary>
        public void CalculateCurrentCost()
        {
            // The cost comes from the charts, not from a new calculation. A NaN cost shows "Can't
            // calc.", and any other value goes through ToCostDisplay.
            double cost = MultiDesignChartHandler.AllDesignsCosts[ActiveDesignIdx];
            InHouseCost = double.IsNaN(cost) ? "Can't calc." : cost.ToCostDisplay();
        }

        public void CancelALSRunIfNeed()
        {
            // This only acts while a run is in progress. The flag is set before the stop request,
            // so when AutoLoopShaping returns false the handler already sees CancelRequested.
            if (!IsRunning)
                return;
            CancelRequested = true;
            Algorithms.Instance.RequestALS_Stop();
        }

        /// <summary>
        /// Refreshes the filter rows from the parameters tab's filters.
        /// </summary>
        public void SetFiltersByControlParams()
        {
            PosFilters.SetFilterByControlParams(_ParamsTab.PosFilters);
            VelFilters.SetFilterByControlParams(_ParamsTab.VelFilters);
        }

        private void RunOptimization()
        {
            // Blocks a second run while one is pending. IsRunning is cleared only on the UI thread
            // after the worker finishes.
            if (IsRunning)
                return;
            var inParams = new ALS_InParams();
            // Because of short-circuiting, the filters are not read when the parameters fail. On
            // either failure nothing starts and IsRunning stays false.
            if (!_ParamsTab.GetCurrParamsForCalculation(inParams.Params) || !_ParamsTab.GetCurrFiltersForCalculation(inParams.Filters))
            {
                ModalDialogHandler.Instance.Show("Design", "Invalid design parameters", EDialogTheme.Error);
                return;
            }

            // The flags are reset before IsRunning goes true, so a cancel flag from an earlier run
            // cannot label this run.
            CancelRequested = false;
            HaltRequested = false;
            IsRunning = true;
            Status = "Running...";
            // retParams and current are created here, filled on the worker thread, and read only
            // inside the dispatcher callback once the worker is done with them.
            var retParams = new ALS_ReturnParams();
            var current = new CLI_ControlParams();
            Task.Run(() =>
            {
                // The status is requested only after AutoLoopShaping succeeds. If either call
                // returns false, ok is false.
                bool ok = Algorithms.Instance.AutoLoopShaping(inParams, retParams) && Algorithms.Instance.RequestALS_CurrentStatus(current);
                // Invoke returns to the UI thread because the setters below raise PropertyChanged
                // and update the parameters tab. The worker waits until the callback finishes.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    IsRunning = false;
                    if (!ok)
                    {
                        // A failed run leaves the parameters tab untouched.
                        Status = CancelRequested ? "Canceled" : $"Failed (err = {retParams.ErrorCode})";
                        return;
                    }
                    PerformanceValues.UpdateALS_MagicNumbers(retParams);
                    Status = $"PM = {retParams.PhaseMargin:F1}, GM = {retParams.PosGainMargin:F1} / {retParams.NegGainMargin:F1}";
                    // The new gains come from the status query (current), while retParams supplies
                    // only the margins and values shown in Status.
                    _ParamsTab.SetCurrentParamsSet(current.PosGain, current.VelGain, current.VelKi, current.AccFFW, current.VelFFW);
                    // The parameters are saved and the recalculation is requested before
                    // OptimizationEndedEvent fires, so its listeners see the new gains.
                    _ParamsTab.SaveParamsAndInvokeRecalcEvent();
                    OptimizationEndedEvent?.Invoke();
                });
            });
        }

        #region XML
        /// <summary>
        /// Returns a fragment, not a full document: a tab followed by the root element with one
        /// child per setting.
        /// </summary>
        public string GetXmlStringForDesignFile()
        {
            using (var sw = new StringWriter())
            {
                using (var writer = new XmlTextWriter(sw))
                {
                    // The leading tab and the closing "\r\n\t" indent the fragment one level,
                    // matching where it sits in the design file.
                    writer.WriteWhitespace("\t");
                    writer.WriteStartElement(XmlRoot);
                    WriteElement(writer, "RequiredPerfChecked", RequiredPerfChecked.ToString());
                    WriteElement(writer, "GM", GMWrapper.ValueStr);
                    WriteElement(writer, "PM", PMWrapper.ValueStr);
                    WriteElement(writer, "CLPGMax", CLPGMaxWrapper.ValueStr);
                    WriteElement(writer, "CLPGMin", CLPGMinWrapper.ValueStr);
                    WriteElement(writer, "BasicSearchIntensityIndex", BasicSearchIntensityIndex.ToString());
                    WriteElement(writer, "AdvancedSearchIntensityIndex", AdvancedSearchIntensityIndex.ToString());
                    // These element names must match the paths ReadFromXML builds (root +
                    // "Restrain_" + i and so on).
                    for (int i = 0; i < Restrains.Count; i++)
                        Restrains[i].SaveToXML(writer, "Restrain_" + i);
                    for (int i = 0; i < PosFilters.FiltersList.Count; i++)
                        PosFilters.FiltersList[i].SaveToXML(writer, "PosFilter_" + i);
                    for (int i = 0; i < VelFilters.FiltersList.Count; i++)
                        VelFilters.FiltersList[i].SaveToXML(writer, "VelFilter_" + i);
                    writer.WriteWhitespace("\r\n\t");
                    writer.WriteEndElement();
                }
                // The string is read after the XmlTextWriter is disposed, so everything it
                // buffered is already in sw.
                return sw.ToString();
            }
        }

        /// <summary>
        /// Reads the settings that GetXmlStringForDesignFile put into a design file; a file
        /// without them leaves the current settings.
        /// </summary>
        public void ReadFromXML(string filePath)
        {
            var xml = new XmlHandler(filePath);
            string root = "Graph/" + XmlRoot + "/";
            var nodes = xml.GetXmlNodeByName("Graph/" + XmlRoot);
            // No match, or more than one, leaves all settings unchanged.
            if (nodes == null || nodes.Count != 1)
                return;
            foreach (XmlNode node in nodes[0].ChildNodes)
            {
                switch (node.Name)
                {
                    case "RequiredPerfChecked":
                        // When the text is present but not "True" or "False", TryParse leaves b
                        // false, so the box is cleared.
                        bool.TryParse(node.InnerText, out bool b);
                        RequiredPerfChecked = b;
                        break;
                    case "GM": GMWrapper.SetValueStrNoThrowNoDataChanged(node.InnerText); break;
                    case "PM": PMWrapper.SetValueStrNoThrowNoDataChanged(node.InnerText); break;
                    case "CLPGMax": CLPGMaxWrapper.SetValueStrNoThrowNoDataChanged(node.InnerText); break;
                    case "CLPGMin": CLPGMinWrapper.SetValueStrNoThrowNoDataChanged(node.InnerText); break;
                    // For example, "2" gives 2, while "" or "x" gives 0.
                    case "BasicSearchIntensityIndex": BasicSearchIntensityIndex = int.TryParse(node.InnerText, out int bi) ? bi : 0; break;
                    case "AdvancedSearchIntensityIndex": AdvancedSearchIntensityIndex = int.TryParse(node.InnerText, out int ai) ? ai : 0; break;
                }
            }
            // Restrains and filters are loaded by full path rather than from the child loop above,
            // so their elements can carry nested content.
            for (int i = 0; i < Restrains.Count; i++)
                Restrains[i].LoadFromXML(xml, root + "Restrain_" + i);
            for (int i = 0; i < PosFilters.FiltersList.Count; i++)
                PosFilters.FiltersList[i].LoadFromXML(xml, root + "PosFilter_" + i);
            for (int i = 0; i < VelFilters.FiltersList.Count; i++)
                VelFilters.FiltersList[i].LoadFromXML(xml, root + "VelFilter_" + i);
            // A null name tells bindings that every property changed. This refreshes values set
            // without notification, such as the search indexes and the wrappers set through
            // SetValueStrNoThrowNoDataChanged.
            OnPropertyChanged(null);
        }

        private static void WriteElement(XmlTextWriter writer, string name, string value)
        {
            // Newline plus two tabs places each setting on its own line, one level under the root
            // element.
            writer.WriteWhitespace("\r\n\t\t");
            writer.WriteStartElement(name);
            writer.WriteString(value);
            writer.WriteEndElement();
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
