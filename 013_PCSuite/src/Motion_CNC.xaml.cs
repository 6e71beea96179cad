/*
 * Drives the CNC page: it loads, edits and saves trajectories and starts CNC motion for group A or
 * B on the controller. Connect restores the last settings file and Disconnect writes it back.
 * Begin runs a fixed order: validate the data, then check that no non-member axis is powered in
 * this group's motion mode, then send settings, the group Clear, the trajectory and the member
 * motor setup through _CNC_Data_Sender, and only after that send Begin, optionally after starting
 * a recording. A file with more than 2000 segments goes into the read-only long view. Its first
 * two batches are downloaded before Begin, and later batches are sent through _CNC_Cycle_Sender as
 * CncView reports performed segments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml;
using SyvaZo;
using SyvaZo.Services;
using DataRecLib;
using DataRecLib.Models;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using IdeLib;
using MotionLib;
using MotionLib.CNC;
using MotionLib.CNC.Converter;
using MotionLib.CNC.Trajectory;
using Helper_Seg = MotionLib.CNC.Segments.Helper_Seg;
using MotionLib.MultiAxes;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Motion_CNC.xaml
    /// </summary>
    public partial class Motion_CNC : StyledUserControl, IMainTool, IRecordingTool, IApplyOrRefreshData
    {
        #region Members

        /// <summary>
        /// Set by SetGraphicControl; the recording callbacks below use it without a null check, so
        /// it must be set before auto recording runs.
        /// </summary>
        private GraphicViewerControl _GraphicViewerControl;
        private readonly CncView _CNC;
        /// <summary>
        /// Group letter taken from CBOX_Group. It is part of every CNC message name, selects the
        /// FIFO used for batch sizing, and picks the motion mode.
        /// </summary>
        private char _Group;
        private string _Axis;
        /// <summary>
        /// True from the start of a Begin download until the first MotorOn command is about to go
        /// out; tells the error handler whether the failure happened inside the trajectory.
        /// </summary>
        private bool _SendingTrajectory;
        /// <summary>
        /// True while the read-only long-trajectory view is shown instead of the editable one;
        /// changed only together with the shown content, in SetTrajectoryType.
        /// </summary>
        private bool _IsReadOnlyTrajectory;
        /// <summary>
        /// Number of segments sent before Begin for a multi-part trajectory, always twice
        /// _MultiPartTrajBatchSize.
        /// </summary>
        private int _MultiPartTrajFirstBatch;
        private int _MultiPartTrajBatchSize;
        /// <summary>
        /// Index of the next segment of the long trajectory not yet queued for sending; advanced
        /// one batch at a time by SegmentPerformedForLongCNC.
        /// </summary>
        private int _MultiPartTrajDownloadedSegments;

        /// <summary>
        /// Reports its result through OnDone; the constructor uses that to re-enable the page after
        /// Apply All, whatever the result.
        /// </summary>
        private readonly BulkSender _ApplyAll_Sender = new BulkSender(true);
        /// <summary>
        /// Queries MotorOn and MotionMode of non-member axes before Begin; its reply is handled by
        /// GotMotorsStats.
        /// </summary>
        private readonly BulkSender _MotorsStats_Sender = new BulkSender(true);
        /// <summary>
        /// Carries the full Begin download (settings, Clear, trajectory, motor setup); its
        /// per-command hook drives the progress bar.
        /// </summary>
        private readonly SequentialSender _CNC_Data_Sender = new SequentialSender();
        /// <summary>
        /// Sends the later batches of a multi-part trajectory while motion is already running,
        /// separately from the initial download.
        /// </summary>
        private readonly SequentialSender _CNC_Cycle_Sender = new SequentialSender();
        /// <summary>
        /// Sends the single Begin message; its end and error events re-enable the page.
        /// </summary>
        private readonly APISendWrapper _CNC_BeginSOM = new APISendWrapper(true);
        private readonly PosFilter _PosFilt = new PosFilter(false);
        private readonly TrajectoryView _Trajectory = new TrajectoryView();
        private readonly TrajectoryViewLong _ReadOnlyTrajectory = new TrajectoryViewLong();
        private readonly EasyDataRecView _EasyDataRec = new EasyDataRecView(EasyDataRecView.EDRTypes.PositionVsTime);
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        /// <summary>
        /// Settings key under which the last chosen tab is stored and read back in tabbed layout.
        /// </summary>
        private const string CNC_LastTab = "CNC_LastTab";
        /// <summary>
        /// Settings file written on Disconnect and loaded on Connect, so the page reopens with its
        /// last state.
        /// </summary>
        private readonly string _DefaultFile = SettingsHandler.Instance.AppDataDir + "CNC_LastSettings.acnc";
        private const string CNCStr = "CNC";
        private const string PosFiltStr = "CNC Position Filter";

        /// <summary>
        /// Loaded files must carry exactly this number in CNC/Version, or LoadHandler rejects them.
        /// </summary>
        private const int _CNC_FileVersion = 1;
        private const string _VersionStr = "Version";

        #endregion

        #region Overrides and Interface Implementations

        private bool IsMultiPartTraj
        {
            // True only for a read-only trajectory longer than the first batch. For example, with
            // a first batch of 90, a 95-segment file is multi-part and an 80-segment file is sent
            // whole.
            get { return _IsReadOnlyTrajectory && _ReadOnlyTrajectory.Segments.Count > _MultiPartTrajFirstBatch; }
        }

        public Motion_CNC()
        {
            InitializeComponent();
            // The trajectory view and the position filter are shared with CncView so that its
            // settings and the trajectory stay consistent.
            _CNC = new CncView(_Trajectory.EndErrCntStatusTextBox, _Trajectory.EndSegModComboBox, _PosFilt);
            DataContext = _CNC;

            BTN_RefreshAll.Click += (s, e) => _CNC.RefreshAll();
            // Only the button sends the trajectory with Apply All; the interface ApplyAll path
            // sends settings only.
            BTN_ApplyAll.Click += (s, e) => ApplyAllHandler(true);
            BTN_BeginCNC.Click += (s, e) => BeginCncHandler();
            BTN_PauseContinueCNC.Click += (s, e) => _CNC.PauseContinueCNC();
            BTN_StopCNC.Click += (s, e) => _CNC.StopCNC();

            _MotorsStats_Sender.OnDone += GotMotorsStats;
            // Re-enables the page and clears the trajectory's changed flag once the bulk send
            // ends, even when it failed.
            _ApplyAll_Sender.OnDone += (r, e) =>
                {
                    // Always enable controls
                    EnableControls(true);
                    Dispatcher.Invoke(DispatcherPriority.Normal, new Action(_Trajectory.ClearDataChanged));
                };

            _CNC_Data_Sender.OnSendEnded += CNC_DataSenderOnFinished;
            _CNC_Data_Sender.OnError += CNC_DataSenderOnError;
            // Runs before each queued command. Commands containing PushType are counted as
            // segments, so ProgressBarValue equals the number of segments sent so far.
            _CNC_Data_Sender.OnBeforeSendNextCommand += command =>
                {
                    // For a long trajectory the long view's own bar also counts against the total
                    // segment count, across both senders.
                    if (command.Contains("PushType"))
                    {
                        _CNC.ProgressBarValue++;
                        if(_IsReadOnlyTrajectory)
                            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => _ReadOnlyTrajectory.DownloadedPBar.Value++));
                    }
                    else if (command.Contains("MotorOn"))
                        _SendingTrajectory = false; // finished, further messages are not just power off and from the trajectory
                };
            _CNC_Cycle_Sender.OnBeforeSendNextCommand += command =>
                {
                    if (IsMultiPartTraj && command.Contains("PushType"))
                        Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => _ReadOnlyTrajectory.DownloadedPBar.Value++));
                };

            // Success keeps the buttons enabled so Pause and Stop stay usable while motion runs.
            _CNC_BeginSOM.ServiceEndedEvent += (sender, args) => EnableControls(true, true);
            // If Begin fails after an automatic recording was started for it, the recording is
            // stopped as well.
            _CNC_BeginSOM.ErrorEvent += (sender, args) =>
                {
                    EnableControls(true);
                    if (_EasyDataRec.IsAutoStartRec)
                        _GraphicViewerControl.StopExtAutoRecording();
                };

            TAB_AllTabs.AddButton(CNCStr, Local.Tab_CNC);
            TAB_AllTabs.AddButton(PosFiltStr, Local.Tab_CNCPosFilt);
            TAB_AllTabs.AddButton("Easy Data Recording", Local.Tab_EasyDataRecording);
            TAB_AllTabs.ButtonClickedEvent += AllTabsOnButtonClickedEvent;

            // All axis statuses start inactive; AxisMembersChangedHandler later shows only the
            // member axes.
            for (int i = 0; i < CTRL_AxisStatuses.StatusesList.Count; i++)
            {
                CTRL_AxisStatuses.LabelsList[i].SetIsActive(false, false);
                CTRL_AxisStatuses.StatusesList[i].SetIsActive(false, false);
            }

            _CNC.AxisMembersChanged += AxisMembersChangedHandler;
            _CNC.SegmentPerformed += SegmentPerformedForLongCNC;

            _Trajectory.Buttons.OnLoad += LoadRequested;
            _Trajectory.Buttons.OnLoadPredefined += LoadPredefinedRequested;
            _Trajectory.Buttons.OnSaveAs += SaveAsHandler;
            _Trajectory.Buttons.OnUserProgram += () => UserProgramRequestedHandler();
            // Both views share load handlers, but saving and user program creation differ: the
            // long view copies or converts its loaded file instead of serializing segments.
            _ReadOnlyTrajectory.Buttons.OnLoad += LoadRequested;
            _ReadOnlyTrajectory.Buttons.OnLoadPredefined += LoadPredefinedRequested;
            _ReadOnlyTrajectory.Buttons.OnSaveAs += SaveAsLongTrajectory;
            _ReadOnlyTrajectory.Buttons.OnUserProgram += () => UserProgramRequestedHandler(_ReadOnlyTrajectory.LoadedFile);

            CC_Trajectory.Content = _Trajectory;

            CTRL_AxisStatuses.NoStatusesLabelVisibility = Visibility.Visible;
            // Setting the index raises CBOX_Group_OnSelectionChanged, which sets _Group and the
            // batch sizes before any connection.
            CBOX_Group.SelectedIndex = 0;

            // Closing the long view returns to an editable trajectory reset to its defaults.
            _ReadOnlyTrajectory.OnCloseRequested += () =>
                {
                    SetTrajectoryType(false);
                    _Trajectory.SetDefaults();
                };

            // The page stays locked until Connect.
            HideAndDisableControls();
        }

        public void Connect(string axis)
        {
            _Axis = axis;

            var dataForGroupB = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("CNCBFifo");
            // Group B can be chosen only when its FIFO variable exists with a max index above 100;
            // otherwise a selected B falls back to A.
            var isGroupBReady = dataForGroupB != null && dataForGroupB.MaxArrayIndex > 100;
            CBOXITEM_GroupB.IsEnabled = isGroupBReady;
            if (!isGroupBReady && CBOX_Group.SelectedIndex == 1)
                CBOX_Group.SelectedIndex = 0;

            // Recomputed here because FIFO sizes can be read only once connected; the selection
            // handler may have run before that.
            InitMultiTrajBatchSize();

            CTRL_AxisStatuses.LabelsVisibility = Visibility.Visible;
            CTRL_AxisStatuses.StatusesVisibility = Visibility.Visible;
            foreach (AxisLabel label in CTRL_AxisStatuses.LabelsList)
                label.AxisStr = AxisHelper.AxisPostfix;

            // CncView must be connected before the member update and before loading the default
            // file, since both read its state.
            _CNC.Connect(axis);

            AxisMembersChangedHandler();
            _Trajectory.Connect();

            // _Axis is already set here, which LoadHandler needs for long files. A missing or
            // unreadable default file leaves default segments.
            if (!File.Exists(_DefaultFile) || !LoadHandler(_DefaultFile))
                _Trajectory.SetDefaults();

            // Tabs are rebuilt because the position filter tab exists only when
            // Helper_Seg.NeedPosFilt is true; without that tab, a previous position filter or
            // empty selection falls back to the CNC tab.
            string oldTab = TAB_AllTabs.SelectedTabKey;
            TAB_AllTabs.ClearButtons();
            TAB_AllTabs.AddButton(CNCStr, Local.Tab_CNC);

            if (Helper_Seg.NeedPosFilt)
                TAB_AllTabs.AddButton(PosFiltStr, Local.Tab_CNCPosFilt);
            else if (string.IsNullOrEmpty(oldTab) || oldTab == PosFiltStr)
                oldTab = CNCStr;

            TAB_AllTabs.AddButton("Easy Data Recording", Local.Tab_EasyDataRecording);
            TAB_AllTabs.ClickButton(oldTab);
            // Applies the stacked or tabbed layout for the current height, now that the tab set is
            // known.
            Motion_CNC_OnSizeChanged(null, null);

            // Can download trajectory
            EnableControls(true);
        }

        public void Disconnect()
        {
            // A save failure is kept so the teardown below still runs; the message is shown only
            // at the end.
            Exception ex = null;
            try
            {
                // A long trajectory is kept by copying its source file; an editable one is
                // serialized with the current settings.
                if (_IsReadOnlyTrajectory)
                    CopyAllText(_ReadOnlyTrajectory.LoadedFile, _DefaultFile);
                else
                    WriteToFile(_DefaultFile);
            }
            catch (Exception e)
            {
                ex = e;
            }

            HideAndDisableControls();
            // Both senders are stopped before the connection is dropped so no queued command is
            // sent afterwards.
            _CNC_Cycle_Sender.Stop();
            _CNC_Data_Sender.Stop();
            foreach (AxisStatuses status in CTRL_AxisStatuses.StatusesList)
                status.Disconnect();
            _CNC.Disconnect();
            _Trajectory.ClearList();

            if (ex != null)
                ModalDialogHandler.Instance.Show(CNCStr, Local.Format(Local.CNC_SaveDefaultFailed, ex.Message));
        }

        public bool IsCanExitPage()
        {
            if (IsDataChanged())
                return ModalDialogHandler.Instance.Show(CNCStr, CommonStrings.LooseChanges, EDialogTheme.Grey, Local.Yes, Local.No);

            return true; // Data not changed
        }

        public bool IsDataChanged()
        {
            return _CNC.DataChanged;
        }

        public bool IsAllowedConnected()
        {
            return true; // Always allow connected
        }

        public bool DoShowCommunicationCombo()
        {
            return true; // Always show
        }

        public bool DoShowGeneralButtons()
        {
            return true; // Always show
        }

        public bool DoShowAxisCombo()
        {
            return true; // Always show
        }

        public void AxisChanged(string axis)
        {
            _Axis = axis;
            _CNC.Axis = axis;
        }

        public void ViewChanged(string newView)
        {
            // Do nothing
        }

        #endregion

        #region IRecordingTool Implementations

        public void SetGraphicControl(object graphicViewerControl)
        {
            // The cast throws unless a GraphicViewerControl is passed.
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }

        public bool IsGraphicControlEnabledInCurrentView()
        {
            return true; // Always available
        }

        public void ForfeitGraphicControl(bool doForfeit)
        {
            // While the viewer is used elsewhere, a placeholder text takes its place in the right
            // column.
            if (doForfeit)
                CC_DataRec.Content = _FloatingDataRecUsed;
            else
                CC_DataRec.Content = _GraphicViewerControl;
        }

        #endregion

        #region IApplyOrRefreshData

        public void ApplyAll()
        {
            ApplyAllHandler();
        }

        public void RefreshAll()
        {
            _CNC.RefreshAll();
        }

        #endregion

        /// <summary>
        /// Called for each segment that CncView reports as performed. A new batch is queued once
        /// execution reaches one batch before the download point. Example with batch 45: downloaded
        /// is 90, so segments below 45 are ignored; at 45, segments 90 to 134 are sent and
        /// downloaded becomes 135; the next batch follows at segment 90.
        /// </summary>
        private void SegmentPerformedForLongCNC(int segment)
        {
            if (!IsMultiPartTraj)
                return;

            if (segment < _MultiPartTrajDownloadedSegments - _MultiPartTrajBatchSize)
                return;

            // The last batch is cut at the end of the list; once downloaded passes the end, the
            // loop adds nothing and nothing is sent.
            int maxSegment = Math.Min(_ReadOnlyTrajectory.Segments.Count, _MultiPartTrajDownloadedSegments + _MultiPartTrajBatchSize);
            List<string> trajectory = new List<string>();

            for (int i = _MultiPartTrajDownloadedSegments; i < maxSegment; i++)
                trajectory.AddRange(_ReadOnlyTrajectory.Segments[i]);

            _MultiPartTrajDownloadedSegments += _MultiPartTrajBatchSize;

            if (trajectory.Count > 0)
                _CNC_Cycle_Sender.Send(trajectory);
        }

        /// <summary>
        /// Writes a project, a script source and an .acnc file into one folder, all named after the
        /// folder. A null xmlFile means the editable trajectory, which is validated first;
        /// otherwise the trajectory is converted from that file without validation. A null
        /// userProgPath asks the user for a folder.
        /// </summary>
        private void UserProgramRequestedHandler(string xmlFile = null, string userProgPath = null)
        {
            // Without the ProgHeap variable the controller cannot take a user program, so nothing
            // is generated.
            if (!CommAPIWrapper.MessagesContainer.Contains("ProgHeap"))
            {
                ModalDialogHandler.Instance.Show(CNCStr, Local.Format(Local.CNC_OldFWDetected, CommonStrings.ContactForSupport));
                return;// Obsolete firmware in use. Cannot be/is not supported.
            }

            if (xmlFile == null && !IsDataValidDisplayMessageIfNot())
                return;

            string wantedPath;
            if (userProgPath == null)
                wantedPath = BrowseDlgHelper.BrowseForFolder("CNC_SaveUserProgramDirectory", true);
            else if (!Directory.Exists(userProgPath))
            {
                try
                {
                    Directory.CreateDirectory(userProgPath);
                    wantedPath = userProgPath;
                }
                catch (Exception ex)
                {
                    ModalDialogHandler.Instance.Show(CNCStr, Local.Format(Local.CNC_CreateDirFailed, ex.Message));
                    return;
                }
            }
            else
                wantedPath = userProgPath;

            if (string.IsNullOrEmpty(wantedPath))
                return;

            try
            {
                // For a folder path the last folder name is used as the base name, for example
                // C:\Progs\Drill gives Drill.puj2, Drill plus the script extension, and
                // Drill.acnc.
                string nameWithoutExt = Path.GetFileNameWithoutExtension(wantedPath);
                var projectFile =  wantedPath + @"\" + nameWithoutExt + ".puj2";
                var sourceFile = wantedPath + @"\" + nameWithoutExt + FileData.ExtScript;
                var acncFile = wantedPath + @"\" + nameWithoutExt + ".acnc";

                // One confirmation covers all three files; Cancel leaves all of them unchanged.
                if(File.Exists(projectFile) || File.Exists(sourceFile) || File.Exists(acncFile))
                {
                    if (!ModalDialogHandler.Instance.Show(CNCStr, Local.CNC_OverwriteConfirm, EDialogTheme.Grey, Local.Yes, Local.Cancel))
                        return;
                }

                // Create a header of project and program
                StringBuilder cnc = new StringBuilder();
                cnc.Append("//\r\n// CNC program for '").Append(nameWithoutExt).Append("'\r\n//\r\n// Created:\r\n//\r\n");
                cnc.Append("//\t\tPC Suite version ").Append(AssemblyVersionContainer.Version).Append("\r\n//\t\tAt ").AppendFormat("{0:f}", DateTime.Now).Append("\r\n");
                cnc.Append(ProjectFileHandler.DefaultMain).Append("\r\n");

                // Write all data
                cnc.Append(_CNC.GetUserProgramStr());

                // _Axis and _Group select which controller messages the trajectory text is written
                // for, matching the Begin download.
                if (xmlFile == null)
                    cnc.Append(_Trajectory.GetUserProgramStr(_Axis.ToAxisChar(), _Group));
                else
                {
                    string warnings;
                    cnc.Append(TrajectoryView.GetUserProgramStrFromXml(xmlFile, CNCStr, _Axis.ToAxisChar(), _Group, out warnings, false));

                    // Conversion warnings are shown, but the program is still written.
                    if (!string.IsNullOrEmpty(warnings))
                        ModalDialogHandler.Instance.Show(CNCStr, Local.Format(Local.CNC_ConversionErrors, warnings));
                }

                cnc.Append("//\r\n" + "// Enable motors, set motion mode and start motion\r\n" + "//\r\n");
                // Same start order as ContinueBeginCNC: every member gets MotorOn=1, then the
                // group's MotionMode, and Begin goes to the first member only. Requires at least
                // one member axis, since members[0] is read.
                List<char> members = _CNC.GetMemberAxes();
                foreach (char member in members)
                    cnc.Append(String.Format("{0}{1}=1\r\n", member, "MotorOn"));

                int motionMode = GetMotionMode();
                foreach (char member in members)
                    cnc.Append(String.Format("{0}{1}={2}\r\n", member, "MotionMode", motionMode));

                cnc.Append(String.Format("{0}{1}\r\n", members[0], "Begin"));
                cnc.Append("endofmain\r\n");

                // Write program, header already exists.
                using (StreamWriter streamWriter = new StreamWriter(sourceFile))
                {
                    streamWriter.Write(cnc.ToString());
                }

                // Create project
                ProjectFileHandler.WriteProjectData(new ProjectData(nameWithoutExt, projectFile) { FilesList = { new FileData(sourceFile, false, false) } });

                // Write trajectory after all okay
                if (xmlFile == null)
                    WriteToFile(acncFile);
                else
                    CopyAllText(xmlFile, acncFile);
                
                ExternalIDE_RecentHandler.Instance.AddRecent(projectFile);
                ModalDialogHandler.Instance.AddToHistory(CNCStr, Local.Format(Local.CNC_UserProgramCreated, wantedPath), EDialogTheme.Green);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(CNCStr, Local.Format(Local.CNC_SaveFailed, ex.Message));
            }
        }

        /// <summary>
        /// Group A uses motion mode 11 and any other group 17. GotMotorsStats uses the same value
        /// to find conflicting non-member axes.
        /// </summary>
        private int GetMotionMode()
        {
            if (_Group == 'A')
                return 11;

            return 17;
        }

        /// <summary>
        /// Builds a list with one flag per axis index, true for CNC members. Member statuses are
        /// connected and non-members disconnected, so only members are polled. The same list is
        /// passed to recording and trajectory views.
        /// </summary>
        private void AxisMembersChangedHandler()
        {
            List<int> memberAxesIdxs = _CNC.GetMemberAxes().Select(member => member.ToAxisIdx()).ToList();

            List<bool> isMemberList = new List<bool>();
            for (int axis = 0; axis < CTRL_AxisStatuses.StatusesList.Count; axis++)
            {
                if (memberAxesIdxs.Contains(axis))
                {
                    CTRL_AxisStatuses.LabelsList[axis].Visibility = Visibility.Visible;
                    CTRL_AxisStatuses.StatusesList[axis].Connect();
                    isMemberList.Add(true);
                }
                else
                {
                    CTRL_AxisStatuses.LabelsList[axis].Visibility = Visibility.Collapsed;
                    CTRL_AxisStatuses.StatusesList[axis].Disconnect();
                    isMemberList.Add(false);
                }
            }
            _EasyDataRec.SetMemberAxes(isMemberList);
            _Trajectory.SetMemberAxes(isMemberList);

            // The placeholder label shows only when no axis is a member.
            CTRL_AxisStatuses.NoStatusesLabelVisibility = isMemberList.Any(d => d) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Sends CncView's settings followed by the group Clear. With isSendTrajectory and no
        /// motion running, the initial trajectory is appended; for a multi-part one that is only
        /// its first two batches. Controls are re-enabled by _ApplyAll_Sender's OnDone.
        /// </summary>
        private void ApplyAllHandler(bool isSendTrajectory = false)
        {
            if (!IsDataValidDisplayMessageIfNot())
                return;

            // All comboboxes are disabled, but 'Apply' button will be pressed, cannot disable or not happens
            EnableControls(false);

            List<string> tmpList = _CNC.GetApplyAllMessages();
            // The Clear message is built as axis, CNC, group letter, Clear; for group A that is
            // the axis string followed by CNCAClear.
            tmpList.Add(string.Format("{0}CNC{1}Clear", _Axis, _Group));

            if (isSendTrajectory && !_CNC.IsInMotion)
            {
                List<string> tmpTrajectory = GetInitialTrajectory();
                if (tmpTrajectory != null)
                    tmpList.AddRange(tmpTrajectory);
            }

            _ApplyAll_Sender.Send(tmpList);
        }

        /// <summary>
        /// Checks run in order and any failure stops before anything is sent. They are: valid data,
        /// the selected axis is a CNC member, and the Easy Data Recording setup passes its check
        /// with argument 6.
        /// </summary>
        private void BeginCncHandler()
        {
            if (!IsDataValidDisplayMessageIfNot())
                return;

            if (!_CNC.GetMemberAxes().Contains(_Axis.ToAxisChar()))
            {
                ModalDialogHandler.Instance.Show(CNCStr, Local.Format(Local.CNC_NotMemberError, AxisHelper.AxisPostfix, _Axis));
                return;
            }

            var edrMsg = _EasyDataRec.IsDefinedDataRecValid(6);
            if (!string.IsNullOrEmpty(edrMsg))
            {
                ModalDialogHandler.Instance.Force(CNCStr, "Easy Data Recording: " + edrMsg);
                return;
            }

            // Disables all controls and waits sending if applicable
            EnableControls(false, true);

            if (!StartNonMemberAxesMotorsStatsCheckIfNeed()) // Get motors status (on/off and motion mode) on axes that are not CNC members
                ContinueBeginCNC();
        }

        /// <summary>
        /// Queues two reads per non-member motor axis, MotorOn then MotionMode; GotMotorsStats
        /// relies on this pair order. Returns false when every axis is a member, and the caller
        /// then continues Begin directly.
        /// </summary>
        private bool StartNonMemberAxesMotorsStatsCheckIfNeed()
        {
            List<char> members = _CNC.GetMemberAxes();
            List<string> messages = new List<string>();
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumOfMotorAxes; i++)
            {
                char axis = i.ToAxis();
                if (!members.Contains(axis))
                {
                    messages.Add(string.Format("{0}{1}", axis, "MotorOn"));
                    messages.Add(string.Format("{0}{1}", axis, "MotionMode"));
                }
            }

            if (messages.Count == 0)
                return false; // No messages, all axes are members

            _MotorsStats_Sender.Send(messages);
            return true;
        }

        /// <summary>
        /// Reads the replies in pairs. An axis whose MotorOn reply is 1 and whose MotionMode reply
        /// equals this group's mode is collected by the first character of its sent message. For
        /// group A, a pair of 1 and 11 lists that axis and Begin is refused. Any send error simply
        /// re-enables the page.
        /// </summary>
        private void GotMotorsStats(List<SyvaZoEventArgs> results, string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                EnableControls(true);
                return;
            }

            string motionMode = GetMotionMode().ToString();
            string axes = "";
            for (int i = 0; i < results.Count - 1; i += 2)
            {
                if (results[i].MsgReceived == "1" && results[i + 1].MsgReceived == motionMode)
                    axes += string.Format("{0}, ", results[i].MsgSent[0]);
            }
            if (!string.IsNullOrEmpty(axes))
            {
                ModalDialogHandler.Instance.Force(CNCStr, Local.Format(Local.CNC_NonMemberAxesEnabled, axes.TrimEnd(CncView.CommaTrimmer), _Group));
                EnableControls(true);
                return;
            }
            
            ContinueBeginCNC();
        }

        /// <summary>
        /// Builds the Begin download in this order: settings, group Clear, trajectory, then MotorOn
        /// and MotionMode per member. Begin itself is sent later by CNC_DataSenderOnFinished once
        /// all of this is sent.
        /// </summary>
        private void ContinueBeginCNC()
        {
            List<string> trajectory = GetInitialTrajectory();
            if (trajectory == null) return; // Trajectory failed to load.

            // Local variable to use it inside of lambda
            List<string> beginCNC = new List<string>();

            // Runs on the UI thread and waits, so beginCNC is filled before the Clear is added.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    if (_CNC.DataChanged) // Include all messages to be up-to-date
                        beginCNC.AddRange(_CNC.GetApplyAllMessages());
                    else // Always include position filter segments each CNC but others only if changed
                        beginCNC.AddRange(_CNC.GetPosFiltMessages());
                }));

            // CNC A/B Clear and configure axis
            beginCNC.Add(string.Format("{0}CNC{1}Clear", _Axis, _Group));
            beginCNC.AddRange(trajectory);

            int motionMode = GetMotionMode();
            foreach (char member in _CNC.GetMemberAxes())
            {
                beginCNC.Add(string.Format("{0}{1}=1", member, "MotorOn"));
                beginCNC.Add(string.Format("{0}{1}={2}", member, "MotionMode", motionMode));
            }

            // Setup progress bar and send trajectory
            _CNC.ProgressBarMaximum = IsMultiPartTraj ? _MultiPartTrajFirstBatch : _IsReadOnlyTrajectory ? _ReadOnlyTrajectory.Segments.Count : _Trajectory.Segments.Count;
            _CNC.ProgressBarValue = 0;
            _CNC.IsDownloadGood = true;
            _CNC.ProgressBarText = @"Downloading CNC trajectory...";
            _CNC.ProgressBarVisibility = Visibility.Visible;

            if (_IsReadOnlyTrajectory)
            {
                // Marks the first two batches as already queued, so SegmentPerformedForLongCNC
                // continues after them.
                if (IsMultiPartTraj)
                    _MultiPartTrajDownloadedSegments = _MultiPartTrajFirstBatch;

                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        _ReadOnlyTrajectory.DownloadedPBar.Value = 0;
                        _ReadOnlyTrajectory.DownloadedPBar.Maximum = _ReadOnlyTrajectory.Segments.Count;
                    }));
            }
            _SendingTrajectory = true;
            _CNC_Data_Sender.Send(beginCNC);
        }

        /// <summary>
        /// Returns the segments to send before Begin, or null after showing a message and
        /// re-enabling controls; callers stop on null. The editable trajectory is built on the UI
        /// thread for the current axis and group.
        /// </summary>
        private List<string> GetInitialTrajectory()
        {
            List<string> trajectory = null;

            if (IsMultiPartTraj)
            {
                // If a multipart trajectory, we can start only using the first batch
                // Next batch will be sent once the PC Suite receives message from the CNC that it executed
                // another batch worth of segments
                if (_ReadOnlyTrajectory.Segments.Count < _MultiPartTrajFirstBatch)
                {
                    ModalDialogHandler.Instance.Force(CNCStr, Local.Format(Local.CNC_UnexpectedLongTraj, CommonStrings.ContactForSupport));
                    EnableControls(true);
                    return trajectory;
                }

                trajectory = _ReadOnlyTrajectory.GetTrajectory(_MultiPartTrajFirstBatch);
            }
            else if (_IsReadOnlyTrajectory)
                trajectory = _ReadOnlyTrajectory.GetTrajectory();
            else
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => trajectory = _Trajectory.GetTrajectory(_Axis, _Group)));
                if (trajectory == null) // Trajectory failed to load.
                {
                    ModalDialogHandler.Instance.Force(CNCStr, Local.Format(Local.CNC_InvalidSegment, CommonStrings.ContactForSupport));
                    EnableControls(true);
                    return trajectory;
                }
            }
            return trajectory;
        }

        /// <summary>
        /// Called when the whole Begin download is sent. The data-changed flag is cleared and the
        /// progress bar hidden. If set up, recording data is applied first. With auto start, Begin
        /// waits for the recording start reply; otherwise it is sent at once.
        /// </summary>
        private void CNC_DataSenderOnFinished()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(_Trajectory.ClearDataChanged));
            _CNC.ProgressBarVisibility = Visibility.Hidden;

            // Both automated actions requested
            if (_EasyDataRec.IsAutoSetupRec)
            {
                RecDataSetup data = null;
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => data = _EasyDataRec.GetRecordingDataContainer(_Axis)));

                _GraphicViewerControl.SetRecordingData(data);
            }

            if (_EasyDataRec.IsAutoStartRec)
            {
                // Runs once the recording has started, waits five percent of the recording time,
                // then sends Begin so the recording covers the start of motion.
                _GraphicViewerControl.RecStartReplyReceived += () =>
                    {
                        // Required delay
                        System.Threading.Thread.Sleep(_EasyDataRec.FivePercentOfRecTimeMs);
                        SendBeginCNC();
                    };
                // Both callbacks are removed when recording ends, so the next Begin does not
                // attach a second copy. A successful run is re-enabled by the Begin events
                // instead.
                _GraphicViewerControl.RecProcessFinished += isSuccess =>
                    {
                        _GraphicViewerControl.RecStartReplyReceived = null;
                        _GraphicViewerControl.RecProcessFinished = null;

                        if (!isSuccess) EnableControls(true);
                    };
                _GraphicViewerControl.StartRecordingWithSequentialUpload();
            }
            else // Only start CNC and Rec or no automated actions requested
                SendBeginCNC();
        }

        /// <summary>
        /// Errors inside the trajectory keep the bar visible, red, with the number of segments sent
        /// so far. Later errors only hide it.
        /// </summary>
        private void CNC_DataSenderOnError(string error)
        {
            ModalDialogHandler.Instance.Show(CNCStr, error);

            if (_SendingTrajectory)
            {
                _CNC.IsDownloadGood = false;
                _CNC.ProgressBarText = string.Format("Failed segment #{0}...", _CNC.ProgressBarValue);
            }
            else
                _CNC.ProgressBarVisibility = Visibility.Hidden;

            EnableControls(true);
        }

        private void SendBeginCNC()
        {
            List<char> members = _CNC.GetMemberAxes();
            // Begin goes to the first member axis, the same one the user program uses.
            _CNC_BeginSOM.SendMessage(members[0].ToString(), "Begin");
        }

        /// <summary>
        /// Shows the first problem found and returns false. A read-only long trajectory has no
        /// segment check here; it was checked when it was converted on load.
        /// </summary>
        private bool IsDataValidDisplayMessageIfNot()
        {
            // Check that all the messages are in accordance
            string ret = _CNC.IsDataValid();
            if (!string.IsNullOrEmpty(ret))
            {
                ModalDialogHandler.Instance.Show(CNCStr, Local.Format(Local.CNC_DataInvalid, ret));
                return false;
            }

            // Fail if empty trajectory
            if (!_IsReadOnlyTrajectory)
            {
                ret = _Trajectory.IsTrajectoryValid(false);
                if (!string.IsNullOrEmpty(ret))
                {
                    ModalDialogHandler.Instance.Show(CNCStr, Local.Format(Local.CNC_InvalidSegments, ret));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Always runs on the UI thread because sender events may call it from other threads. With
        /// keepButtons, the button row stays enabled while everything else follows isEnable.
        /// </summary>
        private void EnableControls(bool isEnable, bool keepButtons = false)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CBOX_Group.IsEnabled = isEnable;
                _CNC.IsEnabled = isEnable;
                _EasyDataRec.IsEnabled = isEnable;
                CC_Trajectory.IsEnabled = isEnable;
                SP_Buttons.IsEnabled = isEnable | keepButtons;
            }));
        }

        /// <summary>
        /// Hides the status row and locks the page; Connect shows it again.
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
        /// Updates _Group and everything tied to it: button tooltips, the FIFO-based batch sizes,
        /// and the group used by CncView and recording.
        /// </summary>
        private void CBOX_Group_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _Group = CBOX_Group.SelectedIndex.ToAxis();
            BTN_PauseContinueCNC.ToolTip = String.Format("CNC{0}Pause;", _Group);
            BTN_StopCNC.ToolTip = String.Format("StopCNC{0};", _Group);
            InitMultiTrajBatchSize();
            _CNC.SetActiveGroup(_Group);
            _EasyDataRec.SetActiveGroup(_Group);

            // A long trajectory is built for a group, so it is rebuilt for the new one.
            if (_IsReadOnlyTrajectory)
            {
                try
                {
                    string fileName = _ReadOnlyTrajectory.LoadedFile;
                    string warnings;
                    StringBuilder userProg = TrajectoryView.GetUserProgramStrFromXml(fileName, CNCStr, _Axis.ToAxisChar(), _Group, out warnings, false);
                    _ReadOnlyTrajectory.LoadLongTrajectory(CNCStr, new XmlHandler(fileName), userProg, fileName);
                }
                catch (Exception ex)
                {
                    ModalDialogHandler.Instance.Show(CNCStr, Local.Format(Local.CNC_LoadFailed, ex.Message));
                }
            }
        }

        /// <summary>
        /// Batch size is 45 percent of the FIFO max index divided by 20, rounded down; without the
        /// variable it stays 100. For a max index of 2000: 2000 / 20 = 100, times 0.45 = 45, so a
        /// batch is 45 segments and the first batch is 90.
        /// </summary>
        private void InitMultiTrajBatchSize()
        {
            _MultiPartTrajBatchSize = 100;  // Assumes 100 so it can download a single batch always (just in case variable doesnt exist)
            var dataObject = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(string.Format("CNC{0}FIFO", _Group));
            if (dataObject != null)
                _MultiPartTrajBatchSize = (int)Math.Floor(dataObject.MaxArrayIndex / 20d * 0.45);    // 45% of a max batch
            _MultiPartTrajFirstBatch = _MultiPartTrajBatchSize * 2; // downloads two batches before starting CNC
        }

        /// <summary>
        /// Remembers the clicked tab so the tabbed layout reopens on it, then puts the matching
        /// view into the first content slot.
        /// </summary>
        private void AllTabsOnButtonClickedEvent(object sender, SimpleEvent_EventArgs args)
        {
            SettingsHandler.Instance.SetSettingsData(CNC_LastTab, args.Message);
            switch (args.Message)
            {
                case CNCStr:
                    CC_1.Content = _CNC;
                    break;
                case PosFiltStr:
                    CC_1.Content = _PosFilt;
                    break;
                case "Easy Data Recording":
                    CC_1.Content = _EasyDataRec;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Above 1060 pixels, or 945 when there is no position filter, the views are stacked. Below
        /// that, one view at a time is shown under tabs. The pos filter slot is used only when
        /// Helper_Seg.NeedPosFilt is true.
        /// </summary>
        private void Motion_CNC_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (double.IsNaN(ActualHeight)) return;

            bool isPosFiltVisible = Helper_Seg.NeedPosFilt;
            int minHeightToNonTabbed = isPosFiltVisible ? 1060 : 945;
            if (ActualHeight > minHeightToNonTabbed)
            {
                // Non tabbed view
                TAB_AllTabs.Visibility = Visibility.Collapsed;
                TAB_Cnc.Visibility = Visibility.Visible;
                DP_2.Visibility = isPosFiltVisible ? Visibility.Visible : Visibility.Collapsed;
                DP_3.Visibility = Visibility.Visible;
                // The CNC view always takes the first slot when stacked; the other slots are freed
                // again when switching back to tabs.
                CC_1.Content = _CNC;
                CC_2.Content = isPosFiltVisible ? (object)_PosFilt : null;
                CC_3.Content = _EasyDataRec;
            }
            else
            {
                // Tabbed view
                TAB_AllTabs.Visibility = Visibility.Visible;
                TAB_Cnc.Visibility = Visibility.Collapsed;
                DP_2.Visibility = Visibility.Collapsed;
                DP_3.Visibility = Visibility.Collapsed;
                CC_2.Content = null;
                CC_3.Content = null;

                // Restores the stored tab, or CNC when none was stored.
                TAB_AllTabs.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(CNC_LastTab, CNCStr));
            }
        }

        private void LoadRequested()
        {
            // Only an editable trajectory asks before its changes are replaced; a read-only one
            // has no edits to lose.
            if (!_IsReadOnlyTrajectory && !_Trajectory.ApproveChangeAll())
                return;

            // All G-code file types, use in filter https://www.freecadweb.org/wiki/CNC_G-Code_fileformats
            string file = BrowseDlgHelper.GetFileOpen(VersionProvider.CompanyStr + @" CNC File (*.acnc)|*.acnc|"+
                    "All G-code File Types|*.m;*.apt;*.nc;*.cnc;*.ncc;*.ecs;*.cnc;*.tap;*.NC;*.NCC;*.fnc;*.dnc;" +
                "*.ncg;*.gc;*.fan;*.fgc;*.din;*.txt;*.xpi;*.hnc;*.h;*.i;*.ncp;*.min;*.GCD;*.rol;*.mpr;*.ply;" +
                "*.OUT;*.eia;*.plt;*.gcd;*.ncd;*.sbp;*.mpf", "CNC_BrowseLoad_StartDirectory");

            // Any extension other than .acnc is sent through the G-code converter in LoadHandler.
            if (!string.IsNullOrEmpty(file))
                LoadHandler(file);
        }

        private void LoadPredefinedRequested()
        {
            if (!_IsReadOnlyTrajectory && !_Trajectory.ApproveChangeAll())
                return;

            // Lists the .acnc files found under the predefined trajectory folder, in a dialog
            // placed relative to the main window.
            SelectFileDialog dlg = new SelectFileDialog(@"PCSuiteData\PredefinedCNCTrajectory", ".acnc")
            {
                Title = "Predefined CNC Trajectory",
                Owner = Application.Current.MainWindow,
                Top = Application.Current.MainWindow.Top + 392,
                Left = Application.Current.MainWindow.Left + 258
            };

            dlg.ShowDialog();
            if (dlg.SelectedFile != null)
                LoadHandler(dlg.SelectedFile.FilePath);
        }

        /// <summary>
        /// A long trajectory is saved by copying its loaded file; only CncView's settings are
        /// validated first.
        /// </summary>
        private void SaveAsLongTrajectory()
        {
            string file = GetSaveAsFileCheckIfDataValid();
            if (string.IsNullOrEmpty(file))
                return;

            try
            {
                CopyAllText(_ReadOnlyTrajectory.LoadedFile, file);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(CNCStr, Local.Format(Local.CNC_SaveFailed, ex.Message));
            }
        }
        /// <summary>
        /// The source is read fully and closed before the destination is opened, so the copy also
        /// works when both paths are the same.
        /// </summary>
        private static void CopyAllText(string sourceFile, string destinationFile)
        {
            string content;
            using (var sr = new StreamReader(sourceFile))
                content = sr.ReadToEnd();
            using (var sw = new StreamWriter(destinationFile))
                sw.Write(content);
        }

        /// <summary>
        /// Returns an empty string when the data is invalid or the dialog is cancelled; callers
        /// treat that as no save.
        /// </summary>
        private string GetSaveAsFileCheckIfDataValid()
        {
            if (!IsDataValidDisplayMessageIfNot())
                return string.Empty;

            // Save to file
            return BrowseDlgHelper.GetFileSave("CNC File|*.acnc", "CNC_BrowseSave_StartDirectory");
        }

        private void SaveAsHandler()
        {
            string file = GetSaveAsFileCheckIfDataValid();
            if (string.IsNullOrEmpty(file))
                return;

            try
            {
                WriteToFile(file);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(CNCStr, Local.Format(Local.CNC_SaveFailed, ex.Message));
            }
        }

        /// <summary>
        /// Writes the version node, then CncView, trajectory and recording sections, in the order
        /// LoadHandler reads them. The document is ended even when a section throws, and the
        /// exception still reaches the caller.
        /// </summary>
        private void WriteToFile(string fileName)
        {
            XmlTextWriterExt dataToSave = null;
            try
            {
                dataToSave = new XmlTextWriterExt(fileName, CNCStr);

                dataToSave.WriteNode(_VersionStr, _CNC_FileVersion.ToString(), 1, false);
                _CNC.WriteToXml(dataToSave);
                _Trajectory.WriteToXml(dataToSave);
                _EasyDataRec.WriteToXml(dataToSave);
            }
            finally
            {
                dataToSave?.EndDocument();
            }
        }

        /// <summary>
        /// Returns true only when the file was read into the page. A file with more than 2000
        /// segments is converted to a user program string and opened read-only; any conversion
        /// warning rejects it. Smaller files are loaded into the editable view. _Axis must already
        /// be set, which Connect does before calling this.
        /// </summary>
        private bool LoadHandler(string fileName)
        {
            // Try to convert from GCode if the file isn't a .acnc
            fileName = ConvertFromG_IfNeed(fileName);
            // Null means the G-code conversion was cancelled or produced nothing.
            if (fileName == null) return false;

            try
            {
                XmlHandler xmlData = new XmlHandler(fileName);

                XmlNodeList versionNode = xmlData.GetXmlNodeByName(String.Format("{0}/{1}", CNCStr, _VersionStr));
                if (versionNode.Count == 0)
                    throw new FormatException(Local.CNC_VersionNotFound);

                int version;
                // A missing, non-numeric or different version rejects the file before any section
                // is read.
                if (!int.TryParse(versionNode[0].InnerText, out version) || version != _CNC_FileVersion)
                    throw new FormatException(Local.Format(Local.CNC_InvalidFileVersion, version, _CNC_FileVersion));

                _CNC.ReadFromXml(CNCStr, xmlData);
                _EasyDataRec.ReadFromXml(CNCStr, xmlData);
                if (xmlData.GetXmlNodeByName("CNC/TrajectoryView/Segment").Count > 2000)
                {
                    string warnings;
                    StringBuilder userProg = TrajectoryView.GetUserProgramStrFromXml(fileName, CNCStr, _Axis.ToAxisChar(), _Group, out warnings, false);

                    if (!string.IsNullOrEmpty(warnings))
                        throw new FormatException(warnings);

                    _ReadOnlyTrajectory.LoadLongTrajectory(CNCStr, xmlData, userProg, fileName);
                    SetTrajectoryType(true);
                }
                else
                {
                    _Trajectory.ReadFromXml(fileName, CNCStr, xmlData);
                    SetTrajectoryType(false);
                }
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(CNCStr, Local.Format(Local.CNC_LoadFailed, ex.Message));
                return false;
            }
            return true;
        }

        /// <summary>
        /// The shown view and _IsReadOnlyTrajectory always change together, since sending and
        /// saving choose their path by the flag.
        /// </summary>
        private void SetTrajectoryType(bool isLong)
        {
            CC_Trajectory.Content = isLong ? (object)_ReadOnlyTrajectory : _Trajectory;
            _IsReadOnlyTrajectory = isLong;
        }

        /// <summary>
        /// Returns .acnc files unchanged (case-insensitive). Other files go through the converter
        /// dialog, and the converted file path is returned, or null when no result was produced.
        /// For results over 2000 segments the user is told they will open read-only and, if no user
        /// program was requested, asked whether to create one.
        /// </summary>
        private string ConvertFromG_IfNeed(string fileName)
        {
            if (Path.GetExtension(fileName)?.ToLower() == ".acnc") return fileName;

            ConvertFromG converter = new ConvertFromG
            {
                Owner = Application.Current.MainWindow,
                Top = Application.Current.MainWindow.Top + 100,
                Left = Application.Current.MainWindow.Left + 100
            };
            converter.SetSourceFile(fileName, false);
            converter.ShowDialog();

            if (string.IsNullOrEmpty(converter.ResultFile))
                return null;

            // Create an user program, if asked
            if (converter.AlsoCreateUserProg)
                UserProgramRequestedHandler(converter.ResultFile, converter.UserProgPath);

            // Inform or ask to create a user program if the trajectory is long
            if (converter.NumOfSegments > 2000)
            {
                string message = Local.Format(Local.CNC_ConvertedFileInfo, converter.NumOfSegments);
                if (converter.AlsoCreateUserProg)
                {
                    // A user program was already created above, so this only informs.
                    ModalDialogHandler.Instance.Force(CNCStr, Local.Format(Local.CNC_UserProgramNote, message), EDialogTheme.Green);
                }
                else if (ModalDialogHandler.Instance.Show(CNCStr, Local.Format(Local.CNC_GenerateUserProgram, message), EDialogTheme.Green, Local.Yes, Local.No))
                    UserProgramRequestedHandler(converter.ResultFile);
            }
            // LoadHandler then loads the converted .acnc file like any other.
            return converter.ResultFile;
        }
    }
}
