/*
 * Shows one axis's label next to three status LEDs: the scheme status, the active/idle state and
 * the mode. The constructor makes the control its own DataContext so the XAML binding on Axis
 * resolves, and it subscribes to the shared DCModeManager so mode changes for this axis recolor
 * the mode LED. Callers push the scheme status through SetStatusLed and the active/idle state
 * through the ActiveIdleState setter; each picks an LED color and a localized tooltip.
 * SetIsSelected changes the label's highlight, and clicking the label reports the axis through
 * TargetAxisSelectedEvent.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using SyvaZo.Services.ParamInfo;
using DrawControl.Enums;
using QualaTix;
using PCSuiteControls;
using PCSuiteCommons;
using DrawControl.Modes.General;

namespace DrawControl
{
    public partial class DCStatusLed : StyledUserControl, INotifyPropertyChanged
    {
        #region Local Variables ...
        /// <summary>
        /// Starts at the enum's default value. Because the setter skips equal values, assigning
        /// that default first leaves the active/idle LED uncolored.
        /// </summary>
        private SchemeActiveIdleState _ActiveIdleState;
        private string                _Axis;
        #endregion

        #region Properties

        /// <summary>
        /// Invoked with Axis when the axis label is clicked; nothing happens if no handler is
        /// assigned.
        /// </summary>
        public Action<string> TargetAxisSelectedEvent { get; set; }

        /// <summary>
        /// Holds the last state passed to SetStatusLed and keeps the enum default until the first
        /// call.
        /// </summary>
        public SchemeState       SchemeCurrentState { get; private set; }

        /// <summary>
        /// Gets or sets the state of the scheme active idle.
        /// </summary>
        /// <value>
        /// The state of the scheme active idle.
        /// </value>
        public SchemeActiveIdleState ActiveIdleState
        {
            get => _ActiveIdleState;
            set
            {
                // An equal value returns early, so the LED is redrawn only when the state actually
                // changes.
                if (_ActiveIdleState == value)
                    return;

                _ActiveIdleState = value;
                UpdateActiveIdleLed();
            }
        }

        /// <summary>
        /// Gets or sets the axis.
        /// </summary>
        /// <value>
        /// The axis.
        /// </value>
        public string Axis
        {
            get => _Axis;
            set
            {
                // Raises Axis on every assignment, even an unchanged one, which refreshes the
                // bound label text.
                _Axis = value;
                OnPropertyChanged("Axis");
            }
        }

        #endregion

        /// <summary>
        /// Built again on each read from the current Axis, so a tooltip reflects the axis at the
        /// moment it is assigned.
        /// </summary>
        private string ActiveIdleLedNormalTooltip => Local.Format(Local.DCStatusLed_ActiveIdleLedNormalTooltip, Axis, "DrawSignals", Axis, "DrawMode", Axis, "DrawIdle");
        private string ActiveIdleLedErrorTooltip => Local.Format(Local.DCStatusLed_ActiveIdleLedErrorTooltip, Axis, "DrawSignals", Axis, "DrawMode", Axis, "DrawIdle");

        #region Constructor & Init
        /// <summary>
        /// Initializes a new instance of the <see cref="DCStatusLed"/> class.
        /// </summary>
        public DCStatusLed(string axis)
        {
            InitializeComponent();
            DataContext = this;
            Axis = axis;

            // The tooltip string is fixed here, so later Axis changes reach this LED only when
            // UpdateActiveIdleLed runs again.
            LED_ActiveIdle.ToolTip = ActiveIdleLedNormalTooltip;
            LED_Mode.ToolTip = Local.DCStatusLed_ModeTooltip;

            // The thick border is blue from the start and is only shown or hidden by
            // SetIsSelected.
            BORDER_Axis_2.BorderBrush = Commons.CLR_Blue;

            // Every instance gets mode changes for all axes and filters them in OnDCModeChanged.
            DCModeManager.Instance.DCModeChanged += OnDCModeChanged;
        }

        #endregion

        private void OnDCModeChanged(DCModes mode, string schemeAxis)
        {
            if (Axis != schemeAxis)
                return;

            // Tune turns the mode LED dark green; every other mode turns it white.
            LED_Mode.LedColor = mode == DCModes.Tune ? Commons.CLR_GreenDark : Brushes.White;
        }

        public void SetStatusLed(SchemeState state, int drawStat4)
        {
            // The state is stored before the switch, so SchemeCurrentState changes even for a
            // state the switch doesn't handle, which leaves the LED as it was.
            SchemeCurrentState = state;

            switch (SchemeCurrentState)
            {
                case SchemeState.NoDCC:
                    // The fallback shows the raw code, e.g. "Unknown (7)" when 7 has no entry in
                    // index 4 of DrawStat.
                    var drawStatDesc = $"Unknown ({drawStat4})";
                    if (ParametersInfoDB.Instance.TryGetParamInfo("DrawStat").Indexes[4].Values.ContainsKey(drawStat4))
                        drawStatDesc = ParametersInfoDB.Instance.TryGetParamInfo("DrawStat").Indexes[4].Values[drawStat4].Desc;

                    LED_Status.LedColor = Commons.CLR_Yellow;
                    // Tooltip arguments come in axis and parameter-name pairs, and ToAxisIdx(Axis)
                    // + 1 gives a one-based axis number.
                    LED_Status.ToolTip = Local.Format(Local.DCStatusLed_NoDCC_Tooltip, Axis, "DrawStat", Axis, "DrawStat", SyvaZo.Services.SyvaZoAxisHelper.ToAxisIdx(Axis) + 1, Axis, "DrawStat", Axis, "DrawMode", drawStatDesc);
                    break;
                case SchemeState.DCCExistEmptyFunc:
                    LED_Status.LedColor = Brushes.White;
                    LED_Status.ToolTip = Local.Format(Local.DCStatusLed_DCCExistEmptyFunc_Tooltip, Axis, "DrawStat", Axis, "DrawStat", SyvaZo.Services.SyvaZoAxisHelper.ToAxisIdx(Axis) + 1, Axis, "DrawMode");
                    break;
                case SchemeState.DCCExistWithFunc:
                    LED_Status.LedColor = Commons.CLR_Blue;
                    LED_Status.ToolTip = Local.Format(Local.DCStatusLed_DCCExistWithFunc_Tooltip, Axis, "DrawStat", Axis, "DrawStat", SyvaZo.Services.SyvaZoAxisHelper.ToAxisIdx(Axis) + 1, Axis, "DrawMode");
                    break;
                case SchemeState.UsingDCC:
                    LED_Status.LedColor = Commons.CLR_GreenDark;
                    LED_Status.ToolTip = Local.Format(Local.DCStatusLed_UsingDCC_Tooltip, Axis, "DrawStat", Axis, "DrawStat", SyvaZo.Services.SyvaZoAxisHelper.ToAxisIdx(Axis) + 1, Axis, "DrawMode");
                    break;
                case SchemeState.WrongConfigForDCC:
                    LED_Status.LedColor = Commons.CLR_Orange;
                    LED_Status.ToolTip = Local.Format(Local.DCStatusLed_WrongConfigForDCC_Tooltip, Axis, "MotorType", Axis, "AmpType", Axis, "StatReg", Axis, "DrawStat", Axis, "DrawStat", SyvaZo.Services.SyvaZoAxisHelper.ToAxisIdx(Axis) + 1, Axis, "DrawMode");
                    break;
                case SchemeState.UsingNone:
                    LED_Status.LedColor = Commons.CLR_RedDark;
                    LED_Status.ToolTip = Local.Format(Local.DCStatusLed_UsingNone_Tooltip, Axis, "DrawStat", Axis, "DrawStat", SyvaZo.Services.SyvaZoAxisHelper.ToAxisIdx(Axis) + 1, Axis, "DrawMode");
                    break;
                case SchemeState.Error:
                    LED_Status.LedColor = Commons.CLR_RedDark;
                    LED_Status.ToolTip = Local.Format(Local.DCStatusLed_Error_Tooltip, Axis, "DrawStat", Axis, "DrawStat", SyvaZo.Services.SyvaZoAxisHelper.ToAxisIdx(Axis) + 1, Axis, "DrawMode");
                    break;
            }
        }

        private void UpdateActiveIdleLed()
        {
            // The normal tooltip is restored first, so leaving Error also drops the error tooltip.
            // Only the Error case replaces it.
            LED_ActiveIdle.ToolTip = ActiveIdleLedNormalTooltip;
            switch (ActiveIdleState)
            {
                case SchemeActiveIdleState.NoValidDCC:
                    LED_ActiveIdle.LedColor = Commons.CLR_Yellow;
                    break;
                case SchemeActiveIdleState.DCCExistOnIdle:
                    LED_ActiveIdle.LedColor = Brushes.White;
                    break;
                case SchemeActiveIdleState.ForcedOnIdle:
                    LED_ActiveIdle.LedColor = Commons.CLR_Orange;
                    break;
                case SchemeActiveIdleState.DCCExistNotIdle:
                    LED_ActiveIdle.LedColor = Commons.CLR_GreenDark;
                    break;
                case SchemeActiveIdleState.Error:
                    LED_ActiveIdle.LedColor = Commons.CLR_RedDark;
                    LED_ActiveIdle.ToolTip = ActiveIdleLedErrorTooltip;
                    break;
            }
        }

        public void SetIsSelected(bool isSelected)
        {
            TBLOCK_Axis.Foreground = isSelected ? Commons.CLR_Blue : Brushes.Black;
            BORDER_Axis_1.BorderBrush = isSelected ? Commons.CLR_Blue : Brushes.Black;
            // Selection shows the blue thick border over the thin one. Hidden keeps the border's
            // space in the grid cell.
            BORDER_Axis_2.Visibility = isSelected ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        }

        private void LBL_Axis_OnMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TargetAxisSelectedEvent?.Invoke(Axis);
        }

        /// <summary>
        /// Because INotifyPropertyChanged is listed on this class, bindings that subscribe through
        /// the interface attach to this event, which OnPropertyChanged raises.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
