/*
 * Writes a value to the digital output port of one chosen axis. Axes is built once from the
 * controller's axis count, so each list position equals the axis index. That index is mirrored
 * into parameter 0 and stored with the value in parameter 1. Validation bounds the index by the
 * axis count and the value by the controller's DOutPort limits. The description, axis name then
 * "DOutPort=" then value, is reused as the program comment.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using PCSuiteCommons.CustomControls;
using System;
using System.Collections.Generic;
using System.Text;

namespace MotionLib.CNC.Segments
{
    public class Seg_DOutPortM : SegmentBase, IMotionInvariantSegment
    {
        public const int Type = 8;

        #region Singleton variables

        /// <summary>
        /// Parameter 1; its range comes from the DOutPort message entry when one exists.
        /// </summary>
        public SmartFreeTextBoxNoFG SFTB_Value { get; } = new SmartFreeTextBoxNoFG
        {
            Integral64 = true,
            Name = "SITB_Value",
        };

        /// <summary>
        /// Parameter 0; holds the axis index with no offset.
        /// </summary>
        readonly SmartFreeTextBox _SFTB_SelectedAxis = new SmartFreeTextBox
        {
            Integral64 = true,
            Name = "SITB_SelectedAxis",
        };

        #endregion

        /// <summary>
        /// Entry i is SyvaZoAxisHelper.ToAxisStr(i) for each axis the controller reports.
        /// </summary>
        public List<string> Axes { get; } = new List<string>();
        private int _SelectedAxisIdx;
        public int SelectedAxisIdx
        {
            get => _SelectedAxisIdx;
            set
            {
                SetProperty(ref _SelectedAxisIdx, value);
                // Keeps the stored parameter equal to the selection so it is saved with the step.
                _SFTB_SelectedAxis.SetDoubleValue(value);
            }
        }

        public Seg_DOutPortM() : base(Type)
        {
            // Every construction rewrites the shared description for this type in
            // Helper_Seg.TypeToData, depending on the connected controller.
            Helper_Seg.TypeToData[Type].Description = GetInfoDescription();
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
                Axes.Add(SyvaZoAxisHelper.ToAxisStr(i));

            _Params = new List<SmartFreeTextBox>
            {
                _SFTB_SelectedAxis, //0
                SFTB_Value,         //1
            };

            foreach (SmartFreeTextBox dt in _Params)
                dt.DataChangedEvent += _ => HandleDataChanged();
        }

        public override void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<long> otherParams = null)
        {
            base.InitSegment(selectedAxes, targetPositions, otherParams);
            // Restores the selection from the loaded parameter 0.
            SelectedAxisIdx = Helper_Seg.ToInt(_SFTB_SelectedAxis.LongValue);
        }

        public override string GetDescription()
        {
            string isValid = IsSegmentValid();
            if (isValid != "")
                return isValid;

            return string.Format("{0}{1}={2}", SyvaZoAxisHelper.ToAxis(SelectedAxisIdx),
                "DOutPort", SFTB_Value.LongValue);
        }

        public override string IsSegmentValid()
        {
            // Accepts only indices from 0 to the axis count minus one; with 4 axes, 0 to 3 pass.
            if (SelectedAxisIdx < 0)
            {
                IsValid = false;
                return QualaTix.Local.Seg_CornerParams_InvalidAxisSelected;
            }

            if (SelectedAxisIdx >= CommAPIWrapper.IdentityContainer.NumberOfAxes)
            {
                IsValid = false;
                return QualaTix.Local.Format(QualaTix.Local.Seg_CornerParams_ControllerNotSupportAxis, SyvaZoAxisHelper.ToAxis(SelectedAxisIdx),
                    AxisHelper.AxisPostfix);
            }

            if (SFTB_Value.IsValid == false)
            {
                IsValid = false;
                return QualaTix.Local.Seg_CornerParams_InvalidValue;
            }

            // Without a DOutPort entry, any value the box accepts passes.
            MessageData md = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("DOutPort");
            if (md != null)
                if (SFTB_Value.LongValue < md.MinValue || SFTB_Value.LongValue > md.MaxValue)
                {
                    IsValid = false;
                    return QualaTix.Local.Format(QualaTix.Local.Seg_CornerParams_ValidRange, md.MinValueStr, md.MaxValueStr);
                }

            IsValid = true;
            return "";
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            var strTMP = "//\r\n" + "// Push " + SegmentName + "\r\n";
            // If the step is invalid, the validation message is written as the comment instead.
            strTMP += "// " + GetDescription() + "\r\n//\r\n";
            foreach (string strParam in GetParams(axis, group))
                strTMP += (strParam + "\r\n");
            return strTMP;
        }

        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group, List<char> selectedAxes, List<double> targetPositions,
            List<long> otherParams)
        {
            sb.Append("//\r\n" + "// Push " + Helper_Seg.SegmentName(Type) + "\r\n");
            // Here the axis appears as the raw stored number rather than an axis name, unlike
            // GetUserProgramStr.
            sb.Append(string.Format("// {0}DOutPort={1}\r\n//\r\n", otherParams[0],
                otherParams[1]));
            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams);
        }

        private string GetInfoDescription()
        {
            // On CI master controllers the localized OfGivenPort text is appended.
            string summaryMsg = QualaTix.Local.WritesSpecifiedValueToDOutPort;
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
                summaryMsg += QualaTix.Local.OfGivenPort;
            return summaryMsg;
        }
    }
}
