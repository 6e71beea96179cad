/*
 * Checks SignalModel.IsTriggered for each trigger type: Fires feeds the samples in order, oldest
 * first with x as the index, then tests one TriggerM against the newest sample or the two newest.
 * Passing -1 as the mask keeps every bit. The last test runs TriggerSignalPair.CheckAndSetTrigger
 * to see where a trigger on the first sample is placed.
 */
using System;
using DataRecLib.Models;
using DataRecLib.Scope.Models;
using SyvaZo.Services;
using Xunit;
using static DataRecLib.Scope.ModelsEnums;

namespace Tests.DataRecLib
{
    /// <summary>
    /// The scope's trigger rules on the newest samples of a signal (SignalModel.IsTriggered).
    /// </summary>
    public class SignalTriggerTests
    {
        /// <summary>
        /// An integer parameter description, shared by Fires and the last test; masking at 303
        /// works on such integer signals.
        /// </summary>
        private static readonly MessageData IntParam = MessageData.Parse("PosRef\t333\tint\tA\t0\t-2147483648\t2147483647\t0");

        private static bool Fires(TriggerTypes type, double value, double valueMax, int mask, params double[] samples)
        {
            var signal = new SignalModel(IntParam, "APosRef", new CommonM { DurationSec = 1, GapMsecActual = 1 });
            for (var i = 0; i < samples.Length; i++)
                signal.AddDataPoint(new Tuple<int, double>(i, samples[i]), false);
            var trigger = new TriggerM(null, 1) { TrgrType = (int)type, TrgrValue = value, TrgrValueMax = valueMax, TrgrMask = mask };
            return signal.IsTriggered(trigger);
        }

        [Fact]
        public void Edges_NeedTheOlderSampleAtOrBelow_AndTheNewestAbove()
        {
            // A rising edge needs the older sample at or below the value and the newest above it:
            // 4→6 and 5→6 fire, and 6→7 does not.
            Assert.True(Fires(TriggerTypes.RaisingEdge, 5, 0, -1, 4, 6));
            Assert.True(Fires(TriggerTypes.RaisingEdge, 5, 0, -1, 5, 6));
            Assert.False(Fires(TriggerTypes.RaisingEdge, 5, 0, -1, 6, 7));
            Assert.True(Fires(TriggerTypes.FallingEdge, 5, 0, -1, 6, 4));
            Assert.False(Fires(TriggerTypes.FallingEdge, 5, 0, -1, 4, 3));
            // Changed fires when the two newest samples differ.
            Assert.True(Fires(TriggerTypes.Changed, 0, 0, -1, 4, 3));
            Assert.False(Fires(TriggerTypes.Changed, 0, 0, -1, 3, 3));
        }

        [Fact]
        public void Ranges_HaveExclusiveBounds_AndEntryExitLookAtTwoSamples()
        {
            // Bounds are exclusive: 5 is not inside 5..10, and 10 counts as outside.
            Assert.True(Fires(TriggerTypes.InsideRange, 5, 10, -1, 7));
            Assert.False(Fires(TriggerTypes.InsideRange, 5, 10, -1, 5));
            Assert.True(Fires(TriggerTypes.OutsideRange, 5, 10, -1, 10));
            // 2→7 fires and 6→7 does not, so this type needs the older sample outside the range
            // and the newest inside it.
            Assert.True(Fires(TriggerTypes.EnterOutsideRange, 5, 10, -1, 2, 7));
            Assert.False(Fires(TriggerTypes.EnterOutsideRange, 5, 10, -1, 6, 7));
            Assert.True(Fires(TriggerTypes.ExitInsideRange, 5, 10, -1, 7, 12));
        }

        [Fact]
        public void Levels_MaskIntegerSignals_AndSpecialTypesNeedNoSample()
        {
            // 0x3A masked with 0x0F is 0x0A, so it matches. With mask -1 all bits stay and 0x3A is
            // not 0x0A.
            Assert.True(Fires(TriggerTypes.Equal, 0x0A, 0, 0x0F, 0x3A));
            Assert.False(Fires(TriggerTypes.Equal, 0x0A, 0, -1, 0x3A));
            Assert.True(Fires(TriggerTypes.Over, 5, 0, -1, 6));
            Assert.True(Fires(TriggerTypes.Below, 5, 0, -1, 4));
            Assert.True(Fires(TriggerTypes.NotEqual, 5, 0, -1, 4));
            // With no samples at all, NoTriggerNeeded still fires and ErrorCodeWasSent does not.
            Assert.True(Fires(TriggerTypes.NoTriggerNeeded, 0, 0, -1));
            Assert.False(Fires(TriggerTypes.ErrorCodeWasSent, 0, 0, -1));
        }

        [Fact]
        public void AnEdgeOnTheFirstSample_HasNoOlderSample_AndDoesNotFire()
        {
            Assert.False(Fires(TriggerTypes.RaisingEdge, 5, 0, -1, 6));     // trigger position 0 checks the first sample
        }

        [Fact]
        public void AnEdgeAboveTheIntRange_LooksAtTheOlderSampleAsLong()
        {
            var longParam = MessageData.Parse("Counter\t334\tlong\tA\t0\t-9223372036854775808\t9223372036854775807\t0");
            var signal = new SignalModel(longParam, "ACounter", new CommonM { DurationSec = 1, GapMsecActual = 1 });
            signal.AddDataPoint(new Tuple<int, double>(0, 3e9), false);
            signal.AddDataPoint(new Tuple<int, double>(1, 3.1e9), false);
            var trigger = new TriggerM(null, 1) { TrgrType = (int)TriggerTypes.RaisingEdge, TrgrValue = 2.5e9, TrgrMask = -1 };
            // 3e9 and 3.1e9 lie outside the int range; the older sample is compared at full size,
            // so it is above 2.5e9 and no edge is seen.
            Assert.False(signal.IsTriggered(trigger));      // both samples are above 2.5e9
        }

        [Fact]
        public void ATriggerOnTheFirstSample_IsKeptAtThatSample()
        {
            var signal = new SignalModel(IntParam, "APosRef", new CommonM { DurationSec = 1, GapMsecActual = 1 });
            signal.AddDataPoint(new Tuple<int, double>(0, 7), false);
            var pair = new TriggerSignalPair(new TriggerM(null, 1) { TrgrType = (int)TriggerTypes.InsideRange, TrgrValue = 5, TrgrValueMax = 10, TrgrMask = -1 }, signal);
            // The argument is the sample count after the sample was added; the trigger is placed
            // at absolute index 0.
            pair.CheckAndSetTrigger(1);     // DataCollectM counts the sample, then checks
            Assert.True(pair.Triggered);
            Assert.Equal(0, pair.TriggerIdxAbs);
        }
    }
}
