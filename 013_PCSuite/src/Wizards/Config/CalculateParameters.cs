/*
 * Turns the answers on six fixed wizard pages into controller parameter lines of the form
 * Name=value, plus report lines for the user. Calculate stores the page controls and both output
 * lists in static fields, then runs the steps in a fixed order, each appending to those lists. The
 * steps read only these fields, so they work only after Calculate has set them. A parameter whose
 * source field sits on a hidden panel is emitted as Name=#default. One step may query the
 * controller for a PWM maximum and block until the static constructor's handlers signal a reply.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using GeneralComms;
using GeneralServices;
using QualaTix;
using PCSuiteCommons.CustomControls;
namespace PCSuite.Wizards.Config
{
    static class CalculateParameters
    {
        #region private fields
        /// <summary>
        /// Set by Calculate from PagesList indexes 0 to 5 and kept between calls; each as cast
        /// gives null if the page at that index is of another type.
        /// </summary>
        private static ConfigSystemStructure _System;
        private static ConfigControllerAmplifier _Amplifier;
        private static ConfigMotor _Motor;
        private static ConfigGearLoad _GearLoad;
        private static ConfigFeedbackLimits _Feedback;
        private static ConfigPerformance _Performance;
        /// <summary>
        /// _Parameters and _Report refer to the caller's own lists, so the steps append straight
        /// into them.
        /// </summary>
        private static List<string> _Parameters;
        private static List<string> _Report;

        // Calculated prerequisites
        private static double _N;
        private static double _Efficiency;
        private static string _GearUnits = "";

        // Used for CiPWMMax
        private static int _PWMMax;
        private static readonly APISendWrapper _GetCiPWMMax = new APISendWrapper(true);
        /// <summary>
        /// Starts unsignalled; CalcCurrGainKi resets it before each request and then waits on it.
        /// </summary>
        private static readonly System.Threading.ManualResetEvent _MRE = new System.Threading.ManualResetEvent(false);
        #endregion // private fields

        #region CTOR
        /// <summary>
        /// The handlers are attached once for the life of the process. Both success and error set
        /// the event so the waiting thread resumes. On success the reply is parsed into _PWMMax;
        /// text that is not an integer leaves the identity value in place.
        /// </summary>
        static CalculateParameters()
        {
            _GetCiPWMMax.ErrorEvent += (sender, args) => _MRE.Set();
            _GetCiPWMMax.ServiceEndedEvent += (sender, args) =>
            {
                if (int.TryParse(args.MsgReceived, out int pwmMax))
                    _PWMMax = pwmMax;
                _MRE.Set();
            };
        }
        #endregion // CTOR

        #region public methods

        /// <summary>
        /// Page order is fixed: system, amplifier, motor, gear/load, feedback and performance at
        /// indexes 0 to 5. The steps run in the order below and the parameter lines follow that
        /// order. The report header is added before any step, so an exception from a step leaves
        /// partial output in the caller's lists.
        /// </summary>
        internal static void Calculate(WizardMainVMBase wizardVm, List<string> parameters, List<string> report, string axis)
        {
            // Get control references from other pages
            _System = wizardVm.PagesList[0].UiControl as ConfigSystemStructure;
            _Amplifier = wizardVm.PagesList[1].UiControl as ConfigControllerAmplifier;
            _Motor = wizardVm.PagesList[2].UiControl as ConfigMotor;
            _GearLoad = wizardVm.PagesList[3].UiControl as ConfigGearLoad;
            _Feedback = wizardVm.PagesList[4].UiControl as ConfigFeedbackLimits;
            _Performance = wizardVm.PagesList[5].UiControl as ConfigPerformance;

            // Prepare lists
            _Parameters = parameters;
            _Report = report;

            _Report.Add("//");
            _Report.Add("// Calculating controller parameters: Messages to the user");
            _Report.Add("// --------------------------------------------------------");
            _Report.Add("//");

            CalcPrereqs();
            CalcMotorType();
            CalcPeakContCL();
            CalcPolePrs();
            CalcEncType();
            CalcEncRes();
            CalcRmLmRLType();
            CalcRegenOnOff();
            CalcMaxPhaseMotorCurr();
            CalcCurrGainKi(axis);
        }
        #endregion // public methods

        #region private methods

        #region System structure calculations

        private static void CalcPrereqs()
        {
            // Calculates:
            // N = r/rg (reduction ratio) a.k.a “system gear ratio”
            // Efficiency a.k.a “eta”
            // [Rev/m] or [Rev/Rad] or [m/Rev] or [Rad/Rev] or [Rev/Rev]
            SetPrereqs(1, 1); // Defaults

            // The defaults are set first because the static fields keep values from the previous
            // run; with the gear panel hidden, the result is N=1, efficiency 1, units "none" and
            // no report lines.
            if (_System.SP_GearType.Visibility != Visibility.Visible)
                return;

            double gearVal = _GearLoad.GearValue;
            string gearTypStr = _System.GearTypeStr;
            // The case labels must match GearTypeStr exactly. For linear gears the value is scaled
            // by 1e-3 and turned into rad/m; a lead screw value of 5 gives 2π/0.005 ≈ 1256.64
            // rad/m with efficiency 0.85.
            switch (gearTypStr)
            {
                case "Direct Drive (no gear)":
                    SetPrereqs(1, 1);
                    break;
                case "Cog wheel":
                    SetPrereqs(gearVal, 0.8);
                    break;
                case "Transmission belt":
                    // The visible gear-type combo box picks the conversion: with CBOX_GearTypeRR
                    // the value is used as is, with CBOX_GearTypeRL it becomes 2π/(value·1e-3) in
                    // rad/m, and with neither visible the step throws.
                    if (_System.CBOX_GearTypeRR.Visibility == Visibility.Visible)
                        SetPrereqs(gearVal, 0.7);
                    else if (_System.CBOX_GearTypeRL.Visibility == Visibility.Visible)
                        SetPrereqs(2 * Math.PI / (gearVal * 1e-3), 0.7, "rad/m");
                    else
                        throw new ArgumentException(Local.UnsupportedTransmissionBeltGearType);
                    break;
                case "Lead screw":
                    SetPrereqs(2 * Math.PI / (gearVal * 1e-3), 0.85, "rad/m");
                    break;
                case "Rack and pinion":
                    SetPrereqs(2 * Math.PI / (gearVal * 1e-3), 0.65, "rad/m");
                    break;
                case "Other":
                    // For Other, CBOX_GearTypeLR gives 1e-3/(2π·value) in m/rad, so 5 gives about
                    // 3.18e-5, and CBOX_GearTypeLL gives 1/value with no units; all three branches
                    // use efficiency 0.75.
                    if (_System.CBOX_GearTypeRL.Visibility == Visibility.Visible)
                        SetPrereqs(2 * Math.PI / (gearVal * 1e-3), 0.75, "rad/m");
                    else if (_System.CBOX_GearTypeLR.Visibility == Visibility.Visible)
                        SetPrereqs(1e-3 / (2 * Math.PI * gearVal), 0.75, "m/rad");
                    else if (_System.CBOX_GearTypeLL.Visibility == Visibility.Visible)
                        SetPrereqs(1 / gearVal, 0.75);
                    else
                        throw new ArgumentException(Local.UnsupportedOtherGearType);
                    break;
                default:
                    throw new ArgumentException(Local.Format(Local.UnsupportedGearType, gearTypStr));
            }

            _Report.Add(String.Format("// Calculated system gear ratio\t={0} {1}", _N, _GearUnits));
            _Report.Add(String.Format("// Estimated system gear efficiency\t={0}", _Efficiency));
        }

        private static void SetPrereqs(double n, double efficiency, string gearUnits = "none")
        {
            _N = n;
            _Efficiency = efficiency;
            _GearUnits = gearUnits;
        }

        #endregion // System structure calculations

        #region Controller and amplifier calculations

        private static void CalcMotorType()
        {
            int motTyp;
            // Maps the displayed motor type text to the numeric MotorType code; both DC brush
            // variants share code 1, and unknown text throws.
            switch (_System.MotorTypeStr)
            {
                case "Rotary; DC Brush":
                    motTyp = 1;
                    break;
                case "Rotary; DC Brushless":
                    motTyp = 4;
                    break;
                case "Rotary; Stepper; Open Loop":
                    motTyp = 6;
                    break;
                case "Rotary; Stepper; Closed Loop":
                    motTyp = 7;
                    break;
                case "Rotary; Stepper; Brushless mode":
                    motTyp = 8;
                    break;
                case "Linear; DC Brush (or Voice Coil)":
                    motTyp = 1; // Same as Rotary DC Brush
                    break;
                case "Linear; DC Brushless":
                    motTyp = 3;
                    break;
                default:
                    throw new ArgumentException(Local.Format(Local.UnsupportedMotorType, _System.MotorTypeStr));
            }

            _Parameters.Add(string.Format("{0}={1}", "MotorType", motTyp));
        }

        /// <summary>
        /// PeakCL is the smaller of the motor's peak current and the amplifier limit; ContCL is
        /// half of that, unless the motor's power and nominal voltage give a lower value.
        /// </summary>
        private static void CalcPeakContCL()
        {
            // If nothing entered then don't change the param value
            if (_Motor.SFTB_PeakCL.Visibility != Visibility.Visible)
            {
                _Parameters.Add("PeakCL=#default");
                _Parameters.Add("ContCL=#default");
                return;
            }

            double nominalPeak = _Motor.SFTB_PeakCL.Value; // It is guarantied that PeakCurrent>ContCurrent (in Wizard)

            int limit;
            // For integrated amplifiers and the CiAmp choice, the limit is the integer in the
            // selected item's Tag; for external analog drives it is the number typed into the
            // full-scale box.
            switch (_System.AmplifierTypeStr)
            {
                case "AG300 Integrated PWM Amplifier":
                    limit = int.Parse((string) ((ComboBoxItem) _Amplifier.CBOX_AMP_AG300IntPWM.SelectedItem).Tag);
                    break;
                case "AG300 Integrated Linear Amplifier":
                    limit = int.Parse((string)((ComboBoxItem)_Amplifier.CBOX_AMP_AG300IntLinear_FullScale.SelectedItem).Tag);
                    break;
                case "External Analog Command Drive":
                    limit = _Amplifier.SITB_AMP_ExtAnalog_FullScale.Value;
                    break;
                case "Central-i Amplifier":
                    limit = int.Parse((string) ((ComboBoxItem) _Amplifier.CBOX_AMP_CiAmp.SelectedItem).Tag);
                    break;
                case "External Analog Command Drive Over Central-i Adapter":
                    limit = _Amplifier.SITB_AMP_CiExtAnalog_FullScale.Value;
                    break;
                default:
                    throw new ArgumentException(Local.Format(Local.UnsupportedAmplifierType, _System.AmplifierTypeStr));
            }

            // A motor peak of 12 against a limit of 10 gives 10 and reports the amplifier as the
            // cause, while 8 against 10 gives 8 and reports the motor; equal values are reported
            // as motor.
            double peakCurrent = Math.Min(nominalPeak, limit);

            _Report.Add("// Current limits set according to the " + (peakCurrent == nominalPeak ? "motor": "amplifier") + " limitations");

            // Continuous currenct is also limited by the power and nominal voltage: I = P/V. 
            double contCurrent = 0.5 * peakCurrent; // fallback
            bool wasCalculated = false;
            if (_Motor.SDTB_Power.Visibility == Visibility.Visible && _Motor.SITB_NominalVoltage.Visibility == Visibility.Visible)
            {
                // (the value can be empty - in that case use the fallback value)
                double pwrCurrent = _Motor.SDTB_Power.Value / _Motor.SITB_NominalVoltage.Value;
                // Power 200 and voltage 48 give 200/48 ≈ 4.167; with a peak of 15 the cap is 7.5,
                // so ContCL becomes 4.167. Above the cap, or with either field hidden, the 0.5
                // fallback stays.
                if (pwrCurrent <= 0.5 * peakCurrent) // 0.5 is fallback
                {
                    contCurrent = pwrCurrent;
                    _Report.Add("// Continuous current set according to motor power capability");
                    wasCalculated = true;
                }
            }

            if (!wasCalculated)
            {
                _Report.Add("// Continuous current set to 0.5 of Peak limitation");
            }

            _Parameters.Add(string.Format(CultureInfo.InvariantCulture, "{0}={1}", "PeakCL", CommonStrings.FloatCurrVal(peakCurrent)));
            _Parameters.Add(string.Format(CultureInfo.InvariantCulture, "{0}={1}", "ContCL", CommonStrings.FloatCurrVal(contCurrent)));
        }

        private static void CalcPolePrs()
        {
            // Pulse/Direction amplifiers leave PolePrs at its default whatever the motor type, so
            // this test must stay ahead of the motor checks.
            if (_System.AmplifierTypeStr.Contains("Pulse/Direction"))
            {
                _Parameters.Add("PolePrs=#default");
                return;
            }
            if (_System.MotorTypeStr.Contains("Rotary"))
            {
                if (_Motor.SP_RotaryBrushless.Visibility == Visibility.Visible)
                {
                    _Parameters.Add(string.Format("{0}={1}", "PolePrs", _Motor.SITB_RotaryBrushlessNumOfPolePair.Value));
                }
                else if (_Motor.SP_RotaryStepper.Visibility == Visibility.Visible)
                {
                    _Parameters.Add(string.Format("{0}={1}", "PolePrs", _Motor.SITB_RotaryStepperNumOfPolePair.Value));
                }
                else
                {
                    // Rotary DC don't have PolPrs
                    _Parameters.Add("PolePrs=#default");
                }
            }
            else if (_System.MotorTypeStr.Contains("Linear"))
            {
                // PolePrs = 1 for linear motors
                _Parameters.Add("PolePrs=1");
            }
            else
            {
                throw new ArgumentException("Unsupported MotorType=" + _System.MotorTypeStr + "!");
            }

        }

        #endregion // Controller and amplifier calculations

        #region Feedback calculations

        private static void CalcEncType()
        {
            // The parameter value is the combo box index plus one, so the first item gives 1 and
            // no selection gives 0.
            if (_Feedback.SP_EncoderType.Visibility != Visibility.Visible)
                _Parameters.Add("EncType=#default");
            else
                _Parameters.Add(string.Format("{0}={1}", "EncType", _Feedback.CBOX_EncoderType.SelectedIndex + 1));
        }

        private static void CalcEncRes()
        { }

        #endregion // Feedback calculations

        #region Performance calculations

        private static void CalcRmLmRLType()
        {
            // Rm, Lm and RLType go together: all three default when the resistance panel is
            // hidden, and RLType=1 is written only alongside computed Rm and Lm values.
            if (_Motor.SP_Resistance.Visibility != Visibility.Visible)
            {
                _Parameters.Add("Rm=#default");
                _Parameters.Add("Lm=#default");
                _Parameters.Add("RLType=#default");
                return;
            }
            _Parameters.Add(string.Format(CultureInfo.InvariantCulture, "{0}={1}", "Rm", AutoTune.Current.GetRmLmVal(_Motor.SFTB_MotorResistance.Value)));
            _Parameters.Add(string.Format(CultureInfo.InvariantCulture, "{0}={1}", "Lm", AutoTune.Current.GetRmLmVal(_Motor.SFTB_MotorInductance.Value)));
            _Parameters.Add("RLType=1");
        }

        private static void CalcRegenOnOff()
        {
            if (_Amplifier.SITB_AG300IntPWM_BusVoltage.Visibility != Visibility.Visible)
            {
                _Parameters.Add("RegenOn=#default");
                _Parameters.Add("RegenOff=#default");
                return;
            }
            // Both thresholds come from the bus voltage times 1000, with RegenOn at 120% and
            // RegenOff at 90%; a bus voltage of 48 gives RegenOn=57600 and RegenOff=43200.
            _Parameters.Add(string.Format("RegenOn={0}", Math.Round(_Amplifier.SITB_AG300IntPWM_BusVoltage.Value * 1000 * 1.2)));
            _Parameters.Add(string.Format("RegenOff={0}", Math.Round(_Amplifier.SITB_AG300IntPWM_BusVoltage.Value * 1000 * 0.9)));
        }

        private static void CalcMaxPhaseMotorCurr()
        {
            double peakCL;
            // With the peak field hidden, the PeakCL default from the controller's message table
            // is used instead, and a missing PeakCL entry throws.
            if (_Motor.SFTB_PeakCL.Visibility != Visibility.Visible)
            {
                // Not specified PeakCL (use default val)
                var peakClData = CommAPIWrapper.Instance.MessagesContainer.GetDataFromMnemonic("PeakCL");
                if (peakClData == null)
                    throw new ArgumentException(Local.Format(Local.PeakCLNotSupported, "PeakCL"));
                peakCL = peakClData.DefaultValueInt;
            }
            else
            {
                peakCL = _Motor.SFTB_PeakCL.Value;
            }
            // MaxPhaseCurr and MaxMotorCurr both get 1.2 times the peak, so a peak of 10 gives 12
            // before FloatCurrVal formats it.
            var maxPhaseMotorCurr = CommonStrings.FloatCurrVal(peakCL*1.2);

            _Parameters.Add(string.Format(CultureInfo.InvariantCulture, "{0}={1}", "MaxPhaseCurr", maxPhaseMotorCurr));
            _Parameters.Add(string.Format(CultureInfo.InvariantCulture, "{0}={1}", "MaxMotorCurr", maxPhaseMotorCurr));
        }

        private static void CalcCurrGainKi(string axis)
        {
            // The gains are computed only when both the bus voltage and the resistance panels are
            // visible; otherwise both lines stay at their defaults.
            if (_Amplifier.SITB_AG300IntPWM_BusVoltage.Visibility != Visibility.Visible || _Motor.SP_Resistance.Visibility != Visibility.Visible)
            {
                _Parameters.Add("CurrGain=#default");
                _Parameters.Add("CurrKi=#default");
                return;
            }

            _PWMMax = CommAPIWrapper.IdentityContainer.PWMMax;
            // When IsCiMaster is set, the PWM maximum is requested from the controller and the
            // wait lasts at most 5000 ms; if the wait ends by timeout or error, _PWMMax keeps the
            // identity value.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                // Get CiIdentity[14]
                _MRE.Reset();
                _GetCiPWMMax.SendMessage(axis, "CiIdentity[14]");
                _MRE.WaitOne(5000);
            }
            double motorResistance = _Motor.SFTB_MotorResistance.Value;
            double motorInductance = _Motor.SFTB_MotorInductance.Value / 1000;
            double dcBusVoltage =_Amplifier.SITB_AG300IntPWM_BusVoltage.Value; 
            double pwmMax = _PWMMax;
            // The sample time is the reciprocal of the current-loop rate, so a rate of 16000 gives
            // 62.5e-6, and the total delay is taken as one sample.
            double currSampleTime = 1.0/CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
            double totalDelay = 1 * currSampleTime;
            // These fixed values go to CalculateCurrentPI as the motor peak current and the
            // limited current, whatever was entered on the motor page.
            double motorPeakCurr = 1500; // 1500 | 3000
            double limitedCurr = 50;     // 50 | 200

            var cres = TuningLib.Current.CalculatePI.CalculateCurrentPI(currSampleTime, totalDelay, motorResistance, motorInductance, dcBusVoltage, 
                pwmMax, motorPeakCurr, limitedCurr);

            _Parameters.Add(string.Format("{0}={1}", "CurrGain", cres.CurrGain));
            _Parameters.Add(string.Format("{0}={1}", "CurrKi", cres.CurrKi));
            _Report.Add("// Current control parameters designed for BW of 1500 [Hz]");
        }

        #endregion // Performance calculations

        #endregion // private methods
    }
}
