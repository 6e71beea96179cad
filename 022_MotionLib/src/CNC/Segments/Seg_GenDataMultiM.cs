/*
 * Models a segment that writes four consecutive values into a controller array. The array is
 * either the general data array or a per-axis user parameter array, as chosen through
 * SelectArrayM. Every box in _Params calls HandleDataChanged when edited, and the start-index box
 * also raises change notifications for the three derived indices. IsSegmentValid checks the
 * selection, the four values and the highest index against limits looked up for the chosen array,
 * and GetDescription and GetUserProgramStr both reuse that check. The static GetUserProgFromParams
 * builds the same kind of comment block from a stored parameter list, without an instance.
 */
using SyvaZo;
using SyvaZo.Services;
using PCSuiteCommons.CustomControls;
using System.Collections.Generic;
using System.Text;
using static MotionLib.CNC.Segments.Helper_Seg;

namespace MotionLib.CNC.Segments
{
    public class Seg_GenDataMultiM : SegmentBase, IMotionInvariantSegment
    {
        public const int Type = 17;
        /// <summary>
        /// The three derived indices are the start index plus 1, 2 and 3; a start of 10 gives 11,
        /// 12 and 13.
        /// </summary>
        public long Index2 => SelectArrayM.SFTB_Index.LongValue + 1;
        public long Index3 => SelectArrayM.SFTB_Index.LongValue + 2;
        public long Index4 => SelectArrayM.SFTB_Index.LongValue + 3;

        public SelectArrayModel SelectArrayM { get; } = new SelectArrayModel();

        public SmartFreeTextBoxNoFG SFTB_Value { get; } = new SmartFreeTextBoxNoFG() { Name = "SITB_Value", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_Value2 { get; } = new SmartFreeTextBoxNoFG() { Name = "SITB_Value2", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_Value3 { get; } = new SmartFreeTextBoxNoFG() { Name = "SITB_Value3", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_Value4 { get; } = new SmartFreeTextBoxNoFG() { Name = "SITB_Value4", Integral64 = true };

        public Seg_GenDataMultiM() : base(Type)
        {
            // Index2 to Index4 are computed, so without these notifications bound views would keep
            // showing old indices after the start index changes.
            SelectArrayM.SFTB_Index.DataChangedEvent += _ =>
            {
                OnPropertyChanged("Index2");
                OnPropertyChanged("Index3");
                OnPropertyChanged("Index4");
            };

            // This order is the otherParams layout that GetUserProgFromParams reads: 0 array type,
            // 1 axis, 2 start index, 3 to 6 the four values.
            _Params = new List<SmartFreeTextBox>
            {
                SelectArrayM.SFTB_ArrayType, //0
                SelectArrayM.SFTB_UPAxis, //1
                SelectArrayM.SFTB_Index, //2
                SFTB_Value, //3
                SFTB_Value2, //4
                SFTB_Value3,
                SFTB_Value4
            };

            foreach (SmartFreeTextBox par in _Params)
            {
                par.DataChangedEvent += _ => HandleDataChanged();
            }
        }

        public override void InitSegment(List<char> selectedAxes, List<double> targetPositions,
            List<long> otherParams = null)
        {
            base.InitSegment(selectedAxes, targetPositions, otherParams);

            SelectArrayM.Init();
        }

        public override string GetDescription()
        {
            // An invalid segment shows its validation message in place of a description. A valid
            // one shows only the first value, tagged x4.
            string valid = IsSegmentValid();
            if (valid != "") return valid;

            return string.Format("(x4) {0}={1}", SelectArrayM.ParameterIdx, SFTB_Value.LongValue);
        }

        public override string IsSegmentValid()
        {
            // Cleared first so that every early return leaves the segment invalid; only the final
            // step sets it true.
            IsValid = false;

            string valid = SelectArrayM.IsValid();
            if (!string.IsNullOrEmpty(valid)) return valid;

            if (!SFTB_Value.IsValid || !SFTB_Value2.IsValid || !SFTB_Value3.IsValid || !SFTB_Value4.IsValid) return QualaTix.Local.Seg_GenData_InvalidValue;
            // When no limit data is found, the index and range checks are skipped and the segment
            // is valid once the boxes parse.
            MessageData md = GetGD_or_UP(SelectArrayM.GenDataSelected);

            if (md != null)
            {
                // Checking only the last slot bounds all four; with a start of 98 and a maximum of
                // 100, Index4 is 101, so the segment is rejected.
                if (Index4 > md.MaxArrayIndex)
                    return QualaTix.Local.Format(QualaTix.Local.Seg_GenData_IndexExceedsMax, md.MaxArrayIndex);

                // All four values must lie within MinValue and MaxValue inclusive.
                if (SFTB_Value.LongValue < md.MinValue || SFTB_Value.LongValue > md.MaxValue || SFTB_Value2.LongValue < md.MinValue || SFTB_Value2.LongValue > md.MaxValue || SFTB_Value3.LongValue < md.MinValue || SFTB_Value3.LongValue > md.MaxValue || SFTB_Value4.LongValue < md.MinValue || SFTB_Value4.LongValue > md.MaxValue)
                    return QualaTix.Local.Format(QualaTix.Local.Seg_GenData_ValidRange, md.MinValueStr, md.MaxValueStr);
            }

            IsValid = true;
            return "";
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            // The output is a header, then the description line (or the validation message), then
            // one line per entry from GetParams.
            string str = "//\r\n// Push " + SegmentName + "\r\n";
            str += "// " + GetDescription() + "\r\n//\r\n";

            foreach (var param in GetParams(axis, group))
            {
                str += param + "\r\n";
            }

            return str;
        }

        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group, List<char> selectedAxes,
            List<double> targetPositions, List<long> otherParams)
        {
            sb.Append("//\r\n// Push " + Helper_Seg.SegmentName(Type) + "\r\n");

            // otherParams[2] holds the start index, as in the _Params order.
            int startIndex = Helper_Seg.ToInt(otherParams[2]);

            // An array type of 0 writes general data lines. Any other type names the axis from
            // otherParams[1] and its user parameter array. A start of 5 yields lines for indices 5
            // to 8, with values from otherParams[3] to otherParams[6].
            if (otherParams[0] == 0)
            {
                for (int i = 0; i < 4; i++)
                    sb.Append($"// {Helper_Seg.GenDataStr}[{startIndex + i}]={otherParams[3 + i]}\r\n//\r\n");
            }
            else
            {
                for (int i = 0; i < 4; i++)
                    sb.Append(
                        $"// {SyvaZoAxisHelper.ToAxis(Helper_Seg.ToInt(otherParams[1]))}{Helper_Seg.UserParamStr}[{startIndex + i}]={otherParams[3 + i]}\r\n//\r\n");
            }


            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams, 0);
        }
    }
}
