/*
 * Hosts the editor for per-axis block-diagram schemes and drives the whole compile, build and
 * download chain for the controller. The constructor wires events from the status bar, the diagram
 * model, the compiler, the downloader and the bulk senders, then restores the last axis and last
 * open file from settings. A build with download runs as a chain of callbacks: ProcessDCC, then
 * _CtoBin.BuildBIN, DoneCtoBIN, _GetPrereq, GotPrereqs, the optional disabling senders,
 * ContinueDownload, _BINtoController and DoneBIN_download. Each step starts only from the previous
 * step's callback, and all of them share _PP, _Operation and _OperTime. TasksRunning marks any
 * step in progress, and the edit or tune mode of each axis lives in DCModeManager, which this
 * control mirrors through GoToEditMode and GoToTuneMode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SyvaZo;
using SyvaZo.Services;
using DrawControl.Blocks;
using DrawControl.DiagramSettings;
using DrawControl.Enums;
using DrawControl.Find;
using DrawControl.HierarchicalLevels;
using DrawControl.Interfaces;
using DrawControl.Models;
using DrawControl.Utilities;
using DrawControl.Watch;
using DrawControl.Watch.Views;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;
using QualaTix;
using DrawControl.Views;
using MindFusion.Diagramming.Wpf;
using SyvaZo.Shared;
using System.Threading;
using System.Windows.Threading;
using DrawControl.Modes.General;
 
namespace DrawControl
{
    public partial class DCControl : StyledUserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Letter of the scheme axis being edited; "A" is only the value before the constructor
        /// restores the saved axis.
        /// </summary>
        private string _SchemeAxis = "A";
        /// <summary>
        /// Starts in edit mode; OnDCModeChanged and the two GoTo methods keep it in step with
        /// DCModeManager.
        /// </summary>
        private bool _IsEdit = true;
        public DCDiagramControlM DiagramM { get; } = new DCDiagramControlM();
        /// <summary>
        /// Builds the BIN image from compiled output; its OnDone callback is DoneCtoBIN, which
        /// continues the chain.
        /// </summary>
        private readonly CtoBIN _CtoBin = new CtoBIN();
        /// <summary>
        /// Sends the BIN image to the controller; OnDone is DoneBIN_download and OnProgress feeds
        /// DlProgressVal.
        /// </summary>
        private readonly BINtoController _BINtoController = new BINtoController();
        /// <summary>
        /// Block dialogs opened while their scheme is in tune mode, as tracked by
        /// OnBlockDialogClosedOrOpen; they are closed on disconnect and on an axis change.
        /// </summary>
        private readonly List<Window> _OpenBlockDialogWindows = new List<Window>();
        /// <summary>
        /// Reads the user program status, then MotorOn and DrawMode for every axis before a
        /// download; GotPrereqs reads the replies by their position in this request.
        /// </summary>
        private readonly BulkSender _GetPrereq = new BulkSender(true) { SuppressErrorMessage = true };
        /// <summary>
        /// Sends the halt and motor-off commands that GotPrereqs collects after the user confirms.
        /// </summary>
        private readonly BulkSender _DisableUpAndMotors = new BulkSender(true) { SuppressErrorMessage = true };
        /// <summary>
        /// Sends the draw-mode disabling commands, after the program and motors have been handled.
        /// </summary>
        private readonly BulkSender _DisableDrawMode = new BulkSender(true) { SuppressErrorMessage = true };
        /// <summary>
        /// Sends the erase command; the OnDone lambda in the constructor ends the operation and
        /// logs the result.
        /// </summary>
        private readonly SendPasswordCmd _EraseDC = new SendPasswordCmd();
        /// <summary>
        /// Fixed three slots, filled on first use by CreateLazyWatchWnd; loops over this array skip
        /// slots that are still null.
        /// </summary>
        private DrawWatchWnd[] _WatchWndsArr = new DrawWatchWnd[WatchWindowsDataMngr.NumOfWatchWindows];
        /// <summary>
        /// True only while the constructor runs, so SetSchemeAxis skips the offline combo-box
        /// redirect during startup.
        /// </summary>
        private bool _IsInit = true;

        public static string ToolNameL => QualaTix.MenuIcons.S_TuneDraw;

        #region notified

        /// <summary>
        /// Raised when a download or erase task starts; each watch window created by
        /// CreateLazyWatchWnd subscribes its OnDownloading here.
        /// </summary>
        public Action DrawControlDlStarted { get; set; }
        /// <summary>
        /// Raised by EndOperation; the constructor subscribes ReadDBFile, so the db file is read
        /// again after every download or erase.
        /// </summary>
        public Action DrawControlDlEnded  { get; set; }
        /// <summary>
        /// Relays DiagramM's request, with the chart index and the value the diagram passes, to
        /// whoever hosts this control.
        /// </summary>
        public Action<int, int> AddToFloatingChart { get; set; }
        public Action<int, int> AddToFloatingGraphicStatus { get; set; }
        public Action<int> SetTrigger { get; set; }

        /// <summary>
        /// Setting this raises PropertyChanged but does not switch the scheme; SetSchemeAxis does
        /// that and updates the diagram and status bar too.
        /// </summary>
        public string SchemeAxis
        {
            get { return _SchemeAxis;}
            set
            {
                // Skipping equal values keeps bindings from being notified for a repeated
                // assignment.
                if (SchemeAxis == value) { return; }
                _SchemeAxis = value;
                OnPropertyChanged(nameof(SchemeAxis));
            }
        }

        private bool _OfflineMode;

        public bool OfflineMode
        {
            get { return _OfflineMode; }
            set { _OfflineMode = value; OnPropertyChanged(nameof(OfflineMode)); }
        }

        public bool IsEdit
        {
            get { return _IsEdit; }
            set { _IsEdit = value; OnPropertyChanged(nameof(IsEdit)); }
        }

        private bool _IsAdmin;

        public bool IsAdmin
        {
            get { return _IsAdmin; }
            set { _IsAdmin = value; OnPropertyChanged(nameof(IsAdmin)); }
        }

        private bool _CurrentSchemeIsNotSupportedByController;

        public bool CurrentSchemeIsNotSupportedByController
        {
            get { return _CurrentSchemeIsNotSupportedByController; }
            set { _CurrentSchemeIsNotSupportedByController = value; OnPropertyChanged(nameof(CurrentSchemeIsNotSupportedByController)); }
        }

        private bool _BlockEditWndOpen;

        public bool BlockEditWndOpen
        {
            get { return _BlockEditWndOpen; }
            set { _BlockEditWndOpen = value; OnPropertyChanged(nameof(BlockEditWndOpen)); }
        }
        
        /// <summary>
        /// A scheme set counts as loaded once it has a path; an empty path stands for an untitled
        /// set named "Untitled".
        /// </summary>
        public bool DCSFileLoaded => !string.IsNullOrEmpty(DCSFilePath);
        public string DCSFileName => !string.IsNullOrEmpty(DCSFilePath) ? Path.GetFileName(DCSFilePath) : "Untitled";

        private string _DCSFilePath;

        /// <summary>
        /// Every assignment, including the ones made by Save and New, clears the modified flag and
        /// stores the path as the last open file, so the next startup reopens it; assigning ""
        /// makes the next startup open nothing.
        /// </summary>
        public string DCSFilePath
        {
            get { return _DCSFilePath; }
            set
            {
                _DCSFilePath = value;
                ClearDataChanged();
                SettingsHandler.Instance.SetSettingsData("DrawControl_LastOpenFile", value);
                OnPropertyChanged(nameof(DCSFilePath));
                OnPropertyChanged(nameof(DCSFileName));
                OnPropertyChanged(nameof(DCSFileLoaded));
            }
        }

        private bool _TasksRunning;

        public bool TasksRunning
        {
            get { return _TasksRunning; }
            // Each change resets the progress value to 0 and pushes the state to the status bar,
            // so a new operation always starts its progress from zero.
            set { _TasksRunning = value; DlProgressVal = 0; CTRL_Status.TasksRunning = value; OnPropertyChanged(nameof(TasksRunning)); }
        }

        private int _DlProgressVal;

        public int DlProgressVal
        {
            get { return _DlProgressVal; }
            set { _DlProgressVal = value; OnPropertyChanged(nameof(DlProgressVal)); }
        }
        
        private bool _WorkspaceEnabled;

        public bool WorkspaceEnabled
        {
            get { return _WorkspaceEnabled; }
            set { _WorkspaceEnabled = value; OnPropertyChanged(nameof(WorkspaceEnabled)); }
        }

        private bool _ShowStatuses;

        public bool ShowStatuses
        {
            get { return _ShowStatuses; }
            set { _ShowStatuses = value; OnPropertyChanged(nameof(ShowStatuses)); }
        }

        private bool _InvalidLibraryFile;

        public bool InvalidLibraryFile
        {
            get { return _InvalidLibraryFile; }
            set { _InvalidLibraryFile = value; OnPropertyChanged(nameof(InvalidLibraryFile)); }
        }

        /// <summary>
        /// Read from DCModeManager on each access and never notified, so bindings to it do not
        /// refresh on a mode change.
        /// </summary>
        public bool InTuneMode => DCModeManager.Instance.IsTuneMode(SchemeAxis);

        #endregion

        /// <summary>
        /// F7 is listed so a host can send it through HandleDebugShortcuts, where it triggers a
        /// compile for admin users.
        /// </summary>
        public static List<System.Windows.Input.Key> DebugKeys { get; } = new List<Key> {Key.F7};

        public BlocksExplorerM BlocksExpM { get; }

        /// <summary>
        /// Reading one of these accessors creates and stores the window on first use, so merely
        /// reading it has a side effect.
        /// </summary>
        private DrawWatchWnd _DrawWatchWnd_1 => _WatchWndsArr[0] ?? CreateLazyWatchWnd(0);
        private DrawWatchWnd _DrawWatchWnd_2 => _WatchWndsArr[1] ?? CreateLazyWatchWnd(1);
        private DrawWatchWnd _DrawWatchWnd_3 => _WatchWndsArr[2] ?? CreateLazyWatchWnd(2);

        /// <summary>
        /// Static, so it is shared by every instance; ReadDBFile sets it and leaves it null when
        /// the db file could not be read.
        /// </summary>
        public static DBFileData DBFileData = null;

        /// <summary>
        /// True after HandleExecutionOrder has drawn execution numbers; the DataChanged handler
        /// hides them on the next change.
        /// </summary>
        private bool _ShowExecutionOrder;
        private readonly UIValidator _UIValidator;

        #region hierarchical

        /// <summary>
        /// The hierarchy level currently shown for the current axis; it changes as the user moves
        /// into and out of subsystems.
        /// </summary>
        private IHierarchical CurrentHItem => DiagramM.CurrentDiagramTree.CurrentHItem;

        #endregion

        /// <summary>
        /// The explorer is built before InitializeComponent. If it throws, or reports an empty
        /// blocks type or category, a forced dialog shows the message and WorkspaceEnabled stays
        /// false, but construction goes on so the control still appears. Event wiring needs the
        /// named child controls, so it follows InitializeComponent, and the last file is restored
        /// only after the axis and user type have been applied.
        /// </summary>
        public DCControl()
        {
            try
            {
                BlocksExpM = new BlocksExplorerM(this);

                if (string.IsNullOrEmpty(BlocksExpM.SelectedBlocksType))
                {
                    throw new Exception(Local.DCControl_SelectedBlocksTypeEmpty);
                }

                if (string.IsNullOrEmpty(BlocksExpM.SelectedCategory))
                {
                    throw new Exception(Local.DCControl_SelectedCategoryEmpty);
                }
            }
            catch (Exception e)
            {
                // Leaves the workspace disabled instead of failing construction; the last file is
                // then not reopened below.
                WorkspaceEnabled = false;
                ModalDialogHandler.Instance.Force(ToolNameL, e.Message);
            }

            InitializeComponent();
            TBLOCK_CorruptedLib.Text = Local.Format(Local.DCControl_CorruptedLibraryFile, VersionProvider.CompanyStr);

            _UIValidator = new UIValidator(this);

            DataContext = this;

            // PreviewKeyDown tunnels down from this control, so shortcuts are seen before any
            // child such as the diagram or terminal handles the key.
            PreviewKeyDown += (s, e) => { HandleShortcut(e.Key); };

            CTRL_Status.TryGoTune += TryGoToTune;
            CTRL_Status.TrySetSchemeAxis += SetSchemeAxis;
            CTRL_Status.DCModeChanged += OnDCModeChanged;
            CTRL_Status.UserTypeChanged += OnUserTypeChanged;
            CTRL_Status.ShowOutputChangedOnTune += DiagramM.ShowOutputChangedOnTune;
            CTRL_OfflineAboutManager.OfflineAboutEvent += OfflineAboutEvent;

            SetWorkOffline();
            
            DiagramM.IsPageHiddenChanged += OnIsPageHiddenChanged;
            DiagramM.OnInfo += (infoMsg) => { CTRL_InfoRegion.AddItem(infoMsg, DCInfoRegion.LogItemType.Info); };
            DiagramM.SubsystemBlockNameChanged += () => { UpdateSubsystemController(); };
            DiagramM.CurrentHItemChanged += OnCurrentHItemChanged;
            DiagramM.BlockDialogClosedOrOpened += OnBlockDialogClosedOrOpen;
            DiagramM.AddToFloatingChart += (chartIdx, ccc) => { AddToFloatingChart?.Invoke(chartIdx, ccc);};
            DiagramM.AddToFloatingGraphicStatus += (wndIdx, ccc) => { AddToFloatingGraphicStatus?.Invoke(wndIdx, ccc);};
            DiagramM.SetTrigger += (ccc) => { SetTrigger?.Invoke(ccc);};
            
            IDManager.Instance.BlocksCapacityWarning += (DCInfoRegion.LogItem w) => { CTRL_InfoRegion.AddItem(w); };

            // Any change while execution numbers are shown hides them, because the numbers no
            // longer match the edited diagram.
            DCModeManager.Instance.OnDataChanged += (isChanged) =>
            {
                if (isChanged && _ShowExecutionOrder)
                {
                    DiagramM.HideExecutionOrder();
                    _ShowExecutionOrder = false;
                }
            };

            _CtoBin.OnDone = DoneCtoBIN;
            _CtoBin.OnLog += (l) => { CTRL_InfoRegion.AddItem(l, DCInfoRegion.LogItemType.Info); };

            _BINtoController.OnDone = DoneBIN_download;
            _BINtoController.OnProgress += (p) => { DlProgressVal = p; };
            _BINtoController.OnLog += (l) => { CTRL_InfoRegion.AddItem(l, DCInfoRegion.LogItemType.Info); };

            _GetPrereq.OnDone += GotPrereqs;
            _DisableUpAndMotors.OnDone += DoneDisableUpAndMotors;
            _DisableDrawMode.OnDone += DoneDisableDrawMode;
            // The erase reports an empty state on success and an error text otherwise;
            // EndOperation runs first in both cases.
            _EraseDC.OnDone += (state) =>
            {
                EndOperation();
                var isError = !string.IsNullOrEmpty(state);
                state = isError
                    ? Local.Format(Local.DCControl_FailedErasingDrawControl, state)
                    : Local.DCControl_DrawControlSuccessfullyErasedFromController;
                CTRL_InfoRegion.AddItem(state, isError ? DCInfoRegion.LogItemType.Error : DCInfoRegion.LogItemType.Status);
            };

            // Restores the saved axis, or "A" when none is stored; _IsInit is still true, so the
            // offline combo-box redirect in SetSchemeAxis is skipped.
            SetSchemeAxis(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("DrawControl_LastSchemeAxis", "A"));
            OnUserTypeChanged();
            // The last file is reopened only when the workspace is enabled at this point. A path
            // that no longer exists is logged once and removed from settings, so it is not
            // reported again on the next start.
            if (WorkspaceEnabled)
            {
                var lastOpenFile = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("DrawControl_LastOpenFile", "");
                if (File.Exists(lastOpenFile))
                {
                    OpenFile(lastOpenFile);
                    UpdateSubsystemController();
                }
                else
                {
                    if (!string.IsNullOrEmpty(lastOpenFile))
                    {
                        CTRL_InfoRegion.AddItem(Local.Format(Local.DCControl_LastWorkingFileNotFound, lastOpenFile), DCInfoRegion.LogItemType.Error);
                        SettingsHandler.Instance.SetSettingsData("DrawControl_LastOpenFile", "");
                    }
                }
            }

            // The combo lists axis indices 0 through 11 as axis strings. Its selection is set
            // before the SelectionChanged handler is attached, so the initial selection does not
            // call SetSchemeAxis a second time.
            for (int i = 0; i < 12; i++)
            {
                CBOX_Axis.Items.Add(SyvaZoAxisHelper.ToAxisStr(i));
            }
            
            CBOX_Axis.SelectedIndex = SyvaZoAxisHelper.ToAxisIdx(SchemeAxis);
            CBOX_Axis.SelectionChanged += (s, e) => { SetSchemeAxis(CBOX_Axis.SelectedItem.ToString()); };

            // Every download or erase that ends through EndOperation also rereads the db file
            // through this subscription.
            DrawControlDlEnded += ReadDBFile;
            _IsInit = false;
        }

        /// <summary>
        /// A request from the status bar to enter tune mode goes through UI validation with its
        /// flag set to true instead of switching mode directly.
        /// </summary>
        private void TryGoToTune()
        {
            _UIValidator.VerifyUI(true);
        }

        /// <summary>
        /// Evaluated only while connected, and otherwise left as it is. Example: with
        /// DrawNumOfSchemes = 4 the controller takes axis indices 0 to 3, so a scheme at index 4
        /// gives 4 &gt; 3 and is flagged.
        /// </summary>
        private void HandleNotSupportedScheme()
        {
            if (CommAPIWrapper.Instance.IsConnected)
            {
                CurrentSchemeIsNotSupportedByController =
                    SyvaZoAxisHelper.ToAxisIdx(SchemeAxis) > CommAPIWrapper.IdentityContainer.DrawNumOfSchemes - 1;
            }
        }

        /// <summary>
        /// Outside tune mode the block explorer is enabled only when the saved settings say the
        /// user is an admin; the watch data manager is told the axis is in edit mode.
        /// </summary>
        public void GoToEditMode()
        {
            IsEdit = true;
            DiagramM.GoToEditMode();
            if(BlocksExpM != null)
            {
                BlocksExpM.IsToolEnable = DiagramSettingsManager.Instance.LoadSettings().UserType == UserTypes.Admin;
            }
            WatchWindowsDataMngr.Instance.ChangeMode(SchemeAxis, DCModes.Edit);
        }

        /// <summary>
        /// Tune mode disables the block explorer and rereads the db file, so watch entries use the
        /// addresses from the downloaded image, then refreshes each open watch window's status and
        /// hides execution numbers.
        /// </summary>
        public void GoToTuneMode()
        {
            IsEdit = false;
            BlocksExpM.IsToolEnable = false;
            DiagramM.GoToTuneMode();
            ReadDBFile();
            WatchWindowsDataMngr.Instance.ChangeMode(SchemeAxis, DCModes.Tune);
            for (int i = 0; i < _WatchWndsArr.Length; i++)
            {
                _WatchWndsArr[i]?.UpdateStatusHandler();
            }
            DiagramM.HideExecutionOrder();
        }

        /// <summary>
        /// The level bar shows the diagram tree of the current axis; the tree index is the axis
        /// index returned by SyvaZoAxisHelper.
        /// </summary>
        public void UpdateSubsystemController()
        {
            SL_SystemLevel.DiagramsTree = DiagramM.DiagramsTrees[SyvaZoAxisHelper.ToAxisIdx(SchemeAxis)];
            SL_SystemLevel.Refresh();
        }

        /// <summary>
        /// Does nothing while the block library is invalid. The controller must list a "DrawMode"
        /// message and report ProductType 10; otherwise the workspace is disabled, an error is
        /// logged and the disabled notice is shown.
        /// </summary>
        public void Connect(string axis)
        {
            if (InvalidLibraryFile)
            {
                return;
            }
            
            OfflineMode = false;
            TasksRunning = false;

            if(!CommAPIWrapper.Instance.MessagesContainer.Contains("DrawMode") || CommAPIWrapper.IdentityContainer.ProductType != 10)
            {
                ShowStatuses = false;
                WorkspaceEnabled = false;
                CTRL_InfoRegion.AddItem(Local.DCControl_DrawControlIsNotSupportedByTheConnectedController, DCInfoRegion.LogItemType.Error);
                CTRL_ToolDisabled.Visibility = Visibility.Visible;
                return;
            }
            ShowStatuses = true;
            CTRL_ToolDisabled.Visibility = Visibility.Collapsed;
            WorkspaceEnabled = true;
            DiagramM.Connect(SchemeAxis);
            // The terminal connects on the axis passed in, while the diagram and the status bar
            // use SchemeAxis.
            CTRL_Terminal.Connect(axis);
            CTRL_Status.Connect(SchemeAxis);
            ReadDBFile();
            HandleNotSupportedScheme();
        }

        /// <summary>
        /// Stores the new window in its slot and subscribes it to DrawControlDlStarted, so the
        /// window knows when a download begins.
        /// </summary>
        private DrawWatchWnd CreateLazyWatchWnd(int wndIdx)
        {
            _WatchWndsArr[wndIdx] = new DrawWatchWnd(wndIdx);
            DrawControlDlStarted += _WatchWndsArr[wndIdx].OnDownloading;
            return _WatchWndsArr[wndIdx];
        }

        /// <summary>
        /// The db file sits next to the scheme file, with "db" appended to the full path, for
        /// example "motor.adcs" becomes "motor.adcsdb". Without a path nothing changes; when
        /// reading fails, DBFileData becomes null and the watch windows are not updated.
        /// </summary>
        private void ReadDBFile()
        {
            if(string.IsNullOrEmpty(DCSFilePath))
            {
                return;
            }

            DBFileData = DBFileMngr.ReadDBFile(DCSFilePath + "db");
            if(DBFileData == null)
            {
                return;
            }

            WatchWindowsDataMngr.Instance.UpdateEntriesAddress();
            UpdateWatchWndsEntries();
        }

        public void SetPCSuiteAxis(string axis)
        {
            CTRL_Terminal.Axis = axis;
        }

        /// <summary>
        /// An untitled set whose trees are all empty never counts as changed, so New or Open on a
        /// blank workspace asks nothing; any other set relies on DCModeManager's flag.
        /// </summary>
        public bool DataChanged()
        {
            if(!DCSFileLoaded)
            {
                if(DiagramM.DiagramsTrees.All(d => d.IsEmpty))
                {
                    return false;
                }
            }

            return DCModeManager.Instance.DataChanged;
        }

        #region shortcuts

        public void HandleDebugShortcuts(Key key)
        {
            HandleShortcut(key);
        }

        #endregion

        /// <summary>
        /// Returns the control to offline editing: every scheme is put back in edit mode, the combo
        /// box follows the current axis and the watch data manager is disconnected.
        /// </summary>
        public void Disconnect()
        {
            // Close Modal Block Dialogs
            while (_OpenBlockDialogWindows.Count > 0)
            {
                _OpenBlockDialogWindows.First().Close();
            }

            CurrentSchemeIsNotSupportedByController = false;
            OfflineMode = true;
            WorkspaceEnabled = true;
            DiagramM.Disconnect();
            CTRL_Terminal.Disconnect();
            CTRL_Status.Disconnect();
            DCModeManager.Instance.SetAllToEdit();
            GoToEditMode();
            CBOX_Axis.SelectedItem = SchemeAxis;
            ShowStatuses = false;
            CTRL_ToolDisabled.Visibility = Visibility.Collapsed;
            WatchWindowsDataMngr.Instance.Disconnect();

            // A download still running when the link drops cannot finish, so it is logged as
            // failed with "Timeout" and the running flag is cleared.
            if (TasksRunning)
            {
                CTRL_InfoRegion.AddItem(Local.Format(Local.DCControl_FailedDownloadingDrawControlData, "Timeout"), DCInfoRegion.LogItemType.Error);
                TasksRunning = false;
            }
        }

        /// <summary>
        /// &amp;&amp; evaluates the navigation check first, so the save prompt is not shown while a
        /// download is still running.
        /// </summary>
        public bool IsCanExitApp()
        {
            return IsCanNavigateAway() && IsCanDiscardChanges();
        }
        
        /// <summary>
        /// Force-closes the watch windows that were ever created, and the find window if it is
        /// open.
        /// </summary>
        public void Cleanup()
        {
            for (int i = 0; i < _WatchWndsArr.Length; i++)
            {
                _WatchWndsArr[i]?.ForceClose();
            }
            _FindWnd?.ForceClose();
        }

        /// <summary>
        /// Offline, nothing blocks navigation; while connected, only a running task does, and the
        /// user is told to wait.
        /// </summary>
        public bool IsCanNavigateAway()
        {
            if(!CommAPIWrapper.Instance.IsConnected)
            {
                return true;
            }

            if(TasksRunning)
            {
                ModalDialogHandler.Instance.Force(ToolNameL, Local.DCControl_PleaseWaitForDrawControlDownloadToComplete);
            }

            return !TasksRunning;
        }

        /// <summary>
        /// No changes means no prompt. Save writes to the current path (or asks for one when the
        /// set is untitled) and allows the action only when the save succeeds; Discard allows it
        /// without saving; Cancel, or closing the dialog, refuses it.
        /// </summary>
        private bool IsCanDiscardChanges()
        {
            if (!DataChanged())
            {
                return true;
            }

            var res = ModalDialogHandler.Instance.ShowYesNoCancel(ToolNameL,
                Local.Format(Local.DCControl_AtLeastOneOfTheDrawControlSchemesWasModified, DCSFilePath), EDialogTheme.Stop, Local.Save, Local.Discard, Local.Cancel);
            // Focus goes back to the diagram shown, so keyboard shortcuts keep reaching this
            // control after the dialog.
            CurrentHItem.DiagramV.Focus();

            switch (res)
            {
                case EButtons.Button1:
                    return DCSFileLoaded ? Save(DCSFilePath, $"Saved '{DCSFileName}'") : SaveAs();
                case EButtons.Button2:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reached from the combo box's SelectionChanged, from the status bar and from the
        /// constructor; it switches every part of the control to the new scheme axis.
        /// </summary>
        public void SetSchemeAxis(string schemeAxis)
        {
            // One-shot flag: when a switch was refused, the combo is set back, and the
            // SelectionChanged raised by that reset arrives here and is swallowed.
            if (_SuspendSchemeAxisSelectionChanged)
            {
                _SuspendSchemeAxisSelectionChanged = false;
                return;
            }

            // Offline after startup, a request that differs from the combo only moves the combo;
            // the SelectionChanged that follows calls back here with the same axis, which then
            // passes this check. So every offline switch goes through the combo box.
            if (!_IsInit && !CommAPIWrapper.Instance.IsConnected && CBOX_Axis.SelectedIndex != SyvaZoAxisHelper.ToAxisIdx(schemeAxis))
            {
                CBOX_Axis.SelectedIndex = SyvaZoAxisHelper.ToAxisIdx(schemeAxis);
                return;
            }

            // The user cancelled, so the combo is set back to the current axis and the flag is
            // armed to swallow the event this raises.
            if (!IsCanDiscardChanges())
            {
                var currentAxisIdx = SyvaZoAxisHelper.ToAxisIdx(SchemeAxis);
                _SuspendSchemeAxisSelectionChanged = CBOX_Axis.SelectedIndex != currentAxisIdx;
                CBOX_Axis.SelectedIndex = currentAxisIdx;
                return;
            }

            // Open block dialogs belong to the scheme being left, so they are closed before the
            // axis changes.
            CloseOpenBlockDialogWindows();

            SchemeAxis = schemeAxis;

            // The status bar's SetSchemeAxis is called only while connected; offline, only its
            // SchemeAxis property is set below.
            if (CommAPIWrapper.Instance.IsConnected)
            {
                CTRL_Status.SetSchemeAxis(schemeAxis);
            }

            _SchemeAxis = schemeAxis;
            DiagramM.SchemeAxis = schemeAxis;
            CTRL_Status.SchemeAxis = schemeAxis;
            
            UpdateSubsystemController();

            HandleNotSupportedScheme();
            // Enters edit or tune mode according to the mode DCModeManager holds for the new axis.
            OnDCModeChanged();
            if (DiagramM != null)
            {
                OnIsPageHiddenChanged(CurrentHItem.IsPageHidden);
            }
            CTRL_InfoRegion.AddItem(Local.Format(Local.DCControl_SchemeChangedToScheme, SchemeAxis));
            // Saved so the next startup opens the same axis.
            SettingsHandler.Instance.SetSettingsData("DrawControl_LastSchemeAxis", schemeAxis);
        }

        /// <summary>
        /// Skipped while the library is invalid. The block explorer is enabled only for an admin
        /// whose current axis is in edit mode, and the user type is shown in both the status bar
        /// and the offline bar.
        /// </summary>
        private void OnUserTypeChanged()
        {
            if (InvalidLibraryFile)
            {
                return;
            }
            
            DiagramM.ChangeUserType();
            IsAdmin = DiagramSettingsManager.Instance.UserType == UserTypes.Admin;
            BlocksExpM.IsToolEnable = IsAdmin && DCModeManager.Instance.IsEditMode(SchemeAxis);
            CTRL_Status.TBLOCK_UserType.Text = DiagramSettingsManager.Instance.UserType.ToString();
            TBLOCK_UserType.Text = DiagramSettingsManager.Instance.UserType.ToString();
            CTRL_InfoRegion.AddItem(Local.Format(Local.DCControl_UserTypeChangedTo, DiagramSettingsManager.Instance.UserType));
        }

        private void CloseOpenBlockDialogWindows()
        {
            while (_OpenBlockDialogWindows.Count > 0)
            {
                _OpenBlockDialogWindows.First().Close();
            }
        }

        #region invokes

        /// <summary>
        /// Only dialogs whose scheme is in tune mode are counted; while any of them is open,
        /// BlockEditWndOpen is true and the block explorer is disabled.
        /// </summary>
        private void OnBlockDialogClosedOrOpen(System.Windows.Window window, bool isClosing, string schemeAxis)
        {
            if (!DCModeManager.Instance.IsTuneMode(schemeAxis))
            {
                return;
            }

            if (isClosing)
            {
                _OpenBlockDialogWindows.Remove(window);
            }
            else
            {
                _OpenBlockDialogWindows.Add(window);
            }

            BlockEditWndOpen = _OpenBlockDialogWindows.Count > 0;
            BlocksExpM.IsToolEnable = !BlockEditWndOpen;
        }

        /// <summary>
        /// The explorer is enabled only for admin users and only while the current page is not
        /// hidden.
        /// </summary>
        private void OnIsPageHiddenChanged(bool isHidden)
        {
            if (BlocksExpM != null)
            {
                BlocksExpM.IsToolEnable = IsAdmin && !isHidden;
            }
        }

        /// <summary>
        /// Enables the explorer only for an admin whose current axis is in edit mode and whose new
        /// level's page is not hidden, and passes the level on to the explorer.
        /// </summary>
        private void OnCurrentHItemChanged(IHierarchical hItem)
        {
            UpdateSubsystemController();
            BlocksExpM.IsToolEnable = IsAdmin && DCModeManager.Instance.IsEditMode(SchemeAxis) && !CurrentHItem.IsPageHidden;
            BlocksExpM.HandleCurrentHItemChanged(hItem);
        }

        /// <summary>
        /// Switches this control to the mode DCModeManager holds for the current axis and logs the
        /// new mode.
        /// </summary>
        private void OnDCModeChanged()
        {
            if (DCModeManager.Instance.IsEditMode(SchemeAxis))
            {
                GoToEditMode();
            }
            else
            {
                GoToTuneMode();
            }
            CTRL_InfoRegion.AddItem(Local.Format(Local.DCControl_SchemeModeChanged, SchemeAxis, DCModeManager.Instance.GetMode(SchemeAxis)));
        }

        /// <summary>
        /// Armed in SetSchemeAxis when a switch is refused; SetSchemeAxis clears it again the next
        /// time it is called.
        /// </summary>
        private bool _SuspendSchemeAxisSelectionChanged;

        #endregion

        /// <summary>
        /// DCModeManager keeps one flag for all schemes, so this clears the modified state of every
        /// axis at once.
        /// </summary>
        private void ClearDataChanged()
        {
            DCModeManager.Instance.DataChanged = false;
        }

        #region find
        
        /// <summary>
        /// At most one find window exists; the Closed handler clears this reference, so the next
        /// request creates a new window.
        /// </summary>
        private FindWnd _FindWnd;

        private void OpenFindWnd()
        {
            if (_FindWnd == null)
            {
                _FindWnd = new FindWnd(this);
                _FindWnd.Show();
                _FindWnd.Closed += _FindWnd_Closed;
            }
            else
            {
                _FindWnd.Focus();
            }
        }

        private void _FindWnd_Closed(object sender, EventArgs e)
        {
            _FindWnd = null;
        }

        #endregion

        #region shortcuts

        /// <summary>
        /// Ignored while online without statuses, which is the state Connect leaves when the
        /// controller lacks draw support. N, O and S need admin rights and Ctrl, and Ctrl+Shift+S
        /// saves under a new name. P and F need only Ctrl, and F7 needs admin rights and no
        /// modifier.
        /// </summary>
        private void HandleShortcut(Key key)
        {
            if(!OfflineMode && !ShowStatuses)
            {
                return;
            }
            
            switch (key)
            {
                case Key.N:
                    if(IsAdmin && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                    {
                        MenuItem_NewClick(null, null);
                    }
                    break;
                case Key.O:
                    if(IsAdmin && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                    {
                        MenuItem_OpenClick(null, null);
                    }
                    break;
                case Key.S:
                    if(IsAdmin && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                    {
                        if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                        {
                            SaveAs();
                        }
                        else
                        {
                            SaveFile();
                        }
                    }
                    break;
                case Key.P:
                    if(Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        MenuItem_PrintClick(null, null);
                    }
                    break;
                case Key.F7:
                    if(IsAdmin)
                    {
                        MenuItem_CompileClick(null, null);
                    }
                    break;
                case Key.F:
                    if(Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        OpenFindWnd();
                    }
                    break;
            }
        }

        #endregion

        #region menu handlers

        /// <summary>
        /// Filter for the scheme file dialogs; the last used folders are stored under separate
        /// settings keys for loading and saving.
        /// </summary>
        private static readonly string SchemeFilesFilter = "adcs Files (*.adcs)|*.adcs|All Files (*.*)|*.*";

        /// <summary>
        /// Runs when an offline controller is picked. Its message set goes to DCModeManager, and
        /// firmware without a "DrawMode" message counts as a failure whatever isSuccess said. On
        /// success, the offline text turns blue, the product ID is stored and the controller blocks
        /// are relabelled. The workspace is enabled only on success with a valid library.
        /// </summary>
        private void OfflineAboutEvent(bool isSuccess, string state)
        {
            DCModeManager.Instance.SetOfflineMessagesContainer(CTRL_OfflineAboutManager.OfflineMessagesContainer);
            var color = Commons.CLR_RedDark;

            if (!DCModeManager.Instance.Messages.Contains("DrawMode"))
            {
                isSuccess = false;
                state = Local.DCControl_SelectedFwVersionDoesntSupportDrawControl;
            }
            else if (isSuccess)
            {
                state = OfflineAboutManager.OfflineStr;
                color = Commons.CLR_TextBlue;
                var productID = ProductTypes.NameToId(CTRL_OfflineAboutManager.GetProductName());
                DCModeManager.Instance.OfflineControllerType = productID;
                DiagramM.RefreshControllerBlocksText();
            }

            TBLOCK_OfflineText.Text = state;
            TBLOCK_OfflineText.Foreground = color;
            WorkspaceEnabled = isSuccess && !InvalidLibraryFile;
        }

        /// <summary>
        /// Shows the offline bar and fills the product list; the constructor calls this before
        /// restoring the axis and the last file.
        /// </summary>
        private void SetWorkOffline()
        {
            SP_Offline.Visibility = Visibility.Visible;
            OfflineMode = true;
            CTRL_OfflineAboutManager.InitProductsList(true);
        }

        /// <summary>
        /// After the discard check, all trees are reset and the path is cleared; the DCSFilePath
        /// setter also clears the modified flag.
        /// </summary>
        private void MenuItem_NewClick(object sender, RoutedEventArgs e)
        {
            if (!IsCanDiscardChanges())
            {
                return;
            }

            DiagramM.ResetAll();
            DCSFilePath = "";
            SettingsHandler.Instance.SetSettingsData("DrawControl_LastOpenFile", "");            
        }

        /// <summary>
        /// The discard check comes before the file browser; a cancelled browser returns an empty
        /// name, which OpenFile ignores.
        /// </summary>
        private void MenuItem_OpenClick(object sender, RoutedEventArgs e)
        {
            if (!IsCanDiscardChanges())
            {
                return;
            }

            var fileName = BrowseDlgHelper.GetFileOpen(SchemeFilesFilter, "DrawControl_LastFileLoadDir");
            OpenFile(fileName);
        }

        /// <summary>
        /// IsReadingFile is raised for the duration of the load. On error, the path and watch
        /// entries stay as they were. On success, the path is set before ReadDBFile, because that
        /// method finds the db file next to the new scheme file.
        /// </summary>
        private void OpenFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            IsReadingFile = true;

            var errorStr = DiagramM.LoadFromXml(fileName, out var warningStr);
            if (!string.IsNullOrEmpty(errorStr))
            {
                CTRL_InfoRegion.AddItem(errorStr, DCInfoRegion.LogItemType.Error);
            }
            else
            {
                if (!string.IsNullOrEmpty(warningStr))
                {
                    CTRL_InfoRegion.AddItem(warningStr, DCInfoRegion.LogItemType.Warning);
                }
                DCSFilePath = fileName;
                UpdateWatchWndsEntries();
                ReadDBFile();
                
                CTRL_InfoRegion.AddItem($"Loaded '{Path.GetFileName(fileName)}'", DCInfoRegion.LogItemType.Info);
            }

            IsReadingFile = false;
        }

        private void UpdateWatchWndsEntries()
        {
            for (int i = 0; i < _WatchWndsArr.Length; i++)
            {
                _WatchWndsArr[i]?.UpdateEntries();
            }
        }

        /// <summary>
        /// Does nothing for an untitled set; the callers that need a path call SaveAs instead.
        /// </summary>
        private void SaveFile()
        {
            if (!DCSFileLoaded)
            {
                return;
            }

            Save(DCSFilePath, $"Saved '{DCSFileName}'");
        }

        private void MenuItem_SaveClick(object sender, RoutedEventArgs e)
        {
            SaveFile();
        }

        private void MenuItem_SaveAsClick(object sender, RoutedEventArgs e)
        {
            SaveAs();
        }

        /// <summary>
        /// Returns false when the user cancels the browser or the save fails; CompileBuildDownload
        /// relies on this to stop.
        /// </summary>
        private bool SaveAs()
        {
            var fileName = BrowseDlgHelper.GetFileSave(SchemeFilesFilter, "DrawControl_LastFileSaveDir");
            return !string.IsNullOrEmpty(fileName) && Save(fileName, $"Saved as:\n{fileName}");
        }

        /// <summary>
        /// Only a successful save takes the new path, which also clears the modified flag; a
        /// failure is logged and the old path stays.
        /// </summary>
        private bool Save(string fileName, string log)
        {
            var errorStr = DiagramM.SaveToXml(fileName);
            var failure = !string.IsNullOrEmpty(errorStr);
            if (failure)
            {
                CTRL_InfoRegion.AddItem(errorStr, DCInfoRegion.LogItemType.Error);
            }
            else
            {
                DCSFilePath = fileName;
                CTRL_InfoRegion.AddItem(log, DCInfoRegion.LogItemType.Info);
            }

            return !failure;
        }

        /// <summary>
        /// Prints only the hierarchy level currently shown.
        /// </summary>
        private void MenuItem_PrintClick(object sender, RoutedEventArgs e)
        {
            CurrentHItem.DiagramM.Print();
        }

        /// <summary>
        /// Each Edit menu item carries its operation constant as its Tag; the Tag is compared with
        /// the constants, and an unknown Tag does nothing.
        /// </summary>
        private void EditMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;
            if(menuItem != null)
            {
                var operStr = menuItem.Tag as string;
                if(operStr == CopyOperationStr)
                {
                    DiagramM.CurrentDiagramMDisplayed.Copy();
                }
                else if(operStr == PasteOperationStr)
                {
                    DiagramM.CurrentDiagramMDisplayed.TryPaste();
                }
                else if(operStr == UndoOperationStr)
                {
                    DiagramM.CurrentDiagramMDisplayed.Undo();
                }
                else if(operStr == RedoOperationStr)
                {
                    DiagramM.CurrentDiagramMDisplayed.Redo();
                }
                else if(operStr == FlipOperationStr)
                {
                    DiagramM.CurrentDiagramMDisplayed.FlipSelected();
                }
                else if(operStr == FindOperationStr)
                {
                    OpenFindWnd();
                }
            }
        }

        #region verify ui

        private void MenuItem_VerifyUIClick(object sender, RoutedEventArgs e)
        {
            _UIValidator.VerifyUI();
        }

        #endregion

        #region compilation

        /// <summary>
        /// Manual download: the user picks a BIN file and a MAP file, ProcessParams is built from
        /// them, and the chain jumps straight to ContinueDownload, skipping compilation, the size
        /// check and the controller state checks.
        /// </summary>
        private void MenuItem_DownloadDCCFileClick(object sender, RoutedEventArgs e)
        {
            ModalDialogHandler.Instance.ShowWithCheckboxIfNeed(ToolNameL,
            "Browse for BIN and MAP files;\nNOTE: in the MAP file, entry function name must be 'DrawControlData'!!!", 
               EDialogTheme.Warning, "TuneDrawControlDownloadBinMessage");
            var binFileName = BrowseDlgHelper.GetFileOpen("BIN Files (*.bin)|*.bin", "DrawControl_LastBinFileLoadDir");
            if(string.IsNullOrEmpty(binFileName))
            {
                return;
            }

            var mapFileName = BrowseDlgHelper.GetFileOpen("MAP Files (*.map)|*.map", "DrawControl_LastMapFileLoadDir");
            if(string.IsNullOrEmpty(mapFileName))
            {
                return;
            }

            try
            {
                // Any exception while building ProcessParams from the two files is logged, and
                // TasksRunning is not set in that case.
                _PP = new ProcessParams(binFileName, mapFileName);
                TasksRunning = true;
                ContinueDownload();
            }
            catch(Exception ex)
            {
                CTRL_InfoRegion.AddItem("Failed processing files: " + ex.Message, DCInfoRegion.LogItemType.Error);
            }
        }

        /// <summary>
        /// After confirmation, the erase command is sent on axis "A" from a task started by
        /// StartOperation; the result arrives in _EraseDC.OnDone.
        /// </summary>
        private void MenuItem_EraseDrawControl(object sender, RoutedEventArgs e)
        {
            if(PCSuiteControls.ModalDialogHandler.Instance.Show(ToolNameL, Local.DCControl_AreYouSureYouWishToEraseDrawControlFromController, PCSuiteControls.EDialogTheme.Stop, Local.Yes, Local.Cancel))
            {
                StartOperation(new Task(() => {_EraseDC.SendCommand("A", "DrawErase");}));
            }
        }

        #endregion

        #region watch window

        /// <summary>
        /// The item's Tag, 0, 1 or 2, picks the window; opening one creates it if needed, connects
        /// it to the current scheme axis with an empty second argument and marks it open.
        /// </summary>
        private void Menu_OpenWatch_Click(object sender, RoutedEventArgs e)
        {
            switch(int.Parse(((MenuItem)sender).Tag.ToString()))
            {
                case 0:
                    _DrawWatchWnd_1.Connect(SchemeAxis, string.Empty);
                    _DrawWatchWnd_1.Show();
                    _DrawWatchWnd_1.IsOpen = true;
                    break;
                case 1:
                    _DrawWatchWnd_2.Connect(SchemeAxis, string.Empty);
                    _DrawWatchWnd_2.Show();
                    _DrawWatchWnd_2.IsOpen = true;
                    break;
                case 2:
                    _DrawWatchWnd_3.Connect(SchemeAxis, string.Empty);
                    _DrawWatchWnd_3.Show();
                    _DrawWatchWnd_3.IsOpen = true;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// The settings dialog is modal, and nothing changes unless it was saved. Saved settings
        /// are applied to the diagram and the user type is applied again before the block folders
        /// are compared.
        /// </summary>
        private void MenuItem_OptionsClick(object sender, RoutedEventArgs e)
        {
            // The old user-defined blocks folder is read before the dialog opens so it can be
            // compared with the new one.
            var currUserDefinedBlocksDir = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("DrawControl_UserDefinedBlocks", DiagramSettingsManager.UserDefinedBlocksDir);
            var sw = new DiagramSettingsWindow(DiagramSettingsManager.Instance.LoadSettings());

            sw.ShowDialog();
            if (!sw.IsSaved)
            {
                return;
            }

            DiagramSettingsManager.Instance.SaveSettings(sw.Settings);
            DiagramM.ApplyNewSettings(sw.Settings);
            OnUserTypeChanged();
            var newUserDefinedBlocksDir = sw.Settings.UserBlocksDir;
            // Old set and new empty: the explorer is told the folder is gone. Old set and new
            // different: libraries are read from the new folder. Old empty and new set: libraries
            // are read. The same folder again reads nothing.
            if (currUserDefinedBlocksDir != "")
            {
                if (newUserDefinedBlocksDir == "")
                {
                    BlocksExpM.OnUserDefinedPathUndefined();
                }
                else if (currUserDefinedBlocksDir != newUserDefinedBlocksDir)
                {
                    BlocksExpM.ReadBlocksLibraries("User-Defined libraries", newUserDefinedBlocksDir);
                }
            }
            else if (newUserDefinedBlocksDir != "")
            {
                BlocksExpM.ReadBlocksLibraries("User-Defined libraries", newUserDefinedBlocksDir);
            }
        }

        private void MenuItem_ClearLogClick(object sender, RoutedEventArgs e)
        {
            CTRL_InfoRegion.Clear();
        }

        private void MenuItem_ImportSubsystemClick(object sender, RoutedEventArgs e)
        {
            DiagramM.CurrentDiagramMDisplayed.ImportSubsystem(true);
        }

        /// <summary>
        /// Compile stops after code generation, Build also builds the BIN image, and Download
        /// builds it and sends it to the controller.
        /// </summary>
        private enum OperationType {Compile, Build, Download }

        private void MenuItem_CompileClick(object sender, RoutedEventArgs e)
        {
            CompileBuildDownload(OperationType.Compile);
        }

        private void MenuItem_CompileAndBuildClick(object sender, RoutedEventArgs e)
        {
            CompileBuildDownload(OperationType.Build);
        }

        private void MenuItem_CompileBuildAndDownloadClick(object sender, RoutedEventArgs e)
        {
            CompileBuildDownload(OperationType.Download);
        }

        /// <summary>
        /// Shared by the steps of the chain: _Operation is read again in DoneCtoBIN, _PP carries
        /// the files and results to the downloader, and _OperTime gives the elapsed time logged at
        /// the end.
        /// </summary>
        private OperationType _Operation;
        private ProcessParams _PP;
        private DateTime _OperTime;

        /// <summary>
        /// Checks come first: an untitled set must be saved under a name first, a download needs an
        /// IPv4 link, and schemes in tune mode are switched to edit mode only after the user
        /// confirms.
        /// </summary>
        private void CompileBuildDownload(OperationType operation)
        {
            _OperTime = DateTime.Now;
            _Operation = operation;

            #region validate

            if(!DCSFileLoaded)
            {
                if(!SaveAs())
                {
                    CTRL_InfoRegion.AddItem(Local.DCControl_PleaseSaveTheProjectPriorToCompilation, DCInfoRegion.LogItemType.Warning);
                    return;
                }
            }

            if(_Operation == OperationType.Download && CommAPIWrapper.Instance.CurrentConnectionData.CommChannelType != ChannelType.Ethernet)
            {
                CTRL_InfoRegion.AddItem(Local.DCControl_DownloadIsOnlySupportedOverEthernet, DCInfoRegion.LogItemType.Error);
                return;
            }

            var tuneSchemes = DCModeManager.Instance.GetTuneSchemes();
            if(tuneSchemes.Count > 0)
            {

                if (!ModalDialogHandler.Instance.Show(ToolNameL, Local.Format(Local.SchemesInTuneMode, string.Join(", ", tuneSchemes)), EDialogTheme.Warning, Local.Continue, Local.Cancel))
                {
                    return;
                }
                DCModeManager.Instance.SetAllToEdit();
            }

            #endregion

            var opr = _Operation == OperationType.Compile ? "DCS -> DCC compilation" : _Operation == OperationType.Build ? "Build DCC" : "Build DCC and Download";
            CTRL_InfoRegion.AddItem(Local.Format(Local.StartProcessingProject, opr, DCSFileName), DCInfoRegion.LogItemType.Status);

            // Unsaved edits are written first, so the compiled output matches the scheme file on
            // disk.
            if (DataChanged())
            {
                SaveFile();
            }

            // ProcessDCC has already logged its failure when it returns null.
            _PP = ProcessDCC(false);
            if(_PP == null)
            {
                return;
            }

            if (_Operation == OperationType.Compile)
            {
                return;
            }
            else
            {
                // Offline, code can be compiled but no BIN image is built.
                if (OfflineMode)
                {
                    CTRL_InfoRegion.AddItem(Local.DCControl_CantBuildTheBinFileInOfflineMode, DCInfoRegion.LogItemType.Warning);
                    return;
                }

                TasksRunning = true;
                // BuildBIN finishes through DoneCtoBIN, which either ends the operation or starts
                // the controller checks.
                _CtoBin.BuildBIN(_PP);
            }
        }

        /// <summary>
        /// Compiles every scheme that can be used into a ProcessParams. With justVerify true,
        /// results are not logged and no execution numbers are drawn. Any exception is logged as a
        /// failed compilation and null is returned; TasksRunning is reset in both cases.
        /// </summary>
        internal ProcessParams ProcessDCC(bool justVerify)
        {
            TasksRunning = true;
            ProcessParams pp = null;
            try
            {
                #region compilation

                var schemes = new List<DCCtoC_Scheme>();
                foreach (var dt in DiagramM.DiagramsTrees)
                {
                    // Offline, every tree is compiled. Online, only trees whose axis index is
                    // below DrawNumOfSchemes are compiled; beyond that, a tree with content
                    // aborts, and an empty one is dropped silently. Example: with a limit of 2,
                    // trees 0 and 1 are used, and tree 2 aborts the compilation only if it has
                    // blocks.
                    if (OfflineMode || SyvaZoAxisHelper.ToAxisIdx(dt.SchemeAxis) < CommAPIWrapper.IdentityContainer.DrawNumOfSchemes)
                    {
                        schemes.Add(new DCCtoC_Scheme(dt));
                    }
                    else if (!dt.IsEmpty)
                    {
                        throw new Exception(Local.Format(Local.DCControl_UnsupportedScheme, dt.SchemeAxis, SyvaZoAxisHelper.ToAxis(CommAPIWrapper.IdentityContainer.DrawNumOfSchemes)));
                    }
                }

                if (schemes.Count == 0)
                {
                    throw new Exception(Local.DCControl_NoSchemesToCompile);
                }

                // The first parameter of each to-controller block must be unique across all
                // schemes, while a signals index only has to be unique within its own scheme,
                // since triggers is reset for each scheme. Example: two schemes may both use
                // signals index 1, but to-controller value 3 in two schemes fails.
                var ccc = new HashSet<double>();
                foreach (var s in schemes)
                {
                    var triggers = new HashSet<double>();
                    foreach (var b in s.SortedBlocks)
                    {
                        if (b.IsToController)
                        {
                            var val = b.Data.AData.ParamsVals[0];
                            if (ccc.Contains(val))
                            {
                                throw new Exception(
                                        Local.Format(Local.DCControl_DuplicatedToControllerCCC, s.SchemeStr, b.ID));
                            }
                            ccc.Add(val);
                        }
                        else if (b.IsSignals)
                        {
                            var signalsIdx = b.Data.AData.ParamsVals[0];
                            if (triggers.Contains(signalsIdx))
                            {
                                throw new Exception(
                                        Local.Format(Local.DCControl_DuplicatedSignalsIndex, s.SchemeStr, b.ID));
                            }
                            triggers.Add(signalsIdx);
                        }
                    }
                }

                // The controller name and firmware version come from the offline selection, or
                // from the connected controller's identity when online.
                var dccToC_params = new DCCtoC_Params(DCSFilePath, schemes, OfflineMode)
                {
                    Controller = OfflineMode
                        ? CTRL_OfflineAboutManager.GetProductName()
                        : ProductsContainer.Instance.GetNameByID(CommAPIWrapper.IdentityContainer.ProductType),
                    FwVer = OfflineMode
                        ? CTRL_OfflineAboutManager.GetFwVersion()
                        : CommAPIWrapper.IdentityContainer.Versions.FirmwareVersionStr,
                    Libraries = BlocksExpM.Libraries,
                    StateMachinesData = DiagramM.GetStateMachinesData()
                };

                var result = DCCtoC.Convert(dccToC_params);

                pp = new ProcessParams(dccToC_params, result);

                // A verify-only run leaves the log and the diagram alone.
                if (!justVerify)
                {
                    LogCompilationResults(pp);
                    HandleExecutionOrder(dccToC_params);
                }

                #endregion
            }
            catch (Exception e)
            {
                CTRL_InfoRegion.AddItem(Local.Format(Local.DCControl_FailedCompilation, e.Message), DCInfoRegion.LogItemType.Error);
            }
            TasksRunning = false;
            return pp;
        }

        /// <summary>
        /// An error from the BIN build ends the operation. Otherwise the image size is checked
        /// against the maximum: under 90% is info, 90% up to 100% is a warning, and 100% or more is
        /// an error that stops both Build and Download.
        /// </summary>
        private void DoneCtoBIN(string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                TasksRunning = false;
                CTRL_InfoRegion.AddItem(state, DCInfoRegion.LogItemType.Error);
                return;
            }

            var dataLen = (double)_PP.BinDataLenBytes;
            var maxDataLen = (double)_PP.DCCtoC_params.MAX_BIN_SIZE_BYTES;
            // Example: 45,000 bytes against a maximum of 50,000 gives 90.0%, which is not under 90
            // and so is logged as a warning.
            var percentDataLen = dataLen / maxDataLen * 100;
            var perData = $"BIN data size is {percentDataLen:0.0}%";
            var stMax = $"maximum allowed size ({_PP.DCCtoC_params.MAX_BIN_SIZE_BYTES.ToDisplayIntStr()} bytes)";

            var doDownload = _Operation == OperationType.Download;
            if(percentDataLen < 90)
            {
                CTRL_InfoRegion.AddItem(perData + " of the " + stMax, DCInfoRegion.LogItemType.Info);
            }
            else if(percentDataLen < 100)
            {
                CTRL_InfoRegion.AddItem(perData + " of the " + stMax, DCInfoRegion.LogItemType.Warning);
            }
            else
            {
                TasksRunning = false;
                CTRL_InfoRegion.AddItem(perData + " exceeds " + stMax + (doDownload ? "\nDownload aborted!" : ""), DCInfoRegion.LogItemType.Error);
                return;
            }

            if (doDownload)
            {
                // The request order is fixed: index 0 is AProgStatAll, then one MotorOn per axis,
                // then one DrawMode per axis. With 3 axes that is 7 messages, MotorOn at 1 to 3
                // and DrawMode at 4 to 6; GotPrereqs relies on these positions.
                var getPrereqs = new List<string> { "AProgStatAll" };
                for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
                {
                    getPrereqs.Add(string.Format("{0}{1}", SyvaZoAxisHelper.ToAxis(i), "MotorOn"));
                }
                for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
                {
                    getPrereqs.Add(string.Format("{0}{1}", SyvaZoAxisHelper.ToAxis(i), "DrawMode"));
                }
                _GetPrereq.Send(getPrereqs);
            }
            else
            {
                TasksRunning = false;
            }
        }

        /// <summary>
        /// A read failure ends the operation. A positive program status adds a halt command, each
        /// axis with a motor on gets a "=0" command, and each axis in draw mode gets a "=-1"
        /// command held in _DrawModeToDisable. Each finding is added to a message the user must
        /// confirm before anything is sent.
        /// </summary>
        private void GotPrereqs(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                TasksRunning = false;
                CTRL_InfoRegion.AddItem(Local.Format(Local.DCControl_FailedReadingPrereqs, state), DCInfoRegion.LogItemType.Error);
                return;
            }

            var prevent = "";
            var toDisable = new List<string>();

            if (int.Parse(results[0].MsgReceived) > 0)
            {
                prevent += Local.DCControl_UserProgramRunning + "\n";
                toDisable.Add("AProgHaltAll");
            }

            int numOfAxes = CommAPIWrapper.IdentityContainer.NumberOfAxes;
            _NeedSleepPriorToDisableDrawMode = false;
            // Any MotorOn reply other than the text "0" counts as a motor that is on, and one is
            // enough to make the later draw-mode step wait.
            var motorsOn = results.GetRange(1, numOfAxes).Where(d => d.MsgReceived != "0").ToList();
            if (motorsOn.Count > 0)
            {
                _NeedSleepPriorToDisableDrawMode = true;
                var isPlural = motorsOn.Count == 1 ? Local.DCControl_MotorIs : Local.DCControl_MotorsAre;
                // MsgSent[0] is the first character of the sent message, which is the first
                // character of its axis prefix.
                prevent += Local.Format(Local.DCControl_MotorsOn, isPlural, string.Join(", ", motorsOn.Select(m => m.MsgSent[0]))) + "\n";
                foreach (var aa in motorsOn)
                {
                    toDisable.Add(aa.MsgSent + "=0");
                }
            }

            _DrawModeToDisable = new List<string>();
            // DrawMode replies start right after the MotorOn block, at index 1 + numOfAxes; only a
            // positive value counts as in draw mode.
            var axDrawMode = results.GetRange(1 + numOfAxes, numOfAxes).Where(d => int.Parse(d.MsgReceived) > 0).ToList();
            if (axDrawMode.Count > 0)
            {
                var isPlural = axDrawMode.Count == 1 ? Local.DCControl_AxisIs : Local.DCControl_AxesAre;
                prevent += Local.Format(Local.DCControl_AxesInDrawMode, isPlural, string.Join(", ", axDrawMode.Select(m => m.MsgSent[0]))) + "\n";
                foreach (var aa in axDrawMode)
                {
                    _DrawModeToDisable.Add(aa.MsgSent + "=-1");
                }
            }

            // When nothing stands in the way, the download starts at once; otherwise it goes ahead
            // only after the user confirms, and cancelling logs a warning and ends the operation.
            if (!string.IsNullOrEmpty(prevent))
            {
                if (ModalDialogHandler.Instance.Show(ToolNameL, Local.Format(Local.DCControl_PreventDownload, prevent), EDialogTheme.Warning, Local.Continue, Local.Cancel))
                {
                    _DisableUpAndMotors.Send(toDisable);
                }
                else
                {
                    TasksRunning = false;
                    CTRL_InfoRegion.AddItem(Local.DCControl_DownloadCanceled, DCInfoRegion.LogItemType.Warning);
                }
            }
            else
            {
                ContinueDownload();
            }
        }

        /// <summary>
        /// The program and motors are handled first; draw mode is disabled in a separate bulk send,
        /// or the download starts when no axis needs it.
        /// </summary>
        private void DoneDisableUpAndMotors(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                TasksRunning = false;
                CTRL_InfoRegion.AddItem(Local.Format(Local.DCControl_FailedDisabling, state), DCInfoRegion.LogItemType.Error);
            }
            else
            {
                if (_DrawModeToDisable?.Count > 0)
                {
                    // Waits one second before disabling draw mode, but only when a motor was on.
                    if (_NeedSleepPriorToDisableDrawMode)
                    {
                        Thread.Sleep(1000);
                    }
                    _DisableDrawMode.Send(_DrawModeToDisable);
                }
                else
                {
                    ContinueDownload();
                }
            }
        }

        /// <summary>
        /// Last disabling step; on success the download starts.
        /// </summary>
        private void DoneDisableDrawMode(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                TasksRunning = false;
                CTRL_InfoRegion.AddItem(Local.Format(Local.DCControl_FailedDisabling, state), DCInfoRegion.LogItemType.Error);
            }
            else
            {
                ContinueDownload();
            }
        }

        /// <summary>
        /// The download runs in a task started by StartOperation; _BINtoController reports through
        /// DoneBIN_download.
        /// </summary>
        private void ContinueDownload()
        {
            StartOperation(new Task(() => { _BINtoController.Download(_PP); }));
        }

        /// <summary>
        /// EndOperation runs first, so the status bar reconnects and DrawControlDlEnded fires in
        /// both cases; on success the elapsed time and the code hash are logged and the db file is
        /// read again.
        /// </summary>
        private void DoneBIN_download(string state)
        {
            EndOperation();
            if(string.IsNullOrEmpty(state))
            {
                // The "ss" format gives the seconds part of the elapsed time as two digits, for
                // example 12.4 seconds becomes "12".
                var elapsed = (DateTime.Now - _OperTime).ToString("ss");
                CTRL_InfoRegion.AddItem(Local.Format(Local.DCControl_SuccessfulDownload, elapsed, _PP.DCCtoC_result?.CHashStr), DCInfoRegion.LogItemType.Status);
                ReadDBFile();
            }
            else
            {
                CTRL_InfoRegion.AddItem(state, DCInfoRegion.LogItemType.Error);
            }
        }

        /// <summary>
        /// Logs a warning for offline compilation, lists empty schemes and schemes with content
        /// that are not used, then reports each used scheme's block and memory counts,
        /// down-sampling value and gap groups, and ends with the hash and output folder.
        /// </summary>
        private void LogCompilationResults(ProcessParams pp)
        {
            if (OfflineMode)
            {
                CTRL_InfoRegion.AddItem(Local.DCControl_OfflineModeCompilation, DCInfoRegion.LogItemType.Warning);
            }

            var emptySchemes = pp.DCCtoC_params.Schemes.Where(s => s.IsEmpty).ToList();
            if (emptySchemes.Count > 0)
            {
                CTRL_InfoRegion.AddItem(Local.Format(Local.DCControl_EmptySchemes, string.Join(", ", emptySchemes.Select(s => s.SchemeStr))), DCInfoRegion.LogItemType.Info);
            }

            var notUsedSchemes = pp.DCCtoC_params.Schemes.Where(s => !s.IsEmpty && !s.Use).ToList();
            if (notUsedSchemes.Count > 0)
            {
                CTRL_InfoRegion.AddItem(Local.Format(Local.DCControl_NotUsedSchemes, string.Join(", ", notUsedSchemes.Select(s => s.SchemeStr))), DCInfoRegion.LogItemType.Warning);
            }

            foreach (var s in pp.DCCtoC_params.Schemes.Where(s => s.Use))
            {
                var excluding = s.NumOfDummies > 0 ? Local.DCControl_ExcludingBlocks : "";
                CTRL_InfoRegion.AddItem(Local.Format(Local.DCControl_SchemeInfo, s.SchemeStr, excluding), DCInfoRegion.LogItemType.Info);
                // The scheme's block count is the sum of the block IDs in its gap groups, not the
                // number of sorted blocks.
                var gaps = pp.DCCtoC_result.GapOffset.Where(g => g.SchemeIdx == s.SchemeIdx).ToList();

                LogNumVsMaxNum(
                    gaps.Sum(g => g.BlockIDs.Count), pp.DCCtoC_params.MAX_NUM_BLOCKS_PER_SCHEME, Local.DCControl_NumberOfBlocks);

                // A scheme with no entry in Memories is logged as having zero memories.
                if (pp.DCCtoC_result.Memories.ContainsKey(s.SchemeIdx))
                {
                    LogNumVsMaxNum(pp.DCCtoC_result.Memories[s.SchemeIdx].Memories.Count, pp.DCCtoC_params.MAX_NUM_MEMORY_PER_SCHEME, Local.DCControl_NumberOfMemories);
                }
                else
                {
                    CTRL_InfoRegion.AddItem(Local.DCControl_NumberOfMemoriesZero, DCInfoRegion.LogItemType.Info);
                }
                CTRL_InfoRegion.AddItem(Local.Format(Local.DCControl_DownSampling, pp.DCCtoC_result.NDSS[s.SchemeIdx]), DCInfoRegion.LogItemType.Info);

                // The gap groups are sorted by their own ordering before they are listed.
                gaps.Sort();
                foreach (var g in gaps)
                {
                    CTRL_InfoRegion.AddItem(Local.Format(Local.DCControl_GapOffsetBlocks, g.Gap, g.Offset, g.BlockIDs.Count), DCInfoRegion.LogItemType.Info);
                }
            }

            CTRL_InfoRegion.AddItem(Local.Format(Local.DCControl_CompilationComplete, pp.DCCtoC_result.CHashStr, 
                            pp.DCCtoC_result.OutFilesDir), DCInfoRegion.LogItemType.Status);
        }

        /// <summary>
        /// The percentage is truncated to an integer, and only values above 90 warn. Example: 91 of
        /// 100 gives 91% and a warning, while 90 of 100 gives 90% and is only logged as info,
        /// unlike the BIN size check, where 90% already warns.
        /// </summary>
        private void LogNumVsMaxNum(int num, int maxNum, string text)
        {
            var perc = (int)(num / (double)maxNum * 100);
            if (perc > 90)
            {
                CTRL_InfoRegion.AddItem(string.Format("\t{0}: {1} (max: {2}) - {3}% of max", text, num, maxNum, perc), DCInfoRegion.LogItemType.Warning);
            }
            else
            {
                CTRL_InfoRegion.AddItem(string.Format("\t{0}: {1} (max: {2})", text, num, maxNum), DCInfoRegion.LogItemType.Info);
            }
        }

        /// <summary>
        /// Runs only when the setting asks for it. Scheme i is drawn in tree i, and schemes that
        /// are not used are skipped.
        /// </summary>
        private void HandleExecutionOrder(DCCtoC_Params dccToC_params)
        {
            if(!DiagramSettingsManager.Instance.ShowExecutionOrder)
            {
                return;
            }

            for (int i = 0; i < dccToC_params.NUM_OF_SCHEMES; i++)
            {
                var s = dccToC_params.Schemes[i];
                if (!s.Use)
                {
                    continue;
                }

                //ID - EXEC
                var execOrder = new Dictionary<int, int>();
                // The first NumOfDummies sorted blocks get no number, and numbering starts at 1.
                // Example: with 2 dummies and 5 sorted blocks, positions 2, 3 and 4 are numbered
                // 1, 2 and 3.
                for (int exec = s.NumOfDummies; exec < s.SortedBlocks.Count; exec++)
                {
                    execOrder.Add(s.SortedBlocks[exec].ID, exec + 1 - s.NumOfDummies);
                }

                DiagramM.DiagramsTrees[i].ShowExecutionOrder(execOrder);
            }
            // Clearing the modified flag after drawing leaves DataChanged false until the next
            // edit, whose change event then hides the numbers.
            _ShowExecutionOrder = true;
            ClearDataChanged();
        }

        /// <summary>
        /// The UI step runs on the dispatcher and Invoke waits for it: the running flag is set,
        /// watch windows are told a download began and the status bar is disconnected until
        /// EndOperation. After a 500 ms pause, the task starts on the thread pool.
        /// </summary>
        private void StartOperation(Task operation)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(
            () =>
            {
                TasksRunning = true;
                DrawControlDlStarted?.Invoke();
                CTRL_Status.Disconnect();
            }));
            Thread.Sleep(500);
            operation.Start();
        }

        /// <summary>
        /// TasksRunning and DrawControlDlEnded run on the calling thread; only the status bar's
        /// reconnection is dispatched to the UI thread.
        /// </summary>
        private void EndOperation()
        {
            TasksRunning = false;
            DrawControlDlEnded?.Invoke();
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(
            () =>
            {
                CTRL_Status.Connect(SchemeAxis);
            }));
        }

        #endregion
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Filled by GotPrereqs with the "=-1" commands and sent by DoneDisableUpAndMotors; it is
        /// rebuilt for each download.
        /// </summary>
        private List<string> _DrawModeToDisable;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Static and shared; true only while OpenFile is loading a scheme file.
        /// </summary>
        public static bool IsReadingFile = false;

        /// <summary>
        /// These labels also serve as menu Tags, so EditMenuItem_Click can find the operation by
        /// comparing strings.
        /// </summary>
        public const string FontOperationStr = "Font ...";
        public const string AlignHorizontallyOperationStr = "Align Horizontally";
        public const string AlignVerticallyOperationStr = "Align Vertically";
        public const string ZoomToPageOperationStr = "Zoom to page";
        public const string ZoomTo100OperationStr = "Zoom to 100%";
        public const string ZoomTo100OriginOperationStr = "Zoom to 100% origin";
        public const string CopyOperationStr = "Copy";
        public const string PasteOperationStr = "Paste";
        public const string FindOperationStr = "Find";
        public const string UndoOperationStr = "Undo";
        public const string RedoOperationStr = "Redo";
        public const string FlipOperationStr = "Flip";
        public const string ImportSubsystemOperationStr = "Import Subsystem";
        public const string SaveSubsystemOperationStr = "Save Subsystem";
        public const string ShowOutputValuesOperationStr = "Show output values";
        public const string HideOutputValuesOperationStr = "Hide output values";
        public const string AddToWatch1OperationStr = "Add to Watch 1";
        public const string AddToWatch2OperationStr = "Add to Watch 2";
        public const string AddToWatch3OperationStr = "Add to Watch 3";
        public const string AddToChart = "Add to Chart";
        public const string SetAsTriggerForDR ="Set as trigger for data recording";
        public const string AddToFloatingGraphicStats ="Show at floating graphic status";

        /// <summary>
        /// Set by GotPrereqs when any motor was on; DoneDisableUpAndMotors then waits one second
        /// before disabling draw mode.
        /// </summary>
        private bool _NeedSleepPriorToDisableDrawMode;
    }
}
