/*
 * Shows and drives the Central-i connection state of one port. Status and identity values polled
 * by a StatusHandler land in hidden text boxes, and their TextChanged handlers turn them into the
 * visible fields and choose whether Connect or Disconnect is offered. Connect() must run with Port
 * set before polling starts, because it builds the mnemonic-to-control list that OnIdentityChanged
 * indexes by position. Connecting is a chain of replies: the device type is read, then AmpType,
 * both are checked against the combo selection with user approval, AmpType may be rewritten, and
 * only then are settings applied and CiConnect sent. Disconnecting first queries MotorOn, turns
 * the motor off, and sends CiDisconnect from that reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using StatusesLib;

namespace ConfigurationLib.Centrali
{
	public partial class CentraliStatuses : UserControl
    {
        /// <summary>
        /// Invoked with this control's Port when the port label area is clicked; while null, clicks
        /// do nothing.
        /// </summary>
        public Action<string> RequestAxisChange;

        public CentraliStatuses()
        {
            InitializeComponent();
            BORDER_Axis_2.BorderBrush = Commons.CLR_Blue;

            // A type's combo index equals its position in CiCommons.CiTypes, and GetDeviceType
            // sends SelectedIndex as the type code, so this order must match the device's type
            // numbers.
            foreach (string type in CiCommons.CiTypes)
            {
                _Types.Add(new ComboBoxItem { Content = type });
            }
            CBOX_Type.ItemsSource = _Types;

            // Index 0 is the unknown entry and index i (1 to 20) is i MHz, so a reply value can be
            // used directly as SelectedIndex.
            CBOX_Frequency.Items.Add(DataControlsSync.UnknownStr);
            for (int i = 1; i <= 20; ++i)
            {
                CBOX_Frequency.Items.Add($"{i} - {i}MHz");
            }

            // Both buttons stay hidden and the selection combos stay locked until the first status
            // value arrives.
            SetConnectDisconnectIsEnabled(false, false);

            _SOM_Frequency.ServiceEndedEvent += SentFrequencyEventHandler;
            _SOM_AutoConnect.ServiceEndedEvent += SentAutoConnectEventHandler;
            _SOM_DeviceType.ServiceEndedEvent += SentDeviceTypeEventHandler;
            _SOM_IsMotorOn.ServiceEndedEvent += SOM_IsMotorOnServiceEndedEvent;
            // Last step of the disconnect chain: CiDisconnect is sent only after the MotorOn=0
            // reply.
            _SOM_MotorOff.ServiceEndedEvent += (s, e) => SendDisconnectCommand();
            _GetDeviceType.ServiceEndedEvent += GotDeviceType;
            _GetAmpType.ServiceEndedEvent += GotAmpType;
            _SetAmpType.ServiceEndedEvent += SentAmpType;
            // All three hidden boxes share one handler, so the status display is rebuilt whenever
            // status, frequency or fault code changes, in whatever order they arrive.
            _StatusTB.TextChanged += StatusTbOnTextChanged;
            _FreqTB.TextChanged += StatusTbOnTextChanged;
            _FaultTB.TextChanged += StatusTbOnTextChanged;
        }

        public void Connect()
        {
            // The five fixed entries take list positions 0 to 4, so the identity entries added
            // below start at position 5; the DontUpload indexing in OnIdentityChanged depends on
            // this layout.
            _StatusCommands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("CiIdentity[1]", _TypeTB),
                new MsgToControlArgs("CiIdentity[2]", _SubTypeTB),
                new MsgToControlArgs("CiStatus[6]", _FaultTB),
                new MsgToControlArgs("CiStatus[1]", _StatusTB),
                new MsgToControlArgs("CiStatus[7]", _FreqTB)
            };

            int identityMaxIndex = CommAPIWrapper.Instance.MessagesContainer.GetDataFromMnemonic("CiIdentity").MaxArrayIndex;
            // The comm/amp and variant fields are shown only when the identity array reaches index
            // 22, the last index OnIdentityChanged decodes.
            TBOX_CommAndAmp.Visibility = TBOX_VariantAndSize.Visibility = 
                (identityMaxIndex >= 22) ? Visibility.Visible : Visibility.Collapsed;
            // Slot i holds CiIdentity[i+1]. Slots 0 and 1 stay null because CiIdentity[1] and [2]
            // go to _TypeTB and _SubTypeTB. Each identity entry lands at list position i+3, so
            // CiIdentity[n] sits at position n+2. Example: with MaxArrayIndex 22 the loop fills
            // slots 2 to 21, which hold CiIdentity[3] to [22].
            _Identity_3toEnd = new SmartIntTextBox[identityMaxIndex];
            for (int i = 2; i < identityMaxIndex; ++i)
            {
                // Copied into a local so each lambda keeps its own index instead of the loop
                // variable shared by all iterations.
                int oneIdx = i + 1;
                _Identity_3toEnd[i] = new SmartIntTextBox();
                _Identity_3toEnd[i].TextChanged += (s, e) => OnIdentityChanged(oneIdx);
                _StatusCommands.Add(new MsgToControlArgs($"CiIdentity[{oneIdx}]", _Identity_3toEnd[i]));
            }

            // Polling starts only after the whole list, including the identity entries, has been
            // built.
            _StatusHandler.Connect(Port, _StatusCommands);
        }

        public void Disconnect()
        {
            // Hides both buttons and locks the combos before polling stops, so neither button
            // stays clickable for a port that is being dropped.
            SetConnectDisconnectIsEnabled(false, false);
            _StatusHandler.Disconnect(true);
        }

        public void SetIsActive(bool isActive)
        {
            if (isActive)
            {
                BORDER_Axis_1.BorderBrush = Commons.CLR_Blue;
                BORDER_Axis_2.Visibility = Visibility.Visible;
            }
            else
            {
                BORDER_Axis_1.BorderBrush = System.Windows.Media.Brushes.Gray;
                BORDER_Axis_2.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Both are sent as set commands, so the reply handlers ignore their replies because the
        /// sent text contains '='.
        /// </summary>
        public void ApplyChanges()
        {
            ApplyAutoConnect();
            // GetDeviceType reads the combos through the dispatcher, so ApplyChanges also works
            // when it runs from a reply handler in the connect chain.
            int deviceType = GetDeviceType();
            _SOM_DeviceType.SendMessage(Port, string.Format("{0}={1}", "CiDeviceType", deviceType));
        }

        public void CancelChanges()
        {
            // Plain queries: the reply handlers overwrite the check box and type combos with the
            // device's stored values, which discards unsent edits.
            _SOM_AutoConnect.SendMessage(Port, "CiAutoConnect");
            _SOM_DeviceType.SendMessage(Port, "CiDeviceType");
        }

        /// <summary>
        /// Settings are written before CiConnect so the device connects with the chosen type and
        /// auto-connect value.
        /// </summary>
        public void SendConnectCommand()
        {
            ApplyChanges();
            _SOM_ConnectDisconnect.SendMessage(Port, "CiConnect");
        }

        public void SendDisconnectCommand()
        {
            _SOM_ConnectDisconnect.SendMessage(Port, "CiDisconnect");
        }

        /// <summary>
        /// Packs the type into the low 16 bits and the sub-type into the high 16 bits. Example:
        /// type index 3 and sub-type key 1281 give 3 | (1281 &lt;&lt; 16) = 83951619. With no
        /// sub-type table, or when the selected text matches no entry (such as the unknown entry),
        /// FirstOrDefault yields a default pair and the sub-type part is 0.
        /// </summary>
        public int GetDeviceType()
        {
            int type = 0x0000_0000;
            int subType = 0x0000_0000;

            // Invoke blocks until the UI thread has read the combos, so type and subType are set
            // before the return.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                type = CBOX_Type.SelectedIndex;
                subType = 0x0000_0000;
                if (_CurrSubTypesDict != null)
                {
                    KeyValuePair<int, string> sub = _CurrSubTypesDict.FirstOrDefault(d => d.Value == CBOX_SubType.SelectedItem.ToString());
                    subType = sub.Key;
                }
            }
            ));

            return type | (subType << 16);
        }

        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_Centrali");
        /// <summary>
        /// Hidden boxes filled by the status handler; their TextChanged events drive the visible
        /// status and fault fields.
        /// </summary>
        private readonly TextBox _StatusTB = new TextBox();
        private readonly TextBox _FreqTB = new TextBox();
        private readonly TextBox _FaultTB = new TextBox();
        private readonly TextBox _TypeTB = new TextBox();
        private readonly TextBox _SubTypeTB = new TextBox();

        /// <summary>
        /// One wrapper per request kind, so each reply reaches only the handler wired to it in the
        /// constructor.
        /// </summary>
        private readonly APISendWrapper _SOM_ConnectDisconnect = new APISendWrapper(true);
        private readonly APISendWrapper _SOM_Frequency = new APISendWrapper(true);
        private readonly APISendWrapper _SOM_AutoConnect = new APISendWrapper(true);
        private readonly APISendWrapper _SOM_DeviceType = new APISendWrapper(true);
        private readonly APISendWrapper _SOM_IsMotorOn = new APISendWrapper(true);
        private readonly APISendWrapper _SOM_MotorOff = new APISendWrapper(true);
        private readonly APISendWrapper _GetDeviceType = new APISendWrapper(true);
        private readonly APISendWrapper _GetAmpType = new APISendWrapper(true);
        private readonly APISendWrapper _SetAmpType = new APISendWrapper(true);

        private readonly List<ComboBoxItem> _Types = new List<ComboBoxItem>();

        private string _Port;
        public string Port
        {
            get => _Port;
            set
            {
                _Port = value;
                TBLOCK_PortLetter.Text = value;
            }
        }

        private bool _IsPortMain;
        public bool IsPortMain
        {
            get => _IsPortMain;
            set
            {
                _IsPortMain = value;
                // Type entry 1 can be chosen only on the main port; this depends on the
                // constructor having filled _Types.
                _Types[1].IsEnabled = value;
                TBOCK_PortType.Text = value ? "main" : "aux.";
            }
        }

        public bool IsCanExitTool => true;

        private List<MsgToControlArgs> _StatusCommands;
        /// <summary>
        /// Slot i holds CiIdentity[i+1]; sized and filled in Connect.
        /// </summary>
        private SmartIntTextBox[] _Identity_3toEnd;

        /// <summary>
        /// Maps sub-type code to name for the selected type; null when that type has no table,
        /// which makes GetDeviceType send sub-type 0.
        /// </summary>
        private Dictionary<int, string> _CurrSubTypesDict;
        /// <summary>
        /// Array slot of CiIdentity[15], the first of the five extended version items
        /// CiIdentity[15] to [19].
        /// </summary>
        private const int _ExtVerOffset = 14;
        private const int _NumOfExtFpgaVerItems = 5;

        private void StatusTbOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            // Each call starts from an empty, blue display, so text from an earlier status does
            // not linger.
            TBOX_StatusFault.Text = "";
            TBOX_StatusFault.ToolTip = "CiStatus[6];";
            TBOX_Status.Text = "";
            TBOX_Status.Foreground = Commons.CLR_Blue;
            TBOX_StatusFault.Foreground = Commons.CLR_Blue;

            // A non-numeric or out-of-range status shows the raw text as unknown and leaves the
            // buttons as they were.
            if (!int.TryParse(_StatusTB.Text, out int status) || status < 0 || status >= CiCommons.CiStatuses.Count)
            {
                TBOX_Status.Text = "Unknown (" + _StatusTB.Text + ")";
                return;
            }

            TBOX_Status.Text = CiCommons.CiStatuses[status];
            // Statuses 0 and 2 offer Connect, while 1 and 3 offer Disconnect and show the
            // frequency. Any other in-range status shows only its name and keeps the previous
            // button state.
            switch (status)
            {
                case 0:
                    SetConnectDisconnectIsEnabled(true, false);
                    break;
                case 1:
                    TBOX_Status.Foreground = Commons.CLR_Orange;
                    TBOX_StatusFault.Text = $"({_FreqTB.Text} MHz)";
                    TBOX_StatusFault.ToolTip = "CiStatus[7]; The frequency used for the connection";
                    SetConnectDisconnectIsEnabled(false, true);
                    break;
                case 2:
                    TBOX_Status.Foreground = TBOX_StatusFault.Foreground = Commons.CLR_RedDark;

                    TBOX_StatusFault.Text = _FaultTB.Text;
                    if (NumbersHelper.TryParseDisplayInt(_FaultTB.Text, out int faultCode))
                    {
                        string strFaultCode = CiCommons.CiFaults.ContainsKey(faultCode) ? CiCommons.CiFaults[faultCode] : $"Unknown fault code ({faultCode})";
                        // Code 9 adds the type and sub-type the device reports; a type beyond
                        // CiTypes is shown with entry 0's name and the raw number.
                        if (faultCode == 9)
                        {
                            NumbersHelper.TryParseDisplayInt(_TypeTB.Text, out int type);
                            NumbersHelper.TryParseDisplayInt(_SubTypeTB.Text, out int subType);
                            strFaultCode += " Type: " + (type < CiCommons.CiTypes.Count ? CiCommons.CiTypes[type] : $"{CiCommons.CiTypes[0]} ({type})");
                            strFaultCode += " Sub-Type: " + (CiCommons.TypeToSubTypes.ContainsKey(type) && CiCommons.TypeToSubTypes[type].ContainsKey(subType) ? CiCommons.TypeToSubTypes[type][subType] : $"{CiCommons.CiTypes[0]} ({subType})");
                        }
                        TBOX_StatusFault.ToolTip = "CiStatus[6]; " + strFaultCode;
                    }

                    SetConnectDisconnectIsEnabled(true, false);
                    break;
                case 3:
                    TBOX_StatusFault.Text = $"({_FreqTB.Text} MHz)";
                    TBOX_StatusFault.ToolTip = "CiStatus[7]; The frequency used for the connection";
                    SetConnectDisconnectIsEnabled(false, true);
                    break;
            }
        }

        private void OnIdentityChanged(int oneIdx)
        {
            // oneIdx is the mnemonic's index, one higher than the array slot: CiIdentity[4] is
            // read from slot 3.
            int value = _Identity_3toEnd[oneIdx - 1].Value;

            switch (oneIdx)
            {
                case 3: // CiEngine
                    {
                        // The value is in thousandths and is shown with three decimals: 1234
                        // becomes "1.234".
                        TBOX_CiEngine.Text = ((double)value / 1000).ToString("F3");
                    }
                    break;
                case 4: // Fpga Version
                    {
                        // 4444 marks an extended version. Then CiIdentity[15] to [19] are polled
                        // and combined into the version. Any other value is the version itself in
                        // thousandths, and those five entries are flagged DontUpload. With
                        // _ExtVerOffset 14 the loop touches list positions 17 to 21, which hold
                        // CiIdentity[15] to [19] because CiIdentity[n] sits at n+2.
                        bool isCoreVersion = value != 4444;
                        for (int i = 0; i < _NumOfExtFpgaVerItems; i++)
                        {
                            _StatusCommands[_ExtVerOffset + 3 + i].DontUpload = isCoreVersion;
                        }
                        TBOX_Version.ToolTip = "CiIdentity[" + (isCoreVersion ? "4" : "15,16,17,18,19") + "];";

                        if (isCoreVersion)
                            TBOX_Version.Text = ((double)value / 1000).ToString("F3");
                        else
                            SetNewRemoteVersionStr();
                    }
                    break;
                case 5:
                    TBOX_Discrete_IO_5.Text = value.ToString();
                    break;
                case 6:
                    TBOX_Discrete_IO_6.Text = value.ToString();
                    break;
                case 7:
                    TBOX_Discrete_IO_7.Text = value.ToString();
                    break;
                case 8:
                case 9:
                    // Slots 7 and 8 hold CiIdentity[8] and [9]; a change to either redraws the
                    // pair as "a/b".
                    TBOX_Analog_IO.Text = $"{_Identity_3toEnd[7].Value}/{_Identity_3toEnd[8].Value}";
                    break;
                case 10:
                    // Zero or negative means not available; otherwise the value is in milliamps.
                    TBOX_Char_ContCurr.Text = (value <= 0) ? "NA" : $"{value}mA";
                    break;
                case 11:
                    TBOX_Char_PeakCurr.Text = (value <= 0) ? "NA" : $"{value}mA";
                    break;
                case 12:
                case 13:
                    {
                        int chBusVolt = _Identity_3toEnd[11].Value;
                        int chRegVolt = _Identity_3toEnd[12].Value;
                        // Both values are in thousandths and are printed with one decimal: 48000
                        // and 12000 give "48.0V/12.0V". NA appears only when both are zero or
                        // below.
                        TBOX_Char_BusVolt.Text = (chBusVolt <= 0 && chRegVolt <= 0) ? "NA" : $"{(double)(chBusVolt) / 1000:F1}V/{(double)(chRegVolt) / 1000:F1}V";
                    }
                    break;
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                    // A change to any of the five extended items rebuilds the whole version
                    // string.
                    SetNewRemoteVersionStr();
                    break;
                case 20:
                case 21:
                    // Slots 19 and 20 hold CiIdentity[20] and [21], printed in hex: 26 becomes
                    // 0x1A.
                    TBOX_CommAndAmp.Text = $"0x{_Identity_3toEnd[19].Value:X}/0x{_Identity_3toEnd[20].Value:X}";
                    break;
                case 22:
                    {
                        int chAmpVariant = _Identity_3toEnd[21].Value;
                        // Only 1 and 2 have names; any other value shows NA with the raw number.
                        string strAmpVariant = chAmpVariant == 2 ? "8K" : chAmpVariant == 1 ? "4K" : $"NA ({chAmpVariant})";
                        TBOX_VariantAndSize.Text = $"??/{strAmpVariant}";
                    }
                    break;
                default:
                    break;
            }
        }

        private void SetNewRemoteVersionStr()
        {
            // Passes CiIdentity[15] to [19] in order, from slots 14 to 18.
            TBOX_Version.Text = ControllerIdentityContainer.BuildVersionString(new[] { _Identity_3toEnd[_ExtVerOffset].Value, _Identity_3toEnd[15].Value, _Identity_3toEnd[16].Value, _Identity_3toEnd[17].Value, _Identity_3toEnd[18].Value });
        }

        private void SentFrequencyEventHandler(object s, SyvaZoEventArgs e)
        {
            // Replies to set commands are skipped; only query replies update the combo.
            if (e.MsgSent.Contains('=')) return;
            int.TryParse(e.MsgReceived, out int val);
            // A failed parse leaves 0. Like any value outside 0 to 20, this selects the unknown
            // entry.
            if ((val < 0) || (val > 20)) val = 0;
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                                                                                                {
                                                                                                    CBOX_Frequency.SelectedIndex = val;
                                                                                                }
                                                                                                ));
        }

        private void ApplyAutoConnect()
        {
            bool isChecked = false;
            // The check box is read on the UI thread, because this also runs inside
            // SendConnectCommand from the connect chain.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                                                                                                {
                                                                                                    isChecked = CHECKB_AutoConnect.IsChecked == true;
                                                                                                }));
            _SOM_AutoConnect.SendMessage(Port, $"CiAutoConnect={(isChecked ? "1" : "0")}");
        }

        private void SentAutoConnectEventHandler(object s, SyvaZoEventArgs e)
        {
            if (e.MsgSent.Contains('=')) return;
            int.TryParse(e.MsgReceived, out int val);
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                                                                                                {
                                                                                                    // Any nonzero reply checks the box; an unparsable
                                                                                                    // reply parses as 0 and clears it.
                                                                                                    CHECKB_AutoConnect.IsChecked = (val != 0);
                                                                                                }
                                                                                                ));
        }

        private void SentDeviceTypeEventHandler(object s, SyvaZoEventArgs e)
        {
            if (e.MsgSent.Contains('=')) return;
            int.TryParse(e.MsgReceived, out int value);
            CiCommons.GetTypeSubType(value, out int type, out int subType);
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                CBOX_Type.ToolTip = $"CiDeviceType; (low 16 bits) Device Type";
                CBOX_SubType.ToolTip = $"CiDeviceType; (high 16 bits) Device Sub-Type";

                // For an unknown type, both combos select entry 0 and the raw identity values are
                // put in the tooltips.
                if (CiCommons.TypeToSubTypes.ContainsKey(type))
                {
                    CBOX_Type.SelectedIndex = type;
                    SetSubType(CiCommons.TypeToSubTypes[type], subType);
                }
                else
                {
                    CBOX_Type.SelectedIndex = 0;
                    CBOX_Type.ToolTip = $"CiDeviceType; (low 16 bits) Unknown Device Type = {_TypeTB.Text}";

                    CBOX_SubType.SelectedIndex = 0;
                    CBOX_SubType.ToolTip = $"CiDeviceType; (high 16 bits) Unknown Device Sub-Type = {_SubTypeTB.Text}";
                }
            }
            ));
        }

        private void SOM_IsMotorOnServiceEndedEvent(object sender, SyvaZoEventArgs args)
        {
	        // Only a reply of exactly "1" asks for confirmation; any other reply turns the motor
	        // off directly. Choosing Cancel ends the chain with nothing sent.
	        if (args.MsgReceived == "1")
	        {
		        if (!ModalDialogHandler.Instance.Show("Central-i", "The motor connected at current port (" + Port + ") is Enabled.\n" +
		                                                           "Disconnecting will set the motor to Disabled.\n" +
		                                                           "Continue?",
		                                              EDialogTheme.Blue, "Yes", "Cancel"))
		        {
			        return;
		        }
	        }

	        // The reply to this set command fires the _SOM_MotorOff handler, which sends
	        // CiDisconnect.
	        _SOM_MotorOff.SendMessage(Port, "MotorOn=0");
        }

        private void SetSubType(Dictionary<int, string> subTypes, int subType)
        {
            // Selects by name because the sub-type combo lists names, not codes; an unknown code
            // selects the unknown entry at index 0.
            if (subTypes.ContainsKey(subType))
            {
                CBOX_SubType.SelectedItem = subTypes[subType];
            }
            else
            {
                CBOX_SubType.SelectedIndex = 0;
                CBOX_SubType.ToolTip = $"CiDeviceType; (high 16 bits) Unknown Device Sub-Type = '{_SubTypeTB.Text}'";
            }
        }

        /// <summary>
        /// Type, sub-type and frequency can be edited only while Connect is offered.
        /// </summary>
        private void SetConnectDisconnectIsEnabled(bool isConnectEnabled, bool isDisconnectEnabled)
        {
            BTN_Connect.Visibility = isConnectEnabled ? Visibility.Visible : Visibility.Collapsed;
            BTN_Disconnect.Visibility = isDisconnectEnabled ? Visibility.Visible : Visibility.Collapsed;
            CBOX_Type.IsEnabled = isConnectEnabled;
            CBOX_SubType.IsEnabled = isConnectEnabled;
            CBOX_Frequency.IsEnabled = isConnectEnabled;
        }

        private void BTN_Connect_OnClick(object sender, RoutedEventArgs e)
        {
            // Starts the connect chain: CiDeviceType query, then GotDeviceType, then the AmpType
            // query, then GotAmpType, then an optional AmpType set, then SendConnectCommand.
            _GetDeviceType.SendMessage(Port, "CiDeviceType");
        }

        /// <summary>
        /// The device type as stored on the device, read at the start of each connect attempt and
        /// compared in GotAmpType with the combo selection.
        /// </summary>
        private int _DeviceType = 0;
        private void GotDeviceType(object o, SyvaZoEventArgs args)
        {
            _DeviceType = int.Parse(args.MsgReceived);
            _GetAmpType.SendMessage(Port, "AmpType");
        }

        private void GotAmpType(object o, SyvaZoEventArgs args)
        {
            int currentDeviceType = GetDeviceType();
            // A different combo selection means connecting will overwrite the device type, so the
            // user must approve; a refusal ends the attempt.
            bool isDeviceTypeDirty = (currentDeviceType != _DeviceType);
            if (isDeviceTypeDirty && !ValidateDeviceAndAmpTypes.ApproveDeviceTypeChange(Port))
            {
	            return;
            }

            CiCommons.GetTypeSubType(currentDeviceType, out int _, out int subType);
            // Sub-types 1281 and 1282 count as LORLEZA, which accepts only AmpType 2 or a P/D
            // amplifier. Otherwise connecting stops and the user is told to change it by hand.
            bool isLorleza = (subType == 1281) || (subType == 1282);
            int ampType = int.Parse(args.MsgReceived);
            if (isLorleza && (ampType != 2) && !CommonStrings.IsPD_Amplifier(ampType))
            {
	            ModalDialogHandler.Instance.Show("Central-i",
	                                             $"The allowed {"AmpType"} for LORLEZA (now '{ampType}') is:" +
	                                             "\nAmpType = 2 (Analog current command);" +
	                                             "\nAmpType = 3 (Pulse/Direction command);" +
	                                             "\nAmpType = 6 (Remote P/D command with feedback);" +
	                                             "\n\nPlease change it manually in the Config/CFG window and then attempt to connect to the Central-i remote unit");
	            return;
            }

            // An empty result means the current AmpType fits and connecting goes ahead. Otherwise
            // the returned command is sent once approved, and its reply triggers connect through
            // SentAmpType. A refusal ends the attempt with nothing sent.
            string correctAmpTypeCmd = ValidateDeviceAndAmpTypes.GetCorrectAmpType(currentDeviceType, ampType);
            if (string.IsNullOrEmpty(correctAmpTypeCmd))
            {
	            SendConnectCommand();
            }
            else if (ValidateDeviceAndAmpTypes.ApproveAmpTypeChange(Port))
            {
	            _SetAmpType.SendMessage(Port, correctAmpTypeCmd);
            }
        }

        private void SentAmpType(object o, SyvaZoEventArgs args)
        {
            SendConnectCommand();
        }

        private void BTN_Disconnect_OnClick(object sender, RoutedEventArgs e)
        {
            // Starts the disconnect chain by querying MotorOn rather than disconnecting at once.
            _SOM_IsMotorOn.SendMessage(Port, "MotorOn");
        }
        private void SP_Port_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RequestAxisChange?.Invoke(Port);
        }

        private void CBOX_Type_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // For a known type, the list is the unknown entry followed by the names, and index 1,
            // the first real sub-type, is preselected. For any other type, only the unknown entry
            // remains and the table is cleared.
            if (CiCommons.TypeToSubTypes.ContainsKey(CBOX_Type.SelectedIndex))
            {
                _CurrSubTypesDict = CiCommons.TypeToSubTypes[CBOX_Type.SelectedIndex];
                List<string> sub = new List<string> { DataControlsSync.UnknownStr };
                sub.AddRange(_CurrSubTypesDict.Values);
                CBOX_SubType.ItemsSource = sub;
                CBOX_SubType.SelectedIndex = 1;
            }
            else
            {
                CBOX_SubType.ItemsSource = new List<string> { DataControlsSync.UnknownStr };
                _CurrSubTypesDict = null;
                CBOX_SubType.SelectedIndex = 0;
            }
        }

        private void CHECKB_AutoConnect_OnClick(object sender, RoutedEventArgs e)
        {
            // Auto-connect is written as soon as the box is clicked, not held until ApplyChanges.
            ApplyAutoConnect();
        }
    }
}
