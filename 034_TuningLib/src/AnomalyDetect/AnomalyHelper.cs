using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.Statistics;

namespace TuningLib.AnomalyDetect
{
    /// <summary>
    /// The bounds panel's choices: each bound is the learned mean -/+ StdFactor standard deviations,
    /// never inside the learned extremes, widened by Margin, over a window of +/- TimeTolerance
    /// samples.
    /// </summary>
    public class BoundsSetup
    {
        public double StdFactor { get; set; }
        public double Margin { get; set; }
        public int TimeTolerance { get; set; }
        public string Error { get; set; }
        public bool IsValid => string.IsNullOrEmpty(Error);
    }

    /// <summary>
    /// Lower and upper bounds, one value per sample; DownsampleGap is how many learned samples one
    /// value covers (1 before DownsampleBounds).
    /// </summary>
    public class BoundsResults
    {
        public List<double> LL { get; set; } = new List<double>();
        public List<double> UL { get; set; } = new List<double>();
        public int DownsampleGap { get; set; } = 1;
        public int DataLen => LL.Count;
    }

    public static class AnomalyHelper
    {
        /// <summary>
        /// Each range starts where the signal leaves zero (a motion starts) and runs to the next
        /// such start, the last one to the end of the data: (start index, length).
        /// </summary>
        public static List<Tuple<int, int>> FindRisingEdgeRanges(List<double> data)
        {
            var starts = new List<int>();
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i] != 0 && (i == 0 || data[i - 1] == 0))
                    starts.Add(i);
            }

            var ranges = new List<Tuple<int, int>>();
            for (int i = 0; i < starts.Count; i++)
            {
                int end = i + 1 < starts.Count ? starts[i + 1] : data.Count;
                ranges.Add(new Tuple<int, int>(starts[i], end - starts[i]));
            }
            return ranges;
        }

        /// <summary>
        /// The cycles are cut to the shortest one. Sample i takes the values of every cycle from
        /// i - TimeTolerance to i + TimeTolerance.
        /// </summary>
        public static BoundsResults CalculateSignalBounds(List<List<double>> cycles, BoundsSetup setup)
        {
            if (cycles == null || cycles.Count == 0)
                throw new ArgumentException("No learned cycles");

            int len = cycles.Min(c => c.Count);
            var res = new BoundsResults();
            for (int i = 0; i < len; i++)
            {
                int from = Math.Max(0, i - setup.TimeTolerance);
                int to = Math.Min(len - 1, i + setup.TimeTolerance);
                var values = cycles.SelectMany(c => c.Skip(from).Take(to - from + 1)).ToList();

                double mean = values.Mean();
                double std = values.Count > 1 ? values.StandardDeviation() : 0;
                res.LL.Add(Math.Min(values.Min(), mean - setup.StdFactor * std) - setup.Margin);
                res.UL.Add(Math.Max(values.Max(), mean + setup.StdFactor * std) + setup.Margin);
            }
            return res;
        }

        /// <summary>
        /// Every factor samples become one: the lowest lower bound and the highest upper bound of
        /// the group, at most maxLen values.
        /// </summary>
        public static BoundsResults DownsampleBounds(BoundsResults bounds, int factor, int maxLen)
        {
            factor = Math.Max(1, factor);
            var res = new BoundsResults { DownsampleGap = factor * bounds.DownsampleGap };
            for (int i = 0; i < bounds.DataLen && res.DataLen < maxLen; i += factor)
            {
                int n = Math.Min(factor, bounds.DataLen - i);
                res.LL.Add(bounds.LL.Skip(i).Take(n).Min());
                res.UL.Add(bounds.UL.Skip(i).Take(n).Max());
            }
            return res;
        }
    }
}
