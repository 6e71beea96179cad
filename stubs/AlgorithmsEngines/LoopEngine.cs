// Stand-in for the native analysis engine library: responses of a measured plant under the
// drive's PIV cascade (position P(I), velocity PI, velocity filters, position filter 1 on the
// command), and the loop margins. A stand-in written for this project from its callers' formulas:
// the velocity gain is scaled by 2^16, as the design's gain formula implies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace AlgorithmsEngines
{
    using AlgorithmsWrapper;

    /// <summary>
    /// What the loop engine returns: the requested response and the margins.
    /// </summary>
    public sealed class LoopResult
    {
        /// <summary>
        /// A margin or frequency that is infinite (no crossing where one is needed).
        /// </summary>
        public const double Infinite = 1.23454321e+08;
        /// <summary>
        /// A value that cannot be determined.
        /// </summary>
        public const double Undefined = 999999d;

        public readonly List<double> GainList = new List<double>();
        public readonly List<double> PhaseList = new List<double>();
        public double GM_pos, Freq_at_GMP, GM_neg, Freq_at_GMN, PM, CrossOver;
        public double dB3Freq, OverAlldB3Freq, CLPeakGain, CLPeakGainFreq;
        public double DisturbancePeakValue, DisturbancePeakValueFreq;
        public double NoiseHighestFreqGainValue, NoiseHighestFreqValue, Noise3dBFreqValue;
    }

    public static class LoopEngine
    {
        private const double VelGainScale = 65536;

        /// <summary>
        /// functionType: 0 plant, 1 open loop, 2/3 closed loop without/with position filter 1,
        /// 4 input disturbance, 5 measurement noise (to the current command), 6 sensitivity;
        /// 7 to 11 the same for the velocity loop alone. Filters are [id, p1..p4] each.
        /// </summary>
        public static unsafe int Calculate(int functionType, Plant* plant, double posGain, double posKi,
            double velGain, double velKi, IList<double> posFilter, IList<IList<double>> velFilters, LoopResult result)
        {
            if (functionType < 0 || functionType > 11 || plant == null || plant->numDataPoints < 2)
                return EngineErrors.BadInput;
            int err = FilterEngine.Check(posFilter);
            foreach (var vf in velFilters)
                if (err == EngineErrors.Ok) err = FilterEngine.Check(vf);
            if (err != EngineErrors.Ok) return err;

            int n = plant->numDataPoints;
            var freq = new double[n];
            var resp = new Complex[n];
            var loop = new Complex[n];
            var closed = new Complex[n];
            var disturbance = new Complex[n];
            var noise = new Complex[n];
            bool velOnly = functionType >= 7;
            for (int i = 0; i < n; i++)
            {
                double f = plant->freq[i];
                if (!(f > 0)) return EngineErrors.ZeroFreq;
                freq[i] = f;
                Complex s = Bode.S(f);
                Complex p = Bode.FromDbDeg(plant->gain_db[i], plant->phase[i]);
                Complex fv = Complex.One;
                foreach (var vf in velFilters) fv *= FilterEngine.Response(vf, f);
                Complex cv = velGain / VelGainScale * (1 + velKi / s) * fv;
                Complex cp = posGain * (1 + posKi / s);
                Complex l = cv * (cp + s) * p;
                Complex lv = cv * s * p;
                Complex t = cv * cp * p / (1 + l);
                Complex[] all =
                {
                    p, l, t, t * FilterEngine.Response(posFilter, f), p / (1 + l), cv * (cp + s) / (1 + l), 1 / (1 + l),
                    lv, lv / (1 + lv), s * p / (1 + lv), cv / (1 + lv), 1 / (1 + lv)
                };
                resp[i] = all[functionType];
                loop[i] = velOnly ? lv : l;
                closed[i] = velOnly ? all[8] : t;
                disturbance[i] = velOnly ? all[9] : all[4];
                noise[i] = velOnly ? all[10] : all[5];
            }
            Bode.ToDbDeg(resp, result.GainList, result.PhaseList);
            Margins(freq, loop, result);
            Closed(freq, closed.Select(Bode.Db).ToArray(), result);
            var dist = disturbance.Select(Bode.Db).ToArray();
            int iPeak = Array.IndexOf(dist, dist.Max());
            result.DisturbancePeakValue = dist[iPeak];
            result.DisturbancePeakValueFreq = freq[iPeak];
            var nz = noise.Select(Bode.Db).ToArray();
            result.NoiseHighestFreqValue = freq[n - 1];
            result.NoiseHighestFreqGainValue = nz[n - 1];
            result.Noise3dBFreqValue = freq[Array.FindIndex(nz, g => g >= nz[n - 1] - 3)];
            return EngineErrors.Ok;
        }

        /// <summary>
        /// Phase margin at the first gain crossover, and the gain margins at the phase crossovers
        /// of -180 (mod 360): positive where the loop gain is below 0 dB, negative above it.
        /// </summary>
        private static void Margins(double[] freq, Complex[] loop, LoopResult r)
        {
            var gain = new List<double>();
            var phase = new List<double>();
            Bode.ToDbDeg(loop, gain, phase);
            r.PM = LoopResult.Infinite;
            r.CrossOver = LoopResult.Undefined;
            r.GM_pos = r.Freq_at_GMP = r.GM_neg = r.Freq_at_GMN = LoopResult.Infinite;
            for (int i = 1; i < freq.Length; i++)
            {
                if (r.CrossOver == LoopResult.Undefined && gain[i - 1] > 0 && gain[i] <= 0)
                {
                    double t = gain[i - 1] / (gain[i - 1] - gain[i]);
                    r.CrossOver = LogLerp(freq[i - 1], freq[i], t);
                    double ph = phase[i - 1] + t * (phase[i] - phase[i - 1]);
                    r.PM = ph + 180 - 360 * Math.Round((ph + 180) / 360);
                }
                // -180 (mod 360) crossings: ph + 180 passes a multiple of 360.
                double k0 = Math.Floor((phase[i - 1] + 180) / 360), k1 = Math.Floor((phase[i] + 180) / 360);
                if (k0 != k1)
                {
                    double target = 360 * Math.Max(k0, k1) - 180;
                    double t = (target - phase[i - 1]) / (phase[i] - phase[i - 1]);
                    double g = gain[i - 1] + t * (gain[i] - gain[i - 1]);
                    double f = LogLerp(freq[i - 1], freq[i], t);
                    if (g < 0 && (r.GM_pos == LoopResult.Infinite || -g < r.GM_pos)) { r.GM_pos = -g; r.Freq_at_GMP = f; }
                    if (g > 0 && (r.GM_neg == LoopResult.Infinite || -g > r.GM_neg)) { r.GM_neg = -g; r.Freq_at_GMN = f; }
                }
            }
        }

        /// <summary>
        /// -3 dB bandwidth (first and last crossing below -3 dB) and the peak of the closed loop.
        /// </summary>
        private static void Closed(double[] freq, double[] gain, LoopResult r)
        {
            int n = freq.Length;
            r.dB3Freq = r.OverAlldB3Freq = gain[0] < -3 ? freq[0] : freq[n - 1];
            bool first = true;
            for (int i = 1; i < n; i++)
            {
                if (gain[i - 1] >= -3 && gain[i] < -3)
                {
                    double f = LogLerp(freq[i - 1], freq[i], (gain[i - 1] + 3) / (gain[i - 1] - gain[i]));
                    if (first) r.dB3Freq = f;
                    r.OverAlldB3Freq = f;
                    first = false;
                }
            }
            int iPeak = Array.IndexOf(gain, gain.Max());
            r.CLPeakGain = gain[iPeak];
            r.CLPeakGainFreq = freq[iPeak];
        }

        private static double LogLerp(double f0, double f1, double t) => Math.Exp(Math.Log(f0) + t * (Math.Log(f1) - Math.Log(f0)));
    }
}
