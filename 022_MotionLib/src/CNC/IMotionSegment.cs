/*
 * Declares what a motion segment adds to ISegment: start and end speeds, involved axes, target
 * positions, and a trajectory-data callback.
 */
using System;
using System.Collections.Generic;

namespace MotionLib.CNC
{
    public interface IMotionSegment : ISegment
    {
        Func<TrajectoryData> RequestTrajectory { get; set; }
        long StartSpeed { get; }
        long EndSpeed { get; }
        string InvolvedAxesLetters { get; }
        void Invalidate();

        List<double> GetTargets();
    }
}
