/*
 * Maps motor axes to gantry pairs, with the linear axis at an even index and the yaw axis at the
 * next odd one. Without multi-gantry support only A and B form a gantry. With it, which needs a CI
 * master and the feature flag, every motor axis up to NumOfMotorAxes - 1 can be paired.
 */
using System.Linq;
using static SyvaZo.CommAPIWrapper;
using SyvaZo.Services;
using QualaTix;
using System;

namespace StatusesLib
{
    public class GantryAxes
    {
        public const string LinearStr = "Linear";
        public const string YawStr = "Yaw";

        public static bool IsMultiGantrySupported => IdentityContainer.IsCiMaster && Features_01.MultipleGantry_Supported;
        public static bool GantryDLoopOnSupported => MessagesContainer.Contains("GantryDLoopOn");

        public static int MaxAxisIdx => IsMultiGantrySupported ? IdentityContainer.NumOfMotorAxes - 1 : SyvaZoAxisHelper.ToAxisIdx("B");

        public static bool IsGantryAxis(string axis) => SyvaZoAxisHelper.ToAxisIdx(axis) <= MaxAxisIdx && (IsMultiGantrySupported || axis == "A" || axis == "B");

        /// <summary>
        /// In multi-gantry mode, index 2 is linear and index 3 is yaw.
        /// </summary>
        public static bool IsLinear(string axis) => !IsGantryAxis(axis) ? false : IsMultiGantrySupported ? SyvaZoAxisHelper.ToAxisIdx(axis) % 2 == 0 : axis == "A";
        /// <summary>
        /// Integer division drops the odd bit, so index 3 gives 3 / 2 * 2 = 2.
        /// </summary>
        public static string LinearAxis(string axis) => !IsGantryAxis(axis) ? axis : SyvaZoAxisHelper.ToAxisStr(SyvaZoAxisHelper.ToAxisIdx(axis) / 2 * 2);
        /// <summary>
        /// Even indexes pair with the next index and odd ones with the previous, so 2 gives 3 and 3
        /// gives 2.
        /// </summary>
        public static string OtherAxis(string axis) => !IsGantryAxis(axis) ? axis : SyvaZoAxisHelper.ToAxis(SyvaZoAxisHelper.ToAxisIdx(axis) % 2 == 0 ? SyvaZoAxisHelper.ToAxisIdx(axis) + 1 : SyvaZoAxisHelper.ToAxisIdx(axis) - 1).ToString();

        /// <summary>
        /// Yaw is the character after the linear name's first character, not OtherAxis. A
        /// non-gantry axis therefore still gets a partner.
        /// </summary>
        public static GantryAxes Axes(string axis) => new GantryAxes(LinearAxis(axis), ((char)(LinearAxis(axis)[0] + 1)).ToString());

        public static string AxisType(string axis) => IsLinear(axis) ? Local.Linear : Local.Chart_Yaw;
        /// <summary>
        /// Returns the untranslated name of the opposite role, unlike AxisType.
        /// </summary>
        public static string AxisTypeInv(string axis) => IsLinear(axis) ? YawStr : LinearStr;

        public string Linear { get; }
        public string Yaw { get; }

        public GantryAxes(string linearAxis, string yawAxis)
        {
            Linear = linearAxis;
            Yaw = yawAxis;
        }
    }
}
