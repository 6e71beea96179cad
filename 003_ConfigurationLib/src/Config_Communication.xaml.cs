/*
 * Edits a controller's communication settings (CAN address, baud and delay, the USB and RS232 baud
 * rates, Ethernet IP, port and MAC) and shows the 'Actual' values the controller reports from
 * power on. The constructor binds each control to a mnemonic in _Commands, and DataControlsSync
 * uses that list to upload values into the controls, download them to the controller and call
 * DataChanged on edits. Two shared flags drive the unsaved-changes state: _IgnoreWarnVis hides the
 * warning while controls are filled by a sync, and _IsCanExitTool tracks pending edits. Connect
 * must run before RefreshAll or ApplyAll because it sets Axis and initialises the commands.
 */
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

namespace ConfigurationLib
{
    /// <summary>
    /// Interaction logic for Config_Communication.xaml
    /// </summary>
    public partial class Config_Communication : System.Windows.Controls.UserControl, IConfiguration, ISnapshotPage
    {
        /// <summary>
        /// Re-raised from DataControlsSync only after this page has updated its own flags.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// Mnemonic-to-control bindings, shared by InitCommands in Connect and by snapshot export.
        /// </summary>
        private readonly List<MsgToControlArgs> _Commands;
        private readonly DataControlsSync _DataControlsSync;

        /// <summary>
        /// True while a sync runs or after Disconnect, so DataChanged calls caused by filling
        /// controls do not show the warning.
        /// </summary>
        private bool _IgnoreWarnVis;
        /// <summary>
        /// Cleared by DataChanged and set again when an upload or download ends; IsDataChanged
        /// returns its negation.
        /// </summary>
        private bool _IsCanExitTool = true;


        public Config_Communication()
        {
            InitializeComponent();
            TBLOCK_Warn.Visibility = Visibility.Hidden;
            // DataChanged is passed as the callback the sync object invokes when a bound control
            // changes.
            _DataControlsSync = new DataControlsSync(QualaTix.MenuIcons.S_Config_Comm, DataChanged);
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += ErrorEventHandler;
            // One shared ScalingFactor (factor 1, "X") is reused by every MAC entry, configured
            // and actual alike.
            var TwoSComplAppr = new MsgToControlArgs.ScalingFactor(1, "X");
            // Configured entries are editable; the combo boxes fall back to index 1 by default and
            // index 0 when unknown. MAC entries are DontDownload, so they are only read. Identity
            // entries are status-only and DontTouchTooltip, which keeps the tooltips assigned
            // below.
            _Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("CANAddr", SITB_CAN_Address),
                new MsgToControlArgs("CANBaud", CBOX_CAN_Boud) { ComboBoxDefaultIndex = 1, ComboBoxUnknownIndex = 0 },
                new MsgToControlArgs("CANDelay", SITB_CAN_Delay),
                new MsgToControlArgs("RSBaud[1]", CBOX_M_USB_Boud) { ComboBoxDefaultIndex = 1, ComboBoxUnknownIndex = 0 },
                new MsgToControlArgs("RSBaud[2]", CBOX_RS232_Boud) { ComboBoxDefaultIndex = 1, ComboBoxUnknownIndex = 0 },
                new MsgToControlArgs("EthernetIP[1]", SITB_IP_1),
                new MsgToControlArgs("EthernetIP[2]", SITB_IP_2),
                new MsgToControlArgs("EthernetIP[3]", SITB_IP_3),
                new MsgToControlArgs("EthernetIP[4]", SITB_IP_4),
                new MsgToControlArgs("EthernetPort", SITB_Port),
                new MsgToControlArgs("EthernetMAC[1]", TBOX_MAC_1) { DontDownload = true, Factor = TwoSComplAppr },
                new MsgToControlArgs("EthernetMAC[2]", TBOX_MAC_2) { DontDownload = true, Factor = TwoSComplAppr },
                new MsgToControlArgs("EthernetMAC[3]", TBOX_MAC_3) { DontDownload = true, Factor = TwoSComplAppr },
                new MsgToControlArgs("EthernetMAC[4]", TBOX_MAC_4) { DontDownload = true, Factor = TwoSComplAppr },
                new MsgToControlArgs("EthernetMAC[5]", TBOX_MAC_5) { DontDownload = true, Factor = TwoSComplAppr },
                new MsgToControlArgs("EthernetMAC[6]", TBOX_MAC_6) { DontDownload = true, Factor = TwoSComplAppr },
                // Actual
                new MsgToControlArgs("Identity[37]", TBOX_A_CAN_Address) { IsStatus=true, DontDownload=true, DontTouchTooltip=true },
                new MsgToControlArgs("Identity[38]", TBOX_A_CAN_Baud) { IsStatus=true, DontDownload=true, DontTouchTooltip=true },
                new MsgToControlArgs("Identity[39]", TBOX_A_USB_Baud) { IsStatus=true, DontDownload=true, DontTouchTooltip=true },
                new MsgToControlArgs("Identity[40]", TBOX_A_232_Baud) { IsStatus=true, DontDownload=true, DontTouchTooltip=true },
                new MsgToControlArgs("Identity[42]", TBOX_A_IP_1) { IsStatus=true, DontDownload=true, DontTouchTooltip=true },
                new MsgToControlArgs("Identity[43]", TBOX_A_IP_2) { IsStatus=true, DontDownload=true, DontTouchTooltip=true },
                new MsgToControlArgs("Identity[44]", TBOX_A_IP_3) { IsStatus=true, DontDownload=true, DontTouchTooltip=true },
                new MsgToControlArgs("Identity[45]", TBOX_A_IP_4) { IsStatus=true, DontDownload=true, DontTouchTooltip=true },
                new MsgToControlArgs("Identity[52]", TBOX_A_Port) { IsStatus=true, DontDownload=true, DontTouchTooltip=true },
                new MsgToControlArgs("Identity[46]", TBOX_A_MAC_1) { IsStatus=true, DontDownload=true, DontTouchTooltip=true, Factor = TwoSComplAppr },
                new MsgToControlArgs("Identity[47]", TBOX_A_MAC_2) { IsStatus=true, DontDownload=true, DontTouchTooltip=true, Factor = TwoSComplAppr },
                new MsgToControlArgs("Identity[48]", TBOX_A_MAC_3) { IsStatus=true, DontDownload=true, DontTouchTooltip=true, Factor = TwoSComplAppr },
                new MsgToControlArgs("Identity[49]", TBOX_A_MAC_4) { IsStatus=true, DontDownload=true, DontTouchTooltip=true, Factor = TwoSComplAppr },
                new MsgToControlArgs("Identity[50]", TBOX_A_MAC_5) { IsStatus=true, DontDownload=true, DontTouchTooltip=true, Factor = TwoSComplAppr },
                new MsgToControlArgs("Identity[51]", TBOX_A_MAC_6) { IsStatus=true, DontDownload=true, DontTouchTooltip=true, Factor = TwoSComplAppr },
            };
            // Set here because DontTouchTooltip keeps the sync from overwriting these texts.
            TBOX_A_CAN_Address.ToolTip = "Identity[37]; 'Actual' value as defined at controller power on";
            TBOX_A_CAN_Baud.ToolTip = "Identity[38]; 'Actual' value as defined at controller power on";
            TBOX_A_USB_Baud.ToolTip = "Identity[39]; 'Actual' value as defined at controller power on";
            TBOX_A_232_Baud.ToolTip = "Identity[40]; 'Actual' value as defined at controller power on";
            TBOX_A_IP_1.ToolTip = "Identity[42]; 'Actual' value as defined at controller power on";
            TBOX_A_IP_2.ToolTip = "Identity[43]; 'Actual' value as defined at controller power on";
            TBOX_A_IP_3.ToolTip = "Identity[44]; 'Actual' value as defined at controller power on";
            TBOX_A_IP_4.ToolTip = "Identity[45]; 'Actual' value as defined at controller power on";
            TBOX_A_Port.ToolTip = "Identity[52]; 'Actual' value as defined at controller power on";
            TBOX_A_MAC_1.ToolTip = "Identity[46]; 'Actual' value as defined at controller power on";
            TBOX_A_MAC_2.ToolTip = "Identity[47]; 'Actual' value as defined at controller power on";
            TBOX_A_MAC_3.ToolTip = "Identity[48]; 'Actual' value as defined at controller power on";
            TBOX_A_MAC_4.ToolTip = "Identity[49]; 'Actual' value as defined at controller power on";
            TBOX_A_MAC_5.ToolTip = "Identity[50]; 'Actual' value as defined at controller power on";
            TBOX_A_MAC_6.ToolTip = "Identity[51]; 'Actual' value as defined at controller power on";

            // These handlers only refresh the per-section notes; SITB_CAN_Delay has none because
            // no note depends on it.
            SITB_CAN_Address.DataChangedEvent += (_) => CAN_DataChanged();
            CBOX_CAN_Boud.SelectionChanged += (s, e) => CAN_DataChanged();
            CBOX_M_USB_Boud.SelectionChanged += (s, e) => MUSB_DataChanged();
            CBOX_RS232_Boud.SelectionChanged += (s, e) => RS232_DataChanged();
            SITB_IP_1.DataChangedEvent += (_) => ETH_DataChanged();
            SITB_IP_2.DataChangedEvent += (_) => ETH_DataChanged();
            SITB_IP_3.DataChangedEvent += (_) => ETH_DataChanged();
            SITB_IP_4.DataChangedEvent += (_) => ETH_DataChanged();
            SITB_Port.DataChangedEvent += (_) => ETH_DataChanged();
            // Flags an actual CAN address that does not fit an 11-bit identifier; text that does
            // not parse leaves colour and tooltip unchanged.
            TBOX_A_CAN_Address.TextChanged += (s, e) => {
                int act;
                if (NumbersHelper.TryParseDisplayInt(TBOX_A_CAN_Address.Text, out act))
                {
                    // 2047 is the largest 11-bit value, so such addresses get the normal colour
                    // and the plain tooltip back.
                    if (act <= 2047)
                    {
                        TBOX_A_CAN_Address.Foreground = Commons.CLR_TextBlue;
                        TBOX_A_CAN_Address.ToolTip = "Identity[37]; 'Actual' value as defined at controller power on";
                    }
                    else
                    {
                        TBOX_A_CAN_Address.Foreground = Commons.CLR_RedDark;
                        // Wraps the value by 2048, e.g. act 2112 gives 64, and the tooltip then
                        // warns about addresses 48 to 81.
                        int overlAct = act - 2048;
                        TBOX_A_CAN_Address.ToolTip = "Identity[37]; 'Actual' value as defined at controller power on" +
                            $"\nThe 11-bit identifier address is {overlAct} due to overflow ({act} - 2048).\nEnsure that no other controller in the same network is using\naddress between {overlAct-16} and {overlAct+17}";
                    }
                }
            };
        }


        /// <summary>
        /// The Ethernet panel is shown only when the lowercased mnemonic set contains "ethernetip",
        /// so devices without it hide that section.
        /// </summary>
        public void Connect(string axis)
        {
            Axis = axis;
            SP_Ethernet.Visibility = SyvaZo.CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("EthernetIP".ToLower()) ? Visibility.Visible : Visibility.Collapsed;
            // Re-enables the warning before InitCommands.
            _IgnoreWarnVis = false;
            _DataControlsSync.InitCommands(_Commands, null);
        }

        /// <summary>
        /// Order matters: suppressing the warning first keeps ClearControls from showing it, and
        /// _IsCanExitTool is reset after clearing because any DataChanged raised while clearing
        /// would have cleared it.
        /// </summary>
        public void Disconnect()
        {
            _IgnoreWarnVis = true;
            _DataControlsSync.ClearControls();
            TBLOCK_Warn.Visibility = Visibility.Hidden;
            _IsCanExitTool = true;
            TBLOCK_NA_CAN.Text = "";
            TBLOCK_NA_MUSB.Text = "";
            TBLOCK_NA_RS232.Text = "";
            TBLOCK_NA_ETH.Text = "";
        }

        /// <summary>
        /// True while edits made since the last completed upload or download are pending.
        /// </summary>
        public bool IsDataChanged()
        {
            return !_IsCanExitTool;
        }

        /// <summary>
        /// The warning stays suppressed until UploadEndedEventHandler or ErrorEventHandler turns it
        /// back on.
        /// </summary>
        public void RefreshAll()
        {
            _IgnoreWarnVis = true;
            _DataControlsSync.StartUploading(Axis);
        }

        /// <summary>
        /// Suppresses the warning for the whole download; DownloadEndedEventHandler or
        /// ErrorEventHandler restores it.
        /// </summary>
        public void ApplyAll()
        {
            _IgnoreWarnVis = true;
            _DataControlsSync.StartDownloading(Axis, true);
        }

        public string Axis
        {
            get;
            set;
        }

        /// <summary>
        /// The snapshot takes the same bindings the page syncs, status entries included.
        /// </summary>
        public void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(_Commands);
        }


        /// <summary>
        /// Every reported change marks data as pending, even when the warning is suppressed; only
        /// the visible banner depends on _IgnoreWarnVis.
        /// </summary>
        private void DataChanged()
        {
            _IsCanExitTool = false;
            // The banner is only shown here; nothing in this class hides it again except
            // Disconnect.
            if (!_IgnoreWarnVis)
            {
                TBLOCK_Warn.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// After an upload the controls match the controller, so nothing is pending.
        /// </summary>
        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _IsCanExitTool = true;
            _IgnoreWarnVis = false;
            UploadEndedEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// After a download the controller holds the edited values, so the pending flag is cleared.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _IsCanExitTool = true;
            _IgnoreWarnVis = false;
            DownloadEndedEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Unlike the end handlers, it leaves _IsCanExitTool untouched, so edits pending before a
        /// failed sync are still reported.
        /// </summary>
        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _IgnoreWarnVis = false;
            ErrorEvent?.Invoke(sender, e);
        }


        /// <summary>
        /// These are the values CAN_DataChanged compares against (address 64, baud index 6), so a
        /// restore clears its note.
        /// </summary>
        private void BTN_RestoreCAN_Click(object sender, RoutedEventArgs e)
        {
            SITB_CAN_Address.Value = 64;
            CBOX_CAN_Boud.SelectedIndex = 6;
            SITB_CAN_Delay.Value = 6;
        }

        private void BTN_RestoreMUSB_Click(object sender, RoutedEventArgs e)
        {
            // Index 4 is the value MUSB_DataChanged treats as default.
            CBOX_M_USB_Boud.SelectedIndex = 4;
        }

        private void BTN_RestoreRS232_Click(object sender, RoutedEventArgs e)
        {
            // Index 4 is the value RS232_DataChanged treats as default.
            CBOX_RS232_Boud.SelectedIndex = 4;
        }

        /// <summary>
        /// Matches the address and port that ETH_DataChanged compares against, so its note clears
        /// after a restore.
        /// </summary>
        private void BTN_RestoreEthernet_Click(object sender, RoutedEventArgs e)
        {
            SITB_IP_1.Value = 172;
            SITB_IP_2.Value = 1;
            SITB_IP_3.Value = 1;
            SITB_IP_4.Value = 101;
            SITB_Port.Value = 50000;
        }

        /// <summary>
        /// The baud check runs second and overwrites the address note, so address 10 with baud
        /// index 3 shows only the baud message.
        /// </summary>
        private void CAN_DataChanged()
        {
            TBLOCK_NA_CAN.Text = "";
            if (SITB_CAN_Address.Value != 64)
            {
                TBLOCK_NA_CAN.Text = "Note: Can't be detected by 'Auto Connect', unless Manage/Pref->'Default CAN address' is set to match";
            }

            if (CBOX_CAN_Boud.SelectedIndex != 6)
            {
                TBLOCK_NA_CAN.Text = "Note: Can't be detected by 'Auto Connect', nor 'Discover Connections'";
            }
        }

        private void MUSB_DataChanged()
        {
            // Any index other than 4 shows the note; index 4 clears it.
            TBLOCK_NA_MUSB.Text = CBOX_M_USB_Boud.SelectedIndex == 4 ? "" : "Note: Can't be detected by 'Auto Connect', nor 'Discover Connections'";
        }

        private void RS232_DataChanged()
        {
            // Same rule as the USB field: any index other than 4 shows the note.
            TBLOCK_NA_RS232.Text = CBOX_RS232_Boud.SelectedIndex == 4 ? "" : "Note: Can't be detected by 'Auto Connect', nor 'Discover Connections'";
        }

        private void ETH_DataChanged()
        {
            TBLOCK_NA_ETH.Text = "";
            if (SITB_IP_1.Value != 172 || SITB_IP_2.Value != 1 || SITB_IP_3.Value != 1 || SITB_IP_4.Value != 101 || SITB_Port.Value != 50000)
            {
                TBLOCK_NA_ETH.Text = "Note: Can't be detected by 'Auto Connect', unless Manage/Pref->'Default Ethernet' is set to match";
            }
        }
    }
}
