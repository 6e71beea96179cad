/*
 * Drives a buffered multi-axis spline screen. It edits a paged table of time and position entries,
 * moves that table and the spline settings between the screen and the controller, and triggers
 * calculation and start of the buffered motion. Refresh reads the general settings through _DSC,
 * then the visible table page through _TableUpload, then per-axis algorithm states. Apply runs the
 * same chain as writes and can go on to a calculation request, then a motor-on, mode and Begin
 * sequence, optionally started by a data recording. Loading and saving go through spreadsheet
 * files, converting times between milliseconds and controller samples. Controls are disabled for
 * each chain and re-enabled by whichever callback ends it, and the member flags in SplineStatusM
 * decide which axes every step addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using SplineAxis = MotionLib.SplineBuffer.SplineAxis;
using APISendWrapper = GeneralComms.APISendWrapper;
using SyvaZo;
using SyvaZo.Services;
using DataRecLib;
using DataRecLib.Models;
using GeneralComms;
using GeneralServices.Interfaces;
using MotionLib;
using MotionLib.SplineBuffer;
using QualaTix;
using MsgToControlArgs = GeneralComms.MsgToControlArgs;

namespace PCSuite
{
    // ReSharper disable InconsistentNaming
    public partial class Motion_SplineBuffer : IMainTool, IRecordingTool, IApplyOrRefreshData
    {
        #region Definitions

        #region Private Local Constants

        /// <summary>
        /// Used as dialog title and data sync name. AllTabsOnButtonClickedEvent compares the tab
        /// message against it, and OnSizeChanged uses it as the default tab.
        /// </summary>
        private const string BuffStr = "Spline Buffer";

        /// <summary>
        /// Settings keys for the last chosen tab and the first displayed table row; the constructor
        /// resets the stored row to 1.
        /// </summary>
        private const string Buff_LastTab = "SplineBuffer_LastTab";
        private const string TableStartIdxStr = "SplineBufferTableStartIdx";
        /// <summary>
        /// Rows shown per table page. Previous and Next move by this step, and TableEndIdx clips
        /// the page at _MaxTableIdx.
        /// </summary>
        private const int NumOfTableItems = 16;

        /// <summary>
        /// Controller mnemonics. The code prefixes each with an axis letter and, for the arrays,
        /// appends an index such as BuffTime[3].
        /// </summary>
        private const string BuffCalc = "BuffCalc";
        private const string BuffCycles = "BuffCycles";
        private const string BuffPos = "BuffPos";
        private const string BuffSplineMod = "BuffSplineMod";
        private const string BuffTime = "BuffTime";
        private const string StopBuff = "StopBuff";

        #endregion

        #region Private Fields

        // Status and state
        private bool _DataChanged;
        /// <summary>
        /// Set in Connect when the controller knows BuffTime with more than two array entries; most
        /// public entry points return early without it.
        /// </summary>
        private bool _Supported;
        /// <summary>
        /// Set by grid edits and cleared only after a table transfer ends without error. It feeds
        /// DataChanged and the lose-changes prompts.
        /// </summary>
        private bool _TableChanged;
        /// <summary>
        /// True while a table upload fills the grid, so ValidateDisaplyedTable ignores the
        /// programmatic changes.
        /// </summary>
        private bool _IgnoreTableChange;
        /// <summary>
        /// Carry the ApplyAll options across the asynchronous write chain to OnTableDownloadEnded
        /// and SentBuffCalc.
        /// </summary>
        private bool _SendCalc;
        private bool _SendBegin;
        private string _Axis;
        private GraphicViewerControl _GraphicViewerControl;

        // Controls used and shared
        private readonly SplineBufferView _SplineBufferV = new SplineBufferView();
        /// <summary>
        /// Spline edge types and slopes per member axis. Its commands join the general sync, and
        /// its DataChanged joins this screen's.
        /// </summary>
        private readonly SplineTypes _TypesView = new SplineTypes();
        private readonly EasyDataRecView _EasyDataRec = new EasyDataRecView(EasyDataRecView.EDRTypes.Spline);
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        // Scaling factors
        private MsgToControlArgs.ScalingFactor _TimeFactor;

        // Message wrappers
        private readonly GeneralComms.DataControlsSync _DSC;

        /// <summary>
        /// Transfer only the visible table page: upload fills the grid from the controller,
        /// download writes the grid to it. Both report through OnDone with an error string.
        /// </summary>
        private readonly DataControlsUL _TableUpload = new DataControlsUL();
        private readonly DataControlsDL _TableDownload = new DataControlsDL();

        /// <summary>
        /// Single-message senders for the calculation request and the stop command; the stop
        /// command has no reply handler here.
        /// </summary>
        private readonly APISendWrapper _SendBuffCalc = new APISendWrapper(true);
        private readonly APISendWrapper _SendStopBuff = new APISendWrapper(true);

        // Misc
        private List<MsgToControlArgs> _DisplayedTableCommands;

        // Private properties and members
        private readonly ToolDisabledNotice _DisabledNotice = new ToolDisabledNotice()
        {
            DisabledText = Local.Format(Local.ControllerFeatureNotSupported2, BuffStr),
        };

        /// <summary>
        /// Shared view model for member, prime and status data. It is the DataContext of both this
        /// control and _SplineBufferV.
        /// </summary>
        public SplineStatus SplineStatusM { get; } = new SplineStatus();
        #endregion

        /// <summary>
        /// Each bulk sender runs one step: motor-on and mode before Begin, post-calculation
        /// queries, reading the whole table for saving, writing a loaded file, per-member commands,
        /// and algorithm-state queries. The handlers get replies in query order and treat a
        /// non-empty state as failure.
        /// </summary>
        private readonly BulkSender _PreBeginSender = new BulkSender(true);
        private readonly APISendWrapper _SendBeginBuff = new APISendWrapper(true);
        private readonly BulkSender _PostCalcQuery = new BulkSender(true);
        private readonly BulkSender _ReadTable = new BulkSender(true);
        private readonly BulkSender _WriteLoadData = new BulkSender(true);
        private readonly BulkSender _SendAllMembers = new BulkSender(true);
        private readonly BulkSender _GetSpcAlgoStat = new BulkSender(true);
        /// <summary>
        /// Save path, kept from SaveToFile until DoneReadingTable writes the file.
        /// </summary>
        private string _FileName;
        /// <summary>
        /// Highest table index. Connect replaces it with BuffTime's array size, and it then serves
        /// as the page limit and as the row count for file load and save.
        /// </summary>
        private int _MaxTableIdx = 16;

        #endregion

        /// <summary>
        /// Forwarded from the axis status labels' own axis-change requests.
        /// </summary>
        public Action<string> RequestAxisChange { get; set; }

        #region Constructor
        
        /// <summary>
        /// Wires all event chains once; nothing talks to the controller until Connect.
        /// HideAndDisableControls at the end leaves the screen disabled until a chain ends and
        /// re-enables it.
        /// </summary>
        public Motion_SplineBuffer()
        {
            InitializeComponent();

            TAB_AllTabs.AddButton(BuffStr, Local.Tab_SplineBuffer);
            TAB_AllTabs.AddButton("Easy Data Recording", Local.Tab_EasyDataRecording);

            TAB_AllTabs.ButtonClickedEvent += AllTabsOnButtonClickedEvent;

            TBLOCK_TableErr.Visibility = Visibility.Collapsed;

            CTRL_AxisStatuses.NoStatusesLabelVisibility = Visibility.Visible;
            foreach (var l in CTRL_AxisStatuses.LabelsList)
                l.RequestAxisChange += axis => RequestAxisChange?.Invoke(axis);

            // Both views bind to the same SplineStatusM, so member and prime changes show in both.
            _SplineBufferV.DataContext = SplineStatusM;
            DataContext = SplineStatusM;

            // Each status refresh ends in OnMemberAxisChanged, which rebuilds the axis statuses
            // and starts RefreshAll.
            SplineStatusM.OnRefreshEnded += OnMemberAxisChanged;
            // Grid edits mark the table dirty and re-check time ordering at once.
            DataTable.DataChangedEvent += () => 
            {
                _TableChanged = true;
                ValidateDisaplyedTable();
            };

            // From the DataControlsSync
            _DSC = new GeneralComms.DataControlsSync(BuffStr, () => { _DataChanged = true; });
            // When the general upload ends, the table upload starts; when the general download
            // ends, the table download starts. Sync errors only re-enable the screen.
            _DSC.UploadEndedEvent += OnUploadEnded;
            _DSC.DownloadEndedEvent += OnDownloadEnded;
            _DSC.ErrorEvent += (s, e) => EnableControls(true);

            // Table
            _TableUpload.OnDone += OnTableUploadEnded;
            _TableDownload.OnDone += OnTableDownloadEnded;

            // After a calculation request, SentBuffCalc either continues toward Begin or queries
            // the calculation results.
            _SendBuffCalc.ServiceEndedEvent += SentBuffCalc;
            _SendBuffCalc.ErrorEvent += (s, e) => EnableControls(true);

            _SendBeginBuff.ServiceEndedEvent += (s, e) => { EnableControls(true); };
            // If Begin fails after a recording was auto-started, the recording is stopped so it
            // does not run without motion.
            _SendBeginBuff.ErrorEvent += (s, e) =>
            {
                EnableControls(true); 
                if (_EasyDataRec.IsAutoStartRec) 
                    _GraphicViewerControl.StopExtAutoRecording(); 
            };

            // Completion handlers for the Begin pre-step, the post-calculation query, the member
            // commands and the algorithm-state query.
            _PreBeginSender.OnDone += SentPreBegin;
            _PostCalcQuery.OnDone += GotPostCalcQuery;
            _SendAllMembers.OnDone += (s, e) => EnableControls(true);
            _GetSpcAlgoStat.OnDone += GotSpcAlgoStat;

            //// Read Table and Upload Progress
            _ReadTable.OnProgress += OnLoadSaveProgress;
            _ReadTable.OnDone += DoneReadingTable;

            // Write Table and Download Progress
            _WriteLoadData.OnProgress += OnLoadSaveProgress;
            _WriteLoadData.OnDone += DoneWritingLoadedData;

            // Buttons UI events
            BTN_RefreshAll.Click += (s, e) => { RefreshAll(); };
            // Apply All only writes. The view's calc button also requests calculation, and Begin
            // Buffer additionally starts the motion.
            BTN_ApplyAll.Click += (s, e) => { ApplyAll(false, false); };
            _SplineBufferV.ApplyAndCalc.Click += (s, e) => { ApplyAll(true, false); };
            BTN_BeginBuffer.Click += (s, e) => { BeginBuffer(); };
            BTN_StopBuffer.Click += (s, e) => { _SendStopBuff.SendMessage(_Axis, StopBuff); };

            BTN_RefreshTable.Click += (s, e) => RefreshDisplayedTable();
            // Previous steps back one page, clamped at 1, and is skipped when already at row 1;
            // for example, start 17 goes to 1.
            BTN_Previous.Click += (s, e) => OnNextPrev(TableStartIdx == 1, Math.Max(1, TableStartIdx - NumOfTableItems));
            // Next is skipped when the page already ends at _MaxTableIdx. With 40 entries, start
            // 17 goes to 33, and start 33 stays put since its page ends at 40.
            BTN_Next.Click += (s, e) => OnNextPrev(TableEndIdx == _MaxTableIdx, Math.Min(_MaxTableIdx, TableStartIdx + NumOfTableItems));

            BTN_LoadToCtrlr.Click += LoadFromFile;
            BTN_SaveToFile.Click += SaveToFile;

            // Each sends one command to every member axis, prefixed with that axis letter, through
            // _SendAllMembers.
            _SplineBufferV.MotorOn.Click += (s, e) => { ApplyCommandForAllMemberAxes("MotorOn=1"); };
            _SplineBufferV.MotorOff.Click += (s, e) => { ApplyCommandForAllMemberAxes("MotorOn=0"); };
            _SplineBufferV.ZeroPosition.Click += (s, e) => { ApplyCommandForAllMemberAxes("SetPosition,0"); };
            _SplineBufferV.Stop.Click += (s, e) => { ApplyCommandForAllMemberAxes("Stop"); };
            _SplineBufferV.Abort.Click += (s, e) => { ApplyCommandForAllMemberAxes("Abort"); };

            // The spline type choice is passed on by index so the edge-type controls follow it.
            _SplineBufferV.BuffSplineMod.SelectionChanged += (s, e) => { _TypesView.SetSplineType(_SplineBufferV.BuffSplineMod.SelectedIndex); };

            // Resets the stored start row to 1 for each new screen, so Connect begins at the first
            // page.
            SettingsHandler.Instance.SetSettingsData(TableStartIdxStr, "1");
            _EasyDataRec.ReadFromSettings();

            HideAndDisableControls();
        }

        #endregion

        #region IMainTool Related Methods

        /// <summary>
        /// Checks support by BuffTime's array size, then sets scaling, page limits and one
        /// SplineAxis per motor axis. It then starts SplineStatusM, whose refresh end triggers
        /// OnMemberAxisChanged and the first RefreshAll.
        /// </summary>
        public void Connect(string axis)
        {
            var msgdata = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(BuffTime);
            _Supported = msgdata != null && msgdata.MaxArrayIndex > 2;
            if (!_Supported)
            {
                // When unsupported, only the notice is shown and no axes are created, so the other
                // methods must test _Supported.
                CC_1.Content = _DisabledNotice;
                return;
            }
            // Runs the layout choice now that _Supported is known, since CC_1Content depends on
            // it.
            OnSizeChanged(null, null);

            _Axis = axis;

            // Samples per millisecond, shown with three decimals; at a loop rate of 16000
            // samples/s the factor is 16.
            var scaling = CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate / 1000d;
            _TimeFactor = new MsgToControlArgs.ScalingFactor(scaling, "F03");

            _MaxTableIdx = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(BuffTime).MaxArrayIndex;
            // The start row comes from settings and is never below 1.
            SITB_TblStartIdx.Value = Math.Max(1, SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(TableStartIdxStr, 1));

            CTRL_AxisStatuses.LabelsVisibility = Visibility.Visible;
            CTRL_AxisStatuses.StatusesVisibility = Visibility.Visible;

            foreach (var label in CTRL_AxisStatuses.LabelsList)
                label.AxisStr = AxisHelper.AxisPostfix;

            _TypesView.Connect();

            var splineAxes = new List<SplineAxis>();
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumOfMotorAxes; i++)
                splineAxes.Add(new SplineAxis(i, OnMemberAxisChanged));

            SplineStatusM.SplineAxes = splineAxes;
            SplineStatusM.Start(axis);
        }

        /// <summary>
        /// Stops status polling, disconnects axis statuses and saves the recording settings before
        /// disabling the screen.
        /// </summary>
        public void Disconnect()
        {
            SplineStatusM.Stop();
            _TypesView.Disconnect();
            foreach (var status in CTRL_AxisStatuses.StatusesList)
                status.Disconnect();
            _EasyDataRec.SaveToSettings();
            HideAndDisableControls();
        }

        public bool IsCanExitPage()
        {
            // Unsaved general, table or type changes require confirmation before leaving.
            if (!IsDataChanged()) return true;
            return ModalDialogHandler.Instance.Show(BuffStr, CommonStrings.LooseChanges, EDialogTheme.White, Local.Yes, Local.No);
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

        /// <summary>
        /// Moves the active highlight from the old axis label to the new one. AxisIdx is read
        /// before and after _Axis changes, so the order of these lines matters.
        /// </summary>
        public void AxisChanged(string axis)
        {
            if (!_Supported) return;
            CTRL_AxisStatuses.LabelsList[AxisIdx].SetIsActive(false, false);
            _Axis = axis;
            CTRL_AxisStatuses.LabelsList[AxisIdx].SetIsActive(true, false);

            SplineStatusM.ChangeAxis(axis);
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

        /// <summary>
        /// While another view borrows the graphic control, a placeholder takes its place here.
        /// </summary>
        public void ForfeitGraphicControl(bool doForfeit)
        {
            if (doForfeit)
                CC_DataRec.Content = _FloatingDataRecUsed;
            else
                CC_DataRec.Content = _GraphicViewerControl;
        }

        /// <summary>
        /// The public apply runs only when supported and when the active axis is a member; it never
        /// calculates or begins.
        /// </summary>
        public void ApplyAll()
        {
            if (_Supported && ValidateActiveIsMember()) ApplyAll(false, false);
        }

        /// <summary>
        /// Rebuilds the grid for the current page and member axes, then reads the general settings;
        /// OnUploadEnded continues with the table.
        /// </summary>
        public void RefreshAll()
        {
            if (!_Supported) return;

            EnableControls(false);
            CreateDisplayedTable();
            InitCommands(true);
            _DSC.StartUploading(_Axis);
        }

        #endregion

        #region Local Methods

        #region DataChanged Getset

        /// <summary>
        /// Dirty if general settings, the table or the spline types changed. Setting it touches
        /// only the general and types flags; only a successful table transfer clears _TableChanged.
        /// </summary>
        private bool DataChanged
        {
            get => _DataChanged || _TableChanged || _TypesView.DataChanged;
            set
            {
                _DataChanged = value;
                _TypesView.DataChanged = value;
            }
        }

        #endregion

        /// <summary>
        /// The notice appears only while connected; when disconnected, the spline view is shown.
        /// </summary>
        private object CC_1Content => !_Supported && CommAPIWrapper.Instance.IsConnected ? _DisabledNotice : _SplineBufferV;

        /// <summary>
        /// Letters of member axes in SplineAxes order. This order fixes the table columns and the
        /// reply indexing in several callbacks.
        /// </summary>
        private List<char> MemberAxes => SplineStatusM.SplineAxes.Where(d => d.IsMember).Select(d => d.Axis).ToList();

        /// <summary>
        /// Active axis index, 0 before any axis is set.
        /// </summary>
        private int AxisIdx => _Axis == null ? 0 : _Axis.ToAxisIdx();
        private int TableStartIdx => SITB_TblStartIdx.Value;
        /// <summary>
        /// Last row on the page: start 1 gives 16, and start 33 with 40 entries gives 40.
        /// </summary>
        private int TableEndIdx => Math.Min(_MaxTableIdx, TableStartIdx + NumOfTableItems - 1);

        #region Upload and Download

        /// <summary>
        /// Starts the write chain. The two flags decide how far OnTableDownloadEnded and
        /// SentBuffCalc go after the settings and table are written.
        /// </summary>
        private void ApplyAll(bool sendBuffClac, bool sendBuffBegin)
        {
            _SendCalc = sendBuffClac;
            _SendBegin = sendBuffBegin;
            EnableControls(false);
            InitCommands(false);
            _DSC.StartDownloading(_Axis, false);
        }

        /// <summary>
        /// Captures the table commands for the current grid into _DisplayedTableCommands. It then
        /// gives _DSC the spline-type commands plus spline mode and cycles; for the mode combo,
        /// index 0 stands for unknown replies and 3 is the default.
        /// </summary>
        private void InitCommands(bool isRefresh)
        {
            _DisplayedTableCommands = GetDisplayedTableCommands();
            var commands = _TypesView.GetCommands(isRefresh);
            commands.Add(new MsgToControlArgs(BuffSplineMod, _SplineBufferV.BuffSplineMod)
            {
                ComboBoxUnknownIndex = 0,
                ComboBoxDefaultIndex = 3,
            });

            commands.Add(new MsgToControlArgs(BuffCycles, _SplineBufferV.BuffCycles));
            _DSC.InitCommands(commands);
        }

        /// <summary>
        /// Checks the easy recording setup first. An empty message means valid and runs apply with
        /// calculation and Begin; otherwise only the error is shown.
        /// </summary>
        private void BeginBuffer()
        {
            var recDataError = _EasyDataRec.IsDefinedDataRecValid(6);
            if (string.IsNullOrEmpty(recDataError))
            {
                ApplyAll(true, true);
                return;
            }

            ModalDialogHandler.Instance.Force(BuffStr, "Easy Data Recording: " + recDataError, EDialogTheme.White);
        }

        /// <summary>
        /// Clears the general dirty flags and starts uploading the table commands captured by
        /// InitCommands.
        /// </summary>
        private void OnUploadEnded(object sender, SimpleEvent_EventArgs e)
        {
            DataChanged = false;
            StartUploadingTable(_DisplayedTableCommands);
        }

        /// <summary>
        /// Validation stays suspended until OnTableUploadEnded, so rows filled by the upload raise
        /// no errors.
        /// </summary>
        private void StartUploadingTable(List<MsgToControlArgs> commands)
        {
            _IgnoreTableChange = true;
            _TableUpload.StartUploading(commands, _Axis);
        }

        /// <summary>
        /// Validates once on the UI thread after the upload and keeps _TableChanged set if the
        /// upload failed. It then chains into RefreshAlgs, whose reply re-enables controls.
        /// </summary>
        private void OnTableUploadEnded(string err)
        {
            _IgnoreTableChange = false;
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)ValidateDisaplyedTable);

            if (string.IsNullOrEmpty(err))
                _TableChanged = false;

            RefreshAlgs();
        }

        /// <summary>
        /// Queries four states per member axis in a fixed order: Jerk, PosFiltOn[1], PosFiltDef[1],
        /// ShapingOn. GotSpcAlgoStat relies on this order and count.
        /// </summary>
        private void RefreshAlgs()
        {
            var mqueries = new List<string>();
            foreach (var an in MemberAxes)
            {
                mqueries.Add($"{an}{"Jerk"}");
                mqueries.Add($"{an}{"PosFiltOn"}[1]");
                mqueries.Add($"{an}{"PosFiltDef"}[1]");
                mqueries.Add($"{an}{"ShapingOn"}");
            }

            _GetSpcAlgoStat.Send(mqueries);
        }

        /// <summary>
        /// Reads replies four at a time; any reply other than "0" lists that feature in the axis
        /// tooltip. The position filter is listed only when both of its replies are non-zero; for
        /// example, replies 0, 1, 0, 2 list only Input Shaping.
        /// </summary>
        private void GotSpcAlgoStat(List<SyvaZoEventArgs> results, string state)
        {
            EnableControls(true);
            // Failed or empty replies leave the previous tooltips in place.
            if (!string.IsNullOrEmpty(state) || results.Count == 0) 
                return;

            int i = 0;
            foreach (var axis in MemberAxes)
            {
                var badlist = "";

                if (results[i  ].MsgReceived != "0") badlist += "\nJerk";
                if (results[i+1].MsgReceived != "0" && 
                    results[i+2].MsgReceived != "0") badlist += "\nPosition Filter";
                if (results[i+3].MsgReceived != "0") badlist += "\nInput Shaping";

                i += 4;
                SplineStatusM.SplineAxes.Find(d => d.Axis == axis)
                    .BadCmdTT = string.IsNullOrEmpty(badlist) ? null : "Disable the following:" + badlist;
            }

            // True if any member axis reports IsBadCmd after its tooltip was set.
            SplineStatusM.AnyAxisBadCmd = SplineStatusM.SplineAxes.Any(d => d.IsMember && d.IsBadCmd);
        }

        /// <summary>
        /// After the general settings are written, writes the table commands captured by
        /// InitCommands.
        /// </summary>
        private void OnDownloadEnded(object sender, SimpleEvent_EventArgs e)
        {
            DataChanged = false;
            _TableDownload.StartDownloading(_DisplayedTableCommands, _Axis, false);
        }

        /// <summary>
        /// Algorithm states are re-read whatever the outcome. On success the table is clean and, if
        /// requested, a calculation is sent with a bit mask of member indices: indices 0 and 2 give
        /// 1 | 4 = 5, sent as BuffCalc[5] on the active axis.
        /// </summary>
        private void OnTableDownloadEnded(string err)
        {
            RefreshAlgs();

            if (!string.IsNullOrEmpty(err))
            {
                EnableControls(true);
                return;
            }

            _TableChanged = false;
            if (_SendCalc)
            {
                var axes = 0;
                foreach (var axis in MemberAxes)
                    axes |= 1 << axis.ToAxisIdx();

                _SendBuffCalc.SendMessage(_Axis, $"{BuffCalc}[{axes}]");
                return;
            }

            EnableControls(true);
        }

        /// <summary>
        /// With Begin requested, member motors are switched on and set to the MotionMode value
        /// before Begin. Otherwise, member speed and acceleration status and the active axis cycle
        /// length are queried after a pause.
        /// </summary>
        private void SentBuffCalc(object sender, SyvaZoEventArgs e)
        {
            if (_SendBegin)
            {
                var motors = MemberAxes;
                var comms = motors.Select(d => $"{d}MotorOn=1").ToList();
                comms.AddRange(motors.Select(d => $"{d}{"MotionMode"}=18"));
                _PreBeginSender.Send(comms);
                return;
            }

            // Runs as a task, so the 100 ms pause does not block the caller.
            Task.Run(() =>
            {
                Thread.Sleep(100);

                var mqueries = new List<string>();
                foreach (char axis in MemberAxes)
                {
                    mqueries.Add($"{axis}BuffStatus[2]");
                    mqueries.Add($"{axis}BuffStatus[3]");
                }

                // The cycle length comes from the active axis and is the last reply, after two
                // replies per member.
                mqueries.Add(_Axis + "BuffStatus[6]");
                _PostCalcQuery.Send(mqueries);
            });
        }

        /// <summary>
        /// Builds a summary from replies in query order: replies 2k and 2k+1 are member k's speed
        /// and acceleration, and the last reply is the cycle length in samples. For example, 8000
        /// samples at 16000 samples/s show as 500.00 msec.
        /// </summary>
        private void GotPostCalcQuery(List<SyvaZoEventArgs> results, string state)
        {
            EnableControls(true);
            if (!string.IsNullOrEmpty(state)) return;

            var sb = new StringBuilder("Spline Calculation complete:\n");
            sb.Append("\nPrimary axis:\t\t").Append(SplineStatusM.PrimeAxis);
            sb.Append("\nMember axes:\t\t").Append(MemberAxes.Aggregate("", (c, n) => c + $"{n},").TrimEnd(','));

            int j = 0;
            foreach (var axis in MemberAxes)
            {
                sb.Append("\nAxis ")
                    .Append(axis).Append(" Max. speed:\t")
                    .Append(NumbersHelper.ToDisplayIntStr(int.Parse(results[j++].MsgReceived)))
                    .Append(" [")
                    .Append("counts/sec")
                    .Append("]");

                sb.Append("\nAxis ")
                    .Append(axis).Append(" Max. accel./decel.:\t")
                    .Append(NumbersHelper.ToDisplayIntStr(int.Parse(results[j++].MsgReceived)))
                    .Append(" [")
                    .Append("counts/sec").Append("²")
                    .Append("]");
            }

            var lenSample = int.Parse(results[j].MsgReceived);
            sb.Append("\n\nCycle length:\t\t").Append(NumbersHelper.ToDisplayIntStr(lenSample)).Append(" [samples]");
            sb.Append("\nCycle length:\t\t").Append(((double)lenSample/CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate*1000).ToString("F2")).Append(" [msec]");
            ModalDialogHandler.Instance.Force(BuffStr, sb.ToString(), EDialogTheme.GrayB);
        }

        /// <summary>
        /// Runs once motors and mode are set. It optionally hands the recording setup to the
        /// graphic control, then either sends Begin directly or lets the recording start trigger
        /// it.
        /// </summary>
        private void SentPreBegin(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                EnableControls(true);
                return;
            }

            if (_EasyDataRec.IsAutoSetupRec)
            {
                RecDataSetup data = null;
                // The recording setup is read on the UI thread because it comes from the recording
                // view.
                Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => {
                    data = _EasyDataRec.GetRecordingDataContainer(_Axis);
                }));
                _GraphicViewerControl.SetRecordingData(data);
            }

            if (_EasyDataRec.IsAutoStartRec)
            {
                // Begin waits FivePercentOfRecTimeMs after the recording reports it has started,
                // so the recording covers a short stretch before motion.
                _GraphicViewerControl.RecStartReplyReceived += () =>
                {
                    Thread.Sleep(_EasyDataRec.FivePercentOfRecTimeMs);
                    _SendBeginBuff.SendMessage(_Axis, "Begin");
                };
                // Both handlers are cleared when recording ends so the next Begin does not add a
                // second copy. On success, the Begin reply re-enables controls.
                _GraphicViewerControl.RecProcessFinished += isSuccess =>
                {
                    _GraphicViewerControl.RecStartReplyReceived = null;
                    _GraphicViewerControl.RecProcessFinished = null;
                    if (!isSuccess) EnableControls(true);
                };
                _GraphicViewerControl.StartRecordingWithSequentialUpload();

                return;
            }

            _SendBeginBuff.SendMessage(_Axis, "Begin");
        }
        #endregion

        #region OnMemberAxisChanged

        /// <summary>
        /// Central resync after member changes, status refresh ends or a file load. It updates the
        /// spline types, shows and connects statuses only for members, and stores the member flags
        /// per active axis.
        /// </summary>
        private void OnMemberAxisChanged()
        {
            var members = MemberAxes;
            _TypesView.SetMemberAxes(members);
            _TypesView.SetSplineType(_SplineBufferV.BuffSplineMod.SelectedIndex);

            var memberAxesNum = members.Select(a => a.ToAxisIdx()).ToList();
            for (int i = 0; i < CTRL_AxisStatuses.StatusesList.Count; i++)
            {
                if (memberAxesNum.Contains(i))
                {
                    CTRL_AxisStatuses.LabelsList[i].Visibility = Visibility.Visible;
                    CTRL_AxisStatuses.StatusesList[i].Connect();

                    if (i == AxisIdx)
                        CTRL_AxisStatuses.LabelsList[AxisIdx].SetIsActive(true, false);
                }
                else
                {
                    CTRL_AxisStatuses.LabelsList[i].Visibility = Visibility.Collapsed;
                    CTRL_AxisStatuses.StatusesList[i].Disconnect();
                }
            }

            CTRL_AxisStatuses.NoStatusesLabelVisibility = members.Count > 0 ? Visibility.Collapsed : Visibility.Visible;

            // Stored as one flag per SplineAxis, such as "True,False,True", under a key per active
            // axis.
            var configstr = SplineStatusM.SplineAxes.Aggregate("", (c, n) => c + $"{n.IsMember},").TrimEnd(',');
            SettingsHandler.Instance.SetSettingsData("SplineBuffMemberAxes_" + _Axis, configstr);
            _EasyDataRec.SetMemberAxes(SplineStatusM.SplineAxes.Select(d => d.IsMember).ToList());

            // This call re-reads settings and table after any member change.
            RefreshAll();
        }
        #endregion

        /// <summary>
        /// Does nothing without members; otherwise the bulk reply re-enables controls.
        /// </summary>
        private void ApplyCommandForAllMemberAxes(string command)
        {
            var axes = MemberAxes;

            if (axes.Count == 0) return;

            EnableControls(false);
            var commands = axes.Select(axis => $"{axis}{command}").ToList();
            _SendAllMembers.Send(commands);
        }

        private bool ValidateActiveIsMember()
        {
            // SplineAxes can be indexed by axis number because Connect creates one per motor axis
            // in order.
            if (SplineStatusM.SplineAxes[AxisIdx].IsMember)
                return true;

            ModalDialogHandler.Instance.Show(BuffStr, Local.Format(Local.Spline_ActiveAxisNotMember, _Axis));
            return false;
        }

        #region Displayed Table

        /// <summary>
        /// isSkip is true at the first or last page. Unsaved edits on the page need confirmation
        /// before moving.
        /// </summary>
        private void OnNextPrev(bool isSkip, int newIndex)
        {
            if (isSkip) return;
            if (_TableChanged && !ModalDialogHandler.Instance.Show(BuffStr, Local.Spline_TableChangesLost, EDialogTheme.White, Local.Yes, Local.Cancel))
                return;

            SITB_TblStartIdx.Value = newIndex;
            RefreshDisplayedTable();
        }

        /// <summary>
        /// An invalid or out-of-range start shows a dialog and falls back to row 1. The grid is
        /// then rebuilt and only the table page is uploaded, without general settings.
        /// </summary>
        private void RefreshDisplayedTable()
        {
            if (!SITB_TblStartIdx.IsValid || TableStartIdx <= 0 || TableStartIdx > _MaxTableIdx)
            {
                ModalDialogHandler.Instance.Show(BuffStr, Local.Format(Local.Spline_InvalidTableIndex, TableStartIdx, _MaxTableIdx));
                SITB_TblStartIdx.Value = 1;
            }

            EnableControls(false);
            CreateDisplayedTable();
            var commands = GetDisplayedTableCommands();
            StartUploadingTable(commands);
        }

        /// <summary>
        /// Saves the start row, then builds one row per index with a time column and one BuffPos
        /// column per member. Offset makes the grid's row numbers absolute, for example 16 for
        /// start row 17.
        /// </summary>
        private void CreateDisplayedTable()
        {
            SettingsHandler.Instance.SetSettingsData(TableStartIdxStr, TableStartIdx.ToString());

            var data = new GridTable.RowsData();
            for (int i = TableStartIdx; i <= TableEndIdx; i++)
                data.Headers.Add($"[{i}]");
            var columns = new List<GridTable.ColumnData>
            {
                new GridTable.ColumnData { Header = Local.TimeHeader, Width = 80, Tooltip = $"{BuffTime};" }
            };
            foreach (var axis in MemberAxes)
                columns.Add(new GridTable.ColumnData { Header = $"{axis}{BuffPos}", Width = 80, IsAllowNegative = true, Tooltip = $"{axis}{BuffPos};" });

            DataTable.Offset = TableStartIdx - 1;
            DataTable.CreateTable(columns, data, true);
            _TypesView.AddControlsToGrid(DataTable.TableGrid);
        }

        /// <summary>
        /// Returns nothing when the grid has no data. With start 17, grid row 0 maps to
        /// BuffTime[17] on the active axis, scaled by _TimeFactor, and to BuffPos[17] on each
        /// member axis; member i uses column i + 1.
        /// </summary>
        private List<MsgToControlArgs> GetDisplayedTableCommands()
        {
            var commands = new List<MsgToControlArgs>();
            if (DataTable.TableData.Count == 0 || DataTable.TableData[0].Count == 0) return commands;

            var axes = MemberAxes;
            for (int idxAbs = TableStartIdx, idxRel = 0; idxAbs <= TableEndIdx; idxAbs++, idxRel++)
            {
                commands.Add(new MsgToControlArgs($"{BuffTime}[{idxAbs}]", DataTable.TableData[0][idxRel], _Axis) { Factor = _TimeFactor });
                for (int i = 0; i < axes.Count; i++)
                {
                    var axis = axes[i].ToString();
                    commands.Add(new MsgToControlArgs($"{BuffPos}[{idxAbs}]", DataTable.TableData[i + 1][idxRel], axis));
                }
            }

            return commands;
        }

        /// <summary>
        /// Shows the first rule that is broken, or hides the error. The first-entry rule applies
        /// only on the first page.
        /// </summary>
        private void ValidateDisaplyedTable()
        {
            if (_IgnoreTableChange || DataTable.TableData.Count == 0) return;

            var timeCol = DataTable.TableData[0];
            if (timeCol.Count == 0) return;

            try
            {
                if (!DataTable.IsDataValid)
                    throw new Exception(Local.InvalidEmptyEntry);

                // The first table item must not be 0
                if (DataTable.Offset == 0 && timeCol[0].GetDoubleValue() == 0)
                    throw new Exception(Local.FirstTimeEntryMustNotBeZero);

                // Each entry must be higher than the previous one...
                for (int i = 0; i < timeCol.Count - 1; i++)
                {
                    var val2 = timeCol[i + 1].GetDoubleValue();
                    // ... unless it's 0.
                    if (val2 != 0 && val2 <= timeCol[i].GetDoubleValue())
                        throw new Exception(Local.Format(Local.TimeValuesMustBeAscending, DataTable.Offset + i + 1, DataTable.Offset + i + 2));
                }

                TBLOCK_TableErr.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                TBLOCK_TableErr.Text = Local.Format(Local.SplineTableError, ex.Message);
                TBLOCK_TableErr.Visibility = Visibility.Visible;
            }
        }

        #endregion

        /// <summary>
        /// Remembers the tab for the compact layout. The spline tab uses CC_1Content, so the notice
        /// still shows when unsupported.
        /// </summary>
        private void AllTabsOnButtonClickedEvent(object sender, SimpleEvent_EventArgs args)
        {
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

        /// <summary>
        /// Above 940 pixels both panels show at once and the tab bar is hidden. Below that, one tab
        /// bar switches CC_1, and the last chosen tab is clicked again to restore it.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (double.IsNaN(ActualHeight)) return;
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
                TAB_AllTabs.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(Buff_LastTab, BuffStr));
            }
        }

        /// <summary>
        /// Hides every axis label and status; OnMemberAxisChanged later shows only the members.
        /// </summary>
        private void HideAndDisableControls()
        {
            EnableControls(false);

            CTRL_AxisStatuses.LabelsVisibility = Visibility.Hidden;
            CTRL_AxisStatuses.StatusesVisibility = Visibility.Hidden;

            for (int i = 0; i < CTRL_AxisStatuses.StatusesList.Count; i++)
            {
                CTRL_AxisStatuses.LabelsList[i].Visibility = Visibility.Collapsed;
                CTRL_AxisStatuses.StatusesList[i].Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Goes through the dispatcher, so it can be called from any thread; it enables or disables
        /// the whole control.
        /// </summary>
        private void EnableControls(bool isEnable)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { IsEnabled = isEnable; }));
        }

        /// <summary>
        /// Validates the whole file before touching the controller. Checks: prime axis among
        /// members and equal to the active axis, full-length time and position lists, axis indices
        /// in range, spline degree 1 to 3, at least 1 cycle, edge types 0 to 2, and one type and
        /// two slopes per member.
        /// </summary>
        private void LoadFromFile(object sender, RoutedEventArgs e)
        {
            if (_TableChanged && !ModalDialogHandler.Instance.Show(BuffStr, Local.TableModifiedWarning, EDialogTheme.White, Local.Yes, Local.Cancel))
                return;

            _FileName = BrowseDlgHelper.GetFileOpen("Excel file|*.xlsx", "SplineBuffer_LoadDirectory");
            if (string.IsNullOrEmpty(_FileName))
                return;

            EnableControls(false);
            try
            {
                var data = new OpenXmlHandlerSpline(_FileName);

                if(!data.MAxesToBuffPos.ContainsKey(data.PrimeAxis))
                    throw new Exception(Local.Format(Local.MembersListMissingPrimeAxis, data.PrimeAxis));

                if (_Axis.ToAxisChar() != data.PrimeAxis)
                    throw new Exception(Local.Format(Local.SplinePrimeAxisMismatch, new object[] { data.PrimeAxis, _Axis }));

                if (data.BuffTime.Count != _MaxTableIdx)
                    throw new Exception(Local.Format(Local.BuffTimeLengthMismatch, new object[] { data.BuffTime.Count, _MaxTableIdx }));
                foreach (var kvp in data.MAxesToBuffPos)
                {
                    if (kvp.Value.Count != _MaxTableIdx)
                        throw new Exception(Local.Format(Local.BuffPosLengthMismatch, new object[] { kvp.Key, kvp.Value.Count, _MaxTableIdx }));
                }
                foreach (var kvp in data.MAxesToBuffPos)
                {
                    int axisnum = kvp.Key.ToAxisIdx();
                    if (axisnum < 0 || axisnum >= CommAPIWrapper.IdentityContainer.NumOfMotorAxes)
                        throw new Exception(Local.Format(Local.UnsupportedMemberAxis, kvp.Key));
                }

                if (data.SplineDegree < 1 || data.SplineDegree > 3)
                    throw new Exception(Local.Format(Local.InvalidSplineDegree, data.SplineDegree));
                if (data.NumOfCycles < 1)
                    throw new Exception(Local.Format(Local.InvalidNumberOfCycles, data.NumOfCycles));

                if (data.SplineTypes.Any(d => (int)d < 0 || (int)d > 2))
                    throw new Exception(Local.InvalidSplineType);
                if (data.SplineTypes.Count != data.MAxes.Count || data.SplineTypes.Count != data.LeftSlopes.Count || data.SplineTypes.Count != data.RightSlopes.Count)
                   throw new Exception(Local.SplineTypeSlopeMismatch);

                // Member and prime flags are set from the file before the writes are sent.
                foreach (var sa in SplineStatusM.SplineAxes)
                {
                    sa.SetIsMember(data.MAxesToBuffPos.ContainsKey(sa.Axis));
                    sa.IsPrime = sa.Axis == data.PrimeAxis;
                }

                var commands = new List<string>
                {
                    $"{data.PrimeAxis}{BuffSplineMod}={data.SplineDegree}",
                    $"{data.PrimeAxis}{BuffCycles}={data.NumOfCycles}"
                };
                // Times in milliseconds become samples: 5 ms at 16000 samples/s is 80.
                for (int i = 0; i < data.BuffTime.Count; i++)
                    commands.Add($"{data.PrimeAxis}{BuffTime}[{i + 1}]={(int)Math.Round(data.BuffTime[i] * CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate / 1000d)}");
                foreach (var kvp in data.MAxesToBuffPos)
                for (int i = 0; i < kvp.Value.Count; i++)
                    commands.Add($"{kvp.Key}{BuffPos}[{i + 1}]={kvp.Value[i]}");
                for (int i = 0; i < data.MAxes.Count; i++)
                {
                    commands.Add($"{data.MAxes[i]}{"BuffEdgeMode"}={data.SplineTypes[i]}");
                    // Slopes are sent multiplied by 1000 and rounded, so 1.5 becomes 1500.
                    commands.Add($"{data.MAxes[i]}{"BuffSlopes"}[1]={(int)Math.Round((double)data.LeftSlopes[i] * 1000)}");
                    commands.Add($"{data.MAxes[i]}{"BuffSlopes"}[2]={(int)Math.Round((double)data.RightSlopes[i] * 1000)}");
                }

                _WriteLoadData.Send(commands);
            }
            catch (Exception ex)
            {
                EnableControls(true);
                ModalDialogHandler.Instance.Show(BuffStr, Local.Format(Local.SplineFailedLoading, ex.Message));
            }
        }

        /// <summary>
        /// On success, OnMemberAxisChanged runs on the UI thread, storing the new member flags and
        /// reading everything back into the screen.
        /// </summary>
        private void DoneWritingLoadedData(List<SyvaZoEventArgs> results, string state)
        {
            if(!string.IsNullOrEmpty(state))
            {
                EnableControls(true);
                return;
            }

            Dispatcher.Invoke(OnMemberAxisChanged);
        }

        /// <summary>
        /// Requires the active axis to be a member and at least one member. It then reads the full
        /// table: first every BuffTime entry on the active axis, then every BuffPos entry per
        /// member in MemberAxes order.
        /// </summary>
        private void SaveToFile(object sender, RoutedEventArgs e)
        {
            if (!ValidateActiveIsMember())
                return;

            if (MemberAxes.Count == 0)
            {
                ModalDialogHandler.Instance.Show(BuffStr, Local.Spline_NoMemberAxes);
                return;
            }
            if (_TableChanged && !ModalDialogHandler.Instance.Show(BuffStr, Local.Spline_TableModifiedWarning, EDialogTheme.White, Local.Yes, Local.Cancel))
                return;

            _FileName = BrowseDlgHelper.GetFileSave("Excel file|*.xlsx", "SplineBuffer_SaveDirectory");
            if (string.IsNullOrEmpty(_FileName))
                return;
            EnableControls(false);

            var commands = new List<string>();
            for (int i = 1; i <= _MaxTableIdx; i++)
                commands.Add($"{_Axis}{BuffTime}[{i}]");
            foreach (var axis in MemberAxes)
                for (int i = 1; i <= _MaxTableIdx; i++)
                    commands.Add($"{axis}{BuffPos}[{i}]");

            _ReadTable.Send(commands);
        }

        /// <summary>
        /// Reply indexing follows SaveToFile's order: with 16 entries, times are replies 0 to 15
        /// and member k's positions start at 16 × (k + 1). Samples become milliseconds, so 80 at
        /// 16000 samples/s is 5.
        /// </summary>
        private void DoneReadingTable(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                EnableControls(true);
                return;
            }

            try
            {
                var data = new OpenXmlHandlerSpline();
                // View values are read on the UI thread. Any exception shows a dialog, and
                // controls are re-enabled in both cases.
                Dispatcher.Invoke(() =>
                {
                    data.SplineDegree = _SplineBufferV.BuffSplineMod.SelectedIndex;
                    data.NumOfCycles = _SplineBufferV.BuffCycles.Value;
                });
                data.PrimeAxis = SplineStatusM.PrimeAxis;
                data.MAxes.AddRange(MemberAxes);
                data.BuffTime = new List<int>();
                for (int i = 0; i < _MaxTableIdx; i++)
                    data.BuffTime.Add((int)Math.Round(int.Parse(results[i].MsgReceived) * 1000d / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate));
                for (int idxAxis = 0; idxAxis < data.MAxes.Count; idxAxis++)
                {
                    var buffpos = new List<int>();
                    data.MAxesToBuffPos[data.MAxes[idxAxis]] = buffpos;
                    var startIdx = _MaxTableIdx * (idxAxis + 1);
                    for (int i = startIdx; i < startIdx + _MaxTableIdx; i++)
                        buffpos.Add(int.Parse(results[i].MsgReceived));
                }

                Dispatcher.Invoke(() =>
                {
                    data.SplineTypes = _TypesView.SerializeType();
                    data.LeftSlopes = _TypesView.SerializeLSlope();
                    data.RightSlopes = _TypesView.SerializeRSlope();
                });

                data.WriteSplineData(_FileName, _MaxTableIdx);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(BuffStr, Local.Format(Local.Spline_SaveFailed, ex.Message));
            }

            EnableControls(true);
        }

        private void OnLoadSaveProgress(int obj)
        {
            // No progress bar :(
        }
        #endregion
    }
}
