// Stand-in for the native analysis engine library: shared error codes and Bode helpers.
// A stand-in written for this project; it computes from its inputs.
using System;
using System.Collections.Generic;
using System.Numerics;

namespace AlgorithmsEngines
{
    public static class EngineErrors
    {
        public const int Ok = 0;
        public const int SmallFilter = -110;
        public const int ZeroFreq = -111;
        public const int BadInput = -666;
        public const int TooLong = -667;
        public const int NotIdentified = -668;
        /// <summary>
        /// The engine is not part of the stand-in.
        /// </summary>
        public const int NotAvailable = -999;
    }

    public static class Bode
    {
        /// <summary>
        /// n points spaced evenly on a log scale from fMin to fMax.
        /// </summary>
        public static List<double> LogGrid(double fMin, double fMax, int n)
        {
            var f = new List<double>(n);
            double a = Math.Log10(fMin), b = Math.Log10(fMax);
            for (int i = 0; i < n; i++)
                f.Add(Math.Pow(10, a + (b - a) * i / (n - 1)));
            return f;
        }

        public static double Db(Complex h) => 20 * Math.Log10(h.Magnitude);

        public static Complex FromDbDeg(double gainDb, double phaseDeg)
        {
            return Complex.FromPolarCoordinates(Math.Pow(10, gainDb / 20), phaseDeg * Math.PI / 180);
        }

        /// <summary>
        /// Gain [dB] and phase [deg] of a response; the phase is kept continuous from point to
        /// point, starting in (-180, 180].
        /// </summary>
        public static void ToDbDeg(IList<Complex> h, List<double> gainDb, List<double> phaseDeg)
        {
            gainDb.Clear();
            phaseDeg.Clear();
            double prev = 0;
            for (int i = 0; i < h.Count; i++)
            {
                double ph = h[i].Phase * 180 / Math.PI;
                if (i > 0)
                    ph += 360 * Math.Round((prev - ph) / 360);
                gainDb.Add(Db(h[i]));
                phaseDeg.Add(ph);
                prev = ph;
            }
        }

        /// <summary>
        /// Linear interpolation of a complex response on a log-frequency axis; outside the data
        /// the end values hold.
        /// </summary>
        public static Complex Interpolate(IList<double> freq, IList<Complex> h, double f)
        {
            if (f <= freq[0]) return h[0];
            int n = freq.Count;
            if (f >= freq[n - 1]) return h[n - 1];
            int i = 1;
            while (freq[i] < f) i++;
            double t = (Math.Log(f) - Math.Log(freq[i - 1])) / (Math.Log(freq[i]) - Math.Log(freq[i - 1]));
            return h[i - 1] + (h[i] - h[i - 1]) * t;
        }

        public static Complex S(double freqHz) => new Complex(0, 2 * Math.PI * freqHz);

        /// <summary>
        /// (s/w)^2 + 2 zeta s/w + 1 at frequency f.
        /// </summary>
        public static Complex SecondOrder(double f, double fn, double zeta)
        {
            Complex x = S(f) / (2 * Math.PI * fn);
            return x * x + 2 * zeta * x + 1;
        }

        /// <summary>
        /// 1 + s/w at frequency f.
        /// </summary>
        public static Complex FirstOrder(double f, double fc) => 1 + S(f) / (2 * Math.PI * fc);
    }
}
