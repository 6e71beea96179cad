/*
 * Models a blocking segment that assigns positions to the selected axes. It has no parameter boxes
 * of its own, so its data is only the axis letters and their values. Both program-text methods
 * label those values as Positions and add no dummy line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SyvaZo;
using SyvaZo.Services;
using MotionLib.CNC.Axes;
using QualaTix;

namespace MotionLib.CNC.Segments
{
    public class Seg_AssignPositionsM : SegmentBase, IMotionBlockingSegment
    {
        public const int Type = 13;

        public Seg_AssignPositionsM() : base(Type)
        {
            // Shows units and a position label specific to this segment in the axes editor.
            AxesM.UnitsVisible = true;
            AxesM.PositionLabel = Local.SegAssignPositions_PositionLabel;
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            string m_Code = "//\r\n" +
                "// Push " + SegmentName + AxesM.GetUserProgramStr("Positions") + "//\r\n";
            List<string> _Params = GetParams(axis, group);
            foreach (string _Item in _Params)
                m_Code += _Item + "\r\n";
            return m_Code;
        }

        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group,
            List<char> selectedAxes, List<double> targetPositions, List<long> otherParams)
        {
            sb.Append("//\r\n// Push " + Helper_Seg.SegmentName(Type) + AxesModel.GetUserProgramStrFromParams("Positions", selectedAxes, targetPositions) + "//\r\n");
            // No dummy line is written for this segment, so zero is passed.
            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams, 0);
        }
    }
}
