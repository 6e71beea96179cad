/*
 * Downloads an FPGA image to the remote unit on one axis port of a connected controller, from
 * choosing the .rpd file to checking the version written. A click validates the connection,
 * password and unit type, connects, reads the unit's current identity into VER_Actual and asks for
 * confirmation. It then hands off to the motor and program checker, whose events either start the
 * download or end the run. The downloader reports status, progress and completion through events,
 * after which the unit is reconnected and its version compared with the file's. Every path ends in
 * FinalizeProcess, which disconnects, resets the UI and picks the closing dialog from its
 * argument.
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
using PCSuiteControls;
using StatusesLib;

namespace PCSuite.HelperClasses
{
    public partial class RemoteFPGA
    {
        /// <summary>
        /// True from the moment the user confirms until FinalizeProcess runs, which covers the
        /// asynchronous motor check and the download.
        /// </summary>
        public bool InProgress { get; private set; }
        /// <summary>
        /// Set just before the download starts; the success dialog reports the seconds elapsed
        /// since then.
        /// </summary>
        private DateTime _StartTime;

        /// <summary>
        /// Parsed from the selected file by ReadFpgaFileInfo, and null when the file could not be
        /// read. The download reuses this same object: Port and AllowForce are written onto it just
        /// before starting, and its FPGAVersion is the value checked afterwards.
        /// </summary>
        private SyvaZoRemoteFpgaInfo _FpgaInfo;
        private readonly RecentBrowseHandler _RBH;
        /// <summary>
        /// Settings key under which the last chosen connection combo index is stored.
        /// </summary>
        private const string LastConnectionIndex = "LastRemoteFPGAConnectionIndex";

        private static string ToolNameL { get { return MenuIcons.S_ManageFPGA; } }

        private readonly HandleUserProgAndMotors _HandleUserProgAndMotors = new HandleUserProgAndMotors();
        /// <summary>
        /// A single downloader instance whose events are subscribed once in the constructor and
        /// reused for every run.
        /// </summary>
        private readonly SyvaZoDownloadFPGARemote _DlFPGA = new SyvaZoDownloadFPGARemote();

        public RemoteFPGA()
        {
            InitializeComponent();
            TBLOCK_Note.Text = Local.Format(Local.RemoteFPGA_Note, VersionProvider.CompanyStr);
            // The actual-version and progress panels stay hidden until a run fills them.
            SP_Actuals.Visibility = SP_Progress.Visibility = Visibility.Collapsed;

            _HandleUserProgAndMotors.CheckDone += MotorsOnCheckDone;
            _HandleUserProgAndMotors.MotorsTurnedOff += MotorsTurnedOff;
            _DlFPGA.OnStatus += OnStatus;
            _DlFPGA.OnProgress += OnProgress;
            _DlFPGA.OnProcessEnded += OnProcessEnded;

            // Rebuilds the connection list whenever the global connections list changes, and once
            // now.
            ConnHandlerList.Instance.ConnectionsListChangedEvent += InitCommunicationComboBox;
            InitCommunicationComboBox();
            // Pressing Enter in the password box acts as a Download click, but only while the
            // button is enabled.
            TBOX_Password.PreviewKeyDown += (sender, args) =>
            {
                    if (args.Key == Key.Return && BTN_Download.IsEnabled)
                        BTN_Download_Click(null, null);
            };

            _RBH = new RecentBrowseHandler(CBOX_RecentBrowse, "RemoteFPGA_Browse_Recent_");
            _RBH.ReadAndUpdateRecentBrowseItems();
            // Each change of the chosen file re-reads it, which refreshes the shown versions and
            // the button state.
            CBOX_RecentBrowse.SelectionChanged += (s, e) => RefreshFPGAVersion();

            RefreshFPGAVersion();

            // Fills the axis combo with 12 axis letters from ToAxis. The selected index later
            // becomes both the message port prefix and _FpgaInfo.Port.
            for (int i = 0; i < 12; i++)
                CBOX_Axis.Items.Add(SyvaZoAxisHelper.ToAxis(i));
            CBOX_Axis.SelectedIndex = 0;
        }

        private void InitCommunicationComboBox()
        {
            CBOX_SelectConnection.ItemsSource = ConnHandlerList.Instance.GetConnectionsComboList();
            // Restores the saved index, or 0 when none is stored.
            CBOX_SelectConnection.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(LastConnectionIndex, 0);
        }

        private void BTN_Browse_Click(object sender, RoutedEventArgs e)
        {
            var file = BrowseDlgHelper.GetFileOpen("Remote FPGA data file|*.rpd", "RemoteFPGA_Browse_StartDirectory");
            if (!string.IsNullOrEmpty(file))
            {
                _RBH.UpdateRecentBrowseItemsListAndComboBox(file);
                _RBH.SaveRecentBrowseItems();
            }
        }

        /// <summary>
        /// The order matters: cheap checks come first, then the file is re-read, and the unit is
        /// connected and its versions shown before the user is asked to replace them. Any failure
        /// throws and is reported by FinalizeProcess. A refused confirmation throws
        /// ArgumentException, which ends the run without a dialog.
        /// </summary>
        private void BTN_Download_Click(object sender, RoutedEventArgs e)
        {
            if (!MainWindowHelper.CheckSyvaZoServerProposeRun(ToolNameL))
                return;

            try
            {
                // Combo entry 0 is not a connection. Entry n maps to ConnectionsDataList[n - 1],
                // so selecting entry 3 uses list item 2.
                if (CBOX_SelectConnection.SelectedIndex == 0)
                    throw new Exception(Local.RemoteFPGA_PleaseSelectConnection);

                if (string.IsNullOrEmpty(TBOX_Password.Text))
                    throw new Exception(Local.RemoteFPGA_PleaseEnterPassword);

                if (!PasswordChecker.IsFwValid(TBOX_Password.Text))
                    throw new Exception(Local.RemoteFPGA_IncorrectPassword);

                var connData = ConnHandlerList.Instance.ConnectionsDataList[CBOX_SelectConnection.SelectedIndex - 1];
                if (!connData.IsAGM800)
                    throw new Exception(Local.Format(Local.RemoteFPGA_RemoteFPGADownloadNotSupported, "AGM800"));

                // Re-reads the file so that the versions used for the download match what is on
                // disk now.
                RefreshFPGAVersion();
                if (_FpgaInfo == null)
                    throw new ArgumentException();

                var connResult = CommAPIWrapper.Instance.Connect(connData, false);
                if (connResult == ConnectResult.FailControllerInBootMode)
                    throw new Exception(Local.RemoteFPGA_NotSupportedInBootMode);
                if (connResult != ConnectResult.Success)
                    throw new Exception(Local.Format(Local.RemoteFPGA_OpenConnectionFailed, connResult));

                ReadActuals();

                if (!ModalDialogHandler.Instance.Show(ToolNameL, Local.Format(Local.RemoteFPGA_ReplaceExistingFPGA, GetPort()),
                        EDialogTheme.Warning, Local.Yes, Local.No))
                    throw new ArgumentException();

                // The whole control is disabled while the asynchronous motor and program check
                // runs; its result arrives in MotorsOnCheckDone.
                IsEnabled = false;
                InProgress = true;
                _HandleUserProgAndMotors.StartCheck();
            }
            catch (ArgumentOutOfRangeException ex)
            {
                FinalizeProcess(ex.Message);
            }
            catch (ArgumentException) // aborted by user
            {
                FinalizeProcess(null);
            }
            catch (Exception ex)
            {
                FinalizeProcess(ex.Message);
            }
        }

        /// <summary>
        /// Makes sure the remote unit behind the port is linked, then fills VER_Actual from its
        /// identity values. Every query goes through CheckErr, so a controller error aborts with an
        /// exception that BTN_Download_Click catches.
        /// </summary>
        private void ReadActuals()
        {
            var port = GetPort();
            var msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage(String.Format("{0}{1}", port, "CiStatus[1]")));
            CheckErr(msg);
            // When the status reports no remote connection, one CiConnect is sent, followed by a
            // 300 ms wait and a single recheck; a second failure throws.
            if (!CiCommons.IsRemoteConnected(int.Parse(msg.MsgReceived)))
            {
                msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage(String.Format("{0}{1}", port, "CiConnect")));
                CheckErr(msg);
                System.Threading.Thread.Sleep(300);
                msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage(String.Format("{0}{1}", port, "CiStatus[1]")));
                CheckErr(msg);
                if (!CiCommons.IsRemoteConnected(int.Parse(msg.MsgReceived)))
                    throw new Exception(Local.RemoteFPGA_FailedConnectingToRemoteUnit);
            }

            msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage(String.Format("{0}{1}", port, "CiDeviceType")));
            CheckErr(msg);
            int typeN, subTypeN;
            // The device type value is split into a type and a subtype, which index the name
            // tables for the two labels.
            CiCommons.GetTypeSubType(int.Parse(msg.MsgReceived), out typeN, out subTypeN);
            VER_Actual.LBL_RemoteT.Content  = CiCommons.CiTypes[typeN];
            VER_Actual.LBL_RemoteST.Content = CiCommons.TypeToSubTypes[typeN][subTypeN];

            VER_Actual.LBL_FPGAVersion.Content = ReadVersion();

            // Default text for the variant label, replaced only when CiIdentity reaches index 23.
            VER_Actual.LBL_RemoteVar.Content = Local.NotAvailableOldFW;

            var miData = CommAPIWrapper.Instance.MessagesContainer.GetDataFromMnemonic("CiIdentity");
            // How far the CiIdentity array reaches in the loaded message table decides what can be
            // read. Index 22 or more allows the comm, amp and size values, and 23 or more adds the
            // variant. A shorter array shows the old-firmware text for all of them.
            if (miData.MaxArrayIndex >= 22)
            {
                msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage(String.Format("{0}{1}", port, "CiIdentity[20]")));
                CheckErr(msg);
                // A reply of 0 shows as not available and any other reply as "rev n"; for example,
                // 7 gives "rev 7".
                VER_Actual.LBL_RemoteCommVer.Content = (msg.MsgReceived == "0" ? Local.NA : ("rev " + msg.MsgReceived));

                msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage(String.Format("{0}{1}", port, "CiIdentity[21]")));
                CheckErr(msg);
                VER_Actual.LBL_RemoteAmpVer.Content = (msg.MsgReceived == "0" ? Local.NA : ("rev " + msg.MsgReceived));

                msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage(String.Format("{0}{1}", port, "CiIdentity[22]")));
                CheckErr(msg);
                int fpgaSize = int.Parse(msg.MsgReceived);
                // Size code 2 shows 8K, 1 shows 4K and 0 shows not available; any other value,
                // such as 5, shows "Unknown (5)".
                VER_Actual.LBL_FPGASize.Content = 
                    (fpgaSize == 2) ? "8K" :
                    (fpgaSize == 1) ? "4K" :
                    (fpgaSize == 0) ? Local.NA :
                    string.Format("Unknown ({0})", fpgaSize);

                if (miData.MaxArrayIndex >= 23)
                {
                    msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage(String.Format("{0}{1}", port, "CiIdentity[23]")));
                    CheckErr(msg);
                    VER_Actual.LBL_RemoteVar.Content = msg.MsgReceived;
                }
            }
            else
            {
                VER_Actual.LBL_RemoteCommVer.Content = Local.NotAvailableOldFW;
                VER_Actual.LBL_RemoteAmpVer.Content = Local.NotAvailableOldFW;
                VER_Actual.LBL_FPGASize.Content = Local.NotAvailableOldFW;
            }

            SP_Actuals.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Reads the FPGA version from the unit at the selected port. It is used both for the
        /// actual-version label and for the check after the download.
        /// </summary>
        private string ReadVersion()
        {
            var port = GetPort();
            var msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage(String.Format("{0}{1}", port, "CiIdentity[4]")));
            CheckErr(msg);

            var ver = int.Parse(msg.MsgReceived);
            // Any value except 4444 is shown as thousandths with three decimals, so 1234 becomes
            // 1.234 with the current culture's separator. For 4444, the five values CiIdentity[15]
            // to [19] are read and joined by BuildVersionString.
            if (ver != 4444)
                return (ver / 1000.0).ToString("F3");

            var v = new List<int>();
            for (int i = 15; i <= 19; ++i)
            {
                msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage(String.Format("{0}{1}[{2}]", port, "CiIdentity", i)));
                CheckErr(msg);
                v.Add(int.Parse(msg.MsgReceived));
            }

            return ControllerIdentityVersions.BuildVersionString(v.ToArray());
        }

        /// <summary>
        /// Turns a controller error reply into an exception carrying its interpreted description,
        /// so callers can chain queries without testing each reply.
        /// </summary>
        private void CheckErr(SyvaZoEventArgs msg)
        {
            if (msg.IsError)
                throw new Exception(ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(msg));
        }

        /// <summary>
        /// Receives the result of the check begun in BTN_Download_Click. An error ends the run, and
        /// an empty description means nothing is running, so the download starts at once. Otherwise
        /// the user can either let the checker turn everything off, which continues in
        /// MotorsTurnedOff, or cancel and end the run.
        /// </summary>
        private void MotorsOnCheckDone(string err, List<int> activeThreads, List<char> axesOn)
        {
            if (!string.IsNullOrEmpty(err))
            {
                FinalizeProcess(Local.Format(Local.RemoteFPGA_CantProceed,
                    Local.Format(Local.RemoteFPGA_FailedGettingMotorsStatus, err)));
                return;
            }

            var threadsDesc = _HandleUserProgAndMotors.GetDescriptionString(activeThreads, axesOn);
            if (string.IsNullOrEmpty(threadsDesc))
            {
                StartDownloadingFPGA();
                return;
            }

            threadsDesc += "\n" + Local.RemoteFPGA_TurnEverythingOff;
            if (ModalDialogHandler.Instance.Show(ToolNameL, threadsDesc, EDialogTheme.Warning, Local.Yes, Local.Cancel))
            {
                _HandleUserProgAndMotors.StartTurnOff(activeThreads, axesOn);
                return;
            }

            FinalizeProcess(Local.Format(Local.RemoteFPGA_CantProceed, Local.RemoteFPGA_MotorsOrThreadsOn));
        }

        /// <summary>
        /// Second step after the turn-off: an empty error goes on to the download, and anything
        /// else ends the run with that message.
        /// </summary>
        private void MotorsTurnedOff(string err)
        {
            if (string.IsNullOrEmpty(err))
            {
                StartDownloadingFPGA();
                return;
            }

            FinalizeProcess(Local.Format(Local.Format(Local.RemoteFPGA_FailedTurningMotorsOff, err)));
        }

        /// <summary>
        /// UI changes go through the dispatcher, so this works whether the checker's events arrive
        /// on the UI thread or not. The control is enabled again, but its parameters and button
        /// stay locked during the download.
        /// </summary>
        private void StartDownloadingFPGA()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                {
                    BTN_Download.IsEnabled = SP_Params.IsEnabled = false;
                    IsEnabled = true;

                    // Cached here because OnProcessEnded reconnects with it after the download.
                    _ConnData = ConnHandlerList.Instance.ConnectionsDataList[CBOX_SelectConnection.SelectedIndex - 1];

                    TBLOCK_Status.Text = Local.RemoteFPGA_StartingProcess;
                    PBAR_DownloadProgress.Value = 0;
                    SP_Progress.Visibility = PBAR_DownloadProgress.Visibility = Visibility.Visible;

                    _FpgaInfo.Port = CBOX_Axis.SelectedIndex;
                    _FpgaInfo.AllowForce = CHECKB_Force.IsChecked.GetValueOrDefault();
                })
            );

            // The shared connection is closed before the downloader receives the wrapper and
            // connection data; the outcome comes back through OnProcessEnded.
            CommAPIWrapper.Instance.Disconnect();

            _StartTime = DateTime.Now;
            _DlFPGA.StartDownloading(CommAPIWrapper.Instance, _ConnData, _FpgaInfo);
        }

        private ConnectionData _ConnData;
        private void OnStatus(string status)
        {
            // Forwards the downloader's status text to the UI thread.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { TBLOCK_Status.Text = status; }));
        }

        private void OnProgress(int p)
        {
            // Forwards the downloader's progress value to the bar on the UI thread.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { PBAR_DownloadProgress.Value = p; }));
        }

        /// <summary>
        /// A non-empty result from the downloader is a failure message. An empty one means success,
        /// which is then verified by reconnecting and comparing the unit's version string with the
        /// file's. A failed reconnect, a failed read or a mismatch turns it into a failure, so res
        /// stays empty only when every check passes.
        /// </summary>
        private void OnProcessEnded(string result)
        {
            var res = "";

            if (!string.IsNullOrEmpty(result))
            {
                res = Local.Format(Local.RemoteFPGA_ErrorDownloadingRemoteFPGA, result);
            }
            else
            {
                // Regain connection
                var cr = CommAPIWrapper.Instance.Connect(_ConnData, false);
                if (cr != ConnectResult.Success)
                {
                    res = Local.Format(Local.RemoteFPGA_FailedReconnecting, cr, CommonStrings.ContactForSupport);
                }
                else
                {
                    try
                    {
                        var ver = ReadVersion();
                        // This is a plain string comparison, so both sides must be formatted
                        // alike; for example, "1.234" read back matches "1.234" from the file.
                        if (ver != _FpgaInfo.FPGAVersion)
                            res = Local.Format(Local.RemoteFPGA_VersionMismatch, ver, _FpgaInfo.FPGAVersion, VersionProvider.CompanyStr);
                    }
                    catch (Exception e)
                    {
                        res = Local.Format(Local.RemoteFPGA_FailedValidatingVersion, e.Message, VersionProvider.CompanyStr);
                    }
                }
            }

            FinalizeProcess(res);
        }

        /// <summary>
        /// The common end of every path: it always disconnects, re-enables the inputs, hides the
        /// actual and progress panels, clears Force and marks the run finished. The argument then
        /// picks the dialog: null shows nothing, empty shows success with the elapsed seconds, and
        /// anything else is shown as a warning.
        /// </summary>
        private void FinalizeProcess(string result)
        {
            CommAPIWrapper.Instance.Disconnect();
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = SP_Params.IsEnabled = BTN_Download.IsEnabled = true;
                SP_Progress.Visibility = SP_Actuals.Visibility = Visibility.Collapsed;
                // Force is cleared after each run, so it must be ticked again for the next one.
                CHECKB_Force.IsChecked = false;

            }));
            InProgress = false;

            if (result == null) return;

            if (result.Length == 0)
            {
                ModalDialogHandler.Instance.Force(ToolNameL,
                    Local.Format(Local.RemoteFPGA_DownloadEndedSuccessfully, (DateTime.Now - _StartTime).TotalSeconds),
                    EDialogTheme.Ok);
                return;
            }

            ModalDialogHandler.Instance.Force(ToolNameL, result, EDialogTheme.Warning);
        }

        /// <summary>
        /// Reads the chosen file and fills VER_File; every label shows "Fail VER file" when reading
        /// failed.
        /// </summary>
        private void RefreshFPGAVersion()
        {
            var success = ReadFpgaFileInfo();
            SetDownloadBtnEnabled();

            LBL_Mod.Content = !success ? "" : string.Format("Modified: {0:G}", (File.GetLastWriteTime(_FpgaInfo.DataFileName)));
            VER_File.LBL_FPGAVersion.Content = !success ? "Fail VER file" : _FpgaInfo.FPGAVersion;
            VER_File.LBL_FPGASize.Content = !success ? "Fail VER file" : _FpgaInfo.FPGASize;
            // An out-of-range unit type or subtype is shown as "BAD!" with its raw value instead
            // of indexing the tables; for example, a type of -1 shows BAD! '-1'.
            VER_File.LBL_RemoteT.Content = !success ? "Fail VER file" :
                (_FpgaInfo.UnitType < 0 || _FpgaInfo.UnitType >= CiCommons.CiTypes.Count ? string.Format("BAD! '{0}'", _FpgaInfo.UnitType) : CiCommons.CiTypes[_FpgaInfo.UnitType]);
            VER_File.LBL_RemoteST.Content = !success ? "Fail VER file" :
                (!CiCommons.TypeToSubTypes.ContainsKey        (_FpgaInfo.UnitType                    ) ? string.Format("BAD! '{0}'", _FpgaInfo.UnitType) :
                 !CiCommons.TypeToSubTypes[_FpgaInfo.UnitType].ContainsKey(_FpgaInfo.UnitSubType   ) ? string.Format("BAD! '{0}'", _FpgaInfo.UnitSubType) :
                 CiCommons.TypeToSubTypes[_FpgaInfo.UnitType][_FpgaInfo.UnitSubType]);
            VER_File.LBL_RemoteVar.Content = !success ? "Fail VER file" : _FpgaInfo.VariantStr;
            VER_File.LBL_RemoteAmpVer.Content = !success ? "Fail VER file" : _FpgaInfo.AmpVersionStr;
            VER_File.LBL_RemoteCommVer.Content = !success ? "Fail VER file" : _FpgaInfo.CommVersionStr;
        }

        /// <summary>
        /// Returns false when nothing is selected, leaving any earlier _FpgaInfo in place. A file
        /// that fails to parse shows a warning and sets _FpgaInfo to null, which keeps the Download
        /// button off.
        /// </summary>
        private bool ReadFpgaFileInfo()
        {
            var fn = CBOX_RecentBrowse.SelectedItem as String;
            if (fn == null)
                return false;
            try
            {
                _FpgaInfo = new SyvaZoRemoteFpgaInfo(fn);
                return true;
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Force(ToolNameL, e.Message, EDialogTheme.Warning);
                _FpgaInfo = null;
                return false;
            }
        }

        private void CBOX_SelectConnection_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is never saved, so the stored index always names a real connection entry at
            // the time it is saved.
            SetDownloadBtnEnabled();
            if (CBOX_SelectConnection.SelectedIndex > 0)
                SettingsHandler.Instance.SetSettingsData(LastConnectionIndex, CBOX_SelectConnection.SelectedIndex.ToString());
        }

        /// <summary>
        /// Reads the axis combo on the UI thread and returns its letter; 'A' is only the initial
        /// value before the dispatcher call sets it.
        /// </summary>
        private char GetPort()
        {
            char port = 'A';
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                port = SyvaZoAxisHelper.ToAxis(CBOX_Axis.SelectedIndex);
            }));
            return port;
        }

        /// <summary>
        /// Download needs a real connection entry, a chosen file and a successfully parsed file.
        /// </summary>
        private void SetDownloadBtnEnabled()
        {
            BTN_Download.IsEnabled = (CBOX_SelectConnection.SelectedIndex > 0)
                && (CBOX_RecentBrowse.SelectedIndex >= 0) && (_FpgaInfo != null);
        }
    }
}
