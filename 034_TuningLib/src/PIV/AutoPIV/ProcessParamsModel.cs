/*
 * How an automatic PIV tuning run searches: the number of evaluations of each Nelder-Mead search,
 * its first step, when a search counts as converged, the dwell at the start position before each
 * move, whether a met requirement ends the search, and how many grid points are searched.
 */
using GeneralServices;
using QualaTix;
using System;

namespace TuningLib.PIV.AutoPIV
{
    public class ProcessParamsModel : ViewModelBase
    {
        private readonly OptimizationParams _OptParams;

        private int _NumberOfCycles = 30;
        /// <summary>Objective evaluations allowed in each search.</summary>
        public int NumberOfCycles { get => _NumberOfCycles; set => SetProperty(ref _NumberOfCycles, value); }

        private double _NM_Perturb = 10;
        /// <summary>The first simplex step of each gain, in percent of its starting value.</summary>
        public double NM_Perturb { get => _NM_Perturb; set => SetProperty(ref _NM_Perturb, value); }

        private int _NConsecIter = 5;
        public int NConsecIter { get => _NConsecIter; set => SetProperty(ref _NConsecIter, value); }

        private double _ConsecIterDelta = 1;
        /// <summary>Percent.</summary>
        public double ConsecIterDelta { get => _ConsecIterDelta; set => SetProperty(ref _ConsecIterDelta, value); }

        private int _DwellAtFromMs = 500;
        public int DwellAtFromMs { get => _DwellAtFromMs; set => SetProperty(ref _DwellAtFromMs, value); }

        private bool _StopAtOrBelow = true;
        /// <summary>Ends a search as soon as a run meets the requirements.</summary>
        public bool StopAtOrBelow { get => _StopAtOrBelow; set => SetProperty(ref _StopAtOrBelow, value); }

        private bool _AutoMotorOff;
        /// <summary>Turns the motor off before the controller values are read.</summary>
        public bool AutoMotorOff { get => _AutoMotorOff; set => SetProperty(ref _AutoMotorOff, value); }

        private Quality _SelectedQuality = Quality.Mid;
        public Quality SelectedQuality { get => _SelectedQuality; set => SetProperty(ref _SelectedQuality, value); }

        public ProcessParamsModel(OptimizationParams optParams)
        {
            _OptParams = optParams;
        }

        /// <summary>
        /// A search needs one evaluation per simplex vertex (used parameters plus one) before it
        /// moves. A step response must start from rest, so it needs a dwell at the start position.
        /// </summary>
        public void TryValidate(bool minJitterTuning)
        {
            if (NumberOfCycles <= 0) throw new ArgumentException(Local.Error_NumOfCyclesInvalid);
            if (NumberOfCycles <= _OptParams.UsedParameters.Count + 1) throw new ArgumentException(Local.Error_MinCycles);
            if (DwellAtFromMs < 0 || (!minJitterTuning && DwellAtFromMs == 0)) throw new ArgumentException(Local.Error_MinDwell);
            if (NM_Perturb <= 0) throw new ArgumentException(Local.AutoTuneWindow_ProcessParameters);
        }

        public void Save(string key, char s1, char s2) => AutoPivSettings.Save(key, s1, s2, new (string, object)[]
        {
            (nameof(NumberOfCycles), NumberOfCycles),
            (nameof(NM_Perturb), NM_Perturb),
            (nameof(NConsecIter), NConsecIter),
            (nameof(ConsecIterDelta), ConsecIterDelta),
            (nameof(DwellAtFromMs), DwellAtFromMs),
            (nameof(StopAtOrBelow), StopAtOrBelow),
            (nameof(AutoMotorOff), AutoMotorOff),
            (nameof(SelectedQuality), (int)SelectedQuality),
        });

        public void Load(string key, char s1, char s2)
        {
            var v = AutoPivSettings.Load(key, s1, s2);
            NumberOfCycles = (int)v.GetDouble(nameof(NumberOfCycles), NumberOfCycles);
            NM_Perturb = v.GetDouble(nameof(NM_Perturb), NM_Perturb);
            NConsecIter = (int)v.GetDouble(nameof(NConsecIter), NConsecIter);
            ConsecIterDelta = v.GetDouble(nameof(ConsecIterDelta), ConsecIterDelta);
            DwellAtFromMs = (int)v.GetDouble(nameof(DwellAtFromMs), DwellAtFromMs);
            StopAtOrBelow = v.GetBool(nameof(StopAtOrBelow), StopAtOrBelow);
            AutoMotorOff = v.GetBool(nameof(AutoMotorOff), AutoMotorOff);
            var q = (int)v.GetDouble(nameof(SelectedQuality), (int)SelectedQuality);
            if (Enum.IsDefined(typeof(Quality), q)) SelectedQuality = (Quality)q;
        }
    }
}
