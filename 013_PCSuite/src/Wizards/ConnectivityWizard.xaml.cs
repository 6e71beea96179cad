/*
 * Searches for controller devices over CAN bus, Ethernet and FTDI serial ports, and hands back the
 * chosen ConnectionData. A search starts either from the Discover button or without user input
 * through DiscoverFirstConnection. Each channel search builds candidate ConnectionData objects and
 * tests each one with CommAPIWrapper.Instance.TestConnection inside a background task, posting
 * progress and found entries to the UI thread through Dispatcher.Invoke. WaitForTask runs each
 * task while pumping a nested dispatcher frame, so channels are searched one after another but the
 * window stays responsive. The tasks and the UI thread share the _Abort and _IsBreakOnFirst flags,
 * which stop the loops early. Search options are loaded from SettingsHandler in the constructor
 * and saved again when a connection is selected or the window closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using GeneralServices;
using QualaTix;
using PCSuite.HelperClasses;
using PCSuiteCommons;
using PCSuiteControls;

namespace PCSuite.Wizards
{
    /// <summary>
    /// Interaction logic for ConnectivityWizard.xaml
    /// </summary>
    public partial class ConnectivityWizard : StyledWindow
     {
        /// <summary>
        /// Title passed to every modal dialog this window raises.
        /// </summary>
        private const string _WizardStr = "Connectivity Wizard";
        /// <summary>
        /// Prefix for the Name of every ConnectionData built here; each channel appends its own
        /// suffix, such as " (CAN)" or " (Micro USB)".
        /// </summary>
        public const string AutoConnectionNamePrefix = "Auto";
        /// <summary>
        /// Set by Cancel and by Closing, and checked by every search loop at the start of each
        /// iteration, so a running search stops after its current test instead of immediately.
        /// </summary>
        private bool _Abort;
        /// <summary>
        /// True only in DiscoverFirstConnection, where each channel task returns after its first
        /// successful or boot-mode result; the Discover button sets it false so that every
        /// candidate is tested.
        /// </summary>
        private bool _IsBreakOnFirst;

        /// <summary>
        /// The connection picked with Select and Connect; Cancel sets it to null, so a caller
        /// reading it after the window closes gets null unless a non-boot entry was chosen.
        /// </summary>
        public ConnectionData AutoConnectionData { get; private set; }

        /// <summary>
        /// DiscoverFirstConnection clears this, and a channel task sets it when the first device
        /// found is in boot mode. In that case the device is not added to the list, so the caller
        /// can tell a boot-mode unit from no unit at all.
        /// </summary>
        public bool BootModeDetected { get; private set; }

        /// <summary>
        /// Localized text shown in the status line when a manual search finds nothing; it is public
        /// static so callers can show the same message.
        /// </summary>
        public static string NoConnections
        {
            get { return Local.NoConnections_Discovered; }
        }

        /// <summary>
        /// Initial background of Select and Connect, used as the neutral colour for both buttons.
        /// </summary>
        private readonly Brush _BtnClr;
        /// <summary>
        /// Initial background of Discover, moved between the two buttons to highlight the one the
        /// user should press next.
        /// </summary>
        private readonly Brush _RedBtnClr;

        /// <summary>
        /// Initializes the wizard. The default is to look for a unit both on the CAN and Ethernet
        /// using the default values. Only the first valid connection will be used
        /// </summary>
        public ConnectivityWizard()
        {
            // InitializeComponent must run first, because the two brushes below are read from the
            // buttons it creates.
            InitializeComponent();

            _BtnClr = BTN_SelectAndConnect.Background;
            _RedBtnClr = BTN_Discover.Background;

            PBAR_Detection.Visibility = Visibility.Hidden;
            
            CHECKB_AllCAN_Addresses.IsChecked = false;
            BTN_SelectAndConnect.IsEnabled = false;

            // Each channel checkbox falls back to checked when its setting is missing, so a first
            // run searches every channel.
            CHECKB_CAN.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("ConnectWizard_IsDiscoverCAN", true);
            CHECKB_Ethernet.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("ConnectWizard_IsDiscoverEthernet", true);
            CHECKB_DefaultIP.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("ConnectWizard_IsEthernetDefaultIP", true);
            CHECKB_RS232.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("ConnectWizard_IsDiscoverRS232", true);

            // The stored CAN range has the form "range;start;end;step16", as written by
            // SaveDiscoverOptions. For example, "True;64;256;True" turns on range scanning from 64
            // to 256 in steps of 16.
            var canDiscoverParams = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("ConnectWizard_IsDiscoverCANParams", "").Split(';');
            // Parsing stops at the first missing or malformed field. Fields already parsed keep
            // their values, and the rest keep the values they had before.
            try
            {
                CHECKB_AllCAN_Addresses.IsChecked = bool.Parse(canDiscoverParams[0]);
                SITB_Start.Value = int.Parse(canDiscoverParams[1]);
                SITB_End.Value = int.Parse(canDiscoverParams[2]);
                CHECKB_Use16.IsChecked = bool.Parse(canDiscoverParams[3]);
            }
            catch { }
            

            // Default address and subnet octets come from settings, with fallbacks of 64 and
            // 172.1.1 on port 50000; the tooltips below show the same fallbacks.
            SITB_CAN_Default.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultCANAddress", 64);
            SITB_Mask_1.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultIP_1", 172);
            SITB_Mask_2.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultIP_2", 1);
            SITB_Mask_3.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultIP_3", 1);
            SITB_ET_Port.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultPort", 50000);

            string defaultStr = Local.DefaultValue_SetAtManagePreferences;
            SITB_CAN_Default.ToolTip = $"{defaultStr}{64}";
            SITB_Mask_1.ToolTip = $"{defaultStr}{172}";
            SITB_Mask_2.ToolTip = $"{defaultStr}{1}";
            SITB_Mask_3.ToolTip = $"{defaultStr}{1}";
            SITB_ET_Port.ToolTip = $"{defaultStr}{50000}";
        }

        /// <summary>
        /// Tries to detect a connection based on the hardwired setting
        /// </summary>
        /// <returns></returns>
        public ConnectionData DiscoverFirstConnection()
        {
            // Unlike the Discover button, this path takes its channels from the AutoconnectChannel
            // settings, not from the checkboxes.
            bool isCAN = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("AutoconnectChannel_CAN", true);
            bool isEther = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("AutoconnectChannel_Ethernet", true);
            bool isRS232 = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("AutoconnectChannel_RS232", true);

            // Items are only added while this runs, so a count above zero after any step means
            // that step found something, and item 0 is the first device found.
            _IsBreakOnFirst = true;
            BootModeDetected = false;
            LBOX_AvailableConnections.Items.Clear();

            if (isCAN)
            {
                // Channels are tried from the cheapest search to the widest: CAN at the default or
                // configured address, Ethernet at the default address only, then serial ports, and
                // finally a full Ethernet subnet scan.
                DiscoverCAN();
                if (LBOX_AvailableConnections.Items.Count > 0)
                    return (LBOX_AvailableConnections.Items[0] as ConnectionDataWrapper)?.Data;
            }

            if (isEther)
            {
                // Any exception from the default-address Ethernet search is swallowed here so that
                // the serial and subnet searches still run; WaitForTask's task.Wait rethrows task
                // failures to this point.
                try
                {
                    DiscoverEthernet(true);
                }
                catch
                {
                    // continue
                }
                if (LBOX_AvailableConnections.Items.Count > 0)
                    return (LBOX_AvailableConnections.Items[0] as ConnectionDataWrapper)?.Data;
            }

            if (isRS232)
            {
                DiscoverRS232();
                if (LBOX_AvailableConnections.Items.Count > 0)
                    return (LBOX_AvailableConnections.Items[0] as ConnectionDataWrapper)?.Data;
            }

            if (isEther)
            {
                try
                {
                    // A failure in the full subnet scan is reported to the user and ends the
                    // search with null.
                    DiscoverEthernet(false);
                }
                catch (Exception ex)
                {
                    ModalDialogHandler.Instance.Force(_WizardStr, Local.Format(Local.FailedDiscoveringEthernetConnection, ex.Message, VersionProvider.CompanyStr), EDialogTheme.TthemeA);
                    return null;
                }
                if (LBOX_AvailableConnections.Items.Count > 0)
                    return (LBOX_AvailableConnections.Items[0] as ConnectionDataWrapper)?.Data;
            }

            // Reached when no channel produced a listed device; BootModeDetected tells the caller
            // whether a unit answered in boot mode instead.
            return null;
        }

        private void DiscoverRS232()
        {
            TBLOCK_Status.Text = Local.Searching_RS232_USB;
            // The task is created but not started; WaitForTask starts it and blocks until it ends.
            Task task = new Task(() =>
            {
                // The port list is fetched again here, separately from the count the Discover
                // button uses for the progress bar maximum.
                var comPorts = COMTools.GetFTDI_COMs(false);
                foreach (var portName in comPorts)
                {
                    if (_Abort) return;
                    // WPF controls may only be touched on the UI thread, so progress is posted
                    // there; this works while the UI thread waits because WaitForTask keeps
                    // pumping its dispatcher.
                    Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        PBAR_Detection.Value++;
                    }));

                    ConnectionData rs232Data = new ConnectionData
                    {
                        Name = AutoConnectionNamePrefix,
                        CommChannelType = ChannelType.RS_232,
                        Rs232_PortName = portName
                    };
                    var connectRes = CommAPIWrapper.Instance.TestConnection(rs232Data, false);
                    if (connectRes == ConnectResult.Success)
                    {
                        // The cable type read after the test picks the suffix: -1 gives " (RS-232
                        // or Micro USB)", 1 gives " (Micro USB)", and any other value gives "
                        // (RS-232)".
                        rs232Data.Name += rs232Data.Rs232_CableType == -1 ? " (RS-232 or Micro USB)" :
                            rs232Data.Rs232_CableType == 1 ? " (Micro USB)" : 
                            " (RS-232)";

                        AddConnectionIfSupported(rs232Data);
                        if (_IsBreakOnFirst) return;
                    }
                    else if (connectRes == ConnectResult.FailControllerInBootMode)
                    {
                        if (_IsBreakOnFirst)
                        {
                            BootModeDetected = true;
                            return;
                        }
                        
                        // connection is in boot, so we will show it here also
                        Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            // The true flag marks the entry as in boot mode, so Select and Connect
                            // refuses it.
                            LBOX_AvailableConnections.Items.Add(new ConnectionDataWrapper(rs232Data, true));
                        }));
                    }
                    else
                    {
                        // Waits 200 ms after a port that gave neither success nor boot mode,
                        // before testing the next port.
                        Thread.Sleep(200);
                    }
                }
            });

            WaitForTask(task);
        }

        private void DiscoverCAN()
        {
            // An invalid address field stops the CAN search with a message; the caller then goes
            // on to the next channel.
            if (!SITB_CAN_Default.IsValid)
            {
                ModalDialogHandler.Instance.Show(_WizardStr, Local.Invalid_CAN_Bus_Channel, EDialogTheme.TthemeA);
                return;
            }

            TBLOCK_Status.Text = "Searching CAN...";

            // Every control value is read here on the UI thread, before the task starts, because
            // the background task cannot read controls directly.
            bool isAllAddresses = CHECKB_AllCAN_Addresses.IsChecked.GetValueOrDefault();
            int startAddress = isAllAddresses ? SITB_Start.Value : SITB_CAN_Default.Value;
            int endAddress = isAllAddresses ? SITB_End.Value : SITB_CAN_Default.Value;
            // The step is 16 only when range scanning and Step by 16 are both checked, and 1
            // otherwise. Without range scanning, start and end are both the default address, so
            // the loop runs exactly once.
            int incVal = isAllAddresses ? CHECKB_Use16.IsChecked.GetValueOrDefault() ? 16 : 1 : 1;

            Task task = new Task(() =>
            {
                // The range is inclusive. For example, 64 to 96 in steps of 16 tests addresses 64,
                // 80 and 96.
                for (int address = startAddress; address <= endAddress; address += incVal)
                {
                    if (_Abort) return;
                    ConnectionData canData = new ConnectionData
                    {
                        Name = $"{AutoConnectionNamePrefix} (CAN)",
                        CommChannelType = ChannelType.CAN,
                        CAN_SendAddress = address,
                        CAN_ReceiveAddress = address + 1
                    };
                    Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        PBAR_Detection.Value++;
                    }));
                    var connectRes = CommAPIWrapper.Instance.TestConnection(canData, false);
                    if (connectRes == ConnectResult.Success)
                    {
                        AddConnectionIfSupported(canData);
                        if (_IsBreakOnFirst) return;
                    }
                    else if (connectRes == ConnectResult.FailControllerInBootMode)
                    {
                        if (_IsBreakOnFirst)
                        {
                            BootModeDetected = true;
                            return;
                        }
                        
                        // connection is in boot, so we will show it here also
                        Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            LBOX_AvailableConnections.Items.Add(new ConnectionDataWrapper(canData, true));
                        }));
                    }
                }
            });

            WaitForTask(task);
        }

        private void DiscoverEthernet(bool isOnlyDefault)
        {
            // All three subnet octets and the port must be valid before anything is queried;
            // otherwise the user is told and this channel is skipped.
            if (!SITB_Mask_1.IsValid ||
                !SITB_Mask_2.IsValid ||
                !SITB_Mask_3.IsValid ||
                !SITB_ET_Port.IsValid)
            {
                ModalDialogHandler.Instance.Show(_WizardStr, Local.Invalid_Ethernet_Setup, EDialogTheme.TthemeA);
                return;
            }

            // Only the first three octets form the subnet, for example "172.1.1".
            string subnet = $"{SITB_Mask_1.Value}.{SITB_Mask_2.Value}.{SITB_Mask_3.Value}";

            // An adapter query error is forced onto the user and ends this channel search without
            // throwing.
            var queryResults = EthernetServices.GetActiveEthernetAdapters(true);
            if (!string.IsNullOrEmpty(queryResults.Error))
            {
                ModalDialogHandler.Instance.Force(_WizardStr, Local.Format(Local.FailedQueryingEthernetAdapters, queryResults.Error), EDialogTheme.TthemeA);
                return;
            }

            // if we are searching for only default address, we check if we need to switch the adapter on the computer
            if (isOnlyDefault)
            {
                string c1IPAddress = $"{subnet}.101";  // we are basing this on assumption that only device in default will have IPs __.__.__.101

                // if the adapter settings are not changed this function will return true and we will continue with the autoconnect
                // otherwise it will return false. In that case, we will break this function so the user can close the wizard
                if (!EthernetServices.ShowAdapterSelectionWindow(subnet, c1IPAddress, this))
                    return;
            }
            else
            {
                // just check for valid subnet setup on adapters
                if (!queryResults.IsSubnetSetOnAny(subnet))
                    return;
            }

            TBLOCK_Status.Text = Local.Searching_Ethernet;
            RunEthernetTask(subnet, isOnlyDefault);
        }

        private void RunEthernetTask(string subnet, bool isOnlyDefault)
        {
            // Addresses of this computer, gathered on the calling thread, so the scan can skip the
            // local adapter's own address.
            var localIPList = Dns.GetHostAddresses(Environment.MachineName);

            Task task = new Task(() =>
            {
                List<IPAddress> addList = new List<IPAddress>();

                if (isOnlyDefault) // only looking for the default address
                {
                    // In default mode the target address and port come from settings, not from the
                    // text boxes; the fourth octet falls back to 101.
                    int ip1 = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultIP_1", 172);
                    int ip2 = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultIP_2", 1);
                    int ip3 = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultIP_3", 1);
                    int ip4 = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultIP_4", 101);
                    IPAddress factoryDefaultAddress = IPAddress.Parse($"{ip1}.{ip2}.{ip3}.{ip4}");

                    // if found valid address we pass it to validate the connection
                    if (ARPTools.PingAddress(factoryDefaultAddress))
                        addList.Add(factoryDefaultAddress);
                }
                else
                    addList = ARPTools.GetSubnetActiveIPs(subnet);

                int port = 0;
                // The port text box must be read on the UI thread, so its value is copied into a
                // local through a blocking Invoke.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    port = isOnlyDefault ? 
                        SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AutoConnect_DefaultPort", 50000) : 
                        SITB_ET_Port.Value;
                }));

                bool isSelfIP = false;
                foreach (var ipAddress in addList)
                {
                    if (_Abort) return;

                    // Addresses are compared as strings; a match marks the address as this
                    // computer's, and it is skipped.
                    foreach (IPAddress ip in localIPList)
                    {
                        if (ip.ToString().Equals(ipAddress.ToString()))
                        {
                            isSelfIP = true; // skip this IP -> selected network adapter
                            break;
                        }
                    }
                    if (isSelfIP)
                    {
                        // The flag is cleared before moving on, so the next address starts
                        // unmarked.
                        isSelfIP = false;
                        continue;
                    }

                    var IPs = ipAddress.ToString().Split('.');
                    var ethernetData = new ConnectionData
                    {
                        Name = $"{AutoConnectionNamePrefix} (Ethernet)",
                        CommChannelType = ChannelType.Ethernet,
                        ET_IP_1 = int.Parse(IPs[0]),
                        ET_IP_2 = int.Parse(IPs[1]),
                        ET_IP_3 = int.Parse(IPs[2]),
                        ET_IP_4 = int.Parse(IPs[3]),
                        ET_Port = port,
                    };
                    var connectRes = CommAPIWrapper.Instance.TestConnection(ethernetData, false);
                    if (connectRes == ConnectResult.Success)
                    {
                       AddConnectionIfSupported(ethernetData);
                        // In a manual search, scanning goes on to the next address after a
                        // success; on the first-connection path it ends here.
                        if (!_IsBreakOnFirst) continue;

                        return;
                    } 
                    if (connectRes == ConnectResult.FailControllerInBootMode)
                    {
                        if (_IsBreakOnFirst)
                        {
                            BootModeDetected = true;
                            return;
                        }
                        // connection is in boot, so we will show it here also
                        Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            LBOX_AvailableConnections.Items.Add(new ConnectionDataWrapper(ethernetData, true));
                        }));
                    }
                }
            });

            WaitForTask(task);
        }

        private void WaitForTask(Task task)
        {
            // Blocking the UI thread with a plain task.Wait would stall the task's
            // Dispatcher.Invoke calls, so a nested frame keeps the dispatcher pumping until the
            // task ends.
            DispatcherFrame nestedFrame = new DispatcherFrame();
            // The continuation is attached before Start, so the frame is ended whether the task
            // finishes, returns early or throws.
            task.ContinueWith(_ => nestedFrame.Continue = false);
            task.Start();
            Dispatcher.PushFrame(nestedFrame);
            // By now the task has finished; Wait rethrows any exception from it, wrapped in an
            // AggregateException, to the caller.
            task.Wait();
        }

        // check if the device is supported by this version of PCSuite and add it to the list
        private void AddConnectionIfSupported(ConnectionData connectionData)
        {
            // Runs on the UI thread because it is called from the search tasks and changes
            // controls.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // The controller type carried by the tested ConnectionData is looked up; if the
                // product catalogue calls it "Unknown", the label is set and the device is left
                // out of the list.
                if (ProductsContainer.Instance.GetNameByID(connectionData.ControllerType) == "Unknown")
                {
                    LBL_Unknown.Content = Local.UnknownControllers_Discovered;
                    return;
                }
                
                LBOX_AvailableConnections.Items.Add(new ConnectionDataWrapper(connectionData, false));
            }));
        }

        private void BTN_Discover_OnClick(object sender, RoutedEventArgs e)
        {
            _Abort = false;
            BootModeDetected = false;
            _IsBreakOnFirst = false;
            // Only the options panel is disabled. Cancel stays clickable during the search,
            // because the nested frame in WaitForTask keeps input flowing, and it can set _Abort.
            SP_Control.IsEnabled = false;
            BTN_SelectAndConnect.IsEnabled = false;
            BTN_Discover.Background = _BtnClr;
            BTN_SelectAndConnect.Background = _BtnClr;
            PBAR_Detection.Value = 0;
            PBAR_Detection.Visibility = Visibility.Visible;
            LBOX_AvailableConnections.Items.Clear();

            // The progress maximum is the sum of the estimated tests for each checked channel,
            // using the same checkboxes that choose which searches run below.
            int maxTests = 0;
            if (CHECKB_CAN.IsChecked.GetValueOrDefault())
                maxTests += GetNumOfCAN_Tests();
            if (CHECKB_Ethernet.IsChecked.GetValueOrDefault())
                maxTests += GetNumOfEthernetTests();
            if (CHECKB_RS232.IsChecked.GetValueOrDefault())
                maxTests += COMTools.GetFTDI_COMs(false).Count;
            PBAR_Detection.Maximum = maxTests;

            // Channels run one after another in the order CAN, Ethernet, serial; each call returns
            // only when its task has ended.
            if (CHECKB_CAN.IsChecked.GetValueOrDefault())
                DiscoverCAN();

            if (CHECKB_Ethernet.IsChecked.GetValueOrDefault())
            {
                try
                {
                    DiscoverEthernet(CHECKB_DefaultIP.IsChecked.GetValueOrDefault());
                }
                catch (Exception ex)
                {
                    ModalDialogHandler.Instance.Force(_WizardStr, Local.Format(Local.FailedDiscoveringEthernetConnection, ex.Message, VersionProvider.CompanyStr), EDialogTheme.TthemeA);
                }
            }

            if (CHECKB_RS232.IsChecked.GetValueOrDefault())
                DiscoverRS232();

            PBAR_Detection.Visibility = Visibility.Hidden;
            SP_Control.IsEnabled = true;

            if (LBOX_AvailableConnections.Items.Count == 0)
            {
                TBLOCK_Status.Text = NoConnections;
                BTN_SelectAndConnect.IsEnabled = false;

                // The Discover highlight stays on when nothing is found and moves to Select and
                // Connect otherwise.
                BTN_Discover.Background = _RedBtnClr;
                BTN_SelectAndConnect.Background = _BtnClr;
            }
            else
            {
                // For example, one result reads "Discovered 1 connection" and three read
                // "Discovered 3 connections".
                TBLOCK_Status.Text = $"Discovered {LBOX_AvailableConnections.Items.Count} connection{(LBOX_AvailableConnections.Items.Count > 1 ? "s" : "")}";
                BTN_SelectAndConnect.IsEnabled = true;

                BTN_Discover.Background = _BtnClr;
                BTN_SelectAndConnect.Background = _RedBtnClr;

                // The first entry is preselected, so Select and Connect can be pressed straight
                // away.
                LBOX_AvailableConnections.SelectedIndex = 0;
            }
        }

        private int GetNumOfCAN_Tests()
        {
            // Without range scanning, only the default address is tested.
            if (! CHECKB_AllCAN_Addresses.IsChecked.GetValueOrDefault())
                return 1;

            // all addresses
            int result = SITB_End.Value - SITB_Start.Value;
            // When the end is not above the start, the fields are reset to 64 to 256 with Step by
            // 16 checked; the count is already computed from the earlier values.
            if (result <= 0)
            {
                // if start address is higher than end address
                SITB_Start.Value = 64;
                SITB_End.Value = 256;
                CHECKB_Use16.IsChecked = true;
            }

            return !CHECKB_Use16.IsChecked.GetValueOrDefault() ? result : result / 16;
        }

        private int GetNumOfEthernetTests()
        {
            // always will be one -> the default address
            return 1;
        }

        /// <summary>
        /// Writes the keys the constructor reads. The CAN range is saved in the same semicolon
        /// form, and the nullable checkbox values print as True or False.
        /// </summary>
        private void SaveDiscoverOptions()
        {
            SettingsHandler.Instance.SetSettingsData("ConnectWizard_IsDiscoverCAN", CHECKB_CAN.IsChecked.GetValueOrDefault().ToString());
            SettingsHandler.Instance.SetSettingsData("ConnectWizard_IsDiscoverCANParams", $"{CHECKB_AllCAN_Addresses.IsChecked};{SITB_Start.Value};{SITB_End.Value};{CHECKB_Use16.IsChecked}");
            SettingsHandler.Instance.SetSettingsData("ConnectWizard_IsDiscoverEthernet", CHECKB_Ethernet.IsChecked.GetValueOrDefault().ToString());
            SettingsHandler.Instance.SetSettingsData("ConnectWizard_IsEthernetDefaultIP", CHECKB_DefaultIP.IsChecked.GetValueOrDefault().ToString());
            SettingsHandler.Instance.SetSettingsData("ConnectWizard_IsDiscoverRS232", CHECKB_RS232.IsChecked.GetValueOrDefault().ToString());
        }

        private void BTN_Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            // Clearing the result first means a caller sees null after a cancel; Close then raises
            // Closing, which saves the options.
            AutoConnectionData = null;
            _Abort = true;
            Close();
        }

        private void BTN_SelectAndConnect_OnClick(object sender, RoutedEventArgs e)
        {
            SaveDiscoverOptions();

            // Boot-mode entries cannot be chosen; the window stays open so the user can pick
            // another entry.
            if ((LBOX_AvailableConnections.SelectedItem as ConnectionDataWrapper)?.IsInBoot == true)
                return;
            // With nothing selected, this stores null and still closes.
            AutoConnectionData = (LBOX_AvailableConnections.SelectedItem as ConnectionDataWrapper)?.Data;
            Close();
        }

        private void ConnectivityWizard_OnClosing(object sender, CancelEventArgs e)
        {
            // Also runs on every close, including Cancel and the title-bar button; setting _Abort
            // stops any search still running.
            SaveDiscoverOptions();
            _Abort = true;
        }
    }
}
