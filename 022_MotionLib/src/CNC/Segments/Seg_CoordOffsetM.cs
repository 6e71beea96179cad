/*
 * Models a blocking segment that applies coordinate offsets to the selected axes, holding only
 * axis letters and offset values. Both program-text methods write a comment block labelled Offsets
 * followed by the parameter lines, with no dummy line.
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
    public class Seg_CoordOffsetM : SegmentBase, IMotionBlockingSegment
    {
        public const int Type = 11;

        public Seg_CoordOffsetM() : base(Type)
        {
            // Offsets are shown without units and with their own position label.
            AxesM.UnitsLabel = Local.UnitsNone;
            AxesM.PositionLabel = Local.SegCoordOffset_PositionLabel;
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            // The Offsets label is also used by the static form, so both texts match.
            string m_Code = "//\r\n" +
                "// Push " + SegmentName + AxesM.GetUserProgramStr("Offsets") + "//\r\n";
            List<string> _Params = GetParams(axis, group);
            foreach (string _Item in _Params)
                m_Code += _Item + "\r\n";
            return m_Code;
        }

        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group,
            List<char> selectedAxes, List<double> targetPositions, List<long> otherParams)
        {
            sb.Append("//\r\n// Push " + Helper_Seg.SegmentName(Type) + AxesModel.GetUserProgramStrFromParams("Offsets", selectedAxes, targetPositions) + "//\r\n");
            // Zero dummies are passed, matching the absence of a dummy comment line.
            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams, 0);
        }
    }
}
