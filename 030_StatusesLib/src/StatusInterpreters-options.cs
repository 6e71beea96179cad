/*
 * Turns raw controller values into display text. MotionReasonTexts resolves a MotionReason value
 * through the parameters database and flags the values in a fixed list for red display.
 * StatusTexts turns a fault code into text with a color, and an operation mode into a label.
 */
using System.Collections.Generic;
using System.Windows.Media;

using SyvaZo.Services;
using ParamInfo = SyvaZo.Services.ParamInfo;
using GeneralServices;
using PCSuiteCommons;

namespace StatusesLib
{
	public static class MotionReasonTexts
	{
		/// <summary>
		/// Usual equals Long and Char equals Short, so either pair of names takes the same path.
		/// </summary>
		public enum MotionEndedType {Long, Short, Usual = Long, Char = Short} // Usual and Char: the names other hosts use

		private static readonly List<int> _Red = new List<int>() {4, 5, 6, 7, 8, 18, 23, 24, 26, 27, 28, 30, 32, 33, 34, 36, 38, 39, 40}; //MotionReason
		public static string GetText(int motionReason, MotionEndedType type)
		{
			var isShort = type == MotionEndedType.Short;
			string txt = ParamInfo.ParametersInfoDB.Instance.TryResolveValue("MotionReason", motionReason).Get(isShort);
			// Short form returns the database text alone. Long form prefixes it with the localized
			// "MotionEnded" label and a colon.
			return isShort ? txt : (LocaleProvider.Instance.GetString("MotionEnded") + ": " + txt);
		}

		public static bool IsRedText(int motionReason) {return _Red.Contains(motionReason);}
	}

	public static class StatusTexts
	{
		public static string GetConFltTextAndColor(int value, out Brush clr)
		{
			clr = Commons.CLR_Blue;
			string text = ControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(value);
			// Only the exact "No error" description stays blue and is renamed "No fault"; any
			// other description turns dark red.
			if (text == "No error") {text = "No fault";}
			else {clr = Commons.CLR_RedDark;}
			return text;
		}

		/// <summary>
		/// currCmdSrc matters only for mode 1. The default of -1 gives plain "Current".
		/// </summary>
		public static string GetOperationModeText(int operationMode, int currCmdSrc = -1)
		{
			switch (operationMode)
			{
				case 1:
					switch (currCmdSrc)
					{
						case -1: return "Current"; //Regular current control	 	 
						case 0: return "Curr. (Analog)"; //Current Command Source Is Analog(waiting for "GO")
						case 1: case 2: return "Curr. (Array)"; //Current Command Source Is Array or Running Array(Step) command
						default: return "Curr. (unknown)";
					}
				case 2: return "Velocity";
				case 3: return "Position";
				case 4: return "Force";
				default: return "Unknown";
			}
		}
	}
}
