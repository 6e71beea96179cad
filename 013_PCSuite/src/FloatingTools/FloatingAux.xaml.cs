/*
 * Shows a live chart of an auxiliary velocity signal for one axis and lets the user read and write
 * that axis's dual-loop factor. FloatingAxis decides which axis the window follows and calls
 * SetAxisToControls, which points the chart's second parameter at that axis and uploads the factor
 * through _DSC. When an upload or download ends, UlDlEnded turns the factor into the chart gain
 * and the ratio text. Connect must run before parameters can be read or written, and closing the
 * window disconnects it and only hides it unless ForceClose was called.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Charter.LiveChart;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons;
using StatusesLib;
using static QualaTix.Local;
using Colors = System.Windows.Media.Colors;
using SettingsHandler = GeneralServices.SettingsHandler;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingAux.xaml
    /// </summary>
    public partial class FloatingAux : StyledWindow, IFloatingWindow, INotifyPropertyChanged, ICiRemoteUnitAware
    {
        public const string WindowStr = "FloatingAux";

        private static readonly string AuxStr = QualaTix.Local.AuxStr;

        public string WindowTitle => WindowStr;

        public bool NotForSingleAxis => false;

        private string _Axis;

        /// <summary>
        /// A change of the suite's active axis is passed to FloatingAxis, which switches the window
        /// only while its combo is on the active-axis entry.
        /// </summary>
        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                _FloatingAxis.PCSuiteAxisChanged(value);
            }
        }

        public GraphicStatusSetupM AuxSetup { get; } = new GraphicStatusSetupM();

        public ParamReaderModel AuxReader { get; } = new ParamReaderModel();

        private bool _InProgress;

        public bool InProgress
        {
            get => _InProgress;
            set
            {
                _InProgress = value;
                OnPropertyChanged(nameof(InProgress));
            }
        }

        private bool _IsErr;

        public bool IsErr
        {
            get => _IsErr;
            set
            {
                _IsErr = value;
                OnPropertyChanged(nameof(IsErr));
            }
        }

        private string _ErrText;

        public string ErrText
        {
            get => _ErrText;
            set
            {
                _ErrText = value;
                OnPropertyChanged(nameof(ErrText));
            }
        }

        /// <summary>
        /// Uploads and downloads the window's field values for the axis given at each call, and
        /// reports the end or failure through its events.
        /// </summary>
        private readonly DataControlsSync _DSC = new DataControlsSync(AuxStr);

        private bool _Connected = false;

        public FloatingAux()
        {
            // Sample rate, time frame and smoothing come from saved settings, defaulting to 100
            // ms, 10 s and 0.25. Disconnect writes them back under the same keys.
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
                IsFill = false,
            };

            InitializeComponent();
            
            DataContext = this;

            // The helper subscribes to the combo's SelectionChanged, so every axis pick ends in
            // SetAxisToControls.
            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, SetAxisToControls);
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingAux_IsOnTop");

            _DSC.UploadEndedEvent += UlDlEnded;
            _DSC.DownloadEndedEvent += UlDlEnded;
            // An error only clears the busy flag, and the field values are not refreshed.
            _DSC.ErrorEvent += (s, e) => InProgress = false;

            BTN_Refresh.Click += (s, e) => RefreshParams();
            BTN_Apply.Click += (s, e) => ApplyParams();
            BTN_Start.Click += (s, e) => StartChart();
            BTN_Stop.Click += (s, e) => AuxReader.Stop();
            BTN_Pause.Click += (s, e) => AuxReader.Pause();
            BTN_Resume.Click += (s, e) => AuxReader.Resume();
        }

        /// <summary>
        /// The title is updated before the early returns, so it shows the connection name even when
        /// the window stays hidden or already connected.
        /// </summary>
        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = Format(FloatingWindowTitle, AuxStr, connectionName);

            if (connectOnlyIfVisible && Visibility != Visibility.Visible)
                return;

            // Keeps the remote-unit listener and the commands from being registered twice.
            if (_Connected)
                return;

            CiInfoHandler.Instance.RegisterRemoteUnitListener(this);

            // The command list must be set before _FloatingAxis.Connect, because the combo
            // selection made there starts the first upload.
            _DSC.InitCommands(new() { new("DualLoopFact", SITB_DualLoopFact) });

            IsErr = false;
            _Connected = true;

            _FloatingAxis.Connect(axis);
        }

        /// <summary>
        /// Stops any running chart and saves the chart settings. Setting IsErr also turns off the
        /// Enter and Escape shortcuts.
        /// </summary>
        public void Disconnect()
        {
            if (!_Connected)
                return;

            CiInfoHandler.Instance.UnregisterRemoteUnitListener(this);

            AuxReader.Stop();

            _Connected = false;

            SettingsHandler.Instance.SetSettingsData("FloatingAux_SampleRateMS", AuxSetup.SampleRateMS.ToString());
            SettingsHandler.Instance.SetSettingsData("FloatingAux_TimeFrameSec", AuxSetup.TimeFrameSec.ToString());
            SettingsHandler.Instance.SetSettingsData("FloatingAux_SmoothValue", AuxSetup.SmoothValue.ToString());

            _FloatingAxis.Clear();

            IsErr = true;
            ErrText = "Disconnected!";
        }

        /// <summary>
        /// Only events for the port equal to the window's axis count. A reconnect re-reads the
        /// factor, and a disconnect shows the error text.
        /// </summary>
        public void OnRemoteUnitConnectionChanged(string port, bool isConnected)
        {
            if (port != _FloatingAxis.WindowAxis)
                return;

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
        }

        private bool _RealClose;
        /// <summary>
        /// Sets _RealClose so the Closing handler lets the window really close instead of hiding
        /// it.
        /// </summary>
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingAux_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());
            _RealClose = true;
            Close();
        }

        private readonly FloatingAxis _FloatingAxis;

        private void SetAxisToControls(string axis)
        {
            // For axis "A" the second chart parameter becomes "AVel[3]". The factor is then
            // uploaded for the new axis.
            AuxSetup.Parameter2 = $"{axis}Vel[3]";
            RefreshParams();
        }

        private void ApplyParams()
        {
            InProgress = true;
            _DSC.StartDownloading(_FloatingAxis.WindowAxis, false);
        }

        private void RefreshParams()
        {
            InProgress = true;
            _DSC.StartUploading(_FloatingAxis.WindowAxis);
        }

        /// <summary>
        /// Handles both the upload and the download end event.
        /// </summary>
        private void UlDlEnded(object sender, SimpleEvent_EventArgs e)
        {
            InProgress = false;

            // Marshals onto the window's dispatcher because it reads and writes controls.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // The factor is a fraction of 65536: a value of 32768 gives a gain of 0.5, and the
                // ratio text shows the value over 65536.
                AuxSetup.Gain = SITB_DualLoopFact.Value / 65536.0;
                TBLOCK_Ratio.Text = $"{NumbersHelper.ToDisplayIntStr(SITB_DualLoopFact.Value)} / 65536";
            }));
        }

        private void StartChart()
        {
            // The axis is copied into the setup only when a chart starts.
            AuxSetup.Axis = _FloatingAxis.WindowAxis;
            AuxReader.Start(AuxSetup);
        }

        /// <summary>
        /// Disconnects on every close. Unless ForceClose set _RealClose, the close is cancelled and
        /// the window is hidden, so the same instance can be shown again.
        /// </summary>
        private void FloatingAux_OnClosing(object sender, CancelEventArgs e)
        {
            if (_Connected)
                Disconnect();

            if (_RealClose)
                return;

            e.Cancel = true;
            Hide();
        }

        /// <summary>
        /// Enter writes the factor to the controller and Escape reloads it. Both work only while no
        /// error is shown.
        /// </summary>
        private void FloatingAux_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!IsErr && e.Key == Key.Return)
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
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
