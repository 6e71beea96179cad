/*
 * Hosts a WPF tool page that writes an FPGA data file to a controller chosen from the connection
 * list, then checks the version the controller reports against a sidecar version file. A download
 * moves through a chain of callbacks: the Download button validates the inputs, connects, and asks
 * for confirmation. It then asks the motors helper to check motors and user-program threads, turns
 * them off if the user agrees, disconnects, and hands the file to the downloader. The downloader's
 * status, progress and end events update the page, and FinalizeProcess always ends the run by
 * disconnecting, re-enabling the controls and clearing _InProgress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SyvaZo;
using SyvaZo.Extensions;
using SyvaZo.Services;
using PCSuite.HelperClasses;
using PCSuiteCommons;
using PCSuiteControls;
using ConnectResult = SyvaZo.Shared.ConnectResult;

namespace PCSuite
{
    public partial class Manage_FPGA : UserControl, GeneralServices.Interfaces.IMainTool
    {
        private static string ToolNameL { get { return QualaTix.MenuIcons.S_ManageFPGA; } }

        /// <summary>
        /// Settings key for the last chosen connection index; the saved index is only read back
        /// when an automatic password exists.
        /// </summary>
        private const string LastConnectionIndex = "LastFPGAConnectionIndex";
        /// <summary>
        /// Prefix for messages that abort a run before the download itself starts.
        /// </summary>
        private const string CantStr = "Can't proceed with FPGA Download:\n";

        /// <summary>
        /// Set when the downloader signals that it has started, and used by FinalizeProcess to
        /// report the elapsed seconds.
        /// </summary>
        private DateTime _StartTime;
        private string HexFile { get; set; }
        /// <summary>
        /// Built from HexFile by keeping the folder and base name and swapping the extension, so
        /// "c:\fw\board.dat" gives "c:\fw\board.ver".
        /// </summary>
        private string VerFile { get { return Path.GetDirectoryName(HexFile) + "\\" + Path.GetFileNameWithoutExtension(HexFile) + Ver; } }
        /// <summary>
        /// Version read from the version file by RefreshFPGAVersion and compared with the
        /// controller's report after the download.
        /// </summary>
        private string _VerVersion;

        private readonly HandleUserProgAndMotors _HandleUserProgAndMotors = new HandleUserProgAndMotors();
        private readonly SyvaZoDownloadFPGA _DlFPGA = new SyvaZoDownloadFPGA();
        private readonly GeneralServices.RecentBrowseHandler _RBH;
        /// <summary>
        /// True from the user's confirmation until FinalizeProcess, and used to block leaving the
        /// page and to flag unsaved data.
        /// </summary>
        private bool _InProgress;

        /// <summary>
        /// Non-empty only when the settings supply an automatic password, which keeps passwords in
        /// place across unloads and restores the saved connection index.
        /// </summary>
        private readonly string _AutoFwPass = "";

        public Manage_FPGA()
        {
            InitializeComponent();
            SP_Versions.Visibility = Visibility.Collapsed;
            SP_Progress.Visibility = Visibility.Collapsed;

            // Reloads the connection combo whenever the shared connection list changes.
            ConnHandlerList.Instance.ConnectionsListChangedEvent += InitCommunicationComboBox;
            _HandleUserProgAndMotors.CheckDone += MotorsOnCheckDone;
            _HandleUserProgAndMotors.MotorsTurnedOff += MotorsTurnedOff;
            _DlFPGA.OnStatus += OnStatus;
            _DlFPGA.OnProgress += OnProgress;
            _DlFPGA.OnDownloadStarted += OnDownloadStarted;
            _DlFPGA.OnProcessEnded += OnProcessEnded;

            // Pressing Enter in the password box starts a download only while the Download button
            // is enabled.
            TBOX_Password.PreviewKeyDown += (sender, args) =>
            {
                if (args.Key == Key.Return && BTN_Download.IsEnabled)
                    BTN_Download_Click(null, null);
            };

            // The recent-browse handler must exist before the recent items are read, because
            // reading them fills CBOX_RecentBrowse, whose selection change calls
            // RefreshFPGAVersion.
            _RBH = new GeneralServices.RecentBrowseHandler(CBOX_RecentBrowse, "FPGA_Browse_Recent_");
            InitCommunicationComboBox();
            _RBH.ReadAndUpdateRecentBrowseItems();

            Loaded += (s, e) =>
            {
                if (RB_FPGA.IsChecked == true) RefreshFPGAVersion();
            };

            Unloaded += (s, e) =>
            {
                // Clears both password boxes on unload unless an automatic password is in use.
                if (string.IsNullOrEmpty(_AutoFwPass))
                    TBOX_Password.Text = CTRL_RFPGA.TBOX_Password.Text = "";
            };

            RB_FPGA.Checked += (s, e) => RefreshFPGAVersion();

            CBOX_RecentBrowse.SelectionChanged += (s, e) => RefreshFPGAVersion();

            // With an automatic password, both this page and CTRL_RFPGA get the password and the
            // last saved connection index.
            string p = GeneralServices.SettingsHandler.Instance.TryGetAutoPassword();
            if (!string.IsNullOrEmpty(p))
            {
                _AutoFwPass = p;
                TBOX_Password.Text = p;
                CTRL_RFPGA.TBOX_Password.Text = p;

                int ind = GeneralServices.SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(LastConnectionIndex, 0);
                CBOX_SelectConnection.SelectedIndex = ind;
                CTRL_RFPGA.CBOX_SelectConnection.SelectedIndex = ind;
            }
        }

        #region IMainTool
        public void Connect(string axis) { }
        public void Disconnect() { }

        /// <summary>
        /// Exit is refused while CTRL_RFPGA is busy; during this page's own download the user may
        /// choose to cancel it, and the result reflects _InProgress after that choice.
        /// </summary>
        public bool IsCanExitPage()
        {
            if (CTRL_RFPGA.InProgress) return false;

            if (_InProgress && ModalDialogHandler.Instance.Show(ToolNameL,
                "FPGA download in progress.\nAre you sure you want to cancel? Controller will not be operational!", EDialogTheme.Yellow,
                "Yes", "No"))
            {
                _DlFPGA.CancelProcess();
            }

            return !_InProgress;
        }

        /// <summary>
        /// A running download counts as unsaved data for the host.
        /// </summary>
        public bool IsDataChanged()
        {
            return _InProgress;
        }

        public bool IsAllowedConnected() { return false; }
        public bool DoShowCommunicationCombo() { return false; }
        public bool DoShowGeneralButtons() { return false; }
        public bool DoShowAxisCombo() { return false; }

        public void AxisChanged(string axis) { }
        public void ViewChanged(string newView) { }
        #endregion

        private void InitCommunicationComboBox()
        {
            CBOX_SelectConnection.ItemsSource = ConnHandlerList.Instance.GetConnectionsComboList();
            // Index 0 is the default; with an automatic password, the saved index is restored
            // instead.
            CBOX_SelectConnection.SelectedIndex = string.IsNullOrEmpty(_AutoFwPass) ? 0 : GeneralServices.SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(LastConnectionIndex, 0);
        }

        private void BTN_Browse_Click(object sender, RoutedEventArgs e)
        {
            // An empty path means the dialog was dismissed, and nothing changes.
            string filePath = GeneralServices.BrowseDlgHelper.GetFileOpen("FPGA data file|*.dat", "FPGA_Browse_StartDirectory");
            if (string.IsNullOrEmpty(filePath)) return;

            if (ManageLoadedFile(filePath))
                _RBH.UpdateRecentBrowseItemsListAndComboBox(filePath);
        }

        /// <summary>
        /// Runs the checks in order and shows the first failing check's message in a dialog through
        /// the catch block. A confirmed request only starts the motors check; the download itself
        /// starts later from the motors callbacks.
        /// </summary>
        private void BTN_Download_Click(object sender, RoutedEventArgs e)
        {
            if (!MainWindowHelper.CheckSyvaZoServerProposeRun(ToolNameL)) return;

            try
            {
                // Combo entry 0 is treated as no connection, and entry n maps to
                // ConnectionsDataList item n-1, so entry 3 selects item 2.
                if (CBOX_SelectConnection.SelectedIndex == 0)
                    throw new Exception("Please select a connection");
                if (string.IsNullOrEmpty(TBOX_Password.Text))
                    throw new Exception("Please enter password");

                ConnectionData d = ConnHandlerList.Instance.ConnectionsDataList[CBOX_SelectConnection.SelectedIndex - 1];
                if (d.ControllerType == CtrlType.AGM800)
                    throw new Exception("FPGA download not supported for AGM800");

                // Re-reads the version file so that a stale or invalid selection disables the
                // button before any connection is opened.
                RefreshFPGAVersion();
                if (!BTN_Download.IsEnabled)
                    throw new Exception("Invalid FPGA data or version file");

                // A controller that answers in BOOT mode is refused separately from other
                // connection failures.
                var res = CommAPIWrapper.Instance.Connect(d, false);
                if (res == ConnectResult.CRSBootCurrentlyRunning)
                    throw new Exception("FPGA download not supported in BOOT mode");
                if (res != ConnectResult.CRSOk) 
                    throw new Exception(string.Format("Open connection failed: {0}", res));

                // Shows the version currently on the controller next to the file version before
                // the user confirms.
                LBL_CurrentFPGAVersion.Content = CommAPIWrapper.IdentityContainer.FPGAVersionStr;
                SP_Versions.Visibility = Visibility.Visible;

                _RBH.UpdateRecentBrowseItemsListAndComboBox((string)CBOX_RecentBrowse.SelectedItem);
                _RBH.SaveRecentBrowseItems();

                if (!ModalDialogHandler.Instance.Show(ToolNameL, "Are you sure you wish to replace the existing FPGA?",
                    EDialogTheme.Yellow, "Yes", "No"))
                {
                    // Null tells FinalizeProcess to disconnect and reset the controls without
                    // showing a message.
                    FinalizeProcess(null);
                    return;
                }

                // Disables the whole page until StartDownloadingFPGA enables it again with only
                // Cancel usable.
                IsEnabled = false;
                _InProgress = true;
                _HandleUserProgAndMotors.StartCheck(false);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Force(ToolNameL, ex.Message, EDialogTheme.Yellow);
            }
        }

        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (ModalDialogHandler.Instance.Show(ToolNameL,
                "FPGA download in progress.\nAre you sure you want to cancel?\nController will not be operational!", EDialogTheme.Yellow,
                "Yes", "No"))
            {
                _DlFPGA.CancelProcess();
            }
        }

        /// <summary>
        /// Handles the motors helper's check result: an error aborts, an empty description means
        /// nothing is running and the download starts, and otherwise the user is asked to turn the
        /// listed items off.
        /// </summary>
        private void MotorsOnCheckDone(string err, List<int> activeThreads, List<char> axesOn)
        {
            if (!string.IsNullOrEmpty(err))
            {
                FinalizeProcess(CantStr + "Failed getting Motors ON status:\n" + err);
                return;
            }

            string desc = _HandleUserProgAndMotors.GetDescriptionString(activeThreads, axesOn);
            if (string.IsNullOrEmpty(desc))
            {
                StartDownloadingFPGA();
                return;
            }

            desc += "\nTurn everything off?";
            if (ModalDialogHandler.Instance.Show(ToolNameL, desc, EDialogTheme.Yellow, "Yes", "Cancel"))
            {
                // Turning off completes through MotorsTurnedOff, which starts the download only if
                // no error is returned.
                _HandleUserProgAndMotors.StartTurnOff(activeThreads, axesOn);
            }
            else
            {
                FinalizeProcess(CantStr + "Some motors and/or user program threads are ON");
            }
        }

        private void MotorsTurnedOff(string err)
        {
            if (string.IsNullOrEmpty(err))
            {
                StartDownloadingFPGA();
            }
            else
            {
                FinalizeProcess(CantStr + "Failed turning motors off:\n" + err);
            }
        }

        /// <summary>
        /// Reached only after the motors check or turn-off succeeds. Dispatcher.Invoke runs
        /// synchronously, so password and _ConnData are set before the downloader starts.
        /// </summary>
        private void StartDownloadingFPGA()
        {
            string password = "";
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                BTN_Download.IsEnabled = false;
                SP_Params.IsEnabled = false;
                // Re-enables the page while keeping the parameters and Download button disabled,
                // leaving Cancel as the only action.
                IsEnabled = true;

                password = TBOX_Password.Text;
                _ConnData = ConnHandlerList.Instance.ConnectionsDataList[CBOX_SelectConnection.SelectedIndex - 1];

                TBLOCK_Status.Text = "Starting process...";
                PBAR_DownloadProgress.Value = 0;
                SP_Progress.Visibility = Visibility.Visible;
            }));

            // The connection opened for the pre-checks is closed before the downloader gets the
            // connection data.
            CommAPIWrapper.Instance.Disconnect();
            _DlFPGA.StartDownloading(CommAPIWrapper.Instance, _ConnData, HexFile, VerFile, password);
        }

        /// <summary>
        /// Connection used for the download, kept so that OnProcessEnded can reconnect to the same
        /// controller.
        /// </summary>
        private ConnectionData _ConnData;

        private void OnDownloadStarted()
        {
            _StartTime = DateTime.Now;

            // Downloader events update controls through the dispatcher so that the changes run on
            // the UI thread.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                BTN_Cancel.IsEnabled = true;
                PBAR_DownloadProgress.Visibility = Visibility.Visible;
            }));
        }

        private void OnStatus(string status)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => TBLOCK_Status.Text = status));
        }

        private void OnProgress(int p)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => PBAR_DownloadProgress.Value = p));

        }

        /// <summary>
        /// A non-empty result from the downloader is an error. On success the page reconnects and
        /// compares the reported FPGA version with _VerVersion, and an empty message is passed on
        /// only when both steps pass.
        /// </summary>
        private void OnProcessEnded(string result)
        {
            string tmp = "";

            if (!string.IsNullOrEmpty(result))
            {
                tmp = "Error downloading FPGA:\n" + result;
            }
            else
            {
                var res = CommAPIWrapper.Instance.Connect(_ConnData, false);
                if (res != ConnectResult.CRSOk)
                {
                    tmp = "Download ended successfully.\nFailed reconnecting to controller for validation.\n" + 
                        string.Format("Error: {0}\n\n", res) + 
                        "Please contact Cynevex for support if unable to connect to the controller manually.";
                }
                else if (CommAPIWrapper.IdentityContainer.FPGAVersionStr != _VerVersion)
                {
                    tmp = "Download ended successfully, but the reported FPGA version (" + CommAPIWrapper.IdentityContainer.FPGAVersionStr + 
                        ") doesn't match the FPGA file version (" + _VerVersion + 
                        ")\n\nPlease check FPGA package integrity, or contact Cynevex for support.";
                }
            }

            FinalizeProcess(tmp);
        }

        /// <summary>
        /// Null closes quietly, an empty string reports success with the elapsed time, and any
        /// other text is shown as a warning.
        /// </summary>
        private void FinalizeProcess(string result)
        {
            // Disconnect runs on every path, including after a successful validation reconnect.
            CommAPIWrapper.Instance.Disconnect();

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = true;
                SP_Params.IsEnabled = true;
                BTN_Download.IsEnabled = true;
                BTN_Cancel.IsEnabled = false;
                SP_Progress.Visibility = Visibility.Collapsed;
                SP_Versions.Visibility = Visibility.Collapsed;
            }));


            // Cleared after the controls are reset, so the page can be left again.
            _InProgress = false;

            if (result == null) return;

            if (result.Length == 0)
            {
                //Time elapsed formatting
                ModalDialogHandler.Instance.Force(ToolNameL, string.Format("Download ended successfully\nDownload time: {0:F02}", (DateTime.Now - _StartTime).TotalSeconds), EDialogTheme.Green);
            }
            else
                ModalDialogHandler.Instance.Force(ToolNameL, result, EDialogTheme.Yellow);
        }

        /// <summary>
        /// Accepts only an existing file with a .dat extension in any case and stores its
        /// lower-cased path in HexFile; any other file shows a dialog and returns false.
        /// </summary>
        private bool ManageLoadedFile(string filePath)
        {
            try
            {
                string extension = Path.GetExtension(filePath).ToLower();
                if (extension == Dat)
                {
                    if (!File.Exists(filePath))
                        throw new Exception("Failed locating file: " + filePath);
                    HexFile = filePath.ToLower();
                    return true;
                }

                throw new Exception("Unsupported file type: '" + extension + "'");
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Force(ToolNameL, e.Message, EDialogTheme.Yellow);
            }

            return false;
        }

        private const string Dat = ".dat";
        private const string Ver = ".ver";

        /// <summary>
        /// Clears the version labels and disables Download, then enables Download only if the
        /// selected recent file loads and its version file has a non-empty "Version:" line.
        /// </summary>
        internal void RefreshFPGAVersion()
        {
            LBL_FileVersion.Content = "";
            LBL_Mod.Content = "";
            LBL_Type.Content = "";
            BTN_Download.IsEnabled = false;

            // An invalid selection stops here and leaves Download disabled, while ManageLoadedFile
            // shows its own dialog.
            if (CBOX_RecentBrowse.SelectedItem == null || !ManageLoadedFile((string)CBOX_RecentBrowse.SelectedItem)) return;

            try
            {
                _VerVersion = "";

                string[] verStr = File.ReadAllLines(VerFile);

                foreach (string line in verStr)
                {
                    // Only the first "Version:" line counts, and the text between the first and
                    // second colon is used, so "Version: 1.2.3" gives "1.2.3".
                    if (line.StartsWith("Version:"))
                    {
                        // The part after the first colon is normalised through
                        // SyvaZoVersionFromString, so it can be compared with the version the
                        // controller reports.
                        _VerVersion = SyvaZoFwInfo.SyvaZoVersionFromString(line.Split(':')[1].Trim());
                        break; 
                    }
                }
                // A missing or empty version line goes to the catch block, which marks the file
                // invalid.
                if (_VerVersion.Length == 0)
                    throw new Exception();

                // The modified time shown is that of the data file, not of the version file.
                DateTime lastMod = File.GetLastWriteTime(HexFile);

                LBL_Mod.Content = string.Format("Modified: {0:G}", lastMod);
            }
            catch
            {
                LBL_FileVersion.Content = "Invalid version file!";
                LBL_FileVersion.Foreground = Commons.CLR_RedDark;

                return;
            }

            LBL_FileVersion.Content = _VerVersion;
            LBL_FileVersion.Foreground = Commons.CLR_Blue;

            BTN_Download.IsEnabled = true;
        }

        /// <summary>
        /// Index 0 or no selection disables Download and is not saved.
        /// </summary>
        private void CBOX_SelectConnection_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int ind = CBOX_SelectConnection.SelectedIndex;
            if (ind <= 0)
            {
                BTN_Download.IsEnabled = false;
                return;
            }

            string verStr = (string)LBL_FileVersion.Content;
            // Depends on RefreshFPGAVersion writing text containing "Invalid" for a bad version
            // file and leaving the label empty when no file is loaded.
            BTN_Download.IsEnabled = CBOX_RecentBrowse.SelectedIndex >= 0 && !string.IsNullOrEmpty(verStr) && !verStr.Contains("Invalid");

            // Saves the chosen index so it can be restored when an automatic password is present.
            GeneralServices.SettingsHandler.Instance.SetSettingsData(LastConnectionIndex, ind.ToString());
        }
    }
}
