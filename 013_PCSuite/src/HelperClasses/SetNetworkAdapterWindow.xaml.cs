/*
 * Lets the user put a PC network adapter on the controller's subnet, then checks that the
 * controller answers a ping. The constructor picks one of two modes. Setup mode lists adapters
 * through LoadAdapters and lets the selection handler fill _SelectedAdapter. Retry mode hides the
 * list and runs CheckConnectivity once the window loads. In setup mode BTN_SetIP_Click sets the
 * static address, clears ARP and pings, each on a worker task, with ShowStatus reporting every
 * step in one shared status border. Both paths set _OperationSuccessful only after a ping
 * succeeds, and the Cancel/Close button hands that flag back as DialogResult.
 */
using SyvaZo.Services;
using static SyvaZo.Services.ARPTools;
using GeneralServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PCSuiteCommons;
using PCSuiteControls.Menus;
using QualaTix;

namespace PCSuite.HelperClasses
{
    /// <summary>
    /// Interaction logic for SetNetworkAdapterWindow.xaml
    /// Window for setting network adapter to static IP for remote connection
    /// </summary>
    public partial class SetNetworkAdapterWindow : PCSuiteCommons.StyledWindow
    {
        /// <summary>
        /// First three octets of the controller's subnet, with no trailing dot, because the
        /// constructor and the set-IP call append the host part themselves.
        /// </summary>
        private readonly string _Subnet;
        /// <summary>
        /// Address given to the PC adapter, always the subnet plus ".1"; it is shown in
        /// RUN_TargetIP.
        /// </summary>
        private readonly string _TargetIP;
        /// <summary>
        /// Controller address that is pinged and whose ARP entry is reset; it must parse as an IP
        /// address.
        /// </summary>
        private readonly string _TargetDeviceIP;
        /// <summary>
        /// Chooses retry mode for the whole life of the window; it changes both the constructor's
        /// layout and what BTN_SetIP does.
        /// </summary>
        private readonly bool _AdapterAlreadyConfigured;
        /// <summary>
        /// Stays null until an enabled list item is selected, and BTN_SetIP_Click does nothing
        /// while it is null.
        /// </summary>
        private LookupResult _SelectedAdapter;
        /// <summary>
        /// Turns true only after a successful ping and is never reset, so closing later still
        /// reports success.
        /// </summary>
        private bool _OperationSuccessful = false;

        /// <summary>
        /// Property to access the operation result from outside
        /// </summary>
        public bool OperationSuccessful => _OperationSuccessful;

        /// <summary>
        /// Initializes the SetNetworkAdapterWindow with configuration options
        /// </summary>
        /// <param name="subnet">The subnet (e.g., "192.168.7") to use for the connection</param>
        /// <param name="targetDeviceIP">The IP address of the target device</param>
        /// <param name="parentWindow">The parent window that opened this dialog</param>
        /// <param name="adapterAlreadyConfigured">If true, skip adapter selection and just retry connection</param>
        public SetNetworkAdapterWindow(string subnet, string targetDeviceIP, Window parentWindow, bool adapterAlreadyConfigured)
        {
            InitializeComponent();

            _Subnet = subnet;
            _TargetIP = $"{subnet}.1";
            _TargetDeviceIP = targetDeviceIP;
            _AdapterAlreadyConfigured = adapterAlreadyConfigured;
            RUN_TargetIP.Text = _TargetIP;

            // Try to center on parent, then fall back to main window, then screen
            if (parentWindow?.IsLoaded != true)
            {
                // An owner that is not loaded can't supply a position, so the application's main
                // window is tried before falling back.
                parentWindow = Application.Current?.MainWindow;
            }

            if (parentWindow?.IsLoaded == true)
            {
                Owner = parentWindow;
                WindowStartupLocation = WindowStartupLocation.Manual;
                // Places the dialog 100 device-independent pixels right of and below the owner's
                // top-left corner.
                Left = parentWindow.Left + 100;
                Top = parentWindow.Top + 100;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            // Retry mode: the adapter is assumed to be set already, so only the ping is repeated.
            if (_AdapterAlreadyConfigured)
            {
                // Adapter was already configured - skip adapter selection
                TB_Instructions.Visibility = Visibility.Collapsed;
                SP_AdapterSection.Visibility = Visibility.Collapsed;

                // Start checking connectivity immediately
                ShowStatus("⚙️", Local.Format(Local.NetworkAdapter_CheckingConnectivity, _TargetDeviceIP), System.Windows.Media.Brushes.DarkOrange, true);
                BTN_SetIP.Content = Local.Retry; //"Retry"
                // Hidden until the first ping fails; CheckConnectivity then shows it as Retry.
                BTN_SetIP.Visibility = Visibility.Collapsed;
                BTN_Cancel.Content = Local.Close;//"Close"

                // Deferred to Loaded so the ping starts only once the window is shown and its
                // status text is visible.
                Loaded += async (s, args) => await CheckConnectivity();
            }
            else
            {
                // In setup mode BTN_SetIP keeps the XAML label and stays disabled until
                // LoadAdapters selects an enabled adapter.
                LoadAdapters();
            }
        }

        /// <summary>
        /// Loads network adapters from the computer
        /// </summary>
        private void LoadAdapters()
        {
            // Get all network adapters
            EthernetLookupResults adapters = EthernetServices.GetActiveEthernetAdapters(true);

            // A lookup error or an empty result leaves the list empty, so no selection event fires
            // and Set IP stays disabled.
            if (!string.IsNullOrEmpty(adapters.Error) || adapters.Results.Count == 0)
            {
                ShowStatus("❌", Local.NoNetworkInterfacesDetected, System.Windows.Media.Brushes.Red, false);//"No network interfaces detected"
                return;
            }

            // Create display items showing current IP configuration
            List<AdapterDisplayItem> displayItems = new List<AdapterDisplayItem>();

            // Every returned adapter is listed. Adapters that are not Up are shown but disabled
            // through the ItemContainerStyle binding, so the user sees why they can't be chosen.
            foreach (var adapter in adapters.Results)
            {
                // Check if adapter is operational
                bool isUp = adapter.Ipv4Interface.OperationalStatus == OperationalStatus.Up;

                // Get current IP address
                string currentIP = adapter.Ipv4IPs.Count > 0
                    ? adapter.Ipv4IPs[0].ToString()
                    : Local.NetworkAdapter_NoIP;//"No IP"

                displayItems.Add(new AdapterDisplayItem
                {
                    LookupResult = adapter,
                    AdapterName = adapter.Ipv4Interface.Name,
                    CurrentIPText = Local.Format(Local.NetworkAdapter_CurrentIP,currentIP),
                    StatusText = isUp ? "[UP]" : "[DOWN]",
                    IsEnabled = isUp
                });
            }

            // The item classes have no change notification, so the list shows each adapter as it
            // was at load time.
            LB_Adapters.ItemsSource = displayItems;

            // Select the first enabled adapter by default
            var firstEnabled = displayItems.FirstOrDefault(d => d.IsEnabled);
            if (firstEnabled != null)
            {
                // Setting SelectedItem fires LB_Adapters_SelectionChanged, which sets
                // _SelectedAdapter and enables BTN_SetIP.
                LB_Adapters.SelectedItem = firstEnabled;
            }
        }

        /// <summary>
        /// Handles adapter selection change
        /// </summary>
        private void LB_Adapters_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AdapterDisplayItem selected = LB_Adapters.SelectedItem as AdapterDisplayItem;
            // IsEnabled is checked again so a disabled adapter can never be submitted, even if it
            // is selected in code.
            BTN_SetIP.IsEnabled = selected != null && selected.IsEnabled;
            _SelectedAdapter = selected?.LookupResult;
        }

        /// <summary>
        /// Handles the Set IP button click
        /// </summary>
        private async void BTN_SetIP_Click(object sender, RoutedEventArgs e)
        {
            // In retry mode this same button is the Retry button, and only the ping runs again.
            if (_AdapterAlreadyConfigured)
            {
                // Just retry the connectivity check
                await CheckConnectivity();
                return;
            }

            if (_SelectedAdapter == null)
            {
                return;
            }

            // Disable UI during operation
            LB_Adapters.IsEnabled = false;
            // Locks the list and the button so the adapter can't change while the worker tasks use
            // _SelectedAdapter; Cancel stays available.
            BTN_SetIP.IsEnabled = false;
            BTN_Cancel.Content = Local.Cancel;//"Cancel"
            BTN_Cancel.IsEnabled = true;

            try
            {
                // Step 1: Set the static IP
                ShowStatus("⚙️", Local.Format(Local.NetworkAdapter_SettingIP,_SelectedAdapter.Ipv4Interface.Name, _TargetIP), System.Windows.Media.Brushes.DarkOrange, true);

                // Runs off the UI thread so the window stays responsive. An empty string means
                // success, and any other text is shown as the failure reason. The literal 1
                // matches the ".1" suffix used to build _TargetIP.
                string setResult = await Task.Run(() => EthernetServices.SetStaticIPOnAdapter(_SelectedAdapter, _Subnet, 1, "255.255.255.0"));

                if (!string.IsNullOrEmpty(setResult))
                {
                    ShowStatus("❌", Local.Format(Local.NetworkAdapter_FailedSetIP, setResult), System.Windows.Media.Brushes.Red, false);
                    BTN_Cancel.Content = Local.Close;//"Close"
                    LB_Adapters.IsEnabled = true;
                    BTN_SetIP.IsEnabled = true;
                    // On failure the list and button are enabled again, so the user can pick
                    // another adapter and try again.
                    return;
                }

                // Step 2: Clear ARP cache
                ShowStatus("⚙️", Local.NetworkAdapter_ClearingARP, System.Windows.Media.Brushes.DarkOrange, true);//"Clearing ARP cache..."
                // Runs only after the new address is in place, so the ping that follows reflects
                // the new adapter setup.
                await Task.Run(() => EthernetServices.ResetARP(_TargetDeviceIP));

                // Step 3: Ping target device to refresh connection
                ShowStatus("⚙️", Local.Format(Local.NetworkAdapter_Pinging,_TargetDeviceIP), System.Windows.Media.Brushes.DarkOrange, true);//$"Pinging target device at {_TargetDeviceIP}..."
                // IPAddress.Parse throws FormatException for a malformed address; the catch below
                // turns that into a red status.
                bool pingSuccess = await Task.Run(() => ARPTools.PingAddress(IPAddress.Parse(_TargetDeviceIP)));

                if (pingSuccess)
                {
                    ShowStatus("✓", Local.Format(Local.NetworkAdapter_ConfiguredSuccess, _SelectedAdapter.Ipv4Interface.Name), System.Windows.Media.Brushes.Green, false);//$"Successfully configured {_SelectedAdapter.Ipv4Interface.Name} and connected to device"
                    // Set before the delay, so pressing Close during the 1.5-second pause still
                    // returns true.
                    _OperationSuccessful = true;

                    // Brief delay to show success message
                    await Task.Delay(1500);
                    // Reports success to the ShowDialog caller.
                    DialogResult = true;
                    Close();
                }
                else
                {
                    ShowStatus("⚠️", Local.Format(Local.NetworkAdapter_ConfiguredNoPing, _TargetDeviceIP), System.Windows.Media.Brushes.OrangeRed, false);//$"Configured {_SelectedAdapter.Ipv4Interface.Name} but cannot reach device at {_TargetDeviceIP}"
                    // The button stays in setup mode, so pressing Retry runs all three steps
                    // again: set IP, clear ARP and ping.
                    BTN_SetIP.Content = Local.Retry;//"Retry"
                    BTN_SetIP.IsEnabled = true;
                    BTN_Cancel.Content = Local.Close;//"Close"
                    LB_Adapters.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the three steps ends up here, and the controls are restored
                // as they are for a failed set.
                ShowStatus("❌", ex.Message, System.Windows.Media.Brushes.Red, false);
                BTN_Cancel.Content = Local.Close;//"Close"
                LB_Adapters.IsEnabled = true;
                BTN_SetIP.IsEnabled = true;
            }
        }

        /// <summary>
        /// Checks connectivity when adapter was already configured
        /// </summary>
        private async Task CheckConnectivity()
        {
            // Disabled while a ping is running, so pressing Retry several times can't start
            // overlapping checks.
            BTN_SetIP.IsEnabled = false;
            ShowStatus("⚙️", Local.Format(Local.NetworkAdapter_CheckingConnectivity, _TargetDeviceIP), System.Windows.Media.Brushes.DarkOrange, true);//$"Checking connectivity to device at {_TargetDeviceIP}..."

            try
            {
                // Nothing is reconfigured here; only reachability is tested.
                bool pingSuccess = await Task.Run(() => ARPTools.PingAddress(IPAddress.Parse(_TargetDeviceIP)));

                if (pingSuccess)
                {
                    ShowStatus("✓", Local.Format(Local.NetworkAdapter_ControllerResponding, _TargetDeviceIP), System.Windows.Media.Brushes.Green, false);//$"Controller is responding at {_TargetDeviceIP}"
                    _OperationSuccessful = true;

                    // Brief delay to show success message
                    await Task.Delay(1500);
                    // Same 1.5-second success pause and true result as the setup path.
                    DialogResult = true;
                    Close();
                }
                else
                {
                    ShowStatus("⚠️", Local.NetworkAdapter_SubnetConfiguredNoDevice, System.Windows.Media.Brushes.OrangeRed, false);//"Your subnet is now configured, but different subnets do not communicate with each other. Please plug your ground controller device into the same subnet."
                    // Shows the hidden button for the first time, already labelled Retry by the
                    // constructor.
                    BTN_SetIP.Visibility = Visibility.Visible;
                    BTN_SetIP.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                ShowStatus("❌", ex.Message, System.Windows.Media.Brushes.Red, false);
                BTN_SetIP.Visibility = Visibility.Visible;
                BTN_SetIP.IsEnabled = true;
            }
        }

        /// <summary>
        /// Handles the Cancel button click
        /// </summary>
        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Returns false unless a ping already succeeded; before any attempt this is a plain
            // cancel.
            DialogResult = _OperationSuccessful;
            Close();
        }

        /// <summary>
        /// Shows status message with color and optional progress bar
        /// </summary>
        private void ShowStatus(string icon, string message, System.Windows.Media.Brush color, bool showProgress)
        {
            BORDER_Status.Visibility = Visibility.Visible;
            TB_StatusIcon.Text = icon;
            TB_Status.Text = message;

            // Update border color based on status
            BORDER_Status.BorderBrush = color;
            // Brushes are compared by reference with the predefined ones. Any other brush matches
            // no branch and leaves the previous background in place.
            if (color == System.Windows.Media.Brushes.Red)
            {
                BORDER_Status.Background = new SolidColorBrush(Color.FromRgb(0xFF, 0xEB, 0xEE)); // Light red
            }
            else if (color == System.Windows.Media.Brushes.Green)
            {
                BORDER_Status.Background = new SolidColorBrush(Color.FromRgb(0xE8, 0xF5, 0xE9)); // Light green
            }
            else if (color == System.Windows.Media.Brushes.DarkOrange || color == System.Windows.Media.Brushes.OrangeRed)
            {
                BORDER_Status.Background = new SolidColorBrush(Color.FromRgb(0xFF, 0xF3, 0xE0)); // Light orange
            }

            // Only in-progress steps pass true, so the bar disappears once a final success,
            // warning or error is shown.
            PB_Progress.Visibility = showProgress ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Represents an adapter in the ListBox
        /// </summary>
        public class AdapterDisplayItem
        {
            /// <summary>
            /// The lookup result object of the adapter
            /// </summary>
            public LookupResult LookupResult { get; set; }

            /// <summary>
            /// The name of the adapter
            /// </summary>
            public string AdapterName { get; set; }

            /// <summary>
            /// The current IP address text
            /// </summary>
            public string CurrentIPText { get; set; }

            /// <summary>
            /// The current status text
            /// </summary>
            public string StatusText { get; set; }

            /// <summary>
            /// Whether the adapter is selectable
            /// </summary>
            public bool IsEnabled { get; set; }
        }
    }
}
