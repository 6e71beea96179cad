/*
 * Models a corner-blending step as six integer parameters held in text-box models whose order in
 * _Params fixes their indices for program text, description and the converter. The corner type
 * index, radius method and axis-acceleration choice each mirror themselves into a hidden box
 * (parameters 0, 1 and 5), and InitSegment reads those boxes back after base loading to restore
 * the selections. Choosing the arc type zeroes the axis acceleration, and choosing the other type
 * zeroes the radius/error. As a result, only the field that belongs to the chosen type keeps a
 * value. Validation, description and program text all read the same boxes.
 */
using PCSuiteCommons.CustomControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MotionLib.CNC.Segments
{
    public class Seg_CornerParamsM : SegmentBase, IMotionInvariantSegment
    {
        /// <summary>
        /// Passed to the base class and to Helper_Seg to name this step and append its parameters.
        /// </summary>
        public const int Type = 6;

        #region Singleton variables

        /// <summary>
        /// Parameter 2; must be valid and nonzero when the arc type (index 0) is selected.
        /// </summary>
        public SmartFreeTextBoxNoFG SFTB_CornerRadiusError { get; } = new SmartFreeTextBoxNoFG
        {
            Name = "SITB_CornerRadiusError",
            Integral64 = true,
        };
        /// <summary>
        /// Parameter 3; checked only for type index 1.
        /// </summary>
        public SmartFreeTextBoxNoFG SFTB_CornerAxisAccel { get; } = new SmartFreeTextBoxNoFG
        {
            Name = "SITB_CornerAxisAccel",
            Integral64 = true
        };
        /// <summary>
        /// Parameter 4; must be valid and no more than 180.
        /// </summary>
        public SmartFreeTextBoxNoFG SFTB_CornerMinAngle { get; } = new SmartFreeTextBoxNoFG
        {
            Name = "SITB_CornerMinAngle",
            Integral64 = true,
        };
        /// <summary>
        /// Stores SelectedCornerTypeIdx plus one, so index 0 is stored as 1 and index 1 as 2.
        /// </summary>
        readonly SmartFreeTextBox _SFTB_CornerType = new SmartFreeTextBox
        {
            Name = "SITB_CornerType",
            Integral64 = true,
        };
        /// <summary>
        /// Holds 0 for the radius method and 1 for the error method.
        /// </summary>
        readonly SmartFreeTextBox _SFTB_CornerRadiusMethod = new SmartFreeTextBox
        {
            Name = "CBOX_CornerRadiusMethod",
            Integral64 = true,
        };
        /// <summary>
        /// Holds 0 to avoid the axis-acceleration limit and 1 to use it.
        /// </summary>
        readonly SmartFreeTextBox _SFTB_AxisAccelLimitType = new SmartFreeTextBox
        {
            Name = "CBOX_AxisAccelLimitType",
            Integral64 = true,
        };

        #endregion

        private int _SelectedCornerTypeIdx;
        public int SelectedCornerTypeIdx
        {
            get => _SelectedCornerTypeIdx;
            // Writes the stored type, then clears the field the chosen type does not use. For
            // example, index 1 stores 2, zeroes radius/error and forces the radius method, which
            // writes 0 into the method box.
            set
            {
                SetProperty(ref _SelectedCornerTypeIdx, value);
                _SFTB_CornerType.SetDoubleValue(value + 1);

                // True only for index 0.
                CornerTypeArc = value == 0;
                if (value == 0)
                {
                    SFTB_CornerAxisAccel.SetDoubleValue(0);
                    CornerMethodRadius = false;
                }
                else
                {
                    SFTB_CornerRadiusError.SetDoubleValue(0);
                    CornerMethodRadius = true;
                }
            }
        }

        private bool _CornerTypeArc;
        public bool CornerTypeArc
        {
            get => _CornerTypeArc;
            set => SetProperty(ref _CornerTypeArc, value);
        }

        private string _CornerMethodLabel;
        public string CornerMethodLabel
        {
            get => _CornerMethodLabel;
            set => SetProperty(ref _CornerMethodLabel, value);
        }

        private bool _CornerMethodRadius;
        public bool CornerMethodRadius
        {
            get => _CornerMethodRadius;
            // MethodStr reads this property, so the label is built after SetProperty and names the
            // newly chosen method.
            set
            {
                SetProperty(ref _CornerMethodRadius, value);
                _SFTB_CornerRadiusMethod.SetDoubleValue(value ? 0 : 1);
                CornerMethodLabel = "Corner " + MethodStr + ":";
            }
        }

        private bool _AxisAccelAvoid;
        public bool AxisAccelAvoid
        {
            get => _AxisAccelAvoid;
            set
            {
                SetProperty(ref _AxisAccelAvoid, value);
                _SFTB_AxisAccelLimitType.SetDoubleValue(value ? 0 : 1);
            }
        }

        /// <summary>
        /// Used in the label, the description and the invalid-method message.
        /// </summary>
        private string MethodStr => CornerMethodRadius ? "radius" : "error";

        /// <summary>
        /// Values come out in _Params order: type, method, radius/error, axis acceleration, minimal
        /// angle, limit type.
        /// </summary>
        public long[] GetParamsForConverter()
        {
            return _Params.Select(d => d.LongValue).ToArray();
        }

        public Seg_CornerParamsM() : base(Type)
        {
            // This order defines the indices used by GetDescription, GetUserProgramStr and
            // GetUserProgFromParams, so they must change together.
            _Params = new List<SmartFreeTextBox>
            {
                _SFTB_CornerType,           //0
                _SFTB_CornerRadiusMethod,   //1
                SFTB_CornerRadiusError,     //2
                SFTB_CornerAxisAccel,       //3
                SFTB_CornerMinAngle,        //4
                _SFTB_AxisAccelLimitType,   //5
            };

            // Any edit in any box re-runs HandleDataChanged.
            foreach (SmartFreeTextBox dt in _Params)
                dt.DataChangedEvent += _ => HandleDataChanged();
        }

        public override void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<long> otherParams = null)
        {
            base.InitSegment(selectedAxes, targetPositions, otherParams);
            // Subtracts one and clamps at 0, so a stored 0 or 1 gives index 0 and a stored 2 gives
            // index 1. The setter's side effects also run here, zeroing the unused field.
            SelectedCornerTypeIdx = Helper_Seg.ToInt(Math.Max(0L, _SFTB_CornerType.LongValue - 1));
            CornerMethodRadius = _SFTB_CornerRadiusMethod.LongValue == 0;
            // A stored 0 in the limit box restores avoid.
            AxisAccelAvoid = _SFTB_AxisAccelLimitType.LongValue == 0;
        }

        public override string GetDescription()
        {
            // An invalid step describes itself by its validation message.
            string isValid = IsSegmentValid();
            if (isValid != "")
                return isValid;

            string strAxisAccelLimit = ((_Params[5].LongValue == 0) ? "avoid" : "use") + " limit";
            // For example, arc with the error method, radius/error 50, angle 30 and limit box 0
            // gives "ARC, error, 50, 30 deg., avoid limit". The other type with acceleration 1000
            // and limit 1 gives "Cont. accel., 1000, 30 deg., use limit".
            if (SelectedCornerTypeIdx == 0)
                return string.Format("ARC, {0}, {1}, {2} deg., {3}", MethodStr, _Params[2].LongValue,
                    _Params[4].LongValue, strAxisAccelLimit);
            return string.Format("Cont. accel., {0}, {1} deg., {2}", _Params[3].LongValue,
                _Params[4].LongValue, strAxisAccelLimit);
        }

        /// <summary>
        /// Returns the first failing message and sets IsValid false; an empty string means valid
        /// and sets IsValid true.
        /// </summary>
        public override string IsSegmentValid()
        {
            if (SelectedCornerTypeIdx == 0)
            {
                if (SFTB_CornerRadiusError.IsValid == false || SFTB_CornerRadiusError.LongValue == 0)
                {
                    IsValid = false;
                    return QualaTix.Local.Format(QualaTix.Local.Seg_CornerParams_MethodInvalid, MethodStr);
                }
            }

            if (SelectedCornerTypeIdx == 1)
            {
                // A valid acceleration, zero included, is tested against the controller's Accel
                // limits, and it passes when no such entry exists.
                if (SFTB_CornerAxisAccel.IsValid == false)
                {
                    IsValid = false;
                    return QualaTix.Local.Seg_CornerParams_AxisAccelInvalid;
                }

                SyvaZo.Services.MessageData md = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("Accel");
                if (md != null)
                    if (SFTB_CornerAxisAccel.LongValue < md.MinValue || SFTB_CornerAxisAccel.LongValue > md.MaxValue)
                    {
                        IsValid = false;
                        return QualaTix.Local.Format(QualaTix.Local.Seg_CornerParams_AxisAccelRange, md.MinValueStr,
                            md.MaxValueStr);
                    }
            }

            if (SFTB_CornerMinAngle.IsValid == false)
            {
                IsValid = false;
                return QualaTix.Local.Seg_CornerParams_MinAngleInvalid;
            }

            // Rejects any angle above 180; 180 itself is accepted.
            if(SFTB_CornerMinAngle.LongValue > 180)
            {
                IsValid = false;
                return QualaTix.Local.Seg_CornerParams_MinAngleRange;
            }

            IsValid = true;
            return "";
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            // Writes a comment header listing the six raw parameter values, then one line per
            // string from GetParams; every line ends in CRLF.
            var strTMP = "//\r\n" + "// Push " + SegmentName + "\r\n";
            strTMP += string.Format("// Corner type: {0}\r\n", _Params[0].LongValue);
            strTMP += string.Format("// Corner radius method: {0}\r\n", _Params[1].LongValue);
            strTMP += string.Format("// Corner radius/error: {0} {1}\r\n", _Params[2].LongValue,
                "counts");
            strTMP += string.Format("// Corner axis acceleration: {0}\r\n", _Params[3].LongValue);
            strTMP += string.Format("// Corner minimal angle: {0} deg.\r\n", _Params[4].LongValue);
            strTMP += string.Format("// Corner axis acceleration limit type: {0}\r\n", _Params[5].LongValue);
            strTMP += "//\r\n";
            foreach (string strParam in GetParams(axis, group))
                strTMP += (strParam + "\r\n");
            return strTMP;
        }

        /// <summary>
        /// Rebuilds the same header from saved values without an instance. otherParams needs at
        /// least six entries in _Params order, and Helper_Seg.AppendParams writes the parameter
        /// lines.
        /// </summary>
        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group, List<char> selectedAxes, List<double> targetPositions,
            List<long> otherParams)
        {
            sb.Append("//\r\n");
            sb.Append("// Push " + Helper_Seg.SegmentName(Type) + "\r\n");
            sb.Append(string.Format("// Corner type: {0}\r\n", otherParams[0]));
            sb.Append(string.Format("// Corner radius method: {0}\r\n", otherParams[1]));
            sb.Append(string.Format("// Corner radius/error: {0} {1}\r\n", otherParams[2], "counts"));
            sb.Append(string.Format("// Corner axis acceleration: {0}\r\n", otherParams[3]));
            sb.Append(string.Format("// Corner minimal angle: {0} deg.\r\n", otherParams[4]));
            sb.Append(string.Format("// Corner axis acceleration limit type: {0}\r\n", otherParams[5]));
            sb.Append("//\r\n");
            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams);
        }
    }
}
