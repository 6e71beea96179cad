/*
 * Models an automatic corner-motion segment that carries only axis selection and targets, with no
 * speed or parameter boxes. It joins continuity checks as an IMotionSegment that reports zero
 * start and end speed, and it obtains the surrounding trajectory through RequestTrajectory. Its
 * program text is a comment block naming the axes, then a dummy-count line, then the lines from
 * GetParams or Helper_Seg.AppendParams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SyvaZo;
using SyvaZo.Services;
using MotionLib.CNC.Axes;
using MotionLib.CNC.Trajectory;
using QualaTix;

namespace MotionLib.CNC.Segments
{
    public class Seg_AutoCornerMotionM : SegmentBase, IMotionSegment
    {
        public const int Type = 14;
        public Func<TrajectoryData> RequestTrajectory { get; set; }

        public Seg_AutoCornerMotionM() : base(Type)
        {
            // Targets are shown without their label in the axes editor for this segment.
            AxesM.HideTargetsLabel = true;
        }

        /// <summary>
        /// Fixed at zero because the segment has no speed boxes; these are the speeds it reports
        /// through IMotionSegment.
        /// </summary>
        public long StartSpeed => 0;
        public long EndSpeed => 0;
        public string InvolvedAxesLetters => AxesM.GetInvolvedAxesString();
        public List<double> GetTargets() => AxesM.GetTargets();

        public override string IsSegmentValid()
        {
            string _ErrorMsg = AxesM.AreInvolvedAxesValid(MinInvolvedAxes, MaxInvolvedAxes, MemberAxes, false);
            // Errors are detected by comparison with an empty string, so any nonempty text fails
            // the segment.
            if (_ErrorMsg != "")
            {
                IsValid = false;
                return _ErrorMsg;
            }

            // Null when no trajectory provider has been set.
            TrajectoryData _Traj = RequestTrajectory?.Invoke();

            _ErrorMsg = Helper_MotionSeg.IsMotionSegmentsContinuityValid(this, _Traj);
            if (_ErrorMsg != "")
            {
                IsValid = false;
                return _ErrorMsg;
            }

            IsValid = true;
            return "";
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            string m_Code = "//\r\n" +
                "// Push " + SegmentName + AxesM.GetUserProgramStr("Positions") +
                "//\r\n";
            m_Code += $"// Dummy x {Helper_Seg.NDummies(Type)}: 0\r\n//\r\n";

            List<string> _Params = GetParams(axis, group);
            foreach (string _Item in _Params)
                m_Code += _Item + "\r\n";
            return m_Code;
        }

        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group,
                List<char> selectedAxes, List<double> targetPositions, List<long> otherParams)
        {
            sb.Append("//\r\n// Push " + Helper_Seg.SegmentName(Type) + AxesModel.GetUserProgramStrFromParams("Positions", selectedAxes, targetPositions) + "//\r\n");
            sb.Append($"// Dummy x {Helper_Seg.NDummies(Type)}: 0\r\n//\r\n");
            // The dummy count goes to AppendParams as well as into the comment line above.
            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams, Helper_Seg.NDummies(Type));
        }
    }
}
