/*
 * Holds the state bound by the data-recording panel: enable flag, progress bar value and
 * visibility, status text, auto-record and freeze checks, upload visibility and five commands.
 * Every command and the freeze setting act on the one GraphicViewerControl given to the
 * constructor. Each setter raises PropertyChanged for its binding. IsInProgress instead sets
 * ProgressBarVisibility and asks WPF to requery which commands can run.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace DataRecLib.DataRecControl
{
    public class DataRecordingControlViewModel : INotifyPropertyChanged
    {
        private bool _IsDataRecControlEnabled;
        private double _ProgressBarValue;
        private string _StatusText;
        private bool _IsAutoRecChecked;
        private bool _IsFreezeChecked;
        /// <summary>
        /// Set once in the constructor and shared by all five commands and the freeze setter.
        /// </summary>
        private readonly GraphicViewerControl _Gvc;

        public bool IsDataRecControlEnabled
        {
            get
            {
                return _IsDataRecControlEnabled;
            }
            set
            {
                _IsDataRecControlEnabled = value;
                OnPropertyChanged("IsDataRecControlEnabled");
            }
        }

        public Visibility ProgressBarVisibility
        {
            get
            {
                return _ProgressBarVisibility;
            }
            set
            {
                _ProgressBarVisibility = value;
                OnPropertyChanged("ProgressBarVisibility");
            }
        }

        public double ProgressBarValue
        {
            get
            {
                return _ProgressBarValue;
            }
            set
            {
                // NaN and infinite values are dropped and the old value stays, so a ratio such as
                // 0/0 never reaches the bar.
                if (Double.IsNaN(value) || Double.IsInfinity(value))
                {
                    return;
                }
                _ProgressBarValue = value;
                OnPropertyChanged("ProgressBarValue");
            }
        }

        public string StatusText
        {
            get
            {
                return _StatusText;
            }
            set
            {
                _StatusText = value;
                OnPropertyChanged("StatusText");
            }
        }

        public bool IsAutoRecChecked
        {
            get
            {
                return _IsAutoRecChecked;
            }
            set
            {
                _IsAutoRecChecked = value;
                OnPropertyChanged("IsAutoRecChecked");
            }
        }

        public bool IsFreezeChecked
        {
            get
            {
                return _IsFreezeChecked;
            }
            set
            {
                _IsFreezeChecked = value;
                // The viewer is told before bindings are notified, on every set, even when the
                // value is unchanged.
                _Gvc.FreezAxesChanged(value);
                OnPropertyChanged("IsFreezeChecked");
            }
        }

        public Visibility NBUploadUsed
        {
            get
            {
                return _NBUploadUsed;
            }
            set
            {
                _NBUploadUsed = value;
                OnPropertyChanged("NBUploadUsed");
            }
        }

        public ICommand StartAndShowGraphCommand { get; }
        public ICommand ForceTriggerCommand { get; }
        public ICommand StartCommand { get; }
        public ICommand UploadCommand { get; }
        public ICommand StopCommand { get; }

        private bool _IsInProgress;
        public bool IsInProgress
        {
            get { return _IsInProgress; }

            set
            {
                _IsInProgress = value;
                // True makes the bar visible; false hides it but keeps its layout space.
                ProgressBarVisibility = _IsInProgress ? Visibility.Visible : Visibility.Hidden;
                CommandManager.InvalidateRequerySuggested();     // for commands can execute to be invoke immediately 
            }
        }

        /// <summary>
        /// The progress bar starts hidden and the upload element collapsed until a setter changes
        /// them.
        /// </summary>
        private Visibility _ProgressBarVisibility = Visibility.Hidden;
        private Visibility _NBUploadUsed = Visibility.Collapsed;

        /// <summary>
        /// The same gvc goes to every command, and the IsFreezeChecked setter calls it, so it must
        /// be non-null before that setter runs.
        /// </summary>
        public DataRecordingControlViewModel(GraphicViewerControl gvc)
        {
            _Gvc = gvc;
            StartAndShowGraphCommand = new CommandStartAndShowGraph(_Gvc);
            ForceTriggerCommand = new CommandForceTrigger(_Gvc);
            StartCommand = new CommandStart(_Gvc);
            UploadCommand = new CommandUpload(_Gvc);
            StopCommand = new CommandStop(_Gvc);
        }

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
