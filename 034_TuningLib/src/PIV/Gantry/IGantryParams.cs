/*
 * Exposes a gantry parameter view's commands and control buttons, and lets callers set scaling
 * support, the linear or yaw axis, and the scheduling mode index.
 */
using GeneralComms;
using System.Collections.Generic;
using System.Windows.Controls;

namespace TuningLib.PIV.Gantry
{
    interface IGantryParams
    {
        List<MsgToControlArgs> GetParams();

        Button BtnGantryOn { get; }
        Button BtnGantryOff { get; }
        Button BtnMotorsOn { get; }
        Button BtnMotorsOff { get; }
        Button BtnHoming { get; }

        void SetScalingSupported(bool supported);
        void SetLinearOrYaw(string axis);
        void SetSchedulingMode(int index);
    }
}
