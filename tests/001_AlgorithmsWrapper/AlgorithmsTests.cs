/*
 * Checks the Algorithms singleton against closed-form results. The filter responses are checked at
 * their pole or corner. The loop responses use a rigid plant under a position/velocity loop whose
 * gains are set for a 100 Hz crossover. There is also a model fit on synthetic plant data and a
 * set of input checks. Each test builds one input object, calls one Algorithms method and asserts
 * its boolean result, its error code and the lists or values it fills in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using AlgorithmsWrapper;
using Xunit;

namespace Tests.AlgorithmsWrapperTests
{
    public class FilterResponseTests
    {
        [Fact]
        public void Lpf2AtItsPoleGivesOneOverTwoZetaAndMinus90()
        {
            // At its pole a second-order low-pass has magnitude 1/(2ζ). With ζ = 0.25 that is 2,
            // about 6.02 dB, and index 1 of FreqIn is the 50 Hz point.
            var p = new LPF2InOutParams { PoleFreqHz = 50, Damping = 0.25, FreqIn = new List<double> { 5, 50, 500 } };

            Assert.True(Algorithms.Instance.LPF2FreqResponse(p));

            Assert.Equal(0, p.ErrorCode);
            Assert.Equal(20 * Math.Log10(1 / (2 * 0.25)), p.GainOut[1], 6);
            Assert.Equal(-90, p.PhaseOut[1], 6);
        }

        [Fact]
        public void FirstOrderLowPassIsMinus3dBAndMinus45AtItsCorner()
        {
            var p = new FFR_InOutParams { FilterId = 1, Param_1 = 100 };

            Assert.True(Algorithms.Instance.FilterFrequencyResponse(p));

            // Finds the index of the frequency nearest 100 Hz on a log scale, since the tuple's
            // Min compares the distance first. The routine makes its own frequency grid, so the
            // nearest point may miss 100 Hz exactly. That is why the window of about ±0.1 dB
            // around -3.01 dB is used.
            int i = p.FreqList.Select((f, k) => (d: Math.Abs(Math.Log(f / 100)), k)).Min().k;
            Assert.InRange(p.GainList[i], -3.11, -2.91);
            Assert.InRange(p.PhaseList[i], -45.5, -44.5);
            // The first grid frequency lies far below the corner, so its gain must be almost 0 dB
            // and never positive.
            Assert.InRange(p.GainList[0], -0.01, 0);
        }

        [Fact]
        public void FilterWithoutFrequencyIsRejected()
        {
            // Param_1 is the filter frequency here. A zero frequency must fail with
            // ERR_SmallFilter instead of giving a response.
            var p = new FFR_InOutParams { FilterId = 2, Param_1 = 0, Param_2 = 0.7 };

            Assert.False(Algorithms.Instance.FilterFrequencyResponse(p));
            Assert.Equal(CAFR.ERR_SmallFilter, p.ErrorCode);
        }
    }

    public class AnyFrequencyResponseTests
    {
        private const double PlantGain = 1000;

        /// <summary>
        /// A rigid plant PlantGain / s^2 and a PIV controller designed for a 100 Hz crossover.
        /// </summary>
        private static CAFR_InParams RigidPlant(int functionType, out double expectedPm)
        {
            var p = new CAFR_InParams(functionType);
            for (int i = 0; i < 300; i++)
            {
                // Makes 300 points log-spaced from 1 Hz to 10^3.5 ≈ 3162 Hz. A pure double
                // integrator has gain 20·log10(PlantGain/ω²) and a flat -180° phase.
                double f = Math.Pow(10, 0 + 3.5 * i / 299), w = 2 * Math.PI * f;
                p.FreqList.Add(f);
                p.GainList.Add(20 * Math.Log10(PlantGain / (w * w)));
                p.PhaseList.Add(-180);
            }
            // wc = 2π·100 ≈ 628.3 rad/s, so PosGain = round(157.1) = 157 and VelKi = round(62.8) =
            // 63.
            double wc = 2 * Math.PI * 100;
            p.Params.PosGain = (int)Math.Round(wc / 4);
            p.Params.VelKi = (int)Math.Round(wc / 10);
            double kp = p.Params.PosGain, ki = p.Params.VelKi;
            // Solves |open loop| = 1 at wc for a magnitude of
            // (VelGain/65536)·PlantGain/ω²·√(1+VelKi²/ω²)·√(PosGain²+ω²). This puts the crossover
            // at the 100 Hz that the test checks.
            p.Params.VelGain = (int)Math.Round(65536 * wc * wc / (PlantGain * Math.Sqrt(1 + ki * ki / (wc * wc)) * Math.Sqrt(kp * kp + wc * wc)));
            p.Params.SamplingTime = 1e-4;
            // The phase at wc is -180 + atan(wc/PosGain) - atan(VelKi/wc). The margin is therefore
            // atan(4.00) - atan(0.100) ≈ 75.97 - 5.73 ≈ 70.2°.
            expectedPm = (Math.Atan(wc / kp) - Math.Atan(ki / wc)) * 180 / Math.PI;
            return p;
        }

        [Fact]
        public void ClosedLoopOfRigidPlantAndItsPhaseMargin()
        {
            CAFR_InParams inParams = RigidPlant(CAFR.ClosedLoopNoPosFilt1, out double expectedPm);
            var ret = new CAFR_ReturnParams();

            Assert.True(Algorithms.Instance.CalculateAnyFrequencyResponse(inParams, ret));

            Assert.Equal(0, ret.ErrorCode);
            Assert.Equal(100, ret.CrossOver, 0);
            Assert.Equal(expectedPm, ret.PM, 1);
            // The closed loop must follow its input at low frequency (0 dB) and fall off well
            // above the crossover.
            Assert.InRange(ret.GainList[0], -0.05, 0.05);
            Assert.True(ret.GainList.Last() < -30);
            // The position loop closes near PosGain [rad/s], below the 100 Hz crossover.
            Assert.InRange(ret.dB3Freq, 25, 100);
            // Above the crossover the phase never reaches -180, so the positive gain margin is
            // infinite; below it the phase crosses -180 where atan(w/PosGain) = atan(VelKi/w).
            Assert.Equal(1.23454321e+08, ret.GM_pos);
            Assert.True(ret.GM_neg < 0);
            // With the gains above, w180 = √(157·63) ≈ 99.5 rad/s, about 15.8 Hz, and the check
            // allows 1% either way.
            double w180 = Math.Sqrt(inParams.Params.PosGain * inParams.Params.VelKi);
            Assert.InRange(ret.Freq_at_GMN, 0.99 * w180 / (2 * Math.PI), 1.01 * w180 / (2 * Math.PI));
        }

        [Fact]
        public void ZeroFrequencyAndZeroFilterFrequencyGiveTheirCodes()
        {
            CAFR_InParams inParams = RigidPlant(CAFR.OpenLoop, out _);
            // Setting a single entry to zero is enough for the whole call to fail with
            // ERR_ZeroFreq.
            inParams.FreqList[0] = 0;
            var ret = new CAFR_ReturnParams();
            Assert.False(Algorithms.Instance.CalculateAnyFrequencyResponse(inParams, ret));
            Assert.Equal(CAFR.ERR_ZeroFreq, ret.ErrorCode);

            // A fresh input is built so that only the filter is wrong. ret is reused, and its two
            // codes differ, so the second assert proves the second call wrote its own code.
            inParams = RigidPlant(CAFR.OpenLoop, out _);
            // All but the first entry of VelFilt2 are zero. The call reports this with the same
            // ERR_SmallFilter code that FilterFrequencyResponse gives for a zero frequency.
            inParams.Filters.VelFilt2 = new List<double> { 1, 0, 0, 0, 0 };
            Assert.False(Algorithms.Instance.CalculateAnyFrequencyResponse(inParams, ret));
            Assert.Equal(CAFR.ERR_SmallFilter, ret.ErrorCode);
        }
    }

    public class ModelFitTests
    {
        [Fact]
        public void Step01RecoversGainAndLowPoleOfAKnownModel()
        {
            const double gain = 5e6, poleHz = 20, delay = 1e-4;
            var plants = new MultiPlant_InParams_Base { NumberOfPlants = 1 };
            var f = new List<double>();
            var g = new List<double>();
            var ph = new List<double>();
            double prev = 0;
            for (int i = 0; i < 200; i++)
            {
                // Makes 200 points log-spaced from 5 Hz to 5·10^2.6 ≈ 1990 Hz.
                double hz = Math.Pow(10, Math.Log10(5) + 2.6 * i / 199);
                var s = new Complex(0, 2 * Math.PI * hz);
                var x = s / (2 * Math.PI * 1500);
                // The model is an integrator, the 20 Hz pole, a 1500 Hz second-order term with
                // damping 0.6 (1.2 = 2·0.6) and a 100 µs delay. The input below passes the same
                // pole, damping and delay, so the fit only has to find the gain and the low pole.
                Complex h = gain / (s * (s + 2 * Math.PI * poleHz) * (x * x + 1.2 * x + 1)) * Complex.Exp(-s * delay);
                double deg = h.Phase * 180 / Math.PI;
                // Unwraps the phase. Complex.Phase stays within ±180°, so the multiple of 360
                // nearest the previous point is added. For example, prev -175 and a new +178 give
                // round(-0.98) = -1, which yields -182.
                deg += 360 * Math.Round((prev - deg) / 360);
                prev = deg;
                f.Add(hz);
                g.Add(20 * Math.Log10(h.Magnitude));
                ph.Add(deg);
            }
            plants.Freqs.Add(f);
            plants.Gains.Add(g);
            plants.Phases.Add(ph);
            var inParams = new AutoMdl_Step01InParams
            {
                PlantParams = plants, SecondOrderPole = 1500, SecondOrderDamping = 0.6, DelaySec = delay, OptimizationArg_tolerance = 0.01
            };
            var outParams = new AutoMdl_Step01OutParams();

            Assert.True(Algorithms.Instance.AutoMdl_Step01(inParams, outParams));

            Assert.Equal(0, outParams.ErrCode);
            Assert.InRange(outParams.PlantGain, gain * 0.99, gain * 1.01);
            Assert.InRange(outParams.PlantLowPoleHz, poleHz * 0.98, poleHz * 1.02);
        }

        [Fact]
        public void ParameterValidityChecks()
        {
            var outParams = new AutoModel_V2OutParams();
            // Only MinFreq and MaxFreq are set. IsValid reports the failure through ErrCode as
            // well as through its result.
            Assert.False(new AutoModel_V2InParams { MinFreq = 1, MaxFreq = 100 }.IsValid(outParams));
            Assert.Equal(-667, outParams.ErrCode);
            // A default input must also fail when passed straight to AutoModelV2, not only through
            // IsValid.
            Assert.False(Algorithms.Instance.AutoModelV2(new AutoModel_V2InParams(), new AutoModel_V2OutParams()));

            var plant = new CLI_Plant();
            plant.Freq_Hz.AddRange(new double[] { 1, 2, 3 });
            plant.Gain_dB.AddRange(new double[] { 0, 0, 0 });
            // The three lists must have the same length. Three frequencies and three gains with
            // only two phases is invalid until the third phase is added.
            plant.Phase_deg.AddRange(new double[] { 0, 0 });
            Assert.False(plant.IsValid());
            plant.Phase_deg.Add(0);
            Assert.True(plant.IsValid());
        }
    }
}
