/*
 * Runs a WPF page that sets up, downloads and starts multi-axis CNC motion on a connected
 * controller, and loads, saves and converts trajectory files for it. Button handlers build lists
 * of text commands, which go out through bulk or sequential senders; the senders' completion and
 * error events then move the work to its next step and re-enable the controls. The usual path is:
 * validate, check the non-member axes, send the settings, clear, the trajectory and the motor
 * commands, start any recording, and finally send Begin. Trajectories with more than 70 segments
 * load into a read-only view. When a trajectory is split into parts, later batches are pushed as
 * segment-performed events come in. The group letter, the active axis and the read-only flag are
 * shared state that most methods read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using DataRecLib;
using DataRecLib.Models;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using IdeLib;
using MotionLib.CNC;
using MotionLib.CNC.Converter;
using MotionLib.MultiAxes;
using PCSuiteCommons;
using PCSuiteControls;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Motion_CNC.xaml
    /// </summary>
    public partial class Motion_CNC : IMainTool, IRecordingTool, IApplyOrRefreshData
    {
        #region Consts

        /// <summary>
        /// Settings key for the last selected tab. It is written by the tab handler and read back
        /// by the size handler.
        /// </summary>
        private const string CNC_LastTab = "CNC_LastTab";
        private const string CNCStr = "CNC";
        private const string PosFiltStr = "CNC Position Filter";

        /// <summary>
        /// Only files whose Version node equals this value will load. WriteToFile stamps every
        /// saved file with it.
        /// </summary>
        private const int _CNC_FileVersion = 1;
        private const string _VersionStr = "Version";

        #endregion

        #region Fields

        /// <summary>
        /// Set through SetGraphicControl. Recording and auto-start code dereferences it without a
        /// null check, so it must be set before those paths run.
        /// </summary>
        private GraphicViewerControl _GraphicViewerControl;
        private readonly CncView _CNC;
        /// <summary>
        /// Settings are saved here on Disconnect and loaded from here on Connect.
        /// </summary>
        private readonly string _DefaultFile = SettingsHandler.Instance.AppDataDir + "CNC_LastSettings.acnc";
        /// <summary>
        /// Group letter taken from the group combo. It is embedded in command names such as
        /// "CNC{group}Clear" and chooses the motion mode.
        /// </summary>
        private char _Group;
        /// <summary>
        /// Active axis string from Connect or AxisChanged. Its first character is used as the axis
        /// letter in user programs and in the membership check, so it must not be empty once those
        /// run.
        /// </summary>
        private string _Axis;
        /// <summary>
        /// True from the start of a Begin download until the first MotorOn command is about to go
        /// out. It tells a trajectory failure apart from a later failure.
        /// </summary>
        private bool _SendingTrajectory;

        /// <summary>
        /// Sends settings and, when asked, the trajectory. Its OnDone re-enables the page.
        /// </summary>
        private readonly BulkSender _ApplyAll_Sender = new BulkSender(true);
        /// <summary>
        /// Queries MotorOn and MotionMode of the non-member axes before Begin, and reports to
        /// GotMotorsStats.
        /// </summary>
        private readonly BulkSender _MotorsStats_Sender = new BulkSender(true);
        /// <summary>
        /// Carries the full Begin download (settings, clear, trajectory, motor commands). Its
        /// callbacks drive the progress bar and the next step.
        /// </summary>
        private readonly SequentialSender _CNC_Data_Sender = new SequentialSender();
        /// <summary>
        /// Sends the later batches of a multi-part read-only trajectory while motion runs.
        /// </summary>
        private readonly SequentialSender _CNC_Cycle_Sender = new SequentialSender();
        /// <summary>
        /// Sends the final Begin. Its end and error events re-enable the page.
        /// </summary>
        private readonly APISendWrapper _CNC_BeginSOM = new APISendWrapper(true);

        private readonly PosFilter _PosFilt = new PosFilter(false);
        private readonly TrajectoryView _Trajectory = new TrajectoryView();
        /// <summary>
        /// Holds trajectories with more than 70 segments, which cannot be edited here.
        /// </summary>
        private readonly LongTrajectoryView _ReadOnlyTrajectory = new LongTrajectoryView();
        private readonly EasyDataRecView _EasyDataRec = new EasyDataRecView(EasyDataRecView.EDRTypes.CNC);
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        /// <summary>
        /// True while the read-only long view is the active trajectory. It is switched only through
        /// SetTrajectoryType.
        /// </summary>
        private bool _IsReadOnlyTrajectory;
        /// <summary>
        /// Multi-part bookkeeping. The first batch is twice the batch size, and the downloaded
        /// count is the index of the next segment not yet sent.
        /// </summary>
        private int _MultiPartTrajFirstBatch, _MultiPartTrajBatchSize, _MultiPartTrajDownloadedSegments;
        /// <summary>
        /// A trajectory is multi-part only when it is read-only and has more segments than the
        /// first batch. Example: with a first batch of 44, 44 segments go in one part and 45
        /// segments go in several.
        /// </summary>
        private bool IsMultiPartTraj => _IsReadOnlyTrajectory && _ReadOnlyTrajectory.Segments.Count > _MultiPartTrajFirstBatch;

        #endregion

        public Motion_CNC()
        {
            // The named controls must exist before the view below is built, because it takes two
            // of the trajectory's controls.
            InitializeComponent();

            // The CNC view shares the trajectory's end-status box, its end-mode combo and the
            // position filter, so changes to those controls show up in the CNC settings.
            _CNC = new CncView(_Trajectory.EndErrCntStatusTextBox, _Trajectory.EndSegModComboBox, _PosFilt);
            DataContext = _CNC;
            BTN_RefreshAll.Click += (s, e) => _CNC.RefreshAll();
            BTN_ApplyAll.Click += (s, e) => ApplyAllHandler(true);
            BTN_BeginCNC.Click += (s, e) => BeginCncHandler();
            BTN_PauseContinueCNC.Click += (s, e) => _CNC.PauseContinueCNC();
            BTN_StopCNC.Click += (s, e) => _CNC.StopCNC();

            _MotorsStats_Sender.OnDone += GotMotorsStats;
            // After Apply All the trajectory's changed flag is cleared on the UI thread, so
            // leaving the page no longer prompts about those edits.
            _ApplyAll_Sender.OnDone += (r, e) =>
            {
                EnableControls(true);
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => _Trajectory.ClearDataChanged()));
            };
            _CNC_Data_Sender.OnSendEnded += CNC_DataSenderOnFinished;
            _CNC_Data_Sender.OnError += CNC_DataSenderOnError;
            // Before each command is sent, every command containing "PushType" counts as one
            // segment on the progress bar. The first MotorOn marks the end of the trajectory part,
            // since ContinueBeginCNC appends the motor commands after the segments.
            _CNC_Data_Sender.OnBeforeSendNextCommand += command =>
            {
                if (command.Contains("PushType"))
                {
                    _CNC.ProgressBarValue++;
                    if (_IsReadOnlyTrajectory)
                    {
                        Dispatcher.Invoke(DispatcherPriority.Normal,
                            new Action(() => _ReadOnlyTrajectory.DownloadedPBar.Value++));
                    }
                }
                else if (command.Contains("MotorOn"))
                {
                    _SendingTrajectory = false;
                }
            };
            // Batch sends during motion only advance the read-only view's downloaded bar. The main
            // progress bar is left alone.
            _CNC_Cycle_Sender.OnBeforeSendNextCommand += command =>
            {
                if (IsMultiPartTraj && command.Contains("PushType"))
                {
                    Dispatcher.Invoke(DispatcherPriority.Normal,
                        new Action(() => _ReadOnlyTrajectory.DownloadedPBar.Value++));
                }
            };
            // Once Begin succeeds the page re-enables with buttons kept active. On error it
            // re-enables and stops any auto-started recording.
            _CNC_BeginSOM.ServiceEndedEvent += (sender, args) => EnableControls(true, true);
            _CNC_BeginSOM.ErrorEvent += (sender, args) =>
            {
                EnableControls(true);
                if (_EasyDataRec.IsAutoStartRec)
                {
                    _GraphicViewerControl.StopExtAutoRecording();
                }
            };

            // The tab strip is rebuilt in Connect depending on whether the position filter is
            // needed. These three buttons are only the first state.
            TAB_AllTabs.AddButton(CNCStr);
            TAB_AllTabs.AddButton(PosFiltStr);
            TAB_AllTabs.AddButton("Easy Data Recording");
            TAB_AllTabs.ButtonClickedEvent += AllTabsOnButtonClickedEvent;

            // Every axis status starts inactive. AxisMembersChangedHandler later activates only
            // the member axes.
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

            _ReadOnlyTrajectory.Buttons.OnLoad += LoadRequested;
            _ReadOnlyTrajectory.Buttons.OnLoadPredefined += LoadPredefinedRequested;
            _ReadOnlyTrajectory.Buttons.OnSaveAs += SaveAsLongTrajectory;
            // From the read-only view, a user program is generated from the loaded file and not
            // from the editable trajectory.
            _ReadOnlyTrajectory.Buttons.OnUserProgram += () => UserProgramRequestedHandler(_ReadOnlyTrajectory.LoadedFile);

            CC_Trajectory.Content = _Trajectory;
            CTRL_AxisStatuses.NoStatusesLabelVisibility = Visibility.Visible;

            CBOX_Group.SelectedIndex = 0;

            // The page stays disabled and the axis statuses stay hidden until Connect runs.
            HideAndDisableControls();
        }

        #region IMainTool

        /// <summary>
        /// Connect must come before any CNC action, because it sets the axis, the group
        /// availability, the batch sizes and the loaded settings.
        /// </summary>
        public void Connect(string axis)
        {
            _Axis = axis;

            // Group B can be chosen only if the controller reports a CNCBFifo message with
            // MaxArrayIndex above 100. Otherwise the selection falls back to index 0.
            var msg = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("CNCBFifo");
            var isEnableGroupB = msg != null && msg.MaxArrayIndex > 100;
            CBOXITEM_GroupB.IsEnabled = isEnableGroupB;
            if (!isEnableGroupB && CBOX_Group.SelectedIndex == 1)
            {
                CBOX_Group.SelectedIndex = 0;
            }
            // Batch sizes depend on the group's FIFO message, so they are recomputed after the
            // group may have changed.
            InitMultiTrajBatchSize();

            CTRL_AxisStatuses.LabelsVisibility = Visibility.Visible;
            CTRL_AxisStatuses.StatusesVisibility = Visibility.Visible;
            foreach (var label in CTRL_AxisStatuses.LabelsList)
            {
                label.AxisStr = AxisHelper.AxisPostfix;
            }

            // The view connects first, so the member axes the next call reads come from the
            // connected state.
            _CNC.Connect(axis);
            AxisMembersChangedHandler();

            // A missing or unloadable default file leaves the editable trajectory at its defaults.
            // LoadHandler has already shown any load error.
            if (!System.IO.File.Exists(_DefaultFile) || !LoadHandler(_DefaultFile))
            {
                _Trajectory.SetDefaults();
            }
            _Trajectory.IsFeature_3_supported = CommAPIWrapper.IdentityContainer.CNC_Feature_3_Supported;
            // Each Connect keeps a single handler on this event.
            _ReadOnlyTrajectory.OnCloseRequested -= ReadOnlyTrajectoryOnCloseRequested;
            _ReadOnlyTrajectory.OnCloseRequested += ReadOnlyTrajectoryOnCloseRequested;

            // The tab strip is rebuilt so that the position-filter tab exists only when needed. If
            // that tab was selected but no longer exists, or nothing was selected, the CNC tab is
            // chosen instead.
            var lastTab = TAB_AllTabs.SelectedText;
            TAB_AllTabs.ClearButtons();
            TAB_AllTabs.AddButton(CNCStr);
            if (_CNC.NeedPosFilt)
            {
                TAB_AllTabs.AddButton(PosFiltStr);
            }
            else if (string.IsNullOrEmpty(lastTab) || lastTab == PosFiltStr)
            {
                lastTab = CNCStr;
            }
            TAB_AllTabs.AddButton("Easy Data Recording");
            TAB_AllTabs.ClickButton(lastTab);
            // Re-runs the layout choice, since NeedPosFilt can change after connecting and it
            // affects the height threshold.
            Motion_CNC_OnSizeChanged(null, null);

            EnableControls(true);
        }

        /// <summary>
        /// The save is tried first, and its error is held until teardown finishes. A failed save
        /// therefore never stops the senders, statuses and view from disconnecting.
        /// </summary>
        public void Disconnect()
        {
            Exception saveError = null;
            try
            {
                // A read-only trajectory is saved by copying its source file verbatim, because
                // WriteToFile would write the editable trajectory instead.
                if (_IsReadOnlyTrajectory)
                {
                    CopyAllText(_ReadOnlyTrajectory.LoadedFile, _DefaultFile);
                }
                else
                {
                    WriteToFile(_DefaultFile);
                }
            }
            catch (Exception e)
            {
                saveError = e;
            }

            HideAndDisableControls();

            _CNC_Cycle_Sender.Stop();
            _CNC_Data_Sender.Stop();
            foreach (var status in CTRL_AxisStatuses.StatusesList)
            {
                status.Disconnect();
            }
            _CNC.Disconnect();
            _Trajectory.ClearList();
            if (saveError != null)
            {
                ModalDialogHandler.Instance.Show(CNCStr,
                    "Failed saving default CNC file: " + saveError.Message, EDialogTheme.Error);
            }
        }

        public bool IsCanExitPage()
        {
            // Leaving is allowed with no prompt when nothing changed. Otherwise the result is the
            // user's Yes or No.
            return !IsDataChanged() ||
                ModalDialogHandler.Instance.Show(CNCStr,
                    "Are you sure you wish to lose your changes?", EDialogTheme.Error, "Yes", "No");
        }

        public bool IsDataChanged() { return _CNC.DataChanged; }

        public bool IsAllowedConnected() => true;

        public bool DoShowCommunicationCombo() => true;

        public bool DoShowGeneralButtons() => true;

        public bool DoShowAxisCombo() => true;

        /// <summary>
        /// The active axis is updated here and in the CNC view. Member axes and statuses are not
        /// recomputed.
        /// </summary>
        public void AxisChanged(string axis)
        {
            _Axis = axis;
            _CNC.Axis = axis;
        }

        public void ViewChanged(string newView) { }

        #endregion

        #region IRecordingTool

        public void SetGraphicControl(object graphicViewerControl)
        {
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }

        public bool IsGraphicControlEnabledInCurrentView() => true;

        /// <summary>
        /// While another tool holds the shared graphic control, a placeholder text takes its place.
        /// Without forfeit the control is restored.
        /// </summary>
        public void ForfeitGraphicControl(bool doForfeit)
        {
            if (doForfeit)
            {
                CC_DataRec.Content = _FloatingDataRecUsed;
            }
            else
            {
                CC_DataRec.Content = _GraphicViewerControl;
            }
        }
        #endregion

        #region IApplyOrRefreshData

        /// <summary>
        /// The interface-level apply never sends a trajectory, only settings and the clear command.
        /// </summary>
        public void ApplyAll() => ApplyAllHandler(false);

        public void RefreshAll() => _CNC.RefreshAll();

        #endregion
        
        /// <summary>
        /// Called for each performed segment. It keeps about one batch of segments queued ahead of
        /// execution. Example with batch 22 and first batch 44: the downloaded count starts at 44,
        /// segment 21 is ignored, and segment 22 sends segments 44–65 and moves the count to 66.
        /// </summary>
        private void SegmentPerformedForLongCNC(int segment)
        {
            if (!IsMultiPartTraj)
            {
                return;
            }

            // Refill starts only once execution is within one batch of the last segment sent.
            if (segment < _MultiPartTrajDownloadedSegments - _MultiPartTrajBatchSize)
            {
                return;
            }

            // The end index is capped at the segment count. When the trajectory is exhausted the
            // loop body never runs, the list stays empty and nothing is sent.
            var endSegment = Math.Min(_ReadOnlyTrajectory.Segments.Count, _MultiPartTrajDownloadedSegments + _MultiPartTrajBatchSize);
            var bulkList = new List<string>();
            for (int i = _MultiPartTrajDownloadedSegments; i < endSegment; i++)
            {
                bulkList.AddRange(_ReadOnlyTrajectory.Segments[i]);
            }
            // The count moves by a full batch even when the last batch was cut short. After the
            // end, later triggers find an empty range.
            _MultiPartTrajDownloadedSegments += _MultiPartTrajBatchSize;

            if (bulkList.Count > 0)
            {
                _CNC_Cycle_Sender.Send(bulkList);
            }
        }

        /// <summary>
        /// Builds a script file, a project file and a .acnc copy in one folder. With no xmlFile it
        /// uses the current page. With an xmlFile, as from the G-code converter, it uses that file.
        /// With no userProgPath the user picks a folder. A given path is used, and created if
        /// missing.
        /// </summary>
        private void UserProgramRequestedHandler(string xmlFile = null, string userProgPath = null)
        {
            // A controller without the "progheap" mnemonic cannot take generated projects, so
            // generation stops here.
            if (!CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("progheap"))
            {
                ModalDialogHandler.Instance.Show(CNCStr,
                    "Old FW detected.\nIDE+ project creation not supported.\n\nPlease contact Cynevex for support");
                return;
            }
            // Only page-based generation is validated. A converted file has not been loaded into
            // the page, so the page's data is not the source.
            if (xmlFile == null && !IsDataValidDisplayMessageIfNot())
            {
                return;
            }

            string savePath;
            if (userProgPath == null)
            {
                savePath = BrowseDlgHelper.BrowseForFolder("CNC_SaveUserProgramDirectory");
            }
            else if (!System.IO.Directory.Exists(userProgPath))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(userProgPath);
                    savePath = userProgPath;
                }
                catch (Exception e)
                {
                    ModalDialogHandler.Instance.Show(CNCStr,
                        "Failed creating User Program directory: " + e.Message);
                    return;
                }
            }
            else
            {
                savePath = userProgPath;
            }
            // A cancelled browse gives an empty path, which ends the operation silently.
            if (string.IsNullOrEmpty(savePath))
            {
                return;
            }

            try
            {
                // All three files take their names from the folder. A folder named Mill gives
                // Mill.puj2, Mill plus the script extension, and Mill.acnc.
                var baseFileName = System.IO.Path.GetFileNameWithoutExtension(savePath);
                var projectFile = savePath + "\\" + baseFileName + ".puj2";
                var scriptFile = savePath + "\\" + baseFileName + FileData.ExtScript;
                var cncFile = savePath + "\\" + baseFileName + ".acnc";

                // A single confirmation covers all three files. Cancel leaves every existing file
                // untouched.
                if (System.IO.File.Exists(projectFile) || System.IO.File.Exists(scriptFile) || System.IO.File.Exists(cncFile))
                {
                    if (!ModalDialogHandler.Instance.Show(CNCStr,
                            "Project file(s) exist.\nOverwrite all?", EDialogTheme.Error, "Yes", "Cancel"))
                    {
                        return;
                    }
                }

                var strBuilder = new System.Text.StringBuilder();
                strBuilder.Append("//\r\n// CNC program for '").Append(baseFileName).Append("'\r\n//\r\n");
                strBuilder.Append("// Created:\r\n//\r\n");
                strBuilder.Append("//\t\tPC Suite version ").Append(AssemblyVersionContainer.Version).Append("\r\n");
                strBuilder.Append("//\t\tAt ").AppendFormat("{0:f}", DateTime.Now).Append("\r\n");

                // The script is built in this order: header comments, the main line, CNC settings,
                // trajectory, motor enables, motion modes, ABegin and endofmain. Motors must be on
                // and in the CNC mode before ABegin.
                strBuilder.Append("main([10,30],[5,20],[800,1000])").Append("\r\n");
                strBuilder.Append(_CNC.GetUserProgramStr());
                if (xmlFile == null)
                {
                    strBuilder.Append(_Trajectory.GetUserProgramStr(_Axis[0], _Group));
                }
                else
                {
                    var errors = "";
                    // Converting from the file lets errors through as a warning, and generation
                    // continues with whatever text the conversion produced.
                    strBuilder.Append(TrajectoryView.GetUserProgramStrFromXml(xmlFile, CNCStr, _Axis[0], _Group, out errors));
                    if (!string.IsNullOrEmpty(errors))
                    {
                        ModalDialogHandler.Instance.Show(CNCStr,
                            "Conversion complete with errors: " + errors);
                    }
                }
                strBuilder.Append("//\r\n// Enable motors, set motion mode and start motion\r\n//\r\n");

                var memberAxes = _CNC.GetMemberAxes();
                foreach (var axis in memberAxes)
                {
                    strBuilder.Append($"{axis}MotorOn=1\r\n");
                }
                var motionMode = GetMotionMode();
                foreach (var axis in memberAxes)
                {
                    strBuilder.Append($"{axis}MotionMode={motionMode}\r\n");
                }

                strBuilder.Append("ABegin\r\n");

                strBuilder.Append("endofmain\r\n");

                // The script is written first, then the project that lists it, then the .acnc
                // copy. An exception partway leaves the files written so far in place.
                using (var scriptWriter = new System.IO.StreamWriter(scriptFile))
                {
                    scriptWriter.Write(strBuilder.ToString());
                }

                var projectData = new ProjectData(baseFileName, projectFile)
                {
                    FilesList = { new FileData(scriptFile, false, true) }
                };
                ProjectFileHandler.WriteProjectData(projectData);

                // Writes the current page state, or copies the given source file.
                if (xmlFile == null)
                {
                    WriteToFile(cncFile);
                }
                else
                {
                    CopyAllText(xmlFile, cncFile);
                }

                // Success is logged to history rather than shown as a modal dialog.
                ExternalIDE_RecentHandler.Instance.AddRecent(projectFile);

                ModalDialogHandler.Instance.AddToHistory(CNCStr,
                    "User program created successfully at: " + savePath);
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(CNCStr,
                    "Failed saving: " + e.Message);
            }
        }

        /// <summary>
        /// Group 'A' maps to 11 and every other group to 17. The same value is written, sent and
        /// compared against in the non-member check.
        /// </summary>
        private int GetMotionMode()
        {
            return _Group == 'A' ? 11 : 17;
        }

        /// <summary>
        /// Builds one flag per status slot, true where the slot's index is a member axis index, and
        /// connects only those statuses. Example: members at indices 0 and 2 with four slots give
        /// [true, false, true, false].
        /// </summary>
        private void AxisMembersChangedHandler()
        {
            var axesIndices = _CNC.GetMemberAxes().Select(member => member.ToAxisIdx()).ToList();
            var memberAxes = new List<bool>();
            for (int i = 0; i < CTRL_AxisStatuses.StatusesList.Count; i++)
            {
                if (axesIndices.Contains(i))
                {
                    CTRL_AxisStatuses.LabelsList[i].Visibility = Visibility.Visible;
                    CTRL_AxisStatuses.StatusesList[i].Visibility = Visibility.Visible;
                    CTRL_AxisStatuses.StatusesList[i].Connect();
                    memberAxes.Add(true);
                    continue;
                }
                CTRL_AxisStatuses.LabelsList[i].Visibility = Visibility.Collapsed;
                CTRL_AxisStatuses.StatusesList[i].Visibility = Visibility.Collapsed;
                CTRL_AxisStatuses.StatusesList[i].Disconnect();
                memberAxes.Add(false);
            }
            _EasyDataRec.SetMemberAxes(memberAxes);
            _Trajectory.SetMemberAxes(memberAxes);
            // With no member axes, the "no statuses" label is shown in place of the empty list.
            CTRL_AxisStatuses.NoStatusesLabelVisibility = memberAxes.Any(d => d) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Controls stay disabled until the bulk sender's OnDone. The clear command is always
        /// appended, so an apply without a trajectory still empties the group's queue.
        /// </summary>
        private void ApplyAllHandler(bool isSendTrajectory)
        {
            if (!IsDataValidDisplayMessageIfNot())
            {
                return;
            }
            EnableControls(false);

            var bulkList = _CNC.GetApplyAllMessages();
            bulkList.Add($"{_Axis}CNC{_Group}Clear");

            // The trajectory is added only for the button-driven apply and only while the CNC is
            // not in motion, so a running trajectory is not replaced.
            if (isSendTrajectory && !_CNC.IsInMotion)
            {
                var trajectory = GetInitialTrajectory();
                if (trajectory != null)
                {
                    bulkList.AddRange(trajectory);
                }
            }
            
            _ApplyAll_Sender.Send(bulkList);
        }

        /// <summary>
        /// Begin needs valid data, the active axis as a member, and a valid Easy Data Recording
        /// setup. Only then are controls disabled, with the buttons kept active so pause and stop
        /// still work.
        /// </summary>
        private void BeginCncHandler()
        {
            if (!IsDataValidDisplayMessageIfNot())
            {
                return;
            }

            // The active axis letter must be a member. This also ensures the member list is not
            // empty when SendBeginCNC reads its first entry.
            if (!_CNC.GetMemberAxes().Contains(_Axis[0]))
            {
                ModalDialogHandler.Instance.Show(CNCStr,
                    $"Can't initiate CNC motion if PC Suite active{AxisHelper.AxisPostfix} " +
                    $"({_Axis}) is not a member of the CNC motion");
                return;
            }

            var edrMessage = _EasyDataRec.IsDefinedDataRecValid();
            if (!string.IsNullOrEmpty(edrMessage))
            {
                ModalDialogHandler.Instance.Force(CNCStr, "Easy Data Recording: " + edrMessage,
                    EDialogTheme.Error);
                return;
            }

            EnableControls(false, true);
            // When a non-member check was started, ContinueBeginCNC runs later from
            // GotMotorsStats. Otherwise it runs now.
            if (!StartNonMemberAxesMotorsStatsCheckIfNeed())
            {
                ContinueBeginCNC();
            }
        }

        /// <summary>
        /// For every motor axis that is not a member, MotorOn and MotionMode are queued in pairs,
        /// in that order. GotMotorsStats depends on that order. Returns true only when queries were
        /// actually sent.
        /// </summary>
        private bool StartNonMemberAxesMotorsStatsCheckIfNeed()
        {
            var memberAxes = _CNC.GetMemberAxes();
            var bulkList = new List<string>();
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumOfMotorAxes; i++)
            {
                var axis = NumbersHelper.ToAxis(i);
                if (!memberAxes.Contains(axis))
                {
                    bulkList.Add($"{axis}MotorOn");
                    bulkList.Add($"{axis}MotionMode");
                }
            }
            if (bulkList.Count == 0)
            {
                return false;
            }
            
            _MotorsStats_Sender.Send(bulkList);
            return true;
        }

        /// <summary>
        /// Results arrive as MotorOn/MotionMode pairs. A non-member axis that is enabled and
        /// already in this group's motion mode blocks Begin. Example: group 'A' replies "1" then
        /// "11" and the axis is flagged. Replies "1" then "17" pass.
        /// </summary>
        private void GotMotorsStats(List<SyvaZoEventArgs> results, string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                EnableControls(true);
                return;
            }
            var motionMode = GetMotionMode().ToString();
            var wrongAxes = "";
            // Stepping by two with a bound of Count − 1 keeps i + 1 in range. A trailing unpaired
            // result is ignored.
            for (int i = 0; i < results.Count - 1; i += 2)
            {
                if (results[i].MsgReceived == "1" && results[i + 1].MsgReceived == motionMode)
                {
                    // The first character of the sent command is the axis letter, because each
                    // query is built as axis plus mnemonic.
                    wrongAxes += $"{results[i].MsgSent[0]}, ";
                }
            }
            if (!string.IsNullOrEmpty(wrongAxes))
            {
                ModalDialogHandler.Instance.Force(CNCStr,
                    $"The non-member axes: '{wrongAxes.TrimEnd(CncView.CommaTrimmer)}' are enabled in CNC{_Group} motion mode.\n" +
                    $"As a result, it will be wrongly considered as a member\n" +
                    $"Please change its MotionMode before starting CNC{_Group} motion.",
                    EDialogTheme.Error);
                EnableControls(true);
                return;
            }
            ContinueBeginCNC();
        }

        /// <summary>
        /// Builds the full Begin download in this order: settings (all when changed, otherwise only
        /// position filter), clear, trajectory, then MotorOn=1 and MotionMode for each member.
        /// </summary>
        private void ContinueBeginCNC()
        {
            var trajectory = GetInitialTrajectory();
            if (trajectory == null)
            {
                return;
            }

            var beginCNC = new List<string>();
            // The view is read on the UI thread, since this method is also reached from the
            // motor-status sender's completion handler.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (_CNC.DataChanged)
                {
                    beginCNC.AddRange(_CNC.GetApplyAllMessages());
                }
                else
                {
                    beginCNC.AddRange(_CNC.GetPosFiltMessages());
                }
            }));
            beginCNC.Add($"{_Axis}CNC{_Group}Clear");
            beginCNC.AddRange(trajectory);
            var motionMode = GetMotionMode();
            foreach (var axis in _CNC.GetMemberAxes())
            {
                beginCNC.Add($"{axis}MotorOn=1");
                beginCNC.Add($"{axis}MotionMode={motionMode}");
            }

            // The progress maximum counts only the segments in this download. That is the first
            // batch for multi-part trajectories, otherwise the full count.
            _CNC.ProgressBarMaximum = IsMultiPartTraj ? _MultiPartTrajFirstBatch : _IsReadOnlyTrajectory ? _ReadOnlyTrajectory.Segments.Count : _Trajectory.NumOfSegments;
            _CNC.ProgressBarValue = 0;
            _CNC.IsDownloadGood = true;
            _CNC.ProgressBarText = "Downloading CNC trajectory...";
            _CNC.ProgressBarVisibility = Visibility.Visible;
            if (_IsReadOnlyTrajectory)
            {
                if (IsMultiPartTraj)
                {
                    // Seeds the refill bookkeeping so SegmentPerformedForLongCNC continues right
                    // after the first batch.
                    _MultiPartTrajDownloadedSegments = _MultiPartTrajFirstBatch;
                }
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    _ReadOnlyTrajectory.DownloadedPBar.Value = 0;
                    _ReadOnlyTrajectory.DownloadedPBar.Maximum = _ReadOnlyTrajectory.Segments.Count;
                }));
            }

            // Set before sending, so an error during the segments is reported as a failed segment.
            _SendingTrajectory = true;
            _CNC_Data_Sender.Send(beginCNC);
        }

        /// <summary>
        /// Returns the segments for the first download: the first batch of a multi-part trajectory,
        /// the whole read-only trajectory, or the editable trajectory built on the UI thread. The
        /// guarded error branches show a message and re-enable controls before returning null.
        /// </summary>
        private List<string> GetInitialTrajectory()
        {
            List<string> trajectory = null;
            if (IsMultiPartTraj)
            {
                if (_ReadOnlyTrajectory.Segments.Count < _MultiPartTrajFirstBatch)
                {
                    ModalDialogHandler.Instance.Force(CNCStr,
                        "Unexpected long trajectory count.\nPlease contact Cynevex for support.", EDialogTheme.Error);
                    EnableControls(true);
                    return null;
                }
                trajectory = _ReadOnlyTrajectory.GetTrajectory(_MultiPartTrajFirstBatch);
            }
            else if (_IsReadOnlyTrajectory)
            {
                trajectory = _ReadOnlyTrajectory.GetTrajectory();
            }
            else
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(() => trajectory = _Trajectory.GetTrajectory(_Axis, _Group)));
                if (trajectory == null)
                {
                    ModalDialogHandler.Instance.Force(CNCStr,
                        "Unexpected invalid segment error.\nPlease contact Cynevex for support.", EDialogTheme.Error);
                    EnableControls(true);
                    return null;
                }
            }
            return trajectory;
        }

        /// <summary>
        /// Runs when the Begin download finishes. It sets up recording if configured, then sends
        /// Begin either at once or after the recorder confirms it started.
        /// </summary>
        private void CNC_DataSenderOnFinished()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => _Trajectory.ClearDataChanged()));
            _CNC.ProgressBarVisibility = Visibility.Hidden;

            if (_EasyDataRec.IsAutoSetupRec)
            {
                RecDataSetup data = null;
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => data = _EasyDataRec.GetRecordingDataContainer(_Axis)));
                _GraphicViewerControl.SetRecordingData(data);
            }

            // With auto-start, Begin is sent from the recorder's start reply after waiting five
            // percent of the recording time, so the recording captures the motion start. Both
            // handlers are cleared when recording finishes so they do not build up across runs.
            if (_EasyDataRec.IsAutoStartRec)
            {
                _GraphicViewerControl.RecStartReplyReceived += () =>
                {
                    Thread.Sleep(_EasyDataRec.FivePercentOfRecTimeMs);
                    SendBeginCNC();
                };
                _GraphicViewerControl.RecProcessFinished += (isSuccess) =>
                {
                    _GraphicViewerControl.RecStartReplyReceived = null;
                    _GraphicViewerControl.RecProcessFinished = null;
                    if (!isSuccess)
                    {
                        EnableControls(true);
                    }
                };
                _GraphicViewerControl.StartRecordingWithSequentialUpload();
                // Returns so Begin is not sent twice. The recording callback sends it instead.
                return;
            }
            SendBeginCNC();
        }

        /// <summary>
        /// A failure during segment download leaves the bar visible, marked bad, with the failing
        /// segment number taken from the count of PushType commands sent. Later failures just hide
        /// the bar.
        /// </summary>
        private void CNC_DataSenderOnError(string error)
        {
            ModalDialogHandler.Instance.Show(CNCStr, error);
            if (_SendingTrajectory)
            {
                _CNC.IsDownloadGood = false;
                _CNC.ProgressBarText = $"Failed segment #{_CNC.ProgressBarValue}...";
            }
            else
            {
                _CNC.ProgressBarVisibility = Visibility.Hidden;
            }
            EnableControls(true);
        }

        /// <summary>
        /// Begin goes to the first member axis. BeginCncHandler has already made sure the list is
        /// not empty.
        /// </summary>
        private void SendBeginCNC()
        {
            var memberAxes = _CNC.GetMemberAxes();
            _CNC_BeginSOM.SendMessage(memberAxes[0].ToString(), "Begin");
        }

        /// <summary>
        /// CNC settings are checked first. The trajectory is checked only when it is editable,
        /// since read-only trajectories are not validated here.
        /// </summary>
        private bool IsDataValidDisplayMessageIfNot()
        {
            var errStr = _CNC.IsDataValid();
            if (!string.IsNullOrEmpty(errStr))
            {
                ModalDialogHandler.Instance.Show(CNCStr, "CNC: " + errStr);
                return false;
            }
            if (!this._IsReadOnlyTrajectory)
            {
                errStr = _Trajectory.IsTrajectoryValid(false);
                if (!string.IsNullOrEmpty(errStr))
                {
                    ModalDialogHandler.Instance.Show(CNCStr, "Trajectory: Invalid segments detected: " + errStr);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs on the UI thread, so sender callbacks can call it. With keepButtons the button
        /// panel stays usable while everything else is disabled.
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
        /// Used when the page is built and on Disconnect. Every status slot collapses until
        /// AxisMembersChangedHandler shows the members again.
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

        private void CBOX_Group_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The group letter comes from the combo index through the same helper used for motor
            // axes. The tooltips name the matching pause and stop commands.
            this._Group = NumbersHelper.ToAxis(CBOX_Group.SelectedIndex);
            BTN_PauseContinueCNC.ToolTip = $"CNC{_Group}Pause;";
            BTN_StopCNC.ToolTip = $"StopCNC{_Group};";

            // Each group has its own FIFO message, so batch sizes follow the group.
            this.InitMultiTrajBatchSize();

            _CNC.SetActiveGroup(this._Group);
            _EasyDataRec.SetActiveGroup(this._Group);
        }

        /// <summary>
        /// Batch size is floor(MaxArrayIndex / 20 × 0.45) when the group's FIFO message exists,
        /// otherwise 100. The first batch is always double that. Example: MaxArrayIndex 1000 gives
        /// floor(22.5) = 22, so the first batch is 44.
        /// </summary>
        private void InitMultiTrajBatchSize()
        {
            _MultiPartTrajBatchSize = 100;
            var msg = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic($"CNC{_Group}FIFO");
            if (msg != null)
            {
                _MultiPartTrajBatchSize = (int)Math.Floor(msg.MaxArrayIndex / 20.0 * 0.45);
            }
            _MultiPartTrajFirstBatch = _MultiPartTrajBatchSize * 2;
        }

        private void AllTabsOnButtonClickedEvent(object sender, SimpleEvent_EventArgs args)
        {
            // The choice is saved so the narrow layout can restore it after a resize.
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
            }
        }

        /// <summary>
        /// Above the height threshold (1060 with the position filter, 945 without) all panes show
        /// side by side. Below it the tab strip shows one pane and restores the saved tab. Connect
        /// calls this with null arguments.
        /// </summary>
        private void Motion_CNC_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (double.IsNaN(ActualHeight))
            {
                return;
            }
            var minHeight = _CNC.NeedPosFilt ? 1060 : 945;
            if (ActualHeight > minHeight)
            {
                TAB_AllTabs.Visibility = Visibility.Collapsed;
                TAB_Cnc.Visibility = Visibility.Visible;
                DP_2.Visibility = _CNC.NeedPosFilt ? Visibility.Visible : Visibility.Collapsed;
                DP_3.Visibility = Visibility.Visible;
                CC_1.Content = _CNC;
                CC_2.Content = _CNC.NeedPosFilt ? _PosFilt : null;
                CC_3.Content = _EasyDataRec;
            }
            else
            {
                TAB_AllTabs.Visibility = Visibility.Visible;
                TAB_Cnc.Visibility = Visibility.Collapsed;
                DP_2.Visibility = Visibility.Collapsed;
                DP_3.Visibility = Visibility.Collapsed;
                CC_2.Content = null;
                CC_3.Content = null;
                TAB_AllTabs.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(CNC_LastTab, CNCStr));
            }
        }

        private void LoadRequested()
        {
            // Only the editable trajectory can have unsaved edits, so only it asks for approval
            // before being replaced.
            if (!_IsReadOnlyTrajectory && !_Trajectory.ApproveChangeAll())
            {
                return;
            }
            // Files other than .acnc go through the G-code converter inside LoadHandler.
            string selectedFile = BrowseDlgHelper.GetFileOpen(
                "Cynevex CNC File (*.acnc)|*.acnc|" +
                "All G-code File Types|*.m;*.apt;*.nc;*.cnc;*.ncc;*.ecs;*.cnc;*.tap;*.NC;*.NCC;*.fnc;*.dnc;*.ncg;*.gc;*.fan;*.fgc;*.din;*.txt;*.xpi;*.hnc;*.h;*.i;*.ncp;*.min;*.GCD;*.rol;*.mpr;*.ply;*.OUT;*.eia;*.plt;*.gcd;*.ncd;*.sbp;*.mpf",
                "CNC_BrowseLoad_StartDirectory");
            if (!string.IsNullOrEmpty(selectedFile))
            {
                LoadHandler(selectedFile);
            }
        }

        private void LoadPredefinedRequested()
        {
            if (!_IsReadOnlyTrajectory && !_Trajectory.ApproveChangeAll())
            {
                return;
            }
            var dialog = new SelectFileDialog("PCSuiteData\\PredefinedCNCTrajectory", ".acnc")
            {
                Title = "Predefined CNC Trajectory",
                Owner = Application.Current.MainWindow,
                Top = Application.Current.MainWindow.Top + 392,
                Left = Application.Current.MainWindow.Left + 258,
            };
            dialog.ShowDialog();
            if (dialog.SelectedFile != null)
            {
                LoadHandler(dialog.SelectedFile.FilePath);
            }
        }

        /// <summary>
        /// A long trajectory is saved by copying its loaded source file verbatim once the CNC
        /// settings pass validation.
        /// </summary>
        private void SaveAsLongTrajectory()
        {
            var fileName = GetSaveAsFileCheckIfDataValid();
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            try
            {
                CopyAllText(_ReadOnlyTrajectory.LoadedFile, fileName);
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(CNCStr,
                    "Failed saving: " + e.Message);
            }
        }

        /// <summary>
        /// Reads the whole source into memory, then creates or overwrites the destination.
        /// Exceptions go to the caller.
        /// </summary>
        private static void CopyAllText(string sourceFile, string destinationFile)
        {
            string allText;
            using (var reader = new System.IO.StreamReader(sourceFile))
            {
                allText = reader.ReadToEnd();
            }
            using (var writer = new System.IO.StreamWriter(destinationFile))
            {
                writer.Write(allText);
            }
        }

        /// <summary>
        /// Returns an empty string when validation fails, so callers treat it like a cancelled
        /// dialog.
        /// </summary>
        private string GetSaveAsFileCheckIfDataValid()
        {
            if (!IsDataValidDisplayMessageIfNot())
            {
                return string.Empty;
            }
            return BrowseDlgHelper.GetFileSave("CNC File|*.acnc",
                "CNC_BrowseSave_StartDirectory");
        }

        private void SaveAsHandler()
        {
            var fileName = GetSaveAsFileCheckIfDataValid();
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            try
            {
                WriteToFile(fileName);
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(CNCStr,
                    "Failed saving: " + e.Message);
            }
        }

        /// <summary>
        /// The Version node is written first, and LoadHandler requires it. The document is ended in
        /// finally so the writer is closed even if a view throws while writing.
        /// </summary>
        private void WriteToFile(string fileName)
        {
            XmlTextWriterExt xmlWriter = null;
            try
            {
                xmlWriter = new XmlTextWriterExt(fileName, CNCStr);
                xmlWriter.WriteNode(_VersionStr, _CNC_FileVersion.ToString(), _CNC_FileVersion);

                _CNC.WriteToXml(xmlWriter);
                _Trajectory.WriteToXml(xmlWriter);
                _EasyDataRec.WriteToXml(xmlWriter);
            }
            finally
            {
                xmlWriter?.EndDocument();
            }
        }

        /// <summary>Load CNC settings from chosen XML.</summary>
        /// <param name="fileName">XML file name</param>
        private bool LoadHandler(string fileName)
        {
            // Any file other than .acnc is converted first. Null means the conversion was
            // cancelled or produced no file.
            fileName = ConvertFromG_IfNeed(fileName);
            if (fileName == null)
            {
                return false;
            }

            try
            {
                var xmlHandler = new XmlHandler(fileName);
                  
                var nodeList = xmlHandler.GetXmlNodeByName(CNCStr + "/" + _VersionStr);
                if (nodeList.Count == 0)
                {
                    throw new FormatException("Invalid file: Version isn't found");
                }
                // A version that cannot be parsed appears as 0 in the message, because TryParse
                // leaves the out value at 0.
                if (!int.TryParse(nodeList[0].InnerText, out int version) ||
                    version != _CNC_FileVersion)
                {
                    throw new FormatException("Invalid file version: " + version + " (expected: " + _CNC_FileVersion + ")");
                }
                // Settings and recording data load before the trajectory, so an exception while
                // reading the trajectory leaves them already updated.
                _CNC.ReadFromXml(CNCStr, xmlHandler);
                _EasyDataRec.ReadFromXml(CNCStr, xmlHandler);

                var nodesList = xmlHandler.GetXmlNodeByName("CNC/TrajectoryView/Segment");
                // More than 70 segments selects the read-only long view. The user program is
                // generated up front, and any conversion error aborts the load.
                if (nodesList.Count > 70)
                {
                    var errors = "";
                    var userProgram = TrajectoryView.GetUserProgramStrFromXml(fileName, CNCStr, _Axis[0], _Group, out errors);
                    if (!string.IsNullOrEmpty(errors))
                    {
                        throw new FormatException(errors);
                    }

                    _ReadOnlyTrajectory.LoadLongTragectory(CNCStr, xmlHandler, userProgram, fileName);
                    SetTrajectoryType(true);
                }
                else
                {
                    _Trajectory.ReadFromXml(fileName, CNCStr, xmlHandler);
                    SetTrajectoryType(false);
                }
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(CNCStr,
                    "Failed loading: " + e.Message);
                return false;
            }
            return true;
        }

        private void SetTrajectoryType(bool isLong)
        {
            // The shown view and the flag change together, because IsMultiPartTraj and the load,
            // save and send paths all read the flag.
            CC_Trajectory.Content = isLong ? _ReadOnlyTrajectory : (object)_Trajectory;
            _IsReadOnlyTrajectory = isLong;
        }

        /// <summary>
        /// Closing the read-only view goes back to an editable trajectory at its defaults.
        /// </summary>
        private void ReadOnlyTrajectoryOnCloseRequested()
        {
            SetTrajectoryType(false);
            _Trajectory.SetDefaults();
        }

        private string ConvertFromG_IfNeed(string fileName)
        {
            // The extension check ignores case. Other files open the converter dialog.
            if (System.IO.Path.GetExtension(fileName)?.ToLower() == ".acnc")
            {
                return fileName;
            }

            var converter = new ConvertFromG
            {
                Owner = Application.Current.MainWindow,
                Top = Application.Current.MainWindow.Top + 100,
                Left = Application.Current.MainWindow.Left + 100,
            };
            converter.SetSourceFile(fileName);
            converter.ShowDialog();
            // An empty result means the user cancelled or the conversion failed, and the load
            // stops.
            if (string.IsNullOrEmpty(converter.ResultFile))
            {
                return null;
            }
            if (converter.AlsoCreateUserProg)
            {
                UserProgramRequestedHandler(converter.ResultFile, converter.UserProgPath);
            }
            // Over 70 segments the result loads read-only. A user program is offered only when the
            // converter did not already create one.
            if (converter.NumOfSegments > 70)
            {
                var message = $"Converted file contains {converter.NumOfSegments} segments, and can't be edited in PCSuite.\n" +
                              "The trajectory will be loaded read-only.\n";
                if (converter.AlsoCreateUserProg)
                {
                    ModalDialogHandler.Instance.Force(CNCStr,
                        message + "Note: User Program has been created.", EDialogTheme.Warning);
                }
                else if (ModalDialogHandler.Instance.Show(CNCStr,
                    message + "It's possible to generate a User Program.\nGenerate?", EDialogTheme.Warning, "Yes", "No"))
                {
                    UserProgramRequestedHandler(converter.ResultFile);
                }
            }
            // The converted .acnc path is returned to LoadHandler, which loads it like any saved
            // file.
            return converter.ResultFile;
        }
    }
}
