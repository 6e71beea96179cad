/*
 * Static delegate hooks through which callers supply Nichols-chart rider and status texts; each
 * wrapper method calls its hook when one is assigned and returns "unknown" otherwise, so callers
 * need no null check.
 */
using System;

namespace DesignRidersBridge
{
	public static class FrequencyGetter
	{
		public static Func<string, double, double, string> GetNicholsRiderText;

		public static Func<double, double, string> GetNicholsStatusText;

		public static string GetNicholsRiderTextFromDesign(string nicholsCurveIdx, double phase, double gain)
		{
			if (GetNicholsRiderText != null)
			{
				return GetNicholsRiderText(nicholsCurveIdx, phase, gain);
			}

			return "unknown";
		}

		public static string GetNicholsStatusTextFromDesign(double phase, double gain)
		{
			if (GetNicholsStatusText != null)
			{
				return GetNicholsStatusText(phase, gain);
			}

			return "unknown";
		}
	}
}
