/*
 * Holds a rectangle's four edges as doubles and can copy them from another.
 */
namespace Charter
{
	public class ChartZoomRect
	{
		public double Left { get; set; }
		public double Top { get; set; }
		public double Right { get; set; }
		public double Bottom { get; set; }

		public ChartZoomRect()
		{
			
		}
		public ChartZoomRect(ChartZoomRect other)
		{
			// A null source leaves every edge at zero.
			if (other == null)
				return;

			Left = other.Left;
			Top = other.Top;
			Right = other.Right;
			Bottom = other.Bottom;
		}
	}
}
