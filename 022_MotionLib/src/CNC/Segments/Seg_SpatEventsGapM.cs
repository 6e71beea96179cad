/*
 * Models a segment that fires output events at a fixed gap along one axis between a begin and an
 * end position. Nine parameter boxes are held in a fixed order: event axis, virtual-axis flag,
 * three event settings shared with EventCommonModel, gap, begin, end and a trailing placeholder.
 * Properties write through to their boxes, InitSegment reads them back, and validation stops at
 * the first failing check and returns its message. Program text is a commented header of the
 * values followed by the segment's parameters.
 */
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using SyvaZo.Services;
using PCSuiteCommons.CustomControls;
using System;
using System.Collections.Generic;
using System.Linq;
using static PCSuiteCommons.CustomControls.SmartTextBoxBase;

namespace MotionLib.CNC.Segments
{
    public class Seg_SpatEventsGapM : SegmentBase, IMotionInvariantSegment
    {
        public const int Type = 25;

        private int _SelectedEventAxisIdx;
        public int SelectedEventAxisIdx
        {
            get => _SelectedEventAxisIdx;
            set
            {
                SetProperty(ref _SelectedEventAxisIdx, value);
                // The combo index is stored directly as the event-axis value, so index 0 is the
                // first axis.
                _SFTB_EventAxis.SetDoubleValue(value);
            }
        }

        private bool _VAxisChecked;
        public bool VAxisChecked
        {
            get => _VAxisChecked;
            set
            {
                SetProperty(ref _VAxisChecked, value);
                _SFTB_VirtualAxis.SetDoubleValue(value ? 1 : 0);
            }
        }

        /// <summary>
        /// One entry per controller axis, taken from the connected controller's axis count when the
        /// segment is created.
        /// </summary>
        public List<string> EventAxes { get; } = new();

        public EventCommonModel EventCommonM { get; } = new();

        public SmartFreeTextBoxNoFG SFTB_EventGap { get; set; } = new SmartFreeTextBoxNoFG { Name = "SITB_EventGap", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_EventBeginPos { get; set; } = new SmartFreeTextBoxNoFG { Name = "SITB_EventBeginPos", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_EventEndPos { get; set; } = new SmartFreeTextBoxNoFG { Name = "SITB_EventEndPos", Integral64 = true };

        private readonly SmartFreeTextBox _SFTB_EventAxis = new() { Name = "SITB_EventAxis", Integral64 = true };
        private readonly SmartFreeTextBox _SFTB_VirtualAxis = new() { Name = "SITB_VirtualAxis", Integral64 = true };
        private readonly SmartFreeTextBox _SFTB_EventPulseRes = new() { Name = "SITB_EventPulseRes", Integral64 = true };
        private readonly SmartFreeTextBox _SFTB_EventPulseWid = new() { Name = "SITB_EventPulseWid", Integral64 = true };
        private readonly SmartFreeTextBox _SFTB_EventSelect = new() { Name = "SITB_EventSelect", Integral64 = true };

        public Seg_SpatEventsGapM() : base(Type)
        {
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
                EventAxes.Add(SyvaZoAxisHelper.ToAxisStr(i));

            // This order is relied on by GetParamsDesc, which reads indexes 0 to 7; the final
            // placeholder box is never named in the header.
            _Params = new()
            {
                _SFTB_EventAxis, _SFTB_VirtualAxis, _SFTB_EventPulseRes, _SFTB_EventPulseWid, _SFTB_EventSelect,
                SFTB_EventGap, SFTB_EventBeginPos, SFTB_EventEndPos,
                new SmartFreeTextBox { Name = "SITB_DUMMY", Integral64 = true }
            };
            // EventCommonM works on the pulse resolution, pulse width and event select boxes owned
            // by this segment, so its edits reach the emitted parameters.
            EventCommonM.SetDependencies(_SFTB_EventPulseRes, _SFTB_EventPulseWid, _SFTB_EventSelect);

            foreach (SmartFreeTextBox p in _Params)
                p.DataChangedEvent += (_) => HandleDataChanged();
        }

        public override void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<long>? otherParams = null)
        {
            base.InitSegment(selectedAxes, targetPositions, otherParams);

            // Axis index and virtual flag are restored from the boxes; EventCommonM.Init then sets
            // up its own state from the boxes it shares.
            SelectedEventAxisIdx = Helper_Seg.ToInt(_SFTB_EventAxis.LongValue);
            VAxisChecked = _SFTB_VirtualAxis.LongValue != 0;
            EventCommonM.Init();
        }

        public override string GetDescription()
        {
            string valid = IsSegmentValid();
            if (valid != "")
                return valid;
            // For example: "Axis X, virtual", then the shared event text, ", gap: 10" and ",
            // [0:500]".
            return "Axis " + SyvaZoAxisHelper.ToAxisStr(SelectedEventAxisIdx) + (VAxisChecked ? ", virtual" : "")
                   + EventCommonM.GetDescription() + $", gap: {SFTB_EventGap.LongValue}" + $", [{SFTB_EventBeginPos.LongValue}:{SFTB_EventEndPos.LongValue}]";
        }

        public override string IsSegmentValid()
        {
            try
            {
                // Each check throws on failure, and the catch turns the first exception message
                // into the returned error, so later checks are skipped.
                if (SelectedEventAxisIdx < 0)
                    throw new ArgumentException("Event Axis is invalid");
                EventCommonM.Validate();
                Helper_Seg.ValidateParameter("EventGap", SFTB_EventGap, "Event gap");
                Helper_Seg.ValidateParameter("EventBegPos", SFTB_EventBeginPos, "Event begin pos.");
                Helper_Seg.ValidateParameter("EventEndPos", SFTB_EventEndPos, "Event end pos.");
                IsValid = true;
                return "";
            }
            catch (Exception e)
            {
                IsValid = false;
                return e.Message;
            }
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            // Takes the current box values in _Params order, so the header matches the parameters
            // GetParams emits.
            string progAppend = GetParamsDesc(_Params.Select(p => p.LongValue).ToList());
            foreach (string param in GetParams(axis, group))
                progAppend += param + "\r\n";
            return progAppend;
        }

        public static void GetUserProgFromParams(System.Text.StringBuilder sb, char axis, char group,
            List<char> selectedAxes, List<double> targetPositions, List<long> otherParams)
        {
            sb.Append(GetParamsDesc(otherParams));
            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams);
        }

        private static string GetParamsDesc(List<long> otherParams)
        {
            // Any nonzero value counts as a virtual axis; index 0 is printed as an axis name
            // rather than a number.
            bool isVirtual = otherParams[1] != 0;
            return "//\r\n" +
                   "// Push " + Helper_Seg.SegmentName(Type) + "\r\n" +
                   $"// Event axis: {SyvaZoAxisHelper.ToAxis(Helper_Seg.ToInt(otherParams[0]))}\r\n" +
                   $"// Virtual axis: {isVirtual}\r\n" +
                   $"// Event Pulse Resolution: {otherParams[2]}\r\n" +
                   $"// Event Pulse Width: {otherParams[3]}\r\n" +
                   $"// Event Select: {otherParams[4]}\r\n" +
                   $"// Event Gap: {otherParams[5]}\r\n" +
                   $"// Event Begin Position: {otherParams[6]}\r\n" +
                   $"// Event End Position: {otherParams[7]}\r\n" +
                   "//\r\n";
        }
    }
}
