/*
 * Declares two enums: zoom axis choices and chart ordering options.
 */
namespace Charter
{
	public enum ChartZoomTypes
	{
		XY,
		X,
		Y
	};

	public enum ChartsOrder
	{
		Horizontal,
		Vertical,
		Matrix,
		LeftRight,
		TabsInOneChart,
		Timing_Attitude,
		Just_2_charts
	}
}
