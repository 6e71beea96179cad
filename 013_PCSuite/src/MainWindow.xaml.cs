/*
 * The main window. It reads the menu file into the main menu, builds the tool navigator over it
 * and shows the current tool's page. It owns the connection bar (the saved connections list,
 * Connect/Disconnect and auto-connect), the axis selector with its per-controller history, the
 * snapshot manager, the floating windows and the status strip. Connecting starts with the
 * communication server and the controller, then connects the tool, the snapshots, the status
 * strip and every open floating window on the selected axis. The charter floating window is
 * disabled while the tool shown holds its own recorder viewer, unless it overrides.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuite.FloatingTools;
using PCSuite.HelperClasses;
using PCSuite.SnapshotsManager;
using PCSuite.Wizards;
using PCSuiteCommons;
using PCSuiteControls;
using PCSuiteControls.HistoryWindow;
using PCSuiteControls.Menus;
using StatusesLib;

namespace PCSuite
{
    public partial class MainWindow : StyledWindow, IModalDlgOwnerWnd
    {
        public static string PcSuiteStr => "PCSuite";

        /// <summary>
        /// A relative path, so it is resolved against the process's current directory.
        /// </summary>
        private const string MenuFile = @"PCSuiteData\MenuItemsData.xml";
        /// <summary>
        /// Favorites are saved by CTRL_Favorites.SaveToSettings under this prefix and read back in
        /// the constructor as "Favorites_{slot}_Name", slot 1 to MaxSideBarIcons.
        /// </summary>
        private const string FavoritesPrefix = "Favorites";
        /// <summary>
        /// Holds the serialized ConnectionData of the last successful connection;
        /// FillConnectionsCombo selects it on the next start.
        /// </summary>
        private const string LastConnectionKey = "LastConnectionIdentifier";

        private readonly ToolsNavigator _Navigator;
        private readonly SnapshotViewModel _Snapshots;
        private readonly AxisComboBoxM _AxisCombo = new AxisComboBoxM();
        private readonly AxesHistoryHandler _AxesHistory = new AxesHistoryHandler();
        private readonly CustomStatusControl _SharedStatus = new CustomStatusControl();
        /// <summary>
        /// A sender of its own, used only by KillAll, so its motor-off commands are not mixed into
        /// the exchanges of other senders.
        /// </summary>
        private readonly BulkSender _KillAllSender = new BulkSender(false);
        /// <summary>
        /// The floating windows opened so far, by menu name; each is created once and reused.
        /// </summary>
        private readonly Dictionary<string, IFloatingWindow> _FloatingWindows = new Dictionary<string, IFloatingWindow>();
        /// <summary>
        /// Its keys are both the Floating menu's item names and the names OpenFloating, NavigateTo
        /// and the draw-tool callbacks look up; each call of a factory creates a new window.
        /// </summary>
        private readonly Dictionary<string, Func<IFloatingWindow>> _FloatingFactories;
        /// <summary>
        /// Set on each successful Connect and not cleared by Disconnect; OpenFloating reads it with
        /// ?. because it is null until the first connection.
        /// </summary>
        private ConnectionData _ConnectionData;

        /// <summary>
        /// Read from the combo each time, so it is always the letter selected now.
        /// </summary>
        private string Axis => _AxisCombo.AxisLetter;

        public Thickness ModalDialogMargin => WindowPositionHelper.MarginScope(WindowState);

        public MainWindow()
        {
            InitializeComponent();
            // Discarding the Instance values forces both singletons to be obtained here, during
            // window construction on the UI thread, before any tool can use them.
            _ = ModalDialogHandler.Instance;
            _ = HistoryWindowHandler.Instance;
            Title = PcSuiteStr + " " + AssemblyVersionContainer.Version;
            BTN_Connect.Content = Local.MainWindow_Connect;
            BTN_AutoConnect.Content = Local.AutoConnect;
            BTN_KillAll.Content = Local.KillAll;
            CC_CiInfoLed.Content = CiInfoHandler.Instance.InfoLed;

            // The error may be reported from a communication thread; Dispatcher.Invoke runs the
            // disconnect and the message box on the UI thread, disconnect first so every tool is
            // detached before the message shows.
            CommAPIWrapper.Instance.OnCommsError += msg => Dispatcher.Invoke(() =>
            {
                Disconnect();
                ModalDialogHandler.Instance.Show(PcSuiteStr, msg);
            });
            // The whole window is disabled while the controller is resetting and enabled again
            // when the reset ends.
            CommAPIWrapper.Instance.OnResetProgress += inReset => Dispatcher.Invoke(() => IsEnabled = !inReset);

            _Snapshots = new SnapshotViewModel(this);
            BTN_Snapshots.Command = _Snapshots.ShowCmd;

            // A single delegate, not an event list, so Connect can set it to null while it selects
            // the remembered axis and then put it back.
            _AxisCombo.AxisSelectionChangedEvent = AxisChanged;
            CBOX_Axis.DataContext = _AxisCombo;

            CTRL_MainMenu.ReadMainMenuIconsItemsFromFile(MenuFile);
            CTRL_MainMenu.NewPageSelectedEvent += (s, e) => ChangeTool(e.SubMenuItemDescription.Name);
            CTRL_MainMenu.PinItemToFavoritesEvent += (s, e) => PinToFavorites(e.SubMenuItemDescription.Name);
            CTRL_Favorites.NewPageSelectedEvent += (s, e) => ChangeTool(e.SubMenuItemDescription.Name);
            CTRL_Favorites.PinItemToFavoritEvent += (s, e) => PinToFavorites(e.SubMenuItemDescription.Name);

            _FloatingFactories = new Dictionary<string, Func<IFloatingWindow>>
            {
                { "Algorithms Statuses", () => new FloatingAlgsStats() { RequestToolNavigation = NavigateTo } },
                { "Aux", () => new FloatingAux() },
                { "Charter", () => new FloatingCharter() { RequestOverrideDataRec = OverrideDataRec, RequestRecordingDataFilePath = CurrentToolDataRecFile } },
                { "Digital Inputs", () => new FloatingDIn() },
                { "Digital Outputs", () => new FloatingDOut() },
                { "Data Logger", () => new FloatingDataLogger() },
                { "Data Recording Snapshot", () => new FloatingDataRecordingSnapshot() },
                { "Error Log", () => new FloatingErrLog() },
                { "Extended Status", () => new FloatingExtendedStat() },
                { "Fault Snapshot", () => new FloatingFaultSnapshot() },
                { "Gantry", () => new FloatingGantry() { OnApplied = RefreshCurrentTool } },
                { "Graphic Status", () => new FloatingGraphicStatus(1) },
                { "Health", () => new FloatingHealth() },
                { "I/Os Functions", () => new FloatingIOsFuncs() },
                { "Motions", () => new FloatingMotions() },
                { "PIV", () => new FloatingPIV() { OnApplied = RefreshCurrentTool } },
                { "Scope", () => new FloatingScope() },
                { "Slow Logger", () => new FloatingSlowLogger() },
                { "Statuses", () => new FloatingStatuses() },
                { "User Program Statuses", () => new FloatingStatusesUP() },
                { "Tacho", () => new FloatingTacho() },
                { "Terminal", () => new FloatingTerminal() },
                { "User Program Console", () => new FloatingUserProgramConsole() },
                { "Watch", () => new FloatingWatch(1) },
            };
            foreach (string name in _FloatingFactories.Keys)
            {
                MenuItem mi = new MenuItem() { Header = name };
                // Each foreach iteration has its own name variable, so each menu item opens its
                // own window.
                mi.Click += (s, e) => OpenFloating(name);
                MI_Floating.Items.Add(mi);
            }

            // The navigator calls InternalToolChanged for next/previous requests and the second
            // callback to re-attach snapshots to its current tool; the lambda reads _Navigator
            // only when called, after this assignment has completed.
            _Navigator = new ToolsNavigator(CTRL_MainMenu.MenuItems, InternalToolChanged,
                () => _Snapshots.SetActiveTool(_Navigator.CurrentTool), GetSpecialInitActions());
            // The favorites saved on the last close, in their slots; the menu file's initial
            // favorites when none were saved.
            List<string> saved = Enumerable.Range(1, SideBarMenu.MaxSideBarIcons)
                .Select(i => SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail($"{FavoritesPrefix}_{i}_Name", "")).ToList();
            // A slot with no saved name reads as "" through the default; if every slot is empty,
            // the menu file's initial favorites are used instead.
            if (saved.Any(d => d != ""))
            {
                for (int i = 0; i < saved.Count; i++)
                {
                    // Names that the navigator no longer knows give null and leave their slot
                    // empty.
                    ToolDescription td = saved[i] == "" ? null : _Navigator.GetToolDescriptionByName(saved[i]);
                    if (td != null)
                    {
                        // The zero-based slot index is kept, so a name saved in slot 3 (index 2)
                        // returns to the third position even when slots 1 and 2 are empty.
                        td.Index = i;
                        CTRL_Favorites.SetMenuItem(td);
                    }
                }
            }
            else
            {
                foreach (string name in _Navigator.InitialFavorites)
                {
                    // Each initial favorite is put at the top in turn.
                    CTRL_Favorites.SetItemAtTop(_Navigator.GetToolDescriptionByName(name));
                }
            }

            // The combo is refilled whenever the saved connections list changes, and once now for
            // the start-up list.
            ConnHandlerList.Instance.ConnectionsListChangedEvent += FillConnectionsCombo;
            FillConnectionsCombo();
            // At this point nothing is connected, so ShowCurrentTool only shows the tool and sets
            // the bars; it connects nothing.
            ShowCurrentTool();

            Loaded += (s, e) =>
            {
                // The splash screen was the first window, so WPF made it the application's main
                // window.
                Application.Current.MainWindow = this;
                // The position is restored once the window is loaded, after WPF has measured it.
                WindowPositionHelper.RestoreWindowPosition(this, PcSuiteStr, null);
            };
            Closing += MainWindow_Closing;
        }

        /// <summary>
        /// Runs once the window is shown: the connections list error, the folder and server checks
        /// and the start-up warning.
        /// </summary>
        public void FinishLoading()
        {
            // A failure while loading the saved connections list is only reported here, once the
            // window is visible to own the dialog.
            if (!string.IsNullOrEmpty(ConnHandlerList.Instance.InitError))
            {
                ModalDialogHandler.Instance.Show(PcSuiteStr, ConnHandlerList.Instance.InitError);
            }
            MainWindowHelper.ValidateRecFolders();
            ModalDialogHandler.Instance.ShowWithCheckboxIfNeed(PcSuiteStr, CommonStrings.StartupWarning,
                EDialogTheme.Warning, CommonStrings.S_ShowWarningMessage);
            MainWindowHelper.CheckSyvaZoServerProposeRun(PcSuiteStr);
            // Keeps the display and the PC awake while the program runs; MainWindow_Closing
            // releases this with PreventPcSleep.CloseHandle.
            PreventPcSleep.EnableConstantDisplayAndPower(true);
            WebHelper.CheckForUpdates(PcSuiteStr);
        }

        internal void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Snapshot shortcuts are handled before the tool's own, and the same key is still
            // passed on to the IDE or draw tool below.
            if (SnapshotViewModel.Shortcuts.Contains(e.Key))
            {
                _Snapshots.HandleShortcut(e.Key);
            }
            // A null navigator, tool container or tool matches no case, so the key is ignored.
            switch (_Navigator?.CurrentTool?.Tool)
            {
                case Program_IDE_UPL ide:
                    ide.HandleDebugShortcuts(e.Key);
                    break;
                case Tuning_Draw draw:
                    draw.HandleDebugShortcuts(e.Key);
                    break;
            }
        }

        internal void StartSnapshotOperation()
        {
            // Marshalled to the UI thread so a snapshot worker can call it;
            // CompleteSnapshotOperation sets the UI directly and so must itself be called on the
            // UI thread.
            Dispatcher.Invoke(() =>
            {
                TBLOCK_Message.Text = "...";
                Cursor = Cursors.Wait;
            });
        }

        internal void CompleteSnapshotOperation(string msg)
        {
            TBLOCK_Message.Text = msg;
            Cursor = null;
        }

        #region Tools

        private Dictionary<string, Action<ToolContainer>> GetSpecialInitActions()
        {
            // One action serves every menu entry whose page class is Configuration; each instance
            // is told its own name and local name, so one page class can show several tools.
            Action<ToolContainer> config = tc =>
            {
                Configuration c = (Configuration)tc.Tool;
                c.SetTool(tc.Description.Name, tc.Description.NameLocal);
                c.RequestAxisChange = _AxisCombo.SetAxis;
                c.OpenFloatingFuncs = () => OpenFloating("I/Os Functions");
            };
            var actions = new Dictionary<string, Action<ToolContainer>>();
            // Dictionary.Add throws on a duplicate key, so each Configuration tool name must
            // differ from the others and from the fixed names added below.
            foreach (ToolDescription td in CTRL_MainMenu.MenuItems.SelectMany(d => d.MenuTools).Where(d => d.PageClass == typeof(Configuration).FullName))
            {
                actions.Add(td.Name, config);
            }
            actions.Add("Discrete I/Os", tc => ((IO_Discrete)tc.Tool).OpenFloatingFuncs = () => OpenFloating("I/Os Functions"));
            actions.Add("Analog I/Os", tc => ((IO_Analog)tc.Tool).OpenFloatingFuncs = () => OpenFloating("I/Os Functions"));
            actions.Add("Spline Buffer", tc => ((Motion_SplineBuffer)tc.Tool).RequestAxisChange = _AxisCombo.SetAxis);
            actions.Add("Multiple Motion", tc => ((Motion_MultiAxes)tc.Tool).RequestAxisChange = _AxisCombo.SetAxis);
            actions.Add("Machine", tc =>
            {
                ((Tools_Machine)tc.Tool).RequestAxisChange = _AxisCombo.SetAxis;
                ((Tools_Machine)tc.Tool).OnAdminDataChanged = RefreshMUI;
            });
            actions.Add("Preferences", tc => ((Preferences)tc.Tool).OnAdminDataChanged = RefreshMUI);
            actions.Add("IDE+", tc =>
            {
                Program_IDE_UPL ide = (Program_IDE_UPL)tc.Tool;
                ide.ExclusiveCommsAccessRequested = () => SetExclusiveComms(true);
                ide.ExclusiveCommsAccessRequestEnded = () => SetExclusiveComms(false);
                ide.KillAllRequested = KillAll;
                ide.OpenFloatingUP_WindowDataTab = () => OpenFloating("User Program Console");
            });
            actions.Add("Parameters", tc =>
            {
                ((Parameters)tc.Tool).ExclusiveCommsAccessRequested = () => SetExclusiveComms(true);
                ((Parameters)tc.Tool).ExclusiveCommsAccessRequestEnded = () => SetExclusiveComms(false);
            });
            actions.Add("Current Control", tc => ((Tuning_CurrentControl)tc.Tool).RequestSnapshot = _Snapshots.SaveSnapshotAutoTune);
            actions.Add("PIV", tc => ((Tuning_PIVControl)tc.Tool).RequestSnapshot = _Snapshots.SaveSnapshotAutoTune);
            // The Gantry menu entry uses the same Tuning_PIVControl page class as PIV, so both get
            // the same snapshot hook.
            actions.Add("Gantry", tc => ((Tuning_PIVControl)tc.Tool).RequestSnapshot = _Snapshots.SaveSnapshotAutoTune);
            actions.Add("BRALAZA Panel Config", tc =>
            {
                ((BRALAZA.PanelConfig)tc.Tool).OnRequestToolNavigation = ChangeTool;
                ((BRALAZA.PanelConfig)tc.Tool).OnRequestAxisChange = _AxisCombo.SetAxis;
            });
            // The block-diagram editor downloads with the communications to itself, and sends
            // signals to the charter and the graphic status window (there is one of it).
            actions.Add("Draw Control", tc =>
            {
                Tuning_Draw draw = (Tuning_Draw)tc.Tool;
                draw.ExclusiveCommsAccessRequested = () => SetExclusiveComms(true);
                draw.ExclusiveCommsAccessRequestEnded = () => SetExclusiveComms(false);
                // OpenFloating creates the charter window when it does not exist yet, so the
                // dictionary lookup that follows finds it.
                draw.DCV.AddToFloatingChart = (chartIdx, ccc) =>
                {
                    OpenFloating("Charter");
                    ((FloatingCharter)_FloatingWindows["Charter"]).AddToChartFromDraw(chartIdx, ccc);
                };
                draw.DCV.SetTrigger = ccc =>
                {
                    OpenFloating("Charter");
                    ((FloatingCharter)_FloatingWindows["Charter"]).SetTriggerFromDraw(ccc);
                };
                draw.DCV.AddToFloatingGraphicStatus = (wndIdx, ccc) =>
                {
                    OpenFloating("Graphic Status");
                    ((FloatingGraphicStatus)_FloatingWindows["Graphic Status"]).SetParamFromDraw(ccc);
                };
            });
            return actions;
        }

        private void InternalToolChanged(object sender, SimpleEvent_EventArgs e)
        {
            // GetNextOrPrevTool may give no tool; the null name then makes ChangeTool return
            // without a switch.
            Dispatcher.Invoke(() => ChangeTool(_Navigator.GetNextOrPrevTool(e.Message)?.Description.Name));
        }

        /// <summary>
        /// Leaves the current tool (if it agrees) and shows the named one, connected when the
        /// controller is.
        /// </summary>
        private void ChangeTool(string name)
        {
            // Any open main menu is closed first, even when no switch follows.
            CTRL_MainMenu.MouseClickedOutOfMenu();
            if (name == null || name == _Navigator.CurrentTool?.Description.Name)
            {
                return;
            }
            ToolDescription td = _Navigator.GetToolDescriptionByName(name);
            if (td == null)
            {
                return;
            }
            // A menu entry whose page is not available only shows an information dialog; the
            // current tool stays.
            if (td.PageClass == ToolsNavigator.NaClassStr)
            {
                ModalDialogHandler.Instance.Show(td.NameLocal, CommonStrings.ToolUnderDev, EDialogTheme.Info);
                return;
            }
            if (_Navigator.CurrentTool != null)
            {
                // The current tool can refuse to be left; once it agrees, it gives back the shared
                // status control and is disconnected before the new tool is created.
                if (!_Navigator.CurrentTool.IsCanExitPage())
                {
                    return;
                }
                _Navigator.CurrentTool.StatusInterface?.SetStatusControl(null);
                _Navigator.CurrentTool.Disconnect();
            }
            try
            {
                _Navigator.SetCurrentToolByName(name);
            }
            catch (Exception)
            {
                // A page class that can't be created has been reported by the navigator; the
                // switch stops and the previous tool is shown again.
            }
            // Runs on failure too, so the previous tool, disconnected above, gets its status
            // control back and is reconnected if the controller is connected.
            ShowCurrentTool();
        }

        /// <summary>
        /// A navigation request from a floating window names a tool or another floating window.
        /// </summary>
        private void NavigateTo(string name)
        {
            // Floating window names are checked first, so a name that is both a floating window
            // and a tool opens the window.
            if (_FloatingFactories.ContainsKey(name))
            {
                OpenFloating(name);
            }
            else
            {
                ChangeTool(name);
            }
        }

        private void ShowCurrentTool()
        {
            ToolContainer tc = _Navigator.CurrentTool;
            if (tc == null)
            {
                return;
            }
            CC_Tool.Content = tc.Tool;
            tc.StatusInterface?.SetStatusControl(_SharedStatus);
            // The tool itself decides whether the connection bar, the axis combo and the general
            // buttons are shown.
            SP_Connection.Visibility = tc.BaseInterface.DoShowCommunicationCombo() ? Visibility.Visible : Visibility.Collapsed;
            CBOX_Axis.Visibility = tc.BaseInterface.DoShowAxisCombo() ? Visibility.Visible : Visibility.Collapsed;
            SP_GeneralButtons.Visibility = tc.BaseInterface.DoShowGeneralButtons() ? Visibility.Visible : Visibility.Collapsed;
            _Snapshots.SetActiveTool(tc);
            UpdateCharterIsEnabled();
            WebHelper.InitializeApplicationNotes(BTN_AppNotes, tc.Description.Name);
            // A tool is connected only while the controller is connected and the tool allows it;
            // the navigator gets the axis first.
            if (CommAPIWrapper.Instance.IsConnected && tc.BaseInterface.IsAllowedConnected())
            {
                _Navigator.Axis = Axis;
                tc.Connect(Axis);
                _Snapshots.ConnectActiveTool(tc);
            }
        }

        private void PinToFavorites(string name)
        {
            ToolDescription td = _Navigator.GetToolDescriptionByName(name);
            if (td != null)
            {
                // Unlike the slot indexes restored at start-up, -1 names no slot for the pinned
                // item.
                td.Index = -1;
                CTRL_Favorites.SetMenuItem(td);
            }
        }

        private void Window_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!CTRL_MainMenu.IsMouseOver)
            {
                CTRL_MainMenu.MouseClickedOutOfMenu();
            }
        }

        #endregion

        #region Floating windows

        private void OpenFloating(string name)
        {
            // A floating window is created on its first opening and the same instance is shown
            // again afterwards.
            if (!_FloatingWindows.TryGetValue(name, out IFloatingWindow fw))
            {
                fw = _FloatingFactories[name]();
                _FloatingWindows.Add(name, fw);
            }
            Window wnd = (Window)fw;
            // The charter's enabled state is set before it is shown, so it appears already
            // matching the current tool.
            if (fw is FloatingCharter)
            {
                UpdateCharterIsEnabled();
            }
            wnd.Show();
            wnd.Activate();
            // Windows marked NotForSingleAxis are not connected on a controller with one axis, the
            // same rule Connect applies.
            if (CommAPIWrapper.Instance.IsConnected && !(fw.NotForSingleAxis && CommAPIWrapper.IdentityContainer.NumberOfAxes == 1))
            {
                fw.Connect(Axis, _ConnectionData?.Name, false);
            }
        }

        /// <summary>
        /// A floating window wrote parameters of this axis: the page shown on it reads them again.
        /// </summary>
        private void RefreshCurrentTool(string axis)
        {
            // Only a page on the same axis that supports re-reading its data is refreshed; other
            // pages keep their values.
            if (axis == Axis && _Navigator.CurrentTool?.Tool is IApplyOrRefreshData page)
            {
                page.RefreshAll();
            }
        }

        /// <summary>
        /// The recording tool shown now when it holds its own recorder viewer in its current view,
        /// else null.
        /// </summary>
        private IRecordingTool RecorderHoldingTool()
        {
            ToolContainer tc = _Navigator?.CurrentTool;
            // All three must hold: the tool has a graphic viewer, is a recording tool, and uses
            // that viewer in its current view.
            return tc?.GraphicViewer != null && tc.Tool is IRecordingTool rt && rt.IsGraphicControlEnabledInCurrentView() ? rt : null;
        }

        /// <summary>
        /// The charter is disabled while the tool shown holds the recorder, unless it overrides;
        /// the tool then has its viewer back.
        /// </summary>
        private void UpdateCharterIsEnabled()
        {
            // Nothing to do when the charter was never opened, or while the charter has taken the
            // recorder with Override.
            if (!_FloatingWindows.TryGetValue("Charter", out IFloatingWindow fw) || ((FloatingCharter)fw).IsOverriding)
            {
                return;
            }
            // The charter is enabled exactly when no tool holds the recorder, and a holding tool
            // is told with false to keep its viewer.
            IRecordingTool rt = RecorderHoldingTool();
            ((FloatingCharter)fw).SetIsEnabled(rt == null);
            rt?.ForfeitGraphicControl(false);
        }

        /// <summary>
        /// The charter's Override: the tool holding the recorder gives up its viewer.
        /// </summary>
        private bool OverrideDataRec()
        {
            IRecordingTool rt = RecorderHoldingTool();
            // Returns true only when a tool was there to give up its viewer.
            rt?.ForfeitGraphicControl(true);
            return rt != null;
        }

        /// <summary>
        /// The charter's "Take from built-in tool": the current tool's recorder settings file, saved
        /// now; null when it has none.
        /// </summary>
        private string CurrentToolDataRecFile()
        {
            var gv = _Navigator.CurrentTool?.GraphicViewer;
            if (gv == null)
            {
                return null;
            }
            // Saving first makes the file hold the viewer's current settings; the path is returned
            // only when the file exists after the save.
            gv.SaveCurrentSettingsToDefaultFile();
            return File.Exists(gv.FatherPageNameForDefaultDataRecSettingsFile) ? gv.FatherPageNameForDefaultDataRecSettingsFile : null;
        }

        private void RefreshMUI()
        {
            if (_FloatingWindows.TryGetValue("Charter", out IFloatingWindow fw))
            {
                ((FloatingCharter)fw).RefreshMUI();
            }
        }

        #endregion

        #region Connection

        private void FillConnectionsCombo()
        {
            // Entry 0 is the placeholder, so the remembered connection's list index is shifted by
            // one: saved index 2 selects combo entry 3.
            CBOX_Connections.ItemsSource = ConnHandlerList.Instance.GetConnectionsComboList();
            int last = ConnHandlerList.Instance.GetIndexBySerializedKey(
                SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastConnectionKey, ""));
            CBOX_Connections.SelectedIndex = last + 1;
        }

        private void BTN_Connect_Click(object sender, RoutedEventArgs e)
        {
            // The one button toggles: while connected, a click disconnects.
            if (CommAPIWrapper.Instance.IsConnected)
            {
                Disconnect();
                return;
            }
            // Entry 0 is "Disconnected..."; entry i is the saved connection i - 1.
            if (CBOX_Connections.SelectedIndex <= 0)
            {
                return;
            }
            Connect(ConnHandlerList.Instance.ConnectionsDataList[CBOX_Connections.SelectedIndex - 1]);
        }

        private void BTN_AutoConnect_Click(object sender, RoutedEventArgs e)
        {
            // Auto-connect does nothing while connected or when the server check fails; discovery
            // may find no controller, and then nothing is connected.
            if (CommAPIWrapper.Instance.IsConnected || !MainWindowHelper.CheckSyvaZoServerProposeRun(PcSuiteStr))
            {
                return;
            }
            ConnectionData cd = new ConnectivityWizard().DiscoverFirstConnection();
            if (cd != null)
            {
                Connect(cd);
            }
        }

        private void Connect(ConnectionData cd)
        {
            if (!MainWindowHelper.CheckSyvaZoServerProposeRun(PcSuiteStr))
            {
                return;
            }
            // The connection is tested before connecting; a failure of either step is shown
            // through ConnectResultInterpreter and leaves everything disconnected.
            ConnectResult res = CommAPIWrapper.Instance.TestConnection(cd, false);
            if (res == ConnectResult.Success)
            {
                res = CommAPIWrapper.Instance.Connect(cd, false);
            }
            if (res != ConnectResult.Success)
            {
                ModalDialogHandler.Instance.Show(PcSuiteStr, ConnectResultInterpreter.Interpret(res));
                return;
            }
            _ConnectionData = cd;
            // Only successful connections are remembered for the next start.
            SettingsHandler.Instance.SetSettingsData(LastConnectionKey, cd.Serialize());
            BTN_Connect.Content = Local.Disconnect;
            CBOX_Connections.IsEnabled = false;

            ControllerIdentityContainer identity = CommAPIWrapper.IdentityContainer;
            // The menu items are shown or hidden to suit the controller's axis count, role and
            // EtherCAT state.
            CTRL_MainMenu.UpdateItemsVisibility(identity.NumberOfAxes, identity.IsCiMaster, identity.IsEtherCAT);

            // The axis combo selects the remembered axis without raising AxisChanged; the tool
            // and the rest are connected here on that axis.
            _AxisCombo.AxisSelectionChangedEvent = null;
            _AxisCombo.Connect(_AxesHistory.GetLastAxisByMac());
            _AxisCombo.AxisSelectionChangedEvent = AxisChanged;
            // The navigator's axis is set before the tool check so both branches work on the
            // remembered axis.
            _Navigator.Axis = Axis;
            if (!_Navigator.CheckIfCurrentToolSupported())
            {
                // An unsupported tool is replaced by the navigator, and ShowCurrentTool shows and
                // connects the replacement.
                _Navigator.HandleUnsupportedCurrentTool(_Navigator.CurrentTool?.Description.Name);
                ShowCurrentTool();
            }
            else if (_Navigator.CurrentTool.BaseInterface.IsAllowedConnected())
            {
                _Navigator.CurrentTool.Connect(Axis);
            }
            _Snapshots.Connect(Axis);
            _SharedStatus.Connect(Axis);
            CiInfoHandler.Instance.Connect(Axis);
            CTRL_Info.Connect();
            CTRL_InfoLeds.Connect();
            // Every floating window opened so far is reconnected with the connection name, except
            // windows unsuited to a single-axis controller.
            foreach (IFloatingWindow fw in _FloatingWindows.Values.Where(fw => !(fw.NotForSingleAxis && identity.NumberOfAxes == 1)))
            {
                fw.Connect(Axis, cd.Name, true);
            }
        }

        private void Disconnect()
        {
            // Every user of the link is disconnected before CommAPIWrapper closes it, and the
            // connection controls are reset last.
            foreach (IFloatingWindow fw in _FloatingWindows.Values)
            {
                fw.Disconnect();
            }
            _Navigator.CurrentTool?.Disconnect();
            _Snapshots.Disconnect();
            _SharedStatus.Disconnect();
            CiInfoHandler.Instance.Disconnect();
            CTRL_Info.Disconnect();
            CTRL_InfoLeds.Disconnect();
            _AxisCombo.Disconnect();
            CommAPIWrapper.Instance.Disconnect();
            BTN_Connect.Content = Local.MainWindow_Connect;
            CBOX_Connections.IsEnabled = true;
        }

        private void AxisChanged()
        {
            string axis = Axis;
            // The axis is recorded against the connected controller so the next Connect on it
            // starts on this axis.
            _AxesHistory.SetLastAxisByMac(axis);
            _Navigator.Axis = axis;
            _Navigator.CurrentTool?.AxisChanged(axis);
            _Snapshots.SetAxis(axis);
            _SharedStatus.Connect(axis);
            foreach (IFloatingWindow fw in _FloatingWindows.Values)
            {
                // Floating windows only get the new axis; they are not reconnected.
                fw.Axis = axis;
            }
        }

        private void SetExclusiveComms(bool isExclusive)
        {
            // May be called from a tool's thread; while a tool has exclusive access, the
            // connection bar, axis combo and main menu are disabled so the connection, axis and
            // tool stay fixed.
            Dispatcher.Invoke(() =>
            {
                SP_Connection.IsEnabled = !isExclusive;
                CBOX_Axis.IsEnabled = !isExclusive;
                CTRL_MainMenu.IsEnabled = !isExclusive;
            });
        }

        /// <summary>
        /// Turns the motor of every axis off.
        /// </summary>
        private void KillAll()
        {
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                return;
            }
            // One command per axis, for example three axes give the three commands built from
            // ToAxis of 0, 1 and 2, each setting MotorOn=0.
            _KillAllSender.Send(Enumerable.Range(0, CommAPIWrapper.IdentityContainer.NumberOfAxes)
                .Select(i => $"{i.ToAxis()}MotorOn=0").ToList());
        }

        private void BTN_KillAll_Click(object sender, RoutedEventArgs e)
        {
            KillAll();
        }

        #endregion

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            object tool = _Navigator.CurrentTool?.Tool;
            // The current tool can veto closing, and the IDE and draw tools are also asked whether
            // the application may exit; no tool means no veto.
            bool canExit = (_Navigator.CurrentTool?.IsCanExitPage() ?? true)
                && (!(tool is Program_IDE_UPL ide) || ide.IsCanExitApp())
                && (!(tool is Tuning_Draw draw) || draw.IsCanExitApp());
            if (!canExit)
            {
                e.Cancel = true;
                return;
            }
            if (CommAPIWrapper.Instance.IsConnected)
            {
                // Disconnecting first lets the tool, snapshots and floating windows detach before
                // anything is saved or closed.
                Disconnect();
            }
            WindowPositionHelper.SaveWindowPosition(this, PcSuiteStr);
            _AxesHistory.Save();
            // Favorites are saved under the prefix the constructor reads them back from.
            CTRL_Favorites.SaveToSettings(FavoritesPrefix);
            foreach (IFloatingWindow fw in _FloatingWindows.Values)
            {
                // Each floating window ever opened is closed.
                fw.ForceClose();
            }
            HistoryWindowHandler.Instance.ForceClose();
            // The motion pages' jerk dialog only hides when closed; left open it keeps the program running.
            MotionLib.JerkHandler.Instance.ForceClose();
            PreventPcSleep.CloseHandle();
            // The server is closed on exit unless the setting says otherwise; a missing setting
            // counts as true.
            if (SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(CommonStrings.S_IsCloseSyvaZoServerOnAppExit, true))
            {
                CommAPIWrapper.Instance.CloseSyvaZoServer(false);
            }
        }
    }
}
