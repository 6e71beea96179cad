// Stand-in for the native analysis engine library: plant models (evaluation, fitting cost) and
// the least-squares model fits (simplest model, automatic model). A stand-in written for this
// project; the fits use MathNet.Numerics' Nelder-Mead simplex.
using System;
using System.Collections.Generic;
using System.Linq;
using Complex = System.Numerics.Complex;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Optimization;

namespace AlgorithmsEngines
{
    using AlgorithmsWrapper;

    /// <summary>
    /// One measured response: frequency [Hz], gain [dB], phase [deg].
    /// </summary>
    public sealed class Measured
    {
        public readonly double[] Freq;
        public readonly Complex[] Response;

        public Measured(IList<double> freq, IList<double> gainDb, IList<double> phaseDeg, double minFreq = 0, double maxFreq = double.MaxValue)
        {
            var idx = Enumerable.Range(0, freq.Count).Where(i => freq[i] > 0 && freq[i] >= minFreq && freq[i] <= maxFreq).ToList();
            Freq = idx.Select(i => freq[i]).ToArray();
            Response = idx.Select(i => Bode.FromDbDeg(gainDb[i], phaseDeg[i])).ToArray();
        }
    }

    public static class ModelEngine
    {
        private const int NumOfPoints = 500;

        public static unsafe Complex Evaluate(Model* m, double f)
        {
            Complex s = Bode.S(f);
            Complex h = m->Gain / Complex.Pow(s, m->NumOfIntegrals);
            for (int i = 0; i < Model.MaxPoints; i++)
            {
                if (m->lowPole[i] != 0) h /= s + 2 * Math.PI * m->lowPole[i];
                if (m->highPole[i] != 0) h /= Bode.FirstOrder(f, m->highPole[i]);
                if (m->zero[i] != 0) h *= Bode.FirstOrder(f, m->zero[i]);
            }
            h /= Pairs(&m->secOrderPole0, f) * Pairs(&m->resPos0, f);
            h *= Pairs(&m->resNeg0, f);
            return h * Complex.Exp(-s * m->Delay_sec);
        }

        private static unsafe Complex Pairs(ComplexPole* p, double f)
        {
            Complex h = Complex.One;
            for (int i = 0; i < ComplexPole.MaxPairs && p->freq[i] != 0; i++)
                h *= Bode.SecondOrder(f, p->freq[i], p->damping[i]);
            return h;
        }

        /// <summary>
        /// Bode of a model over a log grid from minFreq to maxFreq; the lists are cleared and filled.
        /// </summary>
        public static unsafe int ModelBode(Model* m, double minFreq, double maxFreq, List<double> freq, List<double> magDb, List<double> phaseDeg)
        {
            if (!(minFreq > 0) || !(maxFreq > minFreq)) return EngineErrors.BadInput;
            freq.Clear();
            freq.AddRange(Bode.LogGrid(minFreq, maxFreq, NumOfPoints));
            var h = new Complex[freq.Count];
            for (int i = 0; i < h.Length; i++) h[i] = Evaluate(m, freq[i]);
            Bode.ToDbDeg(h, magDb, phaseDeg);
            return EngineErrors.Ok;
        }

        /// <summary>
        /// Mean squared log error of a model against measured data:
        /// gainWeight * ln(|model| / |data|)^2 + (phase difference [rad], wrapped)^2 per point.
        /// </summary>
        public static unsafe double Cost(Model* m, IEnumerable<Measured> data, double gainWeight, out int count)
        {
            double sum = 0;
            count = 0;
            foreach (var d in data)
            {
                for (int i = 0; i < d.Freq.Length; i++)
                {
                    Complex e = Complex.Log(Evaluate(m, d.Freq[i]) / d.Response[i]);
                    sum += gainWeight * e.Real * e.Real + e.Imaginary * e.Imaginary;
                    count++;
                }
            }
            return count == 0 ? double.NaN : sum / count;
        }

        /// <summary>
        /// Fits Gain / (s (s + 2 pi lowPole)) * second order pole * delay to the measured plants.
        /// </summary>
        public static int Step01(IList<Measured> plants, double secondOrderPole, double secondOrderDamping, double delaySec,
            double tolerance, out double gain, out double lowPoleHz)
        {
            gain = lowPoleHz = 0;
            if (plants.Count == 0 || plants.Any(p => p.Freq.Length < 3) || !(secondOrderPole > 0) || !(secondOrderDamping > 0) || delaySec < 0)
                return EngineErrors.BadInput;
            var spec = new FitSpec { Integrals = 1, LowPole = true, SecondOrderPole = secondOrderPole, SecondOrderDamping = secondOrderDamping, Delay = delaySec };
            var x = Fit(plants, spec, 1, tolerance > 0 ? tolerance : 1e-3, spec.Start(plants[0]), out _);
            gain = spec.Gain(x);
            lowPoleHz = spec.Pole(x);
            return EngineErrors.Ok;
        }

        /// <summary>
        /// Automatic model: baseType 0 fits Gain / (s (s + 2 pi lowPole)), baseType 1 Gain / s^2;
        /// the delay is fitted too when autoFitDelay. Then, up to maxPairs times, an anti-resonance
        /// and resonance pair is placed at the deepest dip and highest peak of the gain residual and
        /// refitted; it is kept when the squared error falls below (0.5 + 0.5 sensitivity) of the
        /// error without it. The model goes to modelOut.
        /// </summary>
        public static unsafe int AutoModel(IList<Measured> plants, int baseType, double delaySec, bool autoFitDelay,
            double gain2PhaseCostRatio, int maxPairs, double sensitivity, Model* modelOut, out double sse)
        {
            sse = double.NaN;
            if (plants.Count == 0 || plants.Any(p => p.Freq.Length < 3)) return EngineErrors.BadInput;
            var spec = new FitSpec { Integrals = baseType == 0 ? 1 : 2, LowPole = baseType == 0, Delay = delaySec, FitDelay = autoFitDelay };
            double weight = gain2PhaseCostRatio > 0 ? gain2PhaseCostRatio : 1;
            var x = Fit(plants, spec, weight, 1e-6, spec.Start(plants[0]), out sse);
            for (int pair = 0; pair < Math.Min(maxPairs, ComplexPole.MaxPairs); pair++)
            {
                Model m = spec.ToModel(x);
                var worst = new List<(double f, double e)>();
                foreach (Measured pl in plants)
                    for (int i = 0; i < pl.Freq.Length; i++)
                        worst.Add((pl.Freq[i], Bode.Db(pl.Response[i] / Evaluate(&m, pl.Freq[i]))));
                worst = worst.OrderBy(r => r.f).ToList();
                int peak = worst.FindIndex(r => r.e == worst.Max(w => w.e));
                if (worst[peak].e < 3) break;
                int dip = peak > 0 ? worst.Take(peak).Select((r, i) => (r.e, i)).Min().i : worst.Select((r, i) => (r.e, i)).Min().i;
                var trySpec = spec.WithPair();
                var start = Vector<double>.Build.DenseOfEnumerable(x.Concat(new[] { Math.Log(worst[dip].f), Math.Log(0.05), Math.Log(worst[peak].f), Math.Log(0.05) }));
                var xp = Fit(plants, trySpec, weight, 1e-6, start, out double ssePair);
                if (!(ssePair < (0.5 + 0.5 * sensitivity) * sse)) break;
                spec = trySpec;
                x = xp;
                sse = ssePair;
            }
            *modelOut = spec.ToModel(x);
            return EngineErrors.Ok;
        }

        private sealed class FitSpec
        {
            public int Integrals;
            public bool LowPole;
            public double SecondOrderPole, SecondOrderDamping, Delay;
            public bool FitDelay;
            /// <summary>
            /// Anti-resonance and resonance pairs, each four parameters after the base ones:
            /// ln anti-resonance Hz, ln its damping, ln resonance Hz, ln its damping.
            /// </summary>
            public int Pairs;

            private int BaseCount => 1 + (LowPole ? 1 : 0) + (FitDelay ? 1 : 0);
            public double Gain(Vector<double> x) => Math.Exp(x[0]);
            public double Pole(Vector<double> x) => LowPole ? Math.Exp(x[1]) : 0;
            private double DelayOf(Vector<double> x) => FitDelay ? Math.Abs(x[BaseCount - 1]) * 1e-4 : Delay;

            public FitSpec WithPair()
            {
                var s = (FitSpec)MemberwiseClone();
                s.Pairs++;
                return s;
            }

            public unsafe Model ToModel(Vector<double> x)
            {
                var m = new Model { Gain = Gain(x), NumOfIntegrals = Integrals, Delay_sec = DelayOf(x) };
                m.lowPole[0] = Pole(x);
                m.secOrderPole0.freq[0] = SecondOrderPole;
                m.secOrderPole0.damping[0] = SecondOrderDamping;
                for (int i = 0, j = BaseCount; i < Pairs; i++, j += 4)
                {
                    m.resNeg0.freq[i] = Math.Exp(x[j]);
                    m.resNeg0.damping[i] = Math.Exp(x[j + 1]);
                    m.resPos0.freq[i] = Math.Exp(x[j + 2]);
                    m.resPos0.damping[i] = Math.Exp(x[j + 3]);
                }
                return m;
            }

            /// <summary>
            /// Start: the lowest measured point fixes the gain, the low pole sits at that frequency.
            /// </summary>
            public Vector<double> Start(Measured first)
            {
                double f0 = first.Freq[0], w0 = 2 * Math.PI * f0;
                double k0 = first.Response[0].Magnitude * Math.Pow(w0, Integrals) * (LowPole ? Math.Sqrt(2) * w0 : 1);
                var x = new List<double> { Math.Log(k0) };
                if (LowPole) x.Add(Math.Log(f0));
                if (FitDelay) x.Add(Delay * 1e4);
                return Vector<double>.Build.DenseOfEnumerable(x);
            }
        }

        private static unsafe Vector<double> Fit(IList<Measured> plants, FitSpec spec, double weight, double tolerance, Vector<double> start, out double sse)
        {
            Func<Vector<double>, double> cost = x =>
            {
                Model m = spec.ToModel(x);
                return Cost(&m, plants, weight, out _);
            };
            var step = Vector<double>.Build.Dense(start.Count, 0.5);
            // A second run from the first result leaves a simplex that had collapsed early; a run
            // that does not converge keeps the point it started from.
            Vector<double> x = start;
            foreach (double scale in new[] { 1, 0.1 })
            {
                try
                {
                    x = new NelderMeadSimplex(tolerance * 1e-3, 20000).FindMinimum(ObjectiveFunction.Value(cost), x, step * scale).MinimizingPoint;
                }
                catch (MaximumIterationsException)
                {
                }
            }
            Model best = spec.ToModel(x);
            sse = Cost(&best, plants, weight, out int count) * count;
            return x;
        }
    }
}
