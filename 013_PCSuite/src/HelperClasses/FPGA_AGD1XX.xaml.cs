/*
 * Drives an update of an EtherCAT drive's FPGA image from a user-picked .rpd file whose expected
 * version is read from the .ver file beside it. A download click validates the connection and
 * password, connects once to show the drive's current version, then hands off to
 * HandleUserProgAndMotors, whose callbacks either stop running threads and motors or go straight
 * to the download. SyvaZoDownloadFPGAEtherCat reports status, progress and the end result through
 * events raised off the UI thread, so every UI change goes through the Dispatcher. Every path,
 * success or failure, ends in FinalizeProcess, which disconnects, restores the controls and clears
 * InProgress.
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
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;

namespace PCSuite.HelperClasses
{
    public partial class FPGA_AGD1XX : StyledUserControl
    {
        /// <summary>
        /// Set when the download starts so the success dialog can report elapsed seconds.
        /// </summary>
        private DateTime _StartTime;
        private readonly RecentBrowseHandler _RBH;
        /// <summary>
        /// Expected version parsed from the .ver file; compared with the drive's version after
        /// reconnecting.
        /// </summary>
        private string _VerVersion;

        /// <summary>
        /// True from the moment the motor check starts until FinalizeProcess runs.
        /// </summary>
        public bool InProgress { get; private set; }

        private const string Ver = ".ver";
        /// <summary>
        /// Same folder and base name as the .rpd file with the .ver extension, e.g. c:\fw\img.rpd
        /// gives c:\fw\img.ver.
        /// </summary>
        private string VerFile => Path.GetDirectoryName(RpdFile) + "\\" + Path.GetFileNameWithoutExtension(RpdFile) + Ver;
        private static string ToolNameL => MenuIcons.S_ManageFPGA;

        private const string LastConnectionIndex = "LastEC_FPGAConnectionIndex";

        private const string Rpd = ".rpd";
        private string RpdFile { get; set; }

        private ConnectionData _ConnData;
        private readonly HandleUserProgAndMotors _HandleUserProgAndMotors = new HandleUserProgAndMotors();
        private readonly SyvaZoDownloadFPGAEtherCat _DlFPGA = new SyvaZoDownloadFPGAEtherCat();

        public FPGA_AGD1XX()
        {
            InitializeComponent();

            // Versions and progress stay hidden until a download is attempted.
            SP_Versions.Visibility = Visibility.Collapsed;
            SP_Progress.Visibility = Visibility.Collapsed;

            _HandleUserProgAndMotors.CheckDone += MotorsOnCheckDone;
            _HandleUserProgAndMotors.MotorsTurnedOff += MotorsTurnedOff;
            _DlFPGA.OnStatus += OnStatus;
            _DlFPGA.OnProgress += OnProgress;
            _DlFPGA.OnProcessEnded += OnProcessEnded;

            // Rebuilds the connection list whenever the shared connection list changes.
            ConnHandlerList.Instance.ConnectionsListChangedEvent += InitCommunicationComboBox;
            InitCommunicationComboBox();

            TBOX_Password.PreviewKeyDown += (sender, args) =>
            {
                // Enter in the password box acts like the Download button, but only while that
                // button is enabled.
                if (args.Key == Key.Return && BTN_Download.IsEnabled) BTN_Download_Click(null, null);
            };

            _RBH = new RecentBrowseHandler(CBOX_RecentBrowse, "EC_FPGA_Browse_Recent_");
            _RBH.ReadAndUpdateRecentBrowseItems();
            // Picking another recent file re-reads its .ver file and re-decides whether Download
            // is allowed.
            CBOX_RecentBrowse.SelectionChanged += (s, e) => RefreshFPGAVersion();

            RefreshFPGAVersion();
        }

        private void InitCommunicationComboBox()
        {
            CBOX_SelectConnection.ItemsSource = ConnHandlerList.Instance.GetConnectionsComboList();
            // The saved index is restored as is; index 0 is the entry that means no connection is
            // chosen.
            CBOX_SelectConnection.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(LastConnectionIndex, 0);
        }

        private void BTN_Browse_Click(object sender, RoutedEventArgs e)
        {
            string fileName = BrowseDlgHelper.GetFileOpen("EC FPGA data file|*.rpd", "EC_FPGA_Browse_StartDirectory");
            if (string.IsNullOrEmpty(fileName)) return;

            // The new path is added to the recent list; the resulting selection change triggers
            // RefreshFPGAVersion.
            _RBH.UpdateRecentBrowseItemsListAndComboBox(fileName);
            _RBH.SaveRecentBrowseItems();
        }

        /// <summary>
        /// Accepts only an existing file with a .rpd extension (case-insensitive) and stores it
        /// lowercased in RpdFile; any other case shows a warning and returns false.
        /// </summary>
        private bool ManageLoadedFile(string filePath)
        {
            try
            {
                string ext = Path.GetExtension(filePath).ToLower();
                if (ext == Rpd)
                {
                    if (!File.Exists(filePath)) throw new Exception(Local.Format(Local.FailedLocatingFile, filePath));

                    RpdFile = filePath.ToLower();
                    return true;
                }
                throw new Exception(Local.Format(Local.UnsupportedFileType, ext));
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Force(ToolNameL, ex.Message, EDialogTheme.Warning);
            }
            return false;
        }

        /// <summary>
        /// Clears the file labels and disables Download, then re-enables it only when the selected
        /// file is a valid .rpd and its .ver file holds a non-empty version.
        /// </summary>
        internal void RefreshFPGAVersion()
        {
            LBL_FileVersion.Content = "";
            LBL_Mod.Content = "";
            LBL_Type.Content = "";
            BTN_Download.IsEnabled = false;

            if (CBOX_RecentBrowse.SelectedItem == null) return;
            if (!ManageLoadedFile((string)CBOX_RecentBrowse.SelectedItem)) return;

            try
            {
                _VerVersion = "";
                // Takes the first line starting with "Version:" and uses the text after the colon,
                // e.g. "Version: 1.2.3" yields "1.2.3" before conversion.
                foreach (string str in File.ReadAllLines(VerFile))
                {
                    if (str.StartsWith("Version:"))
                    {
                        _VerVersion = SyvaZoFwInfo.SyvaZoVersionFromString(str.Split(':')[1].Trim());
                        break;
                    }
                }
                // A missing .ver file, a read error or no version line all end in the same catch
                // and show the invalid-version text.
                if (_VerVersion.Length == 0) throw new Exception();

                DateTime dateTime = File.GetLastWriteTime(RpdFile);
                LBL_Mod.Content = $"Modified: {dateTime:G}";
            }
            catch
            {
                LBL_FileVersion.Content = Local.InvalidVersionFile;
                LBL_FileVersion.Foreground = Commons.CLR_RedDark;
                return;
            }

            LBL_FileVersion.Content = _VerVersion;
            LBL_FileVersion.Foreground = Commons.CLR_Blue;
            BTN_Download.IsEnabled = true;
        }

        private void BTN_Download_Click(object sender, RoutedEventArgs e)
        {
            if (!MainWindowHelper.CheckSyvaZoServerProposeRun(ToolNameL)) return;

            try
            {
                // The combo list's index 0 is not a connection, so index n maps to
                // ConnectionsDataList[n - 1]; e.g. index 3 uses entry 2.
                if (CBOX_SelectConnection.SelectedIndex <= 0) throw new Exception(Local.PleaseSelectConnection);
                if (string.IsNullOrEmpty(TBOX_Password.Text)) throw new Exception(Local.PleaseEnterPassword);
                if (!PasswordChecker.IsFwValid(TBOX_Password.Text)) throw new Exception(Local.IncorrectPassword);

                ConnectionData connData = ConnHandlerList.Instance.ConnectionsDataList[CBOX_SelectConnection.SelectedIndex - 1];
                if (!connData.IsEC) throw new Exception(Local.Format(Local.ECFPGADownloadNotSupported, "AGD101-EC", "AGD155-EC", "AGD156-EC"));
                // Connects only to read the current FPGA version; the connection is dropped again
                // before the download starts.
                ConnectResult connRes = CommAPIWrapper.Instance.Connect(connData, false);
                if (connRes == ConnectResult.FailControllerInBootMode) throw new Exception(Local.ECFPGADownloadNotSupportedInBootMode);
                if (connRes != ConnectResult.Success) throw new Exception(Local.Format(Local.OpenConnectionFailed, connRes));

                LBL_CurrentFPGAVersion.Content = CommAPIWrapper.Versions.FPGAVersionStr;
                RefreshFPGAVersion();
                if (!BTN_Download.IsEnabled) throw new Exception(Local.InvalidVersionFile);
                SP_Versions.Visibility = Visibility.Visible;
                // The whole control is disabled while the drive is checked for running threads and
                // powered motors.
                IsEnabled = false;
                InProgress = true;
                _HandleUserProgAndMotors.StartCheck();
            }
            catch (ArgumentException)
            {
                // An ArgumentException resets the controls with no dialog.
                FinalizeProcess(null);
            }
            catch (Exception exc)
            {
                FinalizeProcess(exc.Message);
            }
        }

        /// <summary>
        /// Runs on the check's worker thread. An error string means the status could not be read;
        /// otherwise any active threads or powered axes need the user's consent before they are
        /// stopped.
        /// </summary>
        private void MotorsOnCheckDone(string err, List<int> activeThreads, List<char> axesOn)
        {
            if (!string.IsNullOrEmpty(err))
            {
                FinalizeProcess(Local.Format(Local.RemoteFPGA_CantProceed,
                    Local.Format(Local.RemoteFPGA_FailedGettingMotorsStatus, err)));
                return;
            }

            string str = _HandleUserProgAndMotors.GetDescriptionString(activeThreads, axesOn);
            // An empty description means nothing is running, so the download starts at once.
            if (string.IsNullOrEmpty(str)) { StartDownloadingFPGA(); return; }

            str += "\n" + Local.RemoteFPGA_TurnEverythingOff;
            if (ModalDialogHandler.Instance.Show(ToolNameL, str, EDialogTheme.Warning, Local.Yes, Local.Cancel))
                _HandleUserProgAndMotors.StartTurnOff(activeThreads, axesOn);
            else
                FinalizeProcess(Local.Format(Local.RemoteFPGA_CantProceed, Local.RemoteFPGA_MotorsOrThreadsOn));
        }

        private void MotorsTurnedOff(string err)
        {
            if (string.IsNullOrEmpty(err)) { StartDownloadingFPGA(); return; }
            FinalizeProcess(Local.Format(Local.FPGA_CantProceed, Local.Format(Local.FPGA_MotorsTurnOffFailed, err)));
        }

        /// <summary>
        /// Reads the password, connection and file path on the UI thread, then drops the current
        /// connection and gives the downloader the connection data and the file's bytes.
        /// </summary>
        private void StartDownloadingFPGA()
        {
            string password = "";
            string filePath = "";
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                BTN_Download.IsEnabled = false;
                SP_Params.IsEnabled = false;
                // The control is enabled again so the progress area is live, while the parameters
                // and Download button stay disabled.
                IsEnabled = true;
                password = TBOX_Password.Text;
                _ConnData = ConnHandlerList.Instance.ConnectionsDataList[CBOX_SelectConnection.SelectedIndex - 1];
                TBLOCK_Status.Text = Local.StartingProcess;
                PBAR_DownloadProgress.Value = 0;
                SP_Progress.Visibility = Visibility.Visible;
                PBAR_DownloadProgress.Visibility = Visibility.Visible;
                filePath = CBOX_RecentBrowse.SelectedItem as string;
            }));

            CommAPIWrapper.Instance.Disconnect();

            _StartTime = DateTime.Now;
            byte[] data;
            try
            {
                data = File.ReadAllBytes(filePath);
            }
            catch (Exception ex)
            {
                FinalizeProcess(ex.Message);
                return;
            }
            _DlFPGA.StartDownloading(CommAPIWrapper.Instance, _ConnData, password, data);
        }

        private void OnStatus(string status)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => TBLOCK_Status.Text = status));
        }

        private void OnProgress(int p)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => PBAR_DownloadProgress.Value = p));
        }

        /// <summary>
        /// A non-empty result is a download error. Otherwise the drive is reconnected and its FPGA
        /// version compared with the .ver version; an empty finalStr means full success.
        /// </summary>
        private void OnProcessEnded(string result)
        {
            string finalStr = "";

            if (!string.IsNullOrEmpty(result))
                finalStr = Local.Format(Local.ErrorDownloadingECFPGA, result);
            else
            {
                ConnectResult connRes = CommAPIWrapper.Instance.Connect(_ConnData, false);
                if (connRes != ConnectResult.Success)
                    finalStr = Local.Format(Local.DownloadEndedSuccessfullyFailedReconnecting, connRes, CommonStrings.ContactForSupport);                
                else if (CommAPIWrapper.Versions.FPGAVersionStr != _VerVersion)
                    finalStr = Local.Format(Local.DownloadEndedSuccessfullyVersionMismatch,
                        CommAPIWrapper.Versions.FPGAVersionStr, _VerVersion, VersionProvider.CompanyStr);
            }

            FinalizeProcess(finalStr);
        }

        /// <summary>
        /// A null result only resets the UI; an empty string shows success with the elapsed seconds
        /// (e.g. a start at 10:00:00 and an end at 10:01:30 show 90); any other text is shown as a
        /// warning.
        /// </summary>
        private void FinalizeProcess(string result)
        {
            // Disconnects first so no path leaves the connection open.
            CommAPIWrapper.Instance.Disconnect();
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = true;
                SP_Params.IsEnabled = true;
                BTN_Download.IsEnabled = true;
                SP_Progress.Visibility = Visibility.Collapsed;
            }));
            InProgress = false;

            if (result == null) return;

            if (result.Length == 0)
                ModalDialogHandler.Instance.Force(ToolNameL, Local.Format(Local.DownloadEndedSuccessfully, (DateTime.Now - _StartTime).TotalSeconds), EDialogTheme.Success);
            else
                ModalDialogHandler.Instance.Force(ToolNameL, result, EDialogTheme.Warning);
        }

        private void CBOX_SelectConnection_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selected = CBOX_SelectConnection.SelectedIndex;
            if (selected <= 0) { BTN_Download.IsEnabled = false; return; }
            string fwVer = (string)LBL_FileVersion.Content;
            // Download is enabled only when a file is selected and the version label does not
            // contain "Invalid".
            BTN_Download.IsEnabled = CBOX_RecentBrowse.SelectedIndex >= 0 && !string.IsNullOrEmpty(fwVer) && !fwVer.Contains("Invalid");

            // Only real connection choices (index above 0) are saved for the next session.
            SettingsHandler.Instance.SetSettingsData(LastConnectionIndex, selected.ToString());
        }
    }
}
