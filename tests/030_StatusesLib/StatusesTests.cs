/*
 * Checks gantry axis pairing with a simulated controller connected, and that comparing watch
 * models does not throw.
 */
using StatusesLib;
using Tests.GeneralComms;
using Xunit;

namespace Tests.Statuses
{
    /// <summary>
    /// Tests in this collection do not run in parallel. The simulated controller is connected
    /// inside the test and disconnected in finally, even when an assertion fails.
    /// </summary>
    [Collection("loopback server")]
    public class StatusesTests
    {
        [Fact]
        public void GantryAxes_PairAOnlyWithB_WithoutMultiGantry()
        {
            SimController.Connect();
            try
            {
                Assert.False(GantryAxes.IsMultiGantrySupported);
                Assert.True(GantryAxes.IsLinear("A"));
                Assert.False(GantryAxes.IsLinear("B"));
                Assert.Equal("B", GantryAxes.OtherAxis("A"));
                Assert.Equal("A", GantryAxes.LinearAxis("B"));
                Assert.False(GantryAxes.IsGantryAxis("C"));
                // An axis outside the pair is its own other axis.
                Assert.Equal("C", GantryAxes.OtherAxis("C"));
            }
            finally
            {
                SimController.Disconnect();
            }
        }

        [Fact]
        public void WatchModel_AnAmbiguousModelComparesWithoutThrowing()
        {
            Assert.False(new StatusesLib.Watch.WatchModel().Equals(new StatusesLib.Watch.WatchModel("a", "Aa", false)));
        }
    }
}
