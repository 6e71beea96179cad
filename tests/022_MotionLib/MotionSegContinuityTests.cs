using System;
using System.Collections.Generic;
using System.ComponentModel;
using GeneralServices;
using MotionLib.CNC;
using Xunit;

namespace Tests.MotionLib
{
    public class MotionSegContinuityTests
    {
        private class Motion : IMotionSegment
        {
            public Motion(int index, long start, long end, string axes = "A, B") { SegmentIndex = index; StartSpeed = start; EndSpeed = end; InvolvedAxesLetters = axes; }
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public Func<TrajectoryData> RequestTrajectory { get; set; }
            public long StartSpeed { get; }
            public long EndSpeed { get; }
            public string InvolvedAxesLetters { get; }
            public void Invalidate() { }
            public List<double> GetTargets() => new List<double>();
            public Action DataChanged { get; set; }
            public bool IsValid => true;
            public virtual int SegmentType => 99;
            public int SegmentIndex { get; set; }
            public string SegmentName => "";
            public string Description => "";
            public string SegmentDescription => "";
            public int MinInvolvedAxes => 1;
            public int MaxInvolvedAxes => 3;
            public List<char> MemberAxes => new List<char>();
            public void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<long> otherParams) { }
            public void SetMemberAxes(List<char> participatingAxes) { }
            public string GetDescription() => "";
            public string IsSegmentValid() => "";
            public List<string> GetParams(char axis, char group) => new List<string>();
            public void ClearDataChanged() { }
            public ISegment Clone() => this;
            public void WriteToXml(XmlTextWriterExt writer) { }
            public string GetUserProgramStr(char axis, char group) => "";
        }

        private class Rapid : Motion
        {
            public Rapid(int index, long start, long end) : base(index, start, end) { }
            public override int SegmentType => (int)global::MotionLib.CNC.SegmentType.TRAJ_ST_PTP_RAPID_MOTION;
        }

        private static string Check(IMotionSegment current, bool standardErrMode, params ISegment[] segs) =>
            Helper_MotionSeg.IsMotionSegmentsContinuityValid(current, new TrajectoryData(standardErrMode, new List<ISegment>(segs)));

        [Fact]
        public void SpeedsMustJoinTheNextMotion()
        {
            var first = new Rapid(1, 1000, 500);

            Assert.Equal("", Check(first, false, first, new Motion(2, 500, 0)));
            Assert.Equal("'End' must be <= next Motion seg. 'Speed'", Check(first, false, first, new Motion(2, 400, 0)));
            Assert.Equal("'End speed' must not exceed 'Speed'", Check(new Rapid(1, 100, 200), false, new Rapid(1, 100, 200)));
            Assert.Equal("Last motion segment, needs End Speed 0", Check(first, false, first));
        }

        [Fact]
        public void AxesChangeNeedsAStopInStandardMode()
        {
            var first = new Rapid(1, 1000, 500);
            var next = new Motion(2, 1000, 0, "A, C");

            Assert.Equal("End of A, B motions, needs End Speed 0", Check(first, true, first, next));
            Assert.Equal("", Check(first, false, first, next));
        }

        [Fact]
        public void FirstMotionMustBeRapid()
        {
            var first = new Motion(1, 1000, 0);

            Assert.Equal("This segment type can't be first motion", Check(first, false, first));
        }
    }
}
