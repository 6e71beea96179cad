using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Charter.LiveChart
{
    /// <summary>
    /// The tooltip of a live value: its own text followed by the statistics of its readings.
    /// </summary>
    public static class StatsTooltip
    {
        /// <summary>
        /// history holds the last readings (the average is taken over them); total counts every
        /// reading since the last clear, and min and max cover all of them.
        /// </summary>
        public static string GetTooltip(string tooltip, List<double> history, int total, double min, double max)
        {
            if (total == 0 || history.Count == 0)
                return tooltip;
            var c = CultureInfo.InvariantCulture;
            return $"{tooltip}\nReadings: {total}\nMin: {min.ToString("G6", c)}\nMax: {max.ToString("G6", c)}\n" +
                   $"Average of last {history.Count}: {history.Average().ToString("G6", c)}";
        }

        /// <summary>
        /// With isWithLast the latest reading is shown too.
        /// </summary>
        public static string GetTooltip(string tooltip, TooltipHistoryData data, bool isWithLast)
        {
            var text = GetTooltip(tooltip, data.History, data.TotalReadings, data.MinValue, data.MaxValue);
            return isWithLast && !data.IsEmpty() ? $"{text}\nLast: {data.History.Last().ToString("G6", CultureInfo.InvariantCulture)}" : text;
        }
    }
}
