/*
 * Holds the shape and smoothness costs for one frequency range of a closed-loop response.
 * CopyIfWorse merges results across plants by keeping each cost's maximum, and GetAverage reduces
 * the costs to one score whose formula depends on the range type.
 */
using System;

namespace DesignLib.CurveMatch
{
    public class RangeResult
    {
        public double StartFreq { get; }
        public double EndFreq { get; }

        // Shape cost	
        public double IntegralDiffCost;
        public double OutOfBandCost;
        public double MaxDbDiffCost;

        // Smoothness Cost	
        public double RSquaredCost;

        private readonly RangeType _RangeType;
        public enum RangeType
        {
            Low = 0,
            BelowBW = 1,
            AboveBW = 2,
            High = 3,
        }

        public RangeResult(RangeType type, double startFreq, double endFreq)
        {
            _RangeType = type;
            StartFreq = startFreq;
            EndFreq = endFreq;
        }

        /// <summary>
        /// Each field is maximised on its own, so the merge can mix plants: costs (2, 1) and (1, 3)
        /// become (2, 3).
        /// </summary>
        public void CopyIfWorse(RangeResult other)
        {
            IntegralDiffCost = Math.Max(IntegralDiffCost, other.IntegralDiffCost);
            OutOfBandCost = Math.Max(OutOfBandCost, other.OutOfBandCost);
            MaxDbDiffCost = Math.Max(MaxDbDiffCost, other.MaxDbDiffCost);
            RSquaredCost = Math.Max(RSquaredCost, other.RSquaredCost);
        }

        public string RangeStr(string range)
        {
            return $"{range}: {StartFreq:F1} - {EndFreq:F1}";
        }

        /// <summary>
        /// BelowBW averages MaxDbDiffCost in place of RSquaredCost; for example, costs 1, 2 and 3
        /// give 2.0.
        /// </summary>
        public double GetAverage()
        {
            switch (_RangeType)
            {
                case RangeType.Low:
                case RangeType.AboveBW:
                case RangeType.High:
                    return (IntegralDiffCost + OutOfBandCost + RSquaredCost) / 3.0;
                case RangeType.BelowBW:
                    return (IntegralDiffCost + OutOfBandCost + MaxDbDiffCost) / 3.0;
                default:
                    return double.NaN;
            }
        }
    }
}
