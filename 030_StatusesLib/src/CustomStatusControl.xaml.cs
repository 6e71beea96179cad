/*
 * Shows the live status of one drive axis: the status handler writes polled values into text boxes
 * bound by mnemonic, and each box's TextChanged handler turns the value into visible labels, texts
 * or LED colors. LEDs are split into five tabs (critical, warnings, limits, info, HW protect). The
 * LED lists, tab buttons and tab colors all use the same tab index, and any LED color change
 * recounts the lit LEDs of every tab that holds that LED. Connect must run before data flows. It
 * checks which mnemonics the unit supports, relabels LEDs, rebuilds the command and general-LED
 * lists, restores the saved tab, and only then hands the lists to the status handler. Disconnect
 * stops the handler, restores tooltips and clears the statuses back to hidden or empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using SyvaZo;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using StatusesLib.Messages;

namespace StatusesLib
{
    // ReSharper disable once RedundantExtendsListEntry
    public partial class CustomStatusControl : UserControl
    {
        #region Fields and Properties
        /// <summary>
        /// Mnemonic-to-control bindings handed to the status handler in Connect. InitCommandList
        /// clears and rebuilds this list, so a repeated Connect starts empty instead of appending
        /// duplicate entries.
        /// </summary>
        private readonly List<MsgToControlArgs> _StatusCommands = new List<MsgToControlArgs>();
        /// <summary>
        /// This exact instance is passed to the StatusHandler constructor, so InitGeneralLeds
        /// clears and refills it in place. Assigning a new list would leave the handler holding the
        /// old one.
        /// </summary>
        private readonly List<GeneralLed> _GeneralLeds = new List<GeneralLed>();

        /// <summary>
        /// StatReg-driven LEDs from the container. The constructor hooks each one's color change to
        /// the tab recount, and Disconnect restores each one's tooltip.
        /// </summary>
        private readonly List<GeneralLed> _StatRegLeds;
        /// <summary>
        /// Wrappers for StatReg bits 30 and 29. Connect rewrites their text, tooltip and, for the
        /// home switch, LED type, depending on whether the unit has BrakeMode.
        /// </summary>
        private readonly GeneralLed _HomeSwitch_Data;
        private readonly GeneralLed _BrakeLock_Data;

        private readonly StatusHandler _StatusHandler;

        /// <summary>
        /// Tab buttons, LED lists and tab colors are parallel lists indexed by tab 0 to 4.
        /// SwitchLedsTab and the recount assume one index means the same tab in all three, so
        /// reordering one list requires reordering the other two.
        /// </summary>
        private readonly List<StatusTabButton> _StatusTabButtons;
        private readonly List<List<Led>> _ListOfLedsLists;
        /// <summary>
        /// One color per tab, in tab order: critical, warnings, limits, info, HW protect.
        /// </summary>
        private readonly List<Brush> _ListOfColors = new List<Brush>
        {
            Commons.CLR_RedDark,
            Commons.CLR_Orange,
            Commons.CLR_Orange,
            Commons.CLR_Blue,
            Commons.CLR_RedDark
        };

        /// <summary>
        /// Receivers for polled values. The constructor wires their TextChanged events to the
        /// handlers that update the visible labels.
        /// </summary>
        private readonly TextBox _MotorOnTB = new TextBox();
        private readonly SmartIntTextBox _MotorTypeTB = new SmartIntTextBox();
        private readonly SmartIntTextBox _PTPKeepMovingTB = new SmartIntTextBox();
        /// <summary>
        /// Set in Connect from the unit's mnemonic set. It decides whether CurrCmdSrc is polled and
        /// which command source OperationModeTBOnTextChanged passes on.
        /// </summary>
        private bool _CurrCmdSrcSupported;
        private readonly TextBox _CurrCmdSrcTB = new TextBox();
        private readonly TextBox _OperationModeTB = new TextBox();
        private readonly TextBox _InjectTypeTB = new TextBox();
        private readonly TextBox _OpenLoopOnTB = new TextBox();
        private readonly TextBox _GantryOnTB = new TextBox();
        private readonly SmartIntTextBox _HomingOnTB = new SmartIntTextBox();

        private readonly SmartIntTextBox _ConFltSITB = new SmartIntTextBox();
        private readonly SmartIntTextBox _MotorReasonSITB = new SmartIntTextBox();

        private readonly SmartIntTextBox _HWProtectBitsSITB = new SmartIntTextBox();

        private readonly SmartIntTextBox _MapTypeSITB = new SmartIntTextBox();
        private readonly SmartIntTextBox _AmpTypeSITB = new SmartIntTextBox();
        private readonly SmartIntTextBox _BurnInModeSITB = new SmartIntTextBox();
        /// <summary>
        /// Set in Connect. The stall LED can be visible only when this is true, and
        /// MotorTypeChanged additionally requires motor type 6.
        /// </summary>
        private bool _StallCfgSupported;

        /// <summary>
        /// Right-click menu for the error-log LED. Its single item sends ClearErr for the current
        /// Axis through _ClearLErrLogSOM.
        /// </summary>
        private readonly ContextMenu _ClearErrLogMenu = new ContextMenu();
        private readonly APISendWrapper _ClearLErrLogSOM = new APISendWrapper(false);

        /// <summary>
        /// Content of the info tab. Connect swaps its first two slots depending on BrakeMode, and
        /// LED_PlaceFiller entries occupy grid cells.
        /// </summary>
        private readonly List<Led> _InfoLeds;
        private readonly List<Led> _HwProtect;
        /// <summary>
        /// Built in code with TabIdx 4 rather than taken from the layout, so InitHwProtectLeds can
        /// remove it and add it back to UGRID_Tabs only when HWProtectBits exists.
        /// </summary>
        private readonly StatusTabButton SG_HWProtect = new StatusTabButton {GroupName = "HW Protect.", TabIdx = 4};

        /// <summary>
        /// One instance shared with _StatusCommands. MotorTypeChanged switches its mnemonic between
        /// Pos and PosRef in place, so the entry in the command list keeps pointing at the Position
        /// box.
        /// </summary>
        private readonly MsgToControlArgs _PosPosRef;

        private string _Axis;
        /// <summary>
        /// Setting the axis also pushes it to the status handler, which the constructor creates,
        /// and re-evaluates the gantry label because that label depends on the axis letter.
        /// </summary>
        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                TB_AxisLetter.Text = value;
                _StatusHandler.Axis = value;
                // Null arguments are enough here because the handler reads only _GantryOnTB and
                // Axis.
                GantryOnTB_OnTextChanged(null, null);
            }
        }

        public LedsConatiner Leds { get; } = new LedsConatiner(96, new Thickness(12, 0, 0, 0));
        #endregion

        #region Initializations
        /// <summary>
        /// Wires every control exactly once. HideStatuses runs before any TextChanged handler is
        /// attached, so clearing the boxes here triggers no derived updates. The status handler is
        /// created last because it needs the two LED lists built above.
        /// </summary>
        public CustomStatusControl()
        {
            InitializeComponent();

            HideStatuses();

            // Starts on Pos; MotorTypeChanged may later switch it to PosRef.
            _PosPosRef =  new MsgToControlArgs("Pos", TBOX_Position);

            var clearErrLogItem = new MenuItem {Header = "Clear Log"};
            // Axis is read at click time, so the clear command goes to whichever axis is current
            // then.
            clearErrLogItem.Click += (sender, args) => _ClearLErrLogSOM.SendMessage(Axis, "ClearErr");
            _ClearErrLogMenu.Items.Add(clearErrLogItem);
            Leds.LED_ErrLogNotEmpty.ContextMenu = _ClearErrLogMenu;

            // Bits 29 and 30 of StatReg; the LED types set here are the defaults Connect may
            // override.
            _BrakeLock_Data = new GeneralLed(Leds.LED_BrakeLock, 29, GeneralLed.Type.WhiteYelow);
            _HomeSwitch_Data = new GeneralLed(Leds.LED_HomeSwitch, 30, GeneralLed.Type.WhiteRed);
            _StatRegLeds = Leds.GetStatRegList();
            // Any StatReg LED color change recounts the notifications of the tabs containing that
            // LED.
            foreach (var led in _StatRegLeds)
                led.TheLed.LedColorChangedEvent += AnyLED_OnColorChangedEventHandler;

            // The motor-on label appears only for the exact text "1"; an empty box or "0" hides
            // it.
            _MotorOnTB.TextChanged +=
                (s, e) =>
                    TBLOCK_MotorOn.Visibility = _MotorOnTB.Text == "1" ? Visibility.Visible : Visibility.Hidden;
            _MotorTypeTB.TextChanged += MotorTypeChanged;
            _HomingOnTB.TextChanged += SetSimHomTrckState;
            _PTPKeepMovingTB.TextChanged += SetSimHomTrckState;
            _OperationModeTB.TextChanged += OperationModeTBOnTextChanged;
            _CurrCmdSrcTB.TextChanged += OperationModeTBOnTextChanged;
            _InjectTypeTB.TextChanged += InjectTypeTB_OnTextChanged;
            _OpenLoopOnTB.TextChanged += InjectTypeTB_OnTextChanged;
            _GantryOnTB.TextChanged += GantryOnTB_OnTextChanged;
            _ConFltSITB.TextChanged += ConFltAndMotorReason_OnTextChanged;
            _MotorReasonSITB.TextChanged += ConFltAndMotorReason_OnTextChanged;
            _HWProtectBitsSITB.TextChanged += HWProtectBitsSITB_OnTextChanged;
            // A MapType of 0 clears the text, while a value of 2 produces "(2D map.)".
            _MapTypeSITB.TextChanged +=
                (s, e) =>
                    TBLOCK_MapType.Text = _MapTypeSITB.Value == 0 ? "" : $"({_MapTypeSITB.Value}D map.)";
            _BurnInModeSITB.TextChanged +=
                (s, e) =>
                    StatusConverter.SetBurnInMode(_BurnInModeSITB.Value, TBLOCK_BurnInMode, true);

            // UProgErr first updates the user-program running label and then recounts the tabs.
            Leds.LED_UProgErr.LedColorChangedEvent += UProgErrChanged;
            Leds.LED_ErrLogNotEmpty.LedColorChangedEvent += AnyLED_OnColorChangedEventHandler;
            Leds.LED_UserMode.LedColorChangedEvent += AnyLED_OnColorChangedEventHandler;
            Leds.LED_InTarget.LedColorChangedEvent += AnyLED_OnColorChangedEventHandler;
            Leds.LED_UPAutoExec.LedColorChangedEvent += AnyLED_OnColorChangedEventHandler;
            // SatWarn drives the two saturation labels instead of the recount.
            Leds.LED_SatWarn.LedColorChangedEvent +=
                l => StatusConverter.SetSatWarnState(l, TBLOCK_SaturationWarnConst, TBLOCK_SaturationWarnBlink);

            var criticalList = Leds.GetCriticalList(true);
            var warningsList = new List<Led>
                {
                    Leds.LED_NoCommut,
                    Leds.LED_CurrWarn,
                    Leds.LED_PwrTempWarn,
                    Leds.LED_SatWarn,
                    Leds.LED_CalcFilters,
                    Leds.LED_ITLimitation,
                    Leds.LED_VBusWarn,
                    Leds.LED_MotorTempWarn,
                    Leds.LED_ErrLogNotEmpty,
                    Leds.LED_CalcFFailed
                };
            var limitsList = Leds.GetLimitsList();
            _InfoLeds = new List<Led>
                {
                    Leds.LED_BrakeLock,
                    Leds.LED_HomeSwitch,
                    Leds.LED_RegenerationOn,
                    LedsConatiner.LED_PlaceFiller,
                    Leds.LED_UProgErr,
                    Leds.LED_DynamicBrake,
                    Leds.LED_InTarget,
                    LedsConatiner.LED_PlaceFiller,
                    Leds.LED_UserMode,
                    Leds.LED_UPAutoExec
                };
            _HwProtect = Leds.GetHwProtectList();
            Leds.LED_HWProtections.LedColorChangedEvent += AnyLED_OnColorChangedEventHandler;
            foreach (var led in _HwProtect)
                led.LedColorChangedEvent += AnyLED_OnColorChangedEventHandler;
            // Tab order here must match _StatusTabButtons and _ListOfColors.
            _ListOfLedsLists = new List<List<Led>>
                {
                    criticalList,
                    warningsList,
                    limitsList,
                    _InfoLeds,
                    _HwProtect
                };

            _StatusTabButtons = new List<StatusTabButton>
                {
                    SG_Critical,
                    SG_Warnings,
                    SG_Limits,
                    SG_Info,
                    SG_HWProtect
                };
            // All buttons share SwitchLedsTab, which receives the index of the clicked tab.
            SG_Critical.TabClicked = SwitchLedsTab;
            SG_Warnings.TabClicked = SwitchLedsTab;
            SG_Limits.TabClicked = SwitchLedsTab;
            SG_Info.TabClicked = SwitchLedsTab;
            SG_HWProtect.TabClicked = SwitchLedsTab;

            // The handler keeps both lists passed here and reports refresh enable changes back
            // through StatusRefreshEnableChanged.
            _StatusHandler = new StatusHandler("UpdateRate_StatusTools", _StatRegLeds, _GeneralLeds)
            {AutoGModeType = 1};
            _StatusHandler.StatusRefreshEnableChanged += StatusRefreshEnableChanged;
        }

        private void UProgErrChanged(Led led)
        {
            StatusConverter.SetUserProgTextBlock(led, TBLOCK_UPRunning);
            AnyLED_OnColorChangedEventHandler(led);
        }
        #endregion

        #region MainMethods
        /// <summary>
        /// Order matters: support flags, labels and the command list must all be ready before the
        /// axis is set and the handler starts with _StatusCommands.
        /// </summary>
        public void Connect(string axis)
        {
            #region Parameter Support
            // Computed first because InitCommandList and MotorTypeChanged read these flags.
            // Mnemonics are checked lowercase against AllMnemonicsHashLow.
            _CurrCmdSrcSupported = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("CurrCmdSrc".ToLower());
            _StallCfgSupported = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("StallCfg".ToLower());
            Leds.LED_StallStat.Visibility = _StallCfgSupported ? Visibility.Visible : Visibility.Hidden;
            // With BrakeMode, the brake-lock LED comes first in the info tab and the second LED is
            // the home switch. Without it, the bit-30 LED is relabelled "Brake", uses WhiteRed,
            // and comes first.
            if (CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("BrakeMode".ToLower()))
            {
                Leds.LED_BrakeLock.LedText = "Brake Lock";
                _BrakeLock_Data.SetTooltip(
                    "StatReg[bit_29]; Indicates that the static brake is locked (or in process of locking). When off, the brake is released (or in the process of being released)");
                Leds.LED_HomeSwitch.LedText = "Home switch";
                _HomeSwitch_Data.SetTooltip(
                    "StatReg[bit_30]; Indicates whether the Home input (if defined) is activated");
                _HomeSwitch_Data.LedType = GeneralLed.Type.WhiteYelowNormal;
                // _InfoLeds is the same list object as tab 3 of _ListOfLedsLists, so this swap
                // reorders the info tab; SwitchLedsTab below redraws it.
                _InfoLeds[1] = Leds.LED_HomeSwitch;
                _InfoLeds[0] = Leds.LED_BrakeLock;
            }
            else
            {
                Leds.LED_BrakeLock.LedText = "Brake rls req.";
                _BrakeLock_Data.SetTooltip(
                    "StatReg[bit_29]; Indicates that there is a request to release the static brake, and now needs to wait for the brake response time");
                Leds.LED_HomeSwitch.LedText = "Brake";
                _HomeSwitch_Data.SetTooltip(
                    "StatReg[bit_30]; Indicates that the static brake is released");
                _HomeSwitch_Data.LedType = GeneralLed.Type.WhiteRed;
                _InfoLeds[0] = Leds.LED_HomeSwitch;
                _InfoLeds[1] = Leds.LED_BrakeLock;
            }
            // Only the label and tooltip change; the bits read stay 11 and 12.
            if (CommAPIWrapper.IdentityContainer.PwrTempMergedWithBoardTemp)
            {
                Leds.LED_PwrTempWarn.LedText = "Unit Temp.";
                Leds.LED_PwrTempWarn.ToolTip =
                    "StatReg[bit_11,12]; Indicates, by colors, if the unit temperature (either PwrTemp or BoardTemp) is near its limits. Refer to the manual for details";
            }
            else
            {
                Leds.LED_PwrTempWarn.LedText = "Power Temp.";
                Leds.LED_PwrTempWarn.ToolTip =
                    "StatReg[bit_11,12]; Indicates, by colors, if the power unit temperature is near its limit. Refer to the manual for details";
            }
            #endregion

            #region Inits
            // Restores the saved tab, defaulting to 0 when the setting cannot be read. If the
            // saved tab is HW protect (4) and the unit lacks HWProtectBits, it falls back to tab 0
            // so an absent tab is not opened.
            var tabIdx =
                SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("StatusesEmbeddedInTools_ActiveTab", 0);
            if (tabIdx == SG_HWProtect.TabIdx && !CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("HWProtectBits".ToLower()))
                tabIdx = 0;//if no HWProtectBits available, take the first tab.
            UnitStatHandler.SetUnitStatState(CommAPIWrapper.IdentityContainer.UnitStat,
                CommAPIWrapper.IdentityContainer.IsCiMaster, TBLOCK_BadFPGA);
            // SwitchLedsTab also writes the index back to the settings.
            SwitchLedsTab(tabIdx);

            LBL_Axis.Content = AxisHelper.AxisPostfix;

            // Builds the list the handler receives below, including the optional entries chosen by
            // the support flags.
            InitCommandList();
            IsEnabled = true;
            #endregion

            // The Axis setter also updates the handler's axis before the handler's Connect call
            // runs.
            Axis = axis;
            _StatusHandler.Connect(axis, _StatusCommands);
        }

        public void Disconnect()
        {
            // Undoes the per-unit tooltips written by SetTooltip in Connect.
            foreach (var generalLed in _StatRegLeds)
                generalLed.RestoreTooltip();
            _StatusHandler.Disconnect(true);
            // By now the TextChanged handlers are attached, so clearing the boxes also resets the
            // labels derived from them; for example, emptying _OperationModeTB empties
            // TBOX_OperMode.
            HideStatuses();
        }
        #endregion

        #region HelperMethods
        /// <summary>
        /// Motor type 6 switches the display to the position reference. Type 6 gives "Pos. Ref.:",
        /// PosRef, and a visible stall LED if StallCfg is supported; any other or empty value gives
        /// "Position", Pos, and a hidden stall LED. The UI changes go through Dispatcher.Invoke,
        /// then the simulation/homing label is recomputed.
        /// </summary>
        private void MotorTypeChanged(object s, TextChangedEventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                var isPosRef = _MotorTypeTB.Value == 6;
                TBLOCK_Position.Text = isPosRef ? "Pos. Ref.:" : "Position";
                _PosPosRef.SetMessage( isPosRef ? "PosRef" : "Pos");
                
                // Refreshes the Position box's tooltip for the mnemonic now set on _PosPosRef.
                Services.HandleControlTooltip(_PosPosRef.Message,_PosPosRef.UiControl,false,null,false);

                Leds.LED_StallStat.Visibility =
                    _StallCfgSupported && isPosRef ? Visibility.Visible : Visibility.Hidden;
            }));
            SetSimHomTrckState(s, e);
        }

        /// <summary>
        /// Shared by the MotorType, HomingOn and PTPKeepMoving boxes, so a change in any of the
        /// three recomputes the label from all three current values.
        /// </summary>
        private void SetSimHomTrckState(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            StatusConverter.SetSimHomTrckState(_MotorTypeTB.Value, _HomingOnTB.Value, _PTPKeepMovingTB.Value, TBLOCK_SimHomTrk);
        }

        private void InitCommandList()
        {
            // Cleared first because Connect can run again on the same control.
            _StatusCommands.Clear();

            TBOX_MotionStatus.IsEnabled = true;
            _StatusCommands.Add(_PosPosRef);
            _StatusCommands.Add(new MsgToControlArgs("MapType", _MapTypeSITB));
            _StatusCommands.Add(new MsgToControlArgs("PosErr", TBOX_PositionError));
            _StatusCommands.Add(new MsgToControlArgs("Vel[1]", TBOX_Velocity));
            _StatusCommands.Add(new MsgToControlArgs("MotorCurr", TBOX_MotorCurrent));
            _StatusCommands.Add(new MsgToControlArgs("MotorType", _MotorTypeTB));
            _StatusCommands.Add(new MsgToControlArgs("AmpType", _AmpTypeSITB));
            _StatusCommands.Add(new MsgToControlArgs("MotorOn", _MotorOnTB));
            _StatusCommands.Add(new MsgToControlArgs("PTPKeepMoving", _PTPKeepMovingTB));
            // Polled only when supported; otherwise OperationModeTBOnTextChanged assumes source 0.
            if (_CurrCmdSrcSupported)
                _StatusCommands.Add(new MsgToControlArgs("CurrCmdSrc", _CurrCmdSrcTB));
            _StatusCommands.Add(new MsgToControlArgs("OperationMode", _OperationModeTB));
            _StatusCommands.Add(new MsgToControlArgs("MotionStat", TBOX_MotionStatus));
            _StatusCommands.Add(new MsgToControlArgs("ConFlt", _ConFltSITB));
            _StatusCommands.Add(new MsgToControlArgs("MotorReason", _MotorReasonSITB));
            _StatusCommands.Add(new MsgToControlArgs("MotionReason", TBOX_LastMotionEndedDueTo));
            _StatusCommands.Add(new MsgToControlArgs("AutoGOn", TBOX_AutoGain));
            _StatusCommands.Add(new MsgToControlArgs("AutoGMode", TBOX_AutoTune));
            _StatusCommands.Add(new MsgToControlArgs("ScheduleSet", TBOX_ActiveCtrlSet));
            _StatusCommands.Add(new MsgToControlArgs("OpenLoopOn", _OpenLoopOnTB));
            _StatusCommands.Add(new MsgToControlArgs("GantryOn", _GantryOnTB, "A"));
            _StatusCommands.Add(new MsgToControlArgs("HomingOn", _HomingOnTB));
            _StatusCommands.Add(new MsgToControlArgs("InjectType", _InjectTypeTB));
            // BurnInMode is added only when the message container returns data for it.
            if (CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("BurnInMode") != null)
                _StatusCommands.Add(new MsgToControlArgs("BurnInMode", _BurnInModeSITB));
            Messages.TemperatureStatuses.InitTemperatureStatuses(_StatusCommands, TBOX_BoardTemp, TBOX_PwrTemp,
                TBOX_MotorTemp);
            // InitHwProtectLeds may append the HWProtectBits entry, so it must run while this list
            // is still being built and before Connect passes it on.
            InitHwProtectLeds();
            InitGeneralLeds();
        }

        private void InitHwProtectLeds()
        {
            // Removed unconditionally first so a repeated Connect never adds the same button
            // twice; a WPF element can have only one parent panel.
            UGRID_Tabs.Children.Remove(SG_HWProtect);
            if (!CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("HWProtectBits".ToLower()))
            {
                Leds.LED_HWProtections.Visibility = Visibility.Hidden;
                // Four tab columns without the HW protect tab, five with it.
                UGRID_Tabs.Columns = 4;
                return;
            }

            Leds.LED_HWProtections.Visibility = Visibility.Visible;
            UGRID_Tabs.Columns = 5;
            UGRID_Tabs.Children.Add(SG_HWProtect);
            //Init data
            _StatusCommands.Add(new MsgToControlArgs("HWProtectBits", _HWProtectBitsSITB));
            Leds.InitHwProtectLeds();
            _HWProtectBitsSITB.Value = -1;
        }

        /// <summary>
        /// Rebuilds the non-StatReg LEDs the handler polls. A supported mnemonic gets a GeneralLed
        /// and the initial color; an unsupported one gets the disabled color and no entry.
        /// </summary>
        private void InitGeneralLeds()
        {
            _GeneralLeds.Clear();
            AddGeneralLedIfExists(Leds.LED_UserMode, "UserMode", GeneralLed.Type.WhiteOrange);
            AddGeneralLedIfExists(Leds.LED_InTarget, "InTargetStat", GeneralLed.Type.InTarget);
            AddGeneralLedIfExists(Leds.LED_UPAutoExec, "AutoExec", GeneralLed.Type.WhiteOrange);
            // An index of 1 makes the polled name "ErrLog[1]".
            AddGeneralLedIfExists(Leds.LED_ErrLogNotEmpty, "ErrLog", GeneralLed.Type.WhiteYelowNormal, 1);

            const string tooltip = "Not supported";
            bool isExists;
            // Prefers ProgStatAll, then falls back to UProgErr[1]; with neither, the LED reads
            // "Not supported" and is shown disabled.
            if (CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("ProgStatAll".ToLower()))
            {
                isExists = true;
                Leds.LED_UProgErr.LedText = "U.P. status";
                Leds.LED_UProgErr.ToolTip =
                    "ProgStatAll; Indicates the status of all user program threads";
                _GeneralLeds.Add(new GeneralLed(Leds.LED_UProgErr, GeneralLed.Type.ProgStatAll, "ProgStatAll"));
            }
            else if (CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("UProgErr".ToLower()))
            {
                isExists = true;
                Leds.LED_UProgErr.LedText = "U.P. error";
                Leds.LED_UProgErr.ToolTip = "UProgErr[1]; Indicate if user program error occurred";
                _GeneralLeds.Add(new GeneralLed(Leds.LED_UProgErr, GeneralLed.Type.WhiteRed, "UProgErr[1]"));
            }
            else
            {
                isExists = false;
                Leds.LED_UProgErr.LedText = "U.P. status";
                Leds.LED_UProgErr.ToolTip = tooltip; 
            }
            Leds.LED_UProgErr.LedColor = isExists? GeneralLed.InitialLedColor : GeneralLed.DisabledLedColor;
        }

        /// <summary>
        /// Only positive indexes are appended, so the default -1 and also 0 keep the bare name. For
        /// example, "UserMode" stays "UserMode", while idx 2 on "ErrLog" gives "ErrLog[2]".
        /// </summary>
        private void AddGeneralLedIfExists(Led led, string param, GeneralLed.Type type,
            int idx = -1 /*no index default*/)
        {
            var isExists = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains(param.ToLower());
            led.LedColor = isExists ? GeneralLed.InitialLedColor : GeneralLed.DisabledLedColor;
            if (isExists)
                _GeneralLeds.Add(new GeneralLed(led, type,
                    idx > 0 ? $"{param}[{idx}]" : param));
        }
        #endregion
        #region GuiMethods
        /// <summary>
        /// Exactly one of the two is visible: the statuses canvas while refresh is enabled, the
        /// notice while it is disabled.
        /// </summary>
        private void StatusRefreshEnableChanged(bool isEnabled)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CANVAS_Statuses.Visibility = isEnabled ? Visibility.Visible : Visibility.Hidden;
                CTRLS_Notice.Visibility = isEnabled ? Visibility.Hidden : Visibility.Visible;
            }));
        }

        /// <summary>
        /// First resets the view: hides the info texts, empties the grid and clears every active
        /// border. An index outside 0 to 4 leaves that empty state, marks no tab, and saves
        /// nothing.
        /// </summary>
        private void SwitchLedsTab(int tabIdx)
        {
            CANVAS_InfoTexts.Visibility = Visibility.Hidden;
            UGRID_Leds.Children.Clear();
            foreach (var button in _StatusTabButtons)
                button.ActiveBorderVisibility = Visibility.Hidden;
            if (tabIdx < 0 || tabIdx >= _ListOfLedsLists.Count)
                return;
            foreach (var led in _ListOfLedsLists[tabIdx])
                UGRID_Leds.Children.Add(led);
            _StatusTabButtons[tabIdx].ActiveBorderVisibility = Visibility.Visible;
            // The info texts appear only alongside the info tab.
            if (tabIdx == SG_Info.TabIdx)
                CANVAS_InfoTexts.Visibility = Visibility.Visible;
            SettingsHandler.Instance.SetSettingsData("StatusesEmbeddedInTools_ActiveTab", tabIdx.ToString());
        }

        /// <summary>
        /// Recounts each tab list that contains the LED, so a LED present in two lists updates both
        /// tab buttons.
        /// </summary>
        private void AnyLED_OnColorChangedEventHandler(Led senderLed)
        {
            #region Notifications
            for (var j = 0; j < _ListOfLedsLists.Count; j++)
            {
                var relevantLedsList = _ListOfLedsLists[j];
                if (!relevantLedsList.Contains(senderLed)) continue;

                // Counts LEDs neither initial nor disabled, skipping UserMode, InTarget and
                // UPAutoExec entirely, and UProgErr when yellow or dark green. For example, if two
                // warnings LEDs are lit and the rest are initial, SG_Warnings gets 2 and turns
                // orange.
                var ledCount =
                    relevantLedsList.Count(
                        led =>
                            !led.LedColor.Equals(GeneralLed.InitialLedColor) &&
                            !led.LedColor.Equals(GeneralLed.DisabledLedColor) && led != Leds.LED_UserMode &&
                            led != Leds.LED_InTarget && led != Leds.LED_UPAutoExec &&
                            (led != Leds.LED_UProgErr ||
                             (!led.LedColor.Equals(Commons.CLR_Yellow) && !led.LedColor.Equals(Commons.CLR_GreenDark)))
                        );
                _StatusTabButtons[j].NumOfNotifications = ledCount;
                _StatusTabButtons[j].StatusColor = _ListOfColors[j];
            }
            #endregion
        }
        #endregion
        /// <summary>
        /// Wired to both the OperationMode and CurrCmdSrc boxes. Only mode 1 uses a command source:
        /// 0 when CurrCmdSrc is unsupported, otherwise the parsed value. Every other mode passes 0,
        /// and unparsable mode text clears the field.
        /// </summary>
        private void OperationModeTBOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            if (!NumbersHelper.TryParseDisplayInt(_OperationModeTB.Text, out int operMode))
            {
                TBOX_OperMode.Text = "";
                return;
            }            
            if (operMode == 1)//current command mode.
            {
                int currCMdSrc;
                if (!_CurrCmdSrcSupported)
                    currCMdSrc = 0;
                else if (!NumbersHelper.TryParseDisplayInt(_CurrCmdSrcTB.Text, out currCMdSrc))
                    currCMdSrc = 666;
                TBOX_OperMode.Text = StatusTexts.GetOperationModeText(operMode, currCMdSrc);
                return;
            }

            TBOX_OperMode.Text = StatusTexts.GetOperationModeText(operMode, 0);

        }

        /// <summary>
        /// Wired to both the InjectType and OpenLoopOn boxes. Unparsable InjectType hides the label
        /// outright. A nonzero OpenLoopOn shows "Open Loop!" whatever the inject type. Otherwise
        /// the label shows "Injection On!" only for a nonzero inject type; for example, InjectType
        /// 0 with OpenLoopOn 1 shows "Open Loop!".
        /// </summary>
        private void InjectTypeTB_OnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            if (!NumbersHelper.TryParseDisplayInt(_InjectTypeTB.Text, out int injectType))
            {
                TBLOCK_InjectionOn.Visibility = Visibility.Hidden;
                return;
            }

            // OpenLoopOn uses plain int.TryParse, so empty or non-numeric text counts the same as
            // 0.
            if (!int.TryParse(_OpenLoopOnTB.Text, out int openLoopOn) || openLoopOn == 0)
            {
                if (injectType == 0)
                {
                    TBLOCK_InjectionOn.Visibility = Visibility.Hidden;
                    return;
                }

                TBLOCK_InjectionOn.Text = "Injection On!";
                TBLOCK_InjectionOn.ToolTip =
                    "InjectType; Indicates that injection of tuning/identification signal is activated. Remove it by InjectType=0 for normal operation";
            }
            else
            {
                TBLOCK_InjectionOn.Text = "Open Loop!";
                TBLOCK_InjectionOn.ToolTip =
                    "OpenLoopOn; Indicates that open loop is active. Remove it by OpenLoopOn=0 for normal operation";
            }
            TBLOCK_InjectionOn.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Wired to both boxes; the helper combines ConFlt and MotorReason into one text, tooltip
        /// and foreground, which are then applied on the UI thread.
        /// </summary>
        private void ConFltAndMotorReason_OnTextChanged(object s, TextChangedEventArgs e)
        {
            Messages.MessageHandler.HandleConFltHelper(_ConFltSITB.Text, _MotorReasonSITB.Text, out var conFltFullText,
                out var toolTip, out var fg);
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                TBOX_ConFlt.Text = conFltFullText;
                TBOX_ConFlt.ToolTip = toolTip;
                TBOX_ConFlt.Foreground = fg;
            }));
        }
        /// <summary>
        /// An invalid value resets the summary LED and every HW protect LED to the initial color. A
        /// valid one decodes the bits together with the current AmpType value.
        /// </summary>
        private void HWProtectBitsSITB_OnTextChanged(object s, TextChangedEventArgs e)
        {
            if (!_HWProtectBitsSITB.IsValid)
            {
                Leds.LED_HWProtections.LedColor = GeneralLed.InitialLedColor;
                foreach (var led in _HwProtect)
                    led.LedColor = GeneralLed.InitialLedColor;
            }
            else
            {
                Leds.SetHWProtectBits(_HWProtectBitsSITB.Value, _AmpTypeSITB.Value);
            }
        }

        /// <summary>
        /// The gantry label shows only when GantryOn is exactly "1" and the axis is A or B.
        /// </summary>
        private void GantryOnTB_OnTextChanged(object s, TextChangedEventArgs e)
        {
            TBLOCK_GantryMode.Visibility = _GantryOnTB.Text == "1" && (Axis == "A" || Axis == "B")
                ? Visibility.Visible
                : Visibility.Hidden;
        }

        /// <summary>
        /// Returns every derived label to hidden and every value box to empty.
        /// </summary>
        private void HideStatuses()
        {
            TBLOCK_InjectionOn.Visibility = Visibility.Hidden;
            _BurnInModeSITB.Text = "";
            // Collapsed after the clear above, so it stays collapsed whatever the BurnInMode
            // handler does with the empty value.
            TBLOCK_BurnInMode.Visibility = Visibility.Collapsed;
            TBLOCK_SaturationWarnBlink.Visibility = Visibility.Hidden;
            TBLOCK_SaturationWarnConst.Visibility = Visibility.Hidden;
            TBLOCK_MotorOn.Visibility = Visibility.Hidden;
            TBLOCK_SimHomTrk.Visibility = Visibility.Hidden;
            TBLOCK_GantryMode.Visibility = Visibility.Hidden;
            TBLOCK_BadFPGA.Visibility = Visibility.Hidden;
            TBLOCK_UPRunning.Visibility = Visibility.Hidden;

            TBOX_ConFlt.Text = "";
            TBLOCK_MapType.Text = "";
            TBOX_BoardTemp.Text = "";
            TBOX_PwrTemp.Text = "";
            TBOX_MotorTemp.Text = "";
            _MotorOnTB.Text = "";
            _MotorTypeTB.Text = "";
            _HomingOnTB.Text = "";
            _PTPKeepMovingTB.Text = "";
            _OperationModeTB.Text = "";
            _CurrCmdSrcTB.Text = "";
            _InjectTypeTB.Text = "";
            _OpenLoopOnTB.Text = "";
            _GantryOnTB.Text = "";
            _ConFltSITB.Text = "";
            _MotorReasonSITB.Text = "";
            _HWProtectBitsSITB.Text = "";
            _MapTypeSITB.Text = "";
        }
    }

    /// <summary>
    /// The name the extended status window (FloatingExtendedStat) gives the axis status panel.
    /// </summary>
    public class ExtendedStatusControl : CustomStatusControl
    {
    }
}
