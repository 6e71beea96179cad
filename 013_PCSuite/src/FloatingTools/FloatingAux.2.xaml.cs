/*
 * Reads and writes one drive parameter, the dual loop factor, and plots a live velocity chart for
 * the selected axis. Connect registers the factor's text box with a DataControlsSync and hands the
 * axis to a FloatingAxis, whose callback re-targets the chart and reloads the factor. Each
 * finished upload or download clears the busy flag and turns the factor into the chart gain and a
 * ratio over 65536. Closing the window only hides it unless ForceClose ran first, so one instance
 * is reused across connections.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Charter.LiveChart;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons;
using StatusesLib;

namespace PCSuite.FloatingTools
{
    public partial class FloatingAux : Window, IFloatingWindow, INotifyPropertyChanged
    {
        #region general

        public const string WindowStr = "FloatingAux";
        private const string AuxStr = "Dual Loop - Aux. Encoder Calibration";
        public string WindowTitle => WindowStr;

        private string _Axis;
        private bool _InProgress;
        private bool _IsErr;
        private string _ErrText;
        public bool NotForSingleAxis => false;
        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                _FloatingAxis.PCSuiteAxisChanged(value);
            }
        }

        public bool InProgress
        {
            get => _InProgress;
            set
            {
                _InProgress = value;
                OnPropertyChanged(nameof(InProgress));
            }
        }

        public bool IsErr
        {
            get => _IsErr;
            set
            {
                _IsErr = value;
                OnPropertyChanged(nameof(IsErr));
            }
        }

        public string ErrText
        {
            get => _ErrText;
            set
            {
                _ErrText = value;
                OnPropertyChanged(nameof(ErrText));
            }
        }

        private bool _Connected;
        private bool _RealClose;
        /// <summary>
        /// Links the DualLoopFact parameter to SITB_DualLoopFact once Connect calls InitCommands,
        /// and raises the upload, download and error events handled below.
        /// </summary>
        private readonly DataControlsSync _DSC = new DataControlsSync(AuxStr);
        private readonly FloatingAxis _FloatingAxis;

        public GraphicStatusSetupM AuxSetup { get; } = new GraphicStatusSetupM();
        public ParamReaderModel AuxReader { get; } = new ParamReaderModel();

        public FloatingAux()
        {
            // The constructor replaces the initializer's instance with one seeded from saved
            // settings, falling back to 100 ms, 10 s and 0.25 when a stored value cannot be read.
            AuxSetup = new GraphicStatusSetupM
            {
                SampleRateMS = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("FloatingAux_SampleRateMS", 100),
                TimeFrameSec = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("FloatingAux_TimeFrameSec", 10),
                SmoothValue = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("FloatingAux_SmoothValue", 0.25),
                XAxisTitle = "Time",
                YAxisFormat = "F1",
                Mnemonic = "AuxVel",
                LineColor = Colors.Red,
                LineColor2 = Colors.Blue,
                IsFill = false
            };
            // Must run before any named control is used, and the DataContext lets the XAML bind to
            // InProgress, IsErr and ErrText.
            InitializeComponent();
            DataContext = this;

            CiInfoHandler.Instance.RemoteUnitConnectionStateChanged += (port, isConnected) =>
            {
                // The _Connected test comes first, so _FloatingAxis is never read while it is
                // still null or after Disconnect. Events for other ports are ignored.
                if (!_Connected || port != _FloatingAxis.WindowAxis) return;
                if (isConnected)
                {
                    IsErr = false;
                    RefreshParams();
                }
                else
                {
                    IsErr = true;
                    ErrText = "Ci remote unit disconnected";
                }
            };

            // SetAxisToControls is the callback that points the chart at the new axis and re-reads
            // the factor.
            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, SetAxisToControls);

            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingAux_IsOnTop", false);
            _DSC.UploadEndedEvent += UlDlEnded;
            _DSC.DownloadEndedEvent += UlDlEnded;
            // On failure only the busy flag is cleared, so the gain and ratio text keep their last
            // values.
            _DSC.ErrorEvent += (s, e) => { InProgress = false; };

            BTN_Refresh.Click += (s, e) => { RefreshParams(); };
            BTN_Apply.Click += (s, e) => { ApplyParams(); };

            BTN_Start.Click += (s, e) => { StartChart(); };
            BTN_Stop.Click += (s, e) => { AuxReader.Stop(); };
            BTN_Pause.Click += (s, e) => { AuxReader.Pause(); };
            BTN_Resume.Click += (s, e) => { AuxReader.Resume(); };
        }
        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            // The title is updated even when one of the guards below returns early.
            Title = "Floating Window - " + AuxStr + connectionName;
            if (connectOnlyIfVisible && Visibility != Visibility.Visible) return;
            // Repeat calls do nothing, so InitCommands runs only once per connection.
            if (_Connected) return;

            _DSC.InitCommands([new("DualLoopFact", SITB_DualLoopFact)]);
            IsErr = false;
            _Connected = true;
            _FloatingAxis.Connect(axis);
        }
        public void Disconnect()
        {
            if (!_Connected) return;
            _Connected = false;
            // Chart settings are saved here, while the on-top choice is saved only in ForceClose.
            SettingsHandler.Instance.SetSettingsData("FloatingAux_SampleRateMS", AuxSetup.SampleRateMS.ToString());
            SettingsHandler.Instance.SetSettingsData("FloatingAux_TimeFrameSec", AuxSetup.TimeFrameSec.ToString());
            SettingsHandler.Instance.SetSettingsData("FloatingAux_SmoothValue", AuxSetup.SmoothValue.ToString());

            _FloatingAxis.Clear();
            IsErr = true;
            ErrText = "Disconnected!";
        }
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingAux_IsOnTop", (CHECKB_OnTop.IsChecked == true).ToString());
            // Must be set before Close, or the Closing handler would cancel and hide instead.
            _RealClose = true;
            Close();
        }
        private void SetAxisToControls(string axis)
        {
            // For axis "X" the chart's second parameter becomes "XVel[3]".
            AuxSetup.Parameter2 = axis + "Vel[3]";
            RefreshParams();
        }

        #endregion
        #region commands

        private void ApplyParams()
        {
            InProgress = true;
            _DSC.StartDownloading(_FloatingAxis.WindowAxis, checkValidParams: false);
        }
        private void RefreshParams()
        {
            InProgress = true;
            _DSC.StartUploading(_FloatingAxis.WindowAxis);
        }
        private void UlDlEnded(object sender, SimpleEvent_EventArgs e)
        {
            InProgress = false;
            // Dispatcher.Invoke runs the control reads on the window's thread and blocks the
            // caller until they finish.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                // The factor is a fraction with denominator 65536, so 32768 gives a gain of 0.5.
                AuxSetup.Gain = SITB_DualLoopFact.Value / 65536.0;
                TBLOCK_Ratio.Text = SITB_DualLoopFact.Value.ToDisplayIntStr() + " / 65536";
            }));
        }
        private void StartChart()
        {
            // The axis is copied in on every start, so the chart follows the axis selected when
            // Start was clicked.
            AuxSetup.Axis = _FloatingAxis.WindowAxis;
            AuxReader.Start(AuxSetup);
        }

        #endregion

        private void FloatingAux_OnClosing(object sender, CancelEventArgs e)
        {
            // Disconnecting first ensures the chart settings are saved whether the window hides or
            // truly closes.
            if (_Connected) Disconnect();
            if (_RealClose) return;
            // Cancelling keeps the window object alive for later reuse.
            e.Cancel = true;
            Hide();
        }

        private void FloatingAux_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter writes the factor and Escape re-reads it. Both keys are ignored while an error
            // is shown.
            if (!IsErr && e.Key == Key.Enter)
            {
                ApplyParams();
                e.Handled = true;
            }
            else if (!IsErr && e.Key == Key.Escape)
            {
                RefreshParams();
                e.Handled = true;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new(propertyName));
        }
    }
}
