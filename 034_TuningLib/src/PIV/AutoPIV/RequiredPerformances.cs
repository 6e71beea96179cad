/*
 * The performance an automatic PIV tuning run must reach, and its measurement. In step-response
 * tuning the recorded move must settle into the settling window within the settling time and pass
 * the target by no more than the overshoot. In minimal-jitter tuning the axis stands at the target
 * and the position's peak to peak must stay within the jitter while the current reference's noise
 * stays below NoiseLimitPercent of PeakCL. The window shows the initial and current values of each
 * measure, coloured against its requirement.
 */
using DataRecLib;
using GeneralServices;
using QualaTix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace TuningLib.PIV.AutoPIV
{
    public class RequiredPerformances : ViewModelBase
    {
        /// <summary>Current noise above this share of PeakCL counts as high noise.</summary>
        public const double NoiseLimitPercent = 20;
        /// <summary>A settling time that is not reached within this many recordings is taken as it stands.</summary>
        public const int MaxRecTimeFactor = 4;

        private string _Axis = "";

        private bool _MinJitterTuning;
        public bool MinJitterTuning { get => _MinJitterTuning; set => SetProperty(ref _MinJitterTuning, value); }

        private double _UserSettlingTimeMs = 50;
        public double UserSettlingTimeMs { get => _UserSettlingTimeMs; set => SetProperty(ref _UserSettlingTimeMs, value); }

        private double _SettlingWindow = 10;
        /// <summary>Counts on either side of the target.</summary>
        public double SettlingWindow { get => _SettlingWindow; set => SetProperty(ref _SettlingWindow, value); }

        private double _MaxOvershoot = 20;
        /// <summary>Counts past the target.</summary>
        public double MaxOvershoot { get => _MaxOvershoot; set => SetProperty(ref _MaxOvershoot, value); }

        private double _MaxJitter = 5;
        /// <summary>Counts peak to peak.</summary>
        public double MaxJitter { get => _MaxJitter; set => SetProperty(ref _MaxJitter, value); }

        private double _TimeToRecJitterMs = 1000;
        public double TimeToRecJitterMs { get => _TimeToRecJitterMs; set => SetProperty(ref _TimeToRecJitterMs, value); }

        private double _DelayBeforeJitterMs = 500;
        /// <summary>Time from the end of the motion to the start of the jitter recording.</summary>
        public double DelayBeforeJitterMs { get => _DelayBeforeJitterMs; set => SetProperty(ref _DelayBeforeJitterMs, value); }

        /// <summary>Read from the controller at each start of a minimal-jitter run.</summary>
        public double PeakCL { get; set; }

        /// <summary>Position and current in minimal-jitter tuning; otherwise position, error and velocity.</summary>
        public int NumOfCharts => MinJitterTuning ? 2 : 3;

        /// <summary>The requirements hold for whichever parameters are tuned, so optParams is not kept.</summary>
        public RequiredPerformances(OptimizationParams optParams)
        {
        }

        public void TryValidate()
        {
            if (MinJitterTuning)
            {
                if (MaxJitter <= 0) throw new ArgumentException(Local.Error_MaximalJitterZero);
                if (TimeToRecJitterMs <= 0) throw new ArgumentException(Local.Error_TimeToCheckJitterZero);
                if (DelayBeforeJitterMs < 0) throw new ArgumentException(Local.RequiredPerformances_DelayBeforeJitterRecording);
                return;
            }
            if (UserSettlingTimeMs <= 0) throw new ArgumentException(Local.RequiredPerformance_SettlingTime);
            if (SettlingWindow <= 0) throw new ArgumentException(Local.RequiredPerformance_DesiredSettlingWindowDescription);
            if (MaxOvershoot <= 0) throw new ArgumentException(Local.RequiredPerformance_Overshoot);
        }

        /// <summary>The signals recorded for each measurement; CalculateCost reads them back by these names.</summary>
        public List<string> GetRecParams(string axis)
        {
            _Axis = axis;
            var names = MinJitterTuning ? new[] { "Pos", "CurrRef" } : new[] { "PosRef", "Pos", "PosErr", "dPosRef", "CurrRef" };
            return names.Select(n => axis + n).ToList();
        }

        public Cost CalculateCost(RecUploadResult recRes, MotionView motion, PlantParamsModel plantParams, int conFlt)
        {
            List<double> Line(string name) => recRes.Lines.Find(l => l.Title == _Axis + name)?.Data;
            var time = recRes.Lines.Find(l => l.Title == "Recording Time")?.Data;
            var cost = CalculateCost(time, Line("Pos"), Line("PosRef"), Line("CurrRef"), motion.PosTo, plantParams, conFlt);
            cost.RecRes = recRes;
            return cost;
        }

        /// <summary>
        /// The cost of one recording: time in seconds from the trigger, the position, its reference
        /// (step response) and the current reference (minimal jitter).
        /// </summary>
        public Cost CalculateCost(List<double> time, List<double> pos, List<double> posRef, List<double> currRef, long posTo, PlantParamsModel plantParams, int conFlt)
        {
            var cost = new Cost
            {
                ConFlt = conFlt,
                GainMargin = plantParams.GainMargin,
                PhaseMargin = plantParams.PhaseMargin,
            };

            bool met;
            if (MinJitterTuning)
            {
                cost.Jitter = pos.Max() - pos.Min();
                cost.CurrNoisePercent = PeakCL > 0 ? (currRef.Max() - currRef.Min()) / PeakCL * 100 : 0;
                cost.HighNoise = cost.CurrNoisePercent > NoiseLimitPercent;
                cost.TotalCost = cost.Jitter / MaxJitter + cost.CurrNoisePercent / NoiseLimitPercent;
                met = cost.Jitter <= MaxJitter && !cost.HighNoise;
            }
            else
            {
                MeasureStep(time, pos, posRef, posTo, cost);
                cost.TotalCost = cost.SettlingTimeMs / UserSettlingTimeMs + cost.Overshoot / MaxOvershoot;
                met = !cost.RecTooShort && cost.SettlingTimeMs <= UserSettlingTimeMs && cost.Overshoot <= MaxOvershoot;
            }

            if (cost.ConFltErr) cost.TotalCost = double.PositiveInfinity;
            cost.PerformanceMet = met && !cost.ConFltErr;
            return cost;
        }

        private void MeasureStep(List<double> time, List<double> pos, List<double> posRef, long posTo, Cost cost)
        {
            int n = Math.Min(time.Count, Math.Min(pos.Count, posRef.Count));
            // The reference ends at the first sample from which it stays on the target.
            int iEnd = n;
            while (iEnd > 0 && Math.Abs(posRef[iEnd - 1] - posTo) < 0.5) iEnd--;
            if (iEnd >= n)
            {
                cost.RecTooShort = true;
                iEnd = n - 1;
            }

            // Settled from the sample after the last one outside the window.
            int iSettled = n;
            while (iSettled > iEnd && Math.Abs(pos[iSettled - 1] - posTo) <= SettlingWindow) iSettled--;
            if (iSettled >= n)
            {
                cost.RecTooShort = true;
                iSettled = n - 1;
            }
            cost.SettlingTimeMs = (time[iSettled] - time[iEnd]) * 1000;

            // Overshoot is travel past the target in the direction of the move.
            double dir = Math.Sign(posTo - posRef[0]);
            if (dir == 0) dir = Math.Sign(posTo - pos[0]);
            cost.Overshoot = Math.Max(0, pos.Take(n).Max(p => dir * (p - posTo)));
        }

        #region Shown values

        private double _InitSettlingTimeMs = double.NaN, _SettlingTimeMs = double.NaN;
        public double InitSettlingTimeMs { get => _InitSettlingTimeMs; set => SetProperty(ref _InitSettlingTimeMs, value); }
        public double SettlingTimeMs { get => _SettlingTimeMs; set => SetProperty(ref _SettlingTimeMs, value); }

        private double _InitOvershoot = double.NaN, _Overshoot = double.NaN;
        public double InitOvershoot { get => _InitOvershoot; set => SetProperty(ref _InitOvershoot, value); }
        public double Overshoot { get => _Overshoot; set => SetProperty(ref _Overshoot, value); }

        private double _InitJitter = double.NaN, _Jitter = double.NaN;
        public double InitJitter { get => _InitJitter; set => SetProperty(ref _InitJitter, value); }
        public double Jitter { get => _Jitter; set => SetProperty(ref _Jitter, value); }

        private double _InitTotalCost = double.NaN, _TotalCost = double.NaN;
        public double InitTotalCost { get => _InitTotalCost; set => SetProperty(ref _InitTotalCost, value); }
        public double TotalCost { get => _TotalCost; set => SetProperty(ref _TotalCost, value); }

        private Brush _SettlingTimeColor, _OvershootColor, _JitterColor, _TotalCostColor;
        public Brush SettlingTimeColor { get => _SettlingTimeColor; set => SetProperty(ref _SettlingTimeColor, value); }
        public Brush OvershootColor { get => _OvershootColor; set => SetProperty(ref _OvershootColor, value); }
        public Brush JitterColor { get => _JitterColor; set => SetProperty(ref _JitterColor, value); }
        /// <summary>Green while the shown cost is at or below the best so far.</summary>
        public Brush TotalCostColor { get => _TotalCostColor; set => SetProperty(ref _TotalCostColor, value); }

        /// <summary>
        /// With setInitial the cost (null clears them) becomes both the initial and the current
        /// values; otherwise only the current ones change.
        /// </summary>
        public void SetValues(Cost cost, bool setInitial, bool alertGood)
        {
            SettlingTimeMs = cost?.SettlingTimeMs ?? double.NaN;
            Overshoot = cost?.Overshoot ?? double.NaN;
            Jitter = cost?.Jitter ?? double.NaN;
            TotalCost = cost?.TotalCost ?? double.NaN;
            if (setInitial)
            {
                InitSettlingTimeMs = SettlingTimeMs;
                InitOvershoot = Overshoot;
                InitJitter = Jitter;
                InitTotalCost = TotalCost;
            }
            SettlingTimeColor = StateModel.GetColor(SettlingTimeMs, UserSettlingTimeMs, false);
            OvershootColor = StateModel.GetColor(Overshoot, MaxOvershoot, false);
            JitterColor = StateModel.GetColor(Jitter, MaxJitter, false);
            TotalCostColor = cost == null || setInitial ? Brushes.Transparent : alertGood ? PCSuiteCommons.Commons.CLR_GreenDark : PCSuiteCommons.Commons.CLR_Orange;
        }

        #endregion

        public void Save(string key, char s1, char s2) => AutoPivSettings.Save(key, s1, s2, new (string, object)[]
        {
            (nameof(MinJitterTuning), MinJitterTuning),
            (nameof(UserSettlingTimeMs), UserSettlingTimeMs),
            (nameof(SettlingWindow), SettlingWindow),
            (nameof(MaxOvershoot), MaxOvershoot),
            (nameof(MaxJitter), MaxJitter),
            (nameof(TimeToRecJitterMs), TimeToRecJitterMs),
            (nameof(DelayBeforeJitterMs), DelayBeforeJitterMs),
        });

        public void Load(string key, char s1, char s2)
        {
            var v = AutoPivSettings.Load(key, s1, s2);
            MinJitterTuning = v.GetBool(nameof(MinJitterTuning), MinJitterTuning);
            UserSettlingTimeMs = v.GetDouble(nameof(UserSettlingTimeMs), UserSettlingTimeMs);
            SettlingWindow = v.GetDouble(nameof(SettlingWindow), SettlingWindow);
            MaxOvershoot = v.GetDouble(nameof(MaxOvershoot), MaxOvershoot);
            MaxJitter = v.GetDouble(nameof(MaxJitter), MaxJitter);
            TimeToRecJitterMs = v.GetDouble(nameof(TimeToRecJitterMs), TimeToRecJitterMs);
            DelayBeforeJitterMs = v.GetDouble(nameof(DelayBeforeJitterMs), DelayBeforeJitterMs);
        }
    }
}
