/*
 * Opens a topmost modal window with tab-less charts for one graph parent, restoring and saving its
 * position under that key, and by default resets the charts before ShowDialog blocks until the
 * window closes.
 */
using System.Windows;
using GeneralServices;

namespace Charter
{
	public static class ModalChart
	{
		public static void Show(string graphParent, string title, bool isReset = true)
		{
			var window = new ChartWindow
			{
				Title = title,
				CHART_Handler =
				{
					GraphParent = graphParent,
					Order = ChartsOrder.Matrix,
					Margin = new Thickness(5)
				},
				Topmost = true
			};
			window.Loaded += (s, e) =>
			{
				WindowPositionHelper.RestoreWindowPosition(window, graphParent, null);
			};
			window.Closing += (s, e) =>
			{
				WindowPositionHelper.SaveWindowPosition(window, graphParent);
			};
			window.CHART_Handler.LoadChartNoTabs();
			if (isReset)
			{
				window.CHART_Handler.ResetAllCharts();
			}
			window.ShowDialog();
		}
	}
}
