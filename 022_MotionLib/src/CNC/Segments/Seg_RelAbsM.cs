/*
 * Models a segment that switches the following motion between relative and absolute mode. The
 * choice is kept as one parameter box, 0 for relative and 1 for absolute, which drives the
 * description, the check that the first segment is relative, and the commented program header.
 */
using QualaTix;
using PCSuiteCommons.CustomControls;
using System.Collections.Generic;
using System.Text;
using static PCSuiteCommons.CustomControls.SmartTextBoxBase;

namespace MotionLib.CNC.Segments
{
    public class Seg_RelAbsM : SegmentBase, IMotionBlockingSegment
    {
        public const int Type = 10;
        public bool RelativeSelected
        {
            get => _RelativeSelected;
            set
            {
                SetProperty(ref _RelativeSelected, value);
                // The encoding is inverted relative to the flag: relative is stored as 0 and
                // absolute as 1.
                _SFTB_RelOrAbs.SetDoubleValue(value ? 0 : 1);
            }
        }
        /// <summary>
        /// A new segment starts in relative mode, matching the box's zero value.
        /// </summary>
        private bool _RelativeSelected = true;
        private readonly SmartFreeTextBox _SFTB_RelOrAbs = new() { Name = "SITB_RelOrAbs", Integral64 = true };

        public Seg_RelAbsM() : base(Type)
        {
            _Params = new() { _SFTB_RelOrAbs };
            foreach (SmartFreeTextBox p in _Params)
                p.DataChangedEvent += (_) => HandleDataChanged();
        }

        public override void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<long>? otherParams = null)
        {
            base.InitSegment(selectedAxes, targetPositions, otherParams);
            // Rebuilds the flag from the stored value after the base initialization; any value
            // other than 0 counts as absolute.
            RelativeSelected = _SFTB_RelOrAbs.LongValue == 0;
        }

        public override string GetDescription()
        {
            string valid = IsSegmentValid();
            if (valid != "")
                return valid;
            return Local.Format(Local.Seg_RelAbs_ChangeToMode, _SFTB_RelOrAbs.LongValue == 0 ? "Relative" : "Absolute");
        }

        public override string IsSegmentValid()
        {
            // Protect first line
            if (SegmentIndex == 1 && _SFTB_RelOrAbs.LongValue != 0)
            {
                // A segment at index 1 must stay relative; absolute is rejected there and accepted
                // at any later index.
                IsValid = false;
                return Local.Seg_RelAbs_AtFirstSegmentMustBeRelative;
            }
            else
            {
                IsValid = true;
                return "";
            }
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            // The mode text comes from the stored box value rather than the property, so it
            // matches what GetParams emits.
            string progAppend = "//\r\n" +
                                "// Push " + SegmentName + "\r\n" +
                                "// Set " + (_Params[0].LongValue == 0 ? "Relative" : "Absolute") + " motion\r\n" +
                                "//\r\n";
            foreach (string param in GetParams(axis, group))
                progAppend += param + "\r\n";
            return progAppend;
        }

        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group,
            List<char> selectedAxes, List<double> targetPositions, List<long> otherParams)
        {
            // Static twin of GetUserProgramStr that works from a raw value list, where item 0 is
            // the mode value.
            sb.Append("//\r\n" +
                      "// Push " + Helper_Seg.SegmentName(Type) + "\r\n" +
                      "// Set " + (otherParams[0] == 0 ? "Relative" : "Absolute") + " motion\r\n" +
                      "//\r\n");
            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams);
        }
    }
}
