/*
 * Holds the X range and one Y range per signal. UpdateRange only replaces entries that already
 * exist, so it never adds an unknown signal.
 */
using System;
using System.Collections.Generic;

namespace DataRecLib.Scope.Models
{
    internal class InitAxesRanges
    {
        public Tuple<double, double> XAxisRange;

        public Dictionary<string, Tuple<double, double>> SignalToYAxisRange = new Dictionary<string, Tuple<double, double>>();

        public void UpdateRange(string signal, Tuple<double, double> newRange)
        {
            if (SignalToYAxisRange.ContainsKey(signal))
                SignalToYAxisRange[signal] = newRange;
        }
    }
}
