// Stand-in for the native analysis engine library: the drive filters' frequency responses.
// A stand-in written for this project: continuous-time forms of the filter types of the drive's
// filter catalogue (ids 1-9); the drive's own discretisation is not modelled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace AlgorithmsEngines
{
    public static class FilterEngine
    {
        private const int NumOfPoints = 500;

        /// <summary>
        /// Checks a filter definition [id, p1..p4] (dampings as fractions, depth in dB): 0 when it
        /// can be evaluated, SmallFilter when a frequency or damping it needs is not positive,
        /// BadInput for an unknown id. An empty definition or id 0 is no filter.
        /// </summary>
        public static int Check(IList<double> def)
        {
            if (def == null || def.Count == 0 || def[0] == 0) return EngineErrors.Ok;
            if (def.Count < 5) return EngineErrors.BadInput;
            int[] positive;
            switch ((int)def[0])
            {
                case 1: positive = new[] { 1 }; break;
                case 2: positive = new[] { 1, 2 }; break;
                case 3: positive = new[] { 1, 2, 3 }; break;
                case 4: positive = new[] { 1, 2 }; break;
                case 5: positive = new[] { 1, 2, 3, 4 }; break;
                case 6: positive = new[] { 1 }; break;
                case 7: positive = new[] { 1, 3 }; break;
                case 8: positive = new[] { 1, 3 }; break;
                case 9: positive = new[] { 1, 2, 3, 4 }; break;
                default: return EngineErrors.BadInput;
            }
            if (positive.Any(i => !(def[i] > 0))) return EngineErrors.SmallFilter;
            if ((def[0] == 6 || def[0] == 7) && (Math.Abs(def[2]) >= 90 || (def[0] == 7 && Math.Abs(def[4]) >= 90)))
                return EngineErrors.BadInput;
            return EngineErrors.Ok;
        }

        /// <summary>
        /// Response of a checked filter definition at freqHz; no filter is 1.
        /// </summary>
        public static Complex Response(IList<double> def, double freqHz)
        {
            if (def == null || def.Count == 0 || def[0] == 0) return Complex.One;
            double f = freqHz;
            switch ((int)def[0])
            {
                case 1: return 1 / Bode.FirstOrder(f, def[1]);
                case 2: return 1 / Bode.SecondOrder(f, def[1], def[2]);
                case 3: return Bode.FirstOrder(f, def[3]) / Bode.SecondOrder(f, def[1], def[2]);
                case 4: return Bode.FirstOrder(f, def[1]) / Bode.FirstOrder(f, def[2]);
                case 5: return Bode.FirstOrder(f, def[1]) * Bode.FirstOrder(f, def[2]) / (Bode.FirstOrder(f, def[3]) * Bode.FirstOrder(f, def[4]));
                case 6: return LeadLag(f, def[1], def[2]);
                case 7: return LeadLag(f, def[1], def[2]) * LeadLag(f, def[3], def[4]);
                case 8:
                {
                    double zetaPole = def[3] / (2 * def[1]);
                    double zetaZero = zetaPole * Math.Pow(10, -def[2] / 20);
                    return Bode.SecondOrder(f, def[1], zetaZero) / Bode.SecondOrder(f, def[1], zetaPole);
                }
                case 9: return Bode.SecondOrder(f, def[1], def[2]) / Bode.SecondOrder(f, def[3], def[4]);
            }
            return Complex.One;
        }

        /// <summary>
        /// First order lead (phase above 0) or lag whose phase peaks at centerHz, unit gain at DC.
        /// </summary>
        private static Complex LeadLag(double f, double centerHz, double phaseDeg)
        {
            double sin = Math.Sin(phaseDeg * Math.PI / 180);
            double alpha = (1 + sin) / (1 - sin);
            return Bode.FirstOrder(f, centerHz / Math.Sqrt(alpha)) / Bode.FirstOrder(f, centerHz * Math.Sqrt(alpha));
        }

        /// <summary>
        /// Bode of one filter over a log grid that spans its corner frequencies (at least 1 Hz to
        /// 10 kHz). The lists are cleared and filled.
        /// </summary>
        public static int FilterBode(IList<double> def, List<double> freq, List<double> gainDb, List<double> phaseDeg)
        {
            if (def == null || def.Count < 5 || def[0] <= 0 || def[0] > 9) return EngineErrors.BadInput;
            int err = Check(def);
            if (err != EngineErrors.Ok) return err;
            var corners = new List<double> { def[1] };
            if (def[0] == 3 || def[0] == 5 || def[0] == 7 || def[0] == 9) corners.Add(def[3]);
            if (def[0] == 4 || def[0] == 5) corners.Add(def[2]);
            if (def[0] == 5 || def[0] == 9) corners.Add(def[4]);
            freq.Clear();
            freq.AddRange(Bode.LogGrid(Math.Min(1, corners.Min() / 10), Math.Max(10000, corners.Max() * 10), NumOfPoints));
            Bode.ToDbDeg(freq.Select(f => Response(def, f)).ToList(), gainDb, phaseDeg);
            return EngineErrors.Ok;
        }

        /// <summary>
        /// Second order low pass at the given frequencies.
        /// </summary>
        public static int Lpf2(double poleHz, double damping, IList<double> freq, List<double> gainDb, List<double> phaseDeg)
        {
            if (!(poleHz > 0) || !(damping > 0)) return EngineErrors.SmallFilter;
            if (freq == null || freq.Count == 0) return EngineErrors.BadInput;
            if (freq.Any(f => !(f > 0))) return EngineErrors.ZeroFreq;
            Bode.ToDbDeg(freq.Select(f => 1 / Bode.SecondOrder(f, poleHz, damping)).ToList(), gainDb, phaseDeg);
            return EngineErrors.Ok;
        }
    }
}
