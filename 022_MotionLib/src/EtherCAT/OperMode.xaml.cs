/*
 * Displays an EtherCAT drive's operation mode. For the profile position, homing and cyclic sync
 * position modes, it also subscribes a mode-specific set of status values to text boxes through
 * one StatusHandler. SetOperationModeDisplay must be called on each mode change: it drops the
 * previous subscription, resets the panels and connects the new list. The FIFO position type
 * arrives through a hidden text box that drives a combo box. User selections on that combo box are
 * sent back as a FIFOPosType assignment, with a flag suppressing the echo.
 */
using System.Collections.Generic;
using GeneralComms;
using StatusesLib;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MotionLib.EtherCAT
{
    /// <summary>
    /// Interaction logic for OperMode.xaml
    /// </summary>
    public partial class OperMode : UserControl
    {
        /// <summary>
        /// Mode numbers as reported by the drive; ParseOperMode and SetOperationModeDisplay only
        /// recognise these three, anything else shows as unknown.
        /// </summary>
        public const int ProfPos = 1;
        public const int Homing = 6;
        public const int CSP = 8;

        public static string ToolStr { get { return "EtherCAT Monitoring"; } }
        /// <summary>
        /// One handler is shared by every mode; Connect and Disconnect on it swap which of the
        /// bindings below are live.
        /// </summary>
        readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");

        /// <summary>
        /// True while FIFOPosTypeChanged is setting the combo box, so the SelectionChanged handler
        /// does not send the value it just received back out.
        /// </summary>
        bool _Refreshing;
        /// <summary>
        /// Not placed in the layout by this code; it only receives FIFOPosType updates so its
        /// TextChanged event can turn them into a combo box selection.
        /// </summary>
        readonly TextBox _FPT = new TextBox();
        readonly APISendWrapper _SetFIFOPosType = new APISendWrapper(true);
        readonly MsgToControlArgs _TargetPos;
        readonly MsgToControlArgs _ActualPos;
        readonly MsgToControlArgs _ProfileVel;
        readonly MsgToControlArgs _FollowingErr;
        readonly MsgToControlArgs _VelActVal;
        readonly MsgToControlArgs _Accel;
        readonly MsgToControlArgs _Decel;
        readonly MsgToControlArgs _CurrActVal;
        readonly MsgToControlArgs _HomingMethod;
        readonly MsgToControlArgs _HomingSpeedSw;
        readonly MsgToControlArgs _HomingSpeedZr;
        readonly MsgToControlArgs _HomingAccel;
        readonly MsgToControlArgs _FIFOPosType;

        public OperMode()
        {
            InitializeComponent();

            // Binding to the hidden text box rather than the combo box lets FIFOPosTypeChanged
            // check and clamp the number before it becomes a selection.
            _FIFOPosType = new MsgToControlArgs("FIFOPosType", _FPT);
            _FPT.TextChanged += FIFOPosTypeChanged;
            CBOX_FIFOPosType.SelectionChanged += (s, e) =>
            {
                // Sends the selected index as the new value; skipped during refreshes, so only
                // user changes are written.
                if (!_Refreshing) _SetFIFOPosType.SendMessage("A", string.Format("FIFOPosType={0}", CBOX_FIFOPosType.SelectedIndex));
            };

            // Each status element is bound to its text box once here; which ones are active is
            // chosen later, per mode, in SetOperationModeDisplay.
            _TargetPos = new MsgToControlArgs("ECATStats[21]", TBOX_TargetPos);
            _ActualPos = new MsgToControlArgs("ECATStats[22]", TBOX_ActualPos);
            _ProfileVel = new MsgToControlArgs("ECATStats[23]", TBOX_ProfileVel);
            _FollowingErr = new MsgToControlArgs("ECATStats[24]", TBOX_FollowingErr);
            _VelActVal = new MsgToControlArgs("ECATStats[25]", TBOX_VelActVal);
            _Accel = new MsgToControlArgs("ECATStats[26]", TBOX_Accel);
            _Decel = new MsgToControlArgs("ECATStats[27]", TBOX_Decel);
            _CurrActVal = new MsgToControlArgs("ECATStats[28]", TBOX_CurrActVal);
            _HomingSpeedSw = new MsgToControlArgs("ECATStats[29]", TBOX_HomingSpeedSw);
            _HomingSpeedZr = new MsgToControlArgs("ECATStats[30]", TBOX_HomingSpeedZr);
            _HomingAccel = new MsgToControlArgs("ECATStats[31]", TBOX_HomingAccel);
            _HomingMethod = new MsgToControlArgs("ECATStats[32]", TBOX_HomingMethod);
        }

        public void SetOperationMode(int operMode)
        {
            TBOX_OperMode.Text = ParseOperMode(operMode);
        }

        public void SetOperationModeDisplay(int operModeDisp)
        {
            // Dropping the old subscription first stops values for the previous mode from updating
            // hidden boxes, and leaves nothing connected when the new mode is unknown.
            _StatusHandler.Disconnect(true);

            // Start from a baseline where only the common statuses panel is visible; each case
            // then reveals its own panels.
            SP_Statuses.Visibility = Visibility.Visible;
            SP_FIFOPosType.Visibility = Visibility.Collapsed;
            SP_Homing.Visibility = Visibility.Collapsed;
            SP_TargetPos.Visibility = Visibility.Collapsed;
            SP_ProfileVel.Visibility = Visibility.Collapsed;
            SP_FollowingErr.Visibility = Visibility.Collapsed;
            SP_AccelDecel.Visibility = Visibility.Collapsed;

            TBOX_OperModeDisp.Text = ParseOperMode(operModeDisp);
            List<MsgToControlArgs> pubs;
            switch (operModeDisp)
            {
                case ProfPos:
                    pubs = new List<MsgToControlArgs>() { _TargetPos, _ActualPos, _ProfileVel, _FollowingErr, _VelActVal, _Accel, _Decel, _CurrActVal };
                    SP_TargetPos.Visibility = Visibility.Visible;
                    SP_ProfileVel.Visibility = Visibility.Visible;
                    SP_FollowingErr.Visibility = Visibility.Visible;
                    SP_AccelDecel.Visibility = Visibility.Visible;
                    break;

                case Homing:
                    pubs = new List<MsgToControlArgs>() { _ActualPos, _VelActVal, _CurrActVal, _HomingMethod, _HomingSpeedSw, _HomingSpeedZr, _HomingAccel };
                    SP_Homing.Visibility = Visibility.Visible;
                    break;

                case CSP:
                    // Only this mode subscribes FIFOPosType, so the hidden text box and the combo
                    // box are updated only in cyclic sync position mode.
                    pubs = new List<MsgToControlArgs>() { _FIFOPosType, _TargetPos, _ActualPos, _FollowingErr, _VelActVal, _CurrActVal };
                    SP_FIFOPosType.Visibility = Visibility.Visible;
                    SP_TargetPos.Visibility = Visibility.Visible;
                    SP_FollowingErr.Visibility = Visibility.Visible;
                    break;

                default:
                    // Unknown modes hide the whole statuses panel and return before Connect, so no
                    // values are subscribed.
                    SP_Statuses.Visibility = Visibility.Collapsed;
                    return;
            }
            // Connects all of the chosen mode's values under "A", the same target the FIFO
            // position type setter sends to.
            _StatusHandler.Connect("A", pubs);
        }

        public void Disconnect()
        {
            // Stops updates and then blanks both mode texts; a later SetOperationModeDisplay call
            // reconnects.
            _StatusHandler.Disconnect(true);
            ClearUI();
        }

        void FIFOPosTypeChanged(object sender, TextChangedEventArgs e)
        {
            _Refreshing = true;

            int sel;
            if (!int.TryParse(_FPT.Text, out sel))
            {
                // Non-numeric text clears the selection.
                CBOX_FIFOPosType.SelectedIndex = -1;
            }
            else if (sel > (CBOX_FIFOPosType.Items.Count - 2))
            {
                // Values above the second-to-last index select the last item; with four items, 3
                // stays 3 and 7 also becomes 3.
                CBOX_FIFOPosType.SelectedIndex = CBOX_FIFOPosType.Items.Count - 1;
            }
            else
            {
                CBOX_FIFOPosType.SelectedIndex = sel;
            }

            // Cleared last, so later user selections are sent again.
            _Refreshing = false;
        }

        string ParseOperMode(int operMode)
        {
            switch (operMode)
            {
                case ProfPos:
                    return string.Format("{0} - Profile position mode", operMode);
                case Homing:
                    return string.Format("{0} - Homing mode", operMode);
                case CSP:
                    return string.Format("{0} - Cyclic sync position mode", operMode);
            }

            // Any other number, including 0, is shown as unknown together with its value.
            return string.Format("Unknown mode: {0}", operMode);
        }

        void ClearUI()
        {
            TBOX_OperMode.Text = "";
            TBOX_OperModeDisp.Text = "";
            // The mode panels keep the visibility of the last mode, but they sit inside the
            // collapsed statuses panel; SetOperationModeDisplay resets them.
            SP_Statuses.Visibility = Visibility.Collapsed;
        }
    }
}
