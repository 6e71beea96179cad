/*
 * Computes the statistics shown for a fitted plant model: recommended acceleration and velocity
 * feed-forward values, and the model-fit cost against the measured lines. UpdateStats derives the
 * feed-forward strings directly from the gain, integral and low-pole factors. It then calls
 * GetParams to pack all factors, together with the measured line data, into the input of the
 * fitting-cost algorithm. Every result is exposed as a string property with a matching tooltip,
 * and each raises PropertyChanged so bound views refresh.
 */
using AlgorithmsWrapper;
using DesignIdentCommon.ModelComponents;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DesignIdentCommon.ViewModels
{
    public class StatsVM : INotifyPropertyChanged
    {
        private string _ModelFitCost;
        private string _ModelFitCostTT;

        /// <summary>
        /// Shown for both feed-forward values until UpdateStats finds a usable factor set; the
        /// tooltips start with the matching explanation.
        /// </summary>
        private const string _CantCalcVal = "NA";
        private string _CalcAccFFw = _CantCalcVal;

        private const string _CantCalc_TT = "Can't calculate; two integrals or one integral and one Low Pole are needed";
        private const string _DefaultAccFFW_TT = "This is a recommended value for AccFFW, based on this model parameters, assuming the model is similar to the identified plant at low and medium frequencies";
        private string _CalcAccFFWTooltip = _CantCalc_TT;

        public string CalcAccFFw
        {
            get => _CalcAccFFw;
            set
            {
                _CalcAccFFw = value;
                OnPropertyChanged("CalcAccFFw");
            }
        }

        public string CalcAccFFWTooltip
        {
            get => _CalcAccFFWTooltip;
            set
            {
                _CalcAccFFWTooltip = value;
                OnPropertyChanged("CalcAccFFWTooltip");
            }
        }


        private string _CalcVelFFw = _CantCalcVal;
        private const string _DefaultVelFFW_TT = "This is a recommended value for VelFFW, based on this model parameters, assuming the model is similar to the identified plant at low and medium frequencies";
        private string _CalcVelFFWTooltip = _CantCalc_TT;

        public string CalcVelFFw
        {
            get => _CalcVelFFw;
            set
            {
                _CalcVelFFw = value;
                OnPropertyChanged("CalcVelFFw");
            }
        }

        public string CalcVelFFWTooltip
        {
            get => _CalcVelFFWTooltip;
            set
            {
                _CalcVelFFWTooltip = value;
                OnPropertyChanged("CalcVelFFWTooltip");
            }
        }




        public string ModelFitCost
        {
            get => _ModelFitCost;
            set
            {
                _ModelFitCost = value;
                OnPropertyChanged("ModelFitCost");
            }
        }

        public string ModelFitCostTT
        {
            get => _ModelFitCostTT;
            set
            {
                _ModelFitCostTT = value;
                OnPropertyChanged("ModelFitCostTT");
            }
        }

        string _CostTextM;
        string _CostTextL;
        string _ModelFitCostL;
        string _ModelFitCostLTT;
        bool _IsDual;

        /// <summary>
        /// Titles of the motor (or single) and load responses the costs are shown for.
        /// </summary>
        public string CostTextM
        {
            get => _CostTextM;
            set { _CostTextM = value; OnPropertyChanged("CostTextM"); }
        }
        public string CostTextL
        {
            get => _CostTextL;
            set { _CostTextL = value; OnPropertyChanged("CostTextL"); }
        }
        public string ModelFitCostL
        {
            get => _ModelFitCostL;
            set { _ModelFitCostL = value; OnPropertyChanged("ModelFitCostL"); }
        }
        public string ModelFitCostLTT
        {
            get => _ModelFitCostLTT;
            set { _ModelFitCostLTT = value; OnPropertyChanged("ModelFitCostLTT"); }
        }
        public bool IsDual
        {
            get => _IsDual;
            set { _IsDual = value; OnPropertyChanged("IsDual"); }
        }

        public void OnLoaded(bool isDual)
        {
            IsDual = isDual;
            ModelFitCost = ModelFitCostL = "";
            ModelFitCostTT = ModelFitCostLTT = "";
        }

        /// <summary>
        /// Fit costs of the motor model against the measured lines of the selected plants, and of
        /// the load model (null when single) against the load lines.
        /// </summary>
        public void UpdateCosts(List<FactorBase> usedM, List<FactorBase> usedL, ModelSuggestVM suggest)
        {
            int plantIdx = suggest.AvailablePlants?.Count == 1 ? suggest.AvailablePlants[0] : -1;
            UpdateStats(usedM, suggest.GraphParent, plantIdx, suggest.SuggestMinFreq, suggest.SuggestMaxFreq);
            if (usedL == null)
                return;
            try
            {
                AutoModelFittingCostOutParams outp = new AutoModelFittingCostOutParams();
                bool success = Algorithms.Instance.AutoModelFittingCost(GetParams(usedL, suggest.GraphParent, plantIdx, suggest.SuggestMinFreq, suggest.SuggestMaxFreq, 1), outp);
                ModelFitCostL = success ? outp.Cost.ToString("F3") : $"Err: {outp.ErrCode}";
                ModelFitCostLTT = "Real-time Model fit optimizer cost";
            }
            catch (Exception exc)
            {
                ModelFitCostL = "can't calc";
                ModelFitCostLTT = exc.Message;
            }
        }

        /// <summary>
        /// Shows the feed-forward values of an AutoModelV2 result, times 10^6 under AMAT scaling.
        /// </summary>
        public void UpdateFFW(AutoModel_V2OutParams outp, bool scalingAMAT)
        {
            double factor = scalingAMAT ? 1000000 : 1;
            CalcAccFFWTooltip = _DefaultAccFFW_TT;
            CalcVelFFWTooltip = _DefaultVelFFW_TT;
            CalcAccFFw = (outp.AccFFW * factor).ToString("F3");
            CalcVelFFw = (outp.VelFFW * factor).ToString("F3");
        }

        public void UpdateStats(List<FactorBase> usedF, string graphParent, int plantIdx, double minFreq, double maxFreq)
        {

            // Factors are found by their Type tag; only the first Gain and first Integrals entries
            // are used, while every LowPole is collected.
            FactorGain gf = (FactorGain)usedF.FirstOrDefault(d => d.Type == FactorType.Gain);
            FactorIntegrals fi = (FactorIntegrals)usedF.FirstOrDefault(d => d.Type == FactorType.Integrals);
            List<FactorLowPole> flps = usedF.Where(d => d.Type == FactorType.LowPole).Cast<FactorLowPole>().ToList();
            // A feed-forward value is given only for a gain plus either one integral with exactly
            // one low pole, or two integrals with no low pole. Any other mix, such as power 1 with
            // no low pole or two low poles, falls to the NA branch.
            if (gf != null && fi != null && ((fi.Power == 1 && flps.Count == 1) || (fi.Power == 2 && flps.Count == 0)))
            {
                CalcAccFFWTooltip = _DefaultAccFFW_TT;
                CalcVelFFWTooltip = _DefaultVelFFW_TT;
                // The acceleration value is 2^22 divided by the gain, to three decimals; for a
                // gain of 1024 it gives 4096.000.
                CalcAccFFw = (Math.Pow(2, 22) / gf.Gain).ToString("F3");
                // With two integrals there is no low pole and the velocity value is 0. Otherwise
                // it is 2π times the low-pole frequency times 2^16, divided by the gain, so a 10
                // Hz pole with gain 65536 gives 62.832.
                CalcVelFFw = flps.Count == 0 ? "0" : ((2 * Math.PI * flps[0].Frequency * Math.Pow(2, 16)) / gf.Gain).ToString("F3");
            }
            else
            {
                CalcAccFFWTooltip = _CantCalc_TT;
                CalcVelFFWTooltip = _CantCalc_TT;
                CalcAccFFw = _CantCalcVal;
                CalcVelFFw = _CantCalcVal;
            }



            // The cost step does not depend on the feed-forward result and runs in every case.
            // Missing gain or integral factors, and line-data failures, surface as exceptions from
            // GetParams and end in the catch, which shows the exception message as the tooltip. A
            // false return from the algorithm instead shows its error code.
            try
            {
                AutoModelFittingCostInParams auto_mdl_fitting_cost_inParams = GetParams(usedF, graphParent, plantIdx, minFreq, maxFreq);
                AutoModelFittingCostOutParams auto_mdl_fitting_cost_outParams = new AutoModelFittingCostOutParams();
                bool success = Algorithms.Instance.AutoModelFittingCost(auto_mdl_fitting_cost_inParams, auto_mdl_fitting_cost_outParams);
                ModelFitCost = success ? auto_mdl_fitting_cost_outParams.Cost.ToString("F3") : $"Err: {auto_mdl_fitting_cost_outParams.ErrCode}";
                ModelFitCostTT = "Real-time Model fit optimizer cost";
            }
            catch (Exception exc)
            {
                ModelFitCost = "can't calc";
                ModelFitCostTT = exc.Message;
            }

        }

        /// <summary>
        /// Builds the fitting-cost input from the factors and measured data without running the
        /// algorithm. It is public and static, so it can be called apart from this view model.
        /// Throws when the gain or integral factor is absent, or when filling the line data returns
        /// a nonzero code.
        /// </summary>
        public static AutoModelFittingCostInParams GetParams(List<FactorBase> usedF, string graphParent, int plantIdx, double minFreq, double maxFreq, int dsIdx = 0)
        {
            FactorGain gf = (FactorGain)usedF.FirstOrDefault(d => d.Type == FactorType.Gain);
            FactorIntegrals fi = (FactorIntegrals)usedF.FirstOrDefault(d => d.Type == FactorType.Integrals);
            List<FactorLowPole> flps = usedF.Where(d => d.Type == FactorType.LowPole).Cast<FactorLowPole>().ToList();
            if (gf == null) throw new Exception("'Gain' factor must be defined");
            if (fi == null) throw new Exception("'Integral' factor must be defined");

            MultiPlant_InParams_Base seedParams = new MultiPlant_InParams_Base();
            // Loads the measured frequency, gain and phase arrays for the given plant index,
            // passing the minFreq and maxFreq band; a return of 0 means success.
            int err = DesignIdentHelper.FillMultiPlant_InParams_Base_LinesData_NoModel(graphParent, seedParams, plantIdx, minFreq, maxFreq);
            if (err == 0 && seedParams.NumberOfPlants <= dsIdx)
                err = -106;
            if (err != 0)
                throw new Exception($"Failed preparing Plant data: {err}");

            List<FactorRes> frs = usedF.Where(d => d.Type == FactorType.Res).Cast<FactorRes>().ToList();
            List<FactorAntiRes> fars = usedF.Where(d => d.Type == FactorType.AntiRes).Cast<FactorAntiRes>().ToList();
            // Only the first entry of each seed array feeds the raw frequency, magnitude and
            // phase. Resonance and anti-resonance factors become parallel frequency and damping
            // lists, in factor order.
            AutoMdl_Step02OutParams outParams_Step02 = new AutoMdl_Step02OutParams()
            {
                RawFreqOut = seedParams.Freqs[dsIdx],
                RawMagMeanOut = seedParams.Gains[dsIdx],
                RawPhaMeanOut = seedParams.Phases[dsIdx],
                ResonanceFreq = frs.Select(d => d.Frequency).ToList(),
                ResDamping = frs.Select(d => d.Damping).ToList(),
                AntiResonanceFreq = fars.Select(d => d.Frequency).ToList(),
                AntiResonanceDamp = fars.Select(d => d.Damping).ToList()
            };

            // With no Delay factor the delay is 0 seconds.
            double timeDelay = ((FactorDelay)usedF.FirstOrDefault(d => d.Type == FactorType.Delay))?.Delay ?? 0;
            List<FactorLowPass2OrderFilter> flpf2s = usedF.Where(d => d.Type == FactorType.LowPass2OrderFilter).Cast<FactorLowPass2OrderFilter>().ToList();
            List<FactorHighPole> fhps = usedF.Where(d => d.Type == FactorType.HighPole).Cast<FactorHighPole>().ToList();

            // The combined anti-resonance-plus-resonance lists are always passed empty; no factor
            // fills them here.
            AutoModelFittingCostInParams auto_mdl_fitting_cost_inParams = new AutoModelFittingCostInParams()
            {
                Step02_Out = outParams_Step02,
                DelaySec = timeDelay,
                PlantGain = gf.Gain,
                No_of_PlanIntegral = fi.Power,
                LowPoleHz = flps.Select(d => d.Frequency).ToList(),
                SecondOrderPoleHz = flpf2s.Select(d => d.Frequency).ToList(),
                SecondOrderDamping = flpf2s.Select(d => d.Damping).ToList(),
                AntiResPlusRes_AntiResFreq = new System.Collections.Generic.List<double>(),
                AntiResPlusRes_AntiResDamping = new System.Collections.Generic.List<double>(),
                AntiResPlusRes_ResFreq = new System.Collections.Generic.List<double>(),
                AntiResPlusRes_ResDamping = new System.Collections.Generic.List<double>(),
                HighPoleFreqHz = fhps.Select(d => d.Frequency).ToList()
            };
            return auto_mdl_fitting_cost_inParams;
        }



        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
