/*
 * A pause step whose single parameter, the delay in milliseconds, must be valid and nonzero, and
 * which appears as "N msec" in its description and program header.
 */
using PCSuiteCommons.CustomControls;
using System;
using System.Collections.Generic;
using System.Text;

namespace MotionLib.CNC.Segments
{
    public class Seg_DelayM : SegmentBase
    {
        public const int Type = 4;

        #region Singleton variables

        /// <summary>
        /// Parameter 0, the only one; read both by index and through this property.
        /// </summary>
        public SmartFreeTextBoxNoFG SFTB_Delay { get; } = new SmartFreeTextBoxNoFG           //0
        {
            Name = "SITB_Delay",
            Integral64 = true,
        };

        #endregion

        public Seg_DelayM() : base(Type)
        {
            _Params = new List<SmartFreeTextBox>
            {
                SFTB_Delay, //0
            };

            // Any edit re-runs HandleDataChanged.
            foreach (SmartFreeTextBox dt in _Params)
                dt.DataChangedEvent += (_) => HandleDataChanged();
        }

        public override string IsSegmentValid()
        {
            // A zero delay is rejected just like an invalid box, and the localized delay
            // description is returned as the message.
            if (SFTB_Delay.IsValid == false || SFTB_Delay.LongValue == 0)
            {
                IsValid = false;
                return QualaTix.Local.CNC_SegmentDelayDescription;
            }

            IsValid = true;
            return "";
        }

        public override string GetDescription()
        {
            string isValid = IsSegmentValid();
            if (isValid != "")
                return isValid;

            // For example, a delay of 250 gives "250 msec".
            return string.Format("{0} msec", SFTB_Delay.LongValue);
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            var strTMP = "//\r\n" + "// Push " + SegmentName + "\r\n";
            strTMP += string.Format("// Delay: {0} msec\r\n//\r\n", _Params[0].LongValue);
            foreach (string strParam in GetParams(axis, group))
                strTMP += (strParam + "\r\n");
            return strTMP;
        }

        /// <summary>
        /// otherParams[0] must hold the delay; the header matches GetUserProgramStr.
        /// </summary>
        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group, List<char> selectedAxes, List<double> targetPositions,
            List<long> otherParams)
        {
            sb.Append("//\r\n" + "// Push " + Helper_Seg.SegmentName(Type) + "\r\n");
            sb.Append(string.Format("// Delay: {0} msec\r\n//\r\n", otherParams[0]));
            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams);
        }
    }
}
