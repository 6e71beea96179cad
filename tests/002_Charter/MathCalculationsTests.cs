/*
 * Exercises the static chart math in MathCalculations on sampled series. This covers windowed
 * statistics chosen by a measure code, the numeric derivative and cumulative integral, and a
 * spectrum chain from ForwardFFT through power spectrum, running integral and square root. A
 * second class checks TooltipHistoryData, which keeps a bounded history alongside a reading count,
 * minimum and maximum. It also checks StatsTooltip, which formats that data as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Charter;
using Charter.LiveChart;
using PCSuiteCommons;
using Xunit;

namespace Tests.Charter
{
    public class MathCalculationsTests
    {
        private static List<double> Range(int n, Func<int, double> f) => Enumerable.Range(0, n).Select(f).ToList();

        [Fact]
        public void Statistics_CoverOnlyTheXWindow_AndReportBadInput()
        {
            // x runs 0..9 and y = 2x, so the x window 2..5 holds y = 4, 6, 8, 10. That gives max
            // 10, min 4, mean 7 and peak to peak 6, and the first argument picks which measure is
            // returned.
            var x = Range(10, i => i);
            var y = Range(10, i => i * 2.0);

            Assert.Equal("Max: " + NumbersHelper.ToHumanDisplay(10.0), MathCalculations.GetCalculationString(5, x, y, 2, 5, 0, 0));
            Assert.Equal("Min: " + NumbersHelper.ToHumanDisplay(4.0), MathCalculations.GetCalculationString(4, x, y, 2, 5, 0, 0));
            Assert.Equal("Mean: " + NumbersHelper.ToHumanDisplay(7.0), MathCalculations.GetCalculationString(1, x, y, 2, 5, 0, 0));
            Assert.Equal("Peak To Peak: " + NumbersHelper.ToHumanDisplay(6.0), MathCalculations.GetCalculationString(6, x, y, 2, 5, 0, 0));
            // No x lies inside 20..30, so there is nothing to measure.
            Assert.Equal("No data", MathCalculations.GetCalculationString(5, x, y, 20, 30, 0, 0));
            // A y list shorter than x gives an empty string instead of a measure.
            Assert.Equal("", MathCalculations.GetCalculationString(5, x, y.Take(9).ToList(), 2, 5, 0, 0));
            Assert.Equal("Undefined Measure (99)", MathCalculations.GetCalculationString(99, x, y, 2, 5, 0, 0));
        }

        [Fact]
        public void DerivativeAndIntegral_KeepTheLength_AndInvertEachOther()
        {
            // The step is 0.5 over 20 points. Both derivative orders return one value per sample,
            // ends included.
            var x = Range(20, i => i * 0.5);
            var square = x.Select(v => v * v).ToList();

            var first = MathCalculations.Derivate(x, x.Select(v => 3 * v).ToList(), 1, double.NaN, double.NaN);
            Assert.Equal(x.Count, first.Count);
            Assert.All(first, d => Assert.Equal(3, d, 9));

            var second = MathCalculations.Derivate(x, square, 2, double.NaN, double.NaN);
            Assert.Equal(x.Count, second.Count);
            Assert.All(second, d => Assert.Equal(2, d, 9));

            // The integral is cumulative with the x step 0.5, so each sample adds 1·0.5, giving
            // 0.5, 1.0, 1.5. Order 2 integrates that again: 0.5·0.5 = 0.25, then +0.5 = 0.75, then
            // +0.75 = 1.5.
            Assert.Equal(new[] { 0.5, 1.0, 1.5 }, MathCalculations.Integral(x, new List<double> { 1, 1, 1 }, 1));
            Assert.Equal(new[] { 0.25, 0.75, 1.5 }, MathCalculations.Integral(x, new List<double> { 1, 1, 1 }, 2));
            // Only orders 1 and 2 are accepted. Assert.Throws matches the exact type, so a plain
            // Exception is expected.
            Assert.Throws<Exception>(() => MathCalculations.Derivate(x, square, 3, double.NaN, double.NaN));
        }

        [Fact]
        public void Spectrum_OfA50HzSine_PeaksAt50Hz_WithItsAmplitude()
        {
            const double fs = 1000;
            // 1000 samples at 1 kHz span one second, so bins are 1 Hz apart and 50 Hz falls
            // exactly on a bin. The 500 bins reach up to half the rate.
            var t = Range(1000, i => i / fs);
            var y = t.Select(v => 5 + 2 * Math.Sin(2 * Math.PI * 50 * v)).ToList();

            Assert.Equal("", MathCalculations.ForwardFFT(t, y, t.First(), t.Last(), double.NaN, double.NaN, out var amp, out var freq));
            Assert.Equal(500, amp.Count);
            Assert.Equal(amp.Count, freq.Count);
            var peak = amp.IndexOf(amp.Max());
            Assert.Equal(50, freq[peak], 6);
            Assert.Equal(2, amp[peak], 6);
            // The offset of 5 leaves bin 0 empty, so the mean is removed before the transform.
            // Amplitudes are scaled so the sine shows its peak value of 2.
            Assert.True(amp[0] < 1e-9);
            // Measure 11 reports the strongest frequency over the window 0..1.
            Assert.Equal("Frequency: " + NumbersHelper.ToHumanDisplay(50.0) + " Hz", MathCalculations.GetCalculationString(11, t, y, 0, 1, 0, 0));

            var psd = MathCalculations.GetPowerSpectrum(amp, fs);
            Assert.Equal(amp.Count, psd.Count);
            Assert.Equal(peak, psd.IndexOf(psd.Max()));

            // fs / t.Count is the 1 Hz bin width, and the check requires the running integral
            // never to decrease.
            var cps = MathCalculations.GetPowerSpectrumIntegral(psd, fs / t.Count);
            Assert.True(cps.Zip(cps.Skip(1), (a, b) => b >= a).All(up => up));
            var sqrt = MathCalculations.GetPowerSpectrumIntegralSqrt(cps);
            Assert.Equal(Math.Sqrt(cps.Last()), sqrt.Last(), 12);

            // The window 0..0.0015 holds only the samples at 0 and 0.001, too few for a transform.
            // The error text is returned and the outputs are null.
            Assert.Equal("Not enough data points for FFT", MathCalculations.ForwardFFT(t, y, 0, 0.0015, double.NaN, double.NaN, out amp, out freq));
            Assert.Null(amp);
        }
    }

    public class TooltipHistoryTests
    {
        [Fact]
        public void History_KeepsTheLast100_WhileMinMaxAndCountCoverAll()
        {
            var data = new TooltipHistoryData();
            Assert.True(data.IsEmpty());
            // The 101st value pushes the first value, 1, out of History. History therefore starts
            // at 2 while TotalReadings counts all 101.
            for (var i = 1; i <= 101; i++)
                data.AddValue(i == 50 ? -7 : i);

            Assert.Equal(100, data.History.Count);
            Assert.Equal(2, data.History.First());
            Assert.Equal(101, data.TotalReadings);
            Assert.Equal(-7, data.MinValue);
            Assert.Equal(101, data.MaxValue);

            var tip = StatsTooltip.GetTooltip("CPU load", data, true);
            // The tooltip puts the name first, then readings, min and max on their own lines. The
            // Last line appears only when the flag is true.
            Assert.StartsWith("CPU load\nReadings: 101\nMin: -7\nMax: 101\n", tip);
            Assert.EndsWith("\nLast: 101", tip);
            Assert.DoesNotContain("Last", StatsTooltip.GetTooltip("CPU load", data, false));

            // After Clear, MinValue goes back to NaN and the tooltip shrinks to the name alone.
            data.Clear();
            Assert.True(data.IsEmpty());
            Assert.True(double.IsNaN(data.MinValue));
            Assert.Equal("CPU load", StatsTooltip.GetTooltip("CPU load", data, true));
        }
    }
}
