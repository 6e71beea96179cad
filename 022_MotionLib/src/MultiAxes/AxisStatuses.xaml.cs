/*
 * Shows the live status of one axis. Connect pairs mnemonics with display controls and hands them,
 * with Axis, to a StatusHandler that fills them in. Some controls are visible text boxes. The rest
 * are SmartIntTextBox fields created in code, whose TextChanged handlers turn raw integers into
 * LED colours, tooltips and status text. Disconnect stops the handler and clears the two motion
 * LEDs. The handler's refresh-enabled changes are passed on through StatusesEnabledChangd.
 */
using System;
using System.Collections.Generic;
using StatusesLib;
using PCSuiteCommons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SyvaZo;
using GeneralComms;
using PCSuiteCommons.CustomControls;

namespace MotionLib.MultiAxes
{
    public partial class AxisStatuses : UserControl
    {
        /// <summary>
        /// Fills the controls registered in Connect with values for Axis and raises
        /// StatusRefreshEnableChanged when refreshing is switched on or off.
        /// </summary>
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses") { MotionEndedType = MotionReasonTexts.MotionEndedType.Usual };

        /// <summary>
        /// Invoked with the handler's refresh-enabled flag; it is hooked to
        /// StatusRefreshEnableChanged in the constructor.
        /// </summary>
        public Action<bool> StatusesEnabledChangd;

        /// <summary>
        /// Axis identifier given to the status handler in Connect, so it must be set before Connect
        /// is called.
        /// </summary>
        public string Axis { get; set; }

        // General
        private readonly SmartIntTextBox _SITB_MotorOn = new SmartIntTextBox();
        /// <summary>
        /// Like the other SmartIntTextBox fields, this box only receives values from the status
        /// handler; the LEDs are driven by its TextChanged handler.
        /// </summary>
        private readonly SmartIntTextBox _SITB_MotionStat = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_ErrLog = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_ConFlt = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_StatReg = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_MotorType = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_HomingOn = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_PTPKeepMoving = new SmartIntTextBox();

        // 3D mapping
        private readonly SmartIntTextBox _SITB_MapType = new SmartIntTextBox();

        // Burn-In
        private readonly SmartIntTextBox _SITB_BurnInMode = new SmartIntTextBox();

        public AxisStatuses()
        {
            InitializeComponent();

            // Starts collapsed; afterwards only StatusConverter.SetBurnInMode, fed by
            // _SITB_BurnInMode, touches it.
            TBLOCK_BurnInMode.Visibility = Visibility.Collapsed;

            _StatusHandler.StatusRefreshEnableChanged += isEnabled => StatusesEnabledChangd?.Invoke(isEnabled);

            // General
            _SITB_MotorOn.TextChanged += SITB_MotorOnOnTextChanged;
            _SITB_MotionStat.TextChanged += SITB_MotionStatOnTextChanged;
            // ErrLog, ConFlt and StatReg share one handler because the fault and warning LEDs are
            // computed from all three, so a change in any of them recomputes all five LEDs.
            _SITB_ErrLog.TextChanged += SITB_StatRegOnTextChanged;
            _SITB_ConFlt.TextChanged += SITB_StatRegOnTextChanged;
            _SITB_StatReg.TextChanged += SITB_StatRegOnTextChanged;
            // TBLOCK_SimHomTrk depends on these three values together, so a change in any of them
            // triggers a full recompute.
            _SITB_MotorType.TextChanged += UpdateSimHomTrk;
            _SITB_HomingOn.TextChanged += UpdateSimHomTrk;
            _SITB_PTPKeepMoving.TextChanged += UpdateSimHomTrk;

            // 3D mapping
            _SITB_MapType.TextChanged += (s, e) => TBOX_MapType.Text = _SITB_MapType.Value == 0 ? "OFF" : $"{_SITB_MapType.Value}D map.";

            // Burn-In
            _SITB_BurnInMode.TextChanged += (s, e) => StatusConverter.SetBurnInMode(_SITB_BurnInMode.Value, TBLOCK_BurnInMode, false);
        }

        public void SetIsActive(bool isActive, bool isShowMotionButtons)
        {
            // The wide layout of 230 is used only when the axis is active and motion buttons are
            // shown; otherwise the width is 95.
            SPANEL_Statuses.Width = isActive && isShowMotionButtons ? 230 : 95;
        }

        public void Connect()
        {
            // Each entry maps a mnemonic to the control that receives its value. Plain TBOX
            // controls show the value directly, while _SITB fields feed the handlers below.
            List<MsgToControlArgs> argsList = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("Pos",             TBOX_Position),
                new MsgToControlArgs("MapType",         _SITB_MapType),
                new MsgToControlArgs("PosErr",          TBOX_PosErr),
                new MsgToControlArgs("Vel[1]",          TBOX_Velocity),
                new MsgToControlArgs("MotorCurr",       TBOX_MotorCurrent),
                new MsgToControlArgs("MotorOn",         _SITB_MotorOn),
                new MsgToControlArgs("MotionStat",      _SITB_MotionStat),
                new MsgToControlArgs("MotionReason",    TBOX_MotionEnded),
                new MsgToControlArgs("ConFlt",          _SITB_ConFlt),
                new MsgToControlArgs("ErrLog[1]",       _SITB_ErrLog),
                new MsgToControlArgs("StatReg",         _SITB_StatReg),
                new MsgToControlArgs("MotorType",       _SITB_MotorType),
                new MsgToControlArgs("HomingOn",        _SITB_HomingOn),
                new MsgToControlArgs("PTPKeepMoving",   _SITB_PTPKeepMoving)
            };

            // BurnInMode is registered only when the messages container knows that mnemonic;
            // otherwise _SITB_BurnInMode never changes and TBLOCK_BurnInMode stays collapsed.
            if (CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("BurnInMode") != null)
            {
                argsList.Add(new MsgToControlArgs("BurnInMode", _SITB_BurnInMode));
            }

            _StatusHandler.Connect(Axis, argsList);
        }

        public void Disconnect()
        {
            _StatusHandler.Disconnect(true);

            // Only the two motion LEDs are reset here. The fault, limit, warning and saturation
            // LEDs keep their last colours.
            LED_MotorOn.Background = Brushes.Transparent;
            LED_InMotion.Background = Brushes.Transparent;
        }

        private void SITB_MotorOnOnTextChanged(object s, TextChangedEventArgs e)
        {
            // Text that does not parse, such as "###", greys the LED and puts the raw text in the
            // tooltip.
            if (!_SITB_MotorOn.IsValid)
            {
                LED_MotorOn.Background = GeneralLed.DisabledLedColor;
                LED_MotorOn.ToolTip = $"MotorOn; Unknown state {_SITB_MotorOn.Text};";
                return;
            }

            // Any positive value lights the LED blue; zero or a negative value leaves it
            // transparent.
            LED_MotorOn.Background = _SITB_MotorOn.Value > 0 ? Commons.CLR_Blue : Brushes.Transparent;
            LED_MotorOn.ToolTip = "MotorOn; Indicates whether motor is on;";
        }

        private void SITB_MotionStatOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            // "###" is treated as the disconnected marker, and both LEDs are greyed, because
            // MotorOn cannot be trusted either.
            if (_SITB_MotionStat.Text == "###")
            {
                LED_InMotion.Background = GeneralLed.DisabledLedColor;
                LED_InMotion.ToolTip = "Remote Central-i unit disconnected. Data is invalid.";
                LED_MotorOn.Background = GeneralLed.DisabledLedColor;
                LED_MotorOn.ToolTip = "Remote Central-i unit disconnected. Data is invalid.";
            }
            else
            {
                // The check is a substring match, so any status text containing "In Motion" lights
                // the LED.
                LED_InMotion.Background = _SITB_MotionStat.Text.Contains("In Motion") ? Commons.CLR_Blue : Brushes.Transparent;
                LED_InMotion.ToolTip = $"MotionStat; Indicates the motion status; now: {_SITB_MotionStat.Text};";
                // Re-runs the MotorOn handler, which ignores its arguments, so the MotorOn LED
                // recovers after being greyed by the disconnected branch.
                SITB_MotorOnOnTextChanged(null, null);
            }
        }

        private void SITB_StatRegOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            // Only StatReg validity is checked; the ErrLog and ConFlt values are used as they are
            // below.
            if (!_SITB_StatReg.IsValid)
            {
                string tooltip = _SITB_StatReg.Text == "###" ? "Remote Central-i unit disconnected. Data is invalid."
                                                             : $"Unknown state ({_SITB_StatReg.Text});";
                LED_Fault.Background = GeneralLed.DisabledLedColor;
                LED_Limits.Background = GeneralLed.DisabledLedColor;
                LED_i2tLimits.Background = GeneralLed.DisabledLedColor;
                LED_Warnings.Background = GeneralLed.DisabledLedColor;
                LED_Saturations.Background = GeneralLed.DisabledLedColor;
                LED_Fault.ToolTip = tooltip;
                LED_Limits.ToolTip = tooltip;
                LED_i2tLimits.ToolTip = tooltip;
                LED_Warnings.ToolTip = tooltip;
                LED_Saturations.ToolTip = tooltip;
                return;
            }

            // Each WarningsTooltipHandler call returns the tooltip and gives the brush through the
            // out parameter. ledColor is reused for every pair, so each Background must be set
            // right after its own call.
            LED_Fault.ToolTip = WarningsTooltipHandler.GetFaultsTooltipAndColor(_SITB_StatReg.Value, _SITB_ConFlt.Value, out Brush ledColor);
            LED_Fault.Background = ledColor;

            LED_Limits.ToolTip = WarningsTooltipHandler.GetLimitsTooltipAndColor(_SITB_StatReg.Value, out ledColor);
            LED_Limits.Background = ledColor;

            LED_i2tLimits.ToolTip = WarningsTooltipHandler.Geti2tTooltipAndColor(_SITB_StatReg.Value, out ledColor);
            LED_i2tLimits.Background = ledColor;

            LED_Warnings.ToolTip = WarningsTooltipHandler.GetWarningsTooltipAndColor(_SITB_StatReg.Value, _SITB_ErrLog.Value, out ledColor);
            LED_Warnings.Background = ledColor;

            LED_Saturations.ToolTip = WarningsTooltipHandler.GetSaturationsTooltipAndColor(_SITB_StatReg.Value, out ledColor);
            LED_Saturations.Background = ledColor;
        }

        private void UpdateSimHomTrk(object s, TextChangedEventArgs e)
        {
            // Recomputes the combined text from the current values of all three boxes, whichever
            // one changed.
            StatusConverter.SetSimHomTrckState(_SITB_MotorType.Value, _SITB_HomingOn.Value, _SITB_PTPKeepMoving.Value, TBLOCK_SimHomTrk);
        }
    }
}
