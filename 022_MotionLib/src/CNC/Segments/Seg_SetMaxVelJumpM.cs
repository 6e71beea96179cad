/*
 * Models a segment that sets the maximum velocity jump per selected axis, together with a mode
 * flag stored in a single parameter box. The per-axis values live in the axes model, whose labels
 * are changed in the constructor. Program text is built from the axes model's "MaxDV" listing plus
 * the segment's parameters, from either the live model or raw lists.
 */
using MotionLib.CNC.Axes;
using QualaTix;
using PCSuiteCommons.CustomControls;
using System.Collections.Generic;
using System.Text;
using static PCSuiteCommons.CustomControls.SmartTextBoxBase;

namespace MotionLib.CNC.Segments
{
    public class Seg_SetMaxVelJumpM : SegmentBase, IMotionInvariantSegment
    {
        public const int Type = 15;

        private bool _VelJumpModeIgnore;
        public bool VelJumpModeIgnore
        {
            get => _VelJumpModeIgnore;
            set
            {
                SetProperty(ref _VelJumpModeIgnore, value);
                // Inverted encoding: ignore is stored as 0, otherwise 1. InitSegment decodes it
                // the same way.
                _SFTB_VelJumpMode.SetDoubleValue(value ? 0 : 1);
            }
        }

        private readonly SmartFreeTextBox _SFTB_VelJumpMode = new() { Name = "SITB_VelJumpMode", Integral64 = true };

        public Seg_SetMaxVelJumpM() : base(Type)
        {
            // Relabels the shared axes editor for velocity-jump values instead of positions.
            AxesM.UnitsLabel = Local.SegSetMaxVelJump_UnitsLabel;
            AxesM.PositionLabel = Local.SegSetMaxVelJump_PositionLabel;
            _Params = new() { _SFTB_VelJumpMode };
        }

        public override void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<long>? otherParams = null)
        {
            base.InitSegment(selectedAxes, targetPositions, otherParams);
            // Restores the flag from the stored value after the base initialization; only 0 means
            // ignore.
            VelJumpModeIgnore = _SFTB_VelJumpMode.LongValue == 0;
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            string progAppend = "//\r\n" +
                                "// Push " + SegmentName + AxesM.GetUserProgramStr("MaxDV") +
                                "//\r\n";
            foreach (string param in GetParams(axis, group))
                progAppend += param + "\r\n";
            return progAppend;
        }

        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group,
            List<char> selectedAxes, List<double> targetPositions, List<long> otherParams)
        {
            // Static twin that lists the per-axis values from the raw selectedAxes and
            // targetPositions lists instead of the live axes model.
            sb.Append("//\r\n" +
                      "// Push " + Helper_Seg.SegmentName(Type) + AxesModel.GetUserProgramStrFromParams("MaxDV", selectedAxes, targetPositions) +
                      "//\r\n");
            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams);
        }
    }
}
