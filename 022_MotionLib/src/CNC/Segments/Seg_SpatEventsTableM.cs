/*
 * Edits a step that selects a range of the event table by begin and end index. The two indexes
 * live in exposed integer boxes, which together with a third dummy box form _Params.
 * IsSegmentValid checks each index and their order, and GetDescription shows either the range or
 * the error. Both program builders write a commented header before the parameter lines.
 */

using System;
using System.Linq;
using System.Collections.Generic;
using PCSuiteCommons.CustomControls;
using System.Windows;
using PCSuiteCommons;
using SyvaZo.Services;
using static SyvaZo.CommAPIWrapper;
using MessageProperties = SyvaZo.Services.MessageData;
using System.Text;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using QualaTix;

namespace MotionLib.CNC.Segments
{
    public class Seg_SpatEventsTableM : SegmentBase, IMotionInvariantSegment
    {
        public const int Type = 24;

        public SmartFreeTextBoxNoFG SFTB_BeginIdx { get; set; } = new SmartFreeTextBoxNoFG() { Name = "SITB_BeginIdx", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_EndIdx { get; set; } = new SmartFreeTextBoxNoFG() { Name = "SITB_EndIdx", Integral64 = true };

        public Seg_SpatEventsTableM() : base(Type)
        {
            // The third entry keeps the list at three parameters, but no method here reads it; the
            // header only describes positions 0 and 1.
            _Params = new List<SmartFreeTextBox> { SFTB_BeginIdx, SFTB_EndIdx, new SmartFreeTextBox() { Name = "SITB_DUMMY", Integral64 = true } };

            foreach (var p in _Params)
            {
                p.DataChangedEvent += _ => HandleDataChanged();
            }
        }

        public override string GetDescription()
        {
            string res = IsSegmentValid();
            // With begin 3 and end 10 this gives "Range: 3-10".
            return res == "" ? $"Range: {SFTB_BeginIdx.LongValue}-{SFTB_EndIdx.LongValue}" : res;
        }

        public override string IsSegmentValid()
        {
            try
            {
                // Each index goes to Helper_Seg.ValidateParameter under its own name; any
                // exception it throws becomes the returned message.
                Helper_Seg.ValidateParameter("EventTableBeg", SFTB_BeginIdx, "Table begin index");
                Helper_Seg.ValidateParameter("EventTableEnd", SFTB_EndIdx, "Table end index");
                // End must be strictly greater than begin: begin 5 with end 5 fails, and begin 5
                // with end 6 passes.
                if (SFTB_EndIdx.LongValue <= SFTB_BeginIdx.LongValue) throw new ArgumentException("Table 'end' index must exceed 'begin' index");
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
            string sb = GetParamsDesc(_Params.Select(p => p.LongValue).ToList());
            foreach (var pr in GetParams(axis, group))
            {
                sb += pr + "\r\n";
            }
            return sb;
        }


        /// <summary>
        /// Static twin for saved segments; otherParams needs at least two entries for the header.
        /// </summary>
        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group,
                                           List<char> selectedAxes, List<double> targetPositions, List<long> otherParams)
        {
            sb.Append(GetParamsDesc(otherParams));
            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams, 0);
        }

        private static string GetParamsDesc(List<long> otherParams)
        {
            return
                $"//\r\n// Push {Helper_Seg.SegmentName(Type)}\r\n" +
                $"// Table begin index: {otherParams[0]}\r\n" +
                $"// Table end index: {otherParams[1]}\r\n" +
                "//\r\n";
        }
    }

}
