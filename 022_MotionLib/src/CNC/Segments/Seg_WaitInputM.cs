/*
 * Edits a step that waits until a digital or analog input on a chosen axis meets a trigger
 * condition. The axis and trigger setters copy into hidden boxes, and these sit with the
 * input-type box and the exposed analog index, digital mask and trigger value boxes as the six
 * entries of _Params. InitSegment reads the hidden boxes back into the properties. GetParams
 * resets the unused input's field before serializing. Descriptions come from SegmentTriggerHelper,
 * which combines an input expression, the trigger type and the value.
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
using MessageProperties = SyvaZo.Services.MessageData;
using System.Text;
using System.Runtime.CompilerServices;
using QualaTix;

namespace MotionLib.CNC.Segments
{
    public class Seg_WaitInputM : SegmentBase, IMotionBlockingSegment
    {
        public const int Type = 21;

        public int SelectedTriggerIdx
        {
            get => _SelectedTriggerIdx;
            // Trigger types that hide the value also zero it, so 0 is the value saved for them;
            // HideTrigVal is notified because it derives from this index.
            set { SetProperty(ref _SelectedTriggerIdx, value); OnPropertyChanged(nameof(HideTrigVal)); _SFTB_TrigType.SetDoubleValue(value); if (SegmentTriggerHelper.IsHideTrigVal(value)) SFTB_TriggerValue.SetDoubleValue(0); }
        }
        public bool HideTrigVal => SegmentTriggerHelper.IsHideTrigVal(SelectedTriggerIdx);
        int _SelectedTriggerIdx = 0;

        public int SelectedAxisIdx
        {
            get => _SelectedAxisIdx;
            set { SetProperty(ref _SelectedAxisIdx, value); _SFTB_Axis.SetDoubleValue(value); }
        }
        int _SelectedAxisIdx;
        /// <summary>
        /// Holds one display name per axis index; SelectedAxisIdx indexes it.
        /// </summary>
        public List<string> Axes { get; } = new List<string>();

        public SmartFreeTextBoxNoFG SFTB_AInPortIndex { get; } = new SmartFreeTextBoxNoFG() { Name = "SITB_AInPortIndex", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_DInPortMask { get; } = new SmartFreeTextBoxNoFG() { Name = "SITB_DInPortMask", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_TriggerValue { get; } = new SmartFreeTextBoxNoFG() { Name = "SITB_TriggerValue", Integral64 = true };

        private readonly SmartFreeTextBox _SFTB_InputType = new SmartFreeTextBox() { Name = "SITB_InputType", Integral64 = true };
        private readonly SmartFreeTextBox _SFTB_Axis = new SmartFreeTextBox() { Name = "SITB_Axis", Integral64 = true };
        private readonly SmartFreeTextBox _SFTB_TrigType = new SmartFreeTextBox() { Name = "SITB_TrigType", Integral64 = true };

        /// <summary>
        /// Changing this notifies InputType, which switches between the digital and analog
        /// mnemonics, and writes the kind to _SFTB_InputType (0 digital, 1 analog), which
        /// InitSegment reads back.
        /// </summary>
        public bool DiscreteSelected
        {
            get => _DiscreteSelected;
            set { SetProperty(ref _DiscreteSelected, value); OnPropertyChanged(nameof(InputType)); _SFTB_InputType.SetDoubleValue(value ? 0 : 1); }
        }
        bool _DiscreteSelected = true;


        public string InputType => DiscreteSelected ? Mnemonics.DInPort : Mnemonics.AInPort;

        public Seg_WaitInputM() : base(Type)
        {
            // Defaults: analog index 1, the lowest value IsSegmentValid accepts, and mask -1,
            // which has every bit set.
            SFTB_AInPortIndex.SetDoubleValue(1);
            SFTB_DInPortMask.SetDoubleValue(-1);

            for (int idx = 0; idx < CommAPIWrapper.IdentityContainer.NumberOfAxes; idx++)
            {
                Axes.Add(SyvaZoAxisHelper.ToAxisStr(idx));
            }

            // This order fixes each parameter's position: 0 input type, 1 axis, 2 analog index, 3
            // mask, 4 trigger type, 5 trigger value. The static builder reads otherParams by these
            // positions.
            _Params = new List<SmartFreeTextBox> { _SFTB_InputType, _SFTB_Axis, SFTB_AInPortIndex, SFTB_DInPortMask, _SFTB_TrigType, SFTB_TriggerValue };
            foreach (var p in _Params)
            {
                p.DataChangedEvent += _ => HandleDataChanged();
            }
        }

        public override void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<long> otherParams = null)
        {
            base.InitSegment(selectedAxes, targetPositions, otherParams);
            // 0 selects digital; any other value selects analog.
            DiscreteSelected = _SFTB_InputType.LongValue == 0;
            SelectedTriggerIdx = Helper_Seg.ToInt(_SFTB_TrigType.LongValue);
            SelectedAxisIdx = Helper_Seg.ToInt(_SFTB_Axis.LongValue);
        }

        public override string GetDescription()
        {
            string res = IsSegmentValid();
            // The input expression is the axis name followed by either the digital mnemonic with
            // the mask in hex or the analog mnemonic with an index: mask 255 prints "& 0xFF" and
            // index 2 prints "[2]". Mask -1 prints as 0xFFFFFFFFFFFFFFFF.
            return res == "" ? SegmentTriggerHelper.GetTriggerDescription(
                    SyvaZoAxisHelper.ToAxis(SelectedAxisIdx) + (DiscreteSelected ? $"{Mnemonics.DInPort} & 0x{SFTB_DInPortMask.LongValue:X}" : $"{Mnemonics.AInPort}[{SFTB_AInPortIndex.LongValue}]"),
                    SelectedTriggerIdx, SFTB_TriggerValue.LongValue, !_DescriptionHack)
                : res;
        }

        public override string IsSegmentValid()
        {
            // Cleared first, so every early return leaves IsValid false.
            IsValid = false;
            if (SelectedAxisIdx < 0) { return Local.Seg_Wait_InvalidAxis; }
            if (!DiscreteSelected)
            {
                // The analog index must be at least 1 and, when the controller reports the
                // message, at most MaxArrayIndex.
                if (SFTB_AInPortIndex.LongValue < 1) { return Local.Seg_Wait_InvalidIndex; }
                MessageProperties msg = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(Mnemonics.AInPort);
                if (msg != null && SFTB_AInPortIndex.LongValue > msg.MaxArrayIndex) { return Local.Format(Local.Seg_Wait_IndexExceedsMax, msg.MaxArrayIndex); }
            }

            // The mask is checked only for digital input; the trigger value is always checked, and
            // for hidden-value triggers it is already 0.
            if (DiscreteSelected && !SFTB_DInPortMask.IsValid) { return Local.Seg_Wait_InvalidMask; }
            if (SelectedTriggerIdx < 0) { return Local.Seg_Wait_InvalidTriggerType; }
            if (!SFTB_TriggerValue.IsValid) { return Local.Seg_Wait_InvalidTriggerValue; }
            IsValid = true;
            return "";
        }

        public override List<string> GetParams(char axis, char group)
        {
            // Resets the unused input's box to its constructor default before the base serializes,
            // so the saved list holds 1 or -1 there instead of leftover edits.
            if (DiscreteSelected)
            {
                SFTB_AInPortIndex.SetDoubleValue(1);
            }
            else
            {
                SFTB_DInPortMask.SetDoubleValue(-1);
            }
            return base.GetParams(axis, group);
        }

        /// <summary>
        /// While true, GetDescription passes false as the last argument of GetTriggerDescription,
        /// the same value the static builder passes; otherwise it passes true.
        /// </summary>
        bool _DescriptionHack = false;
        public override string GetUserProgramStr(char axis, char group)
        {
            string sb = "//\r\n// Push " + SegmentName + "\r\n";
            _DescriptionHack = true;
            // Embeds the description as a comment; when the segment is invalid, the error message
            // goes in instead.
            sb += "// " + GetDescription() + "\r\n";
            _DescriptionHack = false;
            sb += "//\r\n";
            foreach (var pr in GetParams(axis, group))
            {
                sb += pr + "\r\n";
            }
            return sb;
        }

        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group,
                                           List<char> selectedAxes, List<double> targetPositions, List<long> otherParams)
        {
            sb.Append("//\r\n// Push " + Helper_Seg.SegmentName(Type) + "\r\n");
            // otherParams[0] == 0 selects the digital form, matching InitSegment's reading of the
            // input type.
            string trigStr = SyvaZoAxisHelper.ToAxis(Helper_Seg.ToInt(otherParams[1]))
                + (otherParams[0] == 0 ? $"{Mnemonics.DInPort} & 0x{otherParams[3]:X}" : $"{Mnemonics.AInPort}[{otherParams[2]}]");
            sb.Append("// Wait until " + SegmentTriggerHelper.GetTriggerDescription(trigStr,
                Helper_Seg.ToInt(otherParams[4]), otherParams[5], false) + "\r\n//\r\n");
            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams, 0);
        }
    }
}
