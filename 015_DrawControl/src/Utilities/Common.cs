/*
 * Checks and displays the final down-sampling, which combines a block's implied gap and offset
 * with the user's own values, and builds controller variable names. The final gap is impliedGap ×
 * gap and the final offset is impliedOffset + offset × impliedGap, and both must fit in 32 bits.
 * UpdateFinalDownSampling computes the same values for display, while IsGapOffsetValid returns the
 * reason they are rejected.
 */
using SyvaZo;
using PCSuiteCommons.CustomControls;
using SyvaZo.Services;
using System;
using System.Windows.Controls;
using System.Windows.Media;
using QualaTix;

namespace DrawControl.Utilities
{
    internal static class Common
    {
        public static string BadGap => Local.Common_BadGap;

        /// <summary>
        /// returning string.empty is OK!
        /// </summary>
        public static string IsGapOffsetValid(long impliedGap, long impliedOffset, long gap, long offset)
        {
            if (gap <= 0)
            {
                return BadGap;
            }

            if (offset >= gap)
            {
                return Local.Common_OffsetSmallerThanDownSampling;
            }

            try
            {
                // checked makes a long overflow throw, and the exception is reported as the same
                // error. Example: impliedGap 3 and gap 1,000,000,000 give 3,000,000,000, which is
                // above int.MaxValue.
                if (checked(impliedGap * gap) > int.MaxValue) //to avoid overflow
                {
                    return Local.Common_GapTooHigh;
                }
            }
            catch (OverflowException)
            {
                return Local.Common_GapTooHigh;
            }

            try
            {
                // Example: impliedGap 4, impliedOffset 1 and offset 2 give a final offset of 1 +
                // 2·4 = 9.
                if (checked(impliedOffset + (offset * impliedGap)) > int.MaxValue) //to avoid overflow
                {
                    return Local.Common_OffsetTooHigh;
                }
            }
            catch (OverflowException)
            {
                return Local.Common_OffsetTooHigh;
            }

            return string.Empty;
        }

        public static void UpdateFinalDownSampling(SmartIntTextBox gapSITB, SmartIntTextBox offsetSITB, ImpliedPropertiesManager prop, TextBlock finalGap, TextBlock finalOffset)
        {
            int gap            = gapSITB.Value;
            int offset         = offsetSITB.Value;
            long impliedGap    = prop.ImpliedGap;
            long impliedOffset = prop.ImpliedOffset;

            // Uses the same preconditions as IsGapOffsetValid; invalid input displays 0, which the
            // gap field shows as N/A because its minimum is 1.
            bool invalid = gap <= 0 || offset >= gap;

            SetFinal(finalGap, 1, invalid ? 0 : impliedGap * gap);
            SetFinal(finalOffset, 0, invalid ? 0 : impliedOffset + (offset * impliedGap));
        }

        private static void SetFinal(TextBlock tb, int minVal, long val)
        {
            string str   = PCSuiteCommons.NumbersHelper.ToDisplayLongStr(val);
            Brush  color = PCSuiteCommons.Commons.CLR_RedDark;

            // Values below the minimum or above int.MaxValue are shown in dark red, and only
            // values in range turn blue.
            if (val < minVal)
            {
                str = "N/A";
            }
            else if (val > int.MaxValue)
            {
                str = "32 bit overflow..";
            }
            else
            {
                color = PCSuiteCommons.Commons.CLR_TextBlue;
            }

            tb.Text       = str;
            tb.Foreground = color;
        }

        public static string DrawParamTT(this int blockID, int paramIdx, string suffix)
        {
            return DrawParam(blockID, paramIdx) + "; " + suffix;
        }

        public static string DrawParam(int blockID, int paramID)
        {
            // The parameters of all blocks share one flat array, with blocks numbered from 1; with
            // 30 parameters per block, block 2 parameter 3 is DrawParams[33].
            return string.Format("{0}[{1}]", "DrawParams", ((blockID - 1) * MaxBlockParams) + paramID);
        }

        public static string DrawParam(string axis, int blockID, int paramID)
        {
            return axis + DrawParam(blockID, paramID);
        }

        public static string DrawParam(string axis, int blockID, int paramID, double val)
        {
            return DrawParam(axis, blockID, paramID) + string.Format("={0}", val);
        }

        /// <summary>
        /// Uses the controller's per-block count when connected, otherwise 30.
        /// </summary>
        public static int MaxBlockParams => CommAPIWrapper.Instance.IsConnected ? CommAPIWrapper.IdentityContainer.DrawMaxParamsPerBlocks : 30;

        /// <summary>
        /// ldXBnOutM variable name
        /// </summary>
        public static string OutVar(int schemeIdx, int blockId, int idx)
        {
            return string.Format("ld{0}B{1}Out{2}", SyvaZoAxisHelper.ToAxisStr(schemeIdx), blockId, idx);
        }
    }
}
