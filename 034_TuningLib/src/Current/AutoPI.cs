/*
 * Prepares and tracks an automatic current-loop PI tuning search. AutoPiProcess spreads the motor
 * resistance and inductance ±30% into a grid of up to nine regions, computes starting gains for
 * each through CalculatePI.CalculateSafe and keeps those that succeed. Once InitialCost is set for
 * each region, DetermineBestRegion picks the cheapest, and all later cycles and runs are recorded
 * under that one region. AutoPI_CalcData builds the model current trace of a damped second-order
 * response for a desired bandwidth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SyvaZo;
using SyvaZo.Services;
using CharterLib;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using IdentificationLib;
using MathNet.Numerics;
using MotionLib;
using StatusesLib;

namespace TuningLib.Current
{
    /// <summary>
    /// GetParams lists the mnemonics in the order the list constructor reads replies;
    /// GetApplyParams turns the values into assignments, so axis A with Rm 1000 gives "ARm=1000".
    /// </summary>
    internal class CtrlSet
    {
        public int Rm { get; }
        public int Lm { get; }
        public int CurrKi { get; }
        public int CurrGain { get; }

        public CtrlSet(int rm, int lm, int currKi, int currGain)
        {
            Rm = rm;
            Lm = lm;
            CurrKi = currKi;
            CurrGain = currGain;
        }

        /// <summary>
        /// Needs at least four replies, each an integer text; int.Parse throws FormatException
        /// otherwise.
        /// </summary>
        public CtrlSet(List<SyvaZoEventArgs> res)
        {
            Rm = int.Parse(res[0].MsgReceived);
            Lm = int.Parse(res[1].MsgReceived);
            CurrKi = int.Parse(res[2].MsgReceived);
            CurrGain = int.Parse(res[3].MsgReceived);
        }

        public List<string> GetApplyParams(string axis)
        {
            return new List<string>
            {
                $"{axis}Rm={Rm}",
                $"{axis}Lm={Lm}",
                $"{axis}CurrKi={CurrKi}",
                $"{axis}CurrGain={CurrGain}"
            };
        }

        public static List<string> GetParams(string axis)
        {
            return new List<string>
            {
                axis + "Rm",
                axis + "Lm",
                axis + "CurrKi",
                axis + "CurrGain"
            };
        }
    }

    /// <summary>
    /// Equality compares only the two gains and ignores Cost, which is what IsStuck needs.
    /// </summary>
    internal class AutoPiRun : IEquatable<AutoPiRun>
    {
        public double Cost { get; set; }
        public int CurrKi { get; set; }
        public int CurrGain { get; set; }

        public bool Equals(AutoPiRun other)
        {
            return (CurrKi == other.CurrKi) && (CurrGain == other.CurrGain);
        }
    }

    internal class AutoPiRegion
    {
        public CtrlSet InitialParams { get; }
        public double InitialCost { get; set; }
        public List<List<AutoPiRun>> OptRuns { get; } = new List<List<AutoPiRun>>();
        /// <summary>
        /// Throws InvalidOperationException while OptRuns is empty, so a cycle must be added before
        /// any run.
        /// </summary>
        public List<AutoPiRun> CurrentRun => OptRuns.Last();

        public AutoPiRegion(CtrlSet ctrlSet)
        {
            InitialParams = ctrlSet;
        }
    }

    internal class AutoPiProcess
    {
        public const int NumOfRegions = 9;

        public CtrlSet CtrlrParams { get; }
        public List<AutoPiRegion> InitialRegions { get; } = new List<AutoPiRegion>();
        public AutoPiRegion BestCostRegion { get; private set; }

        /// <summary>
        /// Example: Rm 1000 and Lm 500 give Rm 1000, 1300 and 700 against Lm 500, 650 and 350, with
        /// the casts truncating. Regions whose calculation throws are dropped, and the exception is
        /// raised only when all nine fail.
        /// </summary>
        public AutoPiProcess(CtrlSet ctrlrParams, CtrlSet uiParams, ParamsPI piParams)
        {
            CtrlrParams = ctrlrParams;

            int rmPlusDelta = (int)(uiParams.Rm * 1.3);
            int rmMinusDelta = (int)(uiParams.Rm * 0.7);
            int lmPlusDelta = (int)(uiParams.Lm * 1.3);
            int lmMinusDelta = (int)(uiParams.Lm * 0.7);

            AddRegionPI(uiParams.Rm, uiParams.Lm, piParams);
            AddRegionPI(uiParams.Rm, lmPlusDelta, piParams);
            AddRegionPI(uiParams.Rm, lmMinusDelta, piParams);

            AddRegionPI(rmPlusDelta, uiParams.Lm, piParams);
            AddRegionPI(rmPlusDelta, lmPlusDelta, piParams);
            AddRegionPI(rmPlusDelta, lmMinusDelta, piParams);

            AddRegionPI(rmMinusDelta, uiParams.Lm, piParams);
            AddRegionPI(rmMinusDelta, lmPlusDelta, piParams);
            AddRegionPI(rmMinusDelta, lmMinusDelta, piParams);

            if (InitialRegions.Count == 0)
            {
                throw new Exception("Failed calculating parameters for the desired bandwidth.\n" +
                                    "Try lowering the desired bandwidth");
            }
        }

        /// <summary>
        /// Must run once every InitialCost is set and before any cycle is added, since the methods
        /// below use BestCostRegion, which is null until then; on a tie the earlier grid point
        /// wins.
        /// </summary>
        public void DetermineBestRegion()
        {
            BestCostRegion = InitialRegions[0];
            for (int i = 1; i < InitialRegions.Count; i++)
            {
                if (InitialRegions[i].InitialCost < BestCostRegion.InitialCost)
                {
                    BestCostRegion = InitialRegions[i];
                }
            }
        }

        public void AddOptimizationCycle()
        {
            BestCostRegion.OptRuns.Add(new List<AutoPiRun>());
        }

        public void AddOptimizationRun(AutoPiRun run)
        {
            BestCostRegion.CurrentRun.Add(run);
        }

        /// <summary>
        /// True when the newest cycle's last three runs share CurrKi and CurrGain, whatever their
        /// costs.
        /// </summary>
        public bool IsStuck()
        {
            if (BestCostRegion.CurrentRun.Count < 3)
            {
                return false;
            }

            int lastIdx = BestCostRegion.CurrentRun.Count - 1;
            return
                BestCostRegion.CurrentRun[lastIdx].Equals(BestCostRegion.CurrentRun[lastIdx - 1]) &&
                BestCostRegion.CurrentRun[lastIdx].Equals(BestCostRegion.CurrentRun[lastIdx - 2]);
        }

        /// <summary>
        /// On an empty cycle returns a placeholder with cost int.MaxValue and both gains zero; ties
        /// keep the earlier run.
        /// </summary>
        public AutoPiRun GetBestLastRun()
        {
            AutoPiRun bestRun = new AutoPiRun { Cost = int.MaxValue };
            foreach (AutoPiRun run in BestCostRegion.CurrentRun)
            {
                if (run.Cost < bestRun.Cost)
                {
                    bestRun = run;
                }
            }

            return bestRun;
        }

        public AutoPiRun GetBestRun()
        {
            AutoPiRun bestRun = new AutoPiRun { Cost = int.MaxValue };
            foreach (List<AutoPiRun> cycle in BestCostRegion.OptRuns)
            {
                foreach (AutoPiRun run in cycle)
                {
                    if (run.Cost < bestRun.Cost)
                    {
                        bestRun = run;
                    }
                }
            }

            return bestRun;
        }

        /// <summary>
        /// Writes into the shared piParams, so after the constructor the caller's object holds the
        /// last grid point's values, possibly halved by CalculateSafe.
        /// </summary>
        private void AddRegionPI(int rm, int lm, ParamsPI piParams)
        {
            // rm and lm are in controller units (mohm, uH); CalculatePI takes ohm and mH.
            piParams.Rm = rm / (double)CurrentTuning.RmLmFact;
            piParams.Lm = lm / (double)CurrentTuning.RmLmFact;

            try
            {
                ResultPI res = CalculatePI.CalculateSafe(piParams);
                InitialRegions.Add(new AutoPiRegion(new CtrlSet(rm, lm, res.CurrKi, res.CurrGain)));
            }
            catch
            {
                // ignored
            }
        }
    }

    internal class NelderMeadConvergeReachedException : Exception
    {
        public NelderMeadConvergeReachedException()
        {
        }
    }

    internal static class AutoPI_CalcData
    {
        public const string CostFunction = "CostFunction";
        public const string CostFunctionArr = "TheorCurArray";
        /// <summary>
        /// Zetta sets both the decay exp(-Zetta*omega*t) and the oscillation factor sqrt(1 -
        /// Zetta^2) of the modelled response.
        /// </summary>
        private const double Zetta = 0.6;

        /// <summary>
        /// The sign of currRef flips at the samples one third and two thirds of the way through,
        /// restarting the time index nn at 1; count 9 flips at n 3 and 6, and count 10 at n 4 and
        /// 7. Each sample maps the 0..1 step shape onto -currRef..+currRef, so each later segment
        /// starts near the previous level and settles at the new one.
        /// </summary>
        public static List<int> CalcModelDataPoints(double desiredBW, int currRef, int samplingRate, int count)
        {
            double omega = CalcOmega(desiredBW, samplingRate);
            double a = samplingRate / 2.0;
            List<int> dataPoints = new List<int>();
            int flipStart = (int)Math.Ceiling((double)count / 3);
            int flipEnd = (int)Math.Ceiling(((double)count / 3) * 2);
            for (int n = 1, nn = 1; n <= count; n++, nn++)
            {
                if (n == flipStart || n == flipEnd)
                {
                    currRef *= -1;
                    nn = 1;
                }
                double dataPoint = (2 * currRef * CalcDataPoint(omega, a, (1.0 / samplingRate) * nn)) - currRef;
                dataPoints.Add((int)dataPoint);
            }

            return dataPoints;
        }

        /// <summary>
        /// MathNet's Polynomial takes coefficients from the constant term upward; with only even
        /// powers the roots come in ± pairs, and the first root with zero imaginary part and
        /// non-negative real part is returned.
        /// </summary>
        private static double CalcOmega(double desiredBW, int samplingRate)
        {
            double samplingRateSq = Math.Pow(samplingRate / 2.0, 2);
            double desiredBWSq = Math.Pow(2 * Math.PI * desiredBW, 2);
            Polynomial px = new Polynomial(new[]
            {
                -Math.Pow(desiredBWSq, 2),
                0,
                -desiredBWSq * (4 * Zetta * Zetta - 2),
                0,
                2 * desiredBWSq / samplingRateSq + 1
            });
            IEnumerable<System.Numerics.Complex> rts = px.Roots();
            foreach (System.Numerics.Complex r in rts)
            {
                if ((r.Imaginary == 0) && (r.Real >= 0))
                {
                    return r.Real;
                }
            }

            throw new Exception("Failed calculating Omega: no real positive roots");
        }

        /// <summary>
        /// Equals exactly 0 at t = 0 (cosine 1, sine 0, exponential 1) and approaches 1 as the
        /// exponential decays; a is half the sampling rate.
        /// </summary>
        private static double CalcDataPoint(double omega, double a, double t)
        {
            return 1 -
                   Math.Cos(Term(omega, t)) * Exp(omega, t) +
                   Math.Sin(Term(omega, t)) * Exp(omega, t) * (omega - Zetta * a) /
                   (a * Sqrt);
        }

        private static double Sqrt => Math.Sqrt(1 - Math.Pow(Zetta, 2));

        private static double Term(double omega, double t)
        {
            return Sqrt * t * omega;
        }

        private static double Exp(double omega, double t)
        {
            return Math.Exp(-t * Zetta * omega);
        }
    }
}
