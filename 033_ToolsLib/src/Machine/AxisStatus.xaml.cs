/*
 * A WPF user control that shows the live state of one axis: position, position error, velocity,
 * motor current, and colored borders for motion, motor-on/fault state and warnings. Connect builds
 * a list that pairs status parameter names with display controls and hands it to a StatusHandler,
 * which fills those controls. The raw MotionStat, MotionReason, StatReg, ConFlt, ErrLog and
 * MotorOn values land in text boxes created in code, and their change events recompute the border
 * colors and tooltips. SetupData and Axis must be set before Connect, which reads the axis name,
 * decimal places and scale factors. A MaxVel request sent by Connect fills _MaxVel, which
 * SetSpeedColor uses to color the velocity by how close it is to the allowed maximum.
 */
namespace ToolsLib.Machine
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.Windows.Controls;
    using SyvaZo.Services;
    using GeneralComms;
    using GeneralServices;
    using GeneralServices.MUI_Units;
    using MotionLib.MultiAxes;
    using PCSuiteCommons;
    using PCSuiteCommons.CustomControls;
    using StatusesLib;

    #endregion using

    /// <summary>
    /// Interaction logic for AxisStatus.xaml
    /// </summary>
    public partial class AxisStatus : UserControl
    {
        #region Properties

        /// <summary>
        /// On means statuses are currently enabled. Off means they are disabled;
        /// </summary>
        public Action<bool> StatusesEnabledChangd { get; set; }

        /// <summary>
        /// Requests a change to another axis, given by name.
        /// </summary>
        public Action<string> RequestAxisChange { get; set; }

        /// <summary>
        /// Axis name as string
        /// </summary>
        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                // The label shows the axis, so it is kept in step with the stored name used by
                // Connect and ClearErrorLog_Click.
                CTRL_Label.Axis = value;
            }
        }
        
        /// <summary>
        /// Pos / Vel and color settings for this axis.
        /// </summary>
        public MUI_AxisSetup SetupData
        {
            set
            {
                // Kept for Connect and SetSpeedColor; the alias and unit captions are pushed to
                // the UI at once, so this setter must run before Connect.
                _SetupData = value;
                Alias = value.Alias;
                TBLOCK_SpeedUnits.Text = value.Speed.Units;
                TBLOCK_PosUnits.Text = value.Pos.Units;
            }
        }

        /// <summary>
        /// Star, X, Y, Z, etc...
        /// </summary>
        public string Alias { set => CTRL_Label.CustomLabel = value; }

        /// <summary>
        /// Axis postfix string.
        /// </summary>
        public string AxisStr { set => CTRL_Label.AxisStr = value; }

        #endregion Properties
        
        #region Private members

        /// <summary>
        /// Receives the command list in Connect and writes polled values into the listed controls
        /// until Disconnect.
        /// </summary>
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses") { MotionEndedType = MotionReasonTexts.MotionEndedType.Char };
        private readonly List<MsgToControlArgs> _StatusCommands = new List<MsgToControlArgs>();
        /// <summary>
        /// These boxes are fields rather than layout controls; they hold raw register values whose
        /// change events drive the indicator borders.
        /// </summary>
        private readonly SmartIntTextBox _SITB_ConFlt = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_StatReg = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_ErrLog = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_MotorOn = new SmartIntTextBox();
        
        private readonly TextBox _TBOX_MotionReason = new TextBox();
        private readonly TextBox _TBOX_MotionStat = new TextBox();

        private readonly APISendWrapper _GetMaxVel = new APISendWrapper(false);
        private readonly APISendWrapper _ClearErrLog = new APISendWrapper(false);
        private string _Axis;
        private MUI_AxisSetup _SetupData;
        /// <summary>
        /// Stays 0 until the MaxVel reply parses; a failed parse also leaves 0, which SetSpeedColor
        /// treats as unknown.
        /// </summary>
        private int _MaxVel;

        #endregion Private members

        #region Ctor

        /// <inheritdoc />
        public AxisStatus()
        {
            InitializeComponent();

            // Relays the label's request to whoever subscribed on this control; with no subscriber
            // the request is dropped.
            CTRL_Label.RequestAxisChange += axis => RequestAxisChange?.Invoke(axis);

            CTRL_Label.NormalWidth = 335;
            CTRL_Label.SetIsActive(false, false);

            // Relays the handler's enable state to this control's subscriber, if any.
            _StatusHandler.StatusRefreshEnableChanged += isEnabled => StatusesEnabledChangd?.Invoke(isEnabled);
            SDTB_Vel_3.DataChangedEvent += SetSpeedColor;

            _SITB_ConFlt.DataChangedEvent += SITB_ConFltChanged;
            _SITB_MotorOn.DataChangedEvent += SITB_MotorOnChanged;
            _TBOX_MotionStat.TextChanged += TBOX_MotionStatOnTextChanged;
            // The motion tooltip combines MotionStat and MotionReason, so a change to either
            // rebuilds it.
            _TBOX_MotionReason.TextChanged += (sender, args) => SetInMotionTooltip();
            
            _SITB_StatReg.DataChangedEvent += _ => UpdateWarnings();
            // Clearing the error log is offered only while ErrLog is nonzero; the warnings are
            // rebuilt because the warnings line reads ErrLog too.
            _SITB_ErrLog.DataChangedEvent += _ => { MENU_ClearErrLog.IsEnabled = _SITB_ErrLog.Value != 0; UpdateWarnings(); };

            // The reply arrives after the request, so velocity stays blue until a parsable number
            // comes back.
            _GetMaxVel.ServiceEndedEvent += (sender, args) => int.TryParse(args.MsgReceived, out _MaxVel);
        }

        #endregion Ctor

        /// <summary>
        /// Connect the controls to the data source. Must be called after the control has data available.
        /// </summary>
        public void Connect()
        {
            // Sent first so the maximum can arrive while the status polling starts.
            _GetMaxVel.SendMessage(Axis, "MaxVel");
            CTRL_Label.AxisStr = AxisHelper.AxisPostfix;
            // Reads _SetupData, so SetupData must have been assigned before Connect.
            SDTB_Pos.DecPlaces = SDTB_PosErr.DecPlaces = _SetupData.Pos.DecPlaces;
            SDTB_Vel_3.DecPlaces = _SetupData.Speed.DecPlaces;

            // Pos and PosErr share one scaling instruction built from the position factor and
            // decimal places; velocity uses the speed settings.
            MsgToControlArgs.UserStatusInstructions usPos = new MsgToControlArgs.UserStatusInstructions(_SetupData.Pos.Factor, 0, _SetupData.Pos.DecPlacesStr);
            MsgToControlArgs.UserStatusInstructions usVel = new MsgToControlArgs.UserStatusInstructions(_SetupData.Speed.Factor, 0, _SetupData.Speed.DecPlacesStr);

            // Cleared so that calling Connect again does not register every parameter twice.
            _StatusCommands.Clear();
            _StatusCommands.Add(new MsgToControlArgs("Pos"            , SDTB_Pos           ) { UserStatInst = usPos });
            _StatusCommands.Add(new MsgToControlArgs("PosErr"         , SDTB_PosErr        ) { UserStatInst = usPos });
            _StatusCommands.Add(new MsgToControlArgs("Vel[3]"         , SDTB_Vel_3         ) { UserStatInst = usVel });
            _StatusCommands.Add(new MsgToControlArgs("MotorCurr"      , SDTB_MotorCurr     ));
            _StatusCommands.Add(new MsgToControlArgs("MotionReason"   , _TBOX_MotionReason ));
            _StatusCommands.Add(new MsgToControlArgs("MotionStat"     , _TBOX_MotionStat   ));
            _StatusCommands.Add(new MsgToControlArgs("StatReg"        , _SITB_StatReg      ));
            _StatusCommands.Add(new MsgToControlArgs("ConFlt"         , _SITB_ConFlt       ));
            _StatusCommands.Add(new MsgToControlArgs("ErrLog[1]"      , _SITB_ErrLog       ));
            _StatusCommands.Add(new MsgToControlArgs("MotorOn"        , _SITB_MotorOn      ));

            _StatusHandler.Connect(Axis, _StatusCommands);
        }

        /// <summary>
        /// Disconnect the controls.
        /// </summary>
        public void Disconnect()
        {
            // Only the warnings border is reset here; the motion and motor-on borders keep their
            // last colors.
            _StatusHandler.Disconnect(true);
            BRDR_Warnings.Background = System.Windows.Media.Brushes.Transparent;
        }

        /// <summary>
        /// percentUsed compares the velocity with MaxPercent of MaxVel; e.g. Value 950, Factor 1,
        /// MaxVel 1000, MaxPercent 100 gives 95000 / 1000 = 95, which is dark red, while 88 would
        /// be blue and a negative velocity is always blue.
        /// </summary>
        private void SetSpeedColor(SmartDoubleTextBox sdtb)
        {
            if (_MaxVel <= 0) { SDTB_Vel_3.Foreground = Commons.CLR_Blue; return; }
            double percentUsed = (SDTB_Vel_3.Value / _SetupData.Speed.Factor * 100) / (_MaxVel / 100.0 * _SetupData.Speed.MaxPercent);

            if (percentUsed >= 95) { SDTB_Vel_3.Foreground = Commons.CLR_RedDark; return; }
            if (percentUsed >= 90) { SDTB_Vel_3.Foreground = Commons.CLR_Orange ; return; }
            if (percentUsed >= 85) { SDTB_Vel_3.Foreground = Commons.CLR_Yellow ; return; }
                                   SDTB_Vel_3.Foreground = Commons.CLR_Blue;
        }

        private void SITB_ConFltChanged(SmartIntTextBox sitb)
        {
            UpdateWarnings();
            // The motor-on border color depends on ConFlt as well, so it is recomputed on each
            // fault change.
            SITB_MotorOnChanged(_SITB_MotorOn);
        }

        private void SITB_MotorOnChanged(SmartIntTextBox sitb)
        {
            // The ConFlt value supplies both the tooltip text and the border brush.
            string msg = StatusTexts.GetConFltTextAndColor(_SITB_ConFlt.Value, out var brush);
            BRDR_MotorOn.ToolTip = "Indicates whether motor is on and the status of various axis faults.\nNow: " + msg;

            // The border is cleared only when the motor is off and there is no fault; a fault
            // keeps its color even with the motor off.
            if (_SITB_MotorOn.Value == 0 && _SITB_ConFlt.Value == 0) brush = System.Windows.Media.Brushes.Transparent;
            BRDR_MotorOn.Background = brush;
        }

        private void TBOX_MotionStatOnTextChanged(object sender, TextChangedEventArgs e)
        {
            // A text of exactly "###" marks the data as invalid, so both indicators are grayed
            // with the disconnected tooltip.
            if (_TBOX_MotionStat.Text == "###")
            {
                BRDR_InMotion.Background = GeneralLed.DisabledLedColor;
                BRDR_InMotion.ToolTip = "Remote Central-i unit disconnected. Data is invalid.";
                BRDR_MotorOn.Background = GeneralLed.DisabledLedColor;
                BRDR_MotorOn.ToolTip = "Remote Central-i unit disconnected. Data is invalid.";
            }
            else
            {
                // Case-sensitive substring test; any other text leaves the border transparent.
                BRDR_InMotion.Background = _TBOX_MotionStat.Text.Contains("In Motion") ? Commons.CLR_Blue : System.Windows.Media.Brushes.Transparent;
                SetInMotionTooltip();
                // Re-applies the motor-on color, which a previous "###" state had replaced with
                // the disabled color.
                SITB_MotorOnChanged(_SITB_MotorOn);
            }
        }

        private void SetInMotionTooltip() => BRDR_InMotion.ToolTip = "MotionStat; Indicates the motion status; now: " + _TBOX_MotionStat.Text + ";\nReason to end last motion: " + _TBOX_MotionReason.Text;

        /// <summary>
        /// Builds a four-line, tab-aligned tooltip for limits, i2^t, warnings and saturations from
        /// StatReg (warnings also from ErrLog), collecting one brush per line and showing whichever
        /// GetStrongestColor picks.
        /// </summary>
        private void UpdateWarnings()
        {
            System.Windows.Media.Brush[] b = new System.Windows.Media.Brush[4];
            System.Text.StringBuilder txt = new System.Text.StringBuilder();

            txt.Append("Limits:\t\t").Append(WarningsTooltipHandler.GetLimitsTooltipAndColor(_SITB_StatReg.Value, out b[0]));
            txt.Append("\ni2^t:\t\t").Append(WarningsTooltipHandler.Geti2tTooltipAndColor(_SITB_StatReg.Value, out b[1]));
            txt.Append("\nWarnings:\t").Append(WarningsTooltipHandler.GetWarningsTooltipAndColor(_SITB_StatReg.Value, _SITB_ErrLog.Value, out b[2]));
            txt.Append("\nSaturations:\t").Append(WarningsTooltipHandler.GetSaturationsTooltipAndColor(_SITB_StatReg.Value, out b[3]));

            BRDR_Warnings.Background = WarningsTooltipHandler.GetStrongestColor(b);
            BRDR_Warnings.ToolTip = txt.ToString();
        }

        /// <summary>
        /// Only sends the request; the menu item and warnings update once the polled ErrLog value
        /// changes.
        /// </summary>
        private void ClearErrorLog_Click(object sender, System.Windows.RoutedEventArgs e) => _ClearErrLog.SendMessage(Axis, "ClearErr");
    }
}
