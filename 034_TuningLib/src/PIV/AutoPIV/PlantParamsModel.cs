/*
 * Optional stability guard of an automatic PIV tuning run. When a plant is used, each candidate's
 * open loop is computed from the identified plant (an .afr file) and the candidate gains, and the
 * candidate is measured only if its gain and phase margins reach the desired ones.
 */
using AlgorithmsWrapper;
using GeneralServices;
using QualaTix;
using System;
using TesterLib.Models;

namespace TuningLib.PIV.AutoPIV
{
    public class PlantParamsModel : ViewModelBase
    {
        public const string GraphParent = "AutoPIV_Plant";

        private RefPlantModel _RefPlant;
        /// <summary>The identified plant: an .afr file and the index of one of its plants.</summary>
        public RefPlantModel RefPlant => _RefPlant ?? (_RefPlant = new RefPlantModel(AutoTuneWindow.ToolNameL, GraphParent));

        private bool _UsePlant;
        public bool UsePlant { get => _UsePlant; set => SetProperty(ref _UsePlant, value); }

        private double _DesiredGainMargin = 6;
        /// <summary>dB.</summary>
        public double DesiredGainMargin { get => _DesiredGainMargin; set => SetProperty(ref _DesiredGainMargin, value); }

        private double _DesiredPhaseMargin = 30;
        /// <summary>Degrees.</summary>
        public double DesiredPhaseMargin { get => _DesiredPhaseMargin; set => SetProperty(ref _DesiredPhaseMargin, value); }

        private double _GainMargin = double.NaN, _PhaseMargin = double.NaN;
        /// <summary>The margins of the last candidate checked; NaN when no plant is used.</summary>
        public double GainMargin { get => _GainMargin; set => SetProperty(ref _GainMargin, value); }
        public double PhaseMargin { get => _PhaseMargin; set => SetProperty(ref _PhaseMargin, value); }

        private double _InitGainMargin = double.NaN, _InitPhaseMargin = double.NaN;
        public double InitGainMargin { get => _InitGainMargin; set => SetProperty(ref _InitGainMargin, value); }
        public double InitPhaseMargin { get => _InitPhaseMargin; set => SetProperty(ref _InitPhaseMargin, value); }

        private double _ShownGainMargin = double.NaN, _ShownPhaseMargin = double.NaN;
        public double ShownGainMargin { get => _ShownGainMargin; set => SetProperty(ref _ShownGainMargin, value); }
        public double ShownPhaseMargin { get => _ShownPhaseMargin; set => SetProperty(ref _ShownPhaseMargin, value); }

        public void TryValidate()
        {
            if (!UsePlant) return;
            if (RefPlant.GetPlantData(RefPlant.PlantIdx) == null) throw new ArgumentException(Local.PlantParamsModel_FailedResolvingPlantData);
            if (DesiredGainMargin <= 0) throw new ArgumentException(Local.PlantParamsModel_DesiredGainMarginError);
            if (DesiredPhaseMargin <= 0) throw new ArgumentException(Local.PlantParamsModel_DesiredPhaseMarginError);
        }

        /// <summary>
        /// True when no plant is used, or when the open loop of the plant with the gains now in
        /// optParams reaches both desired margins. Throws when the plant or the response cannot be had.
        /// </summary>
        public bool CalcMargins(OptimizationParams optParams)
        {
            if (!UsePlant) return true;

            var plant = RefPlant.GetPlantData(RefPlant.PlantIdx) ?? throw new Exception(Local.PlantParamsModel_FailedResolvingPlantData);
            var inParams = new CAFR_InParams(CAFR.OpenLoop)
            {
                FreqList = plant.Frequency,
                GainList = plant.Gain,
                PhaseList = plant.Phase,
            };
            inParams.Params.SamplingTime = 1d / SyvaZo.CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
            foreach (var p in optParams.Parameters)
            {
                int v = (int)Math.Round(p.Value);
                switch (p.Param)
                {
                    case "PosGain[1]": inParams.Params.PosGain = v; break;
                    case "VelGain[1]": inParams.Params.VelGain = v; break;
                    case "VelKi[1]": inParams.Params.VelKi = v; break;
                    case "VelFFW[1]": inParams.Params.VelFFW = v; break;
                    case "AccFFW[1]": inParams.Params.AccFFW = v; break;
                }
            }

            var ret = new CAFR_ReturnParams();
            if (!Algorithms.Instance.CalculateAnyFrequencyResponse(inParams, ret))
                throw new Exception(Local.PlantParamsModel_FailedCalculatingMargins + " (" + ret.ErrorCode + ")");

            GainMargin = ret.GM_pos;
            PhaseMargin = ret.PM;
            return GainMargin >= DesiredGainMargin && PhaseMargin >= DesiredPhaseMargin;
        }

        /// <summary>Shows the margins of a cost; with setInitial also as the initial ones (null clears).</summary>
        public void SetValues(Cost cost, bool setInitial)
        {
            ShownGainMargin = cost?.GainMargin ?? double.NaN;
            ShownPhaseMargin = cost?.PhaseMargin ?? double.NaN;
            if (!setInitial) return;
            InitGainMargin = ShownGainMargin;
            InitPhaseMargin = ShownPhaseMargin;
        }

        public void Save(string key, char s1, char s2) => AutoPivSettings.Save(key, s1, s2, new (string, object)[]
        {
            (nameof(UsePlant), UsePlant),
            (nameof(DesiredGainMargin), DesiredGainMargin),
            (nameof(DesiredPhaseMargin), DesiredPhaseMargin),
            (nameof(RefPlant.PlantIdx), RefPlant.PlantIdx),
            // Last, because a file path may hold either separator.
            (nameof(RefPlant.AFRFile), RefPlant.AFRFile),
        });

        public void Load(string key, char s1, char s2)
        {
            var v = AutoPivSettings.Load(key, s1, s2);
            UsePlant = v.GetBool(nameof(UsePlant), UsePlant);
            DesiredGainMargin = v.GetDouble(nameof(DesiredGainMargin), DesiredGainMargin);
            DesiredPhaseMargin = v.GetDouble(nameof(DesiredPhaseMargin), DesiredPhaseMargin);
            RefPlant.ReadAndSetAfrFile(v.GetString(nameof(RefPlant.AFRFile), ""), (int)v.GetDouble(nameof(RefPlant.PlantIdx), -1), -1);
        }
    }
}
