/*
 * Builds the panel that sets how the drive switches between position mode and force mode, or
 * current mode when there is no force sensor. Initialize stores the axis and the sensor case,
 * relabels the controls, and binds the switching thresholds. It adds the retract and
 * position-threshold settings only when the controller defines them. The mode buttons send GoTo
 * commands to the stored axis, and two small handlers swap between the mode view and an info view.
 * ForceTuning reads this panel's two mode-switch position text boxes to show live statuses.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using GeneralComms;
using PCSuiteCommons.CustomControls;

namespace TuningLib.Force
{
    public partial class ModeSwitching
    {
        /// <summary>
        /// Target of the GoTo commands; set by Initialize and ChangeAxis, and null before either
        /// runs.
        /// </summary>
        private string _Axis;
        private bool _NoForceSensor;
        private readonly APISendWrapper _SOM = new APISendWrapper();

        /// <summary>
        /// Mnemonic bindings for this panel; only the thresholds with the active prefix are bound.
        /// </summary>
        public List<MsgToControlArgs> Parameters { get; private set; }
        /// <summary>
        /// Snapshot names; unlike Parameters it names both the Curr and Force thresholds, and
        /// CurrCurrTh/CurrCurrThDir, in every case.
        /// </summary>
        public List<string> ParametersS { get; private set; }

        //================================================================================================================
        public ModeSwitching()
        {
            InitializeComponent();
            // The info view starts hidden, so the panel opens on the mode view.
            SP_MoreInfo.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Selects the mnemonic family: noForceSensor gives CurrPosErrTh and GoToCurrMode,
        /// otherwise ForcePosErrTh and GoToForceMode.
        /// </summary>
        private string ModePrefix => _NoForceSensor ? "Curr" : "Force";
        private string ModeType => _NoForceSensor ? "Current" : "Force";

        //================================================================================================================
        public void Initialize(string axis, bool noForceSensor)
        {
            _Axis = axis;
            _NoForceSensor = noForceSensor;

            var modeType = ModeType;

            // The current-threshold row shows only without a force sensor, matching the CurrCurrTh
            // bindings added below.
            DP_CurrCurrTh.Visibility = noForceSensor ? Visibility.Visible : Visibility.Collapsed;

            TBLOCK_Note.Text =
                "Switching can be performed also by rising (to Position mode) or falling (to " + modeType +
                " mode) of a discrete input. User can set this special discrete input functionality at I/O's Discrete Inputs.";
            LBL_Direction1.Content = "Pos. Mode -> " + modeType + " Mode";
            LBL_Direction2.Content = modeType + " Mode -> Pos. Mode";
            BTN_ToForce.Content = "Go To " + modeType + " Mode";
            BTN_ToForce.ToolTip = "Switch to " + modeType + " Operation Mode now";
            SITB_PosErrTh.ToolTip =
                "Position error to reach for automatic switching to " + modeType + " mode.\n" +
                "0 value to avoid this type of switching.\nPositive or negative values define direction of threshold";

            // Rebuilt on every call, so the optional retract and position entries are never added
            // twice.
            ParametersS = new List<string>
            {
                "CurrPosErrTh",
                "ForcePosErrTh",
                "CurrAInTh",
                "ForceAInTh",
                "PosPosFlag",
                "PosPosTh",
                "BeginOnToPos",
                "CurrCurrTh",
                "CurrCurrThDir",
            };

            // SITB_PosErrTh and SITB_ForceFbTh bind to whichever prefix is active; the other
            // prefix's thresholds get no control.
            Parameters = new List<MsgToControlArgs>
            {
                new MsgToControlArgs(ModePrefix + "PosErrTh", SITB_PosErrTh),
                new MsgToControlArgs(ModePrefix + "AInTh",    SITB_ForceFbTh),
                new MsgToControlArgs("PosPosFlag",            CBOX_PosPosFlag),
                new MsgToControlArgs("PosPosTh",              SITB_PosThToSwitch),
                new MsgToControlArgs("BeginOnToPos",          CHECKB_AutoBeginMotion),
            };

            if (noForceSensor)
            {
                Parameters.Add(new MsgToControlArgs("CurrCurrTh",   SITB_CurrCurrTh));
                Parameters.Add(new MsgToControlArgs("CurrCurrThDir",CBOX_CurrCurrThDir));
            }

            // The RetractTarget check gates both retract mnemonics. An unsupported row is Hidden
            // rather than Collapsed, so it still takes up its layout space.
            var supRetract = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("RetractTarget") != null;
            SP_RetractTo.Visibility = supRetract ? Visibility.Visible : Visibility.Hidden;
            if (supRetract)
            {
                Parameters.Add(new MsgToControlArgs("RetractTarget", SITB_RetractTarget));
                Parameters.Add(new MsgToControlArgs("RetractSpeed",  SITB_RetractSpeed));
                ParametersS.Add("RetractTarget");
                ParametersS.Add("RetractSpeed");
            }

            // The CurrPosTh check gates both position-threshold mnemonics. The direction combo's
            // start index of -1 and default index of 1 are interpreted by MsgToControlArgs.
            var supSwitchByPos = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("CurrPosTh") != null;
            DP_CurrPosTh.Visibility = supSwitchByPos ? Visibility.Visible : Visibility.Collapsed;
            if (supSwitchByPos)
            {
                Parameters.Add(new MsgToControlArgs("CurrPosTh", SITB_CurrPosTh));
                Parameters.Add(new MsgToControlArgs("CurrPosThDir", CBOX_CurrPosThDir) { ComboBoxStartIndex = -1, ComboBoxDefaultIndex = 1 });
                ParametersS.Add("CurrPosTh");
                ParametersS.Add("CurrPosThDir");
            }
        }

        //------------------------------------------------------------------------------
        public void ChangeAxis(string axis)
        {
            // Only the send target changes; the bindings stay as Initialize built them.
            _Axis = axis;
        }

        //------------------------------------------------------------------------------
        private void BTN_GoToForceMode_OnClick(object sender, RoutedEventArgs e)
        {
            _SOM.SendMessage(_Axis, "GoTo" + ModePrefix + "Mode");
        }

        //------------------------------------------------------------------------------
        private void BTN_GoToPositionMode_OnClick(object sender, RoutedEventArgs e)
        {
            _SOM.SendMessage(_Axis, "GoToPosMode");
        }

        //------------------------------------------------------------------------------
        private void CBOX_PosPosFlag_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selecting index 0 disables the threshold box, and any other selection enables it.
            SITB_PosThToSwitch.IsEnabled = CBOX_PosPosFlag.SelectedIndex != 0;
        }

        //------------------------------------------------------------------------------
        private void BTN_ShowMoreInfo_OnClick(object sender, RoutedEventArgs e)
        {
            // Swaps the mode view for the info view; the close handler below reverses the swap.
            SP_Mode.Visibility = Visibility.Hidden;
            SP_MoreInfo.Visibility = Visibility.Visible;
        }

        //------------------------------------------------------------------------------
        private void BTN_CloseMoreInfo_OnClick(object sender, RoutedEventArgs e)
        {
            SP_MoreInfo.Visibility = Visibility.Hidden;
            SP_Mode.Visibility = Visibility.Visible;
        }
    }
}
