/*
 * Writes a value into one element of either the general data array or a per-axis user parameter
 * array. The array kind, axis and index come from SelectArrayModel's boxes, placed directly into
 * _Params as parameters 0 to 2, with the value as parameter 3. InitSegment upgrades two-entry
 * saved lists to this layout before SelectArrayM.Init, and the static writer accepts both layouts.
 */
using SyvaZo.Services;
using PCSuiteCommons.CustomControls;
using System;
using System.Collections.Generic;
using System.Text;

namespace MotionLib.CNC.Segments
{
    public class Seg_GenDataM : SegmentBase, IMotionInvariantSegment
    {
        public const int Type = 9;

        #region Singleton variables

        /// <summary>
        /// Owns the array-type, user-parameter axis and index boxes, so edits made through it
        /// change this step's parameters.
        /// </summary>
        public SelectArrayModel SelectArrayM { get; } = new SelectArrayModel();
        public SmartFreeTextBoxNoFG SFTB_Value { get; } = new SmartFreeTextBoxNoFG             //0
        {
            Name = "SITB_Value",
            Integral64 = true,
        };

        #endregion

        public Seg_GenDataM() : base(Type)
        {
            // Index 0 of 0 selects general data and 1 selects user parameters, per
            // GetUserProgFromParams.
            _Params = new List<SmartFreeTextBox>
            {
                SelectArrayM.SFTB_ArrayType,    //0
                SelectArrayM.SFTB_UPAxis,       //1
                SelectArrayM.SFTB_Index,        //2
                SFTB_Value,                     //3
            };

            foreach (SmartFreeTextBox dt in _Params)
                dt.DataChangedEvent += (_) => HandleDataChanged();
        }

        public override void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<long> otherParams = null)
        {
            base.InitSegment(selectedAxes, targetPositions, otherParams);

            // Older segments hold only [index] and [value]: move them to their new positions.
            if (otherParams != null && otherParams.Count == 2)
            {
                // Copies before clearing, since clearing first would lose the old values. For
                // example, [7, 100] becomes [0, 0, 7, 100], which reads as general data element 7.
                _Params[2].SetDoubleValue(_Params[0].LongValue);
                _Params[3].SetDoubleValue(_Params[1].LongValue);
                _Params[0].SetDoubleValue(0);
                _Params[1].SetDoubleValue(0);
            }

            // Runs after the move so the model sees the upgraded values.
            SelectArrayM.Init();
        }

        public override string GetDescription()
        {
            string isValid = IsSegmentValid();
            if (isValid != "")
                return isValid;

            return string.Format("{0}={1}", SelectArrayM.ParameterIdx, SFTB_Value.LongValue);
        }

        public override string IsSegmentValid()
        {
            // Set false up front so every early return leaves the step invalid.
            IsValid = false;
            string strSAM = SelectArrayM.IsValid();
            if (!string.IsNullOrEmpty(strSAM))
                return strSAM;

            if (SFTB_Value.IsValid == false)
                return QualaTix.Local.Seg_GenData_InvalidValue;

            // Limits depend on the chosen array; with no entry, index and value are not bounded
            // here.
            MessageData md = Helper_Seg.GetGD_or_UP(SelectArrayM.GenDataSelected);
            if (md != null)
            {
                // An index equal to MaxArrayIndex passes.
                if (SelectArrayM.SFTB_Index.LongValue > md.MaxArrayIndex)
                    return QualaTix.Local.Format(QualaTix.Local.Seg_GenData_IndexExceedsMax, md.MaxArrayIndex);

                if (SFTB_Value.LongValue < md.MinValue || SFTB_Value.LongValue > md.MaxValue)
                    return QualaTix.Local.Format(QualaTix.Local.Seg_GenData_ValidRange, md.MinValueStr, md.MaxValueStr);
            }

            IsValid = true;
            return "";
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            var strTMP = "//\r\n" + "// Push " + SegmentName + "\r\n";
            strTMP += "// " + GetDescription() + "\r\n//\r\n";
            foreach (string strParam in GetParams(axis, group))
                strTMP += (strParam + "\r\n");
            return strTMP;
        }

        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group, List<char> selectedAxes, List<double> targetPositions,
            List<long> otherParams)
        {
            sb.Append("//\r\n" + "// Push " + Helper_Seg.SegmentName(Type) + "\r\n");
            // A two-entry list is always the old general-data form [index, value]. With four
            // entries, type 0 writes general data and type 1 writes the user parameter of axis
            // otherParams[1]. For example, [1, 2, 5, 100] writes that axis, UserParamStr and
            // [5]=100, and any other type writes no description line.
            if (otherParams.Count == 2)
                sb.Append(string.Format("// {0}[{1}]={2}\r\n//\r\n", Helper_Seg.GenDataStr, otherParams[0], otherParams[1]));
            else
            {
                if (otherParams[0] == 0)
                    sb.Append(string.Format("// {0}[{1}]={2}\r\n//\r\n", Helper_Seg.GenDataStr, otherParams[2], otherParams[3]));
                else if (otherParams[0] == 1)
                    sb.Append(string.Format("// {0}{1}[{2}]={3}\r\n//\r\n", SyvaZo.Services.SyvaZoAxisHelper.ToAxis(Helper_Seg.ToInt(otherParams[1])), Helper_Seg.UserParamStr, otherParams[2], otherParams[3]));
            }
            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams);
        }
    }
}
