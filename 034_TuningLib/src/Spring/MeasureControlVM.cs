/*
 * Tracks a measurement run for binding: whether it is running, its progress against a total with a
 * "current / total" text, and whether measuring and showing the last result are enabled. Callers
 * run StartMeasure, then UpdateProgress as steps finish, then CompleteMeasure. The commands are
 * assigned from outside.
 */
using GeneralServices;
using System;
using System.Windows.Input;

namespace TuningLib.Spring
{
    public class MeasureControlVM : ViewModelBase
    {
        private bool _IsMeasuring;
        public bool IsMeasuring
        {
            get => _IsMeasuring;
            private set => SetProperty(ref _IsMeasuring, value);
        }

        private int _Progress;
        public int Progress
        {
            get => _Progress;
            private set => SetProperty(ref _Progress, value);
        }

        private int _Total;
        public int Total
        {
            get => _Total;
            private set => SetProperty(ref _Total, value);
        }

        private string _ProgressText = "";
        public string ProgressText
        {
            get => _ProgressText;
            private set => SetProperty(ref _ProgressText, value);
        }

        private bool _CanDisplayLast = false;
        public bool CanDisplayLast
        {
            get => _CanDisplayLast;
            private set => SetPropertyRequery(ref _CanDisplayLast, value);
        }

        private bool _IsEnabled = true;
        public bool IsEnabled
        {
            get => _IsEnabled;
            private set => SetPropertyRequery(ref _IsEnabled, value);
        }

        public ICommand MeasureCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand DisplayLastCommand { get; set; }

        public void StartMeasure(int total)
        {
            // Leaves IsEnabled as it is; callers disable measuring through SetMeasureEnabled.
            Total = total;
            Progress = 0;
            ProgressText = "";
            IsMeasuring = true;
        }

        public void CompleteMeasure()
        {
            IsMeasuring = false;
            ProgressText = "";
            // Re-enables measuring regardless of what SetMeasureEnabled set earlier.
            IsEnabled = true;
        }

        public void UpdateProgress(int current, int total)
        {
            Progress = current;
            Total = total;
            // For current 3 and total 10 the text reads "3 / 10". Total is updated as well, so it
            // can change during a run.
            ProgressText = string.Format("{0} / {1}", current, total);
        }

        public void SetMeasureEnabled(bool enabled)
        {
            IsEnabled = enabled;
        }

        public void SetDisplayLastEnabled(bool enabled)
        {
            CanDisplayLast = enabled;
        }
    }
}
