/*
 * Turns a filter block description into second-order digital filter coefficients, checks its
 * parameter ranges and computes its frequency response. Every list holds the filter type at index
 * 0. CalculateZ_Params copies the raw parameters into slots 1–4 and writes b0, b1, b2, a1 and a2
 * into slots 5–9, and CalculateBodeParams reads exactly those slots, so its input is the list that
 * CalculateZ_Params returns. All three public methods divide the sampling rate from DCModeManager
 * by the down-sampling gap, so each one throws when the gap is 0. CheckParamsRange returns null
 * when every parameter is inside its bounds, or otherwise a message for the first one that is not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using QualaTix;
using PCSuiteCommons;
using DrawControl.Modes.General;

namespace DrawControl.Utilities
{
    /// <summary>
    /// Three parallel lists of equal length: the frequency in Hz, with the gain in dB and the phase
    /// in degrees at the same index.
    /// </summary>
    public class BodeRes
    {
        public List<double> Freq      { get; set; }
        public List<double> Gain_dB   { get; set; }
        public List<double> Phase_deg { get; set; }
    }

    public static class BiQuadHelper
    {
        /// <summary>
        /// Matches the switch case in CalculateZ_Params that takes the five coefficients directly
        /// from the user.
        /// </summary>
        public static int UserTypeFilter = 10;

        // sampling frequency in Hz
        private static int SamplesPerSecond => DCModeManager.Instance.SamplesPerSecond;

        /// <summary>
        /// Maps continuous-time prototypes to z-domain coefficients with the bilinear transform s =
        /// K(1 − z⁻¹)/(1 + z⁻¹). The result describes H(z) = (b0 + b1 z⁻¹ + b2 z⁻²)/(1 + a1 z⁻¹ +
        /// a2 z⁻²), and slots a type leaves unset stay 0, so the first-order types end up with b2 =
        /// a2 = 0. Frequency parameters arrive in Hz and are turned into rad/s with 2π.
        /// </summary>
        public static List<double> CalculateZ_Params(List<double> blockParams, long gap)
        {
            if (gap == 0)
            {
                throw new Exception(Common.BadGap);
            }

            // K = 2/T, where T = gap / SamplesPerSecond is the sample period after down-sampling;
            // for example, 16000 samples per second and gap 2 give K = 16000.
            double w_prewarp = SamplesPerSecond * 2.0 / gap;

            int blockType = (int)blockParams[0];

            double[] paramz = new double[10];
            paramz[0] = blockType;

            switch (blockType)
            { //how do we compute z transform coefficients for each digital filter of supported type?
                case 0: //no filter                                            
                    {
                        // Only b0 is 1, so H(z) = 1 and the signal passes unchanged.
                        paramz[5] = 1;
                        break;
                    }
                case 1: //lpf type 1
                    {
                        paramz[1] = blockParams[1];

                        // First-order low pass w/(s + w). Example with K = 16000 and 100 Hz: w ≈
                        // 628.3, b0 = b1 ≈ 0.0378 and a1 ≈ −0.9244, so (b0 + b1)/(1 + a1) = 1 at
                        // DC.
                        double w = 2 * Math.PI * paramz[1]; //f0
                        double TWO_T_WC = (w_prewarp + w);
                        double filterd01 = 1.0 / TWO_T_WC;

                        paramz[5] = (w * filterd01);
                        paramz[6] = (w * filterd01);
                        paramz[8] = ((-1) * w_prewarp + w) * filterd01;
                        break;
                    }
                case 2:
                    { // lpf type 2
                        paramz[1] = blockParams[1];
                        paramz[2] = blockParams[2];

                        double w = 2 * Math.PI * paramz[1]; //f0
                        double w2 = w * w; // w squared

                        // Damping is parameter 2 times 10e-3, which is 0.01 per unit, so a value
                        // of 50 gives ζ = 0.5 and this term equals w.
                        double two_damp_w = 2 * paramz[2] * 10e-3 * w;

                        double t2 = w_prewarp * w_prewarp; // 2/T squared
                        double denom = 1.0 / (t2 + w_prewarp * (two_damp_w) + w2);
                        // Prototype w²/(s² + 2ζws + w²). Every coefficient shares the denominator
                        // K² + 2ζwK + w², and b0 + b1 + b2 equals 1 + a1 + a2 (both are 4w² over
                        // that denominator), which gives unity gain at DC.
                        paramz[5] = w2 * denom;
                        paramz[6] = 2 * w2 * denom;
                        paramz[7] = (paramz[5]);
                        paramz[8] = (-2 * t2 + 2 * w2) * denom;
                        paramz[9] = (t2 - w_prewarp * (two_damp_w) + w2) * denom;
                        break;
                    }
                case 3:
                    { //lpf-hps type
                        paramz[1] = blockParams[1];
                        paramz[2] = blockParams[2];
                        paramz[3] = blockParams[3];

                        double w = 2 * Math.PI * paramz[1]; // LPF f0 rad/s
                        double w2 = w * w; // omega squared, 1/t^2
                        double two_damp_w = 2 * paramz[2] * 10e-3 * w;
                        double t2 = w_prewarp * w_prewarp; // 2/T squared

                        double denom = 1.0 / (t2 + w_prewarp * two_damp_w + w2);
                        // Uses the same low-pass denominator as type 2, with the numerator
                        // multiplied by (s/wh + 1), which adds a zero at parameter 3 in Hz;
                        // wh_denom and nume both hold that same denominator.
                        double wh = 2 * Math.PI * paramz[3];
                        double wh_denom = denom;
                        double nume = denom;
                        paramz[5] = (w_prewarp * w2 / wh + w2) * wh_denom;
                        paramz[6] = 2.0 * w2 * wh_denom;
                        paramz[7] = (-w_prewarp * w2 / wh + w2) * wh_denom;
                        paramz[8] = (-2 * t2 + 2 * w2) * nume;
                        paramz[9] = (t2 - w_prewarp * two_damp_w + w2) * nume;
                        break;
                    }


                case 4:
                    { //hps type1 (1st order)
                        paramz[1] = blockParams[1];
                        paramz[2] = blockParams[2];

                        double wc = 2 * Math.PI * paramz[1];
                        double wz = 2 * Math.PI * paramz[2];
                        // Prototype (s/wc + 1)/(s/wz + 1): parameter 1 sets the zero and parameter
                        // 2 sets the pole, and the DC gain is 1. num_hps (1/wz) feeds the
                        // denominator and den_hps (1/wc) feeds the numerator.
                        double num_hps = 1.0 / wz;
                        double den_hps = 1.0 / wc;
                        double denom2 = 1.0 / (w_prewarp * num_hps + 1);

                        paramz[5] = (w_prewarp * den_hps + 1) * denom2;
                        paramz[6] = (-w_prewarp * den_hps + 1) * denom2;
                        paramz[8] = (-w_prewarp * num_hps + 1) * denom2;
                        break;
                    }
                case 5:
                    {// hps type2 (2nd order)
                        paramz[1] = blockParams[1];
                        paramz[2] = blockParams[2];
                        paramz[3] = blockParams[3];
                        paramz[4] = blockParams[4];

                        double wc = 2 * Math.PI * paramz[1];
                        double wz = 2 * Math.PI * paramz[2];
                        double wh1 = 2 * Math.PI * paramz[3];
                        double wh0 = 2 * Math.PI * paramz[4];
                        // Prototype (s/wc + 1)(s/wz + 1) / ((s/wh1 + 1)(s/wh0 + 1)) multiplied
                        // out: zeros at parameters 1 and 2, poles at parameters 3 and 4, and a DC
                        // gain of 1.
                        double num_1hps = 1.0 / (wc * wz);
                        double den_1hps = 1.0 / (wh1 * wh0);
                        double den_hps = 1.0 / wz;
                        double num_hps = 1.0 / wc;
                        double denh0_hps = 1.0 / wh0;
                        double denh1_hps = 1.0 / wh1;

                        double t2 = w_prewarp * w_prewarp;
                        double denom2 = 1.0 / (t2 * den_1hps + w_prewarp * (denh1_hps + denh0_hps) + 1);

                        paramz[5] = (t2 * num_1hps + w_prewarp * (num_hps + den_hps) + 1) * denom2;
                        paramz[6] = (-2 * t2 * num_1hps + 2) * denom2;
                        paramz[7] = (t2 * num_1hps - w_prewarp * (num_hps + den_hps) + 1) * denom2;
                        paramz[8] = (-2 * t2 * den_1hps + 2) * denom2;
                        paramz[9] = (t2 * den_1hps - w_prewarp * (denh1_hps + denh0_hps) + 1) * denom2;
                        break;
                    }

                case 6:
                    { //all pass 1st order
                        paramz[1] = blockParams[1];
                        paramz[2] = blockParams[2];

                        double wc = 2 * Math.PI * paramz[1];
                        double phi = (paramz[2] * Math.PI) / 180.00; /*convert phase to radians*/

                        // Splits wc into a zero wcom and a pole wcop whose product is wc², because
                        // (√(tan²φ + 1) − tanφ)(√(tan²φ + 1) + tanφ) = 1. For φ = 0 both equal wc
                        // and H = 1; for φ = 45° they are about 0.414·wc and 2.414·wc.
                        double wcom = wc * (Math.Sqrt(Math.Tan(phi) * Math.Tan(phi) + 1) - Math.Tan(phi));
                        double wcop = wc * (Math.Sqrt(Math.Tan(phi) * Math.Tan(phi) + 1) + Math.Tan(phi));

                        double wcom_d = 1 / wcom;
                        double wcop_d = 1 / wcop;

                        // Replaces K with wc / tan(wc/K), which prewarps the transform so wc keeps
                        // its frequency in the digital filter; the prototype is (s/wcom +
                        // 1)/(s/wcop + 1).
                        double wc_wtan_d = wc / Math.Tan(wc / w_prewarp); /*warped wc*/

                        double denallpass = 1.0 / (wc_wtan_d * wcop_d + 1);

                        paramz[5] = ((wc_wtan_d * wcom_d + 1)) * denallpass;
                        paramz[6] = ((-1) * wc_wtan_d * wcom_d + 1) * denallpass;
                        paramz[8] = ((-1) * wc_wtan_d * wcop_d + 1) * denallpass;

                        break;
                    }
                case 7:
                    { //all pass 2nd order
                        paramz[1] = blockParams[1];
                        paramz[2] = blockParams[2];
                        paramz[3] = blockParams[3];
                        paramz[4] = blockParams[4];

                        // Parameters 1 and 3 stay in Hz here, because the 2π factor is applied
                        // inside the wcom and wcop lines below.
                        double wc1 = paramz[1];
                        double phi1 = (paramz[2] * Math.PI) / 180.00;
                        double wc2 = paramz[3];
                        double phi2 = (paramz[4] * Math.PI) / 180.00;

                        double wcom1 = 2 * Math.PI * wc1 * (Math.Sqrt(Math.Tan(phi1) * Math.Tan(phi1) + 1) - Math.Tan(phi1));
                        double wcop1 = 2 * Math.PI * wc1 * (Math.Sqrt(Math.Tan(phi1) * Math.Tan(phi1) + 1) + Math.Tan(phi1));
                        double wcom2 = 2 * Math.PI * wc2 * (Math.Sqrt(Math.Tan(phi2) * Math.Tan(phi2) + 1) - Math.Tan(phi2));
                        double wcop2 = 2 * Math.PI * wc2 * (Math.Sqrt(Math.Tan(phi2) * Math.Tan(phi2) + 1) + Math.Tan(phi2));

                        double wcom1sq_d = 1 / (wcom1 * wcom2);
                        double wcop1sq_d = 1 / (wcop1 * wcop2);

                        double wcom1_d = 1 / wcom1;
                        double wcom2_d = 1 / wcom2;
                        double wcop1_d = 1 / wcop1;
                        double wcop2_d = 1 / wcop2;

                        double t2 = w_prewarp * w_prewarp;
                        // Two first-order sections like type 6, multiplied together: zeros at
                        // wcom1 and wcom2, poles at wcop1 and wcop2. This case uses the plain K
                        // without the tan prewarp.
                        double denallpass = 1.0 / (t2 * wcop1sq_d + w_prewarp * (wcop1_d + wcop2_d) + 1);

                        paramz[5] = (t2 * wcom1sq_d + w_prewarp * (wcom1_d + wcom2_d) + 1) * denallpass;
                        paramz[6] = (-2 * t2 * wcom1sq_d + 2) * denallpass;
                        paramz[7] = (t2 * wcom1sq_d - w_prewarp * (wcom1_d + wcom2_d) + 1) * denallpass;
                        paramz[8] = (-2 * t2 * wcop1sq_d + 2) * denallpass;
                        paramz[9] = (t2 * wcop1sq_d - w_prewarp * (wcop1_d + wcop2_d) + 1) * denallpass;
                        break;
                    }
                case 8:
                    { //simple Peak

                        paramz[1] = blockParams[1]; //f0 normalized f0/(fs/gap)
                        paramz[2] = blockParams[2]; //gain
                        paramz[3] = blockParams[3]; //bw in percent of f0

                        double f0 = 2 * Math.PI * paramz[1];
                        // Parameter 2 in dB becomes a linear ratio; for example, 6 dB gives A ≈ 2.
                        double A = Math.Pow(10, paramz[2] / 20.0); //conv to freq domain 10^gain/20     
                        // Because bw·f0 reduces to π times parameter 3, preAQd = 2π·p3 and AQd =
                        // A·2π·p3 do not depend on the centre frequency.
                        double bw = 2 * Math.PI * paramz[3] / (2 * f0);
                        double AQd = 2 * bw * f0 * A;
                        double preAQd = 2 * bw * f0;
                        double w02 = f0 * f0;

                        // Overwrites K for this case only so that the centre frequency f0 maps
                        // exactly. At s = j·f0 the prototype (s² + preAQd·s + f0²)/(s² + AQd·s +
                        // f0²) equals preAQd/AQd = 1/A, which is about 0.5 when the gain parameter
                        // is 6 dB.
                        w_prewarp = f0 / Math.Tan(f0 / w_prewarp); /*prewarped fs*/

                        double w_prewarp2 = w_prewarp * w_prewarp; // 2/T squared
                        double den = 1.0 / (w_prewarp2 + w_prewarp * AQd + w02);

                        paramz[5] = (w_prewarp2 + w_prewarp * preAQd + w02) * den;
                        paramz[6] = (-2 * w_prewarp2 + 2 * w02) * den;
                        paramz[7] = (w_prewarp2 - w_prewarp * preAQd + w02) * den;
                        paramz[8] = (-2 * w_prewarp2 + 2 * w02) * den;
                        paramz[9] = (w_prewarp2 - w_prewarp * AQd + w02) * den;

                        break;
                    }
                case 9:
                    { //2 poles 2 zeros
                        paramz[1] = blockParams[1]; //f pole  normalized %
                        paramz[2] = blockParams[2]; //bw pole %
                        paramz[3] = blockParams[3]; //f zero  normalized %
                        paramz[4] = blockParams[4]; //bw zero %

                        double f0p = 2 * Math.PI * paramz[1];
                        double f0z = 2 * Math.PI * paramz[3];
                        // The numerator is built from parameters 1 and 2 and the denominator from
                        // parameters 3 and 4: (s²/f0p² + 2ζ₁s/f0p + 1)/(s²/f0z² + 2ζ₂s/f0z + 1).
                        // Each ζ is its bandwidth parameter times 0.01, and the DC gain is 1.
                        double den1 = 1.0 / (f0p * f0p);
                        double den2 = 1.0 / (f0z * f0z);
                        double gain = 2 * paramz[4] * 10e-3 / f0z;
                        double AQd = 2 * paramz[2] * 10e-3 / f0p;

                        double w_prewarp2 = w_prewarp * w_prewarp;
                        double den = 1.0 / (w_prewarp2 * den2 + w_prewarp * gain + 1);

                        paramz[5] = (w_prewarp2 * den1 + w_prewarp * AQd + 1) * den;
                        paramz[6] = (-2 * w_prewarp2 * den1 + 2) * den;
                        paramz[7] = (w_prewarp2 * den1 - w_prewarp * AQd + 1) * den;
                        paramz[8] = (-2 * w_prewarp2 * den2 + 2) * den;
                        paramz[9] = (w_prewarp2 * den2 - w_prewarp * gain + 1) * den;
                        break;
                    }

                case 10: //user type
                    {
                        // Coefficients are taken as entered, in the same 1 + a1 z⁻¹ + a2 z⁻² form
                        // that CalculateBodeParams evaluates.
                        paramz[5] = blockParams[1]; // b0
                        paramz[6] = blockParams[2]; // b1
                        paramz[7] = blockParams[3]; // b2
                        paramz[8] = blockParams[4]; // a1
                        paramz[9] = blockParams[5]; // a2 (NOT INVERTED)
                        break;
                    }

                default:
                    // Any other type, including 11, throws with the type number.
                    throw new Exception(Local.Format(Local.BiQuadHelper_InvalidFilterType, blockType));
            }

            // The list always has 10 entries, even for types that set fewer of them.
            return paramz.ToList();
        }

        /// <summary>
        /// Evaluates H at 5000 log-spaced angular frequencies on the unit circle, z = e^{jωΔt}. The
        /// type in slot 0 and the raw parameters in slots 1–4 choose the sweep range, and the
        /// coefficients come from slots 5–9, or from slots 5–15 for type 11.
        /// </summary>
        public static BodeRes CalculateBodeParams(List<double> blockParams, long gap)
        {
            if (gap == 0)
            {
                throw new Exception(Common.BadGap);
            }

            const int param_count = 5000;
            int        fs         = SamplesPerSecond;

            //rads
            double minLE = Math.Log10(2 * Math.PI * 0.1);
            // By default the sweep spans 0.1 Hz up to a quarter of the down-sampled rate, stored
            // as base-10 exponents of rad/s; for example, 16000 samples per second and gap 1 give
            // about −0.20 to 4.40.
            double maxLE = Math.Log10(2 * Math.PI * fs / 4.0 / gap);

            // With base_f = 100, the range each filter type sets runs two decades below its lowest
            // and two decades above its highest characteristic frequency.
            double base_f = Math.Pow(10.0, 2);
            double minW   = double.NaN;
            double maxW   = double.NaN;

            double test1;
            double test2;
            double badminLog;
            double badmax;

            int blockType = (int)blockParams[0];
            switch (blockType)
            {
                // Types 0, 10 and 11 have no characteristic frequency and keep the default range.
                case 0:
                case 10:
                case 11:
                    break;

                case 1:
                case 2:
                case 3:
                    // The low-pass types centre their range on parameter 1.
                    badmax = blockParams[1] * 2.0 * Math.PI;
                    minW   = badmax / base_f;
                    maxW   = badmax * base_f;
                    break;

                case 4: //hps1
                    test1   = blockParams[1] * 2.0 * Math.PI;
                    test2   = blockParams[2] * 2.0 * Math.PI;
                    badminLog = Math.Min(test1, test2);
                    badmax   = Math.Max(test1, test2);
                    minW      = badminLog / base_f;
                    maxW      = badmax * base_f;
                    break;

                case 5: //hps2
                    test1   = blockParams[1] * 2.0 * Math.PI;
                    test2   = blockParams[2] * 2.0 * Math.PI;
                    double test3 = blockParams[3] * 2.0 * Math.PI;
                    double test4 = blockParams[4] * 2.0 * Math.PI;
                    // The range covers all four corner frequencies.
                    badminLog = (new double[] { test1, test2, test3, test4 }).Min();
                    badmax   = (new double[] { test1, test2, test3, test4 }).Max();
                    minW      = badminLog / base_f;
                    maxW      = badmax * base_f;
                    break;

                case 6: //ap1
                    test1   = blockParams[1] * 2.0 * Math.PI;
                    double phi = blockParams[2] * Math.PI / 180.0;
                    // Uses the same zero and pole split as type 6 in CalculateZ_Params, so the
                    // range brackets both.
                    double wcom = test1 * (Math.Sqrt(Math.Tan(phi) * Math.Tan(phi) + 1) - Math.Tan(phi));
                    double wcop = test1 * (Math.Sqrt(Math.Tan(phi) * Math.Tan(phi) + 1) + Math.Tan(phi));
                    badminLog = Math.Min(wcom, wcop);
                    badmax   = Math.Max(wcom, wcop);
                    minW      = badminLog / base_f;
                    maxW      = badmax * base_f;
                    break;

                case 7: //ap2
                    test1   = blockParams[1] * 2.0 * Math.PI;
                    double phi1 = blockParams[2] * Math.PI / 180.0;
                    test2   = blockParams[3] * 2.0 * Math.PI;
                    double phi2 = blockParams[4] * Math.PI / 180.0;
                    double wcom1 = test1 * (Math.Sqrt(Math.Tan(phi1) * Math.Tan(phi1) + 1) - Math.Tan(phi1));
                    double wcop1 = test1 * (Math.Sqrt(Math.Tan(phi1) * Math.Tan(phi1) + 1) + Math.Tan(phi1));
                    double wcom2 = test2 * (Math.Sqrt(Math.Tan(phi2) * Math.Tan(phi2) + 1) - Math.Tan(phi2));
                    double wcop2 = test2 * (Math.Sqrt(Math.Tan(phi2) * Math.Tan(phi2) + 1) + Math.Tan(phi2));
                    badminLog = (new double[] { wcom1, wcop1, wcom2, wcop2 }).Min();
                    badmax   = (new double[] { wcom1, wcop1, wcom2, wcop2 }).Max();
                    minW      = badminLog / base_f;
                    maxW      = badmax * base_f;
                    break;

                case 8: //peak
                    badmax = blockParams[1] * 2.0 * Math.PI;
                    minW   = badmax / base_f;
                    maxW   = badmax * base_f;
                    break;

                case 9: /*2p2z*/

                    test1   = blockParams[1] * 2.0 * Math.PI;
                    test2   = blockParams[3] * 2.0 * Math.PI;
                    // Only the pole and zero frequencies in parameters 1 and 3 set the range; the
                    // bandwidths do not.
                    badminLog = Math.Min(test1, test2);
                    badmax   = Math.Max(test1, test2);
                    minW      = badminLog / base_f;
                    maxW      = badmax * base_f;
                    break;

                default:
                    throw new Exception(Local.Format(Local.BiQuadHelper_InvalidFilterType, blockType));
            }

            if (!double.IsNaN(minW))
            {
                // The filter range can only narrow the default range, never widen it. Example:
                // with the default −0.20 to 4.40 and a 100 Hz low pass (badmax ≈ 628.3), the
                // exponents 0.80 and 4.80 round to 1 and 5, so the sweep runs from 1 to 4.40,
                // about 1.6 Hz to 4000 Hz.
                minLE = Math.Max(Math.Round(Math.Log10(minW)), minLE);
                maxLE = Math.Min(Math.Round(Math.Log10(maxW)), maxLE);
            }

            double[] frequency     = new double[param_count];
            double[] omega         = new double[param_count];
            List<double> Hz          = new List<double>(param_count);

            // The steps are equal in the exponent, so the points are evenly spaced on a log axis
            // from exactly minLE to maxLE; Hz holds ω/2π for display.
            double delta = (maxLE - minLE) / (param_count - 1);
            for (int idx = 0; idx < param_count; idx++) //do logarithmic sweep
            {
                frequency[idx] = minLE + (idx * delta);
                omega[idx]     = Math.Pow(10, frequency[idx]);
                Hz.Add(omega[idx] / 2 / Math.PI);
            }

            // Δt = gap/fs is the down-sampled period, so ω·Δt is the angle at which z is
            // evaluated.
            double delta_t = 1.0 / fs * gap; /*calc the sampling rate*/
            Complex[] h_i = new Complex[param_count];

            if (blockType == 11)
            {
                for (int i = 0; i < param_count; i++)
                {
                    /*5 cross terms and 5th order filter*/
                    Complex omega_exp1 = Complex.Exp(new Complex(0, -1 * omega[i] * delta_t));
                    Complex omega_exp2 = Complex.Exp(new Complex(0, -2 * omega[i] * delta_t));
                    Complex omega_exp3 = Complex.Exp(new Complex(0, -3 * omega[i] * delta_t));
                    Complex omega_exp4 = Complex.Exp(new Complex(0, -4 * omega[i] * delta_t));
                    Complex omega_exp5 = Complex.Exp(new Complex(0, -5 * omega[i] * delta_t));
                    // Type 11 is a fifth-order form with numerator coefficients in slots 5–10 and
                    // denominator coefficients in slots 11–15, so its list needs at least 16
                    // entries.
                    h_i[i] = (blockParams[5] + blockParams[6] * omega_exp1 + blockParams[7] * omega_exp2 + blockParams[8] * omega_exp3 + blockParams[9] * omega_exp4 +
                              blockParams[10] * omega_exp5) /
                             (1 + blockParams[11] * omega_exp1 + blockParams[12] * omega_exp2 + blockParams[13] * omega_exp3 + blockParams[14] * omega_exp4 + blockParams[15] * omega_exp5);
                }
            }
            else
            {
                for (int i = 0; i < param_count; i++)
                {
                    /*2 cross terms and 2nd order filter*/
                    Complex omega_exp1 = Complex.Exp(new Complex(0, -1 * omega[i] * delta_t));
                    Complex omega_exp2 = Complex.Exp(new Complex(0, -2 * omega[i] * delta_t));
                    // Evaluates the same H(z) that CalculateZ_Params describes, with z⁻¹ =
                    // e^{−jωΔt}.
                    h_i[i] = (blockParams[5] + blockParams[6] * omega_exp1 + blockParams[7] * omega_exp2) / (1 + blockParams[8] * omega_exp1 + blockParams[9] * omega_exp2);
                }
            }

            List<double> Gain = new List<double>(param_count);
            List<double> Phase = new List<double>(param_count);

            for (int i = 0; i < param_count; i++)
            {
                // A response of exactly zero magnitude gives negative infinity dB; the phase from
                // Atan2 lies within −180 to 180 degrees.
                Gain.Add(20 * Math.Log10(Complex.Abs(h_i[i])));
                Phase.Add(Math.Atan2(h_i[i].Imaginary, h_i[i].Real) * 180 / Math.PI);
            }

            /*unwrap phase*/
            for (int i = 1; i < param_count; i++)
            {
                // Each point is compared with the already corrected previous point and shifted by
                // as many turns as needed; for example, −179 followed by 179 differs by 358, so 179
                // becomes −181.
                while (Phase[i] - Phase[i - 1] > 180)
                {
                    Phase[i] -= 360;
                }
                while (Phase[i] - Phase[i - 1] < -180)
                {
                    Phase[i] += 360;
                }
            }

            return new BodeRes { Freq = Hz, Gain_dB = Gain, Phase_deg = Phase };
        }

        /// <summary>
        /// Returns the first out-of-range message in parameter order, or null when all parameters
        /// pass; types 0 and 10 have nothing to check.
        /// </summary>
        public static string CheckParamsRange(List<double> blockParams, long gap)
        {
            if (gap == 0)
            {
                throw new Exception(Common.BadGap);
            }

            string test1;
            string test2;
            // The upper bound for frequency parameters is the Nyquist frequency of the
            // down-sampled rate; for example, 16000 / 2 / 2 = 4000 Hz for gap 2.
            double fs     = SamplesPerSecond / 2.0 / gap;
            int    blockType = (int)blockParams[0];

            switch (blockType)
            {
                case 0:
                case 10:
                    return null;

                case 1:
                    test1 = CheckParamRange(blockParams[1], 1, 0, fs);
                    if (test1 != null)
                    {
                        return test1;
                    }

                    break;

                case 2:
                    test1 = CheckParamRange(blockParams[1], 1, 0, fs);
                    if (test1 != null)
                    {
                        return test1;
                    }

                    // Damping is multiplied by 0.01 in CalculateZ_Params, so the bound of 1000
                    // keeps ζ below 10.
                    test2 = CheckParamRange(blockParams[2], 2, 0, 1000);
                    if (test2 != null)
                    {
                        return test2;
                    }

                    break;

                case 3:
                    test1 = CheckParamRange(blockParams[1], 1, 0, fs);
                    if (test1 != null)
                    {
                        return test1;
                    }

                    test2 = CheckParamRange(blockParams[2], 2, 0, 1000);
                    if (test2 != null)
                    {
                        return test2;
                    }

                    if ((test1 = CheckParamRange(blockParams[3], 3, 0, fs)) != null)
                    {
                        return test1;
                    }

                    break;

                case 4:
                    if ((test1 = CheckParamRange(blockParams[1], 1, 0, fs)) != null)
                    {
                        return test1;
                    }

                    if ((test1 = CheckParamRange(blockParams[2], 2, 0, fs)) != null)
                    {
                        return test1;
                    }

                    break;

                case 5:
                    if ((test1 = CheckParamRange(blockParams[1], 1, 0, fs)) != null)
                    {
                        return test1;
                    }

                    if ((test1 = CheckParamRange(blockParams[2], 2, 0, fs)) != null)
                    {
                        return test1;
                    }

                    if ((test1 = CheckParamRange(blockParams[3], 3, 0, fs)) != null)
                    {
                        return test1;
                    }

                    if ((test1 = CheckParamRange(blockParams[4], 4, 0, fs)) != null)
                    {
                        return test1;
                    }

                    break;


                case 6: /*ap1 params*/
                    if ((test1 = CheckParamRange(blockParams[1], 1, 0, fs)) != null)
                    {
                        return test1;
                    }

                    // Phase parameters in degrees must lie strictly between 0 and 360.
                    if ((test1 = CheckParamRange(blockParams[2], 2, 0, 360)) != null)
                    {
                        return test1;
                    }

                    break;

                case 7: /*ap2 params*/
                    if ((test1 = CheckParamRange(blockParams[1], 1, 0, fs)) != null)
                    {
                        return test1;
                    }

                    if ((test1 = CheckParamRange(blockParams[2], 2, 0, 360)) != null)
                    {
                        return test1;
                    }

                    if ((test1 = CheckParamRange(blockParams[3], 3, 0, fs)) != null)
                    {
                        return test1;
                    }

                    if ((test1 = CheckParamRange(blockParams[4], 4, 0, 360)) != null)
                    {
                        return test1;
                    }

                    break;

                case 8: /*peak params*/
                    if ((test1 = CheckParamRange(blockParams[1], 1, 0, fs)) != null)
                    {
                        return test1;
                    }

                    if ((test1 = CheckParamRange(blockParams[2], 2, -101, 101)) != null) //%x0.1 db
                    {
                        return test1;
                    }

                    if ((test1 = CheckParamRange(blockParams[3], 3, 0, 200)) != null) //%
                    {
                        return test1;
                    }

                    break;

                case 9: /*2p2z*/

                    if ((test1 = CheckParamRange(blockParams[1], 1, 0, fs)) != null)
                    {
                        return test1;
                    }

                    // The lower bound of −1 lets the bandwidth parameters of this type be 0.
                    if ((test1 = CheckParamRange(blockParams[2], 2, -1, 100)) != null) //pole bw
                    {
                        return test1;
                    }

                    if ((test1 = CheckParamRange(blockParams[3], 3, 0, fs)) != null)
                    {
                        return test1;
                    }

                    if ((test1 = CheckParamRange(blockParams[4], 4, -1, 100)) != null) //zero bw
                    {
                        return test1;
                    }

                    break;

                default:
                    throw new Exception(Local.Format(Local.BiQuadHelper_InvalidFilterType, blockType));
            }

            return null;
        }

        private static string CheckParamRange(double val, int idx, double min, double max)
        {
            // Both bounds are exclusive, so 0 fails when min is 0, and NaN also fails because both
            // comparisons are false. Only the maximum is formatted with NumbersHelper.
            return !(val > min) || !(val < max) ? "Parameter #" + idx + " must be > '" + min + "' and < '" + NumbersHelper.ToHumanDisplay(max) + "'" : null;
        }
    }
}
