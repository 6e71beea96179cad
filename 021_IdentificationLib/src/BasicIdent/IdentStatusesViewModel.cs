/*
 * Holds the live status of an identification run for UI binding: progress percentage, cycle
 * counters, current frequency and amplitude, elapsed seconds and excitation limits. SetStartData
 * fixes the cycle count and limits, StartNewCycle and StartOneFrequency mark each cycle and
 * frequency, and IncrementProgress adds one frequency's share to the bar. Setting IdentRunning
 * true starts a one-second timer that counts ElapsedTime. Setting it false stops the timer and
 * resets everything through Clear. Pausing sets WaitForFreqToEnd, and clearing that flag makes WPF
 * re-query command availability.
 */
using PCSuiteCommons;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Input;

namespace IdentificationLib.BasicIdent
{
    /// <summary>
    /// View model to manage running statuses
    /// Mainly to inform ui changes, or control ui behavior
    /// for example Stop or Pause behavior is based on ident type
    /// </summary>
    public class IdentStatusesViewModel : INotifyPropertyChanged
    {

        private double _ProgressBarPos;

        private bool _IdentRunning;

        private bool _Paused;

        private bool _WaitForFreqToEnd;

        private int _CurrCycle, _TotalCycle;

        private string _CurrentFreq, _CurrentAmp;

        private int _ElapsedTime;

        private string _AmplitudeLimits;

        private string _ControlModeText;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so ElapsedTime and its
        /// change notification are updated off the UI thread.
        /// </summary>
        readonly Timer _ProcessTimer = new Timer()
        {
            Interval = 1000,
            AutoReset = true
        };
        private readonly object _TickLock = new object();
        public IdentStatusesViewModel()
        {
            // Each tick adds one second while running; only SetStartData and Clear reset the count.
            _ProcessTimer.Elapsed += (s, e) =>
            {
                lock (_TickLock)
                {
                    if (_IdentRunning)
                        ElapsedTime++;
                }
            };
        }
        public int NumOfFreqInCycle { get; set; }

        public double ProgressBarPos
        {
            get { return _ProgressBarPos; }
            set
            {
                _ProgressBarPos = value;
                OnPropertyChanged(nameof(ProgressBarPos));
            }
        }

        /// <summary>
        /// Got while ident is running
        /// </summary>
        public bool IdentRunning
        {
            get { return _IdentRunning; }
            set
            {
                _IdentRunning = value;
                OnPropertyChanged(nameof(IdentRunning));
                // Starting only resumes the timer without zeroing ElapsedTime, which SetStartData
                // does; stopping resets all status through Clear.
                if (value)
                    _ProcessTimer.Start();
                else
                    Clear();
            }
        }

        /// <summary>
        /// ask to pause
        /// </summary>
        public bool Paused
        {
            get { return _Paused; }
            set
            {
                _Paused = value;
                OnPropertyChanged(nameof(Paused));
                // A pause request also sets WaitForFreqToEnd; clearing Paused leaves
                // WaitForFreqToEnd as it is.
                if (value)
                    WaitForFreqToEnd = true;
            }
        }

        /// <summary>
        /// In pause row should end
        /// </summary>
        public bool WaitForFreqToEnd
        {
            get => _WaitForFreqToEnd;
            set
            {
                // Commands are re-queried only when the flag was true before this set, e.g. true
                // to false when the pending frequency ends, never on false to true. No
                // PropertyChanged is raised for this property.
                var refreshRibbon = _WaitForFreqToEnd;
                _WaitForFreqToEnd = value;
                // Dispatcher.Invoke runs the re-query on the UI thread and blocks the caller until
                // it is done, so worker threads may set this flag.
                if (refreshRibbon)
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // update ribbon buttons
                        CommandManager.InvalidateRequerySuggested();
                    });
            }
        }

        /// <summary>
        /// in case grid is chose, number of cycle in current run
        /// </summary>
        public int CurrCycle
        {
            get => _CurrCycle;
            set
            {
                _CurrCycle = value;
                OnPropertyChanged(nameof(CurrCycle));
            }
        }

        /// <summary>
        /// In case grid method is used
        /// </summary>
        public int TotalCycle
        {
            get => _TotalCycle;
            set
            {
                _TotalCycle = value;
                OnPropertyChanged(nameof(TotalCycle));
                // Any new total restarts the counter, so CurrCycle is 0 afterwards.
                CurrCycle = 0;
            }
        }

        public string CurrentFreq
        {
            get => _CurrentFreq;
            set
            {
                _CurrentFreq = value;
                OnPropertyChanged(nameof(CurrentFreq));
            }
        }

        public string CurrentAmp
        {
            get => _CurrentAmp;
            set
            {
                _CurrentAmp = value;
                OnPropertyChanged(nameof(CurrentAmp));
            }
        }

        /// <summary>
        /// Seconds since ident begin,
        /// Regards to activity only
        /// </summary>
        public int ElapsedTime
        {
            get => _ElapsedTime;
            set
            {
                _ElapsedTime = value;
                OnPropertyChanged(nameof(ElapsedTime));
            }
        }

        public string AmplitudeLimits
        {
            get => _AmplitudeLimits;
            set
            {
                _AmplitudeLimits = value;
                OnPropertyChanged(nameof(AmplitudeLimits));
            }
        }

        /// <summary>
        /// Defines tuning mode related string
        /// </summary>
        public string ControlModeText
        {
            get => _ControlModeText;
            set
            {
                _ControlModeText = value;
                OnPropertyChanged(nameof(ControlModeText));
            }
        }

        /// <summary>
        /// Save status data on start, used for estimates
        /// </summary>
        /// <param name="setup"></param>
        public void SetStartData(IdentSetup setup)
        {
            // Grid mode adds AdditionalCycle cycles to the first one, e.g. AdditionalCycle 2 gives
            // TotalCycle 3; without grid there is exactly one cycle.
            var multFactor = setup.Automations.AutomaticFrequencyGrid
                ? setup.Automations.AdditionalCycle + 1
                : 1;

            ElapsedTime = 0;
            ProgressBarPos = 0;
            TotalCycle = multFactor;

            AmplitudeLimits =
                $"(limits: {setup.General.MinimalExcitationAmplitude} mA to {setup.General.MaximalExcitationAmplitude} mA)";
        }

        /// <summary>
        /// Start new cycle while grid is used
        /// </summary>
        /// <param name="numOfFreqInCycle"></param>
        public void StartNewCycle(int numOfFreqInCycle)
        {
            NumOfFreqInCycle = numOfFreqInCycle;
            // Progress snaps to the start of this cycle before the counter advances: with
            // TotalCycle 3 and CurrCycle 1, the bar becomes 33.33 and CurrCycle becomes 2,
            // overwriting whatever IncrementProgress accumulated.
            ProgressBarPos = 100d / TotalCycle * CurrCycle;
            CurrCycle++;
        }


        /// <summary>
        /// Starting new row data
        /// </summary>
        /// <param name="freq"></param>
        /// <param name="amp"></param>
        public void StartOneFrequency(double freq, int amp)
        {
            // Two decimals in the current culture, e.g. 12.5 gives "12.50".
            CurrentFreq = freq.ToString("F2");
            CurrentAmp = amp.ToString();
        }

        /// <summary>
        /// call only while ident is running
        /// </summary>
        public void IncrementProgress()
        {
            // Ignored once IdentRunning is false, so the cleared bar stays at 0. Each call adds
            // one frequency's share: 3 cycles of 10 frequencies add 100 / 3 / 10 = 3.33, and ten
            // calls reach the next cycle's start. The arithmetic is in double, so a zero divisor
            // adds infinity instead of throwing.
            if (IdentRunning)
                ProgressBarPos += 100d / TotalCycle / NumOfFreqInCycle;
        }

        /// <summary>
        /// Clening after ident run ends
        /// </summary>
        private void Clear()
        {
            // The timer stops first so that counting ends before ElapsedTime is zeroed.
            lock (_TickLock)
            {
                _ProcessTimer.Stop();
                ElapsedTime = 0;
            }
            // Clearing Paused leaves WaitForFreqToEnd untouched, so it is reset separately at the
            // end. That reset also re-queries commands if the flag was set.
            Paused = false;
            TotalCycle = 0;
            CurrCycle = 0;
            CurrentFreq = "";
            CurrentAmp = "";
            ProgressBarPos = 0;
            AmplitudeLimits = "";
            WaitForFreqToEnd = false;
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
