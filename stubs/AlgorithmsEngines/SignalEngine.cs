// Stand-in for the native analysis engine library: estimates from recorded signals (noise
// injection identification, smoothing of a swept-sine response, bandwidth from a step, the
// electrical disturbance compensation table). A stand-in written for this project; the FFT and
// least squares come from MathNet.Numerics.
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.IntegralTransforms;
using MathNet.Numerics.LinearAlgebra;
using Complex = System.Numerics.Complex;

namespace AlgorithmsEngines
{
    public static class SignalEngine
    {
        private const int MaxPoints = 30000;

        /// <summary>
        /// Smooths gain [dB] and phase [deg] in place along log10(frequency): each point becomes the
        /// mean over a window 1/cutOff decades wide, so cutOff is in cycles per decade.
        /// </summary>
        public static int Smooth(IList<double> freq, List<double> gainDb, List<double> phaseDeg, double cutOff)
        {
            if (freq == null || gainDb == null || phaseDeg == null || freq.Count != gainDb.Count || freq.Count != phaseDeg.Count || !(cutOff > 0))
                return EngineErrors.BadInput;
            if (freq.Any(f => !(f > 0))) return EngineErrors.ZeroFreq;
            double half = 0.5 / cutOff;
            var logF = freq.Select(Math.Log10).ToArray();
            var g = gainDb.ToArray();
            var p = phaseDeg.ToArray();
            for (int i = 0; i < logF.Length; i++)
            {
                var near = Enumerable.Range(0, logF.Length).Where(j => Math.Abs(logF[j] - logF[i]) <= half).ToList();
                gainDb[i] = near.Average(j => g[j]);
                // Phases are averaged relative to this point, so a 360 degree wrap inside the window
                // does not pull the mean.
                phaseDeg[i] = p[i] + near.Average(j => p[j] - p[i] - 360 * Math.Round((p[j] - p[i]) / 360));
            }
            return EngineErrors.Ok;
        }

        /// <summary>
        /// H1 estimate (cross spectrum over input spectrum, Welch averaged with Hann windows) of the
        /// response from currRef to pos, on nPoints log-spaced frequencies from startFreq to maxFreq,
        /// smoothed with cutoffLogFreq cycles per decade.
        /// </summary>
        public static int FastId(IList<double> currRef, IList<double> pos, double ts, double startFreq, double maxFreq, int nPoints,
            double cutoffLogFreq, List<double> freqOut, List<double> gainOut, List<double> phaseOut)
        {
            if (currRef == null || pos == null || currRef.Count != pos.Count || currRef.Count < 64 || !(ts > 0)
                || !(startFreq > 0) || !(maxFreq > startFreq) || maxFreq > 0.5 / ts)
                return EngineErrors.BadInput;
            int n = currRef.Count;
            double fs = 1 / ts;
            int len = 64;
            while (len * 2 <= n && fs / len > startFreq) len *= 2;
            var window = Enumerable.Range(0, len).Select(i => 0.5 - 0.5 * Math.Cos(2 * Math.PI * i / len)).ToArray();
            var suu = new double[len / 2 + 1];
            var syu = new Complex[len / 2 + 1];
            for (int start = 0; start + len <= n; start += len / 2)
            {
                double mu = Enumerable.Range(start, len).Average(i => currRef[i]);
                double my = Enumerable.Range(start, len).Average(i => pos[i]);
                var u = Enumerable.Range(0, len).Select(i => new Complex((currRef[start + i] - mu) * window[i], 0)).ToArray();
                var y = Enumerable.Range(0, len).Select(i => new Complex((pos[start + i] - my) * window[i], 0)).ToArray();
                Fourier.Forward(u, FourierOptions.Matlab);
                Fourier.Forward(y, FourierOptions.Matlab);
                for (int k = 0; k <= len / 2; k++)
                {
                    suu[k] += (u[k] * Complex.Conjugate(u[k])).Real;
                    syu[k] += y[k] * Complex.Conjugate(u[k]);
                }
            }
            int points = nPoints > 1 ? nPoints : 200;
            var grid = Bode.LogGrid(startFreq, maxFreq, points);
            double ratio = Math.Pow(maxFreq / startFreq, 0.5 / (points - 1));
            var h = new List<Complex>();
            freqOut.Clear();
            foreach (double f in grid)
            {
                var bins = Enumerable.Range(1, len / 2).Where(k => k * fs / len >= f / ratio && k * fs / len < f * ratio && suu[k] > 0).ToList();
                if (bins.Count == 0)
                {
                    int k = Math.Max(1, Math.Min(len / 2, (int)Math.Round(f * len / fs)));
                    if (suu[k] > 0) bins.Add(k);
                }
                if (bins.Count == 0) continue;
                freqOut.Add(f);
                h.Add(bins.Aggregate(Complex.Zero, (a, k) => a + syu[k]) / bins.Sum(k => suu[k]));
            }
            if (h.Count < 2) return EngineErrors.NotIdentified;
            Bode.ToDbDeg(h, gainOut, phaseOut);
            return cutoffLogFreq > 0 ? Smooth(freqOut, gainOut, phaseOut, cutoffLogFreq) : EngineErrors.Ok;
        }

        /// <summary>
        /// Bandwidth [Hz] from the first rising step of a square-wave reference: the response,
        /// low-pass filtered at filtLP, is normalised to the step, and BW = 0.35 / (10-90% rise
        /// time). sysOrder is 2 when the response overshoots the step by more than 2%, else 1.
        /// </summary>
        public static int Bandwidth(IList<double> time, IList<double> reference, IList<double> response, double filtLP, out int bw, out int sysOrder)
        {
            bw = sysOrder = 0;
            if (time == null || reference == null || response == null || time.Count != reference.Count || time.Count != response.Count) return -1;
            int n = time.Count;
            if (n > MaxPoints) return EngineErrors.TooLong;
            if (n < 100 || n > 5000) return -14;
            for (int i = 1; i < n; i++)
                if (!(time[i] > time[i - 1])) return -2;
            double ts = (time[n - 1] - time[0]) / (n - 1);
            if (!(filtLP > 0) || filtLP >= 0.5 / ts) return -11;
            double lo = reference.Min(), hi = reference.Max(), range = hi - lo;
            if (!(range > 0) || reference.Any(r => Math.Min(r - lo, hi - r) > 0.1 * range)) return -7;
            int k = Enumerable.Range(1, n - 1).FirstOrDefault(i => reference[i] - reference[i - 1] > 0.5 * range);
            if (k == 0) return -4;
            int end = Enumerable.Range(k + 1, n - k - 1).FirstOrDefault(i => reference[i - 1] - reference[i] > 0.5 * range);
            if (end == 0) end = n;
            // First order low pass, run forwards and backwards so it adds no delay.
            double a = Math.Exp(-2 * Math.PI * filtLP * ts);
            var y = response.ToArray();
            for (int i = 1; i < n; i++) y[i] = a * y[i - 1] + (1 - a) * y[i];
            for (int i = n - 2; i >= 0; i--) y[i] = a * y[i + 1] + (1 - a) * y[i];
            double step = reference[k] - reference[k - 1], y0 = y[k - 1];
            double Norm(int i) => (y[i] - y0) / step;
            double Cross(double level)
            {
                for (int i = k; i < end; i++)
                    if (Norm(i) >= level)
                        return time[i - 1] + (level - Norm(i - 1)) / (Norm(i) - Norm(i - 1)) * (time[i] - time[i - 1]);
                return double.NaN;
            }
            double t10 = Cross(0.1), t90 = Cross(0.9);
            if (double.IsNaN(t10)) return -25;
            if (double.IsNaN(t90)) return -26;
            bw = (int)Math.Round(0.35 / Math.Max(t90 - t10, ts));
            sysOrder = Enumerable.Range(k, end - k).Max(Norm) > 1.02 ? 2 : 1;
            return EngineErrors.Ok;
        }

        /// <summary>
        /// Winding resistance [ohm] and inductance [H] from a recorded phase voltage va and current
        /// ia: least squares of va = R ia + L dia/dt (central differences; values first low-pass
        /// filtered at filterHz when it is positive), with factor volts-per-unit over amps-per-unit.
        /// The line-to-line values of a star winding are twice the phase values.
        /// </summary>
        public static int EstimateRL(IList<double> time, IList<double> va, IList<double> ia, double factor, double filterHz,
            out double rLineToLine, out double lLineToLine)
        {
            rLineToLine = lLineToLine = 0;
            if (time == null || va == null || ia == null || time.Count != va.Count || time.Count != ia.Count) return EngineErrors.BadInput;
            int n = time.Count;
            if (n > MaxPoints) return EngineErrors.TooLong;
            if (n < 10 || !(factor > 0)) return EngineErrors.BadInput;
            double ts = (time[n - 1] - time[0]) / (n - 1);
            if (!(ts > 0)) return EngineErrors.BadInput;
            double[] v = va.ToArray(), i = ia.ToArray();
            if (filterHz > 0)
            {
                double a = Math.Exp(-2 * Math.PI * filterHz * ts);
                for (int k = 1; k < n; k++) { v[k] = a * v[k - 1] + (1 - a) * v[k]; i[k] = a * i[k - 1] + (1 - a) * i[k]; }
            }
            // Normal equations of the two-parameter fit.
            double sii = 0, sid = 0, sdd = 0, svi = 0, svd = 0;
            for (int k = 1; k < n - 1; k++)
            {
                double d = (i[k + 1] - i[k - 1]) / (2 * ts);
                sii += i[k] * i[k]; sid += i[k] * d; sdd += d * d;
                svi += v[k] * i[k]; svd += v[k] * d;
            }
            double det = sii * sdd - sid * sid;
            if (!(Math.Abs(det) > 1e-12 * sii * sdd)) return EngineErrors.NotIdentified;
            double r = (svi * sdd - svd * sid) / det * factor;
            double l = (sii * svd - sid * svi) / det * factor;
            if (!(r > 0) || !(l > 0)) return EngineErrors.NotIdentified;
            rLineToLine = 2 * r;
            lLineToLine = 2 * l;
            return EngineErrors.Ok;
        }

        /// <summary>
        /// Compensation table of the electrical-angle periodic disturbance: the position error of
        /// the constant-speed run (velocity vel, counts per electrical cycle encRes / polePairs) is
        /// fitted by least squares with the first harmonics of the electrical angle; each harmonic is
        /// divided by the disturbance response (freq, gain [dB], phase [deg]) at its frequency, which
        /// gives the input that cancels it, tabulated over 360 electrical degrees. rms is the RMS of
        /// the position error part that the table addresses.
        /// </summary>
        public static int DisturbanceComp(double encRes, double polePairs, double vel, IList<double> posErr1, IList<double> posErr2,
            double ts1, double ts2, IList<double> freq, IList<double> gainDb, IList<double> phaseDeg, double absPos, double motionDir,
            double comtAng, List<double> table, out double rms)
        {
            const int harmonics = 4;
            rms = 0;
            if (!(encRes > 0) || !(polePairs > 0) || vel == 0 || posErr1 == null || posErr1.Count < 4 * harmonics || posErr2 == null || !(ts1 > 0)
                || freq == null || gainDb == null || phaseDeg == null || freq.Count == 0 || freq.Count != gainDb.Count || freq.Count != phaseDeg.Count)
                return EngineErrors.BadInput;
            if (posErr1.Count > MaxPoints || posErr2.Count > MaxPoints) return EngineErrors.TooLong;
            double cycle = encRes / polePairs, fe = Math.Abs(vel) / cycle;
            int n = posErr1.Count;
            // At least one whole electrical cycle, sampled faster than the highest harmonic.
            if (n * ts1 * fe < 1 || harmonics * fe >= 0.5 / ts1) return EngineErrors.NotIdentified;
            double dir = motionDir == 1 ? 1 : -1, offset = comtAng * Math.PI / 180;
            var x = Matrix<double>.Build.Dense(n, 2 * harmonics + 1, (i, j) =>
            {
                if (j == 0) return 1;
                double theta = 2 * Math.PI * (absPos + dir * Math.Abs(vel) * i * ts1) / cycle + offset;
                int h = (j + 1) / 2;
                return j % 2 == 1 ? Math.Cos(h * theta) : Math.Sin(h * theta);
            });
            var e = Vector<double>.Build.DenseOfEnumerable(posErr1);
            Vector<double> c = x.QR().Solve(e);
            var periodic = x * c - c[0];
            rms = Math.Sqrt(periodic.DotProduct(periodic) / n);
            var plantF = freq.ToList();
            var plant = plantF.Select((f, i) => Bode.FromDbDeg(gainDb[i], phaseDeg[i])).ToList();
            var comp = new Complex[harmonics + 1];
            for (int h = 1; h <= harmonics; h++)
                comp[h] = new Complex(c[2 * h - 1], -c[2 * h]) / Bode.Interpolate(plantF, plant, h * fe);
            table.Clear();
            for (int deg = 0; deg < 360; deg++)
            {
                double theta = deg * Math.PI / 180;
                table.Add(Enumerable.Range(1, harmonics).Sum(h => (comp[h] * Complex.Exp(new Complex(0, h * theta))).Real));
            }
            return EngineErrors.Ok;
        }
    }
}
