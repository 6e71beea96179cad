/*
 * Drives the spline status through axis changes and status cycles, with replies built as value and
 * name event arguments. A refresh asked for by ChangeAxis is finished by a later cycle. That cycle
 * reads member flags saved per axis in the shared settings, marks the prime axis and raises
 * OnRefreshEnded. The status and mode replies also decide whether buffered motion is reported.
 */
using System.Collections.Generic;
using System.Linq;
using GeneralServices;
using MotionLib.SplineBuffer;
using SyvaZo.Services;
using Xunit;

namespace Tests.MotionLib
{
    public class SplineStatusTests
    {
        private static List<SyvaZoEventArgs> Replies(string axis, string motionStat, string motionMode) =>
            new() { new SyvaZoEventArgs(motionStat, axis + "MotionStat"), new SyvaZoEventArgs(motionMode, axis + "MotionMode") };

        [Fact]
        public void RefreshSetsSavedMembersAndPrimeAndEndsOnce()
        {
            int refreshes = 0, memberCallbacks = 0;
            // memberCallbacks counts calls to the callback each axis is built with; the refresh
            // must set membership without calling any of them.
            var status = new SplineStatus { SplineAxes = Enumerable.Range(0, 3).Select(i => new SplineAxis(i, () => memberCallbacks++)).ToList() };
            status.OnRefreshEnded += () => refreshes++;
            // Flags are saved as comma-separated text, one per axis in index order.
            SettingsHandler.Instance.SetSettingsData(SplineStatus.MemberAxesByAxis + "B", "True,False,True");
            SettingsHandler.Instance.SetSettingsData(SplineStatus.MemberAxesByAxis + "C", "False,True,x");

            // Not started: the refresh waits for the next status cycle.
            status.ChangeAxis("B");
            Assert.Equal(0, refreshes);
            status.CycleEnded(Replies("B", "1", "18"), "");
            status.CycleEnded(Replies("B", "0", "18"), "");

            Assert.Equal(1, refreshes);
            Assert.Equal(0, memberCallbacks);
            Assert.Equal(new[] { true, false, true }, status.SplineAxes.Select(a => a.IsMember));
            Assert.Equal('B', status.PrimeAxis);
            // The last reply had status 0, so no buffered motion is reported.
            Assert.False(status.InBuffMotion);

            // A new active axis is a new refresh; a failed cycle ends it too, and a bad flag is no member.
            status.ChangeAxis("C");
            status.CycleEnded(new List<SyvaZoEventArgs>(), "ERR");

            Assert.Equal(2, refreshes);
            Assert.Equal(new[] { false, true, false }, status.SplineAxes.Select(a => a.IsMember));
            Assert.Equal(new[] { false, false, true }, status.SplineAxes.Select(a => a.IsPrime));
            status.CycleEnded(Replies("C", "1", "18"), "");
            // Status 1 with mode 18 reports buffered motion, and since no refresh was pending,
            // OnRefreshEnded is not raised again.
            Assert.True(status.InBuffMotion);
            Assert.Equal(2, refreshes);
        }
    }
}
