/*
 * Runs anomaly-detection tuning for one axis. Parameters are uploaded into the learn panel and
 * downloaded back. A learn run sends motion and recording settings, performs the test motions one
 * after another, uploads the recording and cuts it into one signal slice per cycle. The slices are
 * kept until a parameter changes, and the bounds panel turns them into lower and upper envelopes
 * that are either previewed as black lines on the learn chart or written into one slot of the
 * drive's bound arrays. Almost every step finishes in a communication callback that starts the
 * next one, so UI work is marshalled through the dispatcher.
 */
using SyvaZo;
using SyvaZo.Services;
using Charter;
using Charter.DataRec;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MathNet.Numerics.Statistics;
using MotionLib.PTP;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using StatusesLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using TuningLib;
using TuningLib.AnomalyDetect;

namespace PCSuite
{
    public partial class Tuning_AnomalyDetect : StyledUserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus
    {
        private DataRecLib.GraphicViewerControl _GraphicViewerControl;
        /// <summary>
        /// Polls the detection values registered in Connect; each finished polling cycle raises
        /// CommandsCycleEnded, which calls UpdateState.
        /// </summary>
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
        private readonly TuningLib.AnomalyDetect.Learn _Learn;
        private readonly TuningLib.AnomalyDetect.Arrays _Arrays;
        private readonly DataControlsSync _DataControlsSync;

        private readonly APISendWrapper _CalcFilters = new APISendWrapper(true);
        private readonly APISendWrapper _GetMotorOn = new APISendWrapper(true);
        private readonly APISendWrapper _GetMotorOnDL = new APISendWrapper(true);
        /// <summary>
        /// Carries the learn's disable, motion and recording batch; SentRecParams turns any failure
        /// text into OnLearnError.
        /// </summary>
        private readonly BulkSender _SendRecParams = new BulkSender(true) { SuppressErrorMessage = true };
        private readonly MoveOnly _Move = new MoveOnly();
        private readonly WaitForRecordingToEnd _RecWait = new WaitForRecordingToEnd(1);
        private readonly DataUploading _DataUploading = new DataUploading(1);
        private readonly APISendWrapper _SendRecStop = new APISendWrapper(true);
        private readonly BulkSender _SendDlParams = new BulkSender(true);
        private readonly APISendWrapper _Send = new APISendWrapper(true);

        /// <summary>
        /// Set in Connect from whether the drive knows AnomDtctGap; while false, Apply All, Refresh
        /// All and the changed-data check do nothing.
        /// </summary>
        private bool _Supported = false;
        /// <summary>
        /// Tells FinishDownloadEnded whether the download is the first step of a learn run or a
        /// plain Apply All.
        /// </summary>
        private bool _PerformLearn = false;
        /// <summary>
        /// Motor state read before a download; when it was off, CalcFilters is sent after the
        /// download ends.
        /// </summary>
        private bool _MotorWasOn = false;
        /// <summary>
        /// Values are copied in StartLearn, so edits made while a learn runs do not change that
        /// run's cycle count or timing.
        /// </summary>
        private int _NCycles, _CurrCycle, _CycleTimeMs;
        private double _MotionTimeMs;
        /// <summary>
        /// True while an upload refills the combo box and while disconnected, so those selection
        /// changes are not sent to the drive.
        /// </summary>
        private bool _IgnoreAnomDtctCnfg_12 = false;

        /// <summary>
        /// Holds one list of monitored-signal samples per learned cycle. It is null until a learn
        /// completes and becomes null again whenever parameters change.
        /// </summary>
        private List<List<double>> _LearnCycles;
        private bool LearnValid => _LearnCycles != null;

        private const string LearnStr = "System Learn";
        private const string ArraysStr = "Detection Bounds Setup";
        private const string LastTabKey = "AnomalyDetect_SubTool";

        private readonly SmartIntTextBox _SITB_AnomDtctOn = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_AnomDtctSt_1 = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_AnomDtctSt_5 = new SmartIntTextBox();
        private readonly APISendWrapper _SetAnomDtctCnfg_12 = new APISendWrapper(true);

        private const string ChartName = "Signal to monitor";
        private const string AnomDtctUL = "AnomDtctUL";
        private const string AnomDtctLL = "AnomDtctLL";

        private bool _DataChanged = false;
        private bool _Aborted = false;
        /// <summary>
        /// Setting true also drops the learned cycles, so Preview and Download ask for a new learn
        /// after any parameter edit. Setting false leaves them as they are.
        /// </summary>
        private bool DataChanged
        {
            get => _DataChanged;
            set
            {
                _DataChanged = value;
                if (value)
                    _LearnCycles = null;
            }
        }

        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        public Tuning_AnomalyDetect()
        {
            InitializeComponent();

            CTRL_Disabled.Visibility = Visibility.Collapsed;
            BTN_Deactivate.Visibility = Visibility.Collapsed;
            TAB_Buttons_Single.Visibility = Visibility.Collapsed;
            // The bounds panel gets the learn panel's AnomDtctCnfg_11 selector, whose index picks
            // the bound slot that GotMotorOnDL writes.
            _Learn = new TuningLib.AnomalyDetect.Learn(CBOX_AnomDtctCnfg_12);
            _Learn.ParamSelectM.MessageChangedEvent += () => { DataChanged = true; };
            _Arrays = new TuningLib.AnomalyDetect.Arrays(_Learn.AnomDtctCnfg_11);

            _DataControlsSync = new DataControlsSync("Anomaly Detection", () => DataChanged = true);
            _DataControlsSync.ErrorEvent += (s, e) => EnableConnectedControl(true);
            _DataControlsSync.DownloadEndedEvent += DownloadEnded;
            _DataControlsSync.UploadEndedEvent += UploadEnded;

            // After CalcFilters completes, the same continuation runs as when the motor was
            // already on.
            _CalcFilters.ServiceEndedEvent += (s, e) => FinishDownloadEnded();
            _CalcFilters.ErrorEvent += (s, e) => EnableConnectedControl(true);

            _Arrays.OnPreview += OnPreview;
            _Arrays.OnDownload += OnDownload;

            _GetMotorOn.ServiceEndedEvent += GotMotorOn;
            _GetMotorOn.ErrorEvent += (s, e) => EnableConnectedControl(true);

            _GetMotorOnDL.ServiceEndedEvent += GotMotorOnDL;
            _GetMotorOnDL.ErrorEvent += (s, e) => EnableConnectedControl(true);
            _SendRecParams.OnDone += SentRecParams;

            // Each finished move calls DoneCycle, which starts the next move, so the cycles form a
            // chain of callbacks rather than a loop.
            _Move.OnDone += DoneCycle;
            _Move.OnError += OnLearnError;

            _RecWait.RecordingEndedEvent += RecordingEnded;
            _RecWait.ErrorEvent += OnLearnError;
            _DataUploading.UploadingEndedEvent += UploadComplete;
            _DataUploading.ErrorEvent += OnLearnError;
            _SendDlParams.OnDone += (s, e) => EnableConnectedControl(true);

            _StatusHandler.CommandsCycleEnded += UpdateState;
            // Activation is sent directly; the buttons swap only when the next status poll reads
            // AnomDtctOn.
            BTN_Activate.Click += (s, e) => _Send.SendMessage(_StatusHandler.Axis, "AnomDtctOn=1");
            BTN_Deactivate.Click += (s, e) => _Send.SendMessage(_StatusHandler.Axis, "AnomDtctOn=0");

            // Abort goes through the error path, which sets _Aborted and stops both movement and
            // recording.
            BTN_Abort.Click += (s, e) => OnLearnError(Local.Anomaly_LearnAborted);
            BTN_Learn.Click += (s, e) =>
            {
                if (_Learn.ValidateData())
                    StartLearn();
            };

            _SetAnomDtctCnfg_12.ServiceEndedEvent += (s, e) => Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => Services.SetControlColorNotModified(CBOX_AnomDtctCnfg_12)));
            // A selection is written to AnomDtctCnfg[12] at once, outside Apply All; the ignore
            // flag keeps uploads and disconnected periods from sending values back.
            CBOX_AnomDtctCnfg_12.SelectionChanged += (s, e) => { if (!_IgnoreAnomDtctCnfg_12) _SetAnomDtctCnfg_12.SendMessage(_Learn.Axis, $"{"AnomDtctCnfg"}[12]={CBOX_AnomDtctCnfg_12.SelectedIndex}"); };

            SizeChanged += OnSizeChanged;
            TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;
            TAB_Buttons.AddButton(LearnStr, Local.Tab_Learn);
            TAB_Buttons.AddButton(ArraysStr, Local.Tab_Arrays);
            TAB_Buttons.ClickButton(LearnStr);

            // Learn and Abort stay unusable until Connect; skipButtons leaves their visibility as
            // the XAML sets it.
            SP_LearnButtons.IsEnabled = false;
            EnableConnectedControl(false, true);
        }

        public void Connect(string axis)
        {
            _Supported = CommAPIWrapper.Instance.MessagesContainer.Contains("AnomDtctGap");
            _IgnoreAnomDtctCnfg_12 = false;
            CTRL_Disabled.Visibility = _Supported ? Visibility.Collapsed : Visibility.Visible;
            DP_Main.Visibility = _Supported ? Visibility.Visible : Visibility.Collapsed;
            SP_LearnButtons.IsEnabled = true;

            // These values feed UpdateState: the on/off flag, the state code and the active motion
            // case.
            _StatusHandler.Connect(axis, new List<MsgToControlArgs>()
            {
                new MsgToControlArgs("AnomDtctOn", _SITB_AnomDtctOn),
                new MsgToControlArgs("AnomDtctSt[1]", _SITB_AnomDtctSt_1, null),
                new MsgToControlArgs("AnomDtctSt[5]", _SITB_AnomDtctSt_5),
                _Learn.MotionMode
            });

            _Learn.Connect(axis);
            _DataControlsSync.InitCommands(_Learn.Params);
            // AxisChanged ends in RefreshAll, so connecting also uploads the current parameters.
            AxisChanged(axis);
        }

        public void Disconnect()
        {
            _IgnoreAnomDtctCnfg_12 = true;
            SP_LearnButtons.IsEnabled = false;
            EnableConnectedControl(false);
            _StatusHandler.Disconnect();
            _Learn.Disconnect();
            _Arrays.Disconnect();
            _DataControlsSync.ClearControls();
        }

        public bool IsCanExitPage()
        {
            // Leaving is allowed when nothing changed; otherwise it is allowed only if the user
            // confirms losing the changes.
            return !IsDataChanged() ||
                    ModalDialogHandler.Instance.Show("Anomaly Detection", CommonStrings.LooseChanges, EDialogTheme.Error, Local.Yes, Local.No);
        }

        public bool IsDataChanged() { return _Supported && DataChanged; }
        public bool IsAllowedConnected() { return true; }
        public bool DoShowCommunicationCombo() { return true; }
        public bool DoShowGeneralButtons() { return true; }
        public bool DoShowAxisCombo() { return true; }
        public void AxisChanged(string axis)
        {
            _StatusHandler.Axis = axis;
            _Learn.Axis = axis;
            RefreshAll();
        }
        public void ViewChanged(string newView) { }
        public void SetGraphicControl(object graphicViewerControl)
        {
            _GraphicViewerControl = (DataRecLib.GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }
        public bool IsGraphicControlEnabledInCurrentView() { return true; }
        public void ForfeitGraphicControl(bool doForfeit)
        {
            if (doForfeit) CC_DataRec.Content = _FloatingDataRecUsed;
            else CC_DataRec.Content = _GraphicViewerControl;
        }

        public void ApplyAll()
        {
            if (!_Supported) return;
            StartDownloading(false);
        }

        /// <summary>
        /// Shared start for Apply All and for a learn run. The steps go MotorOn query, parameter
        /// download, optional CalcFilters, then FinishDownloadEnded. Controls stay disabled until
        /// that chain re-enables them or continues into the learn.
        /// </summary>
        private void StartDownloading(bool performLearn)
        {
            if (!_Learn.ValidateData()) return;

            EnableConnectedControl(false);
            _PerformLearn = performLearn;
            _GetMotorOn.SendMessage(_Learn.Axis, "MotorOn");
        }

        private void GotMotorOn(object sender, SyvaZoEventArgs e)
        {
            // Any reply other than the text 0 counts as motor on, and AnomDtctCnfg_2 is then left
            // out of the download.
            _MotorWasOn = e.MsgReceived != "0";
            _Learn.AnomDtctCnfg_2.DontDownload = _MotorWasOn;
            _DataControlsSync.StartDownloading(_Learn.Axis, false);
        }

        private void DownloadEnded(object sender, SimpleEvent_EventArgs e)
        {
            DataChanged = false;
            _Learn.DownloadEnded();
            if (!_MotorWasOn)
                _CalcFilters.SendMessage(_Learn.Axis, "CalcFilters");
            else
                FinishDownloadEnded();
        }

        private void FinishDownloadEnded()
        {
            // A learn run carries on with recording; Apply All just releases the controls.
            if (_PerformLearn)
                ContinueLearn();
            else
                EnableConnectedControl(true);
        }

        public void RefreshAll()
        {
            if (!_Supported) return;

            // Set before uploading so the combo box refill does not send AnomDtctCnfg[12];
            // UploadEnded clears it.
            _IgnoreAnomDtctCnfg_12 = true;
            EnableConnectedControl(false);
            _DataControlsSync.StartUploading(_Learn.Axis);
        }

        private void UploadEnded(object sender, SimpleEvent_EventArgs e)
        {
            _IgnoreAnomDtctCnfg_12 = false;
            _Learn.UploadEnded();
            // Uploaded values replace any edits, so the page counts as unchanged again.
            DataChanged = false;
            EnableConnectedControl(true);
        }

        public void SetStatusControl(object statusControl) { StatusContainer.Content = statusControl; }

        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e) { RefreshAll(); }
        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e) { ApplyAll(); }

        private void StartLearn()
        {
            _LearnCycles = null;
            _MotorWasOn = false;
            _Aborted = false;
            _CurrCycle = 0;
            _NCycles = _Learn.NCycles;
            _CycleTimeMs = _Learn.CycleTimeMs;
            _MotionTimeMs = _Learn.MotionTimeMs;
            StartDownloading(true);
        }

        private void ContinueLearn()
        {
            // Detection is switched off first in the batch, ahead of the learn panel's motion and
            // recording settings. Those settings are read on the UI thread because this runs
            // inside a communication callback.
            List<string> msgs = new List<string>() { _Learn.Axis + $"{"AnomDtctOn"}=0" };
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => msgs.AddRange(_Learn.GetMotionAndRecParams())));
            _SendRecParams.Send(msgs);
            // Waiting for the end of the recording starts right after the batch is handed to the
            // sender, not after the batch completes.
            _RecWait.Start();
        }

        private void SentRecParams(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                OnLearnError(state);
                return;
            }

            // In CSP mode no moves are commanded from here: the page only shows that it is
            // recording and waits for the recording to end. In other modes the move chain starts.
            if (!_Learn.IsCSP())
                StartNextCycle();
            else
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { TBLOCK_Cycles.Text = Local.Anomaly_Recording; }));
        }

        private void StartNextCycle()
        {
            // Once aborted, nothing more is started. With a cycle time of 1000 ms and a motion
            // time of 600 ms, the move call gets 1100 and 400. After the last move _CurrCycle
            // equals _NCycles, so only a waiting message is shown and RecordingEnded continues the
            // run.
            if (!_Aborted && _CurrCycle < _NCycles)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { TBLOCK_Cycles.Text = Local.Format("Motion {0} / {1}", _CurrCycle + 1, _NCycles); }));
                _Move.PerformMoveOnly(_Learn.Axis, new List<string>(), _CycleTimeMs * 1.1, _CycleTimeMs - _MotionTimeMs);
            }
            else if (_CurrCycle == _NCycles)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { TBLOCK_Cycles.Text = Local.Anomaly_WaitRecEnd; }));
            }
        }

        private void DoneCycle()
        {
            // The count rises before the check, so move k+1 starts only after move k has reported
            // done.
            _CurrCycle++;
            StartNextCycle();
        }

        private void RecordingEnded(string state)
        {
            // An aborted learn never uploads the recording.
            if (!_Aborted)
                _DataUploading.Start();
        }

        private void UploadComplete(RecUploadResult result)
        {
            if (_Aborted) return;

            try
            {
                // Rising-edge ranges on the line whose title contains RisingEdgeSrc mark where
                // each cycle lies. One range more or fewer than the cycle count is tolerated: with
                // 10 cycles, 9 to 11 ranges pass and 8 throws.
                var edges = AnomalyHelper.FindRisingEdgeRanges(result.Lines.Find(d => d.Title.Contains(_Learn.RisingEdgeSrc)).Data);
                bool isCSP = _Learn.IsCSP();
                if (edges.Count < _NCycles - 1 || edges.Count > _NCycles + 1)
                    throw new Exception(Local.Format(Local.Anomaly_CyclesMismatch, edges.Count, _NCycles));

                // Each range is used as start index and length for List.GetRange on the AnomDtctSt
                // line. In CSP mode the first range is skipped, so 11 ranges give cycles from
                // ranges 2 to 11.
                List<double> data = result.Lines.Find(d => d.Title.Contains($"{"AnomDtctSt"}")).Data;
                List<List<double>> cycles = new List<List<double>>();
                for (int i = isCSP ? 1 : 0; i < edges.Count; i++)
                {
                    cycles.Add(data.GetRange(edges[i].Item1, edges[i].Item2));
                }
                ChartLine timeLine = new ChartLine("Recording Time") { Data = new List<double>() };
                List<double> recTimes = result.Lines.Find(d => d.Title.Contains("Recording Time")).Data;
                // The step comes from the first two recording-time samples, and the axis is as
                // long as the first cycle; a step of 0.5 with 200 samples gives 0 to 99.5. Fewer
                // than two samples, no cycles or a missing line throws, and OnLearnError reports
                // it.
                double recTimeStep = recTimes[1] - recTimes[0];
                for (int i = 0; i < cycles[0].Count; i++)
                {
                    timeLine.Data.Add(i * recTimeStep);
                }
                // Every line goes into the file, but only the red cycle lines are plotted, against
                // the time line, in the single chart.
                List<ChartLine> lines = new List<ChartLine>() { timeLine };
                List<ChartLine> chartLines = new List<ChartLine>();
                for (int i = 0; i < cycles.Count; i++)
                {
                    var line = new ChartLine($"Cycle {i + 1}")
                    { Data = cycles[i], Color = Colors.Red };
                    lines.Add(line);
                    chartLines.Add(line);
                }
                var chart = new ChartData(1)
                {
                    ChartTitle = ChartName,
                    ChartLines = chartLines,
                    ChartXAxis = timeLine
                };
                var about = new GraphAboutData()
                {
                    RecordingTime = CommonStrings.ToDisplayDT(DateTime.Now)
                };
                about.SetDefaultIfEmpty("Anomaly Detection");
                var gd = new GraphData()
                {
                    About = about,
                    RecHeader = result.RecHeader,
                    Lines = lines,
                    Charts = new List<ChartData>() { chart }
                };

                // The result is written to a fixed temp file and loaded from there on the viewer's
                // own dispatcher. A failed write throws an empty message, which OnLearnError
                // handles without a dialog.
                string tmpFile = System.IO.Path.GetTempPath() + "AnomDetectLearn_TEMP.afr";
                var writer = new Charter.GraphFileHandler();
                if (!writer.WriteFile(tmpFile, gd, false)) throw new Exception("");
                _GraphicViewerControl.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { _GraphicViewerControl.LoadChartFromFile(tmpFile); }));
                ModalDialogHandler.Instance.ShowWithCheckboxIfNeed("Anomaly Detection", Local.Format(Local.Anomaly_LearnComplete, ArraysStr),
                    EDialogTheme.Info, "TuneAnomalyDetectShowLearnEndedMessage", "", "");

                // Cycles are kept only after the chart is shown, so a failure anywhere above
                // leaves no learned data.
                _LearnCycles = cycles;
                EnableConnectedControl(true);
            }
            catch (Exception ex)
            {
                OnLearnError(ex.Message);
            }
        }

        private void OnLearnError(string err)
        {
            // Set first so that callbacks still pending from moves, the recording end or the
            // upload stop instead of continuing the run.
            _Aborted = true;
            _Move.Stop(null);
            _RecWait.Stop();
            RecParamsResolver recParams = new RecParamsResolver(1);
            _SendRecStop.SendMessage(_Learn.Axis, recParams.RecStop);
            EnableConnectedControl(true);

            // An empty message aborts without a dialog.
            if (!string.IsNullOrEmpty(err))
                ModalDialogHandler.Instance.Show("Anomaly Detection", err, EDialogTheme.Error);
        }

        private void OnPreview()
        {
            if (!IsLearnValid()) return;

            // Preview uses full-resolution bounds shaped into steps for display; a null result
            // means the failure was already shown.
            var results = CalculateBounds(false, true);
            if (results == null) return;

            // Bounds are drawn onto the chart titled ChartName in the viewer's current graph; if
            // no such chart is loaded, nothing is drawn.
            var gd = GraphsHandler.Instance[_GraphicViewerControl.GraphParent];
            var chart = gd.Charts.Find(c => c.ChartTitle == ChartName);
            if (chart == null) return;

            AddOrUpdateLine(gd, $"{AnomDtctLL}_Title", chart, results.LL);
            AddOrUpdateLine(gd, $"{AnomDtctUL}_Title", chart, results.UL);
            _GraphicViewerControl.ReloadChart(true);
        }

        private static void AddOrUpdateLine(GraphData gd, string title, ChartData chart, List<double> data)
        {
            // Lines are matched by title, so repeated previews replace the earlier bound data
            // instead of adding lines.
            var l = gd.Lines.Find(x => x.Title == title);
            if (l != null)
            {
                l.Data = data;
                return;
            }

            l = new ChartLine(title) { Data = data, Color = Colors.Black };
            gd.Lines.Add(l);
            chart.ChartLines.Add(l);
        }

        private void OnDownload()
        {
            if (!IsLearnValid()) return;

            // Downloaded bounds are downsampled to fit one slot and kept in _BoundsRes for
            // GotMotorOnDL, which runs after the MotorOn reply.
            _BoundsRes = CalculateBounds(true, false);
            if (_BoundsRes == null) return;

            EnableConnectedControl(false);
            _GetMotorOnDL.SendMessage(_Learn.Axis, "MotorOn");
        }

        private BoundsResults _BoundsRes;

        private void GotMotorOnDL(object sender, SyvaZoEventArgs e)
        {
            List<string> msgs = new List<string>();
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // The flag passed is true when the motor reply is the text 0.
                _Learn.AppendDownloadParams(msgs, e.MsgReceived == "0");
                _Learn.CalcGapAndRecLen(2, out int gap, out _);
                int indx = _Learn.AnomDtctCnfg_11.SelectedIndex;
                // The AnomDtctCnfg_11 index picks the slot. Its 1-based gap entry gets the gap
                // from CalcGapAndRecLen multiplied by the downsample factor.
                msgs.Add($"{_Learn.Axis}{"AnomDtctGap"}[{indx + 1}]={gap * _BoundsRes.DownsampleGap}");
                int gapMAI = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("AnomDtctGap").MaxArrayIndex;
                int totalLen = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(AnomDtctUL).MaxArrayIndex;
                // The UL array is split evenly among the gap entries. With a UL max index of 4000
                // and an AnomDtctGap max index of 4, each slot holds 1000, so index 2 writes from
                // element 2001 on.
                int lenPerGap = totalLen / gapMAI;
                int startIndex = indx * lenPerGap;
                // Values are rounded to integers, all lower bounds are sent before all upper
                // bounds, and _SendDlParams.OnDone re-enables the page.
                for (int i = 0; i < _BoundsRes.DataLen; i++)
                {
                    msgs.Add($"{_Learn.Axis}{AnomDtctLL}[{startIndex + i + 1}]={(int)Math.Round(_BoundsRes.LL[i])}");
                }
                for (int i = 0; i < _BoundsRes.DataLen; i++)
                {
                    msgs.Add($"{_Learn.Axis}{AnomDtctUL}[{startIndex + i + 1}]={(int)Math.Round(_BoundsRes.UL[i])}");
                }
            }));

            _SendDlParams.Send(msgs);
        }

        private bool IsLearnValid()
        {
            if (!LearnValid)
                ModalDialogHandler.Instance.Show("Anomaly Detection", Local.Anomaly_RunLearnFirst, EDialogTheme.Error);
            return LearnValid;
        }

        private BoundsResults CalculateBounds(bool downsample, bool forDisplay)
        {
            BoundsResults results = null;

            try
            {
                var setup = _Arrays.GetBounds();
                // An invalid setup throws its own error text, which the dialog below shows, and
                // results stays null.
                if (!setup.IsValid) throw new Exception(setup.Error);

                results = AnomalyHelper.CalculateSignalBounds(_LearnCycles, setup);

                int numOfGaps = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("AnomDtctGap").MaxArrayIndex;
                // Here gap is the per-slot length, the same division as in GotMotorOnDL, and
                // minSegment is how many samples share one slot point: 2500 samples in a
                // 1000-point slot give ceil(2.5) = 3.
                int gap = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(AnomDtctUL).MaxArrayIndex / numOfGaps;
                int minSegment = (int)Math.Ceiling((double)results.DataLen / gap);

                if (downsample)
                    results = AnomalyHelper.DownsampleBounds(results, minSegment, gap);

                if (forDisplay)
                {
                    // Bounds are changed in place into steps. Each block of minSegment samples
                    // takes the lower LL and the higher UL of its own start and the next block's
                    // start. With 7 samples and minSegment 3, samples 0..2 come from samples 0 and
                    // 3 and samples 3..5 from 3 and 6, while sample 6 is left as is because the
                    // loop stops before the last block.
                    for (int i = 0; i < results.DataLen - minSegment; i += minSegment)
                    {
                        double min = Math.Min(results.LL[i], results.LL[i + minSegment]);
                        double max = Math.Max(results.UL[i], results.UL[i + minSegment]);
                        for (int j = 0; j < minSegment; j++)
                        {
                            results.LL[i + j] = min;
                            results.UL[i + j] = max;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure is reported here; callers stop when the result is null.
                ModalDialogHandler.Instance.Show("Anomaly Detection", Local.Format(Local.Anomaly_BoundsGenerationFailed, e.Message), EDialogTheme.Error);
            }

            return results;
        }

        private void UpdateState()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // Unreadable values count as off and as state -1, which blanks the text.
                bool isOn = _SITB_AnomDtctOn.IsValid ? _SITB_AnomDtctOn.Value != 0 : false;
                BTN_Activate.Visibility = isOn ? Visibility.Collapsed : Visibility.Visible;
                BTN_Deactivate.Visibility = isOn ? Visibility.Visible : Visibility.Collapsed;

                int state = _SITB_AnomDtctSt_1.IsValid ? _SITB_AnomDtctSt_1.Value : -1;
                string msg;
                string tooltip;
                SolidColorBrush clr = Commons.CLR_TextBlue;
                switch (state)
                {
                    case -1: msg = ""; tooltip = null; break;
                    case 0: msg = Local.State_Idle; tooltip = Local.Tooltip_AnomalyDetectionDisabled; break;
                    case 1: msg = Local.State_WaitingForMotion; tooltip = Local.Tooltip_WaitingForMotion; break;
                    case 2: msg = Local.State_Active; tooltip = Local.Tooltip_AnomalyDetectionEnabled; clr = Commons.CLR_GreenDark; break;
                    case 3: msg = Local.State_AnomalyDetected; tooltip = Local.Tooltip_AnomalyDetected; clr = Commons.CLR_RedDark; break;
                    case 4: msg = Local.State_Suspended; tooltip = Local.Tooltip_Suspended; clr = Commons.CLR_Orange; break;
                    default: msg = Local.Format(Local.State_Unresolved, state); tooltip = Local.Tooltip_UnresolvedStatusCode; clr = Commons.CLR_RedDark; break;
                }

                if (_SITB_AnomDtctSt_5.IsValid)
                {
                    // AnomDtctSt[5] is shown 1-based, so a value of 0 reads #1.
                    int motionId = _SITB_AnomDtctSt_5.Value + 1;
                    msg += $" (#{motionId})";
                    tooltip += $"\nCurrent active motion case: #{motionId}";
                }

                TBOX_AnomDtctSt_1.Text = msg;
                TBOX_AnomDtctSt_1.Foreground = clr;
                // The tooltip starts with the mnemonic it describes.
                TBOX_AnomDtctSt_1.ToolTip = "AnomDtctSt[1]; " + tooltip;
            }));
        }

        private void EnableConnectedControl(bool isEnabled, bool skipButtons = false)
        {
            // Marshalled to the UI thread because most callers are communication callbacks.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                BRDR_Main.IsEnabled = isEnabled;
                DP_Buttons.IsEnabled = isEnabled;
                if (!skipButtons)
                {
                    // While busy, Learn is hidden and Abort is shown in its place; Hidden keeps
                    // the layout space, so nothing shifts.
                    BTN_Learn.Visibility = isEnabled ? Visibility.Visible : Visibility.Hidden;
                    BTN_Abort.Visibility = isEnabled ? Visibility.Hidden : Visibility.Visible;

                    if (isEnabled) TBLOCK_Cycles.Text = "";
                }
            }));
        }

        private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            if (e.Message == LearnStr)
            {
                CC_Main.Content = _Learn;
                SP_LearnButtons.Visibility = Visibility.Visible;
            }
            else if (e.Message == ArraysStr)
            {
                CC_Main.Content = _Arrays;
                SP_LearnButtons.Visibility = Visibility.Collapsed;
            }

            // The last tab is saved so that leaving the tall layout can restore it.
            SettingsHandler.Instance.SetSettingsData(LastTabKey, e.Message);
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Above 935 pixels both panels are stacked under the single tab bar, and the Content
            // checks make each switch run once per crossing. _Learn goes into CC_Main before
            // _Arrays goes into CC_Secondary, because a WPF element can have only one parent and
            // CC_Main may still hold _Arrays.
            if (ActualHeight > 935 && CC_Secondary.Content == null)
            {
                TAB_Buttons.Visibility = Visibility.Collapsed;
                TAB_Buttons_Single.Visibility = Visibility.Visible;
                SP_LearnButtons.Visibility = Visibility.Visible;
                CC_Main.Content = _Learn;
                CC_Secondary.Content = _Arrays;
            }
            else if (ActualHeight <= 935 && CC_Secondary.Content != null)
            {
                // CC_Secondary is emptied before the saved tab, or the learn tab by default, is
                // clicked again, since that tab may show _Arrays in CC_Main.
                TAB_Buttons_Single.Visibility = Visibility.Collapsed;
                TAB_Buttons.Visibility = Visibility.Visible;
                CC_Secondary.Content = null;
                TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastTabKey, LearnStr));
            }
        }
    }
}
