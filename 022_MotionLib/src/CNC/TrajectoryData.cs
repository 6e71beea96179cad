/*
 * Holds a trajectory's error-mode flag and its segment list; the constructor keeps the given list
 * reference as passed.
 */
using System.Collections.Generic;

namespace MotionLib.CNC
{
    public class TrajectoryData
    {
        public bool IsStandardErrMode { get; }
        public List < ISegment > Segments { get; }

        public TrajectoryData( bool isStandardErrMode, List< ISegment > segments )
        {
            IsStandardErrMode = isStandardErrMode;
            Segments = segments;
        }
    }
}
