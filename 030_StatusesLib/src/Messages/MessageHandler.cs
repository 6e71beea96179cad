/*
 * Turns raw integer status values read from the drive into display text, choosing a foreground
 * brush and tooltip along the way. A caller passes an upper-case mnemonic to HandleMessage.
 * HandleMessage looks up a handler for that mnemonic in a dictionary built in the constructor, and
 * falls back to plain integer formatting when none is found. Handlers read context from the
 * ServiceData snapshot, such as amplifier type, current limit, bus-voltage bounds and AutoG
 * status. Some also resolve friendly names through ParametersInfoDB. A separate static helper
 * builds the ConFlt text, tooltip and brush from two strings that are already formatted.
 */
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using SyvaZo.Services;
using SyvaZo.Services.ParamInfo;
using DeviceCommunicationNs.Devices.AlvaDor_NS;
using PCSuiteCommons;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace StatusesLib.Messages
{
    /// <summary>
    /// Each instance owns its own handler table. Handlers keep no state between calls, so their
    /// output depends only on the value, the ServiceData passed in and, for ComtAng, which
    /// mnemonics MessagesContainer holds.
    /// </summary>
    public class MessageHandler
    {
        // Mnemonics and recorded-signal titles that the constant-speed tuning reads and sends
        public const string MotorTypeConstName = "MotorType";
        public const string PolePrsConstName = "PolePrs";
        public const string EncRes = "EncRes";
        public const string Jerk = "Jerk";
        public const string AccelFact = "AccelFact";
        public const string PosRef = "PosRef";
        public const string PosErr = "PosErr";
        public const string VelErr = "VelErr";
        public const string TimeSignal = "Recording Time";
        public const string CTRL_ComtAng = "ComtAng";
        public const string CTRL_MotorOn = "MotorOn";
        public const string CTRL_MotionMode = "MotionMode";
        public const string CTRL_Speed = "Speed";
        public const string CTRL_Accel = "Accel";
        public const string CTRL_Decel = "Decel";
        public const string CTRL_EmrgDec = "EmrgDec";
        public const string CTRL_RelTrgt = "RelTrgt";
        public const string CTRL_AbsTrgt = "AbsTrgt";

        /// <summary>
        /// The ref parameters let a handler change the caller's brush and tooltip. A handler that
        /// does not assign them leaves the caller's values as they were.
        /// </summary>
        private delegate string HandlerFunc(int value, ServiceData serviceData, ref Brush fg, ref string tooltip);

        private readonly Dictionary<string, HandlerFunc> _MessageHandlers;

        public MessageHandler()
        {
            // Keys must be upper case because HandleMessage matches them exactly; the ToUpper
            // calls yield MOTIONSTAT, MOTIONREASON and AUTOGON. The collection initializer calls
            // Add, so a repeated key would throw when the object is constructed. Several
            // AUTOGSTATUS indexes share one handler, and indexes 3 to 6 are also checked against a
            // minimum length.
            _MessageHandlers = new Dictionary<string, HandlerFunc>
            {
                // PCL relevant
                { "MOTORCURR",              HandleMotorCurr	            },
                { "VBUS",                   HandleVBus                  },
                { "MotionStat".ToUpper(),   HandleMotionStat            },
                { "MotionReason".ToUpper(), HandleMotionReason          },
                { "BOARDTEMP",              TemperatureStatuses.HandleBoardTemp  },
                { "PWRTEMP",                TemperatureStatuses.HandlePwrTemp    },
                { "MOTORTEMP",              TemperatureStatuses.HandleMotorTemp  },
                { "COMTANG",                HandleComtAng               },
                { "COMTSTATUS[1]",          HandleComtStat_1            },
                { "AutoGOn".ToUpper(),      HandleAutoGOn               },
                { "AUTOGMODE",              HandleAutoGMode             },
                { "SCHEDULESET",            HandleScheduleSet           },
                { "GANTRYFDBK",             HandleGantryFdbk            },
                { "MOTORLEARNSTA",          HandleMotorLearnSta         },

                // other
                { "AUTOGSTATUS[3]",         HandleAutoGStatus_MinLen    },
                { "AUTOGSTATUS[4]",         HandleAutoGStatus_MinLen    },
                { "AUTOGSTATUS[5]",         HandleAutoGStatus_MinLen    },
                { "AUTOGSTATUS[6]",         HandleAutoGStatus_MinLen    },
                { "AUTOGSTATUS[1]",         HandleAutoGStatus           },
                { "AUTOGSTATUS[2]",         HandleAutoGStatus           },
                { "AUTOGSTATUS[7]",         HandleAutoGStatus           },
                { "AUTOGSTATUS[15]",        HandleAutoGStatus           },
                { "AUTOGSTATUS[16]",        HandleAutoGStatus           },
                { "AUTOGSTATUS[23]",        HandleAutoGStatus           },
                { "AUTOGSTATUS[24]",        HandleAutoGStatus           },
                { "AUTOGSTATUS[25]",        HandleAutoGStatus           },
                { "AUTOGSTATUS[26]",        HandleAutoGStatus           },
                { "AUTOGSTATUS[27]",        HandleAutoGStatus           },
                { "AUTOGSTATUS[35]",        HandleAutoGStatus           },
                { "AUTOGSTATUS[36]",        HandleAutoGStatus           },
                { "AUTOGSTATUS[37]",        HandleAutoGStatus           },
                { "AUTOGSTATUS[38]",        HandleAutoGStatus           },
                { "AUTOGSTATUS[45]",        HandleAutoGStatus           },
            };
        }

        public string HandleMessage(string upperMnemonic, int value, ServiceData serviceData, ref Brush fg, ref string tooltip)
        {
            // An unknown mnemonic gives a null handler rather than an exception. In that case fg
            // and tooltip are left untouched and the value is formatted by ToDisplayIntStr.
            var handler = _MessageHandlers.ContainsKey(upperMnemonic) ? _MessageHandlers[upperMnemonic] : null;
            if (handler == null)
            {
                return value.ToDisplayIntStr();
            }
            return handler(value, serviceData, ref fg, ref tooltip);
        }

        /// <summary>
        /// A GantryOn of zero or below shows NA instead of the raw value.
        /// </summary>
        private string HandleGantryFdbk(int value, ServiceData servicedata, ref Brush fg, ref string tooltip)
        {
            if (!(servicedata.GantryOn > 0))
                return "NA";
            return value.ToString();
        }

        private string HandleMotorCurr(int value, ServiceData serviceData, ref Brush fg, ref string tooltip)
        {
            // No access to motor current with such axis configuration
            if (serviceData.AmpType == (int)AmpType.ACbyPWMprintedOnV2_0)
            {
                // With this amplifier type the current reference is shown instead, divided by 1000
                // and marked with (*). For example, a CurrRef of 2500 gives 2.500(*).
                tooltip = "CurrRef; Showing the current reference and not the actual motor current.\n(Not available with the configured AmpType=2)";
                return string.Format("{0:F03}(*)", (serviceData.CurrRef / 1000.0));
            }

            // These two amplifier types show NA and leave the brush unchanged.
            if (serviceData.AmpType == (int)AmpType.ThreePhase || serviceData.AmpType == (int)AmpType.BLDCon2Phase)
            {
                tooltip = string.Format("No access to motor current with this axis configuration ({0} = {1})", "AmpType", serviceData.AmpType);
                return "NA";
            }

            double absValue = System.Math.Abs(value);
            // The colour bands are 50, 75 and 85 percent of PeakCL, applied to the absolute value,
            // so negative currents colour the same as positive ones. With PeakCL 10000 the bands
            // are 5000, 7500 and 8500. A value of -8000 turns orange and displays -8.000, while
            // anything at or below 5000 keeps the caller's brush.
            double min = 50.0 * serviceData.PeakCL / 100.0;
            double max = (50.0 + 25.0) * serviceData.PeakCL / 100.0;
            double max2 = (50.0 + 25.0 + 10.0) * serviceData.PeakCL / 100.0;

            if (absValue > min && absValue <= max)
                fg = Commons.CLR_TextYellow;
            else if (absValue > max && absValue <= max2)
                fg = Commons.CLR_Orange;
            else if (absValue > max2)
                fg = Commons.CLR_RedDark;

            tooltip = "MotorCurr;";
            return (value / 1000.0).ToString("F03");
        }

        /// <summary>
        /// The value is ranked as a ratio to MinVBus and, separately, as a ratio to MaxVBus. A zero
        /// bound yields a ratio of 10 or 0, which ranks as OK for that side, so only the other
        /// bound decides. For example, a ratio to MaxVBus of 0.90 falls below 0.92 and ranks
        /// LowerThanMin.
        /// </summary>
        private string HandleVBus(int value, ServiceData serviceData, ref Brush fg, ref string tooltip)
        {
            double percent1 = (serviceData.MinVBus != 0) ? value / serviceData.MinVBus : 10;
            var vbus1 = (percent1 >= 1.12) ? VBusRange.OK :
                        (percent1 > 1.08) ? VBusRange.LowerThanMin :
                        (percent1 > 1.04) ? VBusRange.CloseToMin : VBusRange.OutOfRangeMin;
            double percent2 = (serviceData.MaxVBus != 0) ? value / serviceData.MaxVBus : 0;
            var vbus2 = (percent2 <= 0.88) ? VBusRange.OK :
                        (percent2 < 0.92) ? VBusRange.LowerThanMin :
                        (percent2 < 0.96) ? VBusRange.CloseToMin : VBusRange.OutOfRangeMin;

            // Whichever of the two VBusRange results has the larger numeric value picks the brush.
            // The text is always the value divided by 1000 with three decimals.
            switch (System.Math.Max((int)vbus1, (int)vbus2))
            {
                case (int)VBusRange.OK: fg = Commons.CLR_Blue; break;
                case (int)VBusRange.LowerThanMin: fg = Commons.CLR_TextYellow; break;
                case (int)VBusRange.CloseToMin: fg = Commons.CLR_Orange; break;
                case (int)VBusRange.OutOfRangeMin: fg = Commons.CLR_RedDark; break;
            }

            return (value / 1000.0).ToString("F03");
        }

        /// <summary>
        /// Bit decoding is left to MotionStat.HandleMessage, and the same text is reused in the
        /// tooltip.
        /// </summary>
        private string HandleMotionStat(int value, ServiceData serviceData, ref Brush fg, ref string tooltip)
        {
            string output = MotionStat.HandleMessage(value);
            tooltip = "MotionStat; " + output;
            return output;
        }

        private string HandleMotionReason(int value, ServiceData serviceData, ref Brush fg, ref string tooltip)
        {
            // Bit 0 of the stored MotionStat marks motion in progress. While it is set, no reason
            // text is shown: the result is empty when MotionEndedType is zero and N/A otherwise.
            int motionStat = (int)serviceData.MotionStat;
            bool isInMovement = ((motionStat & 0x1) == 1);
            if (isInMovement)
            {
                return ((int)serviceData.MotionEndedType == 0) ? string.Empty : "N/A";
            }

            // Once motion has stopped, some reason codes are coloured dark red. The returned text
            // depends on both the code and MotionEndedType.
            if (MotionReasonTexts.IsRedText(value))
                fg = Commons.CLR_RedDark;

            return MotionReasonTexts.GetText(value, serviceData.MotionEndedType);
        }

        private string HandleComtAng(int value, ServiceData serviceData, ref Brush fg, ref string tooltip)
        {
            // When the HomeComtAngOn mnemonic exists, the value arrives in hundredths, so 4512
            // shows as 45.12.
            if (NewComtAng)
            {
                return (value / 100.0).ToString("F2");
            }
            else
            {
                double comtAng = 0;
                // Both fields must be non-zero to avoid dividing by zero; otherwise 0.00 is shown.
                // The value is scaled by 360 per EncRes/PolePrs counts.
                if (serviceData.EncRes != 0 && serviceData.PolePrs != 0)
                {
                    // it might not be accurate or as we desire in all cases but at least it's aligned with FW and it is better than serviceData.ComtAng 
                    comtAng = value / (serviceData.EncRes / serviceData.PolePrs) * 360.0;
                }
                return comtAng.ToString("F2");
            }
        }


        private string HandleComtStat_1(int value, ServiceData serviceData, ref Brush fg, ref string tooltip)
        {
            // A value of 1 shows blue, 100 to 500 inclusive shows dark green, and any other value
            // shows dark red. The text comes from the ComtStatus parameter entry at index 1.
            fg = (value == 1) ? Commons.CLR_Blue : (value >= 100 && value <= 500) ? Commons.CLR_GreenDark : Commons.CLR_RedDark;
            return ParametersInfoDB.Instance.TryResolveValue("ComtStatus", 1, value).Get(false);
        }

        private string HandleAutoGOn(int value, ServiceData serviceData, ref Brush fg, ref string tooltip)
        {
            // Zero means disabled. A non-zero value while AutoGStatus_41 is still zero is reported
            // as initializing.
            if (value == 0)
                return "Disabled";
            else if (serviceData.AutoGStatus_41 == 0)
                return "Initializing";
            else
                return "Enabled";
        }

        private string HandleAutoGMode(int value, ServiceData serviceData, ref Brush fg, ref string tooltip)
        {
            // The label table depends on AutoGModeType. The newer type gets numbered descriptions;
            // the older type only gets Off, Full or Semi, with 3 and 5 mapping to Full and 4 to
            // Semi. Values outside 0 to 5, or any other mode type, fall through to the final
            // string.
            if (serviceData.AutoGModeType == (int)AutoGModeType.NormalModeAfterYear2023)
            {
                switch (value)
                {
                    case 0: return "0 – Auto-tune off";
                    case 1: return "1 – Full auto-tune";
                    case 2: return "2 – Semi auto-tune";
                    case 3: return "3 – Full auto-tune with user JRAT";
                    case 4: return "4 - Semi auto-tune with user JRAT";
                    case 5: return "5 – Calculate JRAT gain";
                }
            }
            else if (serviceData.AutoGModeType == (int)AutoGModeType.PSTSModeBeforeYear2023)
            {
                switch (value)
                {
                    case 0: return "Off";
                    case 1: return "Full";
                    case 2: return "Semi";
                    case 3: return "Full";
                    case 4: return "Semi";
                    case 5: return "Full";
                }
            }
            return "impossible!!!";
        }

        private string HandleScheduleSet(int value, ServiceData serviceData, ref Brush fg, ref string tooltip)
        {
            // Only -1 changes the brush; every value, including -1, is still formatted with
            // ToDisplayIntStr.
            if (value == -1)
                fg = Commons.CLR_RedDark;
            return value.ToDisplayIntStr();
        }

        /// <summary>
        /// This is evaluated on every access, so it follows whichever mnemonics MessagesContainer
        /// holds at that moment. HandleComtAng reads it on each call.
        /// </summary>
        public static bool NewComtAng => MessagesContainer.GetDataFromMnemonic("HomeComtAngOn") != null;

        private string HandleAutoGStatus_MinLen(int value, ServiceData serviceData, ref Brush fg, ref string tooltip)
        {
            // While AutoGStatus_41 is zero, these status entries show --- instead of a number.
            if (serviceData.AutoGStatus_41 == 0)
                return "---";

            // Values below AutoGMinLen turn dark red. Equal or higher values keep the caller's
            // brush.
            if (value < serviceData.AutoGMinLen)
                fg = Commons.CLR_RedDark;

            return value.ToDisplayIntStr();
        }

        private string HandleAutoGStatus(int value, ServiceData serviceData, ref Brush fg, ref string tooltip)
        {
            if (serviceData.AutoGStatus_41 == 0)
                return "---";

            return value.ToDisplayIntStr();
        }

        private string HandleMotorLearnSta(int value, ServiceData serviceData, ref Brush fg, ref string tooltip)
        {
            // Values below 3 show blue text, exactly 3 shows dark green, and above 3 shows dark
            // red. The text is the resolved MotorLearnSta name for the value.
            fg = (value < 3) ? Commons.CLR_TextBlue : (value == 3) ? Commons.CLR_GreenDark : Commons.CLR_RedDark;
            return ParametersInfoDB.Instance.TryResolveValue("MotorLearnSta", value).Get(false);
        }

        /// <summary>
        /// Being static, it needs no instance. It combines already formatted ConFlt and MotorReason
        /// strings into display text, a tooltip and a brush, returned through the out parameters.
        /// </summary>
        public static void HandleConFltHelper(string conFltVal, string motorReasonVal, out string conFltFullText, out string toolTip, out Brush fg)
        {
            string conFltShortText, conFltText; Brush conFltFgBrush;
            int vReason; motorReasonVal.TryParseDisplayInt(out vReason);

            // The string ### marks a disconnected remote unit. The text is then fixed and red, and
            // no ConFlt number is parsed.
            if (conFltVal == "###")
            {
                conFltShortText = "###";
                conFltText = "Remote Central-i unit disconnected. Data is invalid.";
                conFltFgBrush = Commons.CLR_RedDark;
            }
            else
            {
                int vConFlt; conFltVal.TryParseDisplayInt(out vConFlt);
                // Here the short and long texts are the same string, and StatusTexts supplies the
                // brush through its out parameter.
                conFltText = conFltShortText = StatusTexts.GetConFltTextAndColor(vConFlt, out conFltFgBrush);
            }

            // Get MotionReason friendly name for ConFLT tooltip and in conFltFullText
            string extraText = "";
            string extraTooltip = "";
            // If the firmware lacks a MotorReason mnemonic, the text gets (N/A) and the tooltip
            // gets an update hint. Otherwise only reason codes at or above ForwardHWEnd append
            // their resolved name, so lower codes add nothing.
            if (MessagesContainer.GetDataFromMnemonic("MotorReason") == null)
            {
                extraText = " (N/A)";
                extraTooltip = "\nMotorReason; Not supported by the FW version. Please update to a newer FW version";
            }
            else if (vReason >= (int)MotionReasonField.ForwardHWEnd)
            {
                string motionReasonFriendlyName = ParametersInfoDB.Instance.TryResolveValue("MotorReason", vReason).Get(false);
                extraText = " (" + motionReasonFriendlyName + ")";
                extraTooltip = "\nMotorReason; " + motionReasonFriendlyName;
            }
            // For example, a ConFlt text X with a qualifying reason named Y yields X (Y), and a
            // tooltip of ConFlt; X followed by a new line with MotorReason; Y.
            conFltFullText = conFltShortText + extraText;
            toolTip = "ConFlt; " + conFltText + extraTooltip;
            fg = conFltFgBrush;
        }
    }
}
