/*
 * Drives the anomaly detection tuning page, which has two tabs: "System Learn" records repeated
 * motion cycles, and "Detection Bounds Setup" turns those cycles into lower and upper bound
 * arrays. A learn runs as a chain of asynchronous callbacks: read MotorOn, download the
 * parameters, optionally run CalcFilters, send the recording and motion parameters, run the
 * cycles, wait for the recording, upload it, then split the signal into cycles. Every failure in
 * that chain goes through OnLearnError, which sets _Aborted so later callbacks stop. The learned
 * cycles stay in _LearnCycles until a parameter edit clears them. Preview and Download on the
 * bounds tab only work while those cycles are kept.
 */
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuite;
using PCSuiteControls;

namespace PCSuite
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Threading;
    using GeneralComms;
    using DataRecLib;
    using SyvaZo;
    using SyvaZo.Services;
    using CharterLib;
    using TuningLib.AnomalyDetect;
    using Charter;
    using MotionLib.PTP;
    using StatusesLib;

    public partial class Tuning_AnomalyDetect : UserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus
    {

        const string LearnStr = "System Learn";
        const string ArraysStr = "Detection Bounds Setup";
        /// <summary>
        /// Settings key that stores the caption of the last tab clicked.
        /// </summary>
        private const string LastTabKey = "AnomalyDetect_SubTool";
        /// <summary>
        /// Title of the learn chart; OnPreview finds the chart by this title to overlay the bounds.
        /// </summary>
        private const string ChartName = "Signal to monitor";
        /// <summary>
        /// Used both to look up the array's maximum index in CalculateBounds and as the array name
        /// in the download lines.
        /// </summary>
        private const string AnomDtctUL = "AnomDtctUL";
        private const string AnomDtctLL = "AnomDtctLL";

        private GraphicViewerControl _GraphicViewerControl;
        private readonly DataControlsSync _DataControlsSync;
        /// <summary>
        /// Set in Connect from whether the device knows the AnomDtctOn mnemonic; when false,
        /// refresh, apply and change tracking are all skipped.
        /// </summary>
        private bool _Supported;
        /// <summary>
        /// Tells FinishDownloadEnded whether a finished download should go on into the learn
        /// recording or just re-enable the page.
        /// </summary>
        private bool _PerformLearn;
        /// <summary>
        /// Motor state read before a download; when the motor is on, CalcFilters is skipped and
        /// AnomDtctCnfg element 2 is not downloaded.
        /// </summary>
        private bool _MotorWasOn;
        /// <summary>
        /// Set by OnLearnError and checked by the cycle, recording and upload callbacks, so a chain
        /// already running stops at its next step.
        /// </summary>
        private bool _Aborted;
        private int _NCycles;
        private int _CurrCycle;
        private int _CycleTimeMs;
        private double _MotionTimeMs;
        /// <summary>
        /// One list of AnomDtctSt samples per recorded cycle; null means no usable learn result.
        /// </summary>
        private List<List<double>> _LearnCycles;
        private bool _DataChanged;
        /// <summary>
        /// Bounds computed in OnDownload and kept here until GotMotorOnDL, which runs after the
        /// MotorOn reply arrives, turns them into download lines.
        /// </summary>
        private BoundsResults _BoundsRes;

        private readonly Learn _Learn = new Learn();
        private readonly Arrays _Arrays = new Arrays();
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
        private readonly APISendWrapper _CalcFilters = new APISendWrapper(true);
        private readonly APISendWrapper _GetMotorOn = new APISendWrapper(true);
        private readonly APISendWrapper _GetMotorOnDL = new APISendWrapper(true);
        private readonly BulkSender _SendRecParams = new BulkSender(true) { SuppressErrorMessage = true };
        private readonly MoveOnly _Move = new MoveOnly();
        private readonly WaitForRecordingToEnd _RecWait = new WaitForRecordingToEnd(1);
        private readonly DataUploading _DataUploading = new DataUploading(1);
        private readonly APISendWrapper _SendRecStop = new APISendWrapper(true);
        private readonly BulkSender _SendDlParams = new BulkSender(true);
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        /// <summary>
        /// True only after UploadComplete succeeds and before any parameter edit or new learn
        /// clears the cycles.
        /// </summary>
        private bool LearnValid
        {
            get { return _LearnCycles != null; }
        }

        private bool DataChanged
        {
            get { return _DataChanged; }
            // Setting this to true also drops the learned cycles, because bounds from cycles
            // recorded with older parameters would no longer match. Setting it to false leaves
            // them in place.
            set
            {
                _DataChanged = value;
                if (value)
                {
                    _LearnCycles = null;
                }
            }
        }

        public Tuning_AnomalyDetect()
        {
            InitializeComponent();
            // Hidden until Connect shows whether the feature is supported.
            CTRL_Disabled.Visibility = Visibility.Collapsed;

            TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;
            TAB_Buttons.AddButton(LearnStr);
            TAB_Buttons.AddButton(ArraysStr);
            // Selects the learn tab as the initial view through the same handler a user click
            // would use.
            TAB_Buttons.ClickButton(LearnStr);

            // Any edited parameter marks the page as changed, which also invalidates the learned
            // cycles.
            _DataControlsSync = new DataControlsSync("Anomaly Detection", () => { DataChanged = true; });
            // Each ErrorEvent handler re-enables the page, so a failed step does not leave the
            // controls locked.
            _DataControlsSync.ErrorEvent            += (s,e) => { EnableConnectedControl(isEnabled: true); };
            _DataControlsSync.DownloadEndedEvent    += DownloadEnded;
            _DataControlsSync.UploadEndedEvent      += UploadEnded;

            // CalcFilters runs only when the motor was off during the download; when it ends, the
            // same continuation as the motor-on path follows.
            _CalcFilters.ServiceEndedEvent  += (s, e) => { FinishDownloadEnded(); };
            _CalcFilters.ErrorEvent         += (s, e) => { EnableConnectedControl(isEnabled: true); };

            _Learn.ParamSelectM.MessageChangedEvent += () => { DataChanged = true; };
            _Arrays.OnPreview       += OnPreview;
            _Arrays.OnDownload      += OnDownload;
            _GetMotorOn.ServiceEndedEvent    += GotMotorOn;
            _GetMotorOn.ErrorEvent           += (s,e) => { EnableConnectedControl(isEnabled: true); };
            _GetMotorOnDL.ServiceEndedEvent  += GotMotorOnDL;
            _GetMotorOnDL.ErrorEvent         += (s,e) => { EnableConnectedControl(isEnabled: true); };
            _SendRecParams.OnDone   += SentRecParams;
            _Move.OnDone            += DoneCycle;
            _Move.OnError           += OnLearnError;
            _RecWait.RecordingEndedEvent    += RecordingEnded;
            _RecWait.ErrorEvent             += OnLearnError;
            _DataUploading.UploadingEndedEvent  += UploadComplete;
            _DataUploading.ErrorEvent           += OnLearnError;
            _SendDlParams.OnDone += (s, e) =>
            {
                EnableConnectedControl(isEnabled: true);
            };

            // Abort goes through the error path with a message, so it also stops motion and
            // recording and shows the dialog.
            BTN_Abort.Click += (s, e) => { OnLearnError("'Learn' process has been aborted"); };
            BTN_Learn.Click += (s, e) =>
            {
                if(_Learn.ValidateData())
                {
                    StartLearn();
                }
            };

            // The learn buttons stay disabled until Connect, and Learn/Abort visibility is left as
            // it is.
            GRID_LearnButtons.IsEnabled = false;
            EnableConnectedControl(isEnabled: false, skipButtons: true);
        }

        public void Connect(string axis)
        {
            // The feature counts as supported only when the messages container knows the
            // AnomDtctOn mnemonic.
            _Supported = CommAPIWrapper.Instance.MessagesContainer.GetDataFromMnemonic("AnomDtctOn") != null;
            CTRL_Disabled.Visibility = _Supported ? Visibility.Collapsed : Visibility.Visible;
            DP_Main.Visibility = _Supported ? Visibility.Visible : Visibility.Collapsed;
            GRID_LearnButtons.IsEnabled = true;

            // Status polling covers the AnomDtctSt_1 and MotionMode messages of the learn view.
            _StatusHandler.Connect(axis, new List<MsgToControlArgs>
            {
                _Learn.AnomDtctSt_1, _Learn.MotionMode
            });
            _Learn.Connect(axis);
            _DataControlsSync.InitCommands(_Learn.Params, null);
            // Ends in RefreshAll, so connecting uploads the current values when the feature is
            // supported.
            AxisChanged(axis);
        }

        public void Disconnect()
        {
            GRID_LearnButtons.IsEnabled = false;
            EnableConnectedControl(isEnabled: false);
            _StatusHandler.Disconnect(true);
            _Learn.Disconnect();
            _Arrays.Disconnect();
        }

        public bool IsCanExitPage()
        {
            // Asks for confirmation only when there are unsaved edits; returns the user's choice.
            return !IsDataChanged() || ModalDialogHandler.Instance.Show("Anomaly Detection", "Are you sure you wish to lose your changes?", default(EDialogTheme), "Yes", "No");
        }

        public bool IsDataChanged()
        {
            // An unsupported device never reports pending changes, so leaving the page never
            // prompts.
            return _Supported ? DataChanged : false;
        }

        public bool IsAllowedConnected()
        {
            return true;
        }

        public bool DoShowCommunicationCombo()
        {
            return true; 
        }

        public bool DoShowGeneralButtons()
        {
            return true;
        }

        public bool DoShowAxisCombo()
        {
            return true;
        }

        public void AxisChanged(string axis)
        {
            _StatusHandler.Axis = axis;
            _Learn.Axis = axis;
            RefreshAll();
        }

        public void ViewChanged(string newView)
        {
        }

        public void SetGraphicControl(object graphicViewerControl)
        {
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }

        public bool IsGraphicControlEnabledInCurrentView()
        { 
            return true;
        }

        public void ForfeitGraphicControl(bool doForfeit)
        {
            // switch between the graphic viewer and the "in use" label
            if(doForfeit)
            {
                CC_DataRec.Content = _FloatingDataRecUsed;
            }
            else
            {
                CC_DataRec.Content = _GraphicViewerControl;
            }
        }

        public void ApplyAll()
        {
            if(_Supported)
            {
                StartDownloading(performLearn: false);
            }
        }

        /// <summary>
        /// Shared by Apply and Learn: performLearn decides whether the chain ends after the
        /// download or goes on into recording. When validation fails, it returns before disabling
        /// anything.
        /// </summary>
        void StartDownloading(bool performLearn)
        {
            if (!_Learn.ValidateData())
            {
                return;
            }
            EnableConnectedControl(isEnabled: false);
            _PerformLearn = performLearn;
            
            // MotorOn is read first because the motor state changes what gets downloaded (see
            // GotMotorOn).
            _GetMotorOn.SendMessage(_Learn.Axis, "MotorOn");
        }

        void GotMotorOn(object sender, SyvaZoEventArgs e)
        {
            // Any reply other than "0" counts as motor on.
            _MotorWasOn = e.MsgReceived != "0";
            _Learn.AnomDtctCnfg_2.DontDownload = _MotorWasOn;
            _DataControlsSync.StartDownloading(_Learn.Axis);
        }

        void DownloadEnded(object sender, SimpleEvent_EventArgs e)
        {
            DataChanged = false;
            _Learn.ParamSelectM.SetNotModified();
            // Both branches end in FinishDownloadEnded; only a download with the motor off runs
            // CalcFilters first.
            if (!_MotorWasOn)
            {
                _CalcFilters.SendMessage(_Learn.Axis, "CalcFilters");
            }
            else
                FinishDownloadEnded();
        }
        void FinishDownloadEnded()
        {
            if (_PerformLearn)
            {
                ContinueLearn();
            }
            else
            {
                EnableConnectedControl(isEnabled: true);
            }
        }

        public void RefreshAll()
        {
            if(!_Supported)
            {
                return;
            }
            EnableConnectedControl(isEnabled: false);
            // Controls stay disabled until UploadEnded or the sync ErrorEvent re-enables them.
            _DataControlsSync.StartUploading(_Learn.Axis);
        }

        void UploadEnded(object sender, SimpleEvent_EventArgs e)
        {
            _Learn.UploadEnded();
            // Uploaded values match the device, so the page counts as unchanged; setting false
            // does not clear the learned cycles.
            DataChanged = false;
            EnableConnectedControl(isEnabled: true);
        }

        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;
        }

        #region Private

        void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
        {
            RefreshAll();
        }

        void BTN_ApplyAll_Click(object sender, RoutedEventArgs e)
        {
            ApplyAll();
        }

        #region Learn

        /// <summary>
        /// Resets all per-run state before the download; the cycle count and timings are copied now
        /// so later edits cannot change a run in progress.
        /// </summary>
        void StartLearn()
        {
            _LearnCycles = null;
            _MotorWasOn = false;
            _Aborted = false;
            _CurrCycle = 0;
            _NCycles = _Learn.NCycles;
            _CycleTimeMs = _Learn.CycleTimeMs;
            _MotionTimeMs = _Learn.MotionTimeMs;

            StartDownloading(performLearn: true);
        }

        void ContinueLearn()
        {
            // The first line sets AnomDtctOn to 0 on the axis, so detection is off while the learn
            // recording runs.
            List<string> lines = new List<string> { _Learn.Axis + "AnomDtctOn=0" };
            // Reads the parameters through the dispatcher because the learn view is a UI control
            // and this runs in a service callback; Invoke is synchronous, so the lines are
            // complete before Send.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                lines.AddRange(_Learn.GetMotionAndRecParams());
            }));
            _SendRecParams.Send(lines);
            _RecWait.Start();
        }

        void SentRecParams(List<SyvaZoEventArgs> results, string state)
        {
            // A non-empty state from the bulk sender means a send failed, and the learn is aborted
            // with that text.
            if (!string.IsNullOrEmpty(state))
            {
                OnLearnError(state);
                return;
            }

            // In CSP mode this page issues no moves and only waits for the recording; otherwise it
            // starts the first cycle.
            if (!_Learn.IsCSP())
            {
                StartNextCycle();
            }
            else
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    TBLOCK_Cycles.Text = "Recording...";
                }));
            }
        }

        void StartNextCycle()
        {
            if (!_Aborted && _CurrCycle < _NCycles)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    TBLOCK_Cycles.Text = $"Cycle {_CurrCycle + 1} / {_NCycles}";
                }));
                // Timing example: CycleTimeMs 1000 and MotionTimeMs 600 pass 1100 and 400 to
                // PerformMoveOnly.
                _Move.PerformMoveOnly(_Learn.Axis, new List<string>(), _CycleTimeMs * 1.1, _CycleTimeMs - _MotionTimeMs);
            }
            else if(_CurrCycle == _NCycles)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    TBLOCK_Cycles.Text = "Wait rec. end";
                }));
            }
        }

        /// <summary>
        /// Called when a move finishes; this increment is the only one, so _CurrCycle counts
        /// completed moves up to _NCycles.
        /// </summary>
        void DoneCycle()
        {
            _CurrCycle++;
            StartNextCycle();
        }

        void RecordingEnded(string state)
        {
            if (!_Aborted)
            {
                _DataUploading.Start();
            }
        }

        void UploadComplete(RecUploadResult result)
        {
            // An upload that finishes after an abort is dropped without a dialog.
            if (_Aborted)
            {
                return;
            }
            try
            {
                // Cycles are cut by rising edges on the configured trigger signal. The Find call
                // is chained straight into .Data, so a recording with no matching line throws and
                // ends in OnLearnError.
                List<Tuple<int, int>> ranges = AnomalyHelper.FindRisingEdgeRanges(result.Lines.Find(d=> d.Title.Contains(_Learn.RisingEdgeSrc)).Data);
                bool skippFW = _Learn.IsCSP();
                // Allows one cycle either way; with _NCycles 5, 4 to 6 edge ranges are accepted.
                if (ranges.Count < _NCycles - 1 || ranges.Count > _NCycles + 1)
                {
                    throw new Exception($"Number of recorded cycles ({ranges.Count}) doesn't match the expected number ({_NCycles})");
                }
                List<double> anomDtctSt = result.Lines.Find(d=> d.Title.Contains("AnomDtctSt")).Data;
                List<List<double>> cycles = new List<List<double>>();
                // In CSP mode the first range is skipped. Each range's first item is the start
                // index, and its second item is passed as the count argument of GetRange.
                for (int i = skippFW ? 1 : 0; i < ranges.Count; i++)
                {
                    cycles.Add(anomDtctSt.GetRange(ranges[i].Item1, ranges[i].Item2));
                }

                ChartLine xAxis = new ChartLine
                {
                    Title = "Recording Time",
                    Data = new List<double>()
                };
                List<double> recTime = result.Lines.Find(d=> d.Title.Contains("Recording Time")).Data;
                // The sample interval comes from the first two timestamps. With times 0 and 0.5,
                // the x axis of a 4-sample cycle is 0, 0.5, 1.0, 1.5, and its length follows the
                // first cycle.
                double recDt = recTime[1] - recTime[0];
                for(int j=0; j<cycles[0].Count; j++)
                {
                    xAxis.Data.Add(j * recDt);
                }
                // allLines holds the x axis plus every cycle for the graph file, while the chart
                // itself plots only the cycle lines.
                List<ChartLine> allLines = new List<ChartLine> { xAxis };
                List<ChartLine> chartLines = new List<ChartLine>();
                for(int i=0; i<cycles.Count; i++)
                {
                    ChartLine line = new ChartLine
                    {
                        Data = cycles[i],
                        Title = $"Cycle {i+1}",
                        Color = Colors.Red
                    };
                    allLines.Add(line);
                    chartLines.Add(line);
                }
                ChartData chart = new ChartData(1)
                {
                    ChartTitle = ChartName,
                    ChartLines = chartLines,
                    ChartXAxis = xAxis
                };
                GraphAboutData about = new GraphAboutData
                {
                    RecordingTime = GeneralServices.CommonStrings.ToDisplayDT(DateTime.Now)
                };
                about.SetDefaultIfEmpty("Anomaly Detection");
                GraphData gd = new GraphData
                {
                    About = about,
                    RecHeader = result.RecHeader,
                    Lines = allLines,
                    Charts = new List<ChartData> { chart }
                };
                string tmpFile = System.IO.Path.GetTempPath() + "AnomDetectLearn_TEMP.afr";
                // A failed write throws with an empty message, so OnLearnError aborts without
                // showing a dialog.
                if (!new GraphFileHandler().WriteFile(tmpFile, gd, writeAsUTF8: false))
                {
                    throw new Exception("");
                }
                _GraphicViewerControl.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    _GraphicViewerControl.LoadChartFromFile(tmpFile);
                }));

                ModalDialogHandler.Instance.ShowWithCheckboxIfNeed("Anomaly Detection", "Learning process has ended.\n"+
                                              "Refer to the loaded chart to determine whether the cycles match expected behavior.\n"+
                                              "Navigate to Detection Bounds Setup tab to configure and download desired detection bounds", 
                                              EDialogTheme.Information, "TuneAnomalyDetectShowLearnEndedMessage", "");

                // Cycles are stored only after the chart loads and the dialog returns, so
                // LearnValid is true only for a fully finished learn.
                _LearnCycles = cycles;
                EnableConnectedControl(isEnabled: true);
            }
            catch(Exception ex)
            {
                OnLearnError(ex.Message);
            }
        }

        void OnLearnError(string err)
        {
            // Marks the run aborted before stopping anything, so callbacks already queued see the
            // flag and do nothing.
            _Aborted = true;
            _Move.Stop();
            _RecWait.Stop();
            RecParamsResolver paramsResolver = new RecParamsResolver(1);
            // Sends the recorder stop command from RecParamsResolver to the axis.
            _SendRecStop.SendMessage(_Learn.Axis, paramsResolver.RecStop);
            EnableConnectedControl(isEnabled: true);
            // An empty message aborts silently; only non-empty text opens a dialog.
            if (!string.IsNullOrEmpty(err))
            {
                ModalDialogHandler.Instance.Show("Anomaly Detection", err);
            }
        }

        #endregion // Learn

        #region Arrays

        /// <summary>
        /// Draws the bounds over the learn chart without downsampling. It returns quietly when
        /// there are no bounds or the chart is no longer loaded.
        /// </summary>
        void OnPreview()
        {
            if(!IsLearnValid())
            {
                return;
            }

            BoundsResults boundsRes = CalculateBounds(downsample: false, forDisplay: true);
            if(boundsRes == null)
            {
                return;
            }

            GraphData gd = GraphsHandler.Instance[_GraphicViewerControl.GraphParent];
            ChartData chart = gd.Charts.Find(c=> c.ChartTitle == ChartName);
            if(chart == null)
            {
                return;
            }

            AddOrUpdateLine(gd, "AnomDtctLL_Title", chart, boundsRes.LL);
            AddOrUpdateLine(gd, "AnomDtctUL_Title", chart, boundsRes.UL);
            // preserveView keeps the current zoom while the bound lines are redrawn.
            _GraphicViewerControl.ReloadChart(preserveView: true);
        }

        /// <summary>
        /// Lines are matched by title, so repeated previews replace the data of the existing bound
        /// lines instead of adding duplicates. New lines are added to both the graph and the chart.
        /// </summary>
        static void AddOrUpdateLine(GraphData gd, string title, ChartData chart, List<double> data)
        {
            ChartLine line = gd.Lines.Find(l => l.Title == title);
            if (line != null)
            {
                line.Data = data;
                return;
            }
            line = new ChartLine
            {
                Title = title,
                Data = data,
                Color = Colors.Black
            };
            gd.Lines.Add(line);
            chart.ChartLines.Add(line);
        }

        /// <summary>
        /// Computes downsampled bounds, then reads MotorOn; the download lines are built in
        /// GotMotorOnDL from _BoundsRes.
        /// </summary>
        void OnDownload()
        {
            if(!IsLearnValid())
            {
                return;
            }

            _BoundsRes = CalculateBounds(downsample: true, forDisplay: false);
            if(_BoundsRes == null)
            {
                return;
            }

            EnableConnectedControl(isEnabled: false);
            _GetMotorOnDL.SendMessage(_Learn.Axis, "MotorOn");
        }

        void GotMotorOnDL(object sender, SyvaZoEventArgs e)
        {
            // Only an exact "0" counts as motor off here, matching the motor-on test in
            // GotMotorOn.
            bool motorOff = e.MsgReceived == "0";
            List<string> lines = new List<string>();
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                _Learn.AppendDownloadParams(lines, motorOff);
                _Learn.CalcGapAndRecLen(2, out int downsampleFactor, out int actualDataLen);
                // Config element 3 gets the product of CalcGapAndRecLen's downsample factor and
                // the bounds' downsample gap, and element 4 gets the bounds' actual length.
                lines.Add($"{_Learn.Axis}{"AnomDtctCnfg"}[3]={downsampleFactor * _BoundsRes.DownsampleGap}");
                lines.Add($"{_Learn.Axis}{"AnomDtctCnfg"}[4]={_BoundsRes.ActualLen}");
                for (int i=0;  i<_BoundsRes.DataLen; i++)
                {
                    // Arrays are 1-based on the device and sent as integers. Math.Round uses
                    // banker's rounding by default, so 2.5 is sent as 2 and 3.5 as 4.
                    lines.Add($"{_Learn.Axis}{AnomDtctLL}[{i + 1}]={(int)Math.Round(_BoundsRes.LL[i])}");
                }
                for (int i = 0; i < _BoundsRes.DataLen; i++)
                {
                    lines.Add($"{_Learn.Axis}{AnomDtctUL}[{i + 1}]={(int)Math.Round(_BoundsRes.UL[i])}");
                }
            }));

            _SendDlParams.Send(lines);
        }

        bool IsLearnValid()
        {
            // Shows the prompt and returns false when no learn result is kept.
            if(!LearnValid)
            {
                ModalDialogHandler.Instance.Show("Anomaly Detection", "Please run 'Learn' process first");
            }
            return LearnValid;
        }

        /// <summary>
        /// Turns the learned cycles and the bounds settings into LL/UL arrays. Download shrinks
        /// them to fit the device array, and display widens them in steps like downsampled data. An
        /// error shows a dialog and returns what has been computed so far; callers stop on null.
        /// </summary>
        BoundsResults CalculateBounds(bool downsample, bool forDisplay)
        {
            BoundsResults results = null;
            try
            {
                BoundsSetup bounds = _Arrays.GetBounds();
                if (!bounds.IsValid)
                {
                    throw new Exception(bounds.Error);
                }
                results = AnomalyHelper.CalculateSignalBounds(_LearnCycles, bounds);

                int anomDtctArrMaxIndex = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(AnomDtctUL).MaxArrayIndex;
                // The factor is the smallest stride that fits the data into the device array; 1000
                // samples with a maximum index of 256 give ceil(3.906) = 4.
                int downsampleFactor = (int)Math.Ceiling(results.DataLen / (double)anomDtctArrMaxIndex);

                if (downsample)
                {
                    results = AnomalyHelper.DownsampleBounds(results, downsampleFactor, anomDtctArrMaxIndex);
                }

                if (forDisplay)
                {
                    // For display, each block of downsampleFactor samples gets the lower LL and
                    // the higher UL of its start and the next block's start. With factor 4,
                    // indices 0 to 3 take min(LL[0], LL[4]). The loop stops before the last block,
                    // which is left as it is. With factor 1, each sample is merged with the next
                    // one.
                    for(int gIdx=0; gIdx < results.DataLen - downsampleFactor; gIdx += downsampleFactor)
                    {
                        double llVal = Math.Min(results.LL[gIdx], results.LL[gIdx + downsampleFactor]);
                        double ulVal = Math.Max(results.UL[gIdx], results.UL[gIdx + downsampleFactor]);
                        for(int gapIdx=0; gapIdx<downsampleFactor; gapIdx++)
                        {
                            results.LL[gIdx + gapIdx] = llVal;
                            results.UL[gIdx + gapIdx] = ulVal;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                ModalDialogHandler.Instance.Show("Anomaly Detection", "Failed generating bounds: " + ex.Message);
            }
            return results;
        }
        #endregion // Arrays
        #endregion //Private

        #region Helpers
        /// <summary>
        /// Runs through the dispatcher so service callbacks can call it. While disabled, Learn is
        /// hidden and Abort is shown, also during refresh and apply. skipButtons changes only the
        /// enabled state.
        /// </summary>
        void EnableConnectedControl(bool isEnabled, bool skipButtons = false)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CC_Main.IsEnabled = isEnabled;
                DP_Buttons.IsEnabled = isEnabled;
                if (skipButtons)
                {
                    return;
                }
                BTN_Learn.Visibility = isEnabled ? Visibility.Visible : Visibility.Hidden;
                BTN_Abort.Visibility = isEnabled ? Visibility.Hidden : Visibility.Visible;
                if (isEnabled)
                {
                    // The cycle progress text is cleared whenever the page becomes idle again.
                    TBLOCK_Cycles.Text = "";
                }
            }));
        }

        void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            if (e.Message == LearnStr)
            {
                CC_Main.Content = _Learn;
                GRID_LearnButtons.Visibility = Visibility.Visible;
            }
            else if (e.Message == ArraysStr)
            {
                CC_Main.Content = _Arrays;
                GRID_LearnButtons.Visibility = Visibility.Collapsed;
            }
            // The caption is saved on every click, so the last selected tab is recorded under
            // LastTabKey.
            SettingsHandler.Instance.SetSettingsData(LastTabKey, e.Message);
        }
        #endregion // Helpers
    }
}
