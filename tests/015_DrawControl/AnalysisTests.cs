/*
 * Checks the expression analyzer's numbering rules for _In, _Out and _Param names. It also checks
 * two filter helpers that turn continuous-time block parameters into discrete coefficients, with
 * the sample rate read from the shared DCModeManager.
 */
using System.Collections.Generic;
using DrawControl;
using DrawControl.Modes.General;
using DrawControl.Utilities;
using Xunit;

namespace Tests.DrawControlTests
{
    public class AnalysisTests
    {
        [Fact]
        public void ExpressionNumberingMustRunFromOneWithoutGaps()
        {
            Assert.Equal(string.Empty, ExpressionAnalyzer.ValidateExpression("_Out1 = _In1 * _Param1 + _In2 - _In1"));
            // _In3 without _In2 leaves a gap, so a non-empty error text is expected; the next two
            // lines do the same for outputs and parameters.
            Assert.NotEqual(string.Empty, ExpressionAnalyzer.ValidateExpression("_Out1 = _In1 + _In3"));
            Assert.NotEqual(string.Empty, ExpressionAnalyzer.ValidateExpression("_Out2 = _In1"));
            Assert.NotEqual(string.Empty, ExpressionAnalyzer.ValidateExpression("_Out1 = _Param2"));
            // _In1 appears twice but still counts once, giving two inputs beside one output and
            // one parameter.
            Assert.Equal((2, 1, 1), ExpressionAnalyzer.AnalyzeCode("_Out1 = _In1 + _In1 * _In2 + _Param1"));

            // Past the maximum the sequence check fails even when it has no gap.
            Assert.NotEqual(string.Empty, ExpressionAnalysisHelper.ValidateSequence(new List<int> { 1, 2, 3 }, "Input", 2));
            // The matches come back sorted, with the repeated _In3 given once.
            Assert.Equal(new List<int> { 1, 3 }, ExpressionAnalysisHelper.ExtractAndSortMatches("_In3*_In1+_In3", ExpressionAnalysisHelper.InputPattern));
        }

        [Fact]
        public void FirstOrderLowPassBecomesTustinCoefficients()
        {
            // 1 / (s + 1): numerator and denominator in the last slots of their six.
            var blockParams = new List<double> { 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 1 };
            const int gap = 2;
            // K is the bilinear (Tustin) factor 2/T, where T = gap / SamplesPerSecond is the time
            // between updates.
            double K = 2.0 / (gap / (double)DCModeManager.Instance.SamplesPerSecond);

            var z = SFilterHelper.CalculateZ_Params(blockParams, gap, 0, 1);

            Assert.Equal(11, z.Count);
            Assert.Equal(1 / (K + 1), z[0], 12);
            Assert.Equal(1 / (K + 1), z[1], 12);
            // Substituting s = K(z-1)/(z+1) into 1/(s+1) gives (1 + z^-1) / ((K+1) + (1-K) z^-1).
            // Dividing by K+1 yields the two equal numerator terms and this denominator term.
            Assert.Equal((1 - K) / (K + 1), z[6], 12);
            Assert.All(new[] { z[2], z[3], z[4], z[5], z[7], z[8], z[9], z[10] }, v => Assert.Equal(0, v));
            // A gap of 0 must make the calculation throw.
            Assert.ThrowsAny<System.Exception>(() => SFilterHelper.CalculateZ_Params(blockParams, 0, 0, 1));
        }

        [Fact]
        public void SecondOrderBiQuadLowPassHasUnityDcGain()
        {
            // Type 2, 100 Hz, damping 50 (0.5).
            const int gap = 1;
            var z = BiQuadHelper.CalculateZ_Params(new List<double> { 2, 100, 50, 0, 0 }, gap);
            // This is the same Tustin factor, written as 2·fs/gap instead of 2/T.
            double K = DCModeManager.Instance.SamplesPerSecond * 2.0 / gap;
            double w = 2 * System.Math.PI * 100;

            Assert.Equal(2, z[0]);
            // With damping 0.5 the analog denominator is s² + w·s + w². After substitution its
            // leading term is K² + wK + w², and the numerator w² is divided by it.
            Assert.Equal(w * w / (K * K + w * K + w * w), z[5], 12);
            Assert.Equal(2 * z[5], z[6], 12);
            // At z = 1, the sum of the numerator terms over 1 plus the denominator terms is the DC
            // gain of the low pass, which must be 1.
            Assert.Equal(1.0, (z[5] + z[6] + z[7]) / (1 + z[8] + z[9]), 9);
            // Pass-through type: H(z) = 1.
            Assert.Equal(1, BiQuadHelper.CalculateZ_Params(new List<double> { 0, 0, 0, 0, 0 }, gap)[5]);
        }

        [Fact]
        public void ComparingAnInputIsNoAssignment()
        {
            Assert.Equal(string.Empty, ExpressionAnalysisHelper.ContainsInAssignment("if (_In1 == 0) _Out1 = 1;"));
            Assert.NotEqual(string.Empty, ExpressionAnalysisHelper.ContainsInAssignment("_In1 = 2;"));
        }
    }
}
