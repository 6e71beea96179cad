/*
 * Setup of the fast (noise-injection) identification, built on the identification setup it shares
 * its CommonM and transfer function with: the current to inject (a slider over the peak current),
 * the frequency range (from FreqRangeFrom up to the maximal frequency that the down-sampling
 * index FreqRangeToIdx gives), and the limits of the run.
 */
using System;
using System.Windows.Input;
using GeneralComms;
using GeneralServices;
using IdentificationLib.TransferFunction;
using SyvaZo;
using SyvaZo.Services;

namespace IdentificationLib.FastIdent
{
    public class FastIdentSetupM : ViewModelBase
    {
        readonly IdentSetup _Setup;
        double _FreqRangeFrom;
        int _FreqRangeToIdx;

        public Action OnSaveSetup { get; set; }
        public Action OnLoadSetup { get; set; }
        public ICommand LoadDefaultsCommand { get; }

        public SliderModel SliderCurM { get; } = new SliderModel { LeftText = "Current to use:", ValUnits = "mA" };
        public IdentCommonM CommonM => _Setup.CommonM;
        public TransferFuncModel TFuncModel => _Setup.TFuncModel;
        public bool NeedMotorOff => _Setup.NeedMotorOff;
        public bool NeedOpenLoopOff => _Setup.NeedOpenLoopOff;

        public double FreqRangeFrom
        {
            get => _FreqRangeFrom;
            set => SetProperty(ref _FreqRangeFrom, value);
        }
        /// <summary>
        /// 0..3; the controller down-samples the recording by 2^(3 - FreqRangeToIdx).
        /// </summary>
        public int FreqRangeToIdx
        {
            get => _FreqRangeToIdx;
            set { SetProperty(ref _FreqRangeToIdx, value); OnPropertyChanged(nameof(MaxFreq)); }
        }

        /// <summary>
        /// Half the recording rate after down-sampling.
        /// </summary>
        public double MaxFreq
        {
            get
            {
                int rate = CommAPIWrapper.Instance.IsConnected ? CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate : ControllerIdentityContainer.DefaultSamplingRate();
                return rate / 2.0 / Math.Pow(2, 3 - FreqRangeToIdx);
            }
        }

        public long CurrentToUse => SliderCurM.Value;
        public int MaxOutputAmp => CommonM.MaxOutputAmp;
        public int MaxPosErr => IdentSetup.MaxPosErrByMaxOutAmp(CommonM.MaxOutputAmp);
        public int MaxVelErr => CommonM.MaxVelErr;
        public int PostProcessAmount => CommonM.PostProcessAmount;

        /// <summary>
        /// Chirp where the controller has it, else a pseudo-random binary sequence; additive in
        /// closed loop, direct in open loop.
        /// </summary>
        public int InjectTypeVal
        {
            get
            {
                bool cl = CommonM.RunInClosedLoop;
                if (IdentSetup.ChirpSupported)
                    return (int)(cl ? TuningCommons.InjectTypes.ChirpAdditive : TuningCommons.InjectTypes.ChirpDirect);
                return (int)(cl ? TuningCommons.InjectTypes.PRBSAdditive : TuningCommons.InjectTypes.PRBSDirect);
            }
        }

        public FastIdentSetupM(IdentSetup setup)
        {
            _Setup = setup;
            LoadDefaultsCommand = new CommandLoadDefaults(this);
            LoadDefaultValues();
        }

        public void LoadDefaultValues()
        {
            SliderCurM.ValuePercent = 10;
            FreqRangeFrom = 20;
            FreqRangeToIdx = 0;
            CommonM.PostProcessAmount = 0;
        }
    }
}
