/*
 * Models a segment that sets a maximum acceleration per axis, holding the values in the axes
 * model's position fields. It adds no parameter boxes of its own. Its program text is the axes
 * block headed MaxAcc followed by the parameter lines, built either from the live segment or from
 * stored lists.
 */
using System.Collections.Generic;
using System.Text;
using MotionLib.CNC.Axes;
using PCSuiteCommons.CustomControls;
using static MotionLib.CNC.Segments.Helper_Seg;

namespace MotionLib.CNC.Segments
{
    public class Seg_MaxAxesAccelM : SegmentBase, IMotionInvariantSegment
    {
        public const int Type = 16;

        public Seg_MaxAxesAccelM() : base(Type)
        {
            // Only the labels change; the entered values still live where target positions
            // normally do.
            AxesM.UnitsLabel = QualaTix.Local.SegMaxAxesAccel_UnitsLabel;
            AxesM.PositionLabel = QualaTix.Local.SegMaxAxesAccel_PositionLabel;
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            string str = "//\r\n// Push " + SegmentName + AxesM.GetUserProgramStr("MaxAcc") + "//\r\n";

            foreach (var param in GetParams(axis, group))
            {
                str += param + "\r\n";
            }

            return str;
        }

        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group, List<char> selectedAxes,
            List<double> targetPositions, List<long> otherParams)
        {
            // Here targetPositions carry the acceleration values for the MaxAcc block.
            sb.Append("//\r\n// Push " + Helper_Seg.SegmentName(Seg_MaxAxesAccelM.Type)
                + AxesModel.GetUserProgramStrFromParams("MaxAcc", selectedAxes, targetPositions) + "//\r\n");
            Helper_Seg.AppendParams(sb, Seg_MaxAxesAccelM.Type, axis, group, selectedAxes, targetPositions, otherParams);
        }
    }
}
