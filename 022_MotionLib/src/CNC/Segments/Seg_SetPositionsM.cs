/*
 * Models a segment that assigns new positions to the selected axes. It has no parameter boxes of
 * its own: validation and the program header come from the axes model, with the involved-axis
 * limits and member axes supplied by the base class.
 */
using MotionLib.CNC.Axes;
using QualaTix;

namespace MotionLib.CNC.Segments
{
    public class Seg_SetPositionsM : SegmentBase, IMotionBlockingSegment
    {
        public const int Type = 07;

        public Seg_SetPositionsM() : base(Type)
        {
            // The axis values here are plain positions with no unit label, and the editor's
            // position caption is replaced.
            AxesM.UnitsLabel = Local.UnitsNone;
            AxesM.PositionLabel = Local.SegSetPositions_PositionLabel;
        }

        public override string IsSegmentValid()
        {
            // Checks the selected axes against the minimum and maximum counts and the member axes;
            // an empty string means valid, and any other text is shown as the error.
            string str = AxesM.AreInvolvedAxesValid(MinInvolvedAxes, MaxInvolvedAxes, MemberAxes, true);
            if (str != "")
            {
                IsValid = false;
                return str;
            }

            IsValid = true;
            return "";
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            string progAppend = "//\r\n" +
                                "// Push " + SegmentName + AxesM.GetUserProgramStr("Positions") +
                                "//\r\n";
            foreach (string param in GetParams(axis, group))
                progAppend += param + "\r\n";
            return progAppend;
        }

        public static void GetUserProgFromParams(System.Text.StringBuilder sb, char axis, char group,
            System.Collections.Generic.List<char> selectedAxes, System.Collections.Generic.List<double> targetPositions,
            System.Collections.Generic.List<long> otherParams)
        {
            // Static twin that lists positions from the raw axis and position lists under the
            // "Positions" label.
            sb.Append("//\r\n" +
                      "// Push " + Helper_Seg.SegmentName(Type) + AxesModel.GetUserProgramStrFromParams("Positions", selectedAxes, targetPositions) +
                      "//\r\n");
            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams);
        }
    }
}
