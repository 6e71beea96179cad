/*
 * Lets the user pick a connection and a firmware file or package, downloads it to the controller,
 * then reads the version back to check it. The Download click validates inputs and the file,
 * connects and reads the device identity (_GetFwVersionBeforeDL). After the user confirms,
 * _HandleUserProgAndMotors checks for running programs or motors and turns them off, unless the
 * device is in boot mode. _DlFw then runs the download, and the page reconnects and reads the
 * identity again (_GetFwVersionAfterDL). Every path ends in FinalizeProcess, which disconnects,
 * restores the GUI and clears the page-exit lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Extensions;
using SyvaZo.Services;
using SyvaZo.Shared;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuite.HelperClasses;
using PCSuiteCommons;
using PCSuiteControls;
using MenuIcons = QualaTix.MenuIcons;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Manage_FW.xaml
    /// </summary>
    public partial class Manage_FW : StyledUserControl, IMainTool
    {
        /// <summary>
        /// Title for every dialog this page raises.
        /// </summary>
        private static string ToolNameL => MenuIcons.S_ManageFW;

        /// <summary>
        /// Set when the download starts; every elapsed-time message measures from here.
        /// </summary>
        private DateTime _StartTime;
        /// <summary>
        /// Version expected from the selected file, compared with the device's version after the
        /// download. A value containing "Created:" marks a file with no real version (see
        /// RefreshFwVersion), and GotFwVersionAfterDL then skips the comparison.
        /// </summary>
        private string _VerVersion;
        /// <summary>
        /// Stops CBOX_RecentBrowse selection changes from refreshing the file info while the
        /// constructor fills the combo.
        /// </summary>
        private bool _IgnoreRecentBrowseChange;

        private string HexFile { get; set; }
        /// <summary>
        /// Path of the version file beside HexFile with the same base name, e.g. C:\fw\abc.hex
        /// gives C:\fw\abc.ver.
        /// </summary>
        private string VerFile => Path.GetDirectoryName(HexFile) + @"\" + Path.GetFileNameWithoutExtension(HexFile) + Ver;

        /// <summary>
        /// Index 0 of the combo is the "Select connection" placeholder, so combo index N maps to
        /// ConnectionsDataList[N - 1]. The placeholder gives an empty ConnectionData rather than
        /// null.
        /// </summary>
        private ConnectionData CData => CBOX_SelectConnection.SelectedIndex <= 0
            ? new ConnectionData()
            : ConnHandlerList.Instance.ConnectionsDataList[CBOX_SelectConnection.SelectedIndex - 1];
        /// <summary>
        /// The connection captured when the download starts, so the post-download reconnect uses it
        /// even if the combo changes meanwhile.
        /// </summary>
        private ConnectionData _ConnData;

        /// <summary>
        /// Cleared while a download is running and set again only by FinalizeProcess; IsCanExitPage
        /// and IsDataChanged report it.
        /// </summary>
        private bool _IsCanLeavePage = true;
        private readonly RecentBrowseHandler _RBH;
        private readonly HandleUserProgAndMotors _HandleUserProgAndMotors = new HandleUserProgAndMotors();
        private readonly SyvaZoDownloadFW _DlFw = new SyvaZoDownloadFW();
        private readonly GetIdentityPrereqs _GetFwVersionBeforeDL = new GetIdentityPrereqs();
        private readonly GetIdentityPrereqs _GetFwVersionAfterDL = new GetIdentityPrereqs();

        private const string Zip = ".zip";
        private const string Bin = ".bin";
        private const string Hex = ".hex";
        private const string Ver = ".ver";

        /// <summary>
        /// Non-empty only when a saved password exists; Firmware_OnUnloaded then keeps the password
        /// box filled.
        /// </summary>
        private readonly string _AutoFwPass = "";

        public Manage_FW()
        {
            InitializeComponent();

            SP_Versions.Visibility = Visibility.Hidden;
            SP_Progress.Visibility = Visibility.Hidden;
            SP_Core.Visibility = Visibility.Collapsed;

            ConnHandlerList.Instance.ConnectionsListChangedEvent += InitCommunicationComboBox;
            _GetFwVersionBeforeDL.OnDone += GotFwVersionBeforeDL;
            _GetFwVersionAfterDL.OnDone += GotFwVersionAfterDL;

            _HandleUserProgAndMotors.CheckDone += MotorsOnCheckDone;
            _HandleUserProgAndMotors.MotorsTurnedOff += MotorsTurnedOff;

            _DlFw.OnStatus += OnStatus;
            _DlFw.OnProgress += OnProgress;
            _DlFw.OnDownloadStarted += OnDownloadStarted;
            _DlFw.OnProcessEnded += OnProcessEnded;

            // Return in the password box acts like the Download button, but only while that button
            // is enabled.
            TBOX_Password.PreviewKeyDown += (_, args) =>
            {
                if (args.Key == Key.Return && BTN_StartToDownload.IsEnabled)
                    BTN_StartToDownload_Click(null, null);
            };

            _RBH = new RecentBrowseHandler(CBOX_RecentBrowse, "Firmware_Browse_Recent_");
            InitCommunicationComboBox();
            // Set around the read so that filling the recent-files combo does not run
            // RefreshFwVersion through the selection handler.
            _IgnoreRecentBrowseChange = true;
            _RBH.ReadAndUpdateRecentBrowseItems();
            _IgnoreRecentBrowseChange = false;
            string savedFwPass = SettingsHandler.Instance.TryGetFwAutoPassword();
            if (!string.IsNullOrEmpty(savedFwPass))
            {
                _AutoFwPass = savedFwPass;
                TBOX_Password.Text = savedFwPass;
                // With a saved password, the last connection index for this page is restored at
                // once; the Loaded handler may still override it.
                CBOX_SelectConnection.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("LastFirmwareConnectionIndex", 0);
            }

            // Defer connection selection until the control is loaded.
            Loaded += (s, e) =>
            {
                // Runs after the combo has its items, so the range check in ResolveConnectionIndex
                // against Items.Count is meaningful.
                CBOX_SelectConnection.SelectedIndex = ResolveConnectionIndex();
            };
        }

        #region Page Implementation

        public void Connect(string axis) { }
        public void Disconnect() { }

        public bool IsCanExitPage()
        {
            if (!_IsCanLeavePage)
            {
                // Yes only asks _DlFw to cancel; the method still returns the current flag, which
                // stays false until the cancelled process reaches FinalizeProcess.
                if (ModalDialogHandler.Instance.Show(ToolNameL, Local.FW_DownloadInProgress,
                    EDialogTheme.Default, Local.Yes, Local.No))
                {
                    _DlFw.CancelProcess();
                }
            }

            return _IsCanLeavePage;
        }
        public bool IsDataChanged() => !_IsCanLeavePage;
        public bool IsAllowedConnected() => false;
        public bool DoShowCommunicationCombo() => false;
        public bool DoShowGeneralButtons() => false;
        public bool DoShowAxisCombo() => false;
        public void AxisChanged(string axis) { }
        public void ViewChanged(string newView) { }
        #endregion

        private void InitCommunicationComboBox()
        {
            CBOX_SelectConnection.ItemsSource = ConnHandlerList.Instance.GetConnectionsComboList();
            // Also runs whenever the connection list changes, so the selection follows the saved
            // preference after a rebuild.
            CBOX_SelectConnection.SelectedIndex = ResolveConnectionIndex();
        }

        /// <summary>
        /// Resolves the connection combo index for this tab.
        /// Prefers the global LastConnectionIdentifier, then falls back to the
        /// per-tab LastFirmwareConnectionIndex and then to 0 (no selection).
        /// </summary>
        private int ResolveConnectionIndex()
        {
            string lastKey = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("LastConnectionIdentifier", "");
            if (!string.IsNullOrEmpty(lastKey))
            {
                int idx = ConnHandlerList.Instance.GetIndexBySerializedKey(lastKey);
                // A serialized key found at list index 0 yields combo index 1.
                if (idx >= 0) return idx + 1; // +1 for the "Select connection" placeholder entry
            }

            // Fallback: restore per-tab last selection
            int lastIdx = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("LastFirmwareConnectionIndex", 0);
            // A stale saved index outside the current item range is ignored, and the placeholder
            // (0) is chosen.
            if (lastIdx > 0 && lastIdx < CBOX_SelectConnection.Items.Count) return lastIdx;

            return 0;
        }

        #region Events

        private void BTN_Browse_Click(object sender, RoutedEventArgs e)
        {
            // For IsAGM800 connections the binary filter is listed first, so it becomes the
            // dialog's default filter; a package can always be chosen.
            var isBRALAZA = CData?.IsAGM800 ?? false;
            string filter = (!isBRALAZA ? "Intel HEX file|*.hex| Xilinx binary file|*.bin" : "Xilinx binary file|*.bin| Intel HEX file|*.hex") +
                "| Firmware package|*.zip";
            var fileName = BrowseDlgHelper.GetFileOpen(filter, "Firmware_Browse_StartDirectory");
            // A file enters the recent list only after ManageLoadedFile has accepted it.
            if (!string.IsNullOrEmpty(fileName) && ManageLoadedFile(fileName))
            {
                _RBH.UpdateRecentBrowseItemsListAndComboBox(fileName);
            }
        }

        private void BTN_StartToDownload_Click(object sender, RoutedEventArgs e)
        {
            // If the SyvaZo server is not running and the user does not start it, nothing else
            // happens.
            if (!MainWindowHelper.CheckSyvaZoServerProposeRun(ToolNameL))
                return;

            try
            {
                // The button stays disabled for the whole process. Every failure below re-enables
                // it in the catch, and a successful start leaves that to FinalizeProcess.
                BTN_StartToDownload.IsEnabled = false;
                if (CBOX_SelectConnection.SelectedIndex == 0)
                    throw new Exception(Local.FW_SelectConnection);
                if (string.IsNullOrEmpty(TBOX_Password.Text))
                    throw new Exception(Local.FW_EnterPassword);

                // With an EC connection a target core must be chosen, because
                // StartDownloadingFirmware maps the core index to the download target.
                bool isEc = IsEC();
                if (isEc && CBOX_SelectCore.SelectedIndex < 0)
                    throw new Exception(Local.FW_SelectTargetCore);

                // The file info is re-read with throwing enabled, so a firmware info error stops
                // the start and reaches the catch below instead of only being shown.
                if (!IsAGM800())
                    RefreshFwVersion(true);

                VerifyFwAndCurrents();

                // Any result other than Success falls through to the throw after the switch.
                // Only a controller in boot mode adds a note to the failure text.
                var openRes = SyvaZo.CommAPIWrapper.Instance.ConnectSilent(CData);
                string details = "";
                switch (openRes)
                {
                    case ConnectResult.FailControllerInBootMode:
                        details = Local.Format(Local.FW_BootModeNote, ConnectionData.ET_IP_Default, 50000, 64);
                        break;
                    case ConnectResult.Success:
                        // The chosen file is saved to the recent list only once a connection is
                        // open.
                        _RBH.UpdateRecentBrowseItemsListAndComboBox((string)CBOX_RecentBrowse.SelectedItem);
                        _RBH.SaveRecentBrowseItems();

                        // Disables the whole page until GotFwVersionBeforeDL re-enables it. The
                        // rest of the flow runs from the identity reader's OnDone callback.
                        IsEnabled = false;
                        _GetFwVersionBeforeDL.Start(isEc);
                        return;
                }
                throw new Exception(Local.Format(Local.FW_OpenConnectionFailed, openRes, details));
            }
            catch (Exception ex)
            {
                BTN_StartToDownload.IsEnabled = true;
                ModalDialogHandler.Instance.Force(ToolNameL, ex.Message, EDialogTheme.Default);
            }
        }

        private void VerifyFwAndCurrents()
        {
            // Checks the firmware file against the connection and the version file first. Any
            // exception from that check ends the start in the caller's catch.
            var fwInfo = new SyvaZo.Extensions.SyvaZoFwInfo(HexFile, CData);
            fwInfo.ValidateFwFiles(CData, VerFile);
            // The currents check runs only when its checkbox is shown and ticked;
            // UpdateVerifyCurrentsCheckboxVisibility decides whether it is shown.
            if (CHECKB_VerifyCurrents.Visibility != Visibility.Visible || !(CHECKB_VerifyCurrents.IsChecked ?? false))
                return;
            try
            {
                fwInfo.VerifyCurrents(CommAPIWrapper.Instance, CData);
            }
            catch (Exception ex)
            {
                // Failures are sorted by their message text. A socket failure is rethrown as is,
                // and any other failure except boot mode is wrapped in the force-verification
                // message.
                if (ex.Message.Contains(ConnectResult.FailSocketConnect.ToString()))
                    throw new Exception(ex.Message); // not recoverable
                if (!ex.Message.Contains(ConnectResult.FailControllerInBootMode.ToString()))
                    throw new Exception(Local.Format(Local.FW_VerifyCurrentsForce, ex.Message));

                // A boot mode failure lets the user go on: Continue swallows the exception and the
                // start proceeds, while Cancel aborts with the canceled message.
                if (!ModalDialogHandler.Instance.Show(ToolNameL, Local.Format(Local.FW_BootModeWarning, VersionProvider.CompanyStr),
                    EDialogTheme.Default, Local.Continue, Local.Cancel))
                    throw new Exception(Local.FW_OperationCanceled);
            }
        }

        #region Downloading
        private bool ManageLoadedFile(string filePath)
        {
            try
            {
                string fileType = Path.GetExtension(filePath).ToLower();

                // A package must contain "<name>.hex" and "<name>.ver" named after the package,
                // e.g. fw.zip needs fw.hex and fw.ver. Both are extracted to the temp folder,
                // overwriting earlier copies.
                if (fileType == Zip)
                {
                    try
                    {
                        var justName = Path.GetFileNameWithoutExtension(filePath);
                        var hexFileName = justName + Hex;
                        var verFileName = justName + Ver;
                        var tmp = Path.GetTempPath();
                        using (ZipArchive archive = ZipFile.OpenRead(filePath))
                        {
                            var fwEntry = archive.GetEntry(hexFileName);
                            if (fwEntry == null)
                                throw new Exception(Local.Format(Local.FW_MissingFile, hexFileName));
                            fwEntry.ExtractToFile(Path.Combine(tmp, hexFileName), true);
                            var verEntry = archive.GetEntry(verFileName);
                            if (verEntry == null)
                                throw new Exception(Local.Format(Local.FW_MissingFile, verFileName));
                            verEntry.ExtractToFile(Path.Combine(tmp, verFileName), true);
                        }
                        // HexFile now points into the temp folder, and VerFile, derived from it,
                        // points at the extracted version file beside it.
                        HexFile = tmp + "//" + hexFileName; // not motor hex file
                        return true;
                    }
                    catch (Exception e)
                    {
                        // Any failure inside the package, including a missing entry, is reported
                        // as a package extraction failure carrying the inner message.
                        throw new Exception(Local.Format(Local.FW_ExtractPackageFailed, e.Message));
                    }
                }
                else if (fileType == Hex || fileType == Bin)
                {
                    if (!File.Exists(filePath))
                        throw new Exception(Local.Format(Local.FW_LocatingFileFailed, filePath));
                    // The stored path is lower-cased; RefreshFwVersion compares the extension
                    // ignoring case.
                    HexFile = filePath.ToLower(); // not motor hex file
                    return true;
                }

                throw new Exception(Local.Format(Local.FW_UnsupportedFileType, fileType));
            }
            catch (Exception ex)
            {
                // Every rejection is shown to the user here, so callers only need the false
                // result.
                ModalDialogHandler.Instance.Force(ToolNameL, ex.Message, EDialogTheme.Default);
            }
            return false;
        }

        #region Checks
        /// <summary>
        /// A non-empty argument is an error text. An empty or null one means the identity was read.
        /// </summary>
        private void GotFwVersionBeforeDL(string isSuccess)
        {
            // Undoes the page-wide disable set by the Download click, whatever the outcome.
            Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() => { IsEnabled = true; })); // Enable GUI

            if (!string.IsNullOrEmpty(isSuccess))
            {
                FinalizeProcess(Local.Format(Local.FW_GetVersionFailed, isSuccess));
                return;
            }

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // Shows the device's current version; on an EC device with the CM core selected,
                // the CM form of the version is used.
                LBL_CurrentFrimwareVersion.Content = _GetFwVersionBeforeDL.GetVersionStr(IsCM());
                SP_Versions.Visibility = Visibility.Visible;
            }));

            // Verify
            if (!ModalDialogHandler.Instance.Show(ToolNameL, Local.FW_ReplaceExistingFW,
                EDialogTheme.Default, Local.Yes, Local.No))
            {
                // Declining ends the process silently: FinalizeProcess with null shows no message.
                FinalizeProcess(null);
                return;
            }

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                TBLOCK_Status.Text = Local.FW_StartingProcess;
                PBAR_DownloadProgress.Value = 0;
                SP_Progress.Visibility = Visibility.Visible;

                SP_Params.IsEnabled = false;
                BTN_StartToDownload.IsEnabled = false;
                // From here on, leaving the page asks whether to cancel.
                _IsCanLeavePage = false;
            }));

            // A device already in boot mode skips the program and motor check and downloads
            // directly.
            if (_GetFwVersionBeforeDL.InBootMode)
                StartDownloadingFirmware();
            else
                _HandleUserProgAndMotors.StartCheck();
        }

        private bool IsAGM800()
        {
            bool isAGM800 = false;
            // Dispatcher.Invoke is synchronous, so the flag read on the UI thread is available on
            // return from any caller thread.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                isAGM800 = CData.IsAGM800;
            }));
            return isAGM800;
        }

        private bool IsEC()
        {
            bool isEC = false;
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                isEC = CData.IsEC;
            }));

            return isEC;
        }

        /// <summary>
        /// Shows/hides the "verify currents" checkbox based on device capabilities.
        /// Hidden when the device is EC or AGM800, or the firmware doesn't support verification.
        /// </summary>
        /// <param name="fwSupportsVerification">False when the firmware doesn't support verification.</param>
        private void UpdateVerifyCurrentsCheckboxVisibility(bool fwSupportsVerification)
        {
            bool isEC = IsEC();
            // The checkbox shows only for a device that is neither EC nor IsAGM800 and whose
            // firmware supports verification. An EC device, for example, always hides it.
            bool visible = !(IsAGM800() || isEC || !fwSupportsVerification);
            CHECKB_VerifyCurrents.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
        }

        private bool IsCM()
        {
            bool isCM = false;
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // CM means an EC connection with core index 1, the second core entry.
                isCM = IsEC() && CBOX_SelectCore.SelectedIndex == 1;
            }));
            return isCM;
        }

        private void MotorsOnCheckDone(string err, List<int> activeThreads, List<char> axesOn)
        {
            if (!string.IsNullOrEmpty(err))
            {
                FinalizeProcess(Local.Format(Local.FW_CantProceedWithDownload,
                    Local.Format(Local.FW_GetMotorsStatusFailed, err)));
                return;
            }

            // An empty description means nothing is running, so the download starts directly.
            var desc = _HandleUserProgAndMotors.GetDescriptionString(activeThreads, axesOn);
            if (string.IsNullOrEmpty(desc))
            {
                StartDownloadingFirmware();
                return;
            }

            // There are motors / threads on -> try to stop them
            if (ModalDialogHandler.Instance.Show(ToolNameL, Local.Format(Local.FW_TurnEverythingOff, desc),
                EDialogTheme.Default, Local.Yes, Local.Cancel))
            {
                // Turning off completes asynchronously through MotorsTurnedOff.
                _HandleUserProgAndMotors.StartTurnOff(activeThreads, axesOn);
            }
            else
            {
                FinalizeProcess(Local.Format(Local.FW_CantProceedWithDownload, Local.FW_MotorsThreadsOn));
            }
        }

        private void MotorsTurnedOff(string err)
        {
            if (string.IsNullOrEmpty(err))
            {
                StartDownloadingFirmware();

            }
            else
            {
                FinalizeProcess(Local.Format(Local.FW_CantProceedWithDownload,
                    Local.Format(Local.FW_TurnOffMotorsFailed, err)));
            }
        }

        /// <summary>
        /// Capture UI dependencies, disconnect the app, then delegate the download to SyvaZoDownloadFW.
        /// </summary>
        private void StartDownloadingFirmware()
        {
            // Outside boot mode the device is queried first. When the reply is "1", the user must
            // confirm the BRALAZA Panel warning or the process ends as canceled.
            if (!CommAPIWrapper.IdentityContainer.InBootMode)
            { // The BRALAZA Panel must be disconnected before proceeding
                var ans = CommAPIWrapper.Instance.SendReceive(new SyvaZo.Services.SyvaZoMessage("AIdentity[8]"));
                if ((ans.MsgReceived == 1.ToString()) && !ModalDialogHandler.Instance.Show(ToolNameL,
                    "Please make sure the BRALAZA Panel is in 'disconnected' state before proceeding.",
                    EDialogTheme.Warning, Local.OK, Local.Cancel))
                {
                    FinalizeProcess(Local.Error_OperationCanceled);
                    return;
                }
            }

            string password = "";
            var target = SyvaZoFwInfo.Targets.DontApply;
            // Captures the password, the connection and the target on the UI thread before
            // disconnecting. Core index 0 gives CPU1, 1 gives CPU1_M3 and any other value gives
            // CPU2. Non-EC devices keep DontApply.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                password = TBOX_Password.Text;
                _ConnData = CData;
                if (IsEC())
                {
                    target = CBOX_SelectCore.SelectedIndex == 0 ? SyvaZoFwInfo.Targets.CPU1 :
                        CBOX_SelectCore.SelectedIndex == 1 ? SyvaZoFwInfo.Targets.CPU1_M3 :
                        SyvaZoFwInfo.Targets.CPU2;
                }
            }));

            // The app's own connection is closed before _DlFw takes over the device.
            CommAPIWrapper.Instance.Disconnect();

            // The process now continues through the OnDownloadStarted, OnStatus, OnProgress and
            // OnProcessEnded events.
            _DlFw.StartDownloading(CommAPIWrapper.Instance, _ConnData, HexFile, password, target);
        }

        private void OnDownloadStarted()
        {
            // The clock starts at download start, before the flash erase, so reported durations
            // include the erase.
            _StartTime = DateTime.Now; // Flash erase takes too long - take time before erasing
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                BTN_CancelDownload.IsEnabled = true;
                PBAR_DownloadProgress.Visibility = Visibility.Visible;
            }));
        }

        private void OnStatus(string status)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                TBLOCK_Status.Text = status;
            }));
        }

        private void OnProgress(int lineIdx)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // The reported value goes straight into the bar, whose range in the page layout is
                // 0 to 100.
                PBAR_DownloadProgress.Value = lineIdx;
            }));
        }

        private void OnProcessEnded(string result)
        {
            // A non-empty result is a download error. An empty one means the image was written and
            // is now verified by reconnecting.
            if (!string.IsNullOrEmpty(result))
            {
                FinalizeProcess(Local.Format(Local.FW_DownloadError, result));
                return;
            }

            // Verify new FW
            var openRes = CommAPIWrapper.Instance.ConnectSilent(_ConnData);
            // The reconnect uses _ConnData captured at download start, not the current combo
            // selection.
            if (openRes == ConnectResult.Success)
            {
                _GetFwVersionAfterDL.Start(IsEC());
            }
            else
            {
                // Elapsed seconds use two decimals, e.g. 12.3456 becomes "12.35".
                FinalizeProcess(Local.Format(Local.FW_ValidationReconnectFailed, (DateTime.Now - _StartTime).TotalSeconds.ToString("F02"), openRes, CommonStrings.ContactForSupport));
            }
        }

        private void GotFwVersionAfterDL(string status)
        {
            // A non-empty status means the identity could not be read after the download.
            if (!string.IsNullOrEmpty(status))
            {
                FinalizeProcess(Local.Format(Local.FW_ValidationVersionMismatch, (DateTime.Now - _StartTime).TotalSeconds.ToString("F02"), status, CommonStrings.ContactForSupport));
                return;
            }

            bool isCM = IsCM();
            // In boot mode there is no version to compare.
            if (_GetFwVersionAfterDL.InBootMode) // BM -> no version info - that's fine
            {
                if (isCM)
                {
                    // With CM the process ends as a success with a boot-mode note after an
                    // information dialog.
                    ModalDialogHandler.Instance.Show(ToolNameL, Local.FW_CPU1BootMode, EDialogTheme.Default, "", "");
                    FinalizeProcess(Local.Format(Local.FW_DownloadSuccess,
                        (DateTime.Now - _StartTime).TotalSeconds.ToString("F02")) + "\n\n" +
                        Local.FW_ControllerInBootMode);
                }
                else
                {
                    // Ask for power recycle
                    if (!ModalDialogHandler.Instance.Show(ToolNameL, Local.FW_BootModeDIPSwitch,
                        EDialogTheme.Default, Local.OK, Local.Cancel))
                    {
                        // Otherwise the user is asked to power-cycle. Cancel ends as a success
                        // with the boot-mode note, and OK reads the identity again, re-entering
                        // this handler.
                        FinalizeProcess(Local.Format(Local.FW_DownloadSuccess,
                        (DateTime.Now - _StartTime).TotalSeconds.ToString("F02")) + "\n\n" +
                        Local.FW_ControllerInBootMode);
                        return;
                    }

                    // Reconnect & Validate new FW once again
                    _GetFwVersionAfterDL.Start(IsEC());
                }
            }
            else // Normal mode
            {
                string warning = "";
                if (IsAGM800())
                {
                    // IsAGM800 files with a real version are compared with the device. A
                    // "Created:" placeholder or empty version gets a forced note instead, and
                    // warning becomes null so FinalizeProcess shows nothing more.
                    if (!string.IsNullOrEmpty(_VerVersion) && !_VerVersion.Contains("Created:"))
                    {
                        var currentVer = _GetFwVersionAfterDL.GetVersionStr(isCM); // EC has no warning
                        // A mismatch becomes a warning, except with CM. A match leaves warning
                        // empty, which FinalizeProcess shows as the success message.
                        if ((_VerVersion != currentVer) && !isCM)
                            warning = Local.Format(Local.FW_VersionMismatch, (DateTime.Now - _StartTime).TotalSeconds.ToString("F02"), currentVer, _VerVersion, VersionProvider.CompanyStr);
                    }
                    else
                    {
                        warning = null;
                        ModalDialogHandler.Instance.Force(ToolNameL, Local.Format(Local.FW_AGM800VersionNote, (DateTime.Now - _StartTime).TotalSeconds.ToString("F02"), "AGM800"), EDialogTheme.Warning);
                    }
                }
                else
                {
                    var currentVer = _GetFwVersionAfterDL.GetVersionStr(isCM);
                    if ((_VerVersion != currentVer) && !isCM)
                        warning = Local.Format(Local.FW_VersionMismatch, (DateTime.Now - _StartTime).TotalSeconds.ToString("F02"), currentVer, _VerVersion, VersionProvider.CompanyStr);
                }

                FinalizeProcess(warning);
            }
        }

        /// <summary>
        /// Success text with elapsed seconds since download start, passed unformatted.
        /// </summary>
        private string EndedSux => Local.Format(Local.ManageFPGA_DownloadSuccess, (DateTime.Now - _StartTime).TotalSeconds);

        /// <summary>
        /// The result decides the final dialog: null shows nothing, empty shows the success text,
        /// and anything else is shown as given.
        /// </summary>
        private void FinalizeProcess(string result)
        {
            // Runs on every exit path, including before any connection was opened.
            CommAPIWrapper.Instance.Disconnect();
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // Reset GUI
                SP_Params.IsEnabled = true;
                // Cancel is enabled only between OnDownloadStarted and here.
                BTN_CancelDownload.IsEnabled = false;
                BTN_StartToDownload.IsEnabled = true;
                SP_Progress.Visibility = Visibility.Hidden;
                SP_Versions.Visibility = Visibility.Hidden;
            }));

            // Cleared again only by GotFwVersionBeforeDL, so a finished or failed process always
            // releases the page.
            _IsCanLeavePage = true;
            if (result == null)
                return;
            if (result.Length == 0)
            {
                ModalDialogHandler.Instance.Force(ToolNameL, EndedSux, EDialogTheme.Warning);
            }
            else
            {
                ModalDialogHandler.Instance.Force(ToolNameL, result, EDialogTheme.Default);
            }
        }

        //Cancel button
        private void BTN_CancelDownload_Click(object sender, RoutedEventArgs e)
        {
            // Yes only requests cancellation; the end still arrives through OnProcessEnded.
            if (ModalDialogHandler.Instance.Show(ToolNameL, Local.FW_DownloadInProgress, EDialogTheme.Default, Local.Yes, Local.No))
                _DlFw.CancelProcess();
        }
        #endregion
        #endregion
        #endregion

        #region GUI
        private void CBOX_SelectConnection_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var comboIndex = CBOX_SelectConnection.SelectedIndex;
            // The placeholder leaves Download disabled and keeps the previous core panel state.
            if (comboIndex <= 0)
            {
                BTN_StartToDownload.IsEnabled = false;
                return;
            }

            // The core choice is cleared on every connection change, so an EC download needs a
            // fresh core selection.
            CBOX_SelectCore.SelectedIndex = -1;
            bool isEC = IsEC();
            SP_Core.Visibility = isEC ? Visibility.Visible : Visibility.Collapsed;

            // Refreshed because the file info depends on the connection: the binary path and the
            // SyvaZoFwInfo checks read CData.
            RefreshFwVersion(false);

            // Saved so ResolveConnectionIndex can restore it when no global identifier matches.
            SettingsHandler.Instance.SetSettingsData("LastFirmwareConnectionIndex", comboIndex.ToString());
        }

        private void CBOX_RecentBrowse_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (_IgnoreRecentBrowseChange)
                return;

            RefreshFwVersion(false);
        }

        private void Firmware_OnLoaded(object sender, RoutedEventArgs e)
        {
            RefreshFwVersion(false);
        }

        private void RefreshFwVersion(bool throwOnFwInfo)
        {
            // Starts from a blank state with Download disabled. Only paths that load usable file
            // info enable it again.
            LBL_FileVersion.Content = "";
            LBL_FileFwVer.Content = "";
            LBL_Mod.Content = "";
            LBL_Type.Content = "";
            BTN_StartToDownload.IsEnabled = false;
            CTRL_FwIdView.SetNA();
            // No selected file or a rejected file leaves the page blank and hides the currents
            // checkbox.
            if (CBOX_RecentBrowse.SelectedItem == null || !ManageLoadedFile((string)CBOX_RecentBrowse.SelectedItem))
            {
                UpdateVerifyCurrentsCheckboxVisibility(false);
                return;
            }

            // Binary files take a separate path with no version file. That path always enables
            // Download and returns.
            if (Path.GetExtension(HexFile).Equals(Bin, StringComparison.OrdinalIgnoreCase))
            {
                // AGM800 device: derive version info from the binary itself.
                bool isEsiDevice = CBOX_SelectConnection.SelectedIndex > 0 && CData.IsAGM800;
                // For an IsAGM800 connection the binary itself is parsed. Valid data fills the
                // identity view with the real version, and invalid data gets a "Created:"
                // placeholder version.
                if (isEsiDevice)
                {
                    try
                    {
                        var fwInfo = new SyvaZoFwInfo(HexFile, CData);
                        if (fwInfo.DataValid)
                        {
                            CTRL_FwIdView.Fill(fwInfo);
                            _VerVersion = fwInfo.FwVersion;
                            LBL_FileFwVer.Content = LBL_FileVersion.Content = _VerVersion;
                            LBL_Type.Content = "(" + fwInfo.ProductTypeStr + ")";
                            LBL_Mod.Content = Local.Format(Local.FW_ModifiedDate, CommonStrings.ToDisplayDT(File.GetLastWriteTime(HexFile)));
                        }
                        else
                        {
                            _VerVersion = "AGM800; Created: " + CommonStrings.ToDisplayDT(File.GetCreationTime(HexFile));
                            LBL_FileFwVer.Content = LBL_Mod.Content = "AGM800; Modified: " + CommonStrings.ToDisplayDT(File.GetLastWriteTime(HexFile));
                            LBL_FileVersion.Content = _VerVersion;
                        }

                        LBL_FileVersion.Foreground = Commons.CLR_Blue;
                        BTN_StartToDownload.IsEnabled = true;
                        // Verification is offered only when the binary parsed as valid firmware.
                        UpdateVerifyCurrentsCheckboxVisibility(fwInfo.DataValid);
                    }
                    catch (Exception)
                    {
                        _VerVersion = "AGM800; Created: NA";
                        LBL_FileFwVer.Content = LBL_Mod.Content = "AGM800; Modified: NA";
                        LBL_FileVersion.Content = _VerVersion;
                        LBL_FileVersion.Foreground = Commons.CLR_Blue;
                        BTN_StartToDownload.IsEnabled = true;
                        UpdateVerifyCurrentsCheckboxVisibility(false);
                        // The placeholder is set before the rethrow, so a failed start still
                        // leaves the page usable.
                        if (throwOnFwInfo)
                            throw;
                    }
                }
                else
                {
                    // Other devices: use the selected product type as prefix,
                    // or "Binary" when no connection is selected.
                    string aggretatedPrefix = CBOX_SelectConnection.SelectedIndex > 0
                        ? ProductTypes.IdToName(CData.ControllerType) + " (ESI)" : "Binary";
                    // Other devices get a placeholder version from the controller's type name, or
                    // "Binary" with no connection, plus the file's timestamps. A timestamp failure
                    // falls back to "NA".
                    try
                    {
                        _VerVersion = aggretatedPrefix + "; Created: " + CommonStrings.ToDisplayDT(File.GetCreationTime(HexFile));
                        LBL_FileFwVer.Content = LBL_Mod.Content = aggretatedPrefix + "; Modified: " + CommonStrings.ToDisplayDT(File.GetLastWriteTime(HexFile));
                    }
                    catch
                    {
                        _VerVersion = aggretatedPrefix + "; Created: NA";
                        LBL_FileFwVer.Content = LBL_Mod.Content = aggretatedPrefix + "; Modified: NA";
                    }

                    LBL_FileVersion.Content = _VerVersion;
                    LBL_FileVersion.Foreground = Commons.CLR_Blue;
                    BTN_StartToDownload.IsEnabled = true;
                    // Binary files on these devices never offer currents verification.
                    UpdateVerifyCurrentsCheckboxVisibility(false);
                }
                return;
            }

            try
            {
                // Hex files need the version file. Its absence or a read error is shown in red,
                // and Download stays disabled.
                if (!File.Exists(VerFile))
                    throw new Exception(Local.Format(Local.FW_MissingFile, Path.GetFileName(VerFile)));
                using (var reader = new StreamReader(VerFile))
                {
                    var verH = reader.ReadLine();
                    _VerVersion = SyvaZoFwInfo.SyvaZoVersionFromString(verH);
                    reader.ReadLine();
                    string type = reader.ReadLine();
                    if (type != null && type.StartsWith("Type:"))
                        LBL_Type.Content = "(" + type.Replace("Type:", "") + ")";
                    LBL_Mod.Content = Local.Format(Local.FW_ModifiedDate, CommonStrings.ToDisplayDT(File.GetLastWriteTime(HexFile)));
                }
            }
            catch (Exception e)
            {
                LBL_FileFwVer.Content = LBL_FileVersion.Content = Local.Format(Local.FW_VersionFileError, e.Message);
                LBL_FileVersion.Foreground = Commons.CLR_RedDark;
                return;
            }

            try
            {
                // The firmware info is checked only after the version file is read. Download is
                // enabled only if this check succeeds.
                var fwInfo = new SyvaZoFwInfo(HexFile, CData);
                CTRL_FwIdView.Fill(fwInfo);
                LBL_FileFwVer.Content = LBL_FileVersion.Content = _VerVersion;
                LBL_FileVersion.Foreground = Commons.CLR_Blue;
                BTN_StartToDownload.IsEnabled = true;
                UpdateVerifyCurrentsCheckboxVisibility(fwInfo.DataValid);
            }
            catch (Exception e)
            {
                UpdateVerifyCurrentsCheckboxVisibility(false);
                // With throwing enabled, the Download click's catch reports the failure; otherwise
                // a dialog shows it here.
                if (throwOnFwInfo)
                    throw;
                ModalDialogHandler.Instance.Force(ToolNameL, e.Message, EDialogTheme.Default);
            }
        }

        private void Firmware_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Leaving the page re-ticks the currents check, and it clears the password unless a
            // saved password exists.
            CHECKB_VerifyCurrents.IsChecked = true;
            if (string.IsNullOrEmpty(_AutoFwPass))
                TBOX_Password.Text = "";
        }
        #endregion
    }
}
