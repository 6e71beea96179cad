/*
 * Edits a position-event setup step for one axis. Three bound properties (event axis index,
 * virtual-axis flag and preconfigured-table flag) copy their values into hidden integer boxes.
 * Those boxes and three pulse boxes handed to EventCommonM make up _Params, the values the segment
 * saves and writes out. InitSegment runs the base initialization and then copies the boxes back
 * into the properties and the event model. IsSegmentValid gates GetDescription, and both
 * program-text builders put a commented parameter header before the parameter lines.
 */

using System;
using System.Linq;
using System.Collections.Generic;
using PCSuiteCommons.CustomControls;
using System.Windows;
using PCSuiteCommons;
using SyvaZo.Services;
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using MessageProperties = SyvaZo.Services.MessageData;
using System.Text;
using System.Runtime.CompilerServices;
using QualaTix;

namespace MotionLib.CNC.Segments
{
    public class Seg_SpatEventsSetupM : SegmentBase, IMotionBlockingSegment
    {
        /// <summary>
        /// Passed to the base constructor and used by the static builders for SegmentName and
        /// AppendParams.
        /// </summary>
        public const int Type = 22;
        public EventCommonModel EventCommonM { get; } = new EventCommonModel();
        /// <summary>
        /// Holds one display name per axis index, from 0 to NumberOfAxes - 1; SelectedEventAxisIdx
        /// indexes this list.
        /// </summary>
        public List<string> EventAxes { get; } = new List<string>();
        /// <summary>
        /// The setter writes the index into _SFTB_EventAxis, so the saved parameter always follows
        /// the selection; IsSegmentValid rejects a negative index.
        /// </summary>
        public int SelectedEventAxisIdx

        {
            get => _SelectedEventAxisIdx;
            set { SetProperty(ref _SelectedEventAxisIdx, value); _SFTB_EventAxis.SetDoubleValue(value); }
        }
        int _SelectedEventAxisIdx;
        /// <summary>
        /// Stored as 1 or 0 in _SFTB_VirtualAxis; on load any nonzero value counts as checked.
        /// </summary>
        public bool VAxisChecked
        {
            get => _VAxisChecked;
            set { SetProperty(ref _VAxisChecked, value); _SFTB_VirtualAxis.SetDoubleValue(value ? 1 : 0); }
        }
        bool _VAxisChecked;
        public bool PreconfigTableChecked
        {
            get => _PreconfigTableChecked;
            set { SetProperty(ref _PreconfigTableChecked, value); _SFTB_PreconfigTable.SetDoubleValue(value ? 1 : 0); }
        }
        bool _PreconfigTableChecked;
        /// <summary>
        /// These boxes are never shown; they only carry values into the parameter list.
        /// </summary>
        private readonly SmartFreeTextBox _SFTB_EventAxis = new SmartFreeTextBox() { Name = "SITB_EventAxis", Integral64 = true };
        private readonly SmartFreeTextBox _SFTB_VirtualAxis = new SmartFreeTextBox() { Name = "SITB_VirtualAxis", Integral64 = true };
        private readonly SmartFreeTextBox _SFTB_PreconfigTable = new SmartFreeTextBox() { Name = "SITB_PreconfigTable", Integral64 = true };
        private readonly SmartFreeTextBox _SFTB_EventPulseRes = new SmartFreeTextBox() { Name = "SITB_EventPulseRes", Integral64 = true };
        private readonly SmartFreeTextBox _SFTB_EventPulseWid = new SmartFreeTextBox() { Name = "SITB_EventPulseWid", Integral64 = true };
        private readonly SmartFreeTextBox _SFTB_EventSelect = new SmartFreeTextBox() { Name = "SITB_EventSelect", Integral64 = true };

        public Seg_SpatEventsSetupM() : base(Type)
        {
            for (int idx = 0; idx < CommAPIWrapper.IdentityContainer.NumberOfAxes; idx++)
            {
                EventAxes.Add(SyvaZoAxisHelper.ToAxisStr(idx));
            }

            // This order fixes each parameter's position: 0 axis, 1 virtual, 2 table, 3 pulse
            // resolution, 4 pulse width, 5 event select. GetParamsDesc reads otherParams by these
            // positions, so reordering would mislabel the header.
            _Params = new List<SmartFreeTextBox> { _SFTB_EventAxis, _SFTB_VirtualAxis, _SFTB_PreconfigTable, _SFTB_EventPulseRes, _SFTB_EventPulseWid, _SFTB_EventSelect };
            // The last three boxes go to EventCommonM, whose Init, Validate and GetDescription
            // this class calls.
            EventCommonM.SetDependencies(_SFTB_EventPulseRes, _SFTB_EventPulseWid, _SFTB_EventSelect);

            foreach (var p in _Params)
            {
                // An edit to any parameter box raises HandleDataChanged.
                p.DataChangedEvent += _ => HandleDataChanged();
            }
        }

        public override void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<long> otherParams = null)
        {
            base.InitSegment(selectedAxes, targetPositions, otherParams);
            // Runs after the base call, so it reads whatever values that call left in the boxes.
            // Assigning the properties writes the same values back and raises change notifications
            // for the view.
            SelectedEventAxisIdx = Helper_Seg.ToInt(_SFTB_EventAxis.LongValue);
            VAxisChecked = _SFTB_VirtualAxis.LongValue != 0;
            PreconfigTableChecked = _SFTB_PreconfigTable.LongValue != 0;
            EventCommonM.Init();
        }

        public override string GetDescription()
        {
            // Validation runs first; when it fails, the error message is returned as the
            // description.
            string res = IsSegmentValid();
            return res == "" ? "Axis " + SyvaZoAxisHelper.ToAxisStr(SelectedEventAxisIdx) +
                    (VAxisChecked ? ", virtual" : "") +
                    (PreconfigTableChecked ? ", table" : "") +
                    EventCommonM.GetDescription()
                    : res;
        }

        /// <summary>
        /// A negative axis index and any exception from EventCommonM.Validate both become the
        /// returned message, with IsValid false; an empty string means valid.
        /// </summary>
        public override string IsSegmentValid()
        {
            try
            {
                if (SelectedEventAxisIdx < 0) throw new ArgumentException("Event Axis is invalid");
                EventCommonM.Validate();
                IsValid = true;
                return "";
            }
            catch (Exception ex)
            {
                IsValid = false;
                return ex.Message;
            }
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            // The header is built from the current box values in _Params order, and each GetParams
            // line follows with a CRLF.
            string sb = GetParamsDesc(_Params.Select(p => p.LongValue).ToList());
            foreach (var pr in GetParams(axis, group))
            {
                sb += pr + "\r\n";
            }
            return sb;
        }

        /// <summary>
        /// Builds the same text from a saved parameter list without an instance. otherParams needs
        /// at least six entries, or the List indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group,
                                           List<char> selectedAxes, List<double> targetPositions, List<long> otherParams)
        {
            sb.Append(GetParamsDesc(otherParams));
            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams, 0);
        }

        private static string GetParamsDesc(List<long> otherParams)
        {
            // The axis index goes through Helper_Seg.ToInt before naming, and the flags print as
            // True or False: otherParams[1] = 1 prints "Virtual axis: True".
            return
                $"//\r\n// Push {Helper_Seg.SegmentName(Type)}\r\n" +
                $"// Event axis: {SyvaZoAxisHelper.ToAxisStr(Helper_Seg.ToInt(otherParams[0]))}\r\n" +
                $"// Virtual axis: {otherParams[1] != 0}\r\n" +
                $"// Preconfigured table: {otherParams[2] != 0}\r\n" +
                $"// Event Pulse Resolution: {otherParams[3]}\r\n" +
                $"// Event Pulse Width: {otherParams[4]}\r\n" +
                $"// Event Select: {otherParams[5]}\r\n" +
                "//\r\n";
        }
    }

}
