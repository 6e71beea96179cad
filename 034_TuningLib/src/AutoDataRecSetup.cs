using DataRecLib.Models;

namespace TuningLib
{
	/// <summary>
	/// What a page asks to record automatically: the target names the predefined template
	/// (PCSuiteData\Tuning_{target}_Display_Template.xml), the command amplitude scales its relative
	/// trigger value, and a duration in seconds, when given, replaces the template's period.
	/// </summary>
	public class AutoDataRecArgs
	{
		public AutoDataRecTargets Target { get; }
		public string Axis { get; }
		public double CommandAmp { get; }
		public double DurationSec { get; }

		public AutoDataRecArgs(AutoDataRecTargets target, string axis, double commandAmp, double durationSec = 0)
		{
			Target = target;
			Axis = axis;
			CommandAmp = commandAmp;
			DurationSec = durationSec;
		}
	}

	public static class AutoDataRecSetup
	{
		/// <summary>
		/// Null when the template can't be read (PredefinedDataRecording has told the user).
		/// </summary>
		public static RecDataSetup Get(AutoDataRecArgs args)
		{
			var setup = new PredefinedDataRecording(args.Target.ToString()).GetPredefinedData(args.Axis, (int)args.CommandAmp);
			if (setup != null && args.DurationSec > 0)
				setup.Period = args.DurationSec * 1000;
			return setup;
		}
	}
}
