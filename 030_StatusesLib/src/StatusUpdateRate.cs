/*
 * Supplies status refresh periods in seconds: a default for each settings key, the selectable
 * periods and their labels, and the effective period read from user settings. StatusHandler uses
 * GetRefreshRateByKey as its fallback and calls GetRefreshRateFromSettings at the start of each
 * cycle, where 0 means refreshing is off.
 */
using System.Collections.Generic;
using GeneralServices;
using SyvaZo;
namespace StatusesLib
{
	public static class StatusUpdateRate
	{
		public const string LedsStatuses = "Info_UpdateInfoLedsRate";
		public const double LedsStatusesUR = 1;
		public const string StatusTools = "UpdateRate_StatusTools";
		public const double StatusToolsUR = 0.5;
		public const string EmbeddedStatuses = "UpdateRate_EmbeddedStatuses";
		public const double EmbeddedStatusesUR = 0.5;
		public const string UserPanelsStatuses = "UpdateRate_UserPanels";
		public const double UserPanelsStatusesUR = 0.5;
		public const string CentraliStatuses = "UpdateRate_Centrali";
		public const double CentraliStatusesUR = 1;
		public const string NeverUpdateStr = "NeverUpdateAnyStatuses";
		public const string AlwaysUpdate = "AlwaysUpdate";
		public const double AlwaysUpdateUR = 0.25;

		private const double POneS = 0.1, PTwoFiveS = 0.25, PFiveS = 0.5; //refresh time in seconds (0 is updating disabled)
		private const double OneS = 1;

		private static List<double> _RefreshRates = new List<double>() {POneS, PTwoFiveS, PFiveS, OneS, 2, 5};
		public static List<string> UpdateRateStrings { get; } = new List<string>() {"Disabled"};
		/// <summary>
		/// "Disabled" is seeded first, so label index 0 stands for period 0 and the remaining
		/// labels follow _RefreshRates order.
		/// </summary>
		public static Dictionary<double, string> UpdateRateToStr { get; } = new Dictionary<double, string>() {{0, "Disabled"}};

		static StatusUpdateRate()
		{
			for (int i = 0; i < _RefreshRates.Count; i++)
			{
				// Formats up to three decimals, so 0.25 gives "0.25 sec" and 2 gives "2 sec".
				var s = $"{_RefreshRates[i]:0.###} sec";
				UpdateRateStrings.Add(s);
				UpdateRateToStr.Add(_RefreshRates[i], s);
			}
		}

		public static double GetRefreshRateByKey(string key)
		{
			switch (key)
			{
				case LedsStatuses: return LedsStatusesUR;
				case StatusTools: return StatusToolsUR;
				case EmbeddedStatuses: return EmbeddedStatusesUR;
				case UserPanelsStatuses: return UserPanelsStatusesUR;
				case CentraliStatuses: return CentraliStatusesUR;
				case AlwaysUpdate: return AlwaysUpdateUR;
				// Unknown keys fall back to the StatusTools default of 0.5 seconds.
				default: return StatusToolsUR;
			}
		}
		public static double GetRefreshRateFromSettings(string key, double defaultVal)
		{
			// The never-update setting returns 0 for every key, including AlwaysUpdate, which
			// otherwise ignores settings and stays at 0.25.
			if (SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(NeverUpdateStr))
			{
				return 0;
			}
			else if (key == AlwaysUpdate) {return AlwaysUpdateUR;}
			else
			{
				var val = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail(key, defaultVal);
				// A stored 0.1-second period is raised to 0.25 when MsgsInBulk is 1.
				if (val == POneS && CommAPIWrapper.MsgsInBulk == 1)
				{
					return PTwoFiveS;
				}
				else {return val;}
			}

		}
	}
}
