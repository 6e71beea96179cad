/*
 * Tests the auto-PIV cost of a step response, the parameter grid, and the convergence of a search
 * point. StepResponse builds a synthetic 400-sample recording, which CalculateCost measures
 * against the settling time, window and overshoot from Requirements. The grid is built around set
 * initial values, costs are assigned to a few points, and the best-point selection is checked per
 * quality level. The convergence case feeds a point a series of run costs and checks it against
 * different windows and deltas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TuningLib.PIV.AutoPIV;
using Xunit;

namespace Tests.TuningLib
{
    public class AutoPivTests
    {
        /// <summary>
        /// A 1 ms recording of a move from 0 to 1000 whose reference ends at 100 ms, after which the
        /// position rings around the target with the given first swing and decay (in samples).
        /// </summary>
        private static (List<double> time, List<double> pos, List<double> posRef) StepResponse(double swing, double decaySamples)
        {
            // Samples are 1 ms apart. During the first 100 the reference climbs 10 per sample and
            // the position trails it by 20. After that the position rings around 1000 with a
            // 20-sample period inside an envelope of swing·e^(-k/decay), with k counted from
            // sample 100.
            var time = new List<double>();
            var pos = new List<double>();
            var posRef = new List<double>();
            for (int i = 0; i < 400; i++)
            {
                time.Add(i * 0.001);
                posRef.Add(i < 100 ? 10 * i : 1000);
                int k = i - 100;
                pos.Add(i < 100 ? 10 * i - 20 : 1000 + swing * Math.Exp(-k / decaySamples) * Math.Cos(2 * Math.PI * k / 20));
            }
            return (time, pos, posRef);
        }

        /// <summary>
        /// The swings of 15 and 60 used below fall on either side of the overshoot limit of 20.
        /// </summary>
        private static RequiredPerformances Requirements() =>
            new RequiredPerformances(new OptimizationParams()) { UserSettlingTimeMs = 50, SettlingWindow = 10, MaxOvershoot = 20 };

        [Fact]
        public void StepResponseWithinRequirementsIsMet()
        {
            var (time, pos, posRef) = StepResponse(15, 10);

            var cost = Requirements().CalculateCost(time, pos, posRef, null, 1000, new PlantParamsModel(), 0);

            Assert.True(cost.PerformanceMet);
            Assert.False(cost.RecTooShort);
            // The swing is within the window from the third sample after the reference ends.
            Assert.Equal(2, cost.SettlingTimeMs, 6);
            Assert.Equal(15, cost.Overshoot, 6);
            // The total is the settling time over its requirement plus the overshoot over its
            // limit: 2/50 + 15/20 = 0.79.
            Assert.Equal(2 / 50d + 15 / 20d, cost.TotalCost, 6);
        }

        [Fact]
        public void SlowRingingStepResponseMissesAndAFaultMakesItsCostInfinite()
        {
            var (time, pos, posRef) = StepResponse(60, 40);
            var reqPerf = Requirements();

            var cost = reqPerf.CalculateCost(time, pos, posRef, null, 1000, new PlantParamsModel(), 0);

            Assert.False(cost.PerformanceMet);
            Assert.Equal(60, cost.Overshoot, 6);
            // 60·e^(-k/40) drops below 10 after about 72 samples, past the required 50 ms.
            Assert.InRange(cost.SettlingTimeMs, 60, 75);
            // The overshoot term alone is 60/20 = 3, so adding the settling term takes the total
            // past 3.
            Assert.True(cost.TotalCost > 3);

            // The same recording, with a last argument of 2 instead of 0, is flagged ConFltErr,
            // fails, and costs infinity whatever its shape.
            var faulted = reqPerf.CalculateCost(time, pos, posRef, null, 1000, new PlantParamsModel(), 2);
            Assert.True(faulted.ConFltErr);
            Assert.False(faulted.PerformanceMet);
            Assert.Equal(double.PositiveInfinity, faulted.TotalCost);
        }

        [Fact]
        public void ResponseStillOutsideTheWindowAtTheEndIsTooShort()
        {
            // With a 1000-sample decay, the envelope at the last sample (k = 299) is still about
            // 60·e^(-0.3) ≈ 44, far outside the window of 10.
            var (time, pos, posRef) = StepResponse(60, 1000);

            var cost = Requirements().CalculateCost(time, pos, posRef, null, 1000, new PlantParamsModel(), 0);

            Assert.True(cost.RecTooShort);
            Assert.False(cost.PerformanceMet);
        }

        [Fact]
        public void GridSpreadsAroundTheInitialValuesAndBestPointsPreferMetRequirements()
        {
            var optParams = new OptimizationParams();
            var used = optParams.UsedParameters;
            // The three used parameters get 100, 200 and 300.
            for (int i = 0; i < used.Count; i++) used[i].Value = 100 * (i + 1);
            var grid = new ParamsGrid(optParams);

            grid.GenerateGridByBestInitialRun();

            Assert.Equal(26, grid.Count);
            // The initial values themselves are not a grid point, while 0.8 times each of them is.
            Assert.DoesNotContain(grid.Points, p => p.Seed.Values.SequenceEqual(new[] { 100d, 200, 300 }));
            Assert.Contains(grid.Points, p => p.Seed.Values.SequenceEqual(new[] { 80d, 160, 240 }));

            // Point 3 has the lowest cost but misses; point 7 meets the requirements at a higher
            // cost, so it comes first. Unmeasured points are never chosen.
            grid.Points[3].Seed.SetCost(new Cost { TotalCost = 1.0 });
            grid.Points[5].Seed.SetCost(new Cost { TotalCost = 1.5 });
            grid.Points[7].Seed.SetCost(new Cost { TotalCost = 1.8, PerformanceMet = true });

            // Mid keeps two points: the met point 7 first, then the cheapest unmet point 3. Point
            // 5 is dropped.
            var best = grid.GetBestPointsByCost(Quality.Mid);
            Assert.Equal(new[] { grid.Points[7], grid.Points[3] }, best);
            // Low keeps a single point, and Ultra keeps all three measured ones.
            Assert.Single(grid.GetBestPointsByCost(Quality.Low));
            Assert.Equal(3, grid.GetBestPointsByCost(Quality.Ultra).Count);
        }

        [Fact]
        public void SearchConvergesOnlyWhenTheLastRunsStayWithinTheDelta()
        {
            // The first run, costing 100, starts the point; the five search runs then cost 5, 2,
            // 1, 1.005 and 0.998.
            var point = new ParamsGridPoint(new ParamsRun(new List<double> { 100 }));
            foreach (var c in new[] { 5.0, 2.0, 1.0, 1.005, 0.998 })
            {
                var run = new ParamsRun(new List<double> { c });
                run.SetCost(new Cost { TotalCost = c });
                point.Add_NM_Run(run);
            }

            // The last three differ by 0.7%: within 1%, not within 0.5%; four runs reach back to 2.0.
            Assert.False(point.CheckAndSetConvergence(3, 0.5));
            Assert.False(point.CheckAndSetConvergence(4, 1));
            // A failed check leaves Converged false; only the passing check below sets it.
            Assert.False(point.Converged);
            Assert.True(point.CheckAndSetConvergence(3, 1));
            Assert.True(point.Converged);
            // The cheapest run, 0.998, is also the last one added.
            Assert.Equal(0.998, point.GetMinCostRun().Costs.TotalCost);
        }
    }
}
