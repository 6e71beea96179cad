/*
 * Holds the bindable status and progress of an automatic tuning run and grades results by colour.
 * Status text and colour change together through SetState, and progress through SetPBarMax and
 * PBarValue. Setting InOptimization to true resets every run flag in one step. Single stepping
 * pairs InSingleStep with SingleStepChecked: unchecking the box while paused fires OnSingleStep to
 * resume. GetColor compares a measured value with its target to pick a display brush.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using PCSuiteCommons;
using GeneralServices;

namespace TuningLib.PIV.AutoPIV
{

    public enum PerformanceTypes
    {
        SettlingTime, Overshoot, Jitter, HighNoise
    }

    public enum Quality
    {
        Low, Mid, High, Ultra
    }

    public enum StateColors
    {
        Process, Error, Success, Warning
    }


    public class StateModel : ViewModelBase
    {
        /// <summary>
        /// Covers all four StateColors values, so the lookup in SetState finds every defined enum
        /// value.
        /// </summary>
        private static readonly Dictionary<StateColors, SolidColorBrush> _StateColorsDict = new Dictionary<StateColors, SolidColorBrush>
        {
            { StateColors.Process, Commons.CLR_TextBlue   },
            { StateColors.Error  , Commons.CLR_RedDark    },
            { StateColors.Success, Commons.CLR_GreenDark  },
            { StateColors.Warning, Commons.CLR_Orange     },
        };

        public Action OnSingleStep { get; set; }

        private string _StateHdr;
        public string StateHdr
        {
            get => _StateHdr;
            set => SetProperty(ref _StateHdr, value);
        }

        private string _StateTxt;
        public string StateTxt
        {
            get => _StateTxt;
            set => SetProperty(ref _StateTxt, value);
        }

        private Brush _StateColor;
        public Brush StateColor
        {
            get => _StateColor;
            set => SetProperty(ref _StateColor, value);
        }

        private int _PBarMax;
        public int PBarMax
        {
            get => _PBarMax;
            set => SetProperty(ref _PBarMax, value);
        }

        private int _PBarValue;
        public int PBarValue
        {
            get => _PBarValue;
            set => SetProperty(ref _PBarValue, value);
        }



        private bool _UiEnabled;
        public bool UiEnabled
        {
            get => _UiEnabled;
            set => SetProperty(ref _UiEnabled, value);
        }

        private bool _RunView;
        public bool RunView
        {
            get => _RunView;
            set => SetProperty(ref _RunView, value);
        }


        private bool _CanApply;
        public bool CanApply
        {
            get => _CanApply;
            set => SetProperty(ref _CanApply, value);
        }

        private bool _InOptimization;
        public bool InOptimization
        {
            get => _InOptimization;
            set
            {
                // Only a true value resets state; setting false leaves header, text and flags as
                // they were.
                SetProperty(ref _InOptimization, value);
                if (value)
                {
                    StateHdr = "";
                    StateTxt = "";
                    CanApply = false;
                    RunView = true;
                    Canceled = false;
                    Halted = false;
                    CanHalt = false;
                    PBarValue = 0;
                    SetInSingleStep(false);
                }
                // Asks WPF to re-evaluate command CanExecute states on the UI thread after every
                // change, whether to true or to false.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                }));
            }
        }


        private bool _SingleStepChecked;
        public bool SingleStepChecked
        {
            get => _SingleStepChecked;
            set
            {
                SetProperty(ref _SingleStepChecked, value);
                // Unchecking while paused in a single step resumes the run through OnSingleStep;
                // unchecking when not paused only updates the flag.
                if (!value && InSingleStep)
                {
                    OnSingleStep?.Invoke(); // continue single step
                }
            }
        }

        /// <summary>
        /// Unlike the properties above, these flags do not raise change notification themselves.
        /// </summary>
        public bool Canceled { get; set; }
        public bool Halted { get; set; }
        public bool CanHalt { get; set; }
        public bool InSingleStep { get; set; }

        /// <summary>
        /// The value goes back to zero whenever the maximum changes, so the bar restarts empty.
        /// </summary>
        public void SetPBarMax(int max)
        {
            PBarMax = max;
            PBarValue = 0;
        }

        public void SetInSingleStep(bool enabled)
        {
            InSingleStep = enabled;
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        public void SetState(string header, string text, StateColors color)
        {
            StateHdr = header;
            StateTxt = text;
            StateColor = _StateColorsDict[color];
        }

        /// <summary>
        /// NaN means no measurement and gives a transparent brush. A zero target is always red,
        /// which also keeps the percentage below from dividing by zero. Otherwise a met target is
        /// green, and a miss is graded by its size relative to the target.
        /// </summary>
        public static SolidColorBrush GetColor(double actual, double target, bool higherIsBetter)
        {
            if (double.IsNaN(actual))
            {
                return Brushes.Transparent;
            }
            if (target == 0)
            {
                return Commons.CLR_RedDark;
            }
            if ((higherIsBetter ? actual >= target : actual <= target))
            {
                return Commons.CLR_GreenDark;
            }
            // Example with target 100 where lower is better: 108 gives 8 percent and yellow, 125
            // gives 25 and orange, and 140 gives 40 and red.
            double perc = Math.Abs(actual - target) / target * 100;
            if (perc <= 10)
            {
                return Commons.CLR_TextYellow;
            }
            if (perc <= 30)
            {
                return Commons.CLR_Orange;
            }
            return Commons.CLR_RedDark;
        }
    }




}
