/*
 * Connects the data logger window to a shared communications API and hosts a LoggerControl that
 * does the logging. The constructor subscribes to the API's error and reset events and starts the
 * SyvaZo server. Connecting builds ConnectionData from the selected channel panel, tests it,
 * connects, and then hands over to the logger. User disconnects, comms errors and starting resets
 * all pass through Disconnect, which stops the logger and restores the disconnected button state.
 * Settings are restored once the window has loaded and saved on closing, and closing first asks
 * for confirmation while logging runs.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using DataRecLib.DataLogger;
using GeneralServices;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;

namespace PCSuiteDataLogger
{
    public partial class MainWindow
    {
        private readonly CommAPI _API;
        private readonly LoggerControl _Logger;

        public MainWindow()
        {
            InitializeComponent();
            WindowPositionHelper.SetProcessCultureEN(LanguageProperty);
            _API = CommAPIWrapper.Instance;
            _API.OnCommsError += OnCommsEvent;
            _API.OnResetProgress += OnReset;
            // The logger must exist before SetBtnVisibility runs below, because that method sets
            // _Logger.ConfigEnabled.
            _Logger = new LoggerControl(this);
            CC_Main.Content = _Logger;
            BTN_RefreshCOM.Click += (sender, args) => RefreshCOM();
            CTRL_IP.SetModifiedBG = false;
            Title = "Cynevex Data Logger";
            Loaded += (s, e) => LoadSettings();
            SetBtnVisibility(false);
            // The discarded read only forces the singleton to be created now.
            var _ = ModalDialogHandler.Instance; // runs Instance initialization
            // BTN_Connect_OnClick checks again and retries the start if the server is not running
            // when the user connects.
            CommAPI.StartSyvaZoServer("");
        }


        #region Methods

        /// <summary>
        /// Rebuilds the list from the FTDI COM ports and selects the first one; GetConnectionData
        /// handles the case where nothing ends up selected (index -1).
        /// </summary>
        private void RefreshCOM()
        {
            CBOX_COMs.Items.Clear();
            var comList = COMTools.GetFTDI_COMs(false);
            foreach (var com in comList) 
                CBOX_COMs.Items.Add(com);
            CBOX_COMs.SelectedIndex = 0;
        }

        /// <summary>
        /// The connected label reads _API.CurrentConnectionData, so call this with true only after
        /// a successful Connect.
        /// </summary>
        private void SetBtnVisibility(bool isConnected)
        {
            _Logger.ConfigEnabled = isConnected;
            SP_Connect.IsEnabled = !isConnected;
            BTN_Connect.Visibility = isConnected ? Visibility.Collapsed : Visibility.Visible;
            BTN_Disconnect.Visibility = isConnected ? Visibility.Visible : Visibility.Collapsed;
            LBL_Connection.Text = isConnected
                ? $"Connected: {ProductsContainer.Instance.GetNameByID(_API.CurrentConnectionData.ControllerType)}"
                : "Disconnected";
        }

        private void OnReset(bool isStartingReset)
        {
            if(isStartingReset) // prompt message when reset happens only
                OnCommsEvent("Controller is resetting..\nPlease reconnect and restart logging");
        }
        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the thread that raised the event waits until the
        /// message box is closed. Only the local Disconnect runs here; _API.Disconnect is not
        /// called.
        /// </summary>
        private void OnCommsEvent(string what)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                Disconnect();
                MessageBox.Show(what, "Data Logger");
            }));
        }
        #endregion Methods

        #region Events

        private void FloatingWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // Closing is cancelled only while logging runs and the user does not press OK;
            // settings are then left unsaved.
            if (_Logger.LoggerOn && MessageBoxResult.OK != 
                MessageBox.Show("Logging is running.\nClose anyway?", "Data Logger", MessageBoxButton.OKCancel))
            {
                e.Cancel = true; return;
            }

            SaveSettings();
            _API.CloseSyvaZoServer(false);
        }
        
        private void CBOX_ConnType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index mapping is 0 Ethernet, 1 CAN, 2 RS-232. GetConnectionData and the saved
            // ChannelType use the same mapping.
            var idx = CBOX_ChannelType.SelectedIndex;
            SP_Ethernet.Visibility = idx == 0 ? Visibility.Visible : Visibility.Collapsed;
            SP_CAN.Visibility = idx == 1 ? Visibility.Visible : Visibility.Collapsed;
            SP_RS232.Visibility = idx == 2 ? Visibility.Visible : Visibility.Collapsed;
            if (idx == 2)
                RefreshCOM();
        }

        private void BTN_Connect_OnClick(object sender, RoutedEventArgs e)
        {
            // Every failed step throws ArgumentException, so the first failure stops the sequence
            // and its message is shown. GetConnectionData's validation errors are shown the same
            // way. The connection is tested before the real Connect is attempted.
            try
            {
                if (!CommAPI.IsSyvaZoServerRunning) CommAPI.StartSyvaZoServer("");
                if (!CommAPI.IsSyvaZoServerRunning)
                    throw new ArgumentException("Failed starting SyvaZoServer.\nPlease verify application was installed properly");

                var connData = GetConnectionData();
                var connTestResult = _API.TestConnection(connData, false);
                if (connTestResult != ConnectResult.Success)
                    throw new ArgumentException($"Failed testing connection: {connTestResult}");

                var connectResult = _API.Connect(connData, false);
                if (connectResult != ConnectResult.Success)
                    throw new ArgumentException($"Failed connecting: {connectResult}");

                SetBtnVisibility(isConnected: true);
                _Logger.Connect("A");
            }
            catch (ArgumentException ex)
            {
                MessageBox.Show(ex.Message, "Data Logger");
            }
        }

        private void BTN_Disconnect_OnClick(object sender, RoutedEventArgs e)
        {
            // A user disconnect also closes the API link, unlike the comms-error path.
            _API.Disconnect();
            Disconnect();
        }
        private void Disconnect()
        {
            _Logger.Disconnect();
            SetBtnVisibility(isConnected: false);
        }
        #endregion Events

        #region Helper Methods

        private ConnectionData GetConnectionData()
        {
            ConnectionData connData = new ConnectionData();
            var idx = CBOX_ChannelType.SelectedIndex;
            // Any other index, such as -1, matches no case, and the ConnectionData is returned
            // with its defaults.
            switch (idx)
            {
                case 0: // eth
                    if(!CTRL_IP.IsValid)
                        throw new ArgumentException("Check connection parameters: Invalid IP");
                    connData.CommChannelType = ChannelType.Ethernet;
                    connData.ET_IP_1 = CTRL_IP.IP1;
                    connData.ET_IP_2 = CTRL_IP.IP2;
                    connData.ET_IP_3 = CTRL_IP.IP3;
                    connData.ET_IP_4 = CTRL_IP.IP4;
                    break;
                case 1: // can
                    if(!SITB_CAN_Address.IsValid)
                        throw new ArgumentException("Check connection parameters: Invalid CAN address");
                    connData.CommChannelType = ChannelType.CAN;
                    connData.CAN_SendAddress = SITB_CAN_Address.Value;
                    // The receive address is the send address plus one, so a send address of 100
                    // listens on 101.
                    connData.CAN_ReceiveAddress = SITB_CAN_Address.Value + 1;
                    break;
                case 2: // rs232 union
                    if(CBOX_COMs.SelectedIndex == -1)
                        throw new ArgumentException("Check connection parameters: no COM ports available");
                    connData.CommChannelType = ChannelType.RS_232;
                    connData.Rs232_PortName = (string)CBOX_COMs.SelectedItem;
                    break;
            }

            return connData;
        }

        private void SaveSettings()
        {
            try
            {
                // Errors here are ignored so the remaining settings are still saved.
                Properties.Settings.Default.WndPos = new WindowPosition(this);
            }
            catch { }

            Properties.Settings.Default.IsOnTop = CHECKB_StayOnTop.IsChecked == true;
            Properties.Settings.Default.ChannelType = CBOX_ChannelType.SelectedIndex;
            // Stored as a dotted string, which LoadSettings splits and parses back.
            Properties.Settings.Default.IP = $"{CTRL_IP.IP1}.{CTRL_IP.IP2}.{CTRL_IP.IP3}.{CTRL_IP.IP4}";
            Properties.Settings.Default.CAN_Address = SITB_CAN_Address.Value;
            Properties.Settings.Default.COM_Port = CBOX_COMs.SelectedItem == null ? "" : (string)CBOX_COMs.SelectedItem;
            Properties.Settings.Default.Save();
        }

        private void LoadSettings()
        {
            WindowPositionHelper.RestoreWindowPosition(this, Properties.Settings.Default.WndPos, true);
            CHECKB_StayOnTop.IsChecked = Properties.Settings.Default.IsOnTop;
            CBOX_ChannelType.SelectedIndex = Properties.Settings.Default.ChannelType;
            SITB_CAN_Address.Value = Properties.Settings.Default.CAN_Address;
            CBOX_COMs.SelectedItem = Properties.Settings.Default.COM_Port;
            try
            {
                // A missing or non-numeric part throws and is ignored, but the parts parsed before
                // it keep their new values. For "10.0.x.1", IP1 becomes 10 and IP2 becomes 0,
                // while IP3 and IP4 stay unchanged.
                var ip = Properties.Settings.Default.IP.Split('.');
                CTRL_IP.IP1 = int.Parse(ip[0]);
                CTRL_IP.IP2 = int.Parse(ip[1]);
                CTRL_IP.IP3 = int.Parse(ip[2]);
                CTRL_IP.IP4 = int.Parse(ip[3]);
            }
            catch { /* Ignored - use default */ }
        }
        #endregion Helper Methods

    }

}
