/*
 * Traces anomaly bounds from a reference signal to a downsampled band. Rising edges of the
 * reference difference mark each motion's start and length. Those ranges cut the measured signal
 * into cycles. The bounds are then computed per sample across the cycles and merged into slots.
 */
using System.Collections.Generic;
using System.Linq;
using TuningLib.AnomalyDetect;
using Xunit;

namespace Tests.TuningLib
{
    public class AnomalyBoundsTests
    {
        [Fact]
        public void LearnedCyclesGiveBoundsAroundEverySampleAndFitOneSlot()
        {
            // three motions, each 2 samples moving and 2 at rest, after 1 sample of rest
            var posRefDiff = new List<double> { 0, 5, 5, 0, 0, 5, 5, 0, 0, 5, 5, 0, 0 };
            // Each pair is (start, length): the reference rises at 1, 5 and 9, and each range
            // spans 4 samples, the last one ending at the final sample, 12.
            var ranges = AnomalyHelper.FindRisingEdgeRanges(posRefDiff);
            Assert.Equal(new[] { (1, 4), (5, 4), (9, 4) }, ranges.Select(r => (r.Item1, r.Item2)));

            var signal = new List<double> { 0, 10, 20, 10, 0, 12, 22, 12, 2, 8, 18, 8, 0 };
            var cycles = ranges.Select(r => signal.GetRange(r.Item1, r.Item2)).ToList();
            var setup = new BoundsSetup { StdFactor = 0, Margin = 1, TimeTolerance = 0 };
            // With StdFactor 0 the bounds are the per-sample minimum and maximum widened by Margin
            // 1. The first samples 10, 12 and 8 give 7 and 13, and the last samples 0, 2 and 0
            // give -1 and 3.
            BoundsResults b = AnomalyHelper.CalculateSignalBounds(cycles, setup);
            Assert.Equal(new double[] { 7, 17, 7, -1 }, b.LL);
            Assert.Equal(new double[] { 13, 23, 13, 3 }, b.UL);

            // a slot of 2 values: each holds the widest bound of 2 samples
            BoundsResults d = AnomalyHelper.DownsampleBounds(b, 2, 2);
            // For the lower bound, 7 and 17 merge to 7, and 7 and -1 merge to -1; for the upper
            // bound, 13 and 23 give 23, and 13 and 3 give 13.
            Assert.Equal(new double[] { 7, -1 }, d.LL);
            Assert.Equal(new double[] { 23, 13 }, d.UL);
            Assert.Equal(2, d.DownsampleGap);
        }
    }
}
