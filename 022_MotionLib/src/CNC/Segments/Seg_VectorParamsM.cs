/*
 * Edits a vector motion settings step: speed percent, acceleration, deceleration and a jerk entry.
 * A controller feature flag decides whether the jerk entry is a true jerk number or a smoothing
 * choice from a combo. Both jerk editors feed one hidden box, _SFTB_Jerk, the fourth parameter:
 * the text box writes its value divided by a scale, and the combo writes its selected index.
 * InitSegment reverses that mapping to refill the visible editor. IsSegmentValid checks each field
 * against fixed bounds and controller message limits, and the program builders write a commented
 * header before the parameter lines.
 */

using System;
using System.Linq;
using System.Collections.Generic;
using PCSuiteCommons.CustomControls;
using System.Windows;
using PCSuiteCommons;
using SyvaZo.Services;
using SyvaZo;
using SyvaZo.DownloadHelpers;
using static SyvaZo.CommAPIWrapper;
using System.Text;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.IO.Ports;
using MotionLib.Jerk;
using QualaTix;

namespace MotionLib.CNC.Segments
{
    public class Seg_VectorParamsM : SegmentBase, IMotionInvariantSegment
    {
        public const int Type = 5;

        /// <summary>
        /// Set when the entered jerk is below NewJerkMin. Validation does not reject such values;
        /// it only raises this flag.
        /// </summary>
        public bool ShowJerkNote { get => _ShowJerkNote; set => SetProperty(ref _ShowJerkNote, value); }
        private bool _ShowJerkNote = false;

        /// <summary>
        /// Read from the controller feature flags on every access. It has no setter, so InitSegment
        /// raises its change notification by hand.
        /// </summary>
        public static bool TrueJerk { get => CommAPIWrapper.Features_01.CNC_TrueJerk_Supported; }

        public SmartFreeTextBoxNoFG SFTB_SpeedPercent { get; } = new SmartFreeTextBoxNoFG() { Name = "SITB_SpeedPercent", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_Accel { get; } = new SmartFreeTextBoxNoFG() { Name = "SITB_Accel", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_Decel { get; } = new SmartFreeTextBoxNoFG() { Name = "SITB_Decel", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_Jerk { get; } = new SmartFreeTextBoxNoFG() { Name = "SDTB_Jerk", Integral64 = true };
        public ComboBox CBOX_Jerk { get; } = new ComboBox() { Name = "CBOX_Jerk" };

        private readonly SmartFreeTextBox _SFTB_Jerk = new SmartFreeTextBox() { Name = "SITB_Jerk", Integral64 = true };

        static string JerkStr => TrueJerk ? "Jerk" : "Smooth Factor";
        /// <summary>
        /// Scale between the entered jerk and the stored parameter. Without long push parameters
        /// the scale is 1000, the minimum 10000 and the maximum 100000000000, so the stored bounds
        /// are 10 and 100000000. With long parameters the scale is 1 and the stored bounds are the
        /// same.
        /// </summary>
        static int NewJerkScale => Helper_Seg.LongPushParam ? 1 : 1000;
        static long NewJerkMin => Helper_Seg.LongPushParam ? 10 : 10000;
        static long NewJerkMax => Helper_Seg.LongPushParam ? 100000000 : 100000000000;

        public Seg_VectorParamsM() : base(Type)
        {
            // The fourth entry is the hidden jerk box, not SFTB_Jerk, so the visible jerk box
            // stays out of the parameter list.
            _Params = new List<SmartFreeTextBox> { SFTB_SpeedPercent, SFTB_Accel, SFTB_Decel, _SFTB_Jerk };

            JerkHandler.InitSmoothCombo(CBOX_Jerk, true);

            // In smoothing mode the combo index itself is the stored value.
            CBOX_Jerk.SelectionChanged += (s, e) => _SFTB_Jerk.SetDoubleValue(CBOX_Jerk.SelectedIndex);
            SFTB_Jerk.DataChangedEvent += _ =>
            {
                // Long division truncates: entering 50500 with scale 1000 stores 50, which reloads
                // as 50000. SFTB_Jerk is not in _Params, so this handler calls HandleDataChanged
                // itself.
                _SFTB_Jerk.SetDoubleValue(SFTB_Jerk.LongValue / NewJerkScale);
                ShowJerkNote = SFTB_Jerk.Value < NewJerkMin;
                HandleDataChanged();
            };

            foreach (var p in _Params)
            {
                p.DataChangedEvent += _ => HandleDataChanged();
            }
        }

        public override void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<long> otherParams = null)
        {
            // Raised first so that bindings depending on TrueJerk re-read it before the editors
            // are refilled.
            OnPropertyChanged(nameof(TrueJerk));
            base.InitSegment(selectedAxes, targetPositions, otherParams);

            if (TrueJerk)
            {
                // A stored 50 with scale 1000 is shown as 50000.
                SFTB_Jerk.SetDoubleValue((double)(_SFTB_Jerk.LongValue * NewJerkScale));      
            }
            else
            {
                CBOX_Jerk.SelectedIndex = Helper_Seg.ToInt(_SFTB_Jerk.LongValue);       // Decimal value converter workaround
            }
        }

        public override string GetDescription()
        {
            string res = IsSegmentValid();
            if (res != "") return res;

            // True jerk shows the entered value formatted; smoothing mode shows the selected
            // item's text plus " msec", which needs a selected ComboBoxItem with string content.
            string jerkDesciption = TrueJerk ? NumbersHelper.ToDisplayLongStr(SFTB_Jerk.LongValue) : (string)((ComboBoxItem)CBOX_Jerk.SelectedItem).Content + " msec";
            return $"{SFTB_SpeedPercent.LongValue}%, {SFTB_Accel.LongValue}, {SFTB_Decel.LongValue}, {jerkDesciption}";
        }

        /// <summary>
        /// Checks run in order, and the first failure sets IsValid false and returns a localized
        /// message. Speed percent must be valid and at most 200, and acceleration must be valid and
        /// nonzero.
        /// </summary>
        public override string IsSegmentValid()
        {
            if (!SFTB_SpeedPercent.IsValid || SFTB_SpeedPercent.LongValue > 200)
            {
                IsValid = false;
                return Local.Seg_VectorParams_SpeedPercentRange;
            }

            if (!SFTB_Accel.IsValid || SFTB_Accel.LongValue == 0)
            {
                IsValid = false;
                return Local.Seg_VectorParams_AccelInvalid;
            }

            if (!SFTB_Decel.IsValid)
            {
                IsValid = false;
                return Local.Seg_VectorParams_DecelInvalid;
            }

            if (TrueJerk)
            {
                // The bound applies to the entered value: without long parameters, 100000000000
                // passes and 100000000001 fails.
                if (!SFTB_Jerk.IsValid || SFTB_Jerk.LongValue > NewJerkMax)
                {
                    IsValid = false;
                    return Local.Format(Local.Seg_VectorParams_JerkInvalid, JerkStr, NumbersHelper.ToDisplayLongStr(NewJerkMax));
                }
            }

            // Limits come from the controller's message for the mnemonic; when it is unknown
            // (null), the range check is skipped.
            MessageData msg = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(Mnemonics.Accel);
            if (msg != null)
            {
                if (SFTB_Accel.LongValue < msg.MinValue || SFTB_Accel.LongValue > msg.MaxValue)
                {
                    IsValid = false;
                    return Local.Format(Local.Seg_VectorParams_AccelRange, msg.MinValueStr, msg.MaxValueStr);
                }
            }

            msg = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(Mnemonics.Decel);
            if (msg != null)
            {
                if (SFTB_Decel.LongValue < msg.MinValue || SFTB_Decel.LongValue > msg.MaxValue)
                {
                    IsValid = false;
                    return Local.Format(Local.Seg_VectorParams_DecelRange, msg.MinValueStr, msg.MaxValueStr);
                }
            }

            if (!TrueJerk)
            {
                // Smoothing limits come from the message that JerkHandler names and are compared
                // with the combo index.
                string smoothMsgName = JerkHandler.GetSmoothMessage();
                msg = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(smoothMsgName);
                if (msg != null)
                {
                    if (CBOX_Jerk.SelectedIndex < msg.MinValue || CBOX_Jerk.SelectedIndex > msg.MaxValue)
                    {
                        IsValid = false;
                        return Local.Format(Local.Seg_JerkInvalid, JerkStr);
                    }
                }
            }

            IsValid = true;
            return "";
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            string sb = "//\r\n// Push " + SegmentName + "\r\n";
            // The jerk line prints _Params[3], the stored value, so a true-jerk entry of 50000
            // with scale 1000 appears as 50.
            sb += $"// Percent: {_Params[0].LongValue}%\r\n" +
                $"// Acceleration: {_Params[1].LongValue}\r\n" +
                $"// Deceleration: {_Params[2].LongValue}\r\n" +
                $"// {JerkStr}: {_Params[3].LongValue}\r\n" +
                $"//\r\n";

            foreach (var pr in GetParams(axis, group))
            {
                sb += pr + "\r\n";
            }
            return sb;
        }

        /// <summary>
        /// Static twin for saved segments; it needs four entries and takes the jerk label from the
        /// feature flag at call time.
        /// </summary>
        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group,
                                           List<char> selectedAxes, List<double> targetPositions, List<long> otherParams)
        {
            sb.Append("//\r\n// Push " + Helper_Seg.SegmentName(Type) + "\r\n");
            sb.Append($"// Percent: {otherParams[0]}%\r\n");
            sb.Append($"// Acceleration: {otherParams[1]}\r\n");
            sb.Append($"// Deceleration: {otherParams[2]}\r\n");
            sb.Append($"// {JerkStr}: {otherParams[3]}\r\n");
            sb.Append($"//\r\n");

            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams, 0);
        }
    }
}
