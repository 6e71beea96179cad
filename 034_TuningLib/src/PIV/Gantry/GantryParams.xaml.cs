/*
 * Provides the non-scheduling gantry parameter panel. It exposes its five action buttons for the
 * host page to wire, and it relabels the gain labels and tooltips for the chosen linear or yaw
 * axis. It also returns the gain variables bound to its boxes. Both the position-integral row's
 * visibility and its GantryPosKi binding follow GantryMain.PosKiSup, so the shown boxes and the
 * command list stay in step.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GeneralComms;
using PCSuiteCommons;
using StatusesLib;
using static QualaTix.Local;

namespace TuningLib.PIV.Gantry
{
    /// <summary>
    /// Interaction logic for GantryParams.xaml
    /// </summary>
    public partial class GantryParams : StyledUserControl, IGantryParams
    {
        public Button BtnGantryOn => BTN_GantryOn;

        public Button BtnGantryOff => BTN_GantryOff;

        public Button BtnMotorsOn => BTN_MotorsOn;

        public Button BtnMotorsOff => BTN_MotorsOff;

        public Button BtnHoming => BTN_Homing;

        public GantryParams()
        {
            InitializeComponent();
        }

        public void SetScalingSupported(bool supported)
        {
        }

        public void SetLinearOrYaw(string axis)
        {
            // Checked again on every axis change, because PosKiSup reads the controller's message
            // container each time.
            SP_PosIntegral.Visibility = GantryMain.PosKiSup ? Visibility.Visible : Visibility.Collapsed;

            bool linear = GantryAxes.IsLinear(axis);
            string currAxis = GantryAxes.AxisType(axis);
            LBL_PosGain.Content = Format(PosGain, currAxis);
            LBL_PosIntegral.Content = Format(PosIntegral, currAxis);
            LBL_AccFfw.Content = Format(AccFfw, currAxis);
            LBL_VelPiGain.Content = Format(VelPiGain, currAxis, Velocity_Null);
            LBL_VelPiInt.Content = Format(VelPiInt, currAxis, Velocity_Null);
            GantryAxes gntAxes = GantryAxes.Axes(axis);
            TBLOCK_Axes.Text = Format(AxesText, gntAxes.Linear, gntAxes.Yaw);
            BTN_MotorsOn.ToolTip = Format(MotorsOnToolTip, gntAxes.Linear, gntAxes.Yaw);
            BTN_MotorsOff.ToolTip = Format(MotorsOffToolTip, gntAxes.Linear, gntAxes.Yaw);
            BTN_Homing.ToolTip = Format(HomingToolTip, gntAxes.Linear, gntAxes.Yaw);
            string otherAxesType = GantryAxes.AxisTypeInv(axis);
            // The loop tooltip names the opposite axis: the yaw axis for a linear axis, otherwise
            // the linear one, together with the other axis type from AxisTypeInv.
            string currentAxisLoop = Format(ControlLoopToolTip, currAxis, linear? gntAxes.Yaw : gntAxes.Linear, otherAxesType);
            SITB_PosGain.ToolTip = Format(PosGainToolTip, currentAxisLoop);
            SITB_PosIntegral.ToolTip = Format(PosIntegralToolTip, currentAxisLoop);
            SITB_AccFfw.ToolTip = Format(AccFfwToolTip, currentAxisLoop);
            SITB_VelPiGain.ToolTip = Format(VelPiGainToolTip, currentAxisLoop);
            SITB_VelPiInt.ToolTip = Format(VelPiIntToolTip, currentAxisLoop);
        }

        public void SetSchedulingMode(int index)
        {
        }

        public List<MsgToControlArgs> GetParams()
        {
            // A new list is built on every call, and GantryMain adds it to its own command list on
            // each Connect.
            var ret = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("GantryPosGain", SITB_PosGain),
                new MsgToControlArgs("GantryAccFFW", SITB_AccFfw),
                new MsgToControlArgs("GantryVelGain", SITB_VelPiGain),
                new MsgToControlArgs("GantryVelKi", SITB_VelPiInt)
            };
            // Uses the same check as the SP_PosIntegral visibility, so the integral box is bound
            // only when it is shown.
            if (GantryMain.PosKiSup) 
            {
                ret.Add(new MsgToControlArgs("GantryPosKi", SITB_PosIntegral));
            }
            return ret;
        }
    }
}
