/*
 * Accumulates per-design-set statistics of loop performance results: for each of six design sets
 * it keeps a worst-case PerformanceValues and a running-mean PerformanceValues. Callers pass each
 * result to UpdateParams, with doInit true on the first result so that both entries are seeded
 * from it and the counters are reset. Later calls fold each new result in. Worst keeps the minimum
 * of margins and bandwidths and the maximum of peaks, and the margins skip NaN through
 * UpdateWorstNanMagic. Mean is an incremental average whose margin fields count only non-NaN
 * samples. The five counters are single fields, not one set per design set.
 */
using System;
using AlgorithmsWrapper;

namespace DesignLib
{
    public class ControlParamsDisplay
    {
        public ControlParamsDisplay()
        {
            // Six slots, matching the array sizes below; the designSet passed to UpdateParams must
            // be 0 to 5, or the array access throws IndexOutOfRangeException.
            for (int i = 0; i < 6; i++)
            {
                Worst[i] = new PerformanceValues();
                Mean[i] = new PerformanceValues();
            }
        }

        /// <summary>
        /// Update values, the bigger values will update the second parameter.
        /// </summary>
        public void UpdateParams(CAFR_ReturnParams retParams, int designSet, bool doInit)
        {
            // initialize to first value
            if (doInit)
            {
                // Seeding both entries from the same result makes the first call both the worst
                // and the mean; a margin that is NaN here stays NaN until a later valid value
                // replaces it.
                Worst[designSet].FillData(retParams);
                Mean[designSet].FillData(retParams);
                _Counter = 1;
                // Each margin counter starts at 0 when the seed value is NaN, so the next valid
                // value is taken as is instead of being averaged with NaN.
                _PMCounter = double.IsNaN(retParams.PM) ? 0 : 1;
                _GMPCounter = double.IsNaN(retParams.GM_pos) ? 0 : 1;
                _GMNCounter = double.IsNaN(retParams.GM_neg) ? 0 : 1;
                _COCounter = double.IsNaN(retParams.CrossOver) ? 0 : 1;
                return;
            }

            // update worst
            UpdateWorstNanMagic(retParams.GM_pos, ref Worst[designSet].GM_pos);
            // Each frequency is minimized on its own, so Freq_at_GMP need not come from the same
            // result as the chosen GM_pos.
            UpdateWorstNanMagic(retParams.Freq_at_GMP, ref Worst[designSet].Freq_at_GMP);
            UpdateWorstNanMagic(retParams.GM_neg, ref Worst[designSet].GM_neg);
            UpdateWorstNanMagic(retParams.Freq_at_GMN, ref Worst[designSet].Freq_at_GMN);
            UpdateWorstNanMagic(retParams.PM, ref Worst[designSet].PM);
            UpdateWorstNanMagic(retParams.CrossOver, ref Worst[designSet].CrossOver);
            // Math.Min returns NaN if either argument is NaN, so the bandwidths do not get the NaN
            // skipping that the margins get.
            Worst[designSet].dB3Freq = Math.Min(Worst[designSet].dB3Freq, retParams.dB3Freq);
            Worst[designSet].OveralldB3Freq = Math.Min(Worst[designSet].OveralldB3Freq, retParams.OverAlldB3Freq);
            // For peaks the larger value is worse, and the frequency is copied together with its
            // peak so that the pair comes from one result; a NaN new peak fails the comparison and
            // is ignored.
            if (retParams.CLPeakGain > Worst[designSet].CLPeakGain)
            {
                Worst[designSet].CLPeakGain = retParams.CLPeakGain;
                Worst[designSet].CLPeakGainFreq = retParams.CLPeakGainFreq;
            }

            if (retParams.DisturbancePeakValue > Worst[designSet].DisturbancePeakValue)
            {
                Worst[designSet].DisturbancePeakValue = retParams.DisturbancePeakValue;
                Worst[designSet].DisturbancePeakValueFreq = retParams.DisturbancePeakValueFreq;
            }

            if (retParams.NoiseHighestFreqGainValue > Worst[designSet].NoiseHighestFreqGainValue)
            {
                Worst[designSet].NoiseHighestFreqGainValue = retParams.NoiseHighestFreqGainValue;
                Worst[designSet].NoiseHighestFreqValue = retParams.NoiseHighestFreqValue;
            }

            // For the noise 3 dB frequency the higher value is kept as the worst.
            Worst[designSet].Noise3dBFreqValue = Math.Max(Worst[designSet].Noise3dBFreqValue, retParams.Noise3dBFreqValue);

            // mean is calculated always on both, since it's calculation on mean difference between mean of
            // those values and the desired values
            if (!double.IsNaN(retParams.GM_pos))
            {
                // Incremental mean: new = (old * n + x) / (n + 1); with a mean of 40 over 2
                // samples and x = 46, the result is (80 + 46) / 3 = 42. When the counter is 0 the
                // stored mean is NaN from the seed, so x is taken directly.
                int counter = _GMPCounter + 1;
                Mean[designSet].GM_pos = _GMPCounter == 0 ? retParams.GM_pos : (Mean[designSet].GM_pos * _GMPCounter + retParams.GM_pos) / counter;
                Mean[designSet].Freq_at_GMP = _GMPCounter == 0 ? retParams.Freq_at_GMP : (Mean[designSet].Freq_at_GMP * _GMPCounter + retParams.Freq_at_GMP) / counter;
                _GMPCounter = counter;
            }
            if (!double.IsNaN(retParams.GM_neg))
            {
                int counter = _GMNCounter + 1;
                Mean[designSet].GM_neg = _GMNCounter == 0 ? retParams.GM_neg : (Mean[designSet].GM_neg * _GMNCounter + retParams.GM_neg) / counter;
                Mean[designSet].Freq_at_GMN = _GMNCounter == 0 ? retParams.Freq_at_GMN : (Mean[designSet].Freq_at_GMN * _GMNCounter + retParams.Freq_at_GMN) / counter;
                _GMNCounter = counter;
            }
            if (!double.IsNaN(retParams.PM))
            {
                int counter = _PMCounter + 1;
                Mean[designSet].PM = _PMCounter == 0 ? retParams.PM : (Mean[designSet].PM * _PMCounter + retParams.PM) / counter;
                _PMCounter = counter;
            }
            if (!double.IsNaN(retParams.CrossOver))
            {
                int counter = _COCounter + 1;
                Mean[designSet].CrossOver = _COCounter == 0 ? retParams.CrossOver : (Mean[designSet].CrossOver * _COCounter + retParams.CrossOver) / counter;
                _COCounter = counter;
            }

            // The remaining fields have no NaN check and use the shared _Counter, so a single NaN
            // value makes that mean NaN from then on.
            int _counter = _Counter + 1;
            Mean[designSet].dB3Freq = (Mean[designSet].dB3Freq * _Counter + retParams.dB3Freq) / _counter;
            Mean[designSet].OveralldB3Freq = (Mean[designSet].OveralldB3Freq * _Counter + retParams.OverAlldB3Freq) / _counter;
            Mean[designSet].CLPeakGain = (Mean[designSet].CLPeakGain * _Counter + retParams.CLPeakGain) / _counter;
            Mean[designSet].CLPeakGainFreq = (Mean[designSet].CLPeakGainFreq * _Counter + retParams.CLPeakGainFreq) / _counter;
            Mean[designSet].DisturbancePeakValue = (Mean[designSet].DisturbancePeakValue * _Counter + retParams.DisturbancePeakValue) / _counter;
            Mean[designSet].DisturbancePeakValueFreq = (Mean[designSet].DisturbancePeakValueFreq * _Counter + retParams.DisturbancePeakValueFreq) / _counter;
            Mean[designSet].NoiseHighestFreqGainValue = (Mean[designSet].NoiseHighestFreqGainValue * _Counter + retParams.NoiseHighestFreqGainValue) / _counter;
            Mean[designSet].NoiseHighestFreqValue = (Mean[designSet].NoiseHighestFreqValue * _Counter + retParams.NoiseHighestFreqValue) / _counter;
            Mean[designSet].Noise3dBFreqValue = (Mean[designSet].Noise3dBFreqValue * _Counter + retParams.Noise3dBFreqValue) / _counter;
            _Counter = _counter;
        }



        /// <summary>
        /// Keeps currVal as the smaller of the two, treating NaN as missing: a NaN current value is
        /// replaced by the first real value, and a NaN new value leaves currVal unchanged.
        /// </summary>
        private void UpdateWorstNanMagic(double newVal, ref double currVal)
        {
            if (double.IsNaN(currVal) && !double.IsNaN(newVal))
            {
                currVal = newVal;
                return;
            }

            if (!double.IsNaN(currVal) && !double.IsNaN(newVal))
                currVal = Math.Min(currVal, newVal);
        }

        /// <summary>
        /// Sample counts behind each running mean; UpdateParams resets them when doInit is true, so
        /// the initial value of 1 only matters if no init call comes first.
        /// </summary>
        private int _PMCounter = 1;
        private int _GMPCounter = 1;
        private int _GMNCounter = 1;
        private int _COCounter = 1;
        private int _Counter = 1;

        /// <summary>
        /// Design criteria: Worst or Average for each performance parameter
        /// </summary>
        public readonly PerformanceValues[] Worst = new PerformanceValues[6];
        /// <summary>
        /// Running means per design set, filled alongside Worst and indexed the same way.
        /// </summary>
        public readonly PerformanceValues[] Mean = new PerformanceValues[6];
    }
}
