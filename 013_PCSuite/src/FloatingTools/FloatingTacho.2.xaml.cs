/*
 * Finds the one analog input set up as the tacho for the selected axis. It links that input's
 * filter, offset, deadband, gain and mute range fields to the controller through a
 * DataControlsSync, streams the input's live value, and charts Vel[3] against it. Connect or an
 * axis change calls RefreshTachoState, which starts a TachoFinder scan. The scan's OnDone
 * callback, GotTachoState, works out the input index, then binds the controls and starts an upload
 * on the UI thread. InProgress is the shared busy flag: scans and Apply set it, DSC end and error
 * events clear it, and refreshes are refused while it is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using SyvaZo.Services;
using Charter.LiveChart;
using ConfigurationLib.Analog;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteControls;
using StatusesLib;

namespace PCSuite.FloatingTools
{
    public partial class FloatingTacho : Window, IFloatingWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Used both as the window title key and as the key for the saved window position.
        /// </summary>
        public const string WindowStr = "FloatingTacho";
        private const string TachoStr = "Dual Loop - Tacho Calibration";
        private string _Axis = null;
        private bool _InProgress = false;
        private bool _IsErr = false;
        private string _ErrText = null;
        private bool _Connected = false;
        /// <summary>
        /// Set only by ForceClose; until then, closing the window only hides it.
        /// </summary>
        private bool _RealClose = false;


        /// <summary>
        /// Axis part of the scanned tacho message and the full AInPort mnemonic; both stay null
        /// until a scan succeeds.
        /// </summary>
        private string _TachoAxis;
        private string _TachoAInPort;

        public string WindowTitle { get { return WindowStr; } }
        public bool NotForSingleAxis { get { return false; } }

        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                _FloatingAxis.PCSuiteAxisChanged(value);
            }
        }

        public bool InProgress
        {
            get { return _InProgress; }
            set
            {
                _InProgress = value;
                OnPropertyChanged("InProgress");
            }
        }

        public bool IsErr
        {
            get { return _IsErr; }
            set
            {
                _IsErr = value;
                OnPropertyChanged("IsErr");
            }
        }

        public string ErrText
        {
            get { return _ErrText; }
            set
            {
                _ErrText = value;
                OnPropertyChanged("ErrText");
            }
        }

        private readonly FloatingAxis _FloatingAxis;


        public GraphicStatusSetupM TachoSetup { get; } = new GraphicStatusSetupM();
        public ParamReaderModel TachoReader { get; } = new ParamReaderModel();

        private readonly TachoFinder _GetTacho = new TachoFinder();


        public FloatingTacho()
        {
            // Replaces the property's initial instance with a setup built from saved settings,
            // using 100 ms, 10 s and 0.25 when reading fails; Disconnect writes these three values
            // back.
            TachoSetup = new GraphicStatusSetupM
            {
                SampleRateMS = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("FloatingTacho_SampleRateMS", 100),
                TimeFrameSec = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("FloatingTacho_TimeFrameSec", 10),
                SmoothValue = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("FloatingTacho_SmoothValue", 0.25),
                XAxisTitle = "Time",
                YAxisFormat = "F1",
                Mnemonic = "Vel[3]",
                LineColor = System.Windows.Media.Colors.Blue,
                LineColor2 = System.Windows.Media.Colors.Red,
                IsFill = false,
            };

            InitializeComponent();

            DataContext = this;

            // The handler reads _FloatingAxis, which is assigned below, but it runs only after
            // Connect has set _Connected, so the early return covers the window before connection.
            CiInfoHandler.Instance.RemoteUnitConnectionStateChanged += (port, isConnected) =>
            {
                if (_Connected == false 
                    || port != _FloatingAxis.WindowAxis)
                { return; }
                if (isConnected == true)
                {
                    RefreshTachoState();
                }
                else
                {
                    IsErr = true;
                    ErrText = "Ci remote unit disconnected";
                }
            };

            // SetAxisToControls is handed over as the callback for axis changes made in the axis
            // controls.
            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, SetAxisToControls);
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingTacho_IsOnTop", false);

            // Scan results arrive here, and GotTachoState continues the refresh sequence.
            _GetTacho.OnDone += GotTachoState;
            TachoReader.OnError += (err) =>
            {
                ModalDialogHandler.Instance.Show(TachoStr, "Invalid chart setup: " + err);
            };

            // Every way a DSC transfer can finish clears the busy flag that RefreshTachoState and
            // ApplyParams set.
            DSC.UploadEndedEvent += (s, e) => { InProgress = false; };
            DSC.DownloadEndedEvent += (s, e) => { InProgress = false; };
            DSC.ErrorEvent += (s, e) => { InProgress = false; };

            BTN_Refresh.Click += (s, e) =>
            {
                RefreshTachoState();
            };

            BTN_Apply.Click += (s, e) =>
            {
                ApplyParams();
            };
            BTN_Start.Click += (s, e) =>
            {
                StartChart();
            };
            BTN_Stop.Click += (s, e) =>
            {
                TachoReader.Stop();
            };
            BTN_Pause.Click += (s, e) =>
            {
                TachoReader.Pause();
            };
            BTN_Resume.Click += (s, e) =>
            {
                TachoReader.Resume();
            };
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            // The title is updated even when the call returns early below.
            Title = "Floating Window - " + TachoStr + connectionName;
            if (connectOnlyIfVisible == true && Visibility != System.Windows.Visibility.Visible)
            { return; }
            // Repeated Connect calls are ignored until Disconnect resets the flag.
            if (_Connected == true)
            {
                return;
            }
            _Connected = true;
            _FloatingAxis.Connect(axis);

            RefreshTachoState();
        }

        public void Disconnect()
        {
            if (_Connected == false)
            {
                return;
            }
            // Besides saving the chart settings, setting IsErr disables the parameter grid through
            // its XAML binding, so nothing can be applied while disconnected.
            _Connected = false;
            SettingsHandler.Instance.SetSettingsData("FloatingTacho_SampleRateMS", TachoSetup.SampleRateMS.ToString());
            SettingsHandler.Instance.SetSettingsData("FloatingTacho_TimeFrameSec", TachoSetup.TimeFrameSec.ToString());
            SettingsHandler.Instance.SetSettingsData("FloatingTacho_SmoothValue", TachoSetup.SmoothValue.ToString());
            StopStatuses();
            _FloatingAxis.Clear();
            IsErr = true;
            ErrText = "Disconnected!";
        }

        public void ForceClose()
        {
            // Setting _RealClose before Close lets FloatingTacho_OnClosing allow the close instead
            // of hiding the window.
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingTacho_IsOnTop", (CHECKB_OnTop.IsChecked == true).ToString());
            _RealClose = true;
            this.Close();
        }

        /// <summary>
        /// The axis argument is ignored, because RefreshTachoState reads the axis from
        /// _FloatingAxis.WindowAxis.
        /// </summary>
        private void SetAxisToControls(string axis)
        {
            RefreshTachoState();
        }

        private void ApplyParams()
        {
            // InProgress stays set until a DSC download-ended or error event clears it.
            InProgress = true;
            DSC.StartDownloading(_TachoAxis, false);
        }

        /// <summary>
        /// Field initializers run before the constructor body, so DSC exists when the constructor
        /// subscribes to its events.
        /// </summary>
        private readonly DataControlsSync DSC = new DataControlsSync(TachoStr, (Action)null);

        private void RefreshTachoState()
        {
            // Refusing while busy stops a refresh from restarting a scan or transfer that is still
            // running.
            if (InProgress == true)
            { return; }
            StopStatuses();
            try
            {
                if (AInPortStatus.TachoSupported() == false)
                {
                    throw new Exception("Not supported by connected controller");
                }
                // On a Ci master, the remote unit for the axis must be connected before scanning,
                // and the first character of WindowAxis is the port checked.
                if (SyvaZo.CommAPIWrapper.IdentityContainer.IsCiMaster == true
                    && CiInfoHandler.Instance.IsPortConnected(_FloatingAxis.WindowAxis[0]) == false)
                {
                    throw new Exception("Ci remote unit disconnected");
                }
                // InProgress is cleared either by GotTachoState on failure or, on success, by the
                // end of the upload it starts.
                InProgress = true;
                _GetTacho.Scan(_FloatingAxis.WindowAxis);
            }
            catch (Exception ex)
            {
                IsErr = true;
                ErrText = ex.Message;
            }
            
        }

        private void GotTachoState(List<SyvaZoEventArgs> tacho, string state)
        {
            try
            {
                // A non-empty state string is the scanner's failure text.
                if(string.IsNullOrEmpty(state) == false)
                {
                    throw new Exception("Failed reading Tacho state:\n" + state);
                }
                // Exactly one input must be marked as the tacho, because a single index drives
                // every control binding below.
                if(tacho.Count == 0)
                {
                    throw new Exception("This feature requires an analog input\nto be defined as 'Tacho input' for this axis (" + _FloatingAxis.WindowAxis + ")");
                }
                if (tacho.Count > 1)
                {
                    throw new Exception("Multiple analog inputs defined as 'Tacho input'\nfor this axis (" + _FloatingAxis.WindowAxis + "). Please fix this wrong configuration");
                }
                IsErr = false;
                string param; int aInIdx;
                // Splits the scanned message into axis, parameter and input index; for example,
                // axis "A" with index 2 gives _TachoAInPort "AAInPort[2]".
                _MH.SplitMessage(tacho[0].MsgSent, out _TachoAxis, out param, out aInIdx);
                _TachoAInPort = $"{_TachoAxis}AInPort[{aInIdx}]";
                // The controls are bound and the upload started on the window's dispatcher thread,
                // since WPF controls can only be touched there.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    TBLOCK_AInPort.Text = _TachoAInPort;
                    _StatusHandler.Connect(_TachoAxis, new List<MsgToControlArgs>() { new MsgToControlArgs($"AInPort[{aInIdx}]", TBOX_AnalogInput) });
                    // Filter and gain go through a scaling factor with their own display format;
                    // offset, deadband and mute range map one to one.
                    DSC.InitCommands(new List<MsgToControlArgs>()
                        {
                            new MsgToControlArgs($"AInFilt[{aInIdx}]", SDTB_FirstOrderFilter) { Factor = new MsgToControlArgs.ScalingFactor(100, "F02") },
                            new MsgToControlArgs($"AInOffset[{aInIdx}]", SITB_Offset),
                            new MsgToControlArgs($"AInDB[{aInIdx}]", SITB_Deadband),
                            new MsgToControlArgs($"AInGain[{aInIdx}]", SDTB_AInGain) { Factor = new MsgToControlArgs.ScalingFactor(65536, "F07") },
                            new MsgToControlArgs($"AInMuteRange[{aInIdx}]", SITB_AInMuteRange)
                        });
                    DSC.StartUploading(_TachoAxis);
                }));
            }
            catch (Exception ex)
            {
                InProgress = false;
                ErrText = ex.Message;
                IsErr = true;
            }
        }

        private void StartChart()
        {
            // Relies on a successful scan, because both values are null until GotTachoState has
            // run without error.
            TachoSetup.Axis = _TachoAxis;
            TachoSetup.Parameter2 = _TachoAInPort;
            TachoReader.Start(TachoSetup);
        }

        private readonly GeneralServices.MnemonicHelper _MH = new GeneralServices.MnemonicHelper();
        private StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");


        /// <summary>
        /// Called before every rescan and on disconnect, so the live value and the chart never keep
        /// reading an input that may have changed.
        /// </summary>
        private void StopStatuses()
        {
            _StatusHandler.Disconnect(true);
            TachoReader.Stop();
        }

        private void FloatingTacho_OnClosing(object sender, CancelEventArgs e)
        {
            // The window disconnects even when it is only hidden, so showing it again needs a new
            // Connect.
            if (_Connected == true)
            {
                Disconnect();
            }
            if (_RealClose == true) return;
            e.Cancel = true;
            Hide();
        }


        private void FloatingTacho_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter applies and Escape rescans and reloads, but both only work while no error is
            // shown, matching the disabled grid.
            if (IsErr == false
                          && e.Key == Key.Return)
            {
                ApplyParams();
                e.Handled = true;
            }
            else if (IsErr == false
                && e.Key == Key.Escape)
            {
                RefreshTachoState();
                e.Handled = true;
            }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first means an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
