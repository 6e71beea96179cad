/*
 * Finds controllers reachable over CAN, Ethernet and RS-232/USB, and either returns the first one
 * found without user input or fills a list for the user to pick from. DiscoverFirstConnection is
 * the quick path and stops at the first hit. The Discover button runs a full scan of the checked
 * channels. Each channel scanner builds ConnectionData candidates and tests them on a background
 * Task, sending UI updates back through Dispatcher.Invoke. WaitForTask keeps the UI pumping while
 * the caller blocks. The shared flags _Abort and _IsBreakOnFirst steer every scan loop, and
 * results accumulate in LBOX_AvailableConnections, which the quick path reads from index 0.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using PCSuite.HelperClasses;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using SyvaZo.Shared;

namespace PCSuite.Wizards
{
    /// <summary>
    /// Interaction logic for ConnectivityWizard.xaml
    /// </summary>
    public partial class ConnectivityWizard : Window
    {
        /// <summary>
        /// Base name for RS-232 candidates; DiscoverRS232 appends the detected cable type to it.
        /// </summary>
        public const string AutoConnectionNamePrefix = "Auto";
        /// <summary>
        /// Shown in the status text when an interactive scan ends with an empty list.
        /// </summary>
        public const string NoConnections = "No connections were discovered...\nPlease verify 'Auto Connect' setup at Manage/Pref\nAuto Connect limitations can be found at Config/Conn";

        /// <summary>
        /// Set only when Select is clicked with a non-boot item (null if nothing is selected);
        /// Cancel resets it to null.
        /// </summary>
        public ConnectionData AutoConnectionData { get; private set; }
        /// <summary>
        /// Set true only on the break-on-first path, when a candidate answers in boot mode; such
        /// candidates are then not added to the list.
        /// </summary>
        public bool BootModeDetected { get; private set; }

        /// <summary>
        /// Checked by every background scan loop before each candidate. Cancel and window closing
        /// set it; only the Discover click clears it.
        /// </summary>
        private bool _Abort;
        /// <summary>
        /// True on the quick path, where each channel loop stops at its first success or boot-mode
        /// reply; false for the interactive scan.
        /// </summary>
        private bool _IsBreakOnFirst;

        /// <summary>
        /// Captured from the XAML backgrounds so the two buttons can swap between normal and
        /// highlight colours to point at the next action.
        /// </summary>
        private readonly Brush _BtnClr;
        private readonly Brush _RedBtnClr;

        private const string _WizardStr = "Connectivity Wizard";
        /// <summary>
        /// Written by the background subnet task and read after WaitForTask returns; null or empty
        /// means the IP was set successfully.
        /// </summary>
        private string _AutoSetIpResult;

        public ConnectivityWizard()
        {
            InitializeComponent();

            _BtnClr = BTN_SelectAndConnect.Background;
            _RedBtnClr = BTN_Discover.Background;

            PBAR_Detection.Visibility = Visibility.Hidden;
            CHECKB_AllCAN_Addresses.IsChecked = false;
            BTN_SelectAndConnect.IsEnabled = false;

            // Reload previous discovery setups
            CHECKB_CAN.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("ConnectWizard_IsDiscoverCAN", true);
            CHECKB_Ethernet.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("ConnectWizard_IsDiscoverEthernet", true);
            CHECKB_RS232.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("ConnectWizard_IsDiscoverRS232", true);
            // Stored as "bool;int;int;bool" by SaveDiscoverOptions, e.g. "True;64;256;True". The
            // empty default splits into one empty element.
            var cParams = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("ConnectWizard_IsDiscoverCANParams", "").Split(';');
            // Any missing or malformed part throws, and the catch leaves that control and the ones
            // after it at their current values; parts parsed before the failure stay applied.
            try
            {
                CHECKB_AllCAN_Addresses.IsChecked = bool.Parse(cParams[0]);
                SITB_Start.Value = int.Parse(cParams[1]);
                SITB_End.Value = int.Parse(cParams[2]);
                CHECKB_Use16.IsChecked = bool.Parse(cParams[3]);
            }
            catch
            {
            }

            // Defaults come from the Preferences settings, with the controller's factory values as
            // fallbacks.
            SITB_CAN_Default.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultCANAddress", 64);
            SITB_Mask_1.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultIP_1", 172);
            SITB_Mask_2.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultIP_2", 1);
            SITB_Mask_3.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultIP_3", 1);
            SITB_ET_Port.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultPort", 50000);

            SITB_CAN_Default.ToolTip = $"Default value can be set at Manage/Preferences; Controller default is {64}";
            SITB_Mask_1.ToolTip = $"Default value can be set at Manage/Preferences; Controller default is {172}";
            SITB_Mask_2.ToolTip = $"Default value can be set at Manage/Preferences; Controller default is {1}";
            SITB_Mask_3.ToolTip = $"Default value can be set at Manage/Preferences; Controller default is {1}";
            SITB_ET_Port.ToolTip = $"Default value can be set at Manage/Preferences; Controller default is {50000}";
        }

        /// <summary>
        /// Probes in this order: CAN, Ethernet at the default IP only, RS-232, then a full Ethernet
        /// subnet scan. It uses the AutoconnectChannel_* settings, not the wizard's checkboxes, and
        /// returns the Data of the first list item. A success from an unknown controller still ends
        /// that channel's loop but adds nothing. Returns null when nothing is found;
        /// BootModeDetected then tells whether a boot-mode device stopped a loop.
        /// </summary>
        public ConnectionData DiscoverFirstConnection()
        {
            var discoverCAN = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("AutoconnectChannel_CAN", true);
            var discoverEth = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("AutoconnectChannel_Ethernet", true);
            var discoverRs232 = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("AutoconnectChannel_RS232", true);

            _IsBreakOnFirst = true;
            BootModeDetected = false;

            // Cleared so that Items[0] can only come from this call.
            LBOX_AvailableConnections.Items.Clear();

            if (discoverCAN)
            {
                DiscoverCAN();

                if (LBOX_AvailableConnections.Items.Count > 0)
                {
                    // The as-cast yields null if the first item is not a ConnectionDataWrapper.
                    return (LBOX_AvailableConnections.Items[0] as ConnectionDataWrapper)?.Data;
                }
            }

            if (discoverEth)
            {
                // Errors from the default-IP pass are swallowed here; the full Ethernet pass below
                // reports its own failures.
                try
                {
                    DiscoverEthernet(true);
                }
                catch
                {
                    // Already notified; currently no need for special handling
                }

                if (LBOX_AvailableConnections.Items.Count > 0)
                {
                    return (LBOX_AvailableConnections.Items[0] as ConnectionDataWrapper)?.Data;
                }
            }

            if (discoverRs232)
            {
                DiscoverRS232();

                if (LBOX_AvailableConnections.Items.Count > 0)
                {
                    return (LBOX_AvailableConnections.Items[0] as ConnectionDataWrapper)?.Data;
                }
            }

            // The subnet-wide scan runs last because it pings the whole subnet and may ask to
            // change the adapter's IP.
            if (discoverEth)
            {
                // Prepare for full scan
                try
                {
                    DiscoverEthernet(false);
                }
                catch (Exception e)
                {
                    ModalDialogHandler.Instance.Force(_WizardStr, "Failed discovering Ethernet connection: " + e.Message + "\n" + "Please try again, or contact Cynevex for support");
                    return null;
                }

                if (LBOX_AvailableConnections.Items.Count > 0)
                {
                    return (LBOX_AvailableConnections.Items[0] as ConnectionDataWrapper)?.Data;
                }
            }

            return null;
        }

        /// <summary>
        /// Tests each FTDI COM port in turn on a background task, advancing the progress bar once
        /// per port, which matches the port count added to the bar maximum in the Discover click.
        /// </summary>
        private void DiscoverRS232()
        {
            TBLOCK_Status.Text = "Searching RS-232 and USB...";
            var task = new Task(() =>
            {
                foreach (var comPort in COMTools.GetFTDI_COMs(false))
                {
                    if (_Abort)
                    {
                        break;
                    }

                    Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => PBAR_Detection.Value++));

                    var rs232Data = new ConnectionData
                    {
                        Name = AutoConnectionNamePrefix,
                        CommChannelType = ChannelType.eRS232,
                        Rs232_PortName = comPort
                    };

                    var res = CommAPIWrapper.Instance.TestConnection(rs232Data, false);
                    if (res == ConnectResult.Success)
                    {
                        // Rs232_CableType is read after the test: -1 adds "(RS-232 or Micro USB)",
                        // 1 adds "(Micro USB)", and any other value adds "(RS-232)".
                        rs232Data.Name += rs232Data.Rs232_CableType == -1 ? " (RS-232 or Micro USB)" : rs232Data.Rs232_CableType == 1 ? " (Micro USB)" : " (RS-232)";
                        AddConnectionIfSupported(rs232Data);

                        if (_IsBreakOnFirst)
                        {
                            break;
                        }

                    }
                    else if (res == ConnectResult.BootMode)
                    {
                        if (_IsBreakOnFirst)
                        {
                            BootModeDetected = true;
                            break;
                        }

                        // Boot-mode devices go straight into the list flagged IsInBoot, bypassing
                        // the known-controller check; Select refuses such items.
                        Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            LBOX_AvailableConnections.Items.Add(new ConnectionDataWrapper(rs232Data, true));
                        }));
                    }
                    else
                    {
                        Thread.Sleep(200);  // Needed for some reason to overcome timeouts...
                    }
                }
            });

            WaitForTask(task);
        }

        /// <summary>
        /// Probes one CAN address, or a range, through the same background-task pattern as the
        /// other channels.
        /// </summary>
        private void DiscoverCAN()
        {
            if (!SITB_CAN_Default.IsValid)
            {
                ModalDialogHandler.Instance.Show(_WizardStr, "Invalid CAN bus channel");
                return;
            }

            TBLOCK_Status.Text = "Searching CAN...";

            // The control values are read here on the UI thread, because the worker task cannot
            // touch the controls.
            var isScanAll = CHECKB_AllCAN_Addresses.IsChecked == true;
            var startAddress = isScanAll ? SITB_Start.Value : SITB_CAN_Default.Value;
            var endAddress = isScanAll ? SITB_End.Value : SITB_CAN_Default.Value;
            // Example: scan-all with Start 64, End 256 and Use16 probes 64, 80, …, 256 (13
            // addresses). Without scan-all, start and end are both the default address, so a
            // single probe runs.
            var incVal = isScanAll ? CHECKB_Use16.IsChecked == true ? 16 : 1 : 1;

            var task = new Task(() =>
            {
                for (var addr = startAddress; addr <= endAddress; addr += incVal)
                {
                    if (_Abort)
                    {
                        break;
                    }

                    var canData = new ConnectionData
                    {
                        Name = "Auto (CAN)",
                        CommChannelType = ChannelType.eCAN,
                        CAN_SendAddress = addr,
                        CAN_ReceiveAddress = addr + 1
                    };

                    Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => PBAR_Detection.Value++));
                    var res = CommAPIWrapper.Instance.TestConnection(canData, false);

                    if (res == ConnectResult.Success)
                    {
                        AddConnectionIfSupported(canData);
                        if (_IsBreakOnFirst)
                        {
                            break;
                        }
                    }
                    else if (res == ConnectResult.BootMode)
                    {
                        if (_IsBreakOnFirst)
                        {
                            BootModeDetected = true;
                            break;
                        }

                        Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            LBOX_AvailableConnections.Items.Add(new ConnectionDataWrapper(canData, true));
                        }));
                    }
                }
            });
            WaitForTask(task);
        }

        /// <summary>
        /// Builds the three-octet subnet from the mask fields (172, 1, 1 gives "172.1.1") and
        /// checks whether any local adapter is on it. If none is, the quick pass and hosts with no
        /// adapters return silently, and hosts with several adapters are told to set it by hand. A
        /// single adapter can be switched after the user confirms.
        /// </summary>
        private void DiscoverEthernet(bool isOnlyDefault)
        {
            // Verify setup
            if (!SITB_Mask_1.IsValid || !SITB_Mask_2.IsValid || !SITB_Mask_3.IsValid || !SITB_ET_Port.IsValid)
            {
                ModalDialogHandler.Instance.Show(_WizardStr, "Invalid Ethernet setup");
                return;
            }

            // The check uses the on-screen octets, while the default-IP probe in RunEthernetTask
            // reads the settings; the constructor loads both from the same keys.
            var requiredSubnet = $"{SITB_Mask_1.Value}.{SITB_Mask_2.Value}.{SITB_Mask_3.Value}";

            // Verify and set host to required subnet only on scan
            var ipRes = ARPTools.GetInterNetworkEthernetInterfaces();
            if (!string.IsNullOrEmpty(ipRes.Error))
            {
                ModalDialogHandler.Instance.Force(_WizardStr, "Failed querying Ethernet adapters: " + ipRes.Error + "\n" + "Please make sure the network is properly set.");
                return;
            }

            if (!ipRes.IsSubnetSetOnAny(requiredSubnet))
            {
                // Check if subnet is set on any adapter
                if (isOnlyDefault || ipRes.Results.Count == 0)
                {
                    return;
                }

                if (ipRes.Results.Count > 1)
                {
                    ModalDialogHandler.Instance.Force(_WizardStr, $"Multiple Ethernet adapters detected ({ipRes.Results.Count}).\nPlease set the required subnet ({requiredSubnet}) manually");
                    return;
                }

                // Culprit ethernet is convenient to fix
                if (!ModalDialogHandler.Instance.Show(_WizardStr, ipRes.GetSubnetMismatchString(requiredSubnet), EDialogTheme.Question, "Yes", "Cancel"))
                {
                    return;
                }

                // The Task is non-generic, so its result is passed back through the field and read
                // after the wait.
                var subnetTask = new Task(() => _AutoSetIpResult = EthernetServices.SetStaticIP_IfNeed(requiredSubnet));
                // The status is set before waiting so it stays visible while the nested frame
                // pumps.
                TBLOCK_Status.Text = "Setting subnet " + requiredSubnet + " on adapter " + ipRes.Results[0].Ipv4Interface.Name + "...";
                WaitForTask(subnetTask);

                if (!string.IsNullOrEmpty(_AutoSetIpResult))
                {
                    ModalDialogHandler.Instance.Force(_WizardStr, "Failed setting required IP: " + _AutoSetIpResult);
                    return;
                }
            }

            TBLOCK_Status.Text = "Searching Ethernet...";

            RunEthernetTask(requiredSubnet, isOnlyDefault);
        }

        /// <summary>
        /// Collects candidate IPs, skips this host's own addresses, and tests each one on the
        /// chosen port. This routine does not advance the progress bar.
        /// </summary>
        private void RunEthernetTask(string subnet, bool isOnlyDefault)
        {
            // Host addresses are resolved on the calling thread before the task starts.
            var localIPList = Dns.GetHostAddresses(Environment.MachineName);
            var task = new Task(() =>
            {
                var availIpList = new List<IPAddress>();
                if (isOnlyDefault)
                {
                    var i1 = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultIP_1", 172);
                    var i2 = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultIP_2", 1);
                    var i3 = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultIP_3", 1);
                    var i4 = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultIP_4", 101);
                    var dip = IPAddress.Parse($"{i1}.{i2}.{i3}.{i4}");
                    if (ARPTools.PingAddress(dip))
                    {
                        availIpList.Add(dip);
                    }
                }
                else
                {
                    availIpList = ARPTools.GetSubnetActiveIPs(subnet);
                }

                // Ethernet default controller port
                var port = 0;

                // The port control belongs to the UI thread, so it is read through a synchronous
                // Invoke. The quick pass uses the saved default port instead.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => port = isOnlyDefault
                    ? SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultPort", 50000)
                    : SITB_ET_Port.Value));

                var skipIp = false;
                foreach (var ip in availIpList)
                {
                    if (_Abort)
                    {
                        break;
                    }

                    // verify not on loopback
                    foreach (var local in localIPList)
                    {
                        if (local.ToString().Equals(ip.ToString()))
                        {
                            skipIp = true;
                            break;
                        }
                    }

                    // The flag is reset before moving on so the next IP is not skipped as well.
                    if (skipIp)
                    {
                        skipIp = false;
                        continue;
                    }

                    var ipSplit = ip.ToString().Split('.');
                    var ethernetData = new ConnectionData
                    {
                        Name = "Auto (Ethernet)",
                        CommChannelType = ChannelType.eEthernet,
                        ET_IP_1 = int.Parse(ipSplit[0]),
                        ET_IP_2 = int.Parse(ipSplit[1]),
                        ET_IP_3 = int.Parse(ipSplit[2]),
                        ET_IP_4 = int.Parse(ipSplit[3]),
                        ET_Port = port
                    };

                    var res = CommAPIWrapper.Instance.TestConnection(ethernetData, false);
                    if (res == ConnectResult.Success)
                    {
                        AddConnectionIfSupported(ethernetData);
                        if (_IsBreakOnFirst)
                        {
                            break;
                        }
                    }
                    else if (res == ConnectResult.BootMode)
                    {
                        if (_IsBreakOnFirst)
                        {
                            BootModeDetected = true;
                            break;
                        }

                        Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            LBOX_AvailableConnections.Items.Add(new ConnectionDataWrapper(ethernetData, true));
                        }));
                    }
                }
            });
            WaitForTask(task);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Concurrency", "WaitAndPulseShouldBeInsideLockRule")]
        private void WaitForTask(Task task)
        {
            var nestedFrame = new DispatcherFrame();
            task.ContinueWith(_ => nestedFrame.Continue = false);
            task.Start();
            Dispatcher.PushFrame(nestedFrame);
            task.Wait();
        }

        /// <summary>
        /// Runs synchronously on the UI thread. A controller whose type maps to the name "Unknown"
        /// is not listed; only the warning label is set.
        /// </summary>
        private void AddConnectionIfSupported(ConnectionData connectionData)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (ProductsContainer.Instance.GetNameByID(connectionData.ControllerType) == "Unknown")
                {
                    LBL_Unknown.Content = "Unknown controller(s) discovered...";
                    return;
                }

                LBOX_AvailableConnections.Items.Add(new ConnectionDataWrapper(connectionData, false));
            }));
        }

        /// <summary>
        /// Resets the flags, disables the options, sets the progress maximum, then scans the
        /// checked channels in the order CAN, Ethernet, RS-232 with break-on-first off, so every
        /// hit is listed.
        /// </summary>
        private void BTN_Discover_OnClick(object sender, RoutedEventArgs e)
        {
            _Abort = false;
            // This is cleared for an interactive scan, as on the quick path.
            // Boot-mode hits are shown in the list here rather than flagged.
            BootModeDetected = false;
            _IsBreakOnFirst = false;

            // The options are locked because the nested frames keep the UI live during the scan,
            // and changing them mid-scan would alter the values later scanners read.
            SP_Control.IsEnabled = false;
            BTN_SelectAndConnect.IsEnabled = false;

            BTN_Discover.Background = _BtnClr;
            BTN_SelectAndConnect.Background = _BtnClr;
            PBAR_Detection.Value = 0;
            PBAR_Detection.Visibility = Visibility.Visible;

            LBOX_AvailableConnections.Items.Clear();

            var numOfTests = 0;
            if (CHECKB_CAN.IsChecked == true)
            {
                numOfTests += GetNumOfCAN_Tests();
            }

            if (CHECKB_Ethernet.IsChecked == true)
            {
                numOfTests += GetNumOfEthernetTests();
            }

            if (CHECKB_RS232.IsChecked == true)
            {
                numOfTests += COMTools.GetFTDI_COMs(false).Count;
            }

            // Must be set before any scanner runs, since they only increment the value.
            PBAR_Detection.Maximum = numOfTests;

            if (CHECKB_CAN.IsChecked == true)
            {
                DiscoverCAN();
            }

            if (CHECKB_Ethernet.IsChecked == true)
            {
                try
                {
                    DiscoverEthernet(false);
                }
                catch (Exception ex)
                {
                    ModalDialogHandler.Instance.Force(_WizardStr, "Failed discovering Ethernet connection: " + ex.Message + "\n" + "Please try again, or contact Cynevex for support");
                }
            }

            if (CHECKB_RS232.IsChecked == true)
            {
                DiscoverRS232();
            }

            PBAR_Detection.Visibility = Visibility.Hidden;
            SP_Control.IsEnabled = true;

            // Highlights the button for the next step: Discover when nothing was found, Select
            // when something was.
            if (LBOX_AvailableConnections.Items.Count == 0)
            {
                TBLOCK_Status.Text = NoConnections;
                BTN_SelectAndConnect.IsEnabled = false;
                BTN_Discover.Background = _RedBtnClr;
                BTN_SelectAndConnect.Background = _BtnClr;
            }
            else
            {
                // Example: 1 item gives "Discovered 1 connection", and 3 items give "Discovered 3
                // connections".
                TBLOCK_Status.Text = $"Discovered {LBOX_AvailableConnections.Items.Count} connection{(LBOX_AvailableConnections.Items.Count > 1 ? "s" : "")}";
                BTN_SelectAndConnect.IsEnabled = true;
                BTN_Discover.Background = _BtnClr;
                BTN_SelectAndConnect.Background = _RedBtnClr;
                // Preselects the first entry so Select works without a click in the list.
                LBOX_AvailableConnections.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns 1 for a single default-address probe, otherwise the range width divided by the
        /// step. Example: Start 64, End 96, step 1 gives 32. If End is not above Start, the
        /// controls are reset to 64..256 with step 16, giving 192/16 = 12. DiscoverCAN then scans
        /// with those reset values.
        /// </summary>
        private int GetNumOfCAN_Tests()
        {
            if (CHECKB_AllCAN_Addresses.IsChecked != true)
            {
                return 1;
            }

            var numOfTests = SITB_End.Value - SITB_Start.Value;
            if (numOfTests <= 0)
            {
                SITB_Start.Value = 64;
                SITB_End.Value = 256;
                CHECKB_Use16.IsChecked = true;
                numOfTests = SITB_End.Value - SITB_Start.Value;
            }

            if (CHECKB_Use16.IsChecked != true)
            {
                return numOfTests;
            }

            return numOfTests / 16;
        }

        /// <summary>
        /// Ethernet counts as one progress step whatever the number of IPs probed.
        /// </summary>
        private int GetNumOfEthernetTests()
        {
            return 1;
        }

        /// <summary>
        /// Writes the same keys and "bool;int;int;bool" format that the constructor reads back. A
        /// null check state writes an empty field, which the constructor's parse rejects, so the
        /// catch there keeps the defaults.
        /// </summary>
        private void SaveDiscoverOptions()
        {
            SettingsHandler.Instance.SetSettingsData("ConnectWizard_IsDiscoverCAN", (CHECKB_CAN.IsChecked == true).ToString());
            SettingsHandler.Instance.SetSettingsData("ConnectWizard_IsDiscoverCANParams", $"{CHECKB_AllCAN_Addresses.IsChecked};{SITB_Start.Value};{SITB_End.Value};{CHECKB_Use16.IsChecked}");
            SettingsHandler.Instance.SetSettingsData("ConnectWizard_IsDiscoverEthernet", (CHECKB_Ethernet.IsChecked == true).ToString());
            SettingsHandler.Instance.SetSettingsData("ConnectWizard_IsDiscoverRS232", (CHECKB_RS232.IsChecked == true).ToString());
        }

        /// <summary>
        /// Setting the abort flag makes a running scan loop stop at its next candidate. Close also
        /// runs OnClosing, which saves the options.
        /// </summary>
        private void BTN_Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            AutoConnectionData = null;
            _Abort = true;
            Close();
        }

        /// <summary>
        /// A boot-mode item leaves the window open with no result. An empty selection closes it
        /// with AutoConnectionData set to null.
        /// </summary>
        private void BTN_SelectAndConnect_OnClick(object sender, RoutedEventArgs e)
        {
            SaveDiscoverOptions();

            var wrapper = LBOX_AvailableConnections.SelectedItem as ConnectionDataWrapper;

            if (wrapper?.IsInBoot == true)
            {
                return;
            }

            AutoConnectionData = wrapper?.Data;

            Close();
        }

        /// <summary>
        /// Covers every way of closing, including the title bar, so options are saved and any scan
        /// loop still running stops.
        /// </summary>
        private void ConnectivityWizard_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SaveDiscoverOptions();
            _Abort = true;
        }
    }
}
