/*
 * Checks the status text that GetNicholsStatusText builds for a phase/gain point: the point's
 * phase and gain, with the frequency of the nearest point on the curves.
 */
using System.Collections.Generic;
using DesignIdentCommon;
using Xunit;

namespace Tests.DesignIdentCommon
{
    public class NicholsStatusTextTests
    {
        // One Nichols curve: frequency, gain [dB] and phase [deg] at three points.
        static readonly (List<double>, List<double>, List<double>)[] Curve =
        {
            (new List<double> { 10, 100, 1000 }, new List<double> { 20, 0, -20 }, new List<double> { -100, -140, -180 }),
        };

        [Fact]
        public void PointOnTheCurveGivesItsFrequency()
        {
            Assert.Equal("Phase=-140, Gain=0, Freq=100 Hz", DesignIdentHelper.GetNicholsStatusText(Curve, -140, 0));
        }

        [Fact]
        public void PointOffTheCurveGivesTheNearestPointsFrequency()
        {
            // (-170, -15) is nearest to (-180, -20), whose frequency is 1000 Hz.
            Assert.Equal("Phase=-170, Gain=-15, Freq=1000 Hz", DesignIdentHelper.GetNicholsStatusText(Curve, -170, -15));
        }
    }
}
