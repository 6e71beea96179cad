/*
 * Computes summary measures, derivatives, integrals and spectra for sampled chart lines stored as
 * parallel X and Y lists. GetCalculationString chooses a measure by number and calls the matching
 * private helper. It formats the helper's result through the F extension and turns a NaN result
 * into "No data". Each windowed helper uses only the samples whose X lies in the inclusive range
 * [xMin, xMax]. The frequency measure reuses ForwardFFT and takes the bin with the largest
 * magnitude. Derivate and ForwardFFT can first smooth Y with RCLowPass, and each of the three
 * spectrum methods works on a list of the kind the one before it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using MathNet.Numerics.IntegralTransforms;
using PCSuiteCommons;

namespace Charter
{
    internal static class MathCalculations
    {
        /// <summary>
        /// Returns a labelled, formatted measure for calcType 1 to 12. It returns "" for 0 or when
        /// the X and Y lists differ in length, and a fixed error text if any helper throws.
        /// Example: calcType 6 with windowed Y values 2, 5 and 3 gives Min 2 and Max 5, so the
        /// result is "Peak To Peak: " followed by 3 formatted.
        /// </summary>
        public static string GetCalculationString(int calcType, List<double> xData, List<double> yData, double xMin, double xMax, double yMin, double yMax)
        {
            if (xData.Count != yData.Count)
                return "";
            try
            {
                double mean;
                double sum;
                double rms;
                switch (calcType)
                {
                    case 1: 
                        mean = CalculateMean(xData, yData, xMin, xMax, yMin, yMax, out sum);
                        return double.IsNaN(mean) ? "No data" : "Mean: " + mean.F();
                    case 2:
                        mean = CalculateMean(xData, yData, xMin, xMax, yMin, yMax, out sum);
                        return double.IsNaN(mean) ? "No data" : "Sum: " + sum.F();
                    case 3:
                        double sumAC = CalculateSumAC(xData, yData, xMin, xMax, yMin, yMax);
                        return double.IsNaN(sumAC) ? "No data" : "AC Sum: " + sumAC.F();
                    case 4:
                        double min = CalculateMin(xData, yData, xMin, xMax, yMin, yMax);
                        return double.IsNaN(min) ? "No data" : "Min: " + min.F();
                    case 5:
                        double max = CalculateMax(xData, yData, xMin, xMax, yMin, yMax);
                        return double.IsNaN(max) ? "No data" : "Max: " + max.F();
                    case 6:
                        double min1 = CalculateMin(xData, yData, xMin, xMax, yMin, yMax);
                        double max1 = CalculateMax(xData, yData, xMin, xMax, yMin, yMax);
                        return double.IsNaN(min1) || double.IsNaN(max1) ? "No data" : "Peak To Peak: " + (max1 - min1).F();
                    case 7:
                        mean = CalculateMean(xData, yData, xMin, xMax, yMin, yMax, out sum);
                        // A zero mean would divide by zero in the percentage, so it returns "NA"
                        // here. A NaN mean fails this test and reaches "No data" below.
                        if (mean == 0)
                            return "NA";
                        min = CalculateMin(xData, yData, xMin, xMax, yMin, yMax);
                        max = CalculateMax(xData, yData, xMin, xMax, yMin, yMax);
                        // Example: min 9, max 11 and mean 10 give (11 − 9) / 10 × 100 = 20 %.
                        return double.IsNaN(mean) || double.IsNaN(min) || double.IsNaN(max) ? "No data" : "Tolerance: " + ((max - min) / mean * 100).F() + " %";
                    case 8:
                        rms = CalculateRMS(xData, yData, xMin, xMax, yMin, yMax, false, false);
                        return double.IsNaN(rms) ? "No data" : "RMS: " + rms.F();
                    case 9:
                        double rmsAC = CalculateRMS(xData, yData, xMin, xMax, yMin, yMax, true, false);
                        return double.IsNaN(rmsAC) ? "No data" : "AC RMS: " + rmsAC.F();
                    case 10:
                        double rmsACPercent = CalculateRMS(xData, yData, xMin, xMax, yMin, yMax, true, true);
                        return double.IsNaN(rmsACPercent) ? "No data" : "AC RMS (%): " + rmsACPercent.F() + " %";
                    case 11:
                        double freq = CalculateFrequency(xData, yData, xMin, xMax, yMin, yMax);
                        return double.IsNaN(freq) ? "No data" : "Frequency: " + freq.F() + " Hz";
                    case 12:
                        double freq1 = CalculateFrequency(xData, yData, xMin, xMax, yMin, yMax);
                        // The period is shown in milliseconds: a 50 Hz peak gives 1 / 50 × 1000 =
                        // 20 msec.
                        return double.IsNaN(freq1) ? "No data" : "Cycle Time: " + (1.0 / freq1 * 1000).F() + " msec";
                    case 0:
                        break;
                    default:
                        return $"Undefined Measure ({calcType})";
                }
            }
            catch (Exception)
            {
                // Any exception from a helper, such as an index past the end of a list, becomes
                // this message instead of reaching the caller.
                return "Internal err. Reset chart";
            }
            return "";
        }

        /// <summary>
        /// Differentiates the whole Y series with backward differences, taking the step from the
        /// first two X values. A non-NaN fc first smooths Y with RCLowPass at sample rate fs. The
        /// result is padded at the front with its first value so its length matches Y. Order 1
        /// needs at least two points and order 2 at least three; with fewer, dY[0] throws.
        /// </summary>
        public static List<double> Derivate(List<double> x, List<double> y, int order, double fc, double fs)
        {
            if (!double.IsNaN(fc))
            {
                y = RCLowPass(y, fc, fs);
            }

            double dX = x[1] - x[0];
            if (dX == 0)
                throw new Exception($"Invalid dX for the vector X data");
            List<double> dY = new List<double>();
            switch (order)
            {
                case 1:
                    for (int i = 1; i < y.Count; i++)
                    {
                        // Example: Y values 0, 2, 6 with dX 0.5 give 4 and 8, and the padding
                        // makes 4, 4, 8.
                        dY.Add((y[i] - y[i - 1]) / dX);
                    }
                    dY.Insert(0, dY[0]);
                    break;
                case 2:
                    for (int i = 2; i < y.Count; i++)
                    {
                        // Example: Y values 0, 1, 4, 9 with dX 1 give 2 and 2, and the two front
                        // copies make 2, 2, 2, 2.
                        dY.Add((y[i] - 2 * y[i - 1] + y[i - 2]) / (dX * dX));
                    }
                    double padding = dY[0];
                    dY.Insert(0, padding);
                    dY.Insert(0, padding);
                    break;
                default:
                    throw new Exception($"Unsupported Derivative order: '{order}'");
            }
            return dY;
        }

        /// <summary>
        /// Integrates with a running rectangle sum, taking the step from the first two X values.
        /// Order 2 sums the first result a second time; any other order integrates once.
        /// </summary>
        public static List<double> Integral(List<double> x, List<double> y, int order)
        {
            double dX = x[1] - x[0];
            var res = PerformIntegral(y, dX);
            if (order == 2)
                res = PerformIntegral(res, dX);
            return res;
        }
        private static List<double> PerformIntegral(List<double> y, double dX)
        {
            var res = new List<double>();
            double sum = 0;
            for (int i = 0; i < y.Count; i++)
            {
                // The first output is already y[0]·dX, not zero. Example: Y values 1, 1, 1 with dX
                // 0.1 give 0.1, 0.2, 0.3.
                sum += (y[i]) * dX;
                res.Add(sum);
            }
            return res;
        }

        /// <summary>
        /// Runs an FFT on the Y samples whose X lies in [xMin, xMax]. It returns "" on success, or
        /// a message with both outputs null when fewer than three samples fall in the window. fftY
        /// holds the first n/2 bin magnitudes, each divided by n/2 using integer division. fftX
        /// holds the matching frequencies, with the spacing of the first two X values taken as the
        /// sample period.
        /// </summary>
        public static string ForwardFFT(List<double> xData, List<double> yData, double xMin, double xMax, double fc, double fs, out List<double> fftY, out List<double> fftX)
        {
            double sum = 0;
            List<double> indx = new List<double>();
            for (var i = 0; i < xData.Count; i++)
            {
                if (xData[i] >= xMin && xData[i] <= xMax)
                {
                    sum += yData[i];
                    indx.Add(yData[i]);
                }
            }
            fftX = null;
            fftY = null;
            if (indx.Count < 3)
                return "Not enough data points for FFT";

            // Removing the mean zeroes bin 0. Without this, the DC bin could hold the largest
            // magnitude and CalculateFrequency would pick it.
            double mean = sum / indx.Count;
            for (var i = 0; i < indx.Count; i++)
            {
                indx[i] = indx[i] - mean;
            }

            if (!double.IsNaN(fc))
            {
                indx = RCLowPass(indx, fc, fs);
            }

            Complex[] comp = new Complex[indx.Count];
            for (int i = 0; i < indx.Count; i++)
            {
                comp[i] = new Complex(indx[i], 0);
            }
            Fourier.Forward(comp, FourierOptions.NoScaling);
            int n = comp.Length;
            fftY = new List<double>(n / 2);
            for (int i = 0; i < n / 2; i++)
            {
                fftY.Add(Complex.Abs(comp[i] / (n / 2)));
            }

            // Example: an X spacing of 0.001 s and n = 1000 windowed samples put bin i at 1000 × i
            // / 1000 = i Hz.
            double dT = Math.Abs(xData[1] - xData[0]);
            double wT = (1.0 / dT);
            fftX = new List<double>(fftY.Count);
            for (var i = 0; i < fftY.Count; i++)
            {
                fftX.Add((wT * i) / n);
            }

            return "";
        }

        /// <summary>
        /// Converts FFT magnitudes to a list of the same length using df = n / (2·fs); for example,
        /// n 100 and fs 1000 give df 0.05. The first and last bins are squared and scaled by df,
        /// and each inner bin becomes sqrt(2·value²·df). An empty list throws on fft[0], and a
        /// one-entry list yields two entries because both end points are appended.
        /// </summary>
        public static List<double> GetPowerSpectrum(List<double> fft, double fs)
        {
            int n = fft.Count;
            var psd = new List<double>(n);
            double df = 1.0 / (fs * 2 / n);
            psd.Add(fft[0] * fft[0] * df);
            for (int i = 1; i < n - 1; i++)
            {
                psd.Add(Math.Sqrt(2 * fft[i]  * fft[i] * df));
            }
            psd.Add(fft[n-1] * fft[n-1] * df);

            return psd;
        }


        /// <summary>
        /// Builds a running total in which each term is sqrt(psd²·df), that is |psd|·sqrt(df).
        /// Example: psd 2, 2 with df 0.25 gives 1, 2.
        /// </summary>
        public static List<double> GetPowerSpectrumIntegral(List<double> psd, double df)
        {
            var cps = new List<double>(psd.Count);

            double sum = 0;
            for (int i = 0; i < psd.Count; i++)
            {
                cps.Add(sum += Math.Sqrt(psd[i] * psd[i] * df));
            }

            return cps;
        }

        public static List<double> GetPowerSpectrumIntegralSqrt(List<double> cps)
        {
            return cps.Select(Math.Sqrt).ToList();
        }

        /// <summary>
        /// First-order recursive filter in which each output blends the new sample with the
        /// previous output using alpha = 2π·fc/fs, and the first output copies the first input.
        /// Example: fc 10 and fs 1000 give alpha ≈ 0.063, so a step from 0 to 1 reaches about 0.063
        /// after one sample. An empty list throws on src[0].
        /// </summary>
        private static List<double> RCLowPass(List<double> src, double fc, double fs)
        {
            List<double> filtered = new List<double>() { src[0] };
            var alpha = fc * 2 * Math.PI / fs;
            for (var i = 1; i < src.Count; i++)
            {
                var x = alpha * src[i] + (1 - alpha) * filtered[i - 1];
                filtered.Add(x);
            }

            return filtered;
        }

        /// <summary>
        /// Averages Y over the samples inside the inclusive X window and returns their raw total
        /// through sum. It returns NaN when no sample qualifies, and sum stays 0 in that case.
        /// </summary>
        private static double CalculateMean(List<double> xData, List<double> yData, double xMin, double xMax, double yMin, double yMax, out double sum)
        {
            sum = 0; int num = 0;
            for (int i = 0; i < xData.Count; i++)
            {
                if (xData[i] >= xMin && xData[i] <= xMax)
                {
                    num++;
                    sum += yData[i];
                }
            }

            if (num <= 0)
            {
                return double.NaN;
            }

            return sum / num;
        }

        /// <summary>
        /// Adds up (Y − mean) over the same window as CalculateMean. A NaN mean from an empty
        /// window is passed straight back.
        /// </summary>
        private static double CalculateSumAC(List<double> xData, List<double> yData, double xMin, double xMax, double yMin, double yMax)
        {
            double dummy;
            var mean = CalculateMean(xData, yData, xMin, xMax, yMin, yMax, out dummy);
            if (double.IsNaN(mean)) return mean;

            double sum = 0; int num = 0;
            for (int i = 0; i < xData.Count; i++)
            {
                if (xData[i] >= xMin && xData[i] <= xMax)
                {
                    num++;
                    sum += (yData[i] - mean);
                }
            }

            if (num <= 0)
            {
                return double.NaN;
            }

            return sum;
        }

        private static double CalculateMin(List<double> xData, List<double> yData, double xMin, double xMax, double yMin, double yMax)
        {
            // Starting at +infinity lets any real sample replace it. If it is still +infinity
            // after the loop, no sample was in the window, which is reported as NaN; CalculateMax
            // mirrors this with −infinity.
            double min = double.PositiveInfinity; 
            for (int i = 0; i < xData.Count; i++)
            {
                if (xData[i] >= xMin && xData[i] <= xMax)
                {
                    min = Math.Min(min, yData[i]);
                }
            }

            if (double.IsPositiveInfinity(min))
            {
                return double.NaN;
            }

            return min;
        }

        private static double CalculateMax(List<double> xData, List<double> yData, double xMin, double xMax, double yMin, double yMax)
        {
            double max = double.NegativeInfinity;
            for (int i = 0; i < xData.Count; i++)
            {
                if (xData[i] >= xMin && xData[i] <= xMax)
                {
                    max = Math.Max(max, yData[i]);
                }
            }

            if (double.IsNegativeInfinity(max))
            {
                return double.NaN;
            }

            return max;
        }

        /// <summary>
        /// Root mean square over the window. With isAC the windowed mean is subtracted first, and
        /// with both flags set the AC RMS is given as a percentage of that mean; isPercent alone
        /// changes nothing. Example: Y values 9 and 11 give mean 10, AC RMS 1, and 10 %.
        /// </summary>
        private static double CalculateRMS(List<double> xData, List<double> yData, double xMin, double xMax, double yMin, double yMax, bool isAC, bool isPercent)
        {
            double mean = 0;

            if (isAC)
            {
                double dummy;
                mean = CalculateMean(xData, yData, xMin, xMax, yMin, yMax, out dummy);
                if (double.IsNaN(mean))
                {
                    return double.NaN;
                }
            }

            double sumSquares = 0; int num = 0;
            for (int i = 0; i < xData.Count; i++)
            {
                if (xData[i] >= xMin && xData[i] <= xMax)
                {
                    num++;
                    double value = yData[i] - mean;
                    sumSquares += value * value;
                }
            }

            if (num == 0)
            {
                return double.NaN;
            }

            var rms = Math.Sqrt(sumSquares / num);

            if (!isAC || !isPercent)
            {
                return rms;
            }

            return rms / mean * 100;
        }

        /// <summary>
        /// Returns the frequency of the largest unfiltered FFT magnitude in the window, or NaN when
        /// ForwardFFT reports too few samples. If every magnitude is 0, index 0 is kept and the
        /// result is 0 Hz.
        /// </summary>
        private static double CalculateFrequency(List<double> xData, List<double> yData, double xMin, double xMax, double yMin, double yMax)
        {
            string err = ForwardFFT(xData, yData, xMin, xMax, double.NaN, double.NaN, out List<double> fftY, out List<double> fftX);
            if (!string.IsNullOrEmpty(err))
                return double.NaN;

            double max = 0; int maxIdx = 0;
            for (var i = 0; i < fftY.Count; i++)
            {
                if (fftY[i] > max)
                {
                    max = fftY[i]; maxIdx = i;
                }
            }

            return fftX[maxIdx];
        }

        /// <summary>
        /// Every text branch of GetCalculationString formats its number through this.
        /// </summary>
        private static string F(this double val)
        {
            return NumbersHelper.ToHumanDisplay(val);
        }
    }
}
