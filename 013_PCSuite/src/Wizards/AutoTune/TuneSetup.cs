/*
 * Sets up and runs auto-tuning for one controller axis. Motor, encoder and tuning inputs are
 * either typed in or filled from the motor database merged with values read from the controller. A
 * Start click reads prerequisite values in bulk (GetPrereqs), GotPrereqs moves to the UI thread
 * and StartAutoTune validates, confirms, builds the parameter list in GenerateParameters and hands
 * it to a TuneRunner, whose events update Progress, State and RptOnInvertEnc until OnTuneDone. The
 * database path is a chain of selection handlers: type, family, name, encoder model, then a
 * controller read ending in GotParamsData. _Prereqs is read by fixed index, so its order must
 * match the request list GetPrereqs builds.
 */
using SyvaZo;
using SyvaZo.Services;
using ConfigurationLib;
using GeneralComms;
using GeneralServices;
using QualaTix;
using PCSuiteCommons.CustomControls;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using PCSuiteControls;
using PCSuiteCommons;
using StatusesLib;

namespace PCSuite.Wizards.AutoTune
{
    public partial class TuneSetup : StyledUserControl, INotifyPropertyChanged
    {        
        #region Private Variables

        private bool _InTune; // flag to denote if tool is running

        private int _MaxProgress; // number of selected steps to complete
        /// <summary>
        /// Raised by the runner's OnEncInvert event during a run, and cleared every time InTune is
        /// set, at the start and at the end of a run.
        /// </summary>
        private bool _RptOnInvertEnc;
        private int _Progress; // number of steps completed
        private bool _SaveToFlash; // save to flash after successful run

        // database containing all motor parameters
        private MotorDB _MotorDB;
        /// <summary>
        /// Null until GotParamsData fills it; ClearMotor_DB_Params sets it back to null whenever a
        /// new encoder model is chosen or parameter generation fails.
        /// </summary>
        private List<string> _MotorDB_Params; // cached list derived from values in DB

        // current status of controller
        // this list is received from controller when starting to tune
        private List<SyvaZoEventArgs> _Prereqs; // check all EXCEPT errTable

        /// <summary>
        /// Replaced by each run in StartAutoTune and set to null again in OnTuneDone.
        /// </summary>
        private TuneRunner _TR; // the test run

        /// <summary>
        /// Makes the database load a one-time attempt: after a failure, later Connect calls do not
        /// try again and the page stays in custom-motor mode.
        /// </summary>
        private bool _TryInitDB = true;
        private readonly List<CheckBox> _TuneSteps = new List<CheckBox>();
        private readonly BulkSender _GetPrereqs = new BulkSender(true);
        /// <summary>
        /// Keeps the axis string for the whole page (see the Axis property) and drives the position
        /// readout listed in _StatusCommands.
        /// </summary>
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
        private readonly List<MsgToControlArgs> _StatusCommands = new List<MsgToControlArgs>();
        private readonly GetParamAboutData _GetParamsData = new GetParamAboutData();
        /// <summary>
        /// Used only after a fully successful run, when SaveToFlash is on.
        /// </summary>
        private readonly APISendWrapper _SendSave = new APISendWrapper(true);

        #endregion
        #region Public Functions

        public int PageIndex { get; set; }
        public HelpFrame HelpFrame { get; set; }
        public string PageXmlNode { get { return GetType().Name; } }

        public Action OnPhasingComplete { get; set; }
        public Action<string> OnIdentComplete { get; set; } // the field is the identified ident file

        public static string ToolNameL { get { return MenuIcons.S_Config_Auto; } }

        public event PropertyChangedEventHandler PropertyChanged;

        public TuneSetup()
        {
            InitializeComponent();
            // Self-binding is what lets the XAML triggers and bars follow InTune, Progress,
            // MaxProgress, State, StateColor and SaveToFlash.
            DataContext = this;

            // group all tune steps to help with automatic validation
            _TuneSteps = new List<CheckBox>
            {
                CHECKB_Params,
                CHECKB_Phasing,
                CHECKB_Current,
                CHECKB_Ident
            };

            // add status readouts
            _StatusCommands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("Pos", TBOX_PosStatus),
            };

            // events
            // --
            CBOX_MotorType.SelectionChanged += OnMotorTypeChanged;
            // The three database combo boxes form a cascade: each choice fills the next box's
            // items, and the last one starts a controller read.
            CBOX_MotorFamily.SelectionChanged += OnMotorFamilyChanged;
            CBOX_MotorName.SelectionChanged += OnMotorNameChanged;
            CBOX_EncoderModel.SelectionChanged += OnEncoderModelChanged;
            CBOX_EncType.SelectionChanged += EncTypeChanged;

            // The SinCos resolution shown is recomputed both when the multiplier changes and when
            // lines per revolution is edited.
            CTRL_Mul.InitForAutoTune();
            CTRL_Mul.OnMultiplierChanged += UpdateSinCosEncRes;
            SITB_SinCos_LinesPerRev.TextChanged += (s, e) =>
            {
                UpdateSinCosEncRes();
            };

            BTN_StartTune.Click += (s, e) =>
            {
                // Start only requests the controller values; the actual checks and start happen
                // later in GotPrereqs, after the bulk read returns.
                GetPrereqs();
            };
            BTN_CancelTune.Click += (s, e) =>
            {
                _TR.Cancel();
            };

            // Both read callbacks arrive through their senders' OnDone events and switch to the UI
            // thread before they touch controls.
            _GetPrereqs.OnDone += GotPrereqs;

            _GetParamsData.OnDone += GotParamsData;

            // auto fill default values
            // --
            SITB_PeakClPer.Value = 10; // drive percent
            // With these defaults the identification checks pass, unless the user clears or edits
            // the fields.
            SDTB_MaxMotFact.Value = 3;
            SITB_RequiredBW.Value = 30;
        }
        /// <summary>
        /// Connects the page to an axis: enables the database option if it already loaded,
        /// otherwise tries a first load, then starts status polling and stores the axis.
        /// </summary>
        public void Connect(string axis)
        {
            // A database kept from an earlier connection is reused; Disconnect had only disabled
            // its radio button.
            if (_MotorDB != null)
            {
                RB_MotorDB.IsEnabled = true;
            }
            else if (_TryInitDB)
            {
                _TryInitDB = false;

                try
                {                    
                    // init db
                    _MotorDB = new MotorDB();

                    RB_MotorDB.IsEnabled = true;

                    // Called by hand so the family list for the motor type already selected is
                    // filled as soon as the database exists.
                    OnMotorTypeChanged(null, null);
                }
                catch (Exception e)
                {
                    ModalDialogHandler.Instance.Force("Wizards", Local.Format(Local.TuneSetup_FailedParsingMotorsDBError, e.Message, CommonStrings.ContactForSupport), EDialogTheme.Blue); // in single language!
                    // A failed load leaves _MotorDB null and forces custom entry, so the database
                    // handlers are never reached from a disabled option.
                    SetMotorCustom();
                }
            }

            _StatusHandler.Connect(axis, _StatusCommands);
            // The status handler is connected first, then Axis writes the same value into it.
            SetAxis(axis);
        }
        public void SetAxis(string axis)
        {
            Axis = axis;
        }
        public void Disconnect()
        {
            _StatusHandler.Disconnect(true);
            // Forcing custom mode here means reconnecting starts with manual entry, even when the
            // database stays loaded.
            SetMotorCustom();
        }

        #endregion
        #region Internal

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// State and StateColor have private setters with no change notification, so this method
        /// raises both notifications by hand.
        /// </summary>
        private void SetState(string state, SolidColorBrush color)
        {
            State = state;
            StateColor = color;

            OnPropertyChanged("State");
            OnPropertyChanged("StateColor");
        }
        private void SetMotorCustom()
        {
            RB_MotorDB.IsEnabled = false;
            RB_MotorCustom.IsChecked = true;
        }
        /// <summary>
        /// Chooses the encoder-resolution tooltip from the motor type and the encoder type; any
        /// other pair, such as a voice coil or no encoder chosen, keeps the generic text.
        /// </summary>
        private void SetResolutionTT()
        {
            var tt = Local.EncoderResolution_Specify;

            if (Rotary)
            {
                if (AqB)
                    tt = Local.EncoderResolution_SpecifyCountsPerRevolution;
                else if (EnDat || BissC)
                    tt = Local.Format(Local.EncoderResolution_SpecifyCountsPerRevolution_EnDatBissC, "EncRes");
                else if (SinCos)
                    tt = Local.Format(Local.EncoderResolution_SpecifyCountsPerRevolution_SinCos, "EncRes");
            }
            else if (Linear)
            {
                if (AqB)
                    tt = Local.Format(Local.EncoderResolution_SpecifyCountsPerPitch_AqB, "EncRes");
                else if (EnDat || BissC)
                    tt = Local.Format(Local.EncoderResolution_SpecifyCountsPerPitch_EnDatBissC, "EncRes");
                else if (SinCos)
                    tt = Local.Format(Local.EncoderResolution_SpecifyCountsPerPitch_SinCos, "EncRes");
            }

            // Both resolution boxes get the same tooltip, because only one of them is visible at a
            // time.
            SITB_EncRes.ToolTip = tt;
            SITB_SinCos_EncRes.ToolTip = tt;
        }

        #endregion
        #region Motor DB

        /// <summary>
        /// Also called directly from Connect with null arguments, so it must not use sender or e.
        /// </summary>
        private void OnMotorTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            // In custom mode the database may be missing, so family filling is skipped and only
            // the layout updates run.
            if(_MotorDB != null)
            {
                var motorType = (CBOX_MotorType.SelectedItem as ComboBoxItem)?.Content as string;
                CBOX_MotorFamily.ItemsSource = _MotorDB.GetMotorFamilies(motorType);
            }

            SP_PolePrs.Visibility = Rotary ? Visibility.Visible : Visibility.Collapsed;
            LBL_EncResUnits.Content = Rotary ? "counts/rev" : "counts/pitch";
            SP_RmLm.Visibility = VoiceCoil ? Visibility.Collapsed : Visibility.Visible;
            // Sets the phasing step from the motor type each time, unchecking it for a voice coil
            // and checking it again for any other type.
            CHECKB_Phasing.IsChecked = !VoiceCoil; // turn off for voice coil

            SetResolutionTT();
        }
        /// <summary>
        /// Shows either the plain resolution box or the SinCos multiplier panel; the EncRes
        /// property later reads whichever one matches the selected type.
        /// </summary>
        private void EncTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            // show relevant
            var sincos = SinCos;
            SP_EncRes.Visibility = sincos ? Visibility.Collapsed : Visibility.Visible;
            SP_SinCos.Visibility = sincos ? Visibility.Visible : Visibility.Collapsed;

            SetResolutionTT();
        }

        /// <summary>
        /// Derives the SinCos resolution as the multiplier's actual factor times lines per
        /// revolution; for example, a factor of 64 and 2000 lines gives 128000.
        /// </summary>
        private void UpdateSinCosEncRes()
        {
            try
            {
                CTRL_Mul.TrySetMaxInFreq();
                // Throwing here sends an invalid lines entry down the same path as any failure in
                // the multiplier control.
                if (!SITB_SinCos_LinesPerRev.IsValid) throw new Exception();
                SITB_SinCos_EncRes.Value = CTRL_Mul.SinCosSetup_6_Actual * SITB_SinCos_LinesPerRev.Value;
            }
            catch
            {
                // Clearing the read-only result makes it invalid, so GenerateParameters rejects a
                // SinCos setup whose resolution could not be computed.
                SITB_SinCos_EncRes.ClearSTB();
            }
        }
        private void OnMotorFamilyChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedMotorName = CBOX_MotorFamily.SelectedItem as string;
            CBOX_MotorName.ItemsSource = _MotorDB.GetMotorNames(selectedMotorName);
            IMG_Family.Source = _MotorDB.GetFamilyImage(selectedMotorName);
        }
        private void OnMotorNameChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedMotorName = CBOX_MotorName.SelectedItem as string;
            CBOX_EncoderModel.ItemsSource = _MotorDB.GetEncoders(selectedMotorName);
        }
        private void OnEncoderModelChanged(object sender, SelectionChangedEventArgs e)
        {
            // The old text and filled fields are cleared first, so nothing from a previous model
            // stays visible while the new read is pending or if it never starts.
            TBOX_UpdatedParams.Text = TBOX_DatasheetParams.Text = "";
            ClearMotor_DB_Params();

            // reset cached values
            var entry = _MotorDB.GetEntry(CBOX_MotorName.SelectedItem as string);
            var enc = CBOX_EncoderModel.SelectedItem as MotorDB_Encoder;

            // entire motor DB entry
            if(entry != null && enc != null)
            {
                // get current controller values
                _GetParamsData.Get(Axis, MotorDB.RemoteSpecificParams);
            }            
        }
        /// <summary>
        /// Builds the two parameter views and fills the input fields from the database entry merged
        /// with the controller values in data.
        /// </summary>
        private void GotParamsData(List<ParamAboutData> data)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                var entry = _MotorDB.GetEntry(CBOX_MotorName.SelectedItem as string);
                var enc = CBOX_EncoderModel.SelectedItem as MotorDB_Encoder;
                try
                {
                    // set parameters source from datasheet
                    var realParamsDatasheet = entry.GetDatasheet(enc);
                    StringBuilder sb = new StringBuilder();
                    foreach (var param in realParamsDatasheet)
                        sb.Append(param).Append('\n');
                    TBOX_DatasheetParams.Text = sb.ToString().TrimEnd('\n');

                    // calculated real params
                    // updates cached value
                    _MotorDB_Params = entry.GetParameters(enc, data, out _);
                    sb.Clear();
                    foreach (var p in _MotorDB_Params)
                    {
                        var spl = p.Split('=');
                        // Each cached entry is name=value; the name is padded to 12 characters for
                        // the fixed-width box, so PeakCL=12.5 is shown as PeakCL followed by six
                        // spaces and 12.5.
                        sb.Append(spl[0].PadRight(12)).Append(spl[1]).Append('\n');
                    }
                    TBOX_UpdatedParams.Text = sb.ToString().TrimEnd('\n');

                    // update UI
                    TryFill_STB("PeakCL", SFTB_PeakCL);
                    TryFill_STB("ContCL", SFTB_ContCL);
                    TryFill_STB("PolePrs", SITB_PolePrs);
                    // Encoder type is filled before EncRes because selecting it raises
                    // EncTypeChanged, which switches the visible resolution panel.
                    TryFill_EncType();
                    TryFill_STB("EncRes", SITB_EncRes);
                    TryFill_RmLm();
                }
                catch (Exception e)
                {
                    ClearMotor_DB_Params();
                    // Any exception while building the lists ends with everything cleared, so no
                    // partly filled motor data is left for a run.
                    ModalDialogHandler.Instance.Force(ToolNameL, Local.Format(Local.TuneSetup_FailedGeneratingParametersListError, e.Message, CommonStrings.ContactForSupport));
                }
            }));
        }

        private void TryFill_STB(string paramName, SmartTextBoxBase stb)
        {
            var val = ResolveMotorDB_Param(paramName);
            if (val != null)
                stb.SetDoubleValue(double.Parse(val));
        }
        /// <summary>
        /// Selects the encoder-type item whose Tag text equals the database value; if no item
        /// matches, the selection stays cleared.
        /// </summary>
        private void TryFill_EncType()
        {
            var val = ResolveMotorDB_Param("EncType");
            if (val == null) return;

            foreach (ComboBoxItem cbi in CBOX_EncType.Items)
                if (cbi.Tag.ToString() == val)
                {
                    CBOX_EncType.SelectedItem = cbi;
                    break;
                }
        }
        private void TryFill_RmLm()
        {
            // these mnemonics are in mOhm and uH
            var rm = ResolveMotorDB_Param("Rm");
            // Divides by 1000 to turn the mOhm and uH values into Ohm and mH for the fields; for
            // example Rm=2500 fills 2.5.
            if (rm != null) SFTB_Rm.SetDoubleValue(double.Parse(rm) / 1000.0);
            var lm = ResolveMotorDB_Param("Lm");
            if (lm != null) SFTB_Lm.SetDoubleValue(double.Parse(lm) / 1000.0);
        }
        /// <summary>
        /// Returns the text after the first '=' of the first cached entry that StartsWithOIC
        /// reports as starting with p, or null when no entry matches.
        /// </summary>
        private string ResolveMotorDB_Param(string p)
        {
            return _MotorDB_Params.Find(x => x.StartsWithOIC(p))?.Split('=')[1];
        }
        private void ClearMotor_DB_Params()
        {
            // Resets everything the database path can fill, including the SinCos multiplier and
            // derived resolution, so manual and database values never mix.
            _MotorDB_Params = null;

            // amplifier limits
            SFTB_ContCL.ClearSTB();
            SFTB_PeakCL.ClearSTB();

            // motor info
            SITB_PolePrs.ClearSTB();

            // encoder type
            CBOX_EncType.SelectedIndex = -1;
            SITB_EncRes.ClearSTB();
            CTRL_Mul.Clear();
            SITB_SinCos_LinesPerRev.ClearSTB();
            SITB_SinCos_EncRes.ClearSTB();

            SFTB_Rm.ClearSTB();
            SFTB_Lm.ClearSTB();
        }

        #endregion
        #region Get Prereqs        

        /// <summary>
        /// Bound by the XAML so Start is disabled and Cancel enabled while a run is active; it also
        /// starts and stops the radial animation.
        /// </summary>
        public bool InTune
        {
            get { return _InTune; }
            private set
            {
                _InTune = value;
                OnPropertyChanged("InTune");

                // Any change clears the encoder-inversion flag, so it is cleared both when a run
                // starts and when OnTuneDone ends it.
                RptOnInvertEnc = false;

                // running animation
                if (value) PB_Radial.Start();
                else PB_Radial.Stop();
            }
        }
        public int MaxProgress
        {
            get { return _MaxProgress; }
            private set
            {
                _MaxProgress = value;
                OnPropertyChanged("MaxProgress");
            }
        }
        public bool RptOnInvertEnc
        {
            get { return _RptOnInvertEnc; }
            private set
            {
                _RptOnInvertEnc = value;
                OnPropertyChanged("RptOnInvertEnc");
            }
        }
        public int Progress
        {
            get { return _Progress; }
            set
            {
                _Progress = value;
                OnPropertyChanged("Progress");
            }
        }
        public bool SaveToFlash
        {
            get { return _SaveToFlash; }
            set
            {
                _SaveToFlash = value;
                OnPropertyChanged("SaveToFlash");
            }
        }
        public string State { get; private set; }
        public SolidColorBrush StateColor { get; private set; }

        /// <summary>
        /// The axis string is stored only in the status handler, so polling and every mnemonic
        /// prefix on this page always use the same axis.
        /// </summary>
        private string Axis
        {
            get { return _StatusHandler.Axis; }
            set { _StatusHandler.Axis = value; }
        }

        // data types are irrelevant since we only use string values
        // the message data is fetched for the min/max limit which will always be initialized
        private int VBus_mV { get { return int.Parse(_Prereqs[0].MsgReceived); }}
        /// <summary>
        /// Indexes 0 to 3 follow the first four names GetPrereqs requests; 4 to 6 are the three
        /// CiIdentity entries, which are added only for a Ci master.
        /// </summary>
        private int MaxVelErrOL { get { return int.Parse(_Prereqs[1].MsgReceived); } }
        private int EncDir { get { return int.Parse(_Prereqs[2].MsgReceived); } }
        private int ProtectMask { get { return int.Parse(_Prereqs[3].MsgReceived); } }
        private int CiType { get { return int.Parse(_Prereqs[4].MsgReceived); } }
        private int CiSubType { get { return int.Parse(_Prereqs[5].MsgReceived); } }
        private int CiPWMMax { get { return int.Parse(_Prereqs[6].MsgReceived); } }

        #endregion
        #region Start Tuning

        // general
        private string MotorType { get {
                if (CBOX_MotorType.SelectedItem == null) return null;
                return (CBOX_MotorType.SelectedItem as ComboBoxItem).Tag.ToString();
            } }
        /// <summary>
        /// The motor kind is read from the selected item's Tag, compared with the CommonStrings
        /// values the XAML puts in those Tags.
        /// </summary>
        private bool Rotary { get { return MotorType == CommonStrings.Motor_Rotary.ToString(); } }
        private bool Linear { get { return MotorType == CommonStrings.Motor_LinearDC_BL.ToString(); } }
        private bool VoiceCoil { get { return MotorType == CommonStrings.Motor_VoiceCoil.ToString(); } }

        // encoder
        private bool AqB { get { return (CBOX_EncType.SelectedItem as ComboBoxItem)?.Tag.ToString() == "1"; } }
        private bool EnDat { get { return (CBOX_EncType.SelectedItem as ComboBoxItem)?.Tag.ToString() == "3"; } }
        private bool SinCos { get { return (CBOX_EncType.SelectedItem as ComboBoxItem)?.Tag.ToString() == "4"; } }
        private bool BissC { get { return (CBOX_EncType.SelectedItem as ComboBoxItem)?.Tag.ToString() == "6"; } }
        /// <summary>
        /// The value sent as EncRes and used for MaxMotion comes from the SinCos result box for
        /// SinCos and from the plain box for all other types.
        /// </summary>
        private int EncRes { get { return SinCos ? SITB_SinCos_EncRes.Value : SITB_EncRes.Value; } }

        /// <summary>
        /// Builds the list of axis-prefixed values needed before a run and sends it as one bulk
        /// read; the order of the first entries fixes the _Prereqs indexes.
        /// </summary>
        private void GetPrereqs()
        {
            // fetch required params from controller
            var arr = new List<string> { Axis + "VBus", Axis + "MaxVelErrOL", Axis + "EncDir", Axis + "ProtectMask" };

            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                arr.Add(Axis + "CiIdentity[1]");
                arr.Add(Axis + "CiIdentity[2]");
                arr.Add(Axis + "CiIdentity[14]");
            }
            else if (CommAPIWrapper.Instance.NumberOfAxes > 1)
            {
                // For multi-axis controllers that are not Ci masters, every index of these two
                // array values is also read, adding them after the four fixed names.
                AddAllIndexes("AInMode", arr);
                AddAllIndexes("DInMode", arr);
            }

            _GetPrereqs.Send(arr);
        }
        private void GotPrereqs(List<SyvaZoEventArgs> resuls, string state)
        {
            // A non-empty state means the bulk read failed; _Prereqs is then null and
            // StartAutoTune stops with the read-failure message.
            _Prereqs = string.IsNullOrEmpty(state) ? resuls : null;

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                StartAutoTune();
            }));
        }
        /// <summary>
        /// Checks the run conditions in order (prerequisites read, at least one step, port and
        /// amplifier type on a Ci master, identification inputs), asks the user to confirm, then
        /// builds and starts the runner.
        /// </summary>
        private void StartAutoTune()
        {
            // The previous result text is cleared before any check, so a failed start shows only
            // the error dialog.
            SetState("", Commons.CLR_Blue);

            try
            {
                // 0. validate fetched params
                if (_Prereqs == null) throw new Exception(Local.TuneSetup_FailedReadingControllerDataError);

                // tune numbs
                if(_TuneSteps.All(d => d.IsChecked == false))
                    throw new Exception(Local.TuneSetup_NoTuningStepsSelectedError);

                // currentcheck - is port connected?
                if (CommAPIWrapper.IdentityContainer.IsCiMaster)
                {
                    // The Ci port and CiType checks apply only on a Ci master, which is also the
                    // only case that requests the CiIdentity entries.
                    if (!CiInfoHandler.Instance.IsPortConnected(SyvaZoAxisHelper.ToAxisChar(Axis)))
                        throw new Exception(Local.Format(Local.TuneSetup_PortDisconnectedError, Axis));

                    // currentcheck
                    if (CiType != 1) throw new Exception(Local.TuneSetup_OnlyAmplifierSupportedError);
                }

                // identcheck
                if(CHECKB_Ident.IsChecked == true)
                {                    
                    // These three inputs are checked only when identification is selected, yet all
                    // three are still passed to the runner below.
                    if (!SITB_PeakClPer.IsValid) throw new Exception(Local.TuneSetup_IdentificationCurrentNotValidError);
                    if (!SDTB_MaxMotFact.IsValid) throw new Exception(Local.TuneSetup_MaxAllowedMotionNotValidError);
                    if (!SITB_RequiredBW.IsValid) throw new Exception(Local.TuneSetup_RequiredBandwidthNotValidError);
                }

                // ask for permission
                if (!ModalDialogHandler.Instance.Show(ToolNameL, Local.Format(Local.TuneSetup_ConfirmTuneProcess, Axis), EDialogTheme.Orange, Local.Yes, Local.Cancel))
                    return;

                // tune
                // --
                var changedParams = GenerateParameters(); // controller parameters changed

                // set drive percent for static-checks
                var pwmMax = CommAPIWrapper.IdentityContainer.IsCiMaster ? CiPWMMax : CommAPIWrapper.IdentityContainer.PWMMax;
                // For a voice coil this stays 0. Otherwise the quotient is divided into steps of
                // 100/pwmMax and rounded, with 1 as the lowest result: with pwmMax 1000 the step
                // is 0.1, so a quotient of 0.26 gives 2.6 and becomes 3.
                var comtMode2 = 0;
                if (!VoiceCoil)
                {
                    var currPerc = SFTB_ContCL.Value * SFTB_Rm.Value / VBus_mV; // Ra * I/bus [%]
                    comtMode2 = (int)Math.Max(1, Math.Round(currPerc / (100.0 / pwmMax)));
                }

                var prms = new TuneParams
                {
                    Axis = Axis,
                    CiType = CommAPIWrapper.IdentityContainer.IsCiMaster ? CiType : 0, CiSubType = CommAPIWrapper.IdentityContainer.IsCiMaster ? CiSubType : 0,
                    WizardParams = changedParams,
                    Prereqs = _Prereqs,
                    NeedFactoryParams = CHECKB_Params.IsChecked == true,
                    NeedPhasing = CHECKB_Phasing.IsChecked == true,
                    NeedCurrent = CHECKB_Current.IsChecked == true,
                    NeedIdent = CHECKB_Ident.IsChecked == true,

                    ComtMode_2 = comtMode2,
                    PhasingIntervalMs = 100,
                    PhasingTimeoutMs = 10000,
                    VBus_mV = VBus_mV,
                    DesiredBwHz = 1000,
                    LineToLine = true,

                    PWMMax = pwmMax,
                    MotorType = int.Parse(MotorType),                    

                    IsAdditive = false,
                    IsForce = false, // forces static-tests to occur!
                    PeakCL = SFTB_PeakCL.Value, // amps
                    PeakCL_per = SITB_PeakClPer.Value, // Drive % (3/132/232)
                    MaxMotion = (int)Math.Round(SDTB_MaxMotFact.Value * EncRes / (Rotary ? SITB_PolePrs.Value : 1)), // counts
                    MaxVelErrOL = MaxVelErrOL,
                    EncDir = EncDir,
                    RequiredBW = SITB_RequiredBW.Value,
                };

                // --
                _TR = new TuneRunner(prms);
                // Handlers are attached before StartTune so that no event raised by the run is
                // missed.
                _TR.OnState += (s) => { SetState(s, Commons.CLR_Blue); };
                _TR.OnStepComplete += () => { ++Progress; };
                _TR.OnPhasingComplete += () => { OnPhasingComplete?.Invoke(); };
                _TR.OnIdentComplete += (f) => { OnIdentComplete?.Invoke(f); };
                _TR.OnEncInvert += () => { RptOnInvertEnc = true; };

                _TR.OnDone += OnTuneDone;
                _TR.StartTune();

                // reset
                Progress = 0;
                // The bar's maximum is the number of checked steps, and each OnStepComplete moves
                // Progress up by one.
                MaxProgress = _TuneSteps.Count(d => d.IsChecked == true);
                InTune = true;
            }
            catch (Exception e)
            {
                // Every validation failure, as well as an exception from the runner setup, ends
                // here as a single modal error with no state change.
                ModalDialogHandler.Instance.Force(ToolNameL, "Error:\n" + e.Message);
            }
        }
        /// <summary>
        /// Runs when the runner finishes: saves to flash on full success if SaveToFlash is on,
        /// shows the report in green or red and leaves the running state.
        /// </summary>
        private void OnTuneDone(TuneResults results)
        {            
            // save to flash at toggle
            if (results.TotalSuccess == true && SaveToFlash)
                _SendSave.SendMessage(Axis, "Save");

            // complete
            SetState(results.Report, results.TotalSuccess ? Commons.CLR_GreenDark : Commons.CLR_RedDark);
            // Clearing InTune re-enables Start and also clears RptOnInvertEnc through its setter.
            InTune = false;

            _TR = null;
        }

        #endregion
        #region Tune Params

        /// <summary>
        /// Adds one axis-prefixed entry per index, from 1 up to and including MaxArrayIndex; a
        /// maximum of 4 adds indexes 1, 2, 3 and 4.
        /// </summary>
        private void AddAllIndexes(string mnemonic, List<string> p)
        {
            var md = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(mnemonic);
            for (int i = 1; i <= md.MaxArrayIndex; i++)
                p.Add(string.Format("{0}{1}[{2}]", Axis, mnemonic, i));
        }

        // generate drive params
        private List<string> GenerateParameters()
        {
            // some params already validated
            if (_Prereqs == null)
                throw new Exception(Local.TuneSetup_InvalidStateError); // shouldn't ever happen...

            // motor
            if (CBOX_MotorType.SelectedIndex < 0)
                throw new Exception(Local.TuneSetup_MotorTypeNotSelectedError);
            if (!SFTB_ContCL.IsValid)
                throw new Exception(Local.TuneSetup_ContinuousCurrentLimitNotValidError);
            if (!SFTB_PeakCL.IsValid)
                throw new Exception(Local.TuneSetup_PeakCurrentLimitNotValidError);

            var retArr = new List<string> 
            {
            Axis + "MotorType=" + MotorType, // Linear/Rotary/etc
            Axis + "ContCL=" + CommonStrings.FloatCurrVal(SFTB_ContCL.Value).ToString(CultureInfo.InvariantCulture), // A
            Axis + "PeakCL=" + CommonStrings.FloatCurrVal(SFTB_PeakCL.Value).ToString(CultureInfo.InvariantCulture), // A
            Axis + "PeakTime=1000", // cclv script does some required values checks
            };

            // polepairs
            var poles = 1;
            if (Rotary)
            {
                if (!SITB_PolePrs.IsValid)
                    throw new Exception(Local.TuneSetup_PolePairsNotValidError);
                poles = SITB_PolePrs.Value;
            }
            retArr.Add(Axis + "PolePrs=" + poles);

            // terminal
            if (!VoiceCoil)
            {
                if (!SFTB_Rm.IsValid)
                    throw new Exception(Local.TuneSetup_TerminalResistanceNotValidError);
                retArr.Add(Axis + "Rm=" + Current.GetRmLmVal(SFTB_Rm.Value).ToString(CultureInfo.InvariantCulture));
                if (!SFTB_Lm.IsValid)
                    throw new Exception(Local.TuneSetup_TerminalInductanceNotValidError);
                retArr.Add(Axis + "Lm=" + Current.GetRmLmVal(SFTB_Lm.Value).ToString(CultureInfo.InvariantCulture));
            }

            // encoder
            if(CBOX_EncType.SelectedIndex < 0)
                throw new Exception(Local.TuneSetup_EncoderTypeNotSelectedError);

            retArr.Add(Axis + "EncType=" + (CBOX_EncType.SelectedItem as ComboBoxItem).Tag?.ToString());
            if (SinCos)
            {
                // The multiplier's maximum input frequency is set again before SinCosSetup[6] and
                // SinCosSetup[8] are read, as UpdateSinCosEncRes also does.
                CTRL_Mul.TrySetMaxInFreq();
                if (!SITB_SinCos_LinesPerRev.IsValid)
                    throw new Exception(Local.TuneSetup_SinCosLinesPerRevolutionNotValidError);
                if (!SITB_SinCos_EncRes.IsValid)
                    throw new Exception(Local.TuneSetup_SinCosEncoderResolutionNotValidError);

                retArr.Add(Axis + "SinCosSetup[6]=" + CTRL_Mul.SinCosSetup_6);
                retArr.Add(Axis + "SinCosSetup[8]=" + CTRL_Mul.SinCosSetup_8);
            }
            else if(!SITB_EncRes.IsValid)
                throw new Exception(Local.TuneSetup_EncoderResolutionNotValidError);
            retArr.Add(Axis + "EncRes=" + EncRes);            

            // position limits
            var ml = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("RevPLim");
            // The position limits are set to the widest range the value's metadata allows: the
            // minimum for RevPLim and the maximum for FwdPLim, using the int or long field as
            // IsInt selects.
            retArr.Add(Axis + "RevPLim=" + (ml.IsInt ? ml.MinValueInt : ml.MinValueLong));

            ml = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("FwdPLim");
            retArr.Add(Axis + "FwdPLim=" + (ml.IsInt ? ml.MaxValueInt : ml.MaxValueLong));

            // thermal params
            retArr.Add(Axis + "StuckCurr=" + CommonStrings.FloatCurrVal(SFTB_ContCL.Value).ToString(CultureInfo.InvariantCulture));
            retArr.Add(Axis + "StuckVel=1000");
            retArr.Add(Axis + "StuckTime=1000");

            // protect
            // --
            var mask = ProtectMask;
            mask &= ~(1 << 2); // clear bit 2 - reference command protection
            mask |= (1 << 3); // set bit 3 - position command limit protection

            retArr.Add(Axis + "ProtectMask=" + mask);

            // I2T (A)
            var i2t = CommonStrings.FloatCurrVal(SFTB_PeakCL.Value * 1.1).ToString(CultureInfo.InvariantCulture); // cushion value
            retArr.Add(Axis + "MaxPhaseCurr=" + i2t);
            retArr.Add(Axis + "MaxMotorCurr=" + i2t);

            return retArr;
        }

        #endregion
    }
}
