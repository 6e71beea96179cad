/*
 * Settings of the automatic model fit (AutoModelV2): the base system type (0: plant with two
 * integrals, 1: one integral and a low pole), how many resonance/anti-resonance pairs to fit, the
 * noise sensitivity, and whether the delay is fitted too. A base type change is passed on through
 * BaseSysTypeChanged, since the gain factor's units follow it.
 */
using System;
using GeneralServices;

namespace DesignIdentCommon.ViewModels
{
    public class ModelOptionsVM : ViewModelBase
    {
        int _BaseSysType;
        int _MaxNumOfResAntiResPairs = 3;
        double _Sensitivity = 0.5;
        bool _AutoFitDelay = true;

        public Action BaseSysTypeChanged { get; set; }

        public int BaseSysType
        {
            get => _BaseSysType;
            set
            {
                SetProperty(ref _BaseSysType, value);
                BaseSysTypeChanged?.Invoke();
            }
        }
        public int MaxNumOfResAntiResPairs
        {
            get => _MaxNumOfResAntiResPairs;
            set => SetProperty(ref _MaxNumOfResAntiResPairs, value);
        }
        /// <summary>
        /// 0..1, as AutoModel_V2InParams.IsValid accepts it.
        /// </summary>
        public double Sensitivity
        {
            get => _Sensitivity;
            set => SetProperty(ref _Sensitivity, value);
        }
        public bool AutoFitDelay
        {
            get => _AutoFitDelay;
            set => SetProperty(ref _AutoFitDelay, value);
        }
        public double Gain2PhaseCostRatio { get; set; } = 1;
    }
}
