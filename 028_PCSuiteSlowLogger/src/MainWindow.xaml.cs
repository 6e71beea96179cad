/*
 * Hosts a logger control in a window and lets the user pick an Ethernet, CAN or RS-232 link, test
 * and open it through the shared CommAPI instance, then hands the connection to the logger. The
 * connection state drives which buttons and panels are enabled, through SetBtnVisibility. Comms
 * errors and controller resets raised by the API are marshalled to the UI thread, where they
 * disconnect the logger and show a message. Settings are restored once the window has loaded and
 * saved on closing, after which the server is closed.
 */
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using DataRecLib.DataLogger;
using GeneralServices;
using System;
using System.ComponentModel;
using System.Windows;

namespace PCSuiteSlowLogger
{
    public partial class MainWindow : Window
    {
        private readonly CommAPI _API;
        private readonly LoggerControl _Logger;

        public MainWindow()
        {
            InitializeComponent();

            WindowPositionHelper.SetProcessCultureEN(LanguageProperty);

            // The handlers subscribed here stay attached for the whole life of the window.
            _API = CommAPIWrapper.Instance;
            _API.OnCommsError += OnCommsEvent;
            _API.OnResetProgress += OnReset;

            _Logger = new LoggerControl(this);
            CC_Main.Content = _Logger;

            BTN_RefreshCOM.Click += (sender, args) => { RefreshCOM(); };

            CTRL_IP.SetModifiedBG = false;

            Title = @"Cynevex Slow Data Logger";
            // Restoring settings waits for the Loaded event rather than running in the
            // constructor.
            Loaded += (s, e) =>
            {
                LoadSettings();
            };
            // Must come after _Logger is created, since it sets _Logger.ConfigEnabled; with false
            // it does not read CurrentConnectionData.
            SetBtnVisibility(false);
            
            // placed here so trigger static c'tor on UI thread
            _ = PCSuiteControls.ModalDialogHandler.Instance;

            CommAPI.StartSyvaZoServer(string.Empty);
        }

        private void RefreshCOM()
        {
            CBOX_COMs.Items.Clear();
            foreach (var rec in COMTools.GetFTDI_COMs(false))
                CBOX_COMs.Items.Add(rec);
            CBOX_COMs.SelectedIndex = 0;
        }

        private void SetBtnVisibility(bool isConnected)
        {
            _Logger.ConfigEnabled = isConnected;
            SP_Connect.IsEnabled = !isConnected;
            BTN_Connect.Visibility = isConnected ? Visibility.Collapsed : Visibility.Visible;
            BTN_Disconnect.Visibility = isConnected ? Visibility.Visible : Visibility.Collapsed;
            // When connected, the label shows the product name looked up from the current
            // connection's controller type.
            LBL_Connection.Text = isConnected ? @"Connected: " + ProductsContainer.Instance.GetNameByID(_API.CurrentConnectionData.ControllerType) : @"Disconnected";
        }

        private void OnReset(bool isStartingReset)
        {
            if (isStartingReset)
                OnCommsEvent("Controller is resetting..\nPlease reconnect and restart logging");
        }

        /// <summary>
        /// Dispatcher.Invoke runs the block synchronously on the UI thread, so API events raised on
        /// another thread can touch controls. Only the local Disconnect is called here, not
        /// _API.Disconnect.
        /// </summary>
        private void OnCommsEvent(string what)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
            {
                Disconnect();
                MessageBox.Show(what, @"Slow Data Logger");
            }));
        }

        private void FloatingWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // Closing is cancelled only while logging runs and the user does not press OK;
            // otherwise settings are saved and the server closed.
            if (_Logger.LoggerOn && MessageBoxResult.OK != MessageBox.Show("Logging is running.\nClose anyway?", @"Slow Data Logger", MessageBoxButton.OKCancel))
            {
                e.Cancel = true;
                return;
            }
            SaveSettings();
            _API.CloseSyvaZoServer(false);
        }

        private void CBOX_ConnType_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Index 0 is Ethernet, 1 is CAN and 2 is RS-232, the same mapping used by
            // GetConnectionData and stored as the ChannelType setting.
            var sel = CBOX_ChannelType.SelectedIndex;
            SP_Ethernet.Visibility = sel == 0 ? Visibility.Visible : Visibility.Collapsed;
            SP_CAN.Visibility = sel == 1 ? Visibility.Visible : Visibility.Collapsed;
            SP_RS232.Visibility = sel == 2 ? Visibility.Visible : Visibility.Collapsed;
            if (sel == 2)
                RefreshCOM();
        }

        private void BTN_Connect_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The server is started again if needed; the second check turns a failed start
                // into an ArgumentException so it reaches the same message box as the other
                // failures.
                if (!SyvaZo.CommAPI.IsSyvaZoServerRunning) SyvaZo.CommAPI.StartSyvaZoServer(string.Empty);
                if (!SyvaZo.CommAPI.IsSyvaZoServerRunning) throw new ArgumentException("Failed starting SyvaZoServer.\nPlease verify application was installed properly");

                var conData = GetConnectionData();
                // The connection is tested first, and Connect is only attempted after the test
                // returns Success.
                ConnectResult cr = _API.TestConnection(conData, false);
                if (ConnectResult.Success != cr)
                    throw new ArgumentException(@"Failed testing connection: " + cr);

                cr = _API.Connect(conData, false);
                if (ConnectResult.Success != cr)
                    throw new ArgumentException(@"Failed connecting: " + cr);

                SetBtnVisibility(true);
                _Logger.Connect(@"A");
            }
            catch (ArgumentException ex)
            {
                MessageBox.Show(ex.Message, @"Slow Data Logger");
            }
        }

        private void BTN_Disconnect_OnClick(object sender, RoutedEventArgs e)
        {
            _API.Disconnect();
            Disconnect();
        }

        private void Disconnect()
        {
            _Logger.Disconnect();
            SetBtnVisibility(false);
        }

        private ConnectionData GetConnectionData()
        {
            var ret = new ConnectionData();
            // Any other index falls through and returns a ConnectionData with default values.
            switch (CBOX_ChannelType.SelectedIndex)
            {
                case 0:
                    if (!CTRL_IP.IsValid)
                        throw new ArgumentException(@"Check connection parameters: Invalid IP");
                    ret.CommChannelType = ChannelType.Ethernet;
                    ret.ET_IP_1 = CTRL_IP.IP1;
                    ret.ET_IP_2 = CTRL_IP.IP2;
                    ret.ET_IP_3 = CTRL_IP.IP3;
                    ret.ET_IP_4 = CTRL_IP.IP4;
                    break;
                case 1:
                    if (!SITB_CAN_Address.IsValid)
                        throw new ArgumentException(@"Check connection parameters: Invalid CAN address");
                    ret.CommChannelType = ChannelType.CAN;
                    ret.CAN_SendAddress = SITB_CAN_Address.Value;
                    // The receive address is one above the send address, e.g. a CAN address of 16
                    // sends on 16 and receives on 17.
                    ret.CAN_ReceiveAddress = SITB_CAN_Address.Value + 1;
                    break;
                case 2:
                    // An index of -1 means nothing is selected, as when the port list is empty.
                    if (CBOX_COMs.SelectedIndex == -1)
                        throw new ArgumentException(@"Check connection parameters: no COM ports available");
                    ret.CommChannelType = ChannelType.RS_232;
                    ret.Rs232_PortName = (string)CBOX_COMs.SelectedItem;
                    break;
            }
            return ret;
        }

        #region Settings

        private void SaveSettings()
        {
            try
            {
                // A failure to capture the window position is ignored so the remaining settings
                // are still saved.
                Properties.Settings.Default.WndPos = new WindowPosition(this);
            }
            catch { }
            Properties.Settings.Default.IsOnTop = CHECKB_StayOnTop.IsChecked == true;
            Properties.Settings.Default.ChannelType = CBOX_ChannelType.SelectedIndex;
            Properties.Settings.Default.IP = $@"{CTRL_IP.IP1}.{CTRL_IP.IP2}.{CTRL_IP.IP3}.{CTRL_IP.IP4}";
            Properties.Settings.Default.CAN_Address = SITB_CAN_Address.Value;
            // An empty string is stored when no port is selected.
            Properties.Settings.Default.COM_Port = CBOX_COMs.SelectedItem is null ? string.Empty : (string)CBOX_COMs.SelectedItem;
            Properties.Settings.Default.Save();
        }

        private void LoadSettings()
        {
            // Settings load
            WindowPositionHelper.RestoreWindowPosition(this, Properties.Settings.Default.WndPos, true);

            CHECKB_StayOnTop.IsChecked = Properties.Settings.Default.IsOnTop;
            // If this changes the selection to index 2, the selection-changed handler refills the
            // COM list before the saved port is selected on the following lines.
            CBOX_ChannelType.SelectedIndex = Properties.Settings.Default.ChannelType;
            SITB_CAN_Address.Value = Properties.Settings.Default.CAN_Address;
            // The saved port is only selected if the list already contains it.
            CBOX_COMs.SelectedItem = Properties.Settings.Default.COM_Port;
            try
            {
                // A malformed value throws and is ignored, but parts already assigned remain. For
                // example, with "10.0.x", IP1 and IP2 are set and parsing stops at "x".
                var ipArr = Properties.Settings.Default.IP.Split('.');
                CTRL_IP.IP1 = int.Parse(ipArr[0]);
                CTRL_IP.IP2 = int.Parse(ipArr[1]);
                CTRL_IP.IP3 = int.Parse(ipArr[2]);
                CTRL_IP.IP4 = int.Parse(ipArr[3]);
            }
            catch { }
        }

        #endregion
    }

}
