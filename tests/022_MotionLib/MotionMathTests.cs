using MotionLib;
using Xunit;

namespace Tests.MotionLib
{
    public class MotionMathTests
    {
        // Without a controller the current loop runs at the identity's default rate.
        private static readonly double SampleSec = 1.0 / SyvaZo.CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;

        [Fact]
        public void AccelTimeAddsTheSmoothingSamples()
        {
            Assert.Equal(1000 / (100.0 * 10) + 4 * SampleSec, MotionGeneralServices.AccelTimeSec(1000, 100, 10, 2), 9);
        }

        [Fact]
        public void TrapezoidTimeIsAccelCruiseDecel()
        {
            // speed 1000, accel 1000 x 1 -> 1 s (plus one sample) to speed; decel 2000 -> 0.5 s.
            double ta = 1 + SampleSec, td = 0.5 + SampleSec;
            double cruise = (10000 - (0.5 * 1000 * ta * ta + 0.5 * 2000 * td * td)) / 1000;

            Assert.Equal((ta + cruise + td) * 1000, MotionGeneralServices.CalcMotionTimeMs(10000, 1000, 1, 0, 1000, 2000), 6);
            Assert.Equal(cruise * 1000, MotionGeneralServices.CalcConstMotionTimeMs(10000, 1000, 1, 0, 1000, 2000), 6);
            // The direction of the move does not change its time.
            Assert.Equal(MotionGeneralServices.CalcMotionTimeMs(10000, 1000, 1, 0, 1000, 2000),
                         MotionGeneralServices.CalcMotionTimeMs(-10000, 1000, 1, 0, -1000, 2000), 9);
        }

        [Fact]
        public void RampDistancesUseTheAccelFactor()
        {
            // accel 100 x 10 and decel 200 x 10 are the same move as accel 1000 and decel 2000 with factor 1.
            Assert.Equal(MotionGeneralServices.CalcMotionTimeMs(10000, 1000, 1, 0, 1000, 2000),
                         MotionGeneralServices.CalcMotionTimeMs(10000, 100, 10, 0, 1000, 200), 6);
        }
    }
}
