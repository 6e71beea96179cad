/*
 * Estimates a plant gain for each plant line shown on the Gain chart of the Design graph. For each
 * line it finds the matching Frequency, Gain and Phase data, fits the simplest automatic model
 * through Algorithms.AutoMdl_Step01 and keeps the fitted PlantGain. If anything fails, it records
 * the error and falls back to a gain computed from the first point of the magnitude curve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlgorithmsWrapper;
using Charter;

namespace DesignLib
{
    class DesignSlopeCalculator
    {
        internal List<PlantData> CalculateGainForAllEnabledPlants(int samplingRate)
        {
            List<PlantData> res = new List<PlantData>();
            var charts = GraphsHandler.Instance["Design"].Charts;

            // SingleOrDefault throws if more than one chart title contains Gain and returns null
            // if none does.
            ChartData gainChart = charts.SingleOrDefault(d => d.ChartTitle.Contains("Gain"));
            if (gainChart == null)
            {
                // weird. design always shows a Gain chart
                return res;
            }

            for (int i = 0; i < gainChart.ChartLines.Count; i++)
            {
                // Lines whose title yields no index come back null and are left out, so positions
                // in the result need not match chart line positions.
                PlantData d = CalcGainUsingStepOne(i, samplingRate);
                if(d != null)
                    res.Add(d);
            }

            return res;
        }

        private static PlantData CalcGainUsingStepOne(int plantIdx, int samplingRate)
        {
            PlantData res = new PlantData();

            try
            {
                // Thrown inside the try so that a zero rate also takes the fallback path.
                if(samplingRate == 0)
                    throw new Exception("Sampling rate can't be zero");

                var charts = GraphsHandler.Instance["Design"];
                var gainChart = charts.Charts.SingleOrDefault(d => d.ChartTitle.Contains("Gain"));
                var line = gainChart.ChartLines[plantIdx];
                int index = ChartData.GetIndexFromLineTitle(line.Title);
                if (index == 0)
                    return null; // no real index return

                res.PlantTitle = line.Title;
                // The index ties the gain line to its data lines; a missing line gives null, and
                // the later .Data access then throws, sending control to the fallback.
                res.Frequency = charts.Lines.SingleOrDefault(d => d.Title == $"Frequency_{index}");
                res.Gain = charts.Lines.SingleOrDefault(d => d.Title == $"Gain_{index}");
                res.Phase = charts.Lines.SingleOrDefault(d => d.Title == $"Phase_{index}");

                MultiPlant_InParams_Base inPpams = new MultiPlant_InParams_Base()
                {
                    NumberOfPlants = 1,
                };
                inPpams.Freqs.Add(res.Frequency.Data);
                inPpams.Gains.Add(res.Gain.Data);
                inPpams.Phases.Add(res.Phase.Data);

                // The delay is one sample period: a sampling rate of 16000 gives 62.5
                // microseconds.
                AutoMdl_Step01InParams ampMdlParams = new AutoMdl_Step01InParams()
                {
                    PlantParams = inPpams,
                    SecondOrderPole = 1500.0,
                    SecondOrderDamping = 0.6,
                    DelaySec = (1.0 / samplingRate),
                    OptimizationArg_tolerance = 0.01
                };
                AutoMdl_Step01OutParams ampMdlRes = new AutoMdl_Step01OutParams();
                if (!Algorithms.Instance.AutoMdl_Step01(ampMdlParams, ampMdlRes))
                {
                    throw new Exception($"Failed calculating {"Simple basic model (s_1)"}: {ampMdlRes.ErrCode}");
                }

                // A non-positive gain or a low pole above 10 kHz is rejected as no usable fit.
                if (ampMdlRes.PlantGain <= 0 || (ampMdlRes.PlantLowPoleHz > 10000.0))
                {
                    throw new Exception("Auto Model failed to suggest even the simplest model for this plant.\n"
                        + "It can happen if the identification data is not suitable for a motor with reasonable friction."
                        + "\n\nPlease consider manual fitting of a model or repeating the identification process"
                        + " with higher command current and without mechanical disturbances, like hard stops and very high friction.");
                }

                // all is well
                res.PlantGain = ampMdlRes.PlantGain;
            }
            catch (Exception ex)
            {
                res.AutoGainErr = ex.Message + "\nReverting to manual plant Gain calculation";

                // calculate slope in start of the graph
                double start_f = res.Frequency?.Data[0] ?? double.NaN;
                // The magnitude is taken as K / ω² at the first point, so K = 10^(dB/20) × (2πf)²;
                // -20 dB at 10 Hz gives 0.1 × 62.83², about 395. Null-conditional access turns a
                // missing line into NaN, which makes PlantGain NaN.
                double start_gain = res.Gain?.Data[0] ?? double.NaN;

                //calc slope
                res.PlantGain = Math.Pow(10, start_gain / 20) * Math.Pow(2.0 * Math.PI * start_f, 2.0);
                // Slope and frequency range are set to NaN only on this path; the successful path
                // leaves them untouched.
                res.AverageSlope = double.NaN;
                res.FreqStart = double.NaN;
                res.FreqEnd = double.NaN;
            }

            return res;
        }
     }
}
