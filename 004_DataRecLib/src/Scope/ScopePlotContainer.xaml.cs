/*
 * Hosts a TeeChart plot inside this WPF control and drives scope runs from it. The constructor
 * binds the shared ScopeContainer's start, force-trigger, force-stop and apply commands to private
 * handlers, and forwards context-menu actions to ChartManager. Start builds a new DataCollectM and
 * hands that one instance to ChartManager, the signal configuration model and the uploader. A 50
 * ms DispatcherTimer then polls the collector and redraws. Each tick stops the timer and restarts
 * it only while the run continues, so ticks never overlap. A run's data can later be written to a
 * graph file together with the trigger setup.
 */
using PCSuiteCommons;
using DataRecLib.Scope.Models;
using DataRecLib.Scope.Views;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using SyvaZo;
using Charter;
using Charter.DataRec;
using Charter.ZGraphWrapper;
using DataRecLib.Models;
using GeneralServices;
using QualaTix;
using PCSuiteControls;
using Color = System.Drawing.Color;

namespace DataRecLib.Scope
{
    public partial class ScopePlotContainer : StyledUserControl
    {
        /// <summary>
        /// Null until the first successful Start and replaced on every later Start, so the members
        /// below must not be used before a run has been started.
        /// </summary>
        private DataCollectM? _DataCollect;
        private readonly DataUploadM _DataUploadM;
        private readonly ScopeContainer _ScopeContainer;
        private readonly ChartManager _ChartManager;
        private readonly ChartContextMenuManager _ContextMenuManager;

        /// <summary>
        /// How often to update the TChart.
        /// </summary>
        private const int UpdateChartMsec = 50;

        /// <summary>
        /// Receives the message when a signal update fails, when creating a run fails, or when the
        /// uploader reports an error; with no handler set, the message is dropped.
        /// </summary>
        public Action<string>? OnError { get; set; }

        /// <summary>
        /// Raised only at the end of Start, after upload and the refresh timer are running; it is
        /// not raised when Start returns early.
        /// </summary>
        public Action? OnStarted { get; set; }

        /// <summary>
        /// The view's signals configuration and its text and visual properties.
        /// </summary>
        internal SignalsConfigM SignalsConfigModel { get; set; }

        /// <summary>
        /// Lets the timing block in UpdateScopeWithScaledData run at most once per second; MinValue
        /// makes the first call qualify.
        /// </summary>
        private DateTime _LastPrintTime = DateTime.MinValue;


        /// <summary>
        /// Timer to update the TChart.
        /// </summary>
        private readonly DispatcherTimer _ChartTimer = new();

        private readonly Stopwatch _DebugPrint = new();

        /// <summary>
        /// Window whose LocationChanged handler was attached on load.
        /// </summary>
        private Window? _HostWindow;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="scopeContainer"></param>
        internal ScopePlotContainer(ScopeContainer scopeContainer)
        {
            InitializeComponent();

            // While a controller reset is in progress, the refresh timer is halted; when the reset
            // ends, only the status is refreshed and the timer is not restarted here.
            CommAPIWrapper.Instance.OnResetProgress += inReset =>
            {
                if (inReset) _ChartTimer.Stop();
                else
                {
                    _ScopeContainer.Status.RefreshState(_DataCollect, null);
                }
            };

            // Both signal configuration views bind to one SignalsConfigM instance, and the status
            // panel binds to the container's Status.
            SignalsConfigModel = new SignalsConfigM(scopeContainer);
            MSCV_MiniSignalsConfigV.DataContext = SignalsConfigModel;
            SCV_SignalConfigV.DataContext = SignalsConfigModel;
            SP_X_Status.DataContext = scopeContainer.Status;

            _DataUploadM = new DataUploadM(scopeContainer);
            _ScopeContainer = scopeContainer;

            _ContextMenuManager = new ChartContextMenuManager(_ScopeContainer);

            // Both run modes share one Start path; the mode is recorded only after a collector is
            // created, and UpdateChartOnTimer reads it on every tick.
            scopeContainer.Common.StartRollCommand = new RelayCommand(_ => Start(ScopeRunModes.RollAndFreeze));
            scopeContainer.Common.StartCollectCommand = new RelayCommand(_ => Start(ScopeRunModes.CollectToTrigger));
            // The force-trigger command is disabled once the status reports Triggered.
            scopeContainer.Common.ForceTrgCommand = new RelayCommand(_ => ForceTrigger(),
                _ => _ScopeContainer.Status.ScopeState != ScopeStates.Triggered);
            scopeContainer.Common.ForceStopCommand = new RelayCommand(_ => ForceStop());
            scopeContainer.Common.ApplyCommand = new RelayCommand(_ => ApplyConfigChangesIfCan());

            // A full FIFO ends the run the same way as the Force Stop command.
            scopeContainer.Status.OnFIFO_Full += ForceStop;
            _DataUploadM.OnError += InvokeError;

            // TChart is a Windows Forms control, so it is placed in a WindowsFormsHost that
            // becomes the content of CC_TChart.
            Steema.TeeChart.TChart? tChart = new();
            WindowsFormsHost host = new()
            {
                Child = tChart
            };
            CC_TChart.Content = host;
            _ChartManager = new ChartManager(tChart, scopeContainer, _ContextMenuManager);
            // Keeps the configuration model's Y axis lengths in step with the chart whenever its
            // proportions change.
            _ChartManager.ProportionChanged += SignalsConfigModel.UpdateYAxesLength;

            // This sets only the interval; Start starts the timer, and UpdateChartOnTimer restarts
            // it.
            _ChartTimer.Interval = TimeSpan.FromMilliseconds(UpdateChartMsec);
            _ChartTimer.Tick += (_, _) => { UpdateChartOnTimer(); };

            // The window-move handler is attached on load and removed on unload, so no handler is
            // left on a window the control has left.
            Loaded += MyChartControl_Loaded;
            Unloaded += MyChartControl_Unloaded;

            // Context-menu actions go straight to ChartManager, except SetDisplayMinMax, which
            // also rewrites the collector's and the model's signal ranges.
            _ContextMenuManager.ResetChart += () => _ChartManager.ResetChart();
            _ContextMenuManager.SetDisplayMinMax += SetDisplayMinMax;
            _ContextMenuManager.AutoZoomYAxis += () => _ChartManager.AutoZoomYAxis(); ;
            _ContextMenuManager.ResetMarkersPosition += () => _ChartManager.ResetMarkersPosition();
            _ContextMenuManager.ShowVerticalMarkers += () => _ChartManager.ToggleVMarkers(true);
            _ContextMenuManager.HideVerticalMarkers += () => _ChartManager.ToggleVMarkers(false);
            _ContextMenuManager.ZoomToMarkers += () => _ChartManager.ZoomToMarkers();
            _ContextMenuManager.Frequency += args => _ChartManager.PerformFrequency(args);
        }

        internal void Connect()
        {
            _DataUploadM.Connect();
        }

        /// <summary>
        /// Updates displaying and modifies the signals collection.
        /// All previous displaying changes are cleared.
        /// </summary>
        internal void UpdateSignalConfig(object signalNewConfigObj)
        {
            try
            {
                // Expects a SignalConfigM; another type or a failed Validate ends in the catch and
                // is reported through OnError, leaving the collector and chart unchanged.
                SignalConfigData newConfigM = ((SignalConfigM)signalNewConfigObj).Data;
                newConfigM.Validate();

                (double oldMin, double oldMax) = _DataCollect.GetSignalRange(newConfigM.Signal);
                // The old range is read before UpdateSignal replaces it, so ChartManager gets the
                // previous min and max together with the new config.
                _DataCollect.UpdateSignal(newConfigM);
                _ChartManager.UpdateSignal(newConfigM, (oldMin, oldMax));
                // RealFactor takes the new Factor only after both the collector and the chart have
                // accepted the change.
                newConfigM.RealFactor = newConfigM.Factor;

                // A finished run is no longer redrawn by the timer, so the full buffer is redrawn
                // here while the current X axis range is kept.
                if (_DataCollect.RunComplete()) UpdateScopeWithScaledData(includePastAndFuture: true, setXAxisRange: false);
            }
            catch (Exception exc)
            {
                InvokeError(exc.Message);
            }
        }

        internal void Disconnect()
        {
            _DataUploadM.Disconnect();
        }

        /// <summary>
        /// Callback for Apply button
        /// </summary>
        private void ApplyConfigChangesIfCan()
        {
            // Sends only the common refresh rate to the uploader; no other setting is applied
            // here.
            _DataUploadM.DEV_ModifyTimerTick(_ScopeContainer.Common.RefreshRateMsec);
        }

        /// <summary>
        /// Validate common UI parameters
        /// Initialize new DataCollectM.
        /// Initialize SignalsM signals collection.
        /// Connect to signal sending chunks of data to scope.
        /// Start it.
        /// </summary>
        private void Start(ScopeRunModes mode)
        {
            // A start request while the scope is already on is ignored.
            if (_ScopeContainer.Status.ScopeOn) return;

            //try to open scope data with data configuration
            try
            {
                // If validation throws, the previous collector and chart stay as they were and the
                // message goes to OnError.
                _DataCollect = _ScopeContainer.ValidateAndCreateDataCollectM();
            }
            catch (Exception e)
            {
                InvokeError(e.Message);
                return;
            }

            //save visibility, min/max, color of last run for future by name
            SignalsConfigModel.SaveLastRunState(_ChartManager.SignalToYAxis);

            // The order matters: the last run's state is saved, the chart is prepared for the new
            // collector, the mode is recorded, and the signal rows are rebuilt; upload and the
            // timer start last, so the first tick finds everything in place.
            _ChartManager.OnStart(_DataCollect);

            _ScopeContainer.Common.ScopeRunMode = mode; //set mode button click

            // Each signal row gets an apply command routed to UpdateSignalConfig and a
            // horizontal-marker toggle driven by that row's ShowHorizontalMarkers flag.
            RelayCommand applyButtonCommand = new(signalConfig => UpdateSignalConfig(signalConfig));
            RelayCommand hMarkersButtonCommand = new(signalConfig =>
                _ChartManager.ToggleHMarkers(signalConfig,
                    ((SignalConfigM)signalConfig).ShowHorizontalMarkers));

            SignalsConfigModel.SetSignals(applyButtonCommand, hMarkersButtonCommand, OnSignalVisualPropertyChanged,
                _DataCollect);

            _DataUploadM.Start(_DataCollect);
            _ChartTimer.Start();
            OnStarted?.Invoke();
        }

        private void SetDisplayMinMax()
        {
            // Turns the chart's current Y zoom into stored ranges: the collector's signal
            // settings, the configuration model and ChartManager's initial ranges all take the
            // displayed axis limits.
            Dictionary<string, Steema.TeeChart.Axis> signalToYAxis = _ChartManager.SignalToYAxis;

            // Every visible signal needs an entry in SignalToYAxis; a missing one throws
            // KeyNotFoundException.
            foreach (SignalVectorPair signalInfo in _DataCollect.VisibleSignals)
            {
                SignalConfigData configM = new(signalInfo);
                double newMin = signalToYAxis[configM.Signal].Minimum;
                double newMax = signalToYAxis[configM.Signal].Maximum;
                configM.Min = newMin;
                configM.Max = newMax;
                _DataCollect.UpdateSignal(configM);
            }

            // Built from every axis in the map, not only the visible signals; for example, an axis
            // spanning -5 to 5 becomes the tuple (-5, 5).
            Dictionary<string, Tuple<double, double>> newSignalToAxisRange =
                signalToYAxis.ToDictionary(
                    kvp => kvp.Key,
                    kvp => Tuple.Create(kvp.Value.Minimum, kvp.Value.Maximum)
                );

            SignalsConfigModel.UpdateYAxesRanges(newSignalToAxisRange);

            _ChartManager.UpdateInitAxisRanges();
        }

        private void OnSignalVisualPropertyChanged(SignalConfigData data)
        {
            // Single throws unless exactly one visible signal has this name. The collector's
            // vector is updated first, so later redraws and the saved file use the new colour and
            // symbol.
            SignalVectorPair signalInfo = _DataCollect.VisibleSignals.Single(sv => sv.Signal == data.Signal);
            signalInfo.VectorM.Color = data.Color;
            signalInfo.VectorM.SelectedSymbolStyle = data.SymbolStyle;
            _ChartManager.UpdateSignalVisualProperties(data);
        }


        private void ForceTrigger()
        {
            if (!_DataUploadM.Running)
            {
                _DataUploadM.Stop();
                return;
            }

            _DataCollect.ForceTrigger();
        }

        private void ForceStop()
        {
            // Upload and the timer stop before the status and chart are finalised, so no tick
            // redraws partway through.
            _DataUploadM.Stop();
            _ChartTimer.Stop();

            _ScopeContainer.Status.RefreshState(_DataCollect, null);

            _ChartManager.OnStop();
            // Dispatcher.Invoke runs the redraw on the control's UI thread and waits for it,
            // whichever thread called ForceStop.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                _ChartManager.DrawLinesSymbols();
            }));
        }

        private void OnStopped()
        {
            // Used when a run ends by itself. It hides Apply and finalises the chart, but unlike
            // ForceStop it neither calls _DataUploadM.Stop nor refreshes the status.
            _ScopeContainer.Common.ApplyVisible = false;
            _ChartManager.OnStop();
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                _ChartManager.DrawLinesSymbols();
            }));
        }

        private void UpdateChartOnTimer()
        {
            // Stopping first means a slow redraw cannot queue another tick; each branch below
            // restarts the timer only while the run should go on.
            _ChartTimer.Stop();

            // Completion is read once per tick, so the redraw and the stop decision agree.
            bool rollFinished = _DataCollect.RunComplete();
            switch (_ScopeContainer.Common.ScopeRunMode)
            {
                case ScopeRunModes.RollAndFreeze:
                    // Roll mode redraws on every tick, trimmed to the display window, until the
                    // run completes; it then draws once with all points and stops.
                    UpdateScopeWithScaledData(includePastAndFuture: rollFinished);
                    if (rollFinished)
                    {
                        OnStopped();
                    }
                    else
                    {
                        _ChartTimer.Start();
                    }
                    break;

                case ScopeRunModes.CollectToTrigger:
                    if (rollFinished)
                    {
                        // Collect mode draws nothing until a capture completes. With AutoCollect
                        // on, the capture is drawn trimmed (includePastAndFuture false), a new
                        // capture is restarted and the timer resumes; with it off, all points are
                        // drawn and the scope stops.
                        UpdateScopeWithScaledData(includePastAndFuture: !_ScopeContainer.Common.AutoCollect);
                        if (_ScopeContainer.Common.AutoCollect)
                        {
                            _DataUploadM.Restart();
                            _ChartTimer.Start();
                        }
                        else
                        {
                            OnStopped();
                        }
                    }
                    else
                    {
                        _ChartTimer.Start();
                    }
                    break;
                default:
                    // Only the two run modes are handled; any other value throws from inside the
                    // timer tick.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Update graph with data.
        /// Currently only for Continues.
        /// </summary>
        /// <param name="includePastAndFuture">
        /// Continues mode (false):<br/>
        ///  - 'true' shows all points collected until now.<br/>
        ///  - 'false' shows only last UI.DisplayPoints points.<br/>
        /// Trigger mode (true):<br/>
        ///  - 'true' ignores 'UI.DisplayPoints' and shows all returned from scope<br/>
        ///  - 'false' shows only last UI.DisplayPoints points (relevant only for optimized rate).
        /// </param>
        /// <param name="setXAxisRange">Choice between applying a new XAxis range or remaining with the current one</param>
        private void UpdateScopeWithScaledData(bool includePastAndFuture, bool setXAxisRange = true)
        {
            bool print = DateTime.Now - _LastPrintTime >= TimeSpan.FromSeconds(1);
            if (print)
                _DebugPrint.Restart();

            // Data is always fetched scaled; includePastAndFuture decides how many points are
            // fetched, and setXAxisRange is passed to the chart unchanged.
            DataCollectResult dataF = _DataCollect.GetScaledDataFullRange(includePastAndFuture);
            _ChartManager.UpdateWithScaledData(dataF, setXAxisRange);

            if (print)
            {
                _DebugPrint.Stop();
                _LastPrintTime = DateTime.Now;
            }
        }

        private void InvokeError(string err)
        {
            OnError?.Invoke(err);
        }

        /// <summary>
        /// Load the scope data (collected earlier) to graph elements and save to file.
        /// </summary>
        internal void SaveAsAfrFile()
        {
            // Nothing is saved before a first run or when the run collected no points; a dialog
            // tells the user instead.
            if (_DataCollect == null || _DataCollect.TotalPoints == 0)
            {
                ModalDialogHandler.Instance.Show(Local.Scope, Local.Scope_NoDataToSave);
                return;
            }

            string fileName = BrowseDlgHelper.GetFileSave("Graph file|*.agf", "ScopeSaveAgfDir");

            // A null or empty file name ends the save without writing anything.
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            try
            {
                // Passing true fetches all points, so the file holds the full capture rather than
                // the display window.
                DataCollectResult scopeData = _DataCollect.GetScaledDataFullRange(true);
                ChartLine xLine = new("Recording Time") { Data = scopeData.DataX.ToList() };
                List<ChartLine> signalSeriesLine = new();
                // DataY is indexed in VisibleSignals order, so series i pairs with visible signal
                // i and keeps that signal's current colour.
                for (int i = 0; i < _DataCollect.VisibleSignals.Count; i++)
                {
                    SignalVectorPair signalInfo = _DataCollect.VisibleSignals[i];
                    signalSeriesLine.Add(new ChartLine(signalInfo.Signal)
                    {
                        Data = scopeData.DataY[i].ToList(),
                        Color = signalInfo.VectorM.Color
                    });
                }
                // The X line is listed first in the displayed lines, followed by each signal line.
                ChartData chartData = new("Scope", 1, signalSeriesLine, xLine);
                List<ChartLine> displayed = new() { xLine };
                displayed.AddRange(signalSeriesLine);

                // Header lengths count samples over all visible signals. For example, 1000 samples
                // per signal and 3 signals give ActualLengthOfRecordedData 3000, while
                // IndexOfLastElement stays 999.
                int actualLengthOfRecordedData = scopeData.DataX.Length;
                CommonM common = _ScopeContainer.Common;
                AdvancedTriggersM triggers = _ScopeContainer.Triggers.Triggers;
                // IndexOfTriggerLocation falls back to 0 when the run did not trigger.
                Charter.DataRecHeader recordHeader = new(1)
                {
                    ActualLengthOfRecordedData = actualLengthOfRecordedData * _DataCollect.VisibleSignals.Count,
                    RequestedLengthOfRecordedData = common.DataScopeCount * _DataCollect.VisibleSignals.Count,
                    RecordingGap = common.GapSamples,
                    ControllerSampleRate = CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate,
                    IndexOfFirstElement = 0,
                    IndexOfTriggerLocation = _DataCollect.Triggered ? (int)_DataCollect.TriggerIndex : 0,
                    IndexOfLastElement = actualLengthOfRecordedData - 1,
                    SelectedGraphType = 0,
                    TriggerPosition = triggers.TrgrsPosition,
                    NumOfTriggers = triggers.NumOfTriggers,
                    TriggersMode = triggers.IsLogicalMode ? 0x1 : 0x2
                };
                // Two logic links are stored, between triggers 1 and 2 and between 2 and 3;
                // per-trigger values are copied only for the first NumOfTriggers entries.
                recordHeader.TriggersLogic[0] = triggers.T1T2LogicalConnection;
                recordHeader.TriggersLogic[1] = triggers.T2T3LogicalConnection;
                for (int i = 0; i < triggers.NumOfTriggers; i++)
                {
                    var trigVal = triggers.Triggers[i].GetValues();
                    recordHeader.TriggersHeader[i].TrigParamsVals = trigVal;
                }

                foreach (SignalVectorPair signalInfo in _DataCollect.VisibleSignals)
                {
                    // Each visible signal is recorded with its CAN description id, in the same
                    // order as the data lines.
                    int id = CommAPIWrapper.GetCanDescriptionFromParameter(signalInfo.Signal);
                    recordHeader.Params.Add(new Charter.RecParamHeader(id, signalInfo.Signal, 0));
                }

                GraphAboutData graphAbout = new();
                graphAbout.SetDefaultIfEmpty(Local.Scope);
                GraphData graph = new()
                {
                    RecHeader = recordHeader,
                    Charts = new List<ChartData> { chartData },
                    Lines = displayed,
                    About = graphAbout
                };
                new GraphFileHandler().WriteFile(fileName, graph, false);
            }
            catch (Exception e)
            {
                // Any failure while building or writing the file is shown in a dialog, not sent to
                // OnError.
                ModalDialogHandler.Instance.Show(Local.Scope, e.Message);
            }
        }

        private void MyChartControl_Loaded(object sender, RoutedEventArgs e)
        {
            // GetWindow returns null when the control is not hosted in a window; in that case no
            // handler is attached.
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                window.LocationChanged += Window_LocationChanged;
                _HostWindow = window;
            }

            // The DPI scale is set on load and again on each window move, because a move can take
            // the window to a monitor with a different DPI.
            UpdateCurrentDPI();
        }

        private void MyChartControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_HostWindow != null)
            {
                _HostWindow.LocationChanged -= Window_LocationChanged;
                _HostWindow = null;
            }
        }

        private void Window_LocationChanged(object? sender, EventArgs e)
        {
            UpdateCurrentDPI();
            // Y axis visibility is recomputed only after the new DPI scale has been set.
            _ChartManager.RefreshYAxesVisibility();
        }

        private void UpdateCurrentDPI()
        {
            Window? parentWindow = Window.GetWindow(this);

            if (parentWindow == null)
            {
                return;
            }

            // Dividing the window's DPI by 96, the 100% baseline, gives a scale factor; for
            // example, 144 gives 1.5.
            double dpi = GetDpiForWindow(new WindowInteropHelper(parentWindow).Handle) / 96.0;

            DPIManager.Instance.SetCurrentDpiScale(dpi);
        }

        [DllImport("User32.dll")]
        private static extern int GetDpiForWindow(IntPtr hwnd);
    }
}
