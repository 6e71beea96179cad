/*
 * Shows a filter's or plant's frequency response in a modal window with two charts, gain and
 * phase, over a logarithmic frequency axis. The static constructor builds one shared GraphData and
 * registers it under the FilterGraph key. Each later call only swaps the data lists on the shared
 * lines and clears the zoom, then opens ModalChart with that key.
 */
using System.Collections.Generic;
using AlgorithmsWrapper;
using System.Windows.Media;
using GeneralServices;

namespace Charter
{
	public static class ModalFilterChart
	{
		private const string FilterGraphParent = "FilterGraph";
		/// <summary>
		/// Reused for every filter calculation; FilterFrequencyResponse fills its three lists,
		/// which are then handed to the chart lines.
		/// </summary>
		private static readonly FFR_InOutParams InOutParams;
		private static readonly ChartLine FreqLine;
		private static readonly ChartLine GainLine;
		private static readonly ChartLine PhaseLine;
		private static readonly ChartData GainChart;
		private static readonly ChartData PhaseChart;

		static ModalFilterChart()
		{
			InOutParams = new FFR_InOutParams
			{
				FreqList = new List<double>(),
				GainList = new List<double>(),
				PhaseList = new List<double>()
			};
			FreqLine = new ChartLine
			{
				Data = new List<double>(),
				Color = Colors.Blue,
				Title = "Frequency [Hz]"
			};
			// The frequency line serves as its own X axis, and the gain and phase lines point at
			// it, so both charts share one frequency axis.
			FreqLine.XAxis = FreqLine;
			GainLine = new ChartLine
			{
				Data = new List<double>(),
				Color = Colors.Blue,
				Title = "Gain [dB]",
				XAxis = FreqLine
			};
			PhaseLine = new ChartLine
			{
				Data = new List<double>(),
				Color = Colors.Blue,
				Title = "Phase [deg]",
				XAxis = FreqLine
			};
			GainChart = CreateChartData("Gain [dB]", 1, FreqLine, new List<ChartLine> { GainLine });
			PhaseChart = CreateChartData("Phase [deg]", 2, FreqLine, new List<ChartLine> { PhaseLine });
			var data = new GraphData
			{
				Charts = new List<ChartData> { GainChart, PhaseChart },
				Lines = new List<ChartLine> { FreqLine, GainLine, PhaseLine },
				RecHeader = new DataRecHeader(1),
				About = new GraphAboutData()
			};
			// Runs once, when the class is first used; later calls change only the lines' Data,
			// not this registration.
			GraphsHandler.Instance.AddOrUpdate(FilterGraphParent, data);
		}
		private static ChartData CreateChartData(string title, int index, ChartLine freqDataSource, List<ChartLine> chartLines)
		{
			return new ChartData(title, index, chartLines, freqDataSource)
			{
				IsPropertiesEnabled = false,
				IsXLogarithmic = true
			};
		}
		public static void ShowFilterChart(string title, int id, double param1, double param2, double param3, double param4)
		{
			// For ids 2 and 3 the second parameter is divided by 100, and for id 9 the second and
			// fourth; param2 = 50 becomes 0.5. ShowFilterChartNoScale expects values already in
			// this form.
			if (id == 2 || id == 3)
			{
				param2 /= 100;
			}
			if (id == 9)
			{
				param2 /= 100;
				param4 /= 100;
			}
			ShowFilterChartNoScale(title, new List<double> { id, param1, param2, param3, param4 });
		}
		public static void ShowFilterChartNoScale(string title, List<double> filtDef)
		{
			// filtDef holds the id and then four parameters, so it needs at least five entries;
			// ids outside 1 to 9 return without showing anything.
			if (filtDef[0] <= 0 || filtDef[0] > 9)
			{
				return;     // no filter
			}
			InOutParams.FilterId = filtDef[0];
			InOutParams.Param_1 = filtDef[1];
			InOutParams.Param_2 = filtDef[2];
			InOutParams.Param_3 = filtDef[3];
			InOutParams.Param_4 = filtDef[4];
			// The chart is shown only when the calculation reports success.
			if (Algorithms.Instance.FilterFrequencyResponse(InOutParams))
            {
                ShowPlantModelChart(title, InOutParams.FreqList, InOutParams.GainList, InOutParams.PhaseList);
            }
		}
		public static void ShowPlantModelChart(string title, List<double> freq, List<double> gain, List<double> phase)
		{
			// Zoom is cleared so the new curves are not shown through a zoom left over from an
			// earlier call.
			GainChart.ZoomRect = null;
			PhaseChart.ZoomRect = null;
			FreqLine.Data = freq;
			GainLine.Data = gain;
			PhaseLine.Data = phase;
			ModalChart.Show(FilterGraphParent, title);
		}
	}
}
