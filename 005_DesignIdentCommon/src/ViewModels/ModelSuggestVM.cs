/*
 * Suggests a plant model from the measured lines of one graph, through AutoModelV2, over the
 * frequency range SuggestMinFreq..SuggestMaxFreq, and optimizes an existing model the same way
 * with its own delay and number of resonance pairs. AvailablePlants lists the identification
 * numbers of the measured lines now shown on the gain chart; the fit uses all of them. Results go
 * back to the owner through the onStepSuggested callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using AlgorithmsWrapper;
using Charter;
using DesignIdentCommon.ModelComponents;
using GeneralServices;
using PCSuiteControls;
using QualaTix;

namespace DesignIdentCommon.ViewModels
{
    /// <summary>
    /// SuggestModel neither refreshes AvailablePlants nor checks the range. It fits with the list
    /// and range left by the last RefreshAvailablePlants or PlantValidForSuggest call.
    /// OptimizeModel runs that check itself.
    /// </summary>
    public class ModelSuggestVM : ViewModelBase
    {
        /// <summary>
        /// Title of every error dialog this class shows.
        /// </summary>
        const string ModelStr = "Model";

        readonly ModelOptionsVM _Options;
        readonly Action<ModelSuggestResult> _OnStepSuggested;
        /// <summary>
        /// The fit range in the units of the frequency lines, which are sent on as Freq_Hz. It is
        /// used both to validate and to keep or drop each measured point.
        /// </summary>
        double _SuggestMinFreq;
        double _SuggestMaxFreq;

        /// <summary>
        /// Raised after every set of either bound, whether or not SetProperty saw a new value.
        /// </summary>
        public event Action FreqRangeChanged;

        public string GraphParent { get; }
        public ICommand SuggestCommand { get; set; }
        public ICommand SetActualMinMaxFreqCommand { get; set; }

        /// <summary>
        /// Identification numbers of the measured lines shown on the gain chart; null until the
        /// first file is loaded.
        /// </summary>
        public List<int> AvailablePlants { get; private set; }

        public double SuggestMinFreq
        {
            get => _SuggestMinFreq;
            set { SetProperty(ref _SuggestMinFreq, value); FreqRangeChanged?.Invoke(); }
        }
        public double SuggestMaxFreq
        {
            get => _SuggestMaxFreq;
            set { SetProperty(ref _SuggestMaxFreq, value); FreqRangeChanged?.Invoke(); }
        }

        public ModelSuggestVM(ModelOptionsVM options, string graphParent, Action<ModelSuggestResult> onStepSuggested)
        {
            _Options = options;
            GraphParent = graphParent;
            _OnStepSuggested = onStepSuggested;
        }

        public void FileLoaded()
        {
            RefreshAvailablePlants();
        }

        public void RefreshAvailablePlants()
        {
            // Takes the visible lines of the gain chart, reads the index from each title, drops
            // indexes of zero or below and keeps each index once. A missing graph or gain chart
            // gives an empty list, not null.
            ChartData gain = GraphsHandler.Instance[GraphParent]?.GainChart;
            AvailablePlants = gain?.ChartLines
                .Where(d => d.IsVisibleOnGraph)
                .Select(d => IdentHelper.GetIndexFromLineTitle(d.Title))
                .Where(d => d > 0)
                .Distinct()
                .ToList() ?? new List<int>();
        }

        /// <summary>
        /// The minimum is stored without its setter and the maximum goes through its setter.
        /// Listeners then hear one FreqRangeChanged, with both bounds already in place.
        /// </summary>
        public void SetModelMinMaxFreq(double minFreq, double maxFreq)
        {
            _SuggestMinFreq = minFreq;
            OnPropertyChanged(nameof(SuggestMinFreq));
            SuggestMaxFreq = maxFreq;
        }

        /// <summary>
        /// Refreshes first so that the check follows the lines shown now. On failure it shows its
        /// own dialog and returns false, so callers only need to stop.
        /// </summary>
        public bool PlantValidForSuggest()
        {
            RefreshAvailablePlants();
            if (AvailablePlants.Count == 0)
            {
                ModalDialogHandler.Instance.Show(ModelStr, Local.ModelSuggestVM_NoPlantsSelected, EDialogTheme.Error);
                return false;
            }
            // Rejects a minimum at or below zero and an empty or reversed range: min 0 fails, and
            // so does min 10 with max 10.
            if (SuggestMinFreq <= 0 || SuggestMinFreq >= SuggestMaxFreq)
            {
                ModalDialogHandler.Instance.Show(ModelStr, Local.ModelSuggestVM_InvalidFrequencyRange, EDialogTheme.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// dsIdx picks the motor (0) or load (1) lines of dual data; the start delay is one sample
        /// at the sampling rate fS.
        /// </summary>
        public AutoModel_V2InParams GetSuggestParams(int fS, bool isDual, int dsIdx)
        {
            // The start delay is one sample period: fS 8000 gives 1.0 / 8000 = 0.000125 s. The
            // pair count and the delay-fit flag come from the options.
            return GetParams(isDual, dsIdx, 1.0 / fS, _Options.MaxNumOfResAntiResPairs, _Options.AutoFitDelay);
        }

        /// <summary>
        /// The motor model is fitted first. For dual data the load model is then fitted from the
        /// second gain and phase lines. Any failure has already shown a dialog in Fit, and the
        /// callback only ever gets a complete result.
        /// </summary>
        public void SuggestModel(int rate, bool isDual)
        {
            ModelSuggestResult result = new ModelSuggestResult
            {
                Motor = Fit(GetSuggestParams(rate, isDual, 0), Local.ModelSuggestVM_ForMotorPlant)
            };
            if (result.Motor == null)
                return;
            if (isDual)
            {
                result.Load = Fit(GetSuggestParams(rate, isDual, 1), Local.ModelSuggestVM_ForLoadPlant);
                if (result.Load == null)
                    return;
            }
            _OnStepSuggested?.Invoke(result);
        }

        /// <summary>
        /// Fits again with the delay and the number of resonances of the given model; load is null
        /// for a single model.
        /// </summary>
        public void OptimizeModel(List<FactorBase> motor, List<FactorBase> load)
        {
            // An empty motor model is tested first, so PlantValidForSuggest does not run and only
            // the no-components message shows. Otherwise PlantValidForSuggest shows its own
            // message.
            if (motor.Count == 0 || !PlantValidForSuggest())
            {
                if (motor.Count == 0)
                    ModalDialogHandler.Instance.Show(ModelStr, Local.ModelSuggestVM_NoComponentsDefined, EDialogTheme.Error);
                return;
            }
            // Dual or single is decided only by whether a load list was passed.
            bool isDual = load != null;
            ModelSuggestResult result = new ModelSuggestResult
            {
                Motor = Fit(GetOptimizeParams(motor, isDual, 0), Local.ModelSuggestVM_ForMotorPlant)
            };
            if (result.Motor == null)
                return;
            if (isDual)
            {
                result.Load = Fit(GetOptimizeParams(load, isDual, 1), Local.ModelSuggestVM_ForLoadPlant);
                if (result.Load == null)
                    return;
            }
            _OnStepSuggested?.Invoke(result);
        }

        AutoModel_V2InParams GetOptimizeParams(List<FactorBase> factors, bool isDual, int dsIdx)
        {
            // The delay is taken from the first Delay factor, or 0 if there is none. Only Res and
            // AntiResPlusRes factors count as pairs: Res, AntiResPlusRes and AntiRes give 2. Delay
            // fitting is off, so that delay stays fixed.
            double delay = (factors.FirstOrDefault(d => d.Type == FactorType.Delay) as FactorDelay)?.Delay ?? 0;
            int pairs = factors.Count(d => d.Type == FactorType.Res || d.Type == FactorType.AntiResPlusRes);
            return GetParams(isDual, dsIdx, delay, pairs, false);
        }

        AutoModel_V2InParams GetParams(bool isDual, int dsIdx, double delay, int pairs, bool fitDelay)
        {
            AutoModel_V2InParams inp = new AutoModel_V2InParams
            {
                MinFreq = SuggestMinFreq,
                MaxFreq = SuggestMaxFreq,
                Delay_sec = delay,
                MaxNumOfResAntiResPairs = pairs,
                BaseType = _Options.BaseSysType,
                Sensitivity = _Options.Sensitivity,
                Gain2PhaseCostRatio = _Options.Gain2PhaseCostRatio,
                AutoFitDelayFlag = fitDelay,
            };
            GraphData gd = GraphsHandler.Instance[GraphParent];
            // Each plant number adds at most one CLI_Plant. A null list adds none and leaves
            // Plants empty.
            foreach (int idx in AvailablePlants ?? new List<int>())
            {
                ChartLine f = IdentHelper.FreqLineByIndex(gd.Lines, idx);
                List<ChartLine> g = IdentHelper.GainLinesByIndex(gd.Lines, idx);
                List<ChartLine> p = IdentHelper.PhaseLinesByIndex(gd.Lines, idx);
                // Single data always uses the first gain and phase line of a number; dual data
                // uses index dsIdx. A number without a frequency line, or without that gain or
                // phase line, is skipped.
                int i = isDual ? dsIdx : 0;
                if (f == null || g.Count <= i || p.Count <= i)
                    continue;
                CLI_Plant plant = new CLI_Plant { Freq_Hz = new List<double>(), Gain_dB = new List<double>(), Phase_deg = new List<double>() };
                // Walks only as far as the shortest of the three lines. It keeps the points inside
                // MinFreq..MaxFreq, bounds included: frequencies 5, 10, 20 and 40 with range
                // 10..20 keep 10 and 20.
                for (int k = 0; k < f.Data.Count && k < g[i].Data.Count && k < p[i].Data.Count; k++)
                {
                    if (f.Data[k] < inp.MinFreq || f.Data[k] > inp.MaxFreq)
                        continue;
                    plant.Freq_Hz.Add(f.Data[k]);
                    plant.Gain_dB.Add(g[i].Data[k]);
                    plant.Phase_deg.Add(p[i].Data[k]);
                }
                // A plant with no point in range is left out, not sent empty.
                if (plant.Freq_Hz.Count > 0)
                    inp.Plants.Add(plant);
            }
            return inp;
        }

        List<FactorBase> Fit(AutoModel_V2InParams inp, string forPlant)
        {
            AutoModel_V2OutParams outp = new AutoModel_V2OutParams();
            // On failure the algorithm's error code and the plant's label are shown. Null is
            // returned, and both callers stop on it.
            if (!Algorithms.Instance.AutoModelV2(inp, outp))
            {
                ModalDialogHandler.Instance.Show(ModelStr,
                    Local.Format(Local.ModelSuggestVM_FailedCalculatingModel, outp.ErrCode) + " " + forPlant, EDialogTheme.Error);
                return null;
            }
            List<FactorBase> factors = new List<FactorBase>();
            // Converts the algorithm's model into factor objects bound to this graph.
            ModelHelper.FillModelFromModel_CLR(GraphParent, factors, outp.Model);
            return factors;
        }
    }
}
