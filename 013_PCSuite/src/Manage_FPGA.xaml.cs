/*
 * Replaces a controller's FPGA image using a .dat file that has a matching .ver file beside it.
 * Picking a file reads the expected version from the .ver file and enables Download. Clicking
 * Download checks the connection and password, connects to show the current version, and asks for
 * confirmation. The page then disables itself and runs a chain of callbacks:
 * _HandleUserProgAndMotors checks for running threads and enabled axes and may turn them off, then
 * _DlFPGA downloads the image while its events update the status and progress. When the download
 * ends, the code reconnects, compares the controller's version with the .ver version, and
 * FinalizeProcess restores the controls and reports the outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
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

namespace PCSuite
{
    public partial class Manage_FPGA : StyledUserControl, IMainTool
    {
        #region Properties
        /// <summary>
        /// Set when _DlFPGA reports that the download has started; FinalizeProcess uses it for the
        /// elapsed seconds in the success message.
        /// </summary>
        DateTime _StartTime;
        /// <summary>
        /// Version that RefreshFPGAVersion reads from the .ver file. After the download,
        /// OnProcessEnded compares the controller's reported FPGA version against it, so it must
        /// belong to the file being sent.
        /// </summary>
        string _VerVersion;
        private static string ToolNameL { get { return MenuIcons.S_ManageFPGA; } }

        private readonly RecentBrowseHandler _RBH;
        /// <summary>
        /// True from the moment the Download checks pass until FinalizeProcess runs; IsCanExitPage
        /// and IsDataChanged report it.
        /// </summary>
        private bool _InProgress;
        
        private readonly HandleUserProgAndMotors _HandleUserProgAndMotors = new HandleUserProgAndMotors();
        private readonly SyvaZoDownloadFPGA _DlFPGA = new SyvaZoDownloadFPGA();
        /// <summary>
        /// Settings key for the last chosen connection index, which is restored only when an auto
        /// password exists.
        /// </summary>
        const string LastConnectionIndex = "LastFPGAConnectionIndex";
        private string HexFile { get; set; }
        /// <summary>
        /// Derives the version file from the image path by swapping the extension, so c:\fw\img.dat
        /// gives c:\fw\img.ver. HexFile is already lower-cased by ManageLoadedFile.
        /// </summary>
        string VerFile { get { return Path.GetDirectoryName(HexFile) + @"\" + Path.GetFileNameWithoutExtension(HexFile) + Ver; } }
        const string Dat = ".dat";
        const string Ver = ".ver";

        /// <summary>
        /// Stays empty unless settings supply an auto password in the constructor. When it is set,
        /// passwords survive unloading and the saved connection index is restored.
        /// </summary>
        readonly string _AutoFwPass = "";
        /// <summary>
        /// Connection chosen when the download starts, kept so that OnProcessEnded can reconnect to
        /// the same controller.
        /// </summary>
        ConnectionData _ConnData;
        #endregion Properties

        #region Constructor
        public Manage_FPGA()
        {
            InitializeComponent();
            // The current-version and progress areas stay hidden until a download is attempted;
            // FinalizeProcess hides them again.
            SP_Versions.Visibility = SP_Progress.Visibility = Visibility.Collapsed;

            // Rebuilds the connection list whenever the shared list changes, which also resets the
            // selection.
            ConnHandlerList.Instance.ConnectionsListChangedEvent += InitCommunicationComboBox;
            _HandleUserProgAndMotors.CheckDone += MotorsOnCheckDone;
            _HandleUserProgAndMotors.MotorsTurnedOff += MotorsTurnedOff;
            _DlFPGA.OnStatus += OnStatus;
            _DlFPGA.OnProgress += OnProgress;
            _DlFPGA.OnDownloadStarted += OnDownloadStarted;
            _DlFPGA.OnProcessEnded += OnProcessEnded;

            // Enter in the password box acts as a Download click only when the button is already
            // enabled, so it cannot skip the file and connection checks.
            TBOX_Password.PreviewKeyDown += (sender, args) =>
            {
                if (args.Key == Key.Return && BTN_Download.IsEnabled)
                    BTN_Download_Click(null, null);
            };

            _RBH = new RecentBrowseHandler(CBOX_RecentBrowse, "FPGA_Browse_Recent_");
            // Runs while _AutoFwPass is still empty, so the first selection is the placeholder at
            // index 0; the auto-password block below replaces it.
            InitCommunicationComboBox();
            _RBH.ReadAndUpdateRecentBrowseItems();

            Loaded += (s, e) =>
            {
                if (RB_FPGA.IsChecked == true)
                    RefreshFPGAVersion();
            };
            Unloaded += (s, e) =>
            {
                // Passwords typed by the user are cleared when the page unloads, while an auto
                // password from settings is kept.
                if (string.IsNullOrEmpty(_AutoFwPass))
                    TBOX_Password.Text = CTRL_RFPGA.TBOX_Password.Text = "";
            };
            RB_FPGA.Checked += (s, e) =>
            {
                RefreshFPGAVersion();
            };
            CBOX_RecentBrowse.SelectionChanged += (s, e) => RefreshFPGAVersion();

            var pw = SettingsHandler.Instance.TryGetFwAutoPassword();
            if (!string.IsNullOrEmpty(pw))
            {
                _AutoFwPass = pw;
                TBOX_Password.Text = pw;
                CTRL_RFPGA.TBOX_Password.Text = pw;
                CTRL_EC_FPGA.TBOX_Password.Text = pw;
                // Restores the saved connection on both the local and the remote panel; a missing
                // or unreadable setting gives 0, the placeholder entry.
                var index = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(LastConnectionIndex, 0);
                CBOX_SelectConnection.SelectedIndex = index;
                CTRL_RFPGA.CBOX_SelectConnection.SelectedIndex = index;
            }
        }
        #endregion Constructor

        #region IMainTool
        public void Connect(string axis) { }

        public void Disconnect() { }

        /// <summary>
        /// Refuses to leave while the remote panel is busy. While a local download runs, it asks
        /// whether to cancel, and the page may be left only once _InProgress is false.
        /// </summary>
        public bool IsCanExitPage()
        {
            if (CTRL_RFPGA.InProgress)
                return false;
            if (_InProgress &&
                ModalDialogHandler.Instance.Show(ToolNameL, Local.ManageFPGA_Error_DownloadInProgress,
                EDialogTheme.WhiteYellow, Local.Yes, Local.No))
                    _DlFPGA.CancelProcess();
            return !_InProgress;
        }

        public bool IsDataChanged() { return _InProgress; }
        public bool IsAllowedConnected() { return false; }
        public bool DoShowCommunicationCombo() { return false; }
        public bool DoShowGeneralButtons() { return false; }
        public bool DoShowAxisCombo() { return false; }
        public void AxisChanged(string axis) { }
        public void ViewChanged(string newView) { }
        #endregion IMainTool
        
        #region Event Handlers
        /// <summary>
        /// Index 0 is a placeholder entry, which is why the other methods subtract one when
        /// indexing ConnectionsDataList.
        /// </summary>
        private void InitCommunicationComboBox()
        {
            CBOX_SelectConnection.ItemsSource = ConnHandlerList.Instance.GetConnectionsComboList();
            CBOX_SelectConnection.SelectedIndex = string.IsNullOrEmpty(_AutoFwPass) ? 0 : 
                SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(LastConnectionIndex, 0);
        }

        private void BTN_Browse_Click(object sender, RoutedEventArgs e)
        {
            var fileName = BrowseDlgHelper.GetFileOpen("FPGA data file|*.dat",
                "FPGA_Browse_StartDirectory");

            // A file is added to the recent list only if ManageLoadedFile accepts it as an
            // existing .dat file.
            if (!string.IsNullOrEmpty(fileName))
                if (ManageLoadedFile(fileName))
                    _RBH.UpdateRecentBrowseItemsListAndComboBox(fileName);
        }
        /// <summary>
        /// Checks, connects, confirms and then starts the motor check; everything after that runs
        /// through the CheckDone and MotorsTurnedOff callbacks. Any thrown message goes to
        /// FinalizeProcess, which re-enables the page and shows the message.
        /// </summary>
        private void BTN_Download_Click(object sender, RoutedEventArgs e)
        {
            if (!MainWindowHelper.CheckSyvaZoServerProposeRun(ToolNameL))
                return;

            var shouldEnd = false;
            try
            {
                if (CBOX_SelectConnection.SelectedIndex == 0)
                    throw new Exception(Local.ManageFPGA_Error_SelectConnection); 
                if (string.IsNullOrEmpty(TBOX_Password.Text))
                    throw new Exception(Local.ManageFPGA_Error_EnterPassword);

                // The combo index minus one skips the placeholder, so selection 3 uses
                // ConnectionsDataList[2].
                var connData = ConnHandlerList.Instance.ConnectionsDataList[CBOX_SelectConnection.SelectedIndex - 1];
                if (connData.IsAGM800)
                    throw new Exception(Local.Format(Local.ManageFPGA_Error_FPGAUnsupported, "AGM800"));
                // Re-reads the .ver file so that _VerVersion matches the selected file before the
                // download result is compared against it.
                RefreshFPGAVersion();
                if (!BTN_Download.IsEnabled)
                    throw new Exception(Local.ManageFPGA_Error_InvalidVersionFile);
                // Connects only to read the current FPGA version shown to the user.
                // StartDownloadingFPGA disconnects again before it hands the connection data to
                // _DlFPGA.
                var connRes = CommAPIWrapper.Instance.Connect(connData, false);
                if (connRes == ConnectResult.FailControllerInBootMode)
                    throw new Exception(Local.ManageFPGA_Error_BootMode);
                if (connRes != ConnectResult.Success)
                    throw new Exception(Local.Format(Local.ManageFPGA_Error_OpenConnectionFailed, connRes));

                LBL_CurrentFPGAVersion.Content = CommAPIWrapper.Versions.FPGAVersionStr;
                SP_Versions.Visibility = Visibility.Visible;
                _RBH.UpdateRecentBrowseItemsListAndComboBox((string)CBOX_RecentBrowse.SelectedItem);
                _RBH.SaveRecentBrowseItems();

                // A No answer sets shouldEnd and throws an empty exception, so FinalizeProcess
                // gets null and resets the page without showing a dialog.
                if (!ModalDialogHandler.Instance.Show(ToolNameL, Local.ManageFPGA_Error_ReplaceFPGA,
                    EDialogTheme.WhiteYellow, Local.Yes, Local.No))
                {
                    shouldEnd = true;
                    throw new Exception();
                }

                // An extra confirmation is shown only when the connected controller reports
                // customer code 1; declining reports an operation-cancelled message.
                if (CommAPIWrapper.IdentityContainer.CustomerCode == 1 && !ModalDialogHandler.Instance.Show(ToolNameL,
                    "Please make sure the BRALAZA Panel is in 'disconnected' state before proceeding.",
                    EDialogTheme.WhiteBlue, Local.OK, Local.Cancel))
                        throw new Exception(Local.Error_OperationCanceled);

                // The whole page is disabled while the motor check runs. StartDownloadingFPGA
                // re-enables it with only the parameters and the Download button locked, so Cancel
                // stays usable.
                IsEnabled = false; _InProgress = true;
                _HandleUserProgAndMotors.StartCheck();
            }
            catch (Exception ex) { FinalizeProcess(shouldEnd ? null : ex.Message); }
        }
        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (ModalDialogHandler.Instance.Show(ToolNameL, Local.ManageFPGA_Error_DownloadInProgress,
                 EDialogTheme.WhiteYellow, Local.Yes, Local.No))
                _DlFPGA.CancelProcess();
        }

        private static string CantStr { get { return Local.ManageFPGA_CantProceed; } }
        /// <summary>
        /// A failed check ends the process with an error. With nothing active, the download starts
        /// at once; otherwise the user is asked to turn the threads and axes off, and declining
        /// ends the process.
        /// </summary>
        private void MotorsOnCheckDone(string err, List<int> activeThreads, List<char> axesOn)
        {
            if (!string.IsNullOrEmpty(err))
                FinalizeProcess(CantStr + Local.Format(Local.ManageFPGA_Error_FailedGettingMotorsStatus, err)); 
            else
            {
                var desc = _HandleUserProgAndMotors.GetDescriptionString(activeThreads, axesOn);
                if (string.IsNullOrEmpty(desc))
                    StartDownloadingFPGA();
                else 
                {
                    desc += "\n" + Local.ManageFPGA_TurnEverythingOff;
                    if (ModalDialogHandler.Instance.Show(ToolNameL, desc,
                        EDialogTheme.WhiteYellow, Local.Yes, Local.Cancel))
                        _HandleUserProgAndMotors.StartTurnOff(activeThreads, axesOn);
                    else
                        FinalizeProcess(CantStr + Local.ManageFPGA_Error_MotorsOrThreadsOn);
                }
            }
        }
        private void MotorsTurnedOff(string err)
        {
            if (string.IsNullOrEmpty(err))
                StartDownloadingFPGA();
            else FinalizeProcess(CantStr + Local.Format(Local.ManageFPGA_Error_FailedTurningMotorsOff, err));
        }
        /// <summary>
        /// UI values are read and controls updated inside Dispatcher.Invoke because this runs from
        /// the motor-check callbacks. The password and connection are copied out before the
        /// download is started with them.
        /// </summary>
        private void StartDownloadingFPGA()
        {
            string password = "";

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                BTN_Download.IsEnabled = false;
                SP_Params.IsEnabled = false;
                IsEnabled = true;

                password = TBOX_Password.Text;
                _ConnData = ConnHandlerList.Instance.ConnectionsDataList[CBOX_SelectConnection.SelectedIndex - 1];

                TBLOCK_Status.Text = Local.StartingProcess;
                PBAR_DownloadProgress.Value = 0.0;
                SP_Progress.Visibility = Visibility.Visible;
            }));

            // Releases the connection opened in BTN_Download_Click before _DlFPGA starts using the
            // controller.
            CommAPIWrapper.Instance.Disconnect();
            _DlFPGA.StartDownloading(CommAPIWrapper.Instance, _ConnData, HexFile, VerFile, password);
        }

        private void OnDownloadStarted()
        {
            // The start time is taken here rather than at the click, so the success message times
            // only the download itself.
            _StartTime = DateTime.Now;
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                BTN_Cancel.IsEnabled = true;
                PBAR_DownloadProgress.Visibility = Visibility.Visible;
            }));
        }
        private void OnStatus(string status)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { TBLOCK_Status.Text = status; }));
        }
        private void OnProgress(int p)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { PBAR_DownloadProgress.Value = p; }));
        }
        /// <summary>
        /// A non-empty result is a download error. On success the code reconnects and compares
        /// versions: a failed reconnect or a version that differs from _VerVersion is reported as
        /// an error, and only an empty outString reaches FinalizeProcess as success.
        /// </summary>
        private void OnProcessEnded(string result)
        {
            var outString = "";
            if (!string.IsNullOrEmpty(result))
                outString = Local.Format(Local.ManageFPGA_Error_DownloadFPGA, result);
            else
            {
                var connResult2 = CommAPIWrapper.Instance.Connect(_ConnData, false);
                if (connResult2 != ConnectResult.Success)
                    outString = Local.Format(Local.ManageFPGA_Error_ReconnectFailed, connResult2, CommonStrings.ContactForSupport);
                else if (CommAPIWrapper.Versions.FPGAVersionStr != _VerVersion)
                    outString = Local.Format(Local.ManageFPGA_Error_VersionMismatch, 
                        CommAPIWrapper.Versions.FPGAVersionStr, _VerVersion, VersionProvider.CompanyStr);
            }

            FinalizeProcess(outString);
        }
        /// <summary>
        /// Every path ends here: it disconnects, restores the controls and clears _InProgress. A
        /// null result ends silently, an empty one reports success with the elapsed seconds, and
        /// any other text is shown as a warning.
        /// </summary>
        private void FinalizeProcess(string result)
        {
            CommAPIWrapper.Instance.Disconnect();
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = true; SP_Params.IsEnabled = true; BTN_Download.IsEnabled = true;
                BTN_Cancel.IsEnabled = false;
                SP_Progress.Visibility = Visibility.Collapsed;
                SP_Versions.Visibility = Visibility.Collapsed;
            }));
            _InProgress = false;
            if (result == null)
                return;

            if (result.Length == 0)
                ModalDialogHandler.Instance.Force(ToolNameL,
                    Local.Format(Local.ManageFPGA_Info_DownloadSuccess, (DateTime.Now - _StartTime).TotalSeconds),
                    EDialogTheme.WhiteBlue);
            else
                ModalDialogHandler.Instance.Force(ToolNameL, result, EDialogTheme.WhiteYellow);
        }
        #endregion Event Handlers

        #region Manage File Browsing
        /// <summary>
        /// Accepts only an existing file with a .dat extension, compared case-insensitively.
        /// Anything else shows the error and returns false, leaving HexFile unchanged.
        /// </summary>
        private bool ManageLoadedFile(string filePath)
        {
            try
            {
                var filetype = Path.GetExtension(filePath).ToLower();

                if (filetype == Dat)
                {
                    if (!File.Exists(filePath))
                        throw new Exception(Local.Format(Local.ManageFPGA_Error_UnsupportedFileType, filePath));
                    // The path is stored lower-cased, so VerFile and the path passed to the
                    // download are lower-case too.
                    HexFile = filePath.ToLower();
                    return true;
                }

                throw new Exception(Local.Format(Local.ManageFPGA_Error_UnsupportedFileType, filetype));
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Force(ToolNameL, ex.Message, EDialogTheme.WhiteYellow);
            }

            return false;
        }
        #endregion Manage File Browsing

        #region Version Info
        /// <summary>
        /// Clears the labels and disables Download first, so any failure below leaves the download
        /// blocked.
        /// </summary>
        internal void RefreshFPGAVersion()
        {
            LBL_FileVersion.Content = 
            LBL_Mod.Content = 
            LBL_Type.Content = "";

            BTN_Download.IsEnabled = false;
            if (CBOX_RecentBrowse.SelectedItem == null || !ManageLoadedFile((string)CBOX_RecentBrowse.SelectedItem))
                return;
            try
            {
                _VerVersion = "";
                // Takes the first line that starts with Version: and uses the text after its first
                // colon, trimmed, so "Version: 2.10" gives "2.10" before SyvaZoVersionFromString
                // converts it. A missing .ver file throws from ReadAllLines and lands in the
                // catch, the same as a file with no such line.
                foreach (var line in File.ReadAllLines(VerFile))
                    if (line.StartsWith("Version:"))
                    {
                        _VerVersion = SyvaZoFwInfo.SyvaZoVersionFromString(line.Split(':')[1].Trim());
                        break;
                    }

                if (_VerVersion.Length == 0)
                    throw new Exception();

                // The modified time shown is that of the .dat file, not the .ver file.
                var tempTime = File.GetLastWriteTime(HexFile);
                LBL_Mod.Content = string.Format("Modified: {0:G}", tempTime);
            }
            catch
            {
                LBL_FileVersion.Content = Local.ManageFPGA_Error_InvalidVersionFile;
                LBL_FileVersion.Foreground = Commons.CLR_RedDark;
                return;
            }

            LBL_FileVersion.Content = _VerVersion;
            LBL_FileVersion.Foreground = Commons.CLR_Blue;
            BTN_Download.IsEnabled = true;
        }
        /// <summary>
        /// The placeholder or no selection disables Download. Otherwise Download is enabled only if
        /// a recent file is selected and the version label shows the version read from the .ver
        /// file, and the index is saved for the next auto-password start.
        /// </summary>
        private void CBOX_SelectConnection_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var index = CBOX_SelectConnection.SelectedIndex;
            if (index <= 0)
            {
                BTN_Download.IsEnabled = false;
                return;
            }

            var fileVer = (string)LBL_FileVersion.Content;
            BTN_Download.IsEnabled = CBOX_RecentBrowse.SelectedIndex >= 0 && !string.IsNullOrEmpty(fileVer) && fileVer == _VerVersion;
            SettingsHandler.Instance.SetSettingsData(LastConnectionIndex, index.ToString());
        }
        #endregion Version Info
    }
}
