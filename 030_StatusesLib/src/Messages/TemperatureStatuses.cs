/*
 * Decides which of three temperature readings a product shows, and turns raw readings into display
 * text, a colour and a tooltip. InitTemperatureStatuses adds a status command for each reading
 * that both the controller and the product support, and marks the rest "NA". Each Handle method
 * formats one incoming value. It first calls IsMasterGood, which on a CI master checks that the
 * remote device type in ServiceData.CiDeviceType supports the sensor. It then applies checks for
 * that reading and SetClr's colour thresholds. The handlers read values that
 * ServiceData.InsertServiceMessagesIfNeed requests as dependents of these readings.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using static SyvaZo.CommAPIWrapper;
using GeneralComms;
using PCSuiteCommons;

namespace StatusesLib.Messages
{
    #region TempStatuses
    internal static class TemperatureStatuses
    {
        /// <summary>
        /// Accepted sub-types for each sensor. IsMasterGood checks them against the sub-type split
        /// out of CiDeviceType, and every handler also requires device type 1.
        /// </summary>
        private static readonly List<int> BT_SubT = new List<int> { 257,258,259,272,1281,1282 };
        private static readonly List<int> PT_SubT = new List<int> { 336 };
        private static readonly List<int> MT_SubT = new List<int> { 259, 336 };
        private const string TTBoardTemp = "BoardTemp; Internal temperature of the product";
        private const string TTPwrTemp = "PwrTemp; Temperature of the internal power device";
        private const string TTMotorTemp = "MotorTemp; Motor temperature, as measured with PT100/PT1000";


        public static void InitTemperatureStatuses(List<MsgToControlArgs> statCmds,
            TextBox TBOX_BoardTemp, TextBox TBOX_PwrTemp, TextBox TBOX_MotorTemp)
        {
            var iscimaster = IdentityContainer.IsCiMaster;
            var wantPT = IdentityContainer.ProductType == (int)CiCommons.eProductTypes.C30_CP
                                  || IdentityContainer.ProductType == (int)CiCommons.eProductTypes.C60_CP_v8;
            var wantMT = IdentityContainer.ProductType == (int)CiCommons.eProductTypes.C25_CP;
            var isC43 = IdentityContainer.ProductType == (int)CiCommons.eProductTypes.C43_Servo;
            // The mnemonic set is looked up in lower case. BoardTemp is requested for a CI master,
            // a C43 servo or a C25_CP; PwrTemp for a CI master, C30_CP or C60_CP_v8; MotorTemp for
            // any of these products.
            if (MessagesContainer.AllMnemonicsHashLow.Contains("BoardTemp".ToLower()) && (iscimaster || isC43 || wantMT))
            {
                statCmds.Add(new MsgToControlArgs("BoardTemp", TBOX_BoardTemp));
                TBOX_BoardTemp.Foreground = Commons.CLR_TextBlue;
            }
            else
                SetNA(TBOX_BoardTemp, TTBoardTemp);

            if (MessagesContainer.AllMnemonicsHashLow.Contains("PwrTemp".ToLower()) && (iscimaster || wantPT))
            {
                statCmds.Add(new MsgToControlArgs("PwrTemp", TBOX_PwrTemp));
                TBOX_PwrTemp.Foreground = Commons.CLR_TextBlue;
            }
            else
                SetNA(TBOX_PwrTemp, TTPwrTemp);

            if (MessagesContainer.AllMnemonicsHashLow.Contains("MotorTemp".ToLower()) && (iscimaster || wantPT||isC43||wantMT))
            {
                statCmds.Add(new MsgToControlArgs("MotorTemp", TBOX_MotorTemp));
                TBOX_MotorTemp.Foreground = Commons.CLR_TextBlue;
            }
            else
                SetNA(TBOX_MotorTemp, TTMotorTemp);
        }

        public static string HandleBoardTemp(int value, ServiceData serviceData, ref Brush fg, ref string tooltip)
        {
            tooltip = TTBoardTemp;
            // Board temperature is coloured against a fixed 75. A value of 64 is about 85.3%
            // (yellow), 68 is about 90.7% (orange) and 72 is 96% (red).
            if (!IsMasterGood(1, BT_SubT, serviceData, ref fg, ref tooltip)) return "NA";
            SetClr(value, 75, ref fg);
            return value.ToDisplayIntStr();
        }

        public static string HandlePwrTemp(int value, ServiceData serviceData, ref Brush fg, ref string tooltip)
        {
            tooltip = TTPwrTemp;
            if (!IsMasterGood(1, PT_SubT, serviceData, ref fg, ref tooltip)) return "NA";
            var hwProt = (int)serviceData.HwProtectBits;
            var isCIMaster = IdentityContainer.IsCiMaster;

            // The bit tested depends on role: 512 on a CI master and 64 otherwise. For example,
            // hwProt 576 has both bits set, so it fails in either role. When the bit is set, the
            // value is replaced by "NA" in dark red.
            if ((isCIMaster && (hwProt & 512) > 0) || (!isCIMaster && (hwProt & 64) > 0))
            {
                fg = Commons.CLR_RedDark;
                tooltip += " - STO2 is asserted (no current into STO2 input).\n" +
                           "Can’t measure PwrTemp due to HW limitations.\n" +
                           "The PwrTemp measurement will recover once STO2 will be de-asserted";
                return "NA";
            }

            // The threshold is the controller's MaxPwrTemp dependent value, not a fixed number.
            SetClr(value, serviceData.MaxPwrTemp, ref fg);
            return value.ToDisplayIntStr();
        }

        public static string HandleMotorTemp(int value, ServiceData serviceData, ref Brush fg, ref string tooltip)
        {
            tooltip = TTMotorTemp;
            if (!IsMasterGood(1, MT_SubT, serviceData, ref fg, ref tooltip)) return "NA";

            // Checks run in this order: no sensor used gives "NC"; a value below -250 gives "NA";
            // 130 or more is shown but in dark red; anything else is coloured against
            // MaxMotorTemp.
            if (serviceData.MotorTempUsed == 0)
            {
                fg = Commons.CLR_DarkGray;
                tooltip += " - MotorTempUsed is 0: no sensor is connected";
                return "NC";
            }

            if (value < -250)
            {
                fg = Commons.CLR_RedDark;
                tooltip += " - sensor disconnected!";
                return "NA";
            }

            if (value >= 130)
            {
                fg = Commons.CLR_RedDark;
                tooltip += " - it seems the temperature sensor is not connected to the PT100/PT1000 connector pins";
                return value.ToDisplayIntStr();
            }
            SetClr(value, serviceData.MaxMotorTemp, ref fg);
            return value.ToDisplayIntStr();
        }

        /// <summary>
        /// Non-master units always pass. On a master, the int-truncated CiDeviceType is split into
        /// type and sub-type. It passes only if the type equals supportedType and the sub-type is
        /// in the list. Otherwise fg turns gray, a note is added to the tooltip, and the caller
        /// returns "NA".
        /// </summary>
        private static bool IsMasterGood(int supportedType, List<int> supportedSubTypes, ServiceData serviceData, ref Brush fg, ref string tooltip)
        {
            if (!IdentityContainer.IsCiMaster) return true;

            int devtype, subType;
            CiCommons.GetTypeSubType((int)serviceData.CiDeviceType, out devtype, out subType);
            if (devtype == supportedType && supportedSubTypes.Contains(subType)) return true;

            fg = Commons.CLR_DarkGray;
            tooltip += " (Connected Remote unit doesn't support this sensor)";
            return false;
        }

        private static void SetNA(TextBox tb, string tt)
        {
            tb.Text = "NA";
            tb.Foreground = Commons.CLR_DarkGray;
            tb.ToolTip = tt + " (Not Applicable for this product)";
        }

        /// <summary>
        /// Only raises warning colours, so below 85% fg keeps whatever the caller passed in. With
        /// range 0 a positive value gives infinity and shows red, while a value of 0 gives NaN,
        /// matches no branch and leaves fg unchanged.
        /// </summary>
        private static void SetClr(int value, double range, ref Brush fg)
        {
            var percent = value / range * 100;
            if (percent > 95) fg = Commons.CLR_RedDark;
            else if (percent >= 90) fg = Commons.CLR_Orange;
            else if (percent >= 85) fg = Commons.CLR_TextYellow;
        }
    }
    #endregion TempStatuses
}
