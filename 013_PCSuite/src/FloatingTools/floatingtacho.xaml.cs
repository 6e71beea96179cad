/*
 * Calibrates the one analog input that serves as a tachometer on the window's axis and charts live
 * velocity. Connecting or refreshing scans the axis for that input. A successful scan binds a live
 * readout and five calibration fields (filter, offset, deadband, gain, mute range) to the input
 * found and uploads their current values; Apply downloads edited values. InProgress is set before
 * every scan or transfer and is cleared only by a failed scan or by the transfer's end or error
 * events. The chart uses the axis and port from the last scan, and closing hides the window unless
 * ForceClose was called.
 */
using SyvaZo;
using SyvaZo.Services;
using Charter.LiveChart;
using ConfigurationLib.Analog;

using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using StatusesLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingTacho.xaml
    /// </summary>
    public partial class FloatingTacho : StyledWindow, IFloatingWindow, INotifyPropertyChanged, ICiRemoteUnitAware
    {
        /// <summary>
        /// Serves both as the window title and as the key under which the window position is saved.
        /// </summary>
        public const string WindowStr = "FloatingTacho";
        private string _Axis;
        private bool _InProgress;
        private bool _IsErr;
        private string _ErrText;
        private bool _Connected;
        /// <summary>
        /// Set only by ForceClose; without it, closing the window just hides it.
        /// </summary>
        private bool _RealClose;

        public string WindowTitle { get { return WindowStr; } }
        public bool NotForSingleAxis { get { return false; } }

        public string Axis
        {
            get { return _Axis; }
            // Scans use _FloatingAxis.WindowAxis rather than this field, so the value only reaches
            // them through _FloatingAxis.
            set { _Axis = value; _FloatingAxis.PCSuiteAxisChanged(value); }
        }
        
        public bool InProgress
        {
            get { return _InProgress; }
            set { _InProgress = value; OnPropertyChanged("InProgress"); }
        }

        public bool IsErr
        {
            get { return _IsErr; }
            set { _IsErr = value; OnPropertyChanged("IsErr"); }
        }

        public string ErrText
        {
            get { return _ErrText; }
            set { _ErrText = value; OnPropertyChanged("ErrText"); }
        }
        public int Vel3Sample
        {
            get { return _Vel3Sample; }
            set
            {
                // Each change goes straight to the reader's averaging count and is written to
                // settings, so the load in the constructor also rewrites the stored value.
                _Vel3Sample = value; TachoReader.Param1AvrgSamples = value;
                SettingsHandler.Instance.SetSettingsData(Tacho_Vel3AvrgSamples, value.ToString());
            }
        }
        /// <summary>
        /// Averaging counts offered to the user, each a power of two.
        /// </summary>
        public List<int> Vel3Samples { get; } = new List<int>() { 1, 2, 4, 8, 16 };
        private int _Vel3Sample = 1;
        public ParamReaderModel TachoReader { get; } = new ParamReaderModel();
        public GraphicStatusSetupM TachoSetup { get; }

        private readonly TachoFinder _GetTacho = new TachoFinder();
        /// <summary>
        /// Moves the calibration values between the window's fields and the controller; its
        /// commands are rebound to the current input on every successful scan.
        /// </summary>
        private readonly DataControlsSync _DSC = new DataControlsSync(TachoStr, null);
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
        private readonly FloatingAxis _FloatingAxis;
        private static string TachoStr { get { return Local.DualLoopTachoCalibration; } }
        private const string Tacho_Vel3AvrgSamples = "Tacho_Vel3AvrgSamples";

        public FloatingTacho()
        {


            // Chart settings come from stored settings, with defaults of 100 ms per sample, a 10 s
            // window and smoothing of 0.25, and Disconnect writes them back.
            TachoSetup = new GraphicStatusSetupM
            {
                SampleRateMS = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("FloatingTacho_SampleRateMS", 100),
                TimeFrameSec = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("FloatingTacho_TimeFrameSec", 10),
                SmoothValue = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("FloatingTacho_SmoothValue", 0.25),
                XAxisTitle = "Time",
                YAxisFormat = "F1",
                Mnemonic = "Vel[3]",
                LineColor = Colors.Blue,
                LineColor2=Colors.Red,
                IsFill = false
            };

            InitializeComponent();
            DataContext = this;
            // Goes through the property setter so the reader gets the stored averaging count,
            // defaulting to 1.
            Vel3Sample = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(Tacho_Vel3AvrgSamples, 1);
            // FloatingAxis calls SetAxisToControls when the selected axis changes, which starts a
            // new scan.
            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, SetAxisToControls);
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingTacho_IsOnTop", false);

            _GetTacho.OnDone += GotTachoState;
            TachoReader.OnError += err =>
                {
                    ModalDialogHandler.Instance.Show(TachoStr, $"Invalid chart setup: {err}", EDialogTheme.Default, "", "");
                };
            // Every way a transfer can finish clears InProgress; otherwise RefreshTachoState would
            // return early and never run again.
            _DSC.UploadEndedEvent += (s, e) => { InProgress = false; };
            _DSC.DownloadEndedEvent += (s, e) => { InProgress = false; };
            _DSC.ErrorEvent += (s, e) => { InProgress = false; };


            BTN_Refresh.Click += (s, e) => { RefreshTachoState(); };
            BTN_Apply.Click += (s, e) => { ApplyParams(); };
            BTN_Start.Click += (s, e) => { StartChart(); };
            BTN_Stop.Click += (s, e) => { TachoReader.Stop(); };
            BTN_Pause.Click += (s, e) => { TachoReader.Pause(); };
            BTN_Resume.Click += (s, e) => { TachoReader.Resume(); };
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            // The title is updated even when the rest of the connect is skipped.
            Title = Local.Format(Local.FloatingWindowTitle, TachoStr, connectionName);

            if (connectOnlyIfVisible && Visibility != Visibility.Visible)
                return;
            // Repeated Connect calls do nothing until Disconnect has run.
            if (_Connected)
                return;
            // Registers for remote-unit connection changes, which OnRemoteUnitConnectionChanged
            // handles; Disconnect removes the registration.
            CiInfoHandler.Instance.RegisterRemoteUnitListener(this);
            _Connected = true;
            _FloatingAxis.Connect(axis);
            RefreshTachoState();
        }

        public void Disconnect()
        {
            if (!_Connected)
                return;
            CiInfoHandler.Instance.UnregisterRemoteUnitListener(this);
            _Connected = false;

            SettingsHandler.Instance.SetSettingsData("FloatingTacho_SampleRateMS", TachoSetup.SampleRateMS.ToString());
            SettingsHandler.Instance.SetSettingsData("FloatingTacho_TimeFrameSec", TachoSetup.TimeFrameSec.ToString());
            SettingsHandler.Instance.SetSettingsData("FloatingTacho_SmoothValue", TachoSetup.SmoothValue.ToString());

            StopStatuses();
            _FloatingAxis.Clear();
            // Marking the window as errored also turns off the Enter and Escape shortcuts until a
            // later scan succeeds.
            IsErr = true;
            ErrText = Local.Disconnected;
        }

        public void OnRemoteUnitConnectionChanged(string port, bool isConnected)
        {
            // Ignores remote units other than the one serving this window's axis.
            if (port != _FloatingAxis.WindowAxis)
                return;

            if (isConnected)
            {
                // Reconnection triggers a fresh scan, which clears the error only if it succeeds.
                RefreshTachoState();
            }
            else
            {
                IsErr = true;
                ErrText = Local.CiRemoteUnitDisconnected;
            }
        }

        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingTacho_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());
            _RealClose = true;
            Close();
        }

        /// <summary>
        /// The axis argument is not used; the scan reads the axis from _FloatingAxis.WindowAxis.
        /// </summary>
        private void SetAxisToControls(string axis)
        {

            RefreshTachoState();
        }

        private void ApplyParams()
        {
            InProgress = true;
            // Writes to the axis found by the last scan, which can differ from the window axis;
            // the DSC end or error events clear InProgress.
            _DSC.StartDownloading(_TachoAxis, false);
        }


        private void RefreshTachoState()
        {
            // A refresh requested while a scan or transfer is running is dropped, not queued.
            if (InProgress)
                return;
            // Live status and chart are bound to the previously found input, so they are stopped
            // before the rescan.
            StopStatuses();
            try
            {
                if (!AInPortStatus.TachoSupported())
                    throw new Exception(Local.NotSupportedByConnectedController);

                // On a CI master, the window axis must map to a remote port that is currently
                // connected.
                if (CommAPIWrapper.IdentityContainer.IsCiMaster && !CiInfoHandler.Instance.IsPortConnected(SyvaZoAxisHelper.ToAxisChar(_FloatingAxis.WindowAxis)))
                    throw new Exception(Local.CiRemoteUnitDisconnected);

                // Stays true until GotTachoState fails or the upload it starts ends.
                InProgress = true;
                _GetTacho.Scan(_FloatingAxis.WindowAxis);
            }
            catch (Exception ex)
            {
                IsErr = true;
                ErrText = ex.Message;
            }
        }

        private string _TachoAxis;
        private string _TachoAInPort;


        /// <summary>
        /// Called when TachoFinder's scan is done. A non-empty state means the read failed, and
        /// exactly one tachometer input is required; zero or several raise distinct errors.
        /// </summary>
        private void GotTachoState(List<SyvaZoEventArgs> tacho, string state)
        {
            try
            {
                if (!string.IsNullOrEmpty(state))
                    throw new Exception(Local.Format(Local.FailedReadingTachoState, state));
                if (tacho.Count == 0)
                    throw new Exception(Local.Format(Local.RequiresAnalogInput, _FloatingAxis.WindowAxis));
                if (tacho.Count > 1)
                    throw new Exception(Local.Format(Local.MultipleAnalogInputsDefined, _FloatingAxis.WindowAxis));

                IsErr = false;

                // The axis and input index are taken from the mnemonic the scan sent. For axis "B"
                // and index 2, the port string is B, then the AInPort name, then [2].
                MnemonicHelper.SplitMessage(tacho[0].MsgSent, out _TachoAxis, out string _, out int aInIdx);
                _TachoAInPort = $"{_TachoAxis}{EConfiguration.AInPort}[{aInIdx}]";

                // The fields are bound and the upload started through Dispatcher.Invoke, so the
                // work runs on the window's own thread.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    TBLOCK_AInPort.Text = _TachoAInPort;
                    _StatusHandler.Connect(_TachoAxis, new List<MsgToControlArgs>
                    {
                        new MsgToControlArgs($"{EConfiguration.AInPort}[{aInIdx}]", TBOX_AnalogInput),
                    });

                    // The filter and gain fields carry AnalogInput scaling factors, which the sync
                    // applies between the displayed value and the controller value.
                    _DSC.InitCommands(new List<MsgToControlArgs>
                    {
                        new MsgToControlArgs($"{EConfiguration.AInFilt}[{aInIdx}]", SFTB_AInFilt) { Factor = AnalogInput.AInFiltFactor },
                        new MsgToControlArgs($"{EConfiguration.AInOffset}[{aInIdx}]", SFTB_AInOffset),
                        new MsgToControlArgs($"{EConfiguration.AInDB}[{aInIdx}]", SFTB_AInDB),
                        new MsgToControlArgs($"{EConfiguration.AInGain}[{aInIdx}]", SFTB_AInGain) { Factor = AnalogInput.AInGainFactor },
                        new MsgToControlArgs($"{EConfiguration.AInMuteRange}[{aInIdx}]", SFTB_AInMuteRange),
                    });
                    // The end or error event of this upload clears the InProgress flag set by
                    // RefreshTachoState.
                    _DSC.StartUploading(_TachoAxis);
                }));
            }
            catch (Exception ex)
            {
                // No upload will start, so InProgress must be cleared here or further refreshes
                // stay blocked.
                InProgress = false;
                ErrText = ex.Message;
                IsErr = true;
            }
        }

        private void StartChart()
        {
            // Uses the axis and port from the last successful scan; both are null before any scan
            // has succeeded.
            TachoSetup.Axis = _TachoAxis;
            TachoSetup.Parameter2 = _TachoAInPort;
            TachoReader.Start(TachoSetup);
        }

        private void StopStatuses()
        {
            _StatusHandler.Disconnect(true);
            TachoReader.Stop();
        }


        private void FloatingTacho_OnClosing(object sender, CancelEventArgs e)
        {
            // Every close disconnects, including one that only hides the window.
            if (_Connected)
                Disconnect();
            if (_RealClose)
                return;
            e.Cancel = true;
            Hide();
        }

        private void FloatingTacho_OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter applies the edited values and Escape re-reads them, but only while no error is
            // shown.
            if (!IsErr && e.Key == System.Windows.Input.Key.Return)
            {
                ApplyParams();
                e.Handled = true;
            }
            else if (!IsErr && e.Key == System.Windows.Input.Key.Escape)
            {
                RefreshTachoState();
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
