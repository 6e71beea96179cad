using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DesignLib;
using DesignLib.CurveMatch;
using DesignLib.ViewModels;
using Xunit;

namespace Tests.DesignLib
{
    public class CurvesShapeMatchTests
    {
        static readonly Type T = typeof(CurvesShapeMatch);

        static object Call(string name, params object[] args) =>
            T.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);

        static List<double> Field(string name) =>
            (List<double>)T.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        static List<double> Prop(string name) =>
            (List<double>)T.GetProperty(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        const int Low = 0, BelowBW = 1, High = 3;

        /// <summary>
        /// The band results come in the order Low, BelowBW, AboveBW, High.
        /// </summary>
        static List<RangeResult> Quality(List<double> freq, List<double> gain)
        {
            Call("InterpolateGainAndPhase", freq, gain, gain.Select(g => 0.0).ToList());
            return (List<RangeResult>)Call("CalculatePlantQuality");
        }

        [Fact]
        public void ResamplesOntoALogGridAndScoresEachBandAgainstTheReference()
        {
            // BW 100 Hz over 1..1000 Hz: 500 points evenly spaced in ln(f)
            Call("CreateReferenceFreqAndLPF2", 100.0, new List<double> { 1, 10, 100, 1000 });
            List<double> grid = Field("_InterpolatedFreq");
            Assert.Equal(500, grid.Count);
            Assert.Equal(1, grid.First(), 9);
            Assert.Equal(1000, grid.Last(), 6);
            Assert.Equal(Math.Log(grid[1] / grid[0]), Math.Log(grid[300] / grid[299]), 9);

            // resampling is linear between the bracketing samples: 55 Hz lies half way from 10 to 100 Hz
            Call("InterpolateGainAndPhase", new List<double> { 1, 10, 100, 1000 }, new List<double> { 0, -10, -20, -30 }, new List<double> { 0, -90, -180, -270 });
            List<double> gain = Field("_InterpolatedGain");
            int i = grid.FindIndex(f => f > 10 && f < 100);
            Assert.Equal(-10 - (grid[i] - 10) / 90 * 10, gain[i], 9);
            Assert.Equal(-90 - (grid[i] - 10) / 90 * 90, Field("_InterpolatedPhase")[i], 9);

            // the first curve is the reference itself, the second lies 2 dB above it everywhere
            List<double> reference = Prop("_LpfGain").ToList();
            var same = Quality(grid.ToList(), reference);
            var above = Quality(grid.ToList(), reference.Select(g => g + 2).ToList());

            Assert.Equal(Math.Exp(-0.5), same[Low].IntegralDiffCost, 9);
            Assert.Equal(Math.Exp(0.097 * -5), same[Low].OutOfBandCost, 9);
            Assert.Equal(Math.Exp(-1.5), same[BelowBW].MaxDbDiffCost, 9);

            // lower bands: 0.5 dB threshold, every point outside the 1 dB band
            Assert.Equal(Math.Exp(1.5), above[Low].IntegralDiffCost, 9);
            Assert.Equal(Math.Exp(0.097 * 95), above[Low].OutOfBandCost, 9);
            Assert.Equal(Math.Exp(3 * 1.5), above[BelowBW].MaxDbDiffCost, 9);
            // High: 4 dB threshold and a 6 dB band, so 2 dB above is inside it
            Assert.Equal(Math.Exp(-2), above[High].IntegralDiffCost, 9);
            Assert.Equal(Math.Exp(0.097 * -5), above[High].OutOfBandCost, 9);
            // a constant offset leaves the straightness of the gain unchanged
            Assert.Equal(same[High].RSquaredCost, above[High].RSquaredCost, 9);
        }

        [Fact]
        public void ResamplesAPlantWhoseLastGridPointRoundsAboveItsLastFrequency()
        {
            // over 1..1150 Hz the last of the 500 grid points, rebuilt from its logarithm, lies a hair above 1150
            var freq = new List<double> { 1, 10, 100, 1150 };
            Call("CreateReferenceFreqAndLPF2", 100.0, freq);
            Assert.True(Field("_InterpolatedFreq").Last() > 1150);

            Call("InterpolateGainAndPhase", freq, new List<double> { 0, -10, -20, -30 }, new List<double> { 0, -90, -180, -270 });
            Assert.Equal(500, Field("_InterpolatedGain").Count);
            Assert.Equal(-30, Field("_InterpolatedGain").Last(), 6);
        }
    }

    [Collection("design cost weights")]
    public class DesignCostCalculatorTests
    {
        [Fact]
        public void CostOfAKnownResponseFromTheEmbeddedWeights()
        {
            var calc = DesignCostCalculator.Instance;
            Assert.True(calc.IsParsedOK);
            Assert.Equal(45, calc.PM_Desired);

            // PM at its "bad" value costs 10, GM and peak gain at their desired values cost 1 each
            Assert.Equal((10 + 1 + 1 + 1) / 4.0, calc.CalculateCost(25, 10, -10, 2), 9);
            // an unknown margin leaves the average; a negative peak gain counts as 0 dB
            Assert.Equal((1 + 1 + Math.Pow(10, -0.5)) / 3.0, calc.CalculateCost(double.NaN, 10, -10, -3), 9);
        }
    }

    [Collection("design cost weights")]
    public class ControllerCalculatorTests
    {
        static Controller Ctrlr(string unstableDueTo, double pm)
        {
            var c = new Controller { UnstableDueToPlant = unstableDueTo };
            c.Performances.Add(new PerformanceValues { PM = pm, GM_pos = 10, GM_neg = -10, CLPeakGain = 2 });
            return c;
        }

        static int Best(ControllerCalculator calc) =>
            (int)typeof(ControllerCalculator).GetMethod("CalculateAllValidControllersCosts", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(calc, null);

        [Fact]
        public void BestControllerIsIndexedInTheWholeListAndNoneWhenNoCostIsKnown()
        {
            // the first controller is unstable, the third has the better phase margin
            var calc = new ControllerCalculator();
            calc.Controllers.AddRange(new[] { Ctrlr("plant 1", 45), Ctrlr("", 25), Ctrlr("", 45) });
            Assert.Equal(2, Best(calc));

            // a stable controller whose margins are all unknown has no cost: no best controller
            calc.Controllers.Clear();
            calc.Controllers.AddRange(new[] { Ctrlr("plant 1", 45), Ctrlr("", double.NaN) });
            Assert.Equal(-1, Best(calc));
        }
    }
}
