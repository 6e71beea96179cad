/*
 * Presents a controller's spline-buffer feature: it edits shared spline settings and a paged table
 * of time and position points, exchanges them with the controller, asks it to compute and begin
 * buffered motion, and loads or saves the full table as an Excel workbook. Refresh runs a chain:
 * `_DSC` uploads the settings, then `_TableUpload` fills the visible page, then `RefreshAlgs`
 * queries per-axis jerk, filter and shaping flags. Apply runs the other way: `_DSC` download,
 * table download, an optional `BuffCalc`, then optionally motor-on and motion-mode writes followed
 * by `Begin`. Each chain calls `EnableControls(false)` at its start and re-enables at its last
 * callback or on error; `_SendCalc` and `_SendBegin` carry the caller's choice from `ApplyAll` to
 * the later steps. `Connect` must run first, since it sets `_Supported`, `_Axis`, `_TimeFactor`
 * and `_MaxTableIdx`, which most other methods read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using SpreadsheetLight;

using SyvaZo;
using SyvaZo.Services;
using DataRecLib;
using DataRecLib.Models;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib.MultiAxes;
using MotionLib.SplineBuffer;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using MotionLib.CNC;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Motion_SplineBuffer.xaml
    /// </summary>
    public partial class Motion_SplineBuffer : IMainTool, IRecordingTool, IApplyOrRefreshData
    {
        /// <summary>
        /// Raised with the axis string whenever one of the axis status labels requests an axis
        /// change; nothing happens when no handler is attached.
        /// </summary>
        public Action<string> RequestAxisChange { get; set; }

        /// <summary>
        /// The disabled notice is shown only while connected to a controller without support; when
        /// disconnected the spline view is shown even if `_Supported` is false.
        /// </summary>
        private object CC_1Content
        {
            get { return _Supported || !CommAPIWrapper.Instance.IsConnected ? _SplineBufferV : (object)_DisabledNotice; }
        }

        /// <summary>
        /// Reads as changed if settings, table or spline types changed, but the setter clears only
        /// the settings and types flags; `_TableChanged` is cleared separately after a table
        /// transfer without error.
        /// </summary>
        private bool DataChanged
        {
            get { return _DataChanged || _TableChanged || _TypesView.DataChanged; }
            set
            {
                _DataChanged = value;
                _TypesView.DataChanged = value;
            }
        }

        /// <summary>
        /// Rebuilt on every access from `SplineAxes` in list order, so methods that pair query
        /// replies with axes rely on membership not changing between building a query and reading
        /// its results.
        /// </summary>
        private List<char> MemberAxes
        {
            get
            {
                return SplineStatusM.SplineAxes.Where(d =>
                {
                    return d.IsMember;
                }).Select(d =>
                {
                    return d.Axis;
                }).ToList();
            }
        }

        /// <summary>
        /// Falls back to index 0 before any axis has been assigned.
        /// </summary>
        private int AxisIdx { get { return _Axis == null ? 0 : _Axis.ToAxisIdx(); } }
        private int TableStartIdx { get { return SITB_TblStartIdx.Value; } }

        /// <summary>
        /// Last table index on the current page, clipped to the controller's table length; e.g.
        /// start 9 with `_MaxTableIdx` 16 gives min(16, 24) = 16, an eight-row page.
        /// </summary>
        private int TableEndIdx
        { get { return Math.Min(_MaxTableIdx, TableStartIdx + NumOfTableItems - 1); } }

        public SplineStatus SplineStatusM { get; } = new SplineStatus();
        /// <summary>
        /// Placeholder length; `Connect` replaces it with the `BuffTime` array size reported by the
        /// controller.
        /// </summary>
        private int _MaxTableIdx = 16;
        private bool _DataChanged;
        private bool _Supported;
        private bool _TableChanged;
        /// <summary>
        /// Set while a table upload writes into the grid so that the cell-change handler does not
        /// validate half-filled data.
        /// </summary>
        private bool _IgnoreTableChange;
        /// <summary>
        /// Set by `ApplyAll(bool, bool)` and read after the table download to decide whether to
        /// send `BuffCalc`.
        /// </summary>
        private bool _SendCalc;
        /// <summary>
        /// Read in `SentBuffCalc` to choose between starting motion and reporting the calculation
        /// result.
        /// </summary>
        private bool _SendBegin;
        private string _Axis;
        private readonly DataControlsUL _TableUpload = new DataControlsUL();
        private readonly DataControlsDL _TableDownload = new DataControlsDL();
        private readonly APISendWrapper _SendBuffCalc = new APISendWrapper(true);
        private readonly APISendWrapper _SendStopBuff = new APISendWrapper(true);
        private readonly SplineBufferView _SplineBufferV = new SplineBufferView();
        private readonly SplineTypes _TypesView = new SplineTypes();
        private readonly EasyDataRecView _EasyDataRec = new EasyDataRecView(EasyDataRecView.EDRTypes.Cnc);
        private readonly ToolDisabledNotice _DisabledNotice = new ToolDisabledNotice { DisabledText = "The connected controller doesn't support the 'Spline Buffer' feature." };
        private DataRecLib.GraphicViewerControl _GraphicViewerControl;
        /// <summary>
        /// Converts `BuffTime` between controller samples and milliseconds; built in `Connect` from
        /// the loop sample rate.
        /// </summary>
        private GeneralComms.MsgToControlArgs.ScalingFactor _TimeFactor;
        private readonly DataControlsSync _DSC;
        private const string BuffStr = "Spline Buffer";
        private const string Buff_LastTab = "SplineBuffer_LastTab";
        private const string TableStartIdxStr = "SplineBufferTableStartIdx";
        /// <summary>
        /// Rows per table page, also the step used by the Previous and Next buttons.
        /// </summary>
        private const int NumOfTableItems = 16;
        /// <summary>
        /// Captured by `InitCommands` and reused by the table transfer that follows the settings
        /// transfer, so the table sent or read matches the page displayed when the chain began.
        /// </summary>
        private List<MsgToControlArgs> _DisplayedTableCommands;
        private readonly BulkSender _PreBeginSender = new BulkSender(true);
        private readonly APISendWrapper _SendBeginBuff = new APISendWrapper(true);
        private readonly BulkSender _PostCalcQuery = new BulkSender(true);
        private readonly BulkSender _ReadTable = new BulkSender(true);
        private readonly BulkSender _WriteLoadData = new BulkSender(true);
        private readonly BulkSender _SendAllMembers = new BulkSender(true);
        private readonly BulkSender _GetSpcAlgoStat = new BulkSender(true);
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();
        private string _FileName;

        #region structures

        /// <summary>
        /// Controller mnemonics; member-axis commands are formed by prefixing an axis letter, e.g.
        /// "X" + `BuffPos` + "[3]".
        /// </summary>
        private const string BuffCalc = "BuffCalc";
        private const string BuffCycles = "BuffCycles";
        private const string BuffPos = "BuffPos";
        private const string BuffSplineMod = "BuffSplineMod";
        private const string BuffTime = "BuffTime";
        private const string StopBuff = "StopBuff";

        #endregion

        private const string SplineDegreeStr = "Spline Degree";
        private const string NumberOfCyclesStr = "Number of Cycles";
        private const string PrimeAxisStr = "Prime Axis";
        private const string MemberAxesStr = "Member Axes";

        public Motion_SplineBuffer()
        {
            InitializeComponent();

            // The two button captions must match the cases in `AllTabsOnButtonClickedEvent`.
            TAB_AllTabs.AddButton(BuffStr);
            TAB_AllTabs.AddButton("Easy Data Recording");
            TAB_AllTabs.ButtonClickedEvent += AllTabsOnButtonClickedEvent;

            TBLOCK_TableErr.Visibility = Visibility.Collapsed;
            CTRL_AxisStatuses.NoStatusesLabelVisibility = Visibility.Visible;
            foreach (var label in CTRL_AxisStatuses.LabelsList)
            {
                label.RequestAxisChange += axis =>
                {
                    if (RequestAxisChange != null) RequestAxisChange(axis);
                };
            }
            _SplineBufferV.DataContext = SplineStatusM;
            DataContext = SplineStatusM;
            // When the status model finishes a refresh the member-axis handling runs, which ends
            // in a full `RefreshAll`.
            SplineStatusM.OnRefreshEnded += OnMemberAxisChanged;
            // User edits mark the table dirty and re-run validation so the error text tracks each
            // edit.
            DataTable.DataChangedEvent += () =>
            {
                _TableChanged = true;
                ValidateDisaplyedTable();
            };
            // The sync object reports control edits through this callback, which only marks the
            // settings dirty.
            _DSC = new DataControlsSync(BuffStr, () => { _DataChanged = true; });
            _DSC.UploadEndedEvent += OnUploadEnded;
            _DSC.DownloadEndedEvent += OnDownloadEnded;
            // Each error path re-enables the page so a failed step does not leave it disabled.
            _DSC.ErrorEvent += (object s, SimpleEvent_EventArgs e) => { EnableControls(true); };
            _TableUpload.OnDone += OnTableUploadEnded;
            _TableDownload.OnDone += OnTableDownloadEnded;
            _SendBuffCalc.ServiceEndedEvent += SentBuffCalc;
            _SendBuffCalc.ErrorEvent += (object s, SimpleEvent_EventArgs e) => { EnableControls(true); };

            _SendBeginBuff.ServiceEndedEvent += (object s, SyvaZoEventArgs e) => { EnableControls(true); };
            // On a failed `Begin` an automatic recording started in `SentPreBegin` is stopped as
            // well.
            _SendBeginBuff.ErrorEvent += (object s, SimpleEvent_EventArgs e) =>
            {
                EnableControls(true);
                if (_EasyDataRec.IsAutoStartRec)
                    _GraphicViewerControl.StopExtAutoRecording();
            };

            _PreBeginSender.OnDone += SentPreBegin;
            _PostCalcQuery.OnDone += GotPostCalcQuery;
            _SendAllMembers.OnDone += (List<SyvaZoEventArgs> s, string e) => { EnableControls(true); };
            _GetSpcAlgoStat.OnDone += GotSpcAlgoStat;
            _ReadTable.OnProgress += OnLoadSaveProgress;
            _ReadTable.OnDone += DoneReadingTable;
            _WriteLoadData.OnProgress += OnLoadSaveProgress;
            _WriteLoadData.OnDone += DoneWritingLoadedData;

            BTN_RefreshAll.Click += (object s, RoutedEventArgs e) => { RefreshAll(); };
            BTN_ApplyAll.Click += (object s, RoutedEventArgs e) => { ApplyAll(false, false); };
            _SplineBufferV.ApplyAndCalc.Click += (object s, RoutedEventArgs e) => { ApplyAll(true, false); };
            BTN_BeginBuffer.Click += (object s, RoutedEventArgs e) => { BeginBuffer(); };
            // Stop is sent directly to the active axis without disabling the page or waiting for a
            // reply.
            BTN_StopBuffer.Click += (object s, RoutedEventArgs e) => { _SendStopBuff.SendMessage(_Axis, StopBuff); };

            BTN_RefreshTable.Click += (object s, RoutedEventArgs e) => { RefreshDisplayedTable(); };
            // Skipped on the first page; otherwise steps back 16 rows clamped at 1, e.g. start 20
            // goes to 4 and start 5 goes to 1.
            BTN_Previous.Click += (object s, RoutedEventArgs e) => { OnNextPrev(TableStartIdx == 1, Math.Max(1, TableStartIdx - NumOfTableItems)); };
            // Skipped when the page already reaches the last index; e.g. with 40 entries start 1
            // (end 16) moves to 17, and start 33 (end 40) does nothing.
            BTN_Next.Click += (object s, RoutedEventArgs e) => { OnNextPrev(TableEndIdx == _MaxTableIdx, Math.Min(_MaxTableIdx, TableStartIdx + NumOfTableItems)); };

            BTN_LoadToCtrlr.Click += LoadFromFile;
            BTN_SaveToFile.Click += SaveToFile;

            // Each button sends its command to every member axis, with the axis letter prefixed,
            // e.g. "XMotorOn=1".
            _SplineBufferV.MotorOn.Click += (object s, RoutedEventArgs e) => { ApplyCommandForAllMemberAxes("MotorOn=1"); };
            _SplineBufferV.MotorOff.Click += (object s, RoutedEventArgs e) => { ApplyCommandForAllMemberAxes("MotorOn=0"); };
            _SplineBufferV.ZeroPosition.Click += (object s, RoutedEventArgs e) => { ApplyCommandForAllMemberAxes("SetPosition,0"); };
            _SplineBufferV.Stop.Click += (object s, RoutedEventArgs e) => { ApplyCommandForAllMemberAxes("Stop"); };
            _SplineBufferV.Abort.Click += (object s, RoutedEventArgs e) => { ApplyCommandForAllMemberAxes("Abort"); };

            // Keeps the spline-type rows in step with the chosen spline degree.
            _SplineBufferV.BuffSplineMod.SelectionChanged += (object s, SelectionChangedEventArgs e) =>
            {
                _TypesView.SetSplineType(_SplineBufferV.BuffSplineMod.SelectedIndex);
            };

            // Resets the stored page start to 1 each time the page is created; `Connect` reads it
            // back.
            SettingsHandler.Instance.SetSettingsData(TableStartIdxStr, "1");
            _EasyDataRec.ReadFromSettings();
            // The page stays disabled and the axis statuses hidden until `Connect` succeeds.
            HideAndDisableControls();
        }

        public void Connect(string axis)
        {
            var mdata = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(BuffTime);
            // Support requires the `BuffTime` mnemonic with more than two array entries; without
            // it the notice is shown and the method returns before `_Axis` and the table length
            // are set.
            _Supported = mdata != null && mdata.MaxArrayIndex > 2;
            if (!_Supported)
            {
                CC_1.Content = _DisabledNotice;
                return;
            }
            // Called with null arguments to choose between the tabbed and side-by-side layouts for
            // the current height.
            OnSizeChanged(null, null);
            _Axis = axis;

            // Samples per millisecond, e.g. a 16000 Hz loop gives 16.
            var baseF = CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate / 1000.0;
            _TimeFactor = new MsgToControlArgs.ScalingFactor(baseF, "F03");
            // The mnemonic dictionary is indexed by upper-case names.
            _MaxTableIdx = CommAPIWrapper.MessagesContainer.MnemonicToData[BuffTime.ToUpper()].MaxArrayIndex;
            // The stored start index is clamped to at least 1 here; the upper bound is checked in
            // `RefreshDisplayedTable`.
            SITB_TblStartIdx.Value = Math.Max(1, SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(TableStartIdxStr, 1));

            CTRL_AxisStatuses.LabelsVisibility = Visibility.Visible;
            CTRL_AxisStatuses.StatusesVisibility = Visibility.Visible;
            foreach (var a in CTRL_AxisStatuses.LabelsList)
            {
                a.AxisStr = AxisHelper.AxisPostfix;
            }

            _TypesView.Connect();
            var splineAxes = new List<SplineAxis>();
            // One entry per servo axis, so list position equals axis index, which
            // `ValidateActiveIsMember` relies on.
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumOfServoAxes; i++)
                splineAxes.Add(new SplineAxis(i, OnMemberAxisChanged));
            SplineStatusM.SplineAxes = splineAxes;
            SplineStatusM.Start(axis);
        }

        public void Disconnect()
        {
            // Stops the status model and every axis status widget, and persists the recording
            // choices before hiding the page.
            SplineStatusM.Stop();
            _TypesView.Disconnect();
            foreach (var statuses in CTRL_AxisStatuses.StatusesList)
            {
                statuses.Disconnect();
            }
            _EasyDataRec.SaveToSettings();
            HideAndDisableControls();
        }

        public bool IsCanExitPage()
        {
            // Asks for confirmation only when settings, table or types have unsaved edits.
            return (!IsDataChanged() ||
                ModalDialogHandler.Instance.Show(BuffStr, "Are you sure you wish to lose your changes?", EDialogTheme.Info, "Yes", "No"));
        }

        public bool IsDataChanged()
        {
            return DataChanged;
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
            if (!_Supported) return;
            // The old label is cleared before `_Axis` changes because `AxisIdx` is derived from
            // `_Axis`.
            CTRL_AxisStatuses.LabelsList[AxisIdx].SetIsActive(false);
            _Axis = axis;
            CTRL_AxisStatuses.LabelsList[AxisIdx].SetIsActive(true);
            SplineStatusM.ChangeAxis(axis);
        }

        public void ViewChanged(string newView)
        {

        }

        public void SetGraphicControl(object graphicViewerControl)
        {
            // The supplied object is cast to `GraphicViewerControl` and hosted in the recording
            // area.
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }

        public bool IsGraphicControlEnabledInCurrentView()
        {
            return true;
        }

        public void ForfeitGraphicControl(bool doForfeit)
        {
            // While the recorder is used elsewhere a placeholder text occupies its place.
            if (doForfeit)
                CC_DataRec.Content = _FloatingDataRecUsed;
            else
                CC_DataRec.Content = _GraphicViewerControl;
        }

        /// <summary>
        /// Entry point from the shared apply button; it refuses when unsupported or when the active
        /// axis is not a member.
        /// </summary>
        public void ApplyAll()
        {
            if (_Supported && ValidateActiveIsMember())
                ApplyAll(false, false);
        }

        public void RefreshAll()
        {
            // Controls stay disabled until `GotSpcAlgoStat` or an error callback re-enables them.
            if (!_Supported) return;
            EnableControls(false);
            // The grid is rebuilt before `InitCommands` so the captured table commands address the
            // current page and member columns.
            CreateDisplayedTable();
            InitCommands(true);
            _DSC.StartUploading(_Axis);
        }

        private void ApplyAll(bool sendBuffClac, bool sendBuffBegin)
        {
            // Flags are stored before downloading because they are consumed in later callbacks of
            // the chain.
            _SendCalc = sendBuffClac;
            _SendBegin = sendBuffBegin;
            EnableControls(false);
            InitCommands(false);
            _DSC.StartDownloading(_Axis);
        }

        private void InitCommands(bool isRefresh)
        {
            // Table commands are taken from the grid cells as they are now, before the settings
            // transfer begins.
            _DisplayedTableCommands = GetDisplayedTableCommands();
            var commands = _TypesView.GetCommands(isRefresh);
            commands.Add(new MsgToControlArgs(BuffSplineMod, _SplineBufferV.BuffSplineMod) { ComboBoxUnknownIndex = 0, ComboBoxDefaultIndex = 3 });
            commands.Add(new MsgToControlArgs(BuffCycles, _SplineBufferV.BuffCycles));
            _DSC.InitCommands(commands);
        }

        private void BeginBuffer()
        {
            // Begin is allowed only when the recording definition check returns an empty message;
            // otherwise its text is shown.
            var err = _EasyDataRec.IsDefinedDataRecValid(6);
            if (string.IsNullOrEmpty(err))
                ApplyAll(true, true);
            else
                ModalDialogHandler.Instance.Force(BuffStr, "Easy Data Recording: " + err);
        }

        private void OnUploadEnded(object sender, SimpleEvent_EventArgs e)
        {
            // Settings are in sync after the upload, so their dirty flags are cleared before the
            // table page is read.
            DataChanged = false;
            StartUploadingTable(_DisplayedTableCommands);
        }

        private void StartUploadingTable(List<MsgToControlArgs> commands)
        {
            // Cleared again in `OnTableUploadEnded` once all cells are filled.
            _IgnoreTableChange = true;
            _TableUpload.StartUploading(commands, _Axis);
        }

        private void OnTableUploadEnded(string err)
        {
            _IgnoreTableChange = false;
            // Validation touches grid elements, so it is marshalled to the UI thread.
            Dispatcher.Invoke(ValidateDisaplyedTable);
            // A failed upload leaves `_TableChanged` as it was, so a later page change still asks
            // before discarding edits.
            if (string.IsNullOrEmpty(err))
                _TableChanged = false;
            // Runs whether or not the upload failed; its reply handler re-enables the page.
            RefreshAlgs();
        }

        private void RefreshAlgs()
        {
            // Four queries per member axis in a fixed order, e.g. members X and Y produce eight;
            // `GotSpcAlgoStat` reads replies by that position.
            var query = new List<string>();
            foreach (var a in MemberAxes)
            {
                query.Add(string.Format("{0}{1}", a, "Jerk"));
                query.Add(string.Format("{0}{1}[1]", a, "PosFiltOn"));
                query.Add(string.Format("{0}{1}[1]", a, "PosFiltDef"));
                query.Add(string.Format("{0}{1}", a, "ShapingOn"));
            }
            _GetSpcAlgoStat.Send(query);
        }

        private void GotSpcAlgoStat(List<SyvaZoEventArgs> results, string state)
        {
            EnableControls(true);
            // The page is re-enabled even when the query failed or returned nothing, in which case
            // tooltips are left unchanged.
            if (!string.IsNullOrEmpty(state) || results.Count == 0) return;

            int i = 0;
            foreach (var a in MemberAxes)
            {
                string badFuncs = "";
                if (results[i + 0].MsgReceived != "0") badFuncs += "\nJerk";
                // The position filter is reported only when both `PosFiltOn[1]` and
                // `PosFiltDef[1]` are nonzero.
                if (results[i + 1].MsgReceived != "0" && results[i + 2].MsgReceived != "0") badFuncs += "\nPosition Filter";
                if (results[i + 3].MsgReceived != "0") badFuncs += "\nInput Shaping";
                // Advances to the next axis's group of four replies.
                i += 4;

                // A null tooltip marks the axis as having no conflicting function enabled.
                SplineStatusM.SplineAxes.Find(d => { return d.Axis == a; }).BadCmdTT =
                   string.IsNullOrEmpty(badFuncs) ? null : "Disable the following:" + badFuncs;
            }
            // Summary flag over member axes only; non-members keep any earlier tooltip but do not
            // count.
            SplineStatusM.AnyAxisBadCmd = SplineStatusM.SplineAxes.Any(d => { return d.IsMember && d.IsBadCmd; });
        }

        private void OnDownloadEnded(object sender, SimpleEvent_EventArgs e)
        {
            // Settings were written, so their dirty flags are cleared before the table page is
            // sent.
            DataChanged = false;
            _TableDownload.StartDownloading(_DisplayedTableCommands, _Axis);
        }

        private void OnTableDownloadEnded(string err)
        {
            // Algorithm status is refreshed on success and on error; its reply also re-enables the
            // page.
            RefreshAlgs();
            if (!string.IsNullOrEmpty(err))
            {
                EnableControls(true);
                return;
            }
            _TableChanged = false;

            if (_SendCalc)
            {
                // Builds a bitmask of member axis indices, e.g. axes with indices 0 and 2 give 1 |
                // 4 = 5 and the message "BuffCalc[5]".
                int axes = 0;
                foreach (var a in MemberAxes)
                {
                    axes |= 1 << a.ToAxisIdx();
                }
                _SendBuffCalc.SendMessage(_Axis, string.Format("{0}[{1}]", BuffCalc, axes));
            }
            else
                EnableControls(true);
        }

        private void SentBuffCalc(object sender, SyvaZoEventArgs e)
        {
            // In the begin path all members are switched on and put into buffered motion mode,
            // motor commands first, then mode commands.
            if (_SendBegin)
            {
                var axes = MemberAxes;
                var preEnableMotor = axes.Select(d => { return string.Format("{0}{1}=1", d, "MotorOn"); }).ToList();
                preEnableMotor.AddRange(axes.Select(d => { return string.Format("{0}{1}={2}", d, "MotionMode",
                    (int)GeneralServices.MotionIds.EMotionMode.BufferedMotion); }).ToList());
                _PreBeginSender.Send(preEnableMotor);
            }
            else
            {
                // Otherwise the calculation results are read on a background task so the sleep
                // does not block the UI thread.
                Task.Factory.StartNew(() =>
                {  // wait a little for controller to compute the spline
                    Thread.Sleep(100);
                    var query = new List<string>();
                    foreach (var a in MemberAxes)
                    {
                        query.Add(string.Format("{0}BuffStatus[2]", a));
                        query.Add(string.Format("{0}BuffStatus[3]", a));
                    }
                    // Replies arrive as two per member axis followed by one cycle-length reply
                    // from the active axis.
                    query.Add(_Axis + "BuffStatus[6]");
                    _PostCalcQuery.Send(query);
                });
            }
        }

        private void GotPostCalcQuery(List<SyvaZoEventArgs> results, string state)
        {
            EnableControls(true);
            // On error the summary dialog is skipped; the page was already re-enabled.
            if (!string.IsNullOrEmpty(state)) return;

            var mbox = new System.Text.StringBuilder("Spline Calculation complete:\n");
            mbox.Append("\nPrimary axis:\t\t").Append(SplineStatusM.PrimeAxis);
            mbox.Append("\nMember axes:\t\t").Append(MemberAxes.Aggregate("", (c, n) => { return c + string.Format("{0},", n); }).TrimEnd(','));
            int cnt = 0;
            // Each member consumes two replies, maximum speed then maximum acceleration, matching
            // the query order in `SentBuffCalc`; replies must parse as integers.
            foreach (var a in MemberAxes)
            {
                mbox.Append("\nAxis ").Append(a).Append(" Max. speed:\t")
                    .Append(NumbersHelper.ToDisplayIntStr(int.Parse(results[cnt++].MsgReceived))).Append(" [counts/sec]");
                mbox.Append("\nAxis ").Append(a).Append(" Max. accel./decel.:\t")
                    .Append(NumbersHelper.ToDisplayIntStr(int.Parse(results[cnt++].MsgReceived))).Append($" [counts/sec{(char)178}]");
            }
            // The last reply is the cycle length in samples; e.g. 8000 samples at 16000 Hz shows
            // 500.00 msec.
            var nSamples = int.Parse(results[cnt].MsgReceived);
            mbox.Append("\n\nCycle length:\t\t").Append(NumbersHelper.ToDisplayIntStr(nSamples)).Append(" [samples]");
            mbox.Append("\nCycle length:\t\t").Append((nSamples / (double)CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate * 1000).ToString("F2")).Append(" [msec]");
            ModalDialogHandler.Instance.Force(BuffStr, mbox.ToString(), EDialogTheme.Success);
        }

        private void SentPreBegin(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                EnableControls(true);
                return;
            }

            // With automatic setup the recording definition is built on the UI thread and handed
            // to the recorder before any motion starts.
            if (_EasyDataRec.IsAutoSetupRec)
            {
                RecDataSetup data = null;
                Dispatcher.Invoke(() => { data = _EasyDataRec.GetRecordingDataContainer(_Axis); });
                _GraphicViewerControl.SetRecordingData(data);
            }
            if (_EasyDataRec.IsAutoStartRec)
            {
                // `Begin` is sent only after the recorder confirms it started, delayed by
                // `FivePercentOfRecTimeMs`.
                _GraphicViewerControl.RecStartReplyReceived += () =>
                {
                    Thread.Sleep(_EasyDataRec.FivePercentOfRecTimeMs);
                    _SendBeginBuff.SendMessage(_Axis, "Begin");
                };
                _GraphicViewerControl.RecProcessFinished += isSuccess =>
                {
                    // Both handlers are cleared when the recording ends, so handlers added by the
                    // next run do not stack on earlier ones.
                    _GraphicViewerControl.RecStartReplyReceived = null;
                    _GraphicViewerControl.RecProcessFinished = null;
                    // On failure the page is re-enabled here; on success `_SendBeginBuff`
                    // callbacks handle it.
                    if (!isSuccess) EnableControls(true);
                };
                _GraphicViewerControl.StartRecordingWithSequentialUpload();
            }

            else
                _SendBeginBuff.SendMessage(_Axis, "Begin");
        }

        /// <summary>
        /// Runs on membership changes, at the end of a status refresh and after a file load; it
        /// resyncs the types view, axis status widgets, stored membership and recorder axes, then
        /// refreshes everything.
        /// </summary>
        private void OnMemberAxisChanged()
        {
            var anyChange = MemberAxes;
            _TypesView.SetMemberAxes(anyChange);
            _TypesView.SetSplineType(_SplineBufferV.BuffSplineMod.SelectedIndex);
            var mis = anyChange.Select(a => { return a.ToAxisIdx(); }).ToList();
            for (int i = 0; i < CTRL_AxisStatuses.StatusesList.Count; i++)
            {
                // Only member axes show and connect their status widgets; the active axis label is
                // marked active again when it is a member.
                if (mis.Contains(i))
                {
                    CTRL_AxisStatuses.LabelsList[i].Visibility = Visibility.Visible;
                    CTRL_AxisStatuses.StatusesList[i].Visibility = Visibility.Visible;
                    CTRL_AxisStatuses.StatusesList[i].Connect();
                    if (i == AxisIdx)
                        CTRL_AxisStatuses.LabelsList[AxisIdx].SetIsActive(true);
                }
                else
                {
                    CTRL_AxisStatuses.LabelsList[i].Visibility = Visibility.Collapsed;
                    CTRL_AxisStatuses.StatusesList[i].Visibility = Visibility.Collapsed;
                    CTRL_AxisStatuses.StatusesList[i].Disconnect();
                }
            }
            CTRL_AxisStatuses.NoStatusesLabelVisibility = anyChange.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
            // Stores one boolean per axis under a key for the active axis, e.g. "True,False,True".
            var save = SplineStatusM.SplineAxes.Aggregate("", (c, n) => { return c + string.Format("{0},", n.IsMember); }).TrimEnd(',');
            SettingsHandler.Instance.SetSettingsData("SplineBuffMemberAxes_" + _Axis, save);
            _EasyDataRec.SetMemberAxes(SplineStatusM.SplineAxes.Select(d => { return d.IsMember; }).ToList());
            // Re-reads all settings and the table for the new column set.
            RefreshAll();
        }

        private void ApplyCommandForAllMemberAxes(string command)
        {
            var anyChange = MemberAxes;
            // Nothing is sent and the page stays enabled when there are no member axes.
            if (anyChange.Count == 0) return;

            EnableControls(false);
            var commands = anyChange.Select(axis => { return string.Format("{0}{1}", axis, command); }).ToList();
            // The page is re-enabled when every command has been answered.
            _SendAllMembers.Send(commands);
        }

        private bool ValidateActiveIsMember()
        {
            // Indexes `SplineAxes` by `AxisIdx`, valid because `Connect` creates the axes in index
            // order.
            if (SplineStatusM.SplineAxes[AxisIdx].IsMember)
                return true;
            ModalDialogHandler.Instance.Show(BuffStr, "Active axis (" + _Axis + ") must be among 'Member' axes");
            return false;
        }

        private void OnNextPrev(bool isSkip, int newIndex)
        {
            // Boundary case: the button is on the first or last page already.
            if (isSkip)
                return;
            // Unsent edits on the current page are discarded by moving, so the user must confirm.
            if (_TableChanged && !ModalDialogHandler.Instance.Show(BuffStr, "Table changes will be lost.\nContinue?", EDialogTheme.Info, "Yes", "Cancel"))
                return;
            SITB_TblStartIdx.Value = newIndex;
            RefreshDisplayedTable();
        }

        private void RefreshDisplayedTable()
        {
            // An unreadable or out-of-range start index is reported and reset to 1 before the page
            // is rebuilt.
            if (!SITB_TblStartIdx.IsValid || TableStartIdx <= 0 || TableStartIdx > _MaxTableIdx)
            {
                ModalDialogHandler.Instance.Show(BuffStr, $"Invalid Table start index: {TableStartIdx}\nSetting to 1 (Max index is {_MaxTableIdx})");
                SITB_TblStartIdx.Value = 1;
            }
            EnableControls(false);
            // Only the table page is read back here; settings are not re-uploaded, and the chain
            // still ends in `RefreshAlgs`.
            CreateDisplayedTable();
            var commands = GetDisplayedTableCommands();
            StartUploadingTable(commands);
        }

        private void CreateDisplayedTable()
        {
            // The page start is persisted so `Connect` can restore it during the session.
            SettingsHandler.Instance.SetSettingsData(TableStartIdxStr, TableStartIdx.ToString());
            var rows = new GridTable.RowsData();
            // Row headers show absolute indices, e.g. [17] to [32] for the second page of a
            // 32-entry table.
            for (var i = TableStartIdx; i <= TableEndIdx; i++)
                rows.Headers.Add($"[{i}]");
            // Column 0 is always time; one position column follows per member axis, in
            // `MemberAxes` order.
            var columns = new List<GridTable.ColumnData> { new GridTable.ColumnData { Header = "Time [ms]", Width = 80, Tooltip = BuffTime + ";" } };
            foreach (var a in MemberAxes)
                columns.Add(new GridTable.ColumnData { Header = string.Format("{0}{1}", a, BuffPos), Width = 80, IsAllowNegative = true, Tooltip = string.Format("{0}{1};", a, BuffPos) });
            // Offset lets validation messages report absolute entry numbers.
            DataTable.Offset = TableStartIdx - 1;
            DataTable.CreateTable(columns, rows, true);
            _TypesView.AddControlsToGrid(DataTable.TableGrid);
        }

        private List<MsgToControlArgs> GetDisplayedTableCommands()
        {
            var toControl = new List<MsgToControlArgs>();
            // Returns no commands when the grid has no columns or rows yet.
            if (DataTable.TableData.Count == 0 || DataTable.TableData[0].Count == 0) return toControl;
            var anyMember = MemberAxes;
            for (var i = TableStartIdx; i <= TableEndIdx; i++)
            {
                // Row i of the page reads cell i - start, e.g. entry [17] on a page starting at 17
                // uses row 0; time goes to the active axis and is scaled by `_TimeFactor`.
                toControl.Add(new MsgToControlArgs(BuffTime + string.Format("[{0}]", i), DataTable.TableData[0][i - TableStartIdx], _Axis) { Factor = _TimeFactor });
                for (var n = 0; n < anyMember.Count; n++)
                {
                    string ta = anyMember[n].ToString();
                    // Position column 1 + n belongs to member n because the grid columns were
                    // created in the same `MemberAxes` order.
                    toControl.Add(new MsgToControlArgs(BuffPos + string.Format("[{0}]", i), DataTable.TableData[1 + n][i - TableStartIdx], ta));
                }
            }
            return toControl;
        }

        private void ValidateDisaplyedTable()
        {
            // Skipped during uploads and before the grid exists.
            if (_IgnoreTableChange || DataTable.TableData.Count == 0)
                return;
            var firstCol = DataTable.TableData[0];
            if (firstCol.Count == 0)
                return;
            try
            {
                if (!DataTable.IsDataValid)
                    throw new Exception("Invalid (empty) entry");
                // The nonzero check applies only on the first page, where row 0 is entry [1].
                if (DataTable.Offset == 0 && firstCol[0].GetDoubleValue() == 0)
                    throw new Exception("First 'Time' entry must not be zero");
                // Each time must exceed its predecessor unless it is zero; e.g. 10, 20, 0, 0
                // passes while 10, 5 fails. Only rows on the current page are compared.
                for (int i = 0; i < firstCol.Count - 1; i++)
                {
                    var val = firstCol[i + 1].GetDoubleValue();
                    if (val != 0 && val <= firstCol[i].GetDoubleValue())
                        throw new Exception($"Time values must be ascending (#{DataTable.Offset + i + 1}, #{DataTable.Offset + i + 2})");
                }
                TBLOCK_TableErr.Visibility = Visibility.Collapsed;
            }
            catch (Exception e)
            {
                TBLOCK_TableErr.Text = "Table error: " + e.Message;
                TBLOCK_TableErr.Visibility = Visibility.Visible;
            }
        }

        private void AllTabsOnButtonClickedEvent(object sender, GeneralServices.SimpleEvent_EventArgs args)
        {
            // The last tab is stored so the compact layout reopens it.
            SettingsHandler.Instance.SetSettingsData(Buff_LastTab, args.Message);
            switch (args.Message)
            {
                case BuffStr:
                    CC_1.Content = CC_1Content;
                    break;
                case "Easy Data Recording":
                    CC_1.Content = _EasyDataRec;
                    break;
            }
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (double.IsNaN(ActualHeight))
                return;
            // Above 940 pixels both panels are shown side by side and the tab strip is hidden.
            if (ActualHeight > 940)
            {
                TAB_AllTabs.Visibility = Visibility.Collapsed;
                TAB_SplineBuff.Visibility = Visibility.Visible;
                DP_2.Visibility = Visibility.Visible;
                CC_1.Content = CC_1Content;
                CC_2.Content = _EasyDataRec;
            }
            else
            {
                TAB_AllTabs.Visibility = Visibility.Visible;
                TAB_SplineBuff.Visibility = Visibility.Collapsed;
                DP_2.Visibility = Visibility.Collapsed;
                CC_2.Content = null;
                // In compact layout the last chosen tab is reopened, defaulting to the spline tab.
                TAB_AllTabs.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(Buff_LastTab, BuffStr));
            }
        }

        private void HideAndDisableControls()
        {
            EnableControls(false);
            CTRL_AxisStatuses.LabelsVisibility = Visibility.Hidden;
            CTRL_AxisStatuses.StatusesVisibility = Visibility.Hidden;
            // Every axis label and status widget is collapsed until membership is applied again.
            for (int i = 0; i < CTRL_AxisStatuses.StatusesList.Count; i++)
            {
                CTRL_AxisStatuses.LabelsList[i].Visibility = Visibility.Collapsed;
                CTRL_AxisStatuses.StatusesList[i].Visibility = Visibility.Collapsed;
            }
        }

        private void EnableControls(bool isEnable)
        {
            // Runs through the dispatcher so it can be called from the transfer callbacks and from
            // the background task in `SentBuffCalc`.
            Dispatcher.Invoke(() => { IsEnabled = isEnable; });
        }

        private void LoadFromFile(object sender, RoutedEventArgs e)
        {
            // Loading writes straight to the controller and then refreshes, so pending grid edits
            // would be replaced.
            if (_TableChanged && !ModalDialogHandler.Instance.Show(BuffStr, "Table has been modified.\nChanges at the table will be overwritten by the values from the file.\nContinue?",
                EDialogTheme.Info, "Yes", "Cancel"))
                return;
            _FileName = BrowseDlgHelper.GetFileOpen("Excel file|*.xlsx", "SplineBuffer_LoadDirectory");
            if (string.IsNullOrEmpty(_FileName)) return;
            EnableControls(false);
            SLDocument sl = null;
            try
            {
                sl = new SLDocument(_FileName);
                // The used range bounds the key search below.
                var global = sl.GetWorksheetStatistics();
                int ncols = global.EndColumnIndex;
                int nrows = global.EndRowIndex;
                var splineDegree = GetAdjacentCellIntVal(sl, ncols, nrows, SplineDegreeStr);
                var nCycles = GetAdjacentCellIntVal(sl, ncols, nrows, NumberOfCyclesStr);
                int col, row;
                FindCellByKey(sl, ncols, nrows, PrimeAxisStr, out col, out row);
                // The prime axis is the first character of the cell right of "Prime Axis"; an
                // empty cell throws and is reported as a load failure.
                var prime = sl.GetCellValueAsString(row, ++col)[0];
                // Times are read downward from the row below the prime letter until the first
                // empty cell.
                var time = GetIntsColumn(sl, ++row, col);
                if (time.Count == 0)
                    throw new Exception("Empty 'Time' column");
                // Same rules as the grid validation, but applied to the whole table with entry
                // numbers starting at 1.
                if (time[0] == 0)
                    throw new Exception("First 'Time' entry must not be zero");
                for (int i = 0; i < time.Count - 1; i++)
                {
                    var val = time[i + 1];
                    if (val != 0 && val <= time[i])
                        throw new Exception($"Time values must be ascending (#{i + 1}, #{i + 2})");
                }

                FindCellByKey(sl, ncols, nrows, MemberAxesStr, out col, out row);
                var prefMemberAxes = new List<char>();
                var pos = new Dictionary<char, List<int>>();
                string s = sl.GetCellValueAsString(row, ++col);
                // Member letters are read rightward until an empty cell; each letter's positions
                // are read from the column below it.
                while (!string.IsNullOrEmpty(s))
                {
                    prefMemberAxes.Add(s[0]);
                    pos[s[0]] = GetIntsColumn(sl, row + 1, col);
                    s = sl.GetCellValueAsString(row, ++col);
                }

                // Spline type and slope rows hold one value per member, starting one cell right of
                // their key.
                FindCellByKey(sl, ncols, nrows, "Spline Type", out col, out row);
                var types = GetRowValues(sl, row, ++col, int.Parse);
                FindCellByKey(sl, ncols, nrows, "Left Slope", out col, out row);
                var lSlopes = GetRowValues(sl, row, ++col, double.Parse);
                FindCellByKey(sl, ncols, nrows, "Right Slope", out col, out row);
                var rSlopes = GetRowValues(sl, row, ++col, double.Parse);

                if (!pos.ContainsKey(prime))
                    throw new Exception($"Members list doesn't contain Prime axis ({prime})");
                // The file's prime axis must be the active axis because time and settings are
                // written to it.
                if (_Axis[0] != prime)
                    throw new Exception($"Prime axis ({prime}) doesn't match PCSuite 'Active Axis' ({_Axis}).\nPlease change PCSuite axis and reload the file");
                // Every column must have exactly the controller's table length; no partial tables
                // are written.
                if (time.Count != _MaxTableIdx)
                    throw new Exception($"Loaded table 'BuffTime' length ({time.Count}) doesn't match Controller table length ({_MaxTableIdx})");

                foreach (var t in pos)
                {
                    if (t.Value.Count != _MaxTableIdx)
                        throw new Exception($"Loaded table Axis {t.Key} 'BuffPos' length ({t.Value.Count}) doesn't match Controller table length ({_MaxTableIdx})");
                }
                foreach (var t in pos)
                {
                    var a = t.Key.ToAxisIdx();
                    if (a < 0 || a >= CommAPIWrapper.IdentityContainer.NumOfServoAxes)
                        throw new Exception($"Unsupported 'Member Axis' ({t.Key}) in loaded file");
                }
                // Degree is limited to 1 through 3 and spline types to 0 through 2, the values
                // named in the saved legend.
                if (splineDegree < 1 || splineDegree > 3)
                    throw new Exception($"Invalid 'Spline Degree' ({splineDegree}) in loaded file");
                if (nCycles < 1)
                    throw new Exception($"Invalid 'Number of Cycles' ({nCycles}) in loaded file");
                if (types.Any(d => { return d < 0 || d > 2; }))
                    throw new Exception($"Invalid 'Spline Type' in loaded file");
                if (types.Count != prefMemberAxes.Count || types.Count != lSlopes.Count || types.Count != rSlopes.Count)
                    throw new Exception("'Spline Type/Slope' data length mismatch in loaded file");

                // Membership and prime flags in the model are set from the file before any command
                // is sent.
                foreach (var a in SplineStatusM.SplineAxes)
                {
                    a.SetIsMember(pos.ContainsKey(a.Axis));
                    a.IsPrime = a.Axis == prime;
                }
                var commands = new List<string> {
                    string.Format("{0}{1}={2}", prime, BuffSplineMod, splineDegree),
                    string.Format("{0}{1}={2}", prime, BuffCycles, nCycles)
                };
                for (int i = 0; i < time.Count; i++)
                {
                    // Milliseconds are converted to samples, e.g. 250 ms at 16000 Hz becomes 4000.
                    commands.Add(string.Format("{0}{1}[{2}]={3}", prime, BuffTime, i + 1, (int)Math.Round(time[i] * CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate / 1000.0)));
                }
                foreach (var t in pos)
                    for (int i = 0; i < t.Value.Count; i++)
                        commands.Add(string.Format("{0}{1}[{2}]={3}", t.Key, BuffPos, i + 1, t.Value[i]));
                for (int p = 0; p < prefMemberAxes.Count; p++)
                {
                    // Slopes are scaled by 1000 and rounded, e.g. 1.5 becomes 1500; index 1
                    // carries the left slope and index 2 the right.
                    commands.Add(string.Format("{0}{1}={2}", prefMemberAxes[p], "BuffEdgeMode", types[p]));
                    commands.Add(string.Format("{0}{1}[1]={2}", prefMemberAxes[p], "BuffSlopes", (int)Math.Round(lSlopes[p] * 1000.0)));
                    commands.Add(string.Format("{0}{1}[2]={2}", prefMemberAxes[p], "BuffSlopes", (int)Math.Round(rSlopes[p] * 1000.0)));
                }

                // On success the page stays disabled until `DoneWritingLoadedData` runs its
                // refresh.
                _WriteLoadData.Send(commands);
            }
            catch (Exception ex)
            {
                EnableControls(true);
                ModalDialogHandler.Instance.Show(BuffStr, "Failed loading: " + ex.Message);
                return;
            }
            finally
            {
                // The workbook is closed on success and on failure.
                sl?.CloseWithoutSaving();
            }
        }

        private void DoneWritingLoadedData(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                EnableControls(true);
                return;
            }
            // On success the member handling runs on the UI thread, storing the new membership and
            // refreshing all values from the controller.
            Dispatcher.Invoke(OnMemberAxisChanged);
        }

        #region load/save

        /// <summary>
        /// Reads integers downward until the first empty cell; a non-integer cell throws, which
        /// `LoadFromFile` reports.
        /// </summary>
        private List<int> GetIntsColumn(SLDocument sl, int row, int column)
        {
            var ints = new List<int>();
            string s = sl.GetCellValueAsString(row, column);
            while (!string.IsNullOrEmpty(s))
            {
                ints.Add(int.Parse(s));
                s = sl.GetCellValueAsString(++row, column);
            }
            return ints;
        }

        /// <summary>
        /// Reads values rightward until the first empty cell, parsing each with the supplied
        /// function.
        /// </summary>
        private List<T> GetRowValues<T>(SLDocument sl, int row, int column, Func<string, T> parse)
        {
            var ints = new List<T>();
            string s = sl.GetCellValueAsString(row, column);
            while (!string.IsNullOrEmpty(s))
            {
                ints.Add(parse(s));
                s = sl.GetCellValueAsString(row, ++column);
            }
            return ints;
        }

        /// <summary>
        /// Returns the integer in the cell to the right of the key.
        /// </summary>
        private int GetAdjacentCellIntVal(SLDocument sl, int nCol, int nRow, string key)
        {
            FindCellByKey(sl, nCol, nRow, key, out int col, out int row);
            return sl.GetCellValueAsInt32(row, col + 1);
        }

        /// <summary>
        /// Scans column by column with 1-based indices and returns the first exact match, so each
        /// key must appear in the file; a missing key throws.
        /// </summary>
        private void FindCellByKey(SLDocument sl, int nCol, int nRow, string key, out int column, out int row)
        {
            for (int i = 1; i <= nCol; i++)
            {
                for (int j = 1; j <= nRow; j++)
                {
                    if (sl.GetCellValueAsString(j, i) == key)
                    {
                        column = i;
                        row = j;
                        return;
                    }
                }
            }
            throw new Exception("Key not found: " + key);
        }

        private void SaveToFile(object sender, RoutedEventArgs e)
        {
            // Saving needs the active axis to be a member and at least one member axis.
            if (!ValidateActiveIsMember())
                return;
            if (MemberAxes.Count == 0)
            {
                ModalDialogHandler.Instance.Show(BuffStr, "No member axes defined");
                return;
            }
            // The file is built from values read back from the controller, so unsent grid edits
            // are not saved.
            if (_TableChanged && !ModalDialogHandler.Instance.Show(BuffStr, "Table has been modified.\nChanges at the table will be ignored.\nContinue?",
                EDialogTheme.Info, "Yes", "Cancel"))
                return;
            _FileName = BrowseDlgHelper.GetFileSave("Excel file|*.xlsx", "SplineBuffer_SaveDirectory");
            if (string.IsNullOrEmpty(_FileName)) return;
            EnableControls(false);
            // Reads the whole table, not only the displayed page: first every `BuffTime` entry of
            // the active axis, then all `BuffPos` entries for each member in turn.
            var query = new List<string>();
            for (int i = 1; i <= _MaxTableIdx; i++)
                query.Add(string.Format("{0}{1}[{2}]", _Axis, BuffTime, i));
            foreach (var a in MemberAxes)
                for (int i = 1; i <= _MaxTableIdx; i++)
                    query.Add(string.Format("{0}{1}[{2}]", a, BuffPos, i));
            _ReadTable.Send(query);
        }

        private void DoneReadingTable(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                EnableControls(true);
                return;
            }
            try
            {
                var r = 1;
                SLDocument sl = new SLDocument();
                var clrLines = sl.CreateStyle();
                clrLines.Border.TopBorder.BorderStyle = DocumentFormat.OpenXml.Spreadsheet.BorderStyleValues.Thin;
                var boldText = sl.CreateStyle();
                boldText.SetFontBold(true);

                sl.SetCellValue(r, 1, "Spline Buffer parameters file");
                sl.SetCellStyle(r++, 1, boldText);
                FillRow(sl, r++, 1,
                    new List<object> { "Created:", CommonStrings.ToDisplayDT(DateTime.Now) });
                FillRow(sl, r++, 1,
                    new List<object> { "PCSuite version:", AssemblyVersionContainer.Version });
                FillRow(sl, r++, 1,
                    new List<object> { "Controller Type:", ProductsContainer.Instance.GetNameByID(CommAPIWrapper.IdentityContainer.ProductType) });
                FillRow(sl, r++, 1,
                    new List<object> { "Controller FW version:", CommAPIWrapper.IdentityContainer.FirmwareVersionStr });

                r++;
                FillRow(sl, r, 1, new List<object> { "Legend:" });
                sl.SetCellStyle(r++, 1, boldText);
                FillRow(sl, r++, 1,
                    new List<object> { "Spline Degree:", "1=Linear Interpolation", "2=Parabolic Spline", "3=Cubic Spline" });
                FillRow(sl, r++, 1,
                    new List<object> { "Spline Type:", "0=User Defined (including Slope)", "1=Natural Interpolation", "2=Multi-Cycle motion" });
                FillRow(sl, r++, 1,
                    new List<object> { "Prime Axis:", "column of BuffTime[] values, in [msec]" });
                FillRow(sl, r++, 1,
                    new List<object> { "Member Axes:", "column(s) of BuffPos[] values, in [counts]" });

                r++;
                FillRow(sl, r, 1,
                    new List<object> { "* Start of data *", "* Keep this format *", "* This row is mandatory *" });
                sl.SetCellStyle(r, 1, r, 3, boldText);
                sl.SetCellStyle(r, 1, r + 1, 10, clrLines);

                r++;
                // Control values are read on the UI thread because this callback may run on
                // another thread.
                int splineBuffMod = 0, nCycles = 0;
                Dispatcher.Invoke(() =>
                {
                    splineBuffMod = _SplineBufferV.BuffSplineMod.SelectedIndex;
                    nCycles = _SplineBufferV.BuffCycles.Value;
                });
                // The degree is the combo's selected index, later read back and checked to be 1
                // through 3.
                FillRow(sl, r++, 1,
                    new List<object> { SplineDegreeStr, splineBuffMod });
                FillRow(sl, r++, 1,
                    new List<object> { NumberOfCyclesStr, nCycles });

                r++;
                var save = MemberAxes;
                // Title row: prime label, prime letter in column 2, member label in column 3,
                // member letters from column 4, so each data column sits under its letter.
                var title = new List<object> { PrimeAxisStr, SplineStatusM.PrimeAxis.ToString(), MemberAxesStr };
                foreach (var c in save)
                    title.Add(c.ToString());
                FillRow(sl, r++, 1,
                    new List<object> { "", "BuffTime[], in [msec]", "BuffPos[], in [counts]" });
                FillRow(sl, r++, 1, title);
                var times = new List<int>();
                for (int i = 0; i < _MaxTableIdx; i++)
                    times.Add((int)Math.Round(int.Parse(results[i].MsgReceived) * 1000.0 / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate));
                FillIntColumn(sl, r, 2, times);
                int firstPos = 4;
                for (int c = 0; c < save.Count; c++)
                {
                    var pos = new List<int>();
                    // Member c's replies start after the time block, e.g. with 16 entries member 0
                    // uses replies 16 to 31 and member 1 uses 32 to 47.
                    var ind = _MaxTableIdx * (c + 1);
                    for (int i = ind; i < ind + _MaxTableIdx; i++)
                        pos.Add(int.Parse(results[i].MsgReceived));
                    FillIntColumn(sl, r, firstPos + c, pos);
                }
                // Skips past the data plus one empty row, which ends the downward reads when the
                // file is loaded.
                r += _MaxTableIdx + 1;

                Dispatcher.Invoke(() =>
                {
                    // Type and slope rows start at column 3; `LoadFromFile` finds them by their
                    // "Spline Type", "Left Slope" and "Right Slope" keys.
                    FillRow(sl, r++, 3, _TypesView.SerializeType());
                    FillRow(sl, r++, 3, _TypesView.SerializeLSlope());
                    FillRow(sl, r++, 3, _TypesView.SerializeRSlope());
                });
                sl.AutoFitColumn(0, 3);
                sl.SaveAs(_FileName);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(BuffStr, "Failed saving: " + ex.Message);
            }
            // The page is re-enabled whether or not saving succeeded.
            EnableControls(true);
        }

        private void FillRow(SLDocument sl, int row, int startCell, List<object> vals)
        {
            for (int i = 0; i < vals.Count; i++)
            {
                var c = startCell + i;
                // Only string, int and double values are written; any other value, including null,
                // leaves its cell empty.
                if (vals[i] is string)
                    sl.SetCellValue(row, c, (string)vals[i]);
                else if (vals[i] is int)
                    sl.SetCellValue(row, c, (int)vals[i]);
                else if (vals[i] is double)
                    sl.SetCellValue(row, c, (double)vals[i]);
            }
        }

        private void FillIntColumn(SLDocument sl, int row, int startCell, List<int> vals)
        {
            // Writes the values downward from the given row in one column.
            for (int i = 0; i < vals.Count; i++)
                sl.SetCellValue(row + i, startCell, vals[i]);
        }

        private void OnLoadSaveProgress(int obj)
        {
        }

        #endregion
    }
}
