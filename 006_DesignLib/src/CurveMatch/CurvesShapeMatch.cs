/*
 * Computes closed-loop frequency responses for every plant on the "Design" chart, using the
 * current control parameters and filters, and scores how closely each plant's gain follows a
 * second-order low-pass reference derived from the requested bandwidth.
 * CalculateCloseLoopForActiveDesign drives the work. It builds a logarithmic frequency grid, the
 * band index lists and the reference curve once, then for each plant resamples gain and phase onto
 * that grid and computes four band cost sets. The grid, band indices, reference and current
 * resampled curves live in static fields, so the helpers must run in that order and each call
 * overwrites the previous call's state. Any failure is returned as an error result instead of
 * being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlgorithmsWrapper;
using Charter;
using PCSuiteCommons;

namespace DesignLib.CurveMatch
{
    /// <summary>
    /// Functionality to close loop a list of plants in a split frequency domain.
    /// </summary>
    internal static class CurvesShapeMatch
    {
        /// <summary>
        /// Number of points in the logarithmic grid that the reference and every plant curve are
        /// resampled onto.
        /// </summary>
        private const int NumOfPoints = 500;
        private const double Lpf2Damping = 0.45;

        /// <summary>
        /// Reused across calls: the pole frequency and input grid are set on every call before the
        /// response is evaluated, and GainOut and PhaseOut are read back as the reference gain and
        /// phase through _LpfGain and _LpfPhase.
        /// </summary>
        private static readonly LPF2InOutParams _Lpf2InOutParams = new LPF2InOutParams
        {
            Damping = Lpf2Damping,
            GainOut = new List<double>(),
            PhaseOut = new List<double>()
        };

        /// <summary>
        /// The grid is rebuilt on every call. The gain and phase lists are created fresh for each
        /// plant, so lists already stored in a result are not overwritten by the next plant.
        /// </summary>
        private static List<double> _InterpolatedFreq;
        private static List<double> _InterpolatedGain;
        private static List<double> _InterpolatedPhase;

        /// <summary>
        /// Grid indices of the four bands, refilled on every call; each band after the first begins
        /// with the last index of the band before it.
        /// </summary>
        private static readonly List<int> _LowIdx = new List<int>();
        private static readonly List<int> _BelowBwIdx = new List<int>();
        private static readonly List<int> _AboveBwIdx = new List<int>();
        private static readonly List<int> _HighIdx = new List<int>();

        private static List<double> _LpfGain
        {
            get { return _Lpf2InOutParams.GainOut; }
        }

        private static List<double> _LpfPhase
        {
            get { return _Lpf2InOutParams.PhaseOut; }
        }

        /// <summary>
        /// Returns a result holding the reference curve, each plant's resampled curves and the band
        /// costs, or an error result that carries the exception message.
        /// </summary>
        public static CurveMatchResult CalculateCloseLoopForActiveDesign(double resultBW, Design_ControlParams paramsTab)
        {
            try
            {
                // Rejects a bandwidth of zero, NaN or infinity, since every band limit and the
                // reference pole are multiples of it.
                if ((0.0 == resultBW) || double.IsNaN(resultBW) || double.IsInfinity(resultBW))
                {
                    throw new ArgumentException("Invalid BW (0)");
                }

                var plantFrequencyList = new List<List<double>>();
                var plantGainList = new List<List<double>>();
                var plantPhaseList = new List<List<double>>();

                // prepare and read plants data
                GraphData graphData = GraphsHandler.Instance["Design"];
                if (graphData.Charts.Count < 1)
                {
                    throw new Exception("Bad chart data");
                }

                // Each line in the first chart names a plant by index; that plant's frequency,
                // gain and phase data are looked up among all graph lines by the titles
                // Frequency_n, Gain_n and Phase_n.
                foreach (var chart in graphData.Charts[0].ChartLines)
                {
                    int lineIdx = ChartData.GetIndexFromLineTitle(chart.Title);
                    if (lineIdx == 0) // don't calculate result itself
                    {
                        continue;
                    }

                    ChartLine freqCL = graphData.Lines.FirstOrDefault(d => d.Title ==
                                                                           string.Format("{0}_{1}", "Frequency",
                                                                               lineIdx));
                    ChartLine gainCL =
                        graphData.Lines.FirstOrDefault(
                            d => d.Title == string.Format("{0}_{1}", "Gain", lineIdx));
                    ChartLine phaseCL =
                        graphData.Lines.FirstOrDefault(
                            d => d.Title == string.Format("{0}_{1}", "Phase", lineIdx));
                    if ((null == freqCL) || (null == gainCL) || (null == phaseCL))
                    {
                        throw new Exception("Bad chart data");
                    }

                    var calc = new CAFR_InParams
                    {
                        FunctionType = CAFR_InParams.CalcFunctionType.CalcClosedLoopBinaryPlant,
                        FreqList = freqCL.Data,
                        GainList = gainCL.Data,
                        PhaseList = phaseCL.Data,
                    };

                    // Every plant is closed with the same current parameters and filters, which
                    // are read into the input object once per plant.
                    if (!paramsTab.GetCurrParamsForCalculation(calc.Params) ||
                        !paramsTab.GetCurrFiltersForCalculation(calc.Filters))
                    {
                        throw new Exception("Bad control parameters");
                    }

                    var ret = new CAFR_ReturnParams();
                    if (!Algorithms.Instance.CalculateAnyFrequencyResponse(calc, ret))
                    {
                        throw new Exception(string.Format("Failed CAFR: {0}", ret.ErrorCode));
                    }

                    // Frequencies are the plant's own chart data, while gain and phase are the
                    // computed closed-loop response; the three lists stay aligned by plant
                    // position.
                    plantFrequencyList.Add(freqCL.Data);
                    plantGainList.Add(ret.GainList);
                    plantPhaseList.Add(ret.PhaseList);
                }

                if ((plantFrequencyList.Count == 0) || (plantGainList.Count == 0) || (plantPhaseList.Count == 0) ||
                    (plantFrequencyList.Count != plantGainList.Count) || (plantFrequencyList.Count != plantPhaseList.Count))
                {
                    throw new ArgumentException("Invalid Close Loop data");
                }

                int nPoints = plantFrequencyList[0].Count;
                double minFreq = plantFrequencyList[0].First();
                double maxFreq = plantFrequencyList[0].Last();

                // Only the point count and the end frequencies are compared. The first plant's
                // frequency list then stands in for all plants during resampling.
                for (int i = 1; i < plantFrequencyList.Count; i++)
                {
                    if ((plantFrequencyList[i].Count != nPoints) || plantFrequencyList[i].First() != minFreq || plantFrequencyList[i].Last() != maxFreq)
                    {
                        throw new ArgumentException("All plants must have identical frequency range");
                    }
                }

                // prepare calculated reference curves - based on frequency list
                CreateReferenceFreqAndLPF2(resultBW, plantFrequencyList[0]);
                var result = new CurveMatchResult(resultBW, _InterpolatedFreq, Lpf2Damping, _Lpf2InOutParams.PoleFreqHz, _LpfGain, _LpfPhase);

                for (int i = 0; i < plantFrequencyList.Count; i++)
                {
                    // interpolated curve
                    InterpolateGainAndPhase(plantFrequencyList[0], plantGainList[i], plantPhaseList[i]);

                    // calculate plant cost and update the results
                    List<RangeResult> rangeResult = CalculatePlantQuality();
                    // SetResults receives this plant's four band results; the flag is true only
                    // for the first plant.
                    result.SetResults(rangeResult, 0 == i);

                    result.InterpGains.Add(_InterpolatedGain);
                    result.InterpPhases.Add(_InterpolatedPhase);
                }

                return result;
            }
            catch (Exception exc)
            {
                // Exceptions from any step, including Last() on an empty Low band, end up here and
                // produce an error result for this bandwidth.
                return new CurveMatchResult(resultBW, exc.Message);
            }
        }

        /// <summary>
        /// Hard-code parameters of 2nd order LPF:
        /// f0 = 0.77273 (bw)
        /// damping = 0.45
        /// </summary>
        private static void CreateReferenceFreqAndLPF2(double resultBW, List<double> freqData)
        {
            // Grid points are evenly spaced in ln(f) from the first to the last plant frequency,
            // 500 points in all.
            _InterpolatedFreq = new List<double>();
            double freqStart = Math.Log(freqData.First());
            double freqEnd = Math.Log(freqData.Last());
            double step = (freqEnd - freqStart)/(NumOfPoints - 1);
            // Accumulating the step can leave the final value just above freqEnd and stop at 499
            // points; the append below then adds the exact last frequency.
            for (double f = freqStart; f <= freqEnd; f += step)
            {
                _InterpolatedFreq.Add(Math.Exp(f));
            }

            if (_InterpolatedFreq.Count < NumOfPoints)
            {
                _InterpolatedFreq.Add(freqData.Last());
            }
            
            _LowIdx.Clear();
            _BelowBwIdx.Clear();
            _AboveBwIdx.Clear();
            _HighIdx.Clear();
            // Band limits for BW = 100 Hz: Low is up to 50 Hz, BelowBW is above 50 up to 120 Hz,
            // AboveBW is above 120 up to 300 Hz, and High is above 300 Hz.
            double lowLimit = 0.5*resultBW;
            double lowBelowBwLimit = 1.2*resultBW;
            double lowAboveBwLimit = 3*resultBW;
            for (int i = 0; i < _InterpolatedFreq.Count; i++)
            {
                double freq = _InterpolatedFreq[i];
                if (freq <= lowLimit)
                {
                    _LowIdx.Add(i);
                }
                else if (freq <= lowBelowBwLimit)
                {
                    _BelowBwIdx.Add(i);
                }
                else if (freq <= lowAboveBwLimit)
                {
                    _AboveBwIdx.Add(i);
                }
                else
                {
                    _HighIdx.Add(i);
                }
            }

            // add bw connecting midpoint
            _BelowBwIdx.Insert(0, _LowIdx.Last());
            _AboveBwIdx.Insert(0, _BelowBwIdx.Last());
            _HighIdx.Insert(0, _AboveBwIdx.Last());

            // The reference pole is a fixed fraction of the bandwidth, so BW = 10 Hz gives 7.727
            // Hz. The reference is evaluated on the same grid, so it aligns index by index with
            // the resampled plant curves.
            double lpfPole = resultBW*0.7727272727272727;
            _Lpf2InOutParams.PoleFreqHz = lpfPole;
            _Lpf2InOutParams.FreqIn = _InterpolatedFreq;
            Algorithms.Instance.LPF2FreqResponse(_Lpf2InOutParams);
            // A nonzero error code is thrown here and so becomes the call's error result.
            if (_Lpf2InOutParams.ErrorCode != 0)
            {
                throw new ArgumentException(string.Format("Failed calculating reference LPF2 data. Error: {0}",
                    _Lpf2InOutParams.ErrorCode));
            }
        }

        /// <summary>
        /// Builds the four band results from the current resampled gain and the reference gain. Low
        /// and the two upper bands get R squared, while BelowBW gets the peak-excess cost instead.
        /// The two upper bands count only gain above the reference, with wider tolerances (2/4 dB
        /// above BW, 4/6 dB in High) than the lower bands (0.5/1 dB).
        /// </summary>
        private static List<RangeResult> CalculatePlantQuality()
        {
            var lowResult = new RangeResult(RangeResult.RangeType.Low, _InterpolatedFreq[_LowIdx.First()], _InterpolatedFreq[_LowIdx.Last()]);
            IntegralDiffAndOutOfBandPercent(_LowIdx, 0.5, 1.0, false, out lowResult.IntegralDiffCost, out lowResult.OutOfBandCost);
            LinearRegression(_LowIdx, 0.9, out lowResult.RSquaredCost);

            var belowBwResult = new RangeResult(RangeResult.RangeType.BelowBW, _InterpolatedFreq[_BelowBwIdx.First()], _InterpolatedFreq[_BelowBwIdx.Last()]);
            IntegralDiffAndOutOfBandPercent(_BelowBwIdx, 0.5, 1.0, false, out belowBwResult.IntegralDiffCost, out belowBwResult.OutOfBandCost);
            belowBwResult.MaxDbDiffCost = GetMaxDbDiffCost(_BelowBwIdx);

            var aboveBwResult = new RangeResult(RangeResult.RangeType.AboveBW, _InterpolatedFreq[_AboveBwIdx.First()], _InterpolatedFreq[_AboveBwIdx.Last()]);
            IntegralDiffAndOutOfBandPercent(_AboveBwIdx, 2.0, 4.0, true, out aboveBwResult.IntegralDiffCost, out aboveBwResult.OutOfBandCost);
            LinearRegression(_AboveBwIdx, 0.85, out aboveBwResult.RSquaredCost);

            var highResult = new RangeResult(RangeResult.RangeType.High, _InterpolatedFreq[_HighIdx.First()], _InterpolatedFreq[_HighIdx.Last()]);
            IntegralDiffAndOutOfBandPercent(_HighIdx, 4.0, 6.0, true, out highResult.IntegralDiffCost, out highResult.OutOfBandCost);
            LinearRegression(_HighIdx, 0.85, out highResult.RSquaredCost);

            return new List<RangeResult> {lowResult, belowBwResult, aboveBwResult, highResult};
        }

        /// <summary>
        /// Resamples one plant onto the grid by linear interpolation between the plant samples that
        /// bracket each grid frequency. idx only moves forward, which relies on both frequency
        /// lists ascending.
        /// </summary>
        private static void InterpolateGainAndPhase(List<double> freqData, List<double> gainData, List<double> phaseData)
        {
            _InterpolatedGain = new List<double>();
            _InterpolatedPhase = new List<double>();

            int idx = 0;
            // The first grid point equals the first plant frequency, so the first samples are
            // copied directly.
            _InterpolatedPhase.Add(phaseData[0]);
            _InterpolatedGain.Add(gainData[0]);

            for (int i = 1; i < _InterpolatedFreq.Count; i++)
            {
                double f = _InterpolatedFreq[i];
                // Example: with plant frequencies 1, 2 and 4 and a grid frequency of 3, the loop
                // stops at idx 2, so the value is interpolated between the samples at 2 and 4.
                while ((idx < freqData.Count - 1) && f > freqData[idx])
                {
                    idx++;
                }
                // At idx 0, both ends of the interval are the first sample.
                double x0 = (idx == 0) ? freqData[0] : freqData[idx - 1];
                double x1 = freqData[idx];
                double y0 = (idx == 0) ? gainData[0] : gainData[idx - 1];
                double y1 = gainData[idx];
                double y0p = (idx == 0) ? phaseData[0] : phaseData[idx - 1];
                double y1p = phaseData[idx];

                double i1 = ChartData.LinearInterp(f, x0, x1, y0, y1);
                double i1p = ChartData.LinearInterp(f, x0, x1, y0p, y1p);
                _InterpolatedGain.Add(i1);
                _InterpolatedPhase.Add(i1p);
            }
        }

        /// <summary>
        /// Calculate the average diff between curves and the percent of points
        /// out of the band, both as costs.
        /// </summary>
        private static void IntegralDiffAndOutOfBandPercent(List<int> indexes, double integralDiffThreshold, double bandHeightDb, bool isPosOnly,
            out double integralDiffCost, out double outOfBandCost)
        {
            double integralDiff = 0.0;
            int numOfItemsOutOfBand = 0;

            foreach (int idx in indexes)
            {
                double diffAtPoint = _InterpolatedGain[idx] - _LpfGain[idx];
                if (isPosOnly && diffAtPoint < 0)
                {
                    continue;
                }
                integralDiff += Math.Abs(diffAtPoint);
                if (Math.Abs(diffAtPoint) > bandHeightDb)
                {
                    numOfItemsOutOfBand++;
                }
            }

            // The divisor is the whole band's point count, even when negative differences were
            // skipped. The cost is e^(average − threshold), so it equals 1 at the threshold; a 1.5
            // dB average against 0.5 dB gives e ≈ 2.72.
            double averageDiffPerPoint = integralDiff/indexes.Count;
            integralDiffCost = Math.Exp(averageDiffPerPoint - integralDiffThreshold);

            // The cost is 1 when 5% of points fall outside ±bandHeightDb, about 0.62 at 0% and
            // about 1.62 at 10%.
            double outOfBandPercent = numOfItemsOutOfBand*(100.0/indexes.Count);
            outOfBandCost = Math.Exp(0.097*(outOfBandPercent - 5.0));
        }

        /// <summary>
        /// Compares the plant's peak gain in the band with the reference's peak, not point by
        /// point. A plant peak at or below the reference's gives the floor cost e^-1.5 ≈ 0.22, and
        /// a peak 0.5 dB above gives 1.
        /// </summary>
        private static double GetMaxDbDiffCost(List<int> indexes)
        {
            double iMax = double.MinValue;
            double lMax = double.MinValue;

            foreach (int idx in indexes)
            {
                iMax = Math.Max(iMax, _InterpolatedGain[idx]);
                lMax = Math.Max(lMax, _LpfGain[idx]);
            }
            double diff = Math.Max(iMax - lMax, 0.0);

            return Math.Exp(3.0*(diff - 0.5));            
        }

        /// <summary>
        /// Scores how straight the gain is against ln(frequency) over the band, using the squared
        /// Pearson correlation. The cost is e^(10·(threshold − r²)), so r² at the threshold gives
        /// 1, and r² = 1 with threshold 0.9 gives about 0.37.
        /// </summary>
        private static void LinearRegression(List<int> indexes, double costThreshold, out double rSquaredCost)
        {
            var listX = new List<double>();
            var listY = new List<double>();
            foreach (int idx in indexes)
            {
                listX.Add(Math.Log(_InterpolatedFreq[idx]));
                listY.Add(_InterpolatedGain[idx]);
            }

            double sumX = 0.0;
            double sumY = 0.0;
            double sumX2 = 0.0;
            double sumY2 = 0.0;
            double sumXY = 0.0;
            int numOfPoints = listX.Count;
            for (int i = 0; i < numOfPoints; i++)
            {
                double x = listX[i];
                double y = listY[i];
                sumXY += x*y;
                sumX += x;
                sumY += y;
                sumX2 += x*x;
                sumY2 += y*y;
            }

            double numerator = numOfPoints*sumXY - sumX*sumY;
            double tmpDenominator = ((numOfPoints*sumX2 - sumX*sumX)*(numOfPoints*sumY2 - sumY*sumY));
            double r = numerator/Math.Sqrt(tmpDenominator);
            double rSquared = r*r;

            rSquaredCost = Math.Exp(10.0*(costThreshold - rSquared));
        }
    }
}
