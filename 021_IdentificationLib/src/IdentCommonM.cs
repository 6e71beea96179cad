/*
 * Settings shared by the sine-sweep and the fast identification: run in closed loop (additive
 * injection) or open loop (direct injection), the maximal output amplitude and velocity error
 * allowed during the run, and the post-processing (smoothing) amount of the results.
 */
using System;
using System.Windows.Input;
using GeneralServices;

namespace IdentificationLib
{
    public class IdentCommonM : ViewModelBase
    {
        bool _RunInClosedLoop;
        int _MaxOutputAmp;
        int _MaxVelErr;
        int _PostProcessAmount;

        /// <summary>
        /// Raised when the user applies a new post-processing amount.
        /// </summary>
        public Action PostProcessChanged { get; set; }
        public ICommand PostProcessCommand { get; }

        public bool RunInClosedLoop
        {
            get => _RunInClosedLoop;
            set => SetProperty(ref _RunInClosedLoop, value);
        }
        public int MaxOutputAmp
        {
            get => _MaxOutputAmp;
            set => SetProperty(ref _MaxOutputAmp, value);
        }
        public int MaxVelErr
        {
            get => _MaxVelErr;
            set => SetProperty(ref _MaxVelErr, value);
        }
        /// <summary>
        /// 0 (none) to 100.
        /// </summary>
        public int PostProcessAmount
        {
            get => _PostProcessAmount;
            set => SetProperty(ref _PostProcessAmount, value);
        }

        public IdentCommonM()
        {
            PostProcessCommand = new CommandPostProcess(this);
        }
    }
}
