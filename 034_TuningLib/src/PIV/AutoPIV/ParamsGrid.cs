/*
 * The candidates of an automatic PIV tuning run. A ParamsRun is one set of values of the used
 * parameters with the cost measured for it. A ParamsGridPoint is where one Nelder-Mead search
 * starts (its Seed) and the runs that search measured. ParamsGrid holds the initial point (the
 * controller's own values) and the grid of points spread around the best initial run.
 */
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TuningLib.PIV.AutoPIV
{
    public class ParamsRun : IComparable<ParamsRun>
    {
        /// <summary>One value per used parameter, in the order of OptimizationParams.UsedParameters.</summary>
        public List<double> Values { get; }
        /// <summary>Null until the run is measured.</summary>
        public Cost Costs { get; private set; }

        public ParamsRun(List<double> values)
        {
            Values = values;
        }

        public void SetCost(Cost cost) => Costs = cost;

        public Vector<double> ToDenseVector() => DenseVector.OfEnumerable(Values);

        /// <summary>
        /// The better run comes first: a measured run before an unmeasured one, a run that meets
        /// the requirements before one that does not, then the lower total cost.
        /// </summary>
        public int CompareTo(ParamsRun other)
        {
            if (other?.Costs == null) return Costs == null ? 0 : -1;
            if (Costs == null) return 1;
            if (Costs.PerformanceMet != other.Costs.PerformanceMet) return Costs.PerformanceMet ? -1 : 1;
            return Costs.TotalCost.CompareTo(other.Costs.TotalCost);
        }

        public override string ToString() => string.Join(", ", Values.Select(v => Math.Round(v).ToString()));
    }

    public class ParamsGridPoint
    {
        public ParamsRun Seed { get; }
        public List<ParamsRun> NM_Runs { get; } = new List<ParamsRun>();
        /// <summary>Set when the search of this point stopped because its cost no longer changed.</summary>
        public bool Converged { get; private set; }

        public ParamsGridPoint(ParamsRun seed)
        {
            Seed = seed;
        }

        public void Add_NM_Run(ParamsRun run) => NM_Runs.Add(run);

        /// <summary>The best of the seed and the searched runs (ParamsRun.CompareTo); the seed while none is measured.</summary>
        public ParamsRun GetMinCostRun()
        {
            var best = Seed;
            foreach (var run in NM_Runs)
            {
                if (run.CompareTo(best) < 0) best = run;
            }
            return best;
        }

        /// <summary>
        /// True once the last nConsecIter runs all lie within consecIterDelta percent of the lowest
        /// of them; for example costs 10.0, 10.05 and 9.98 are within 1%.
        /// </summary>
        public bool CheckAndSetConvergence(int nConsecIter, double consecIterDelta)
        {
            if (nConsecIter < 2 || NM_Runs.Count < nConsecIter) return false;
            var costs = NM_Runs.Skip(NM_Runs.Count - nConsecIter).Select(r => r.Costs.TotalCost).ToList();
            double min = costs.Min(), max = costs.Max();
            if (double.IsInfinity(max) || (max - min) > Math.Abs(min) * consecIterDelta / 100d) return false;
            Converged = true;
            return true;
        }
    }

    public class ParamsGrid
    {
        /// <summary>Each used parameter of a grid point is the best initial value times one of these.</summary>
        private static readonly double[] GridFactors = { 0.8, 1, 1.25 };

        public OptimizationParams OptParams { get; }
        public ParamsGridPoint InitialParams { get; }
        public List<ParamsGridPoint> Points { get; } = new List<ParamsGridPoint>();
        public int Count => Points.Count;

        public ParamsGrid(OptimizationParams optParams)
        {
            OptParams = optParams;
            InitialParams = new ParamsGridPoint(new ParamsRun(optParams.GetUsedValues()));
        }

        /// <summary>
        /// Every combination of the factors over the used parameters, less the best initial run
        /// itself: 26 points for three parameters.
        /// </summary>
        public void GenerateGridByBestInitialRun()
        {
            var center = InitialParams.GetMinCostRun().Values;
            Points.Clear();
            var combos = new List<List<double>> { new List<double>() };
            foreach (var value in center)
            {
                combos = combos.SelectMany(c => GridFactors.Select(f => new List<double>(c) { value * f })).ToList();
            }
            foreach (var values in combos.Where(c => !c.SequenceEqual(center)))
            {
                Points.Add(new ParamsGridPoint(new ParamsRun(values)));
            }
        }

        /// <summary>
        /// The measured points with the best seeds, best first; the quality sets how many are
        /// searched: one for Low up to four for Ultra.
        /// </summary>
        public List<ParamsGridPoint> GetBestPointsByCost(Quality quality)
        {
            return Points.Where(p => p.Seed.Costs != null)
                         .OrderBy(p => p.Seed)
                         .Take((int)quality + 1)
                         .ToList();
        }
    }
}
