/*
 * Pairs whether the standard end mode is selected with the segment list that
 * TrajectoryView.RequestTrajectory hands out.
 */
using System.Collections.Generic;

namespace MotionLib.CNC.Trajectory
{
    public class TrajectoryData
    {
        public bool IsStandardErrMode { get; }
        public List<ISegment> Segments { get; }
        public TrajectoryData(bool isStandardErrMode, List<ISegment> segments)
        {
            IsStandardErrMode = isStandardErrMode;
            Segments = segments;
        }
    }
}
