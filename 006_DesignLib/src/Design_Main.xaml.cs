/*
 * The frequency-design tool's page. It hosts the design-set grid and file handling
 * (Design_Management), the gains and filters (Design_ControlParams), the plant model tab, the
 * automatic loop shaping, the time response, and the motions that record into the host's graphic
 * viewer. Every change of a design, a set or the transfer function recalculates the multi-design
 * charts (MultiDesignChartHandler) and the GM/PM/BW figures of the active set. The auto-tune
 * wizard uses the same page unseen: DoWizardStuff loads the identification file, calculates a
 * controller for the required bandwidth, saves the design beside the file and writes the
 * controller's gains to the drive.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AlgorithmsWrapper;
using Charter;
using DesignIdentCommon;
using DesignIdentCommon.ViewModels;
using DesignIdentCommon.Views;
using DesignLib.CurveMatch;
using DesignLib.ViewModels;
using GeneralServices.Interfaces;
using PCSuiteControls;
using SyvaZo;

namespace DesignLib
{
    public partial class Design_Main : UserControl, IMainTool, IRecordingTool
    {
        /// <summary>
        /// Raised with the path of every file that is loaded.
        /// </summary>
        public Action<string> OnFileLoaded { get; set; }

        /// <summary>
        /// Raised with the graphic viewer shown now and the one the selected motion needs ("PTP"
        /// or "PIV").
        /// </summary>
        public Action<string, string> OnRequestGVC { get; set; }

        /// <summary>
        /// The wizard's progress texts, and its end: null or empty on success, else the error.
        /// </summary>
        public Action<string> OnWizardProgress { get; set; }
        /// <summary>
        /// Each early exit of DoWizardStuff calls it with an error text. The success path calls it
        /// only when the drive download ends.
        /// </summary>
        public Action<string> OnDoneWizard { get; set; }

        /// <summary>
        /// Set only by FileLoaded. DoWizardStuff clears it before loading and compares it
        /// afterwards to learn whether the load went through.
        /// </summary>
        public string LoadedFileName { get; private set; }

        private const string DesignStr = "Design";
        /// <summary>
        /// Created at field initialization, so the chart handler, ALS, model tab and management
        /// built in the constructor can all share this one parameter tab.
        /// </summary>
        private readonly Design_ControlParams _ParamsTab = new Design_ControlParams();
        private readonly Design_Management _Management;
        private readonly ModelTabVM _ModelVM;
        private readonly ALS_ViewModel _AlsVM;
        private readonly TimeResponsePrefVM _TimeResponseVM = new TimeResponsePrefVM();
        private readonly TimeResponseChartHandler _TimeResponseChart = new TimeResponseChartHandler();
        /// <summary>
        /// Builds the multi-design charts and keeps the per-set performance figures read by
        /// Recalculate and the Performance button.
        /// </summary>
        private readonly MultiDesignChartHandler _MultiChart;
        private readonly ImportCommand _ImportCommand;
        private readonly BatchCommand _BatchCommand;
        private string _Axis;
        private bool _IsOffline;

        static Design_Main()
        {
            // The Nichols chart's cursor readout (asked for by the chart) comes from the design's
            // Nichols curves.
            DesignRidersBridge.FrequencyGetter.GetNicholsStatusText = (phase, gain) => DesignIdentHelper.GetNicholsStatusText(ChartData.NicholsGP, phase, gain);
        }

        /// <summary>
        /// Construction order matters: Design_Management needs the ALS and model view models
        /// already built. The delegate it gets lets it write the time-response settings into the
        /// design file.
        /// </summary>
        public Design_Main()
        {
            InitializeComponent();

            _MultiChart = new MultiDesignChartHandler(_ParamsTab);
            _AlsVM = new ALS_ViewModel(_ParamsTab);
            _ModelVM = new ModelTabVM(DesignStr, _ParamsTab.SITB_SampleFreq);
            _Management = new Design_Management(_ParamsTab, _AlsVM, _ModelVM, w => _TimeResponseVM.WriteDataToXML(w));
            _ImportCommand = new ImportCommand(_Management);
            _BatchCommand = new BatchCommand(_Management);

            CC_Management.Content = _Management;
            CC_ControlParams.Content = _ParamsTab;
            CC_Model.Content = new ModelTabV(_ModelVM);
            SP_ALS.DataContext = _AlsVM;
            SP_TimeResponse.DataContext = _TimeResponseVM;

            BTN_Open.Command = _Management.OpenFileCommand;
            BTN_Reload.Command = _Management.ReloadFileCommand;
            BTN_Save.Command = _Management.SaveFileCommand;
            BTN_SaveAs.Command = _Management.SaveAsFileCommand;
            BTN_Import.Command = _ImportCommand;
            BTN_Batch.Command = _BatchCommand;
            BTN_BatchMerge.Command = _BatchCommand;

            // Functions are listed in key order, and index 1, the second of them, is selected by
            // default. The same index is later passed to UpdateChartDataAccordingToDesignParams.
            foreach (var func in DesignIdentHelper.DesignFuncs.OrderBy(d => d.Key))
                CBOX_Function.Items.Add(func.Value);
            CBOX_Function.SelectedIndex = 1;
            // Items are the exact enum names without ARBITRARY. RecalculateTimeResponse parses the
            // selected text back with Enum.Parse.
            foreach (var type in Enum.GetNames(typeof(SimulationType)).Where(d => d != nameof(SimulationType.ARBITRARY)))
                CBOX_SimType.Items.Add(type);
            CBOX_SimType.SelectedIndex = 0;
            CBOX_SimType.SelectionChanged += (s, e) => _TimeResponseVM.RecalculateGraph();

            // Every change source ends in Recalculate: management refresh requests (their argument
            // ignored), transform, undo, redo and model changes. The end of an ALS optimization
            // only recomputes its cost.
            _Management.OnFileLoaded = FileLoaded;
            _Management.ActiveSetNameChangedEvent = name => TI_Sets.Header = "Design Sets (" + name + ")";
            _Management.RequestRefresh = _ => Recalculate();
            _ParamsTab.RecalculateTransformEvent = Recalculate;
            _ParamsTab.UndoEvent = Recalculate;
            _ParamsTab.RedoEvent = Recalculate;
            _ModelVM.ModelChangedEvent = Recalculate;
            _AlsVM.OptimizationEndedEvent = () => _AlsVM.CalculateCurrentCost();
            _TimeResponseVM.RecalculateGraphEvent = RecalculateTimeResponse;

            // A motion tab click passes the shown and the needed viewer names to the host.
            MOTIONS.TabClicked = (current, required) => OnRequestGVC?.Invoke(current, required);

            // These names key the graphs in GraphsHandler that each chart control draws.
            CHART_Design.GraphParent = "Multi_design_graph_parent";
            CHART_TimeResponse.GraphParent = "Design_TimeResponse";
        }

        #region Public Methods
        /// <summary>
        /// Loads a plant, identification or design file, as the Open command does.
        /// </summary>
        public void LoadDesignFile(string filePath)
        {
            _Management.LoadPlantOrDesignFile(filePath);
        }

        /// <summary>
        /// The page without a controller (the viewer program): no motions, nothing to write.
        /// </summary>
        public void SetOfflineView()
        {
            // _IsOffline later keeps Connect from connecting the motions tab.
            _IsOffline = true;
            TI_Motions.Visibility = Visibility.Collapsed;
            _ParamsTab.Disconnect();
        }

        /// <summary>
        /// Runs from the wizard's thread; the work is done on the page's thread, and the wizard
        /// hears of the end through OnDoneWizard.
        /// </summary>
        public void DoWizardStuff(string axis, int requiredBW, string identFile)
        {
            // Dispatcher.Invoke blocks the wizard's thread until this lambda returns. The download
            // it starts ends later and reports through DownloadEndedEvent.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                OnWizardProgress?.Invoke("Loading " + Path.GetFileName(identFile));
                // Cleared so that a load that never reaches FileLoaded leaves it null. The path
                // FileLoaded receives must equal identFile exactly.
                LoadedFileName = null;
                _Management.LoadPlantOrDesignFile(identFile);
                if (LoadedFileName != identFile)
                {
                    OnDoneWizard?.Invoke("Failed loading " + identFile);
                    return;
                }

                OnWizardProgress?.Invoke("Calculating controller");
                // Plant gains are computed at the parameter tab's sampling frequency. With no
                // enabled plant there is nothing to design for, and the wizard ends.
                var plants = new DesignSlopeCalculator().CalculateGainForAllEnabledPlants(_ParamsTab.SITB_SampleFreq.Value);
                if (plants.Count == 0)
                {
                    OnDoneWizard?.Invoke("No plant data in " + identFile);
                    return;
                }
                var calc = new ControllerCalculator { Bandwidth = requiredBW };
                // A non-empty error ends the wizard. Otherwise best indexes the chosen controller
                // in calc.Controllers.
                string err = calc.CalculateAFR_ForAllPlantsAndControllers(plants, out int best);
                if (!string.IsNullOrEmpty(err))
                {
                    OnDoneWizard?.Invoke(err);
                    return;
                }
                Controller c = calc.Controllers[best];
                // The chosen controller's gains go into the current parameter set before the
                // design is saved beside the identification file.
                _ParamsTab.SetCurrentParamsSet(c.PosGain, c.VelGain, c.VelKi, c.AccFFW, -1);
                _ParamsTab.SaveParamsAndInvokeRecalcEvent();
                // The name keeps the folder and base name: a file named run1 with any extension
                // gives run1_Design.afr in the same folder.
                _Management.SaveAsDesignFile(Path.Combine(Path.GetDirectoryName(identFile), Path.GetFileNameWithoutExtension(identFile) + "_Design.afr"));

                OnWizardProgress?.Invoke("Writing controller parameters");
                // The handler detaches itself before reporting, so later downloads on this page do
                // not call the wizard again.
                _ParamsTab.Connect(axis);
                _ParamsTab.DownloadEndedEvent = (dlErr) =>
                {
                    _ParamsTab.DownloadEndedEvent = null;
                    OnDoneWizard?.Invoke(dlErr);
                };
                _ParamsTab.StartDownloadingData();
            }));
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Order: file name and transform function first, then the undo history reset with the
        /// loaded design as its first entry, then the charts. ALS and time-response settings are
        /// read from the same file, the charts recalculated, and listeners told last.
        /// </summary>
        private void FileLoaded(string filePath, ChartsOrder order, bool showModel)
        {
            LoadedFileName = filePath;
            TBLOCK_File.Text = Path.GetFileName(filePath);
            _Management.SelectedTransformFunc = CBOX_Function.SelectedItem as string;
            _ParamsTab.UndoRedo.Clear();
            _ParamsTab.UndoRedo.AddActiveDesignToHistory();
            _MultiChart.LoadDesignFile(DesignStr, filePath);
            CHART_Design.Order = order;
            _AlsVM.ReadFromXML(filePath);
            _TimeResponseVM.ReadDataFromXML(filePath);
            Recalculate();
            OnFileLoaded?.Invoke(filePath);
        }

        private void Recalculate()
        {
            // Does nothing before the design graph exists, while management asks for refreshes to
            // be ignored, or while the sampling frequency is invalid.
            GraphData gd = GraphsHandler.Instance.Contains(DesignStr) ? GraphsHandler.Instance[DesignStr] : null;
            if (gd == null || _Management.IgnoreRefreshRequest || !_ParamsTab.IsSampleFreqValid)
                return;

            // On a calculation error a warning shows and the charts and figures stay as they were.
            string err = _MultiChart.UpdateChartDataAccordingToDesignParams(CBOX_Function.SelectedIndex);
            if (!string.IsNullOrEmpty(err))
            {
                ModalDialogHandler.Instance.Show(DesignStr, "Failed calculating the design: " + err, EDialogTheme.Warning);
                return;
            }
            CHART_Design.LoadChartNoTabs();
            _ParamsTab.SetRecalcButtonColorAndIsEnabled(false, true);

            // The figures come from the worst-case values of the active set. A null entry leaves
            // the panel cleared.
            int active = gd.ControlSets.ActiveSet;
            STATS.Clear();
            PerformanceValues perf = _MultiChart.CtrlParamsDisplay.Worst[active];
            if (perf != null)
                STATS.SetPerformanceDataByMethod(perf, true);
            // ALS is told the active set before its cost is recomputed. The time response is
            // redone only if its tab is open; otherwise it is redone when that tab is selected.
            _AlsVM.ActiveDesignIdx = active;
            _AlsVM.CalculateCurrentCost();
            if (TI_TimeResponse.IsSelected)
                _TimeResponseVM.RecalculateGraph();
        }

        /// <summary>
        /// Simulates the time response of every visible design set for the chosen reference.
        /// </summary>
        private void RecalculateTimeResponse()
        {
            // Parameters are read from the tab's UI, so each visible set is loaded into it in turn
            // and the active set is restored after the loop.
            GraphData gd = GraphsHandler.Instance.Contains(DesignStr) ? GraphsHandler.Instance[DesignStr] : null;
            if (gd == null || !_TimeResponseVM.IsUIValid)
                return;

            // One slot per design set. Hidden sets, and sets whose parameters or simulation fail,
            // stay null.
            var results = new TimeSim_ReturnParams[gd.ControlSets.ControlSets.Count];
            for (int i = 0; i < results.Length; i++)
            {
                if (!gd.ControlSets.IsSetVisible[i])
                    continue;
                _ParamsTab.FillUIFromParameters(gd.ControlSets.ControlSets[i]);
                var inParams = new TimeSim_InParams();
                if (!_ParamsTab.GetCurrParamsForCalculation(inParams.Params) || !_ParamsTab.GetCurrFiltersForCalculation(inParams.Filters))
                    continue;
                _TimeResponseVM.FillParameters(inParams, (int)Enum.Parse(typeof(SimulationType), (string)CBOX_SimType.SelectedItem));
                var ret = new TimeSim_ReturnParams();
                if (Algorithms.Instance.TimeSimulation(inParams, ret))
                    results[i] = ret;
            }
            _ParamsTab.FillUIFromParameters(gd.ControlSets.ActiveSetData);
            _TimeResponseChart.UpdateTimeResponseChart(results, _TimeResponseVM.SecondChartSelectedIndex, gd.ControlSets.ActiveSet);
            CHART_TimeResponse.LoadChartNoTabs();
        }

        private void CBOX_Function_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection can change while InitializeComponent runs, before _Management exists.
            if (_Management == null)
                return;
            _Management.SelectedTransformFunc = CBOX_Function.SelectedItem as string;
            Recalculate();
        }

        private void TAB_Main_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from selectors inside the tabs, so only TAB_Main's own
            // changes are handled.
            if (e.OriginalSource != TAB_Main)
                return;
            // Exactly one area shows: the time-response chart, the graphic viewer, or the design
            // charts for every other tab.
            CHART_TimeResponse.Visibility = TI_TimeResponse.IsSelected ? Visibility.Visible : Visibility.Collapsed;
            CC_Graphic.Visibility = TI_Motions.IsSelected ? Visibility.Visible : Visibility.Collapsed;
            CHART_Design.Visibility = !TI_TimeResponse.IsSelected && !TI_Motions.IsSelected ? Visibility.Visible : Visibility.Collapsed;
            if (TI_TimeResponse.IsSelected)
                _TimeResponseVM.RecalculateGraph();
            else if (e.RemovedItems.Contains(TI_TimeResponse))
                _TimeResponseVM.ViewUnloaded();
            // ALS filters are taken from the control parameters each time its tab opens.
            if (TI_ALS.IsSelected)
                _AlsVM.SetFiltersByControlParams();
        }

        private void BTN_Performance_OnClick(object sender, RoutedEventArgs e)
        {
            var dlg = new ModalDesignParams { Owner = Window.GetWindow(this) };
            dlg.SetParamsDataAndShowDlg(_MultiChart.CtrlParamsDisplay, true);
        }

        private void BTN_Quality_OnClick(object sender, RoutedEventArgs e)
        {
            GraphData gd = GraphsHandler.Instance.Contains(DesignStr) ? GraphsHandler.Instance[DesignStr] : null;
            // Closed-loop results are indexed by design set. Without a graph or a result for the
            // active set, only an info dialog shows.
            CurveMatchResult res = gd == null ? null : MultiDesignChartHandler.CloseLoopResults[gd.ControlSets.ActiveSet];
            if (res == null)
            {
                ModalDialogHandler.Instance.Show(DesignStr, "No closed-loop result for the active design", EDialogTheme.Info);
                return;
            }
            var quality = new CloseLoopQuality(res);
            // The window is non-modal, and its chart is drawn after Show.
            new Window { Title = "Closed-loop quality", Content = quality, Owner = Window.GetWindow(this), Width = 900, Height = 600 }.Show();
            quality.InitAndShowChart();
        }
        #endregion

        #region IMainTool
        public void Connect(string axis)
        {
            _Axis = axis;
            _ParamsTab.Connect(axis);
            _ModelVM.Axis = axis;
            _ModelVM.IsConnected = true;
            // In the offline view the motions tab stays unconnected.
            if (!_IsOffline)
                MOTIONS.Connect(axis);
        }

        public void Disconnect()
        {
            // Unlike Connect, this disconnects the motions tab even in the offline view.
            _ParamsTab.Disconnect();
            MOTIONS.Disconnect();
            _ModelVM.IsConnected = false;
        }

        public bool DoShowCommunicationCombo() => true;
        public bool DoShowGeneralButtons() => true;
        public bool DoShowAxisCombo() => true;

        public void AxisChanged(string axis)
        {
            _Axis = axis;
            _ParamsTab.Axis = axis;
            _ModelVM.Axis = axis;
            MOTIONS.Axis = axis;
        }

        public bool IsCanExitPage()
        {
            // Leaving is allowed when nothing changed, or when the user answers Yes to losing the
            // changes.
            return !IsDataChanged() || ModalDialogHandler.Instance.Show(DesignStr, GeneralServices.CommonStrings.LooseChanges,
                EDialogTheme.Icon, QualaTix.Local.Yes, QualaTix.Local.No);
        }

        public bool IsDataChanged()
        {
            GraphData gd = GraphsHandler.Instance.Contains(DesignStr) ? GraphsHandler.Instance[DesignStr] : null;
            // A change in the design sets, the parameter tab or the motions counts as unsaved.
            return (gd != null && gd.ControlSets.LoadedDataChanged) || _ParamsTab.IsDataChanged || MOTIONS.IsDataChanged;
        }

        public bool IsAllowedConnected() => true;

        public void ViewChanged(string newView)
        {
        }
        #endregion

        #region IRecordingTool
        /// <summary>
        /// Kept so the viewer can be put back after it was given up.
        /// </summary>
        private object _GraphicViewer;

        public void SetGraphicControl(object graphicViewerControl)
        {
            _GraphicViewer = graphicViewerControl;
            MOTIONS.SetGraphicControl(graphicViewerControl);
            CC_Graphic.Content = graphicViewerControl;
        }

        public bool IsGraphicControlEnabledInCurrentView() => TI_Motions.IsSelected;

        public void ForfeitGraphicControl(bool doForfeit)
        {
            // Giving up removes the viewer from this page's host; otherwise the kept viewer is
            // shown again.
            CC_Graphic.Content = doForfeit ? null : _GraphicViewer;
        }
        #endregion
    }
}
