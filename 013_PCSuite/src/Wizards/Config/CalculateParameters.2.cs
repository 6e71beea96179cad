/*
 * Turns the answers on six configuration wizard pages into controller parameter lines and user
 * report lines. Calculate stores the pages and the two caller-owned lists in static fields, then
 * runs the Calc steps in a fixed order. Most steps check whether a page panel is visible to decide
 * if the user supplied a value, then append either a computed "Name=value" line or a
 * "Name=#default" line. The current-gain step may block for up to five seconds while a background
 * service reports a PWM maximum through handlers hooked in the static constructor. All state is
 * static, so calls must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using PCSuiteCommons.CustomControls;
using TuningLib;
using TuningLib.Current;

namespace PCSuite.Wizards.Config
{
    /// <summary>
    /// Calculates controller parameters.
    /// </summary>
    internal static class CalculateParameters
    {
        #region Fields

        /// <summary>
        /// Page controls captured by Calculate from fixed page positions; the `as` casts leave a
        /// field null if the page at that position is of another type.
        /// </summary>
        private static ConfigSystemStructure _System;
        private static ConfigControllerAmplifier _Amplifier;
        private static ConfigMotor _Motor;
        private static ConfigGearLoad _GearLoad;
        private static ConfigFeedbackLimits _Feedback;
        private static ConfigPerformance _Performance;
        /// <summary>
        /// The caller's lists, appended to and never cleared, so any earlier content stays in
        /// front.
        /// </summary>
        private static List<string> _Parameters;
        private static List<string> _Report;

        /// <summary>
        /// Gear ratio, efficiency and unit label, written only through SetPrereqs; the unit stays
        /// "none" unless a rad/m or m/rad case is chosen.
        /// </summary>
        private static double _N;
        private static double _Efficiency;
        private static string _GearUnits = "";
        /// <summary>
        /// Seeded from the identity data by CalcCurrGainKi and possibly overwritten by the
        /// service's completion handler.
        /// </summary>
        private static int _PWMMax;

        private static readonly TuningGeneralServices _GetCiPWMMax = new TuningGeneralServices();
        /// <summary>
        /// Starts unsignalled; CalcCurrGainKi resets it before each request and waits on it.
        /// </summary>
        private static readonly ManualResetEvent _MRE = new ManualResetEvent(false);

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Both the error and the completion handler set the event so the waiting thread in
        /// CalcCurrGainKi is released either way; on a parse failure _PWMMax keeps the
        /// identity value.
        /// </summary>
        static CalculateParameters()
        {
            _GetCiPWMMax.ErrorEvent += (sender, args) => _MRE.Set();
            _GetCiPWMMax.ServiceEndedEvent += (sender, args) =>
            {
                int pwmMax;
                if (int.TryParse(args.MsgReceived, out pwmMax))
                {
                    _PWMMax = pwmMax;
                }
                _MRE.Set();
            };
        }

        #endregion Constructors

        #region Internal Methods

        /// <summary>
        /// Calculates configuration paramerters based on the information given by the user.
        /// </summary>
        /// <param name="wizardVm">wizard ViewModel.</param>
        /// <param name="parameters">list to fill with parameters.</param>
        /// <param name="report">list to fill with report lines.</param>
        /// <param name="axis">computed axis.</param>
        internal static void Calculate(WizardMainVMBase wizardVm, List<string> parameters, List<string> report, string axis)
        {
            // The six pages must sit at indices 0 to 5 in this order; a shorter list makes the
            // indexer throw.
            _System = wizardVm.PagesList[0].UiControl as ConfigSystemStructure;
            _Amplifier = wizardVm.PagesList[1].UiControl as ConfigControllerAmplifier;
            _Motor = wizardVm.PagesList[2].UiControl as ConfigMotor;
            _GearLoad = wizardVm.PagesList[3].UiControl as ConfigGearLoad;
            _Feedback = wizardVm.PagesList[4].UiControl as ConfigFeedbackLimits;
            _Performance = wizardVm.PagesList[5].UiControl as ConfigPerformance;

            _Parameters = parameters;

            _Report = report;
            _Report.Add("//");
            _Report.Add("// Calculating controller parameters: Messages to the user");
            _Report.Add("// --------------------------------------------------------");
            _Report.Add("//");

            // Steps append in this sequence, so parameter and report lines come out in this order;
            // an exception from any step stops the rest and leaves both lists partly filled.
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

        #endregion Internal Methods

        #region Private Methods

        private static void CalcPrereqs()
        {
            // Resets to ratio 1, efficiency 1 and units "none" so a hidden gear panel keeps
            // nothing from an earlier call.
            SetPrereqs(1, 1);
            if (_System.SP_GearType.Visibility != Visibility.Visible)
            {
                // A hidden gear panel also skips the two gear report lines at the end.
                return;
            }

            double n = _GearLoad.GearValue;
            string gearType = _System.GearTypeStr;

            // The gear type text must match one of these labels exactly; any other text throws.
            switch (gearType)
            {
                case "Direct Drive (no gear)":
                    SetPrereqs(1, 1);
                    break;

                case "Cog wheel":
                    SetPrereqs(n, 0.8);
                    break;

                case "Transmission belt":
                    // The belt variant is chosen by which combo box is visible: RR keeps n as the
                    // ratio, RL converts it as in the lead screw case.
                    if (_System.CBOX_GearTypeRR.Visibility == Visibility.Visible)
                    {
                        SetPrereqs(n, 0.7);
                    }
                    else if (_System.CBOX_GearTypeRL.Visibility == Visibility.Visible)
                    {
                        SetPrereqs(2 * Math.PI / (n * 0.001), 0.7, "rad/m");
                    }
                    else
                    {
                        throw new ArgumentException("Unsupported 'Transmission belt' Gear Type!");
                    }

                    break;

                case "Lead screw":
                    // n is scaled by 0.001 and turned into radians per length: n = 5 gives 2π /
                    // 0.005 ≈ 1256.6 rad/m, with efficiency 0.85.
                    SetPrereqs(2 * Math.PI / (n * 0.001), 0.85, "rad/m");
                    break;

                case "Rack and pinion":
                    SetPrereqs(2 * Math.PI / (n * 0.001), 0.65, "rad/m");
                    break;

                case "Other":
                    if (_System.CBOX_GearTypeRL.Visibility == Visibility.Visible)
                    {
                        SetPrereqs(2 * Math.PI / (n * 0.001), 0.75, "rad/m");
                    }
                    else if (_System.CBOX_GearTypeLR.Visibility == Visibility.Visible)
                    {
                        // Inverse of the RL conversion: n = 5 gives 0.001 / (2π·5) ≈ 3.18e-5
                        // m/rad.
                        SetPrereqs(0.001 / (2 * Math.PI * n), 0.75, "m/rad");
                    }
                    else if (_System.CBOX_GearTypeLL.Visibility == Visibility.Visible)
                    {
                        SetPrereqs(1 / n, 0.75);
                    }
                    else
                    {
                        throw new ArgumentException("Unsupported 'Other' Gear Type!");
                    }

                    break;

                default:
                    throw new ArgumentException("Unsupported Gear Type = " + gearType + "!");
            }

                    // Reached only with a visible gear panel and a matched case, reporting the
                    // values just stored.
                    _Report.Add(string.Format("// Calculated system gear ratio\t={0} {1}", _N, _GearUnits));
                    _Report.Add(string.Format("// Estimated system gear efficiency\t={0}", _Efficiency));
        }

        private static void SetPrereqs(double n, double efficiency, string gearUnits = "none")
        {
            _N = n;
            _Efficiency = efficiency;
            _GearUnits = gearUnits;
        }

        private static void CalcMotorType()
        {
            int res;
            // Each motor type label maps to an integer code; both brush types share code 1, and an
            // unknown label throws.
            switch (_System.MotorTypeStr)
            {
                case "Rotary; DC Brush":
                    res = 1;
                    break;

                case "Rotary; DC Brushless":
                    res = 4;
                    break;

                case "Rotary; Stepper; Open Loop":
                    res = 6;
                    break;

                case "Rotary; Stepper; Closed Loop":
                    res = 7;
                    break;

                case "Rotary; Stepper; Brushless mode":
                    res = 8;
                    break;

                case "Linear; DC Brush (or Voice Coil)":
                    res = 1;
                    break;

                case "Linear; DC Brushless":
                    res = 3;
                    break;

                default:
                    throw new ArgumentException("Unsupported MotorType = " + _System.MotorTypeStr + "!");
            }

            _Parameters.Add(string.Format("{0}={1}", "MotorType", res));
        }

        private static void CalcPeakContCL()
        {
            // Without a visible peak current box both limits default and the amplifier page is not
            // read.
            if (_Motor.SITB_PeakCurrent.Visibility != Visibility.Visible)
            {
                _Parameters.Add("PeakCL=#default");
                _Parameters.Add("ContCL=#default");
                return;
            }

            int peakCL = _Motor.SITB_PeakCurrent.Value;

            int amplifierPeakValue;
            // Combo-box amplifier types carry their full-scale value in the selected item's string
            // Tag, which must parse as an integer.
            switch (_System.AmplifierTypeStr)
            {
                case "AG300 Integrated PWM Amplifier":
                    amplifierPeakValue = int.Parse((string)((ComboBoxItem)_Amplifier.CBOX_AMP_AG300IntPWM.SelectedItem).Tag);
                    break;

                case "AG300 Integrated Linear Amplifier":
                    amplifierPeakValue = int.Parse((string)((ComboBoxItem)_Amplifier.CBOX_AMP_AG300IntLinear_FullScale.SelectedItem).Tag);
                    break;

                case "External Analog Command Drive":
                    amplifierPeakValue = _Amplifier.SITB_AMP_ExtAnalog_FullScale.Value;
                    break;

                case "Central-i Amplifier":
                    amplifierPeakValue = int.Parse((string)((ComboBoxItem)_Amplifier.CBOX_AMP_CiAmp.SelectedItem).Tag);
                    break;

                case "External Analog Command Drive Over Central-i Adapter":
                    amplifierPeakValue = _Amplifier.SITB_AMP_CiExtAnalog_FullScale.Value;
                    break;

                default:
                    throw new ArgumentException("Unsupported amplifier type = " + _System.AmplifierTypeStr + "!");
            }

            // The lower of motor and amplifier peak becomes PeakCL; on a tie the report names the
            // motor.
            int minVal = Math.Min(peakCL, amplifierPeakValue);

            _Report.Add("// Current limits set according to the " + (minVal == peakCL ? "motor" : "amplifier") + " limitations");

            // Half the peak by default; Math.Round rounds midpoints to even, so minVal 8001 gives
            // 4000.
            int contCL = (int)Math.Round(0.5 * minVal);

            bool trySPCom = false;
            if (_Motor.SDTB_Power.Visibility == Visibility.Visible &&
                _Motor.SITB_NominalVoltage.Visibility == Visibility.Visible)
            {
                // Power over nominal voltage times 1000 replaces the default only when it is at
                // most half the peak: 100 / 48 × 1000 ≈ 2083.3 ≤ 4000 for minVal 8000, so ContCL =
                // 2083.
                double motorValue = (_Motor.SDTB_Power.Value / _Motor.SITB_NominalVoltage.Value) * 1000;
                if (motorValue <= 0.5 * minVal)
                {
                    contCL = (int)Math.Round(motorValue);
                    _Report.Add("// Continuous current set according to motor power capability");
                    trySPCom = true;
                }
            }

            if (!trySPCom)
            {
                _Report.Add("// Continuous current set to 0.5 of Peak limitation");
            }

            _Parameters.Add(string.Format("PeakCL={0}", minVal));
            _Parameters.Add(string.Format("ContCL={0}", contCL));
        }

        private static void CalcPolePrs()
        {
            // Pulse/Direction amplifiers get the default whatever the motor.
            if (_System.AmplifierTypeStr.Contains("Pulse/Direction"))
            {
                _Parameters.Add("PolePrs=#default");
                return;
            }

            if (_System.MotorTypeStr.Contains("Rotary"))
            {
                // The brushless panel is checked first, so it wins if both panels were visible.
                if (_Motor.SP_RotaryBrushless.Visibility == Visibility.Visible)
                {
                    _Parameters.Add(string.Format("PolePrs={0}", _Motor.SITB_RotaryBrushlessNumOfPolePair.Value));
                    return;
                }

                if (_Motor.SP_RotaryStepper.Visibility == Visibility.Visible)
                {
                    _Parameters.Add(string.Format("PolePrs={0}", _Motor.SITB_RotaryStepperNumOfPolePair.Value));
                    return;
                }

                _Parameters.Add("PolePrs=#default");
                return;
            }

            if (_System.MotorTypeStr.Contains("Linear"))
            {
                _Parameters.Add("PolePrs=1");
                return;
            }

            throw new ArgumentException("Unsupported MotorType = " + _System.MotorTypeStr + "!");
        }

        private static void CalcEncType()
        {
            if (_Feedback.SP_EncoderType.Visibility != Visibility.Visible)
            {
                _Parameters.Add("EncType=#default");
                return;
            }

            // The index becomes a 1-based code; with nothing selected, -1 yields 0.
            _Parameters.Add(string.Format("EncType={0}", _Feedback.CBOX_EncoderType.SelectedIndex + 1));
        }

        private static void CalcEncRes()
        {
        }

        private static void CalcRmLmRLType()
        {
            if (_Motor.SP_Resistance.Visibility != Visibility.Visible)
            {
                _Parameters.Add("Rm=#default");
                _Parameters.Add("Lm=#default");
                _Parameters.Add("RLType=#default");
                return;
            }

            // Both values are scaled by 1000 and rounded, e.g. 1.25 becomes 1250.
            _Parameters.Add(string.Format("Rm={0}", (int)Math.Round(_Motor.SDTB_MotorResistance.Value * 1000)));
            _Parameters.Add(string.Format("Lm={0}", (int)Math.Round(_Motor.SDTB_MotorInductance.Value * 1000)));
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

            // On at 120% and off at 90% of the bus voltage, scaled by 1000: 48 gives RegenOn=57600
            // and RegenOff=43200.
            _Parameters.Add(string.Format("RegenOn={0}", Math.Round(_Amplifier.SITB_AG300IntPWM_BusVoltage.Value * 1000 * 1.2)));
            _Parameters.Add(string.Format("RegenOff={0}", Math.Round(_Amplifier.SITB_AG300IntPWM_BusVoltage.Value * 1000 * 0.9)));
        }

        private static void CalcMaxPhaseMotorCurr()
        {
            int peakCL;

            // Without a user peak current the message table's default for PEAKCL is used; a null
            // entry throws.
            if (_Motor.SITB_PeakCurrent.Visibility != Visibility.Visible)
            {
                MessageData peakCLMsg = CommAPIWrapper.Instance.MessagesContainer.GetDataFromMnemonic("PEAKCL");
                if (peakCLMsg == null)
                {
                    throw new ArgumentException("'PeakCL' not supported!");
                }

                peakCL = peakCLMsg.DefaultValue;
            }
            else
            {
                peakCL = _Motor.SITB_PeakCurrent.Value;
            }

            // Both limits are the peak times 1.2, e.g. 8000 gives 9600.
            int phaseMotorCurr = (int)Math.Round(peakCL * 1.2);

            _Parameters.Add(string.Format("MaxPhaseCurr={0}", phaseMotorCurr));
            _Parameters.Add(string.Format("MaxMotorCurr={0}", phaseMotorCurr));
        }

        private static void CalcCurrGainKi(string axis)
        {
            if ((_Amplifier.SITB_AG300IntPWM_BusVoltage.Visibility != Visibility.Visible)
                || (_Motor.SP_Resistance.Visibility != Visibility.Visible))
            {
                _Parameters.Add("CurrGain=#default");
                _Parameters.Add("CurrKi=#default");
                return;
            }

            // A timeout, an error or an unparsable reply leaves this identity value in place.
            _PWMMax = CommAPIWrapper.IdentityContainer.PWMMax;

            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                // Resetting before the request keeps a Set left from an earlier call from
                // releasing the wait at once.
                _MRE.Reset();

                _GetCiPWMMax.GetCiPWMMax(axis);
                // The wait result is not checked; the design proceeds with whatever _PWMMax holds
                // after at most 5000 ms.
                _MRE.WaitOne(5000);
            }

            double resistance = _Motor.SDTB_MotorResistance.Value;
            // Inductance is divided by 1000 here; resistance and bus voltage are passed as
            // entered.
            double inductance = _Motor.SDTB_MotorInductance.Value / 1000;
            double intBusVoltage = _Amplifier.SITB_AG300IntPWM_BusVoltage.Value;
            double pwmMax = _PWMMax;

            // The reciprocal of the sample rate, so a rate of 16000 gives 62.5e-6; Tcl takes the
            // same value.
            double fs = 1 / (double)CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
            const double BW = 1500;
            double Tcl = fs;
            const double AlphaI = 50;

            ResultPI res = CalculatePI.CalculateCurrentPI(fs, Tcl, resistance, inductance,
                intBusVoltage, pwmMax, BW, AlphaI);

            _Parameters.Add(string.Format("CurrGain={0}", res.CurrGain));
            _Parameters.Add(string.Format("CurrKi={0}", res.CurrKi));
            // This text repeats the BW constant, so both must change together.
            _Report.Add("// Current control parameters designed for BW of 1500 [Hz]");
        }

        #endregion Private Methods
    }
}
