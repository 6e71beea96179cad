/*
 * Exposes a gantry panel's five command buttons and its parameter bindings, with hooks to pick the
 * linear or yaw axis and a scheduling mode.
 */
using GeneralComms;
using System.Collections.Generic;
using System.Windows.Controls;

namespace TuningLib.PIV
{
	internal interface IGantryParams
	{
		Button BtnGantryOn { get; }
		Button BtnGantryOff { get; }
		Button BtnMotorsOn { get; }
		Button BtnMotorsOff { get; }
		Button BtnHoming { get; }

		void SetLinearOrYaw(string axis);
		List<MsgToControlArgs> GetParams();
		void SetSchedulingMode(int index);
	}
}
