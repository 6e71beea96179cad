/*
 * Checks SignalChunk, a list of (x, y) samples: scaling into NaN-padded or min/max-scaled arrays,
 * choosing one bit of each value, and moving samples off the front while X_Raw and Y_Raw stay
 * aligned.
 */
using System;
using System.Linq;
using DataRecLib.Scope.Models;
using Xunit;

namespace Tests.DataRecLib
{
    public class SignalChunkTests
    {
        /// <summary>
        /// The x values start at 100 and rise by one, so the split and trim checks can tell the
        /// samples apart.
        /// </summary>
        private static SignalChunk Chunk(params double[] values)
        {
            var chunk = new SignalChunk();
            for (var i = 0; i < values.Length; i++)
                chunk.Add(new Tuple<int, double>(100 + i, values[i]));
            return chunk;
        }

        [Fact]
        public void Scaling_PadsWithNaN_AndAppliesFactorOffsetOrFactor()
        {
            var chunk = Chunk(3, -1);
            // Two NaN are put in front, then each value becomes 2·y+1: 3 gives 7 and -1 gives -1.
            var scaled = chunk.GetScaledDataFactorOffset(2, 1, 2);
            Assert.True(double.IsNaN(scaled[0]) && double.IsNaN(scaled[1]));
            Assert.Equal(new[] { 7.0, -1.0 }, scaled.Skip(2));
            Assert.Equal(new[] { 1.5, -0.5 }, chunk.GetScaledDataMinMax(0.5, 0, 0, 0));
        }

        [Fact]
        public void BitSelection_CountsBitsFromOne_AndLiftsByTheOffset()
        {
            var chunk = Chunk(5, 4, 0x1_0000_0000);
            // Bits count from one: bit 1 of 5 is set (1+10=11) and bit 1 of 4 is not (10).
            Assert.Equal(new[] { 11.0, 10.0, 10.0 }, chunk.GetScaledDataMinMax(1, 0, 1, 10));
            Assert.Equal(new[] { 11.0, 11.0, 10.0 }, chunk.GetScaledDataMinMax(1, 0, 3, 10));
            // Bit 33 is 2^32, so only the third value has it, which shows the selection reaches
            // past 32 bits.
            Assert.Equal(new[] { 0.0, 0.0, 1.0 }, chunk.GetScaledDataMinMax(1, 0, 33, 0));
        }

        [Fact]
        public void SplitAndTrim_MoveTheOldestSamples_KeepingXAndYTogether()
        {
            var chunk = Chunk(1, 2, 3, 4, 5);
            var front = chunk.SplitFromStart(2);
            Assert.Equal(new[] { 100, 101 }, front.X_Raw);
            Assert.Equal(new[] { 3.0, 4.0, 5.0 }, chunk.Y_Raw);
            Assert.Equal(new Tuple<int, double>(102, 3), chunk[0]);
            // Reading past the end gives null rather than throwing.
            Assert.Null(chunk[3]);

            front.Add(chunk);
            // front holds 100..104 after the Add, so removing three leaves 103 and 104.
            front.RemoveFromStart(3);
            Assert.Equal(new[] { 103, 104 }, front.X_Raw);
            Assert.Equal(new[] { 4.0, 5.0 }, front.Y_Raw);
            // Only two samples remain, so a split of three throws.
            Assert.Throws<ArgumentException>(() => front.SplitFromStart(3));
        }
    }
}
