/*
 * Code-behind for a WPF panel that reads, edits and writes an axis's auto-phasing (commutation)
 * parameters and starts the auto-phasing process on the controller. Bound parameters go through
 * _DataControlsSync, which uploads and downloads controller mnemonics into the listed controls.
 * Live status values go through _StatusHandler. The step voltage is not a controller value: it is
 * a percentage derived from ComtMode[2], the step time and a maximum taken from CiIdentity[14] on
 * a Ci master, or otherwise from PWMMax. That maximum is fetched before each upload finishes and
 * before each download starts. Connect must run before RefreshAll or ApplyAll, because it sets the
 * axis, the command lists and the status subscription. The flags _IsDownloading and
 * _IsPerformAutoPhasing route the asynchronous replies to the right next step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using MotionLib;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using StatusesLib;

namespace TuningLib
{
    public partial class AutoPhasing
    {
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;
        /// <summary>
        /// Used both as the name handed to DataControlsSync and as the tool name inside every
        /// dialog and label text built here.
        /// </summary>
        public static string ToolStr = PerformAutoPhasing.AutoPhasing;

        /// <summary>
        /// Set by any bound control or the step voltage box changing. Cleared after each upload,
        /// download or disconnect.
        /// </summary>
        public bool IsDataChanged { get; private set; }

        private string _Axis;
        /// <summary>
        /// Setting this property also retargets the status handler. Connect writes the backing
        /// field directly instead, and passes the axis to the status handler through its own
        /// Connect call.
        /// </summary>
        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                _StatusHandler.Axis = value;
            }
        }

        private readonly MotionGeneralServices _MotionGeneralServices = new MotionGeneralServices();
        private readonly TuningGeneralServices _TuningGeneralServices = new TuningGeneralServices();
        /// <summary>
        /// One-shot request sender. Its replies all arrive in ServiceEndedEventHandler, which
        /// dispatches on the text of the sent message.
        /// </summary>
        private readonly APISendWrapper _SendOneMessage = new APISendWrapper(true);
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
        /// <summary>
        /// Rebuilt on every Connect, because its last entry depends on whether the controller knows
        /// the ComtStatus mnemonic.
        /// </summary>
        private readonly List<MsgToControlArgs> _StatusCommands = new List<MsgToControlArgs>();

        private readonly List<MsgToControlArgs> _Commands;
        private readonly List<MsgToControlArgs> _CommandsForClear;
        /// <summary>
        /// Maps each auto-phasing method index (the CBOX_AutoPhasingMethod selection) to the
        /// commands that method uses. On selection, only that list is left downloadable.
        /// </summary>
        private readonly Dictionary<int, List<MsgToControlArgs>> _CommandsPerComtType;
        private readonly DataControlsSync _DataControlsSync;
        private bool _IsPerformAutoPhasing;
        /// <summary>
        /// True when the controller lists ComtStatus. In that case the new status box and mode
        /// selector are shown, and the zero-accuracy panel can appear.
        /// </summary>
        private bool _ComtStatusSupported;
        /// <summary>
        /// Tells a CiIdentity[14] reply whether it belongs to a download (true) or to an upload
        /// (false).
        /// </summary>
        private bool _IsDownloading;

        /// <summary>
        /// Never shown. It only receives StatReg so that StatRegTbOnTextChanged can turn the raw
        /// register into a readable status.
        /// </summary>
        private readonly TextBox _StatRegTB = new TextBox();
        /// <summary>
        /// Never shown. It holds the raw ComtMode[2] value, while the user edits the equivalent
        /// percentage in SDTB_StepVoltage.
        /// </summary>
        private readonly SmartIntTextBox _ComtMode2TB = new SmartIntTextBox();

        public AutoPhasing()
        {
            InitializeComponent();

            TBLOCK_AboutThisMode.Visibility = Visibility.Collapsed;
            TBOX_AutoPhasingStatusNew.Visibility = Visibility.Collapsed;
            TBLOCK_FirstMotorOn.Visibility = Visibility.Collapsed;

            // Passing -1 applies only the default visibilities, since no method is selected yet.
            SetControlsAccordingToIndex(-1);

            _DataControlsSync = new DataControlsSync(ToolStr, () => { IsDataChanged = true; });
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += ErrorEventHandler;

            _MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            _MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;

            _TuningGeneralServices.ErrorEvent += ErrorEventHandler;
            _TuningGeneralServices.ServiceEndedEvent += ServiceEndedEvent;

            _SendOneMessage.ServiceEndedEvent += ServiceEndedEventHandler;
            _SendOneMessage.ErrorEvent += ErrorEventHandler;

            // Restores the saved show-config choice. Calling the click handler with nulls applies
            // the matching panel visibility (and writes the same value back to settings).
            CHECKB_ShowConfig.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("TuneCurr_IsShowConfig", false);
            CHECKB_ShowConfig_OnClick(null, null);

            MsgToControlArgs.ScalingFactor decimalScalingFactor = new MsgToControlArgs.ScalingFactor(0.1, "");

            // These four objects are shared with _Commands below. Setting DontDownload on them
            // through _CommandsPerComtType therefore changes what _Commands downloads.
            MsgToControlArgs stepModeCmd = new MsgToControlArgs("ComtMode[2]", _ComtMode2TB);
            MsgToControlArgs stepTimeCmd = new MsgToControlArgs("ComtMode[3]", SITB_AutoPhasingTime) { Factor = decimalScalingFactor };
            MsgToControlArgs absoluteCmd = new MsgToControlArgs("ComtMode[4]", SITB_AbsoluteEncReadingAt0);
            MsgToControlArgs zeroAccCmd = new MsgToControlArgs("ComtMode[18]", SITB_ComtStepAccuracy);

            _CommandsPerComtType = new Dictionary<int, List<MsgToControlArgs>>
            {
                { 0, new List<MsgToControlArgs> { stepModeCmd, stepTimeCmd, absoluteCmd, zeroAccCmd } },// jump to zero
                { 1, new List<MsgToControlArgs> { } }, // reserved
                { 2, new List<MsgToControlArgs> { absoluteCmd } }, // absolute
                { 3, new List<MsgToControlArgs> { } }, // halls
                { 4, new List<MsgToControlArgs> { absoluteCmd } }, // halls +
                { 5, new List<MsgToControlArgs> { } }, // index
            };

            // The method selector (ComtMode[1]) sits before the method-specific entries in this
            // list.
            _Commands = new List<MsgToControlArgs>()
            {
                new MsgToControlArgs("EncRes", SITB_MainEncoderResolution),
                new MsgToControlArgs("PolePrs", SITB_MotorPolesPairs),
                new MsgToControlArgs("ComtMode[1]", CBOX_AutoPhasingMethod),
                
                stepModeCmd,
                stepTimeCmd,
                absoluteCmd,
                zeroAccCmd,
                new MsgToControlArgs("ComtMode[19]", CBOX_AutoPhasingMode),
            };

            // The step voltage box has no mnemonic of its own. It is passed as a control to clear,
            // and its value is written only through CheckAndSetStepVoltage and
            // FinishUploadEndedEvent.
            _CommandsForClear = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("", SDTB_StepVoltage)
            };

            // Because this box is not bound to a mnemonic, its edits are hooked here so that they
            // still mark the data as changed.
            foreach (var cmd in _CommandsForClear)
            {
                ((SmartDoubleTextBox)(object)cmd.UiControl).DataChangedEvent += (box => { IsDataChanged = true; });
            }
        }

        public void Connect(string axis)
        {
            _Axis = axis;
            _IsPerformAutoPhasing = false;

            TBLOCK_HallsWarn.Text = "Note: In order to use this mode, you must define to which discrete input the Hall Effect A for this" + AxisHelper.AxisPostfix +
                                    " is connected (use the Discrete Inputs page). Hall Effect sensors B and C must be connected to the next discrete inputs.";
            TBOX_HallsValue.ToolTip = "Value of Hall Effect sensors (order: CBA). Valid only if 'Hall A' input, for this" + AxisHelper.AxisPostfix +
                                      ", is defined in the discrete inputs definitions. 0 value is not valid";

            // The mnemonic set is compared in lower case, so the name is lowered before the
            // lookup.
            _ComtStatusSupported = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("ComtStatus".ToLower());

            // The Learn checkbox is shown only when the controller reports learn support. When it
            // is hidden, the button texts always use the non-learn wording.
            if (CommAPIWrapper.IdentityContainer.LearnProcess_Supported)
            {
                CHECKB_Learn.Visibility = Visibility.Visible;
                bool isLearn = CHECKB_Learn.IsChecked == true;
                SetAutoPhasingButtonTexts(isLearn);
            }
            else
            {
                CHECKB_Learn.Visibility = Visibility.Hidden;
                SetAutoPhasingButtonTexts(false);
            }

            _DataControlsSync.InitCommands(_Commands, _CommandsForClear);
            _StatusCommands.Clear();
            _StatusCommands.Add(new MsgToControlArgs("ComtAng", TBOX_AutoPhasingAngle));
            _StatusCommands.Add(new MsgToControlArgs("HallsValue", TBOX_HallsValue));

            if (_ComtStatusSupported)
            {
                // Removes the StatReg handler in case an earlier Connect added it, so that the
                // hidden register box stops updating the old status text.
                _StatRegTB.TextChanged -= StatRegTbOnTextChanged;
                _StatusCommands.Add(new MsgToControlArgs("ComtStatus[1]", TBOX_AutoPhasingStatusNew));
                TBOX_AutoPhasingStatus.Visibility = Visibility.Collapsed;
                LBL_Mode.Visibility = Visibility.Visible;
                CBOX_AutoPhasingMode.Visibility = Visibility.Visible;
                TBOX_AutoPhasingStatusNew.Visibility = Visibility.Visible;
            }
            else
            {
                // Removing before adding keeps exactly one subscription when Connect is called
                // repeatedly.
                _StatRegTB.TextChanged -= StatRegTbOnTextChanged;
                _StatRegTB.TextChanged += StatRegTbOnTextChanged;
                _StatusCommands.Add(new MsgToControlArgs("StatReg", _StatRegTB));
                LBL_Mode.Visibility = Visibility.Hidden;
                CBOX_AutoPhasingMode.Visibility = Visibility.Hidden;
                TBOX_AutoPhasingStatusNew.Visibility = Visibility.Collapsed;
                TBOX_AutoPhasingStatus.Visibility = Visibility.Visible;
            }
            _StatusHandler.Connect(axis, _StatusCommands);

            // Starts an upload right away, so the panel is filled as soon as it is connected.
            RefreshAll();
        }

        public void Disconnect()
        {
            // Status polling is stopped first, then the controls are emptied and both flags are
            // reset, so a later Connect starts clean.
            _StatusHandler.Disconnect(true);
            _DataControlsSync.ClearControls();
            IsDataChanged = false;
            _IsPerformAutoPhasing = false;
        }

        public void RefreshAll()
        {
            StartUploading();
        }

        public void ApplyAll()
        {
            // A plain Apply must not trigger the ComtMode[5] request that follows a perform-driven
            // download.
            _IsPerformAutoPhasing = false;
            StartDownloading();
        }

        /// <summary>
        /// Only bit 0 of StatReg is read. For example, 5 (binary 101) gives "Completed" and 4 gives
        /// "Not completed". Text that cannot be parsed gives "Unknown".
        /// </summary>
        private void StatRegTbOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            if (!NumDisplayHandler.TryParseDisplayInt(_StatRegTB.Text, out var statReg))
            {
                TBOX_AutoPhasingStatus.Text = "Unknown";
                TBOX_AutoPhasingStatus.Foreground = Commons.CLR_RedDark;
            }
            else if ((statReg & 1) == 1)
            {
                TBOX_AutoPhasingStatus.Text = "Completed";
                TBOX_AutoPhasingStatus.Foreground = Commons.CLR_Blue;
            }
            else
            {
                TBOX_AutoPhasingStatus.Text = "Not completed";
                TBOX_AutoPhasingStatus.Foreground = Commons.CLR_RedDark;
            }
        }

        /// <summary>
        /// This handler drives the perform sequence: the MotorType reply is checked and ModRev is
        /// requested, and a ModRev of 0 starts a download flagged for auto-phasing. It also
        /// finishes uploads and downloads once the CiIdentity[14] reply arrives. The reply to the
        /// final ComtMode[5] request matches none of these branches and is ignored.
        /// </summary>
        private void ServiceEndedEventHandler(object sender, SyvaZoEventArgs e)
        {
            if (e.MsgSent.Contains("MotorType"))
            {
                if (PerformAutoPhasing.DoesMotorNeedAutoPhasingShowMessageIfNot(e.MsgReceived))
                {
                    _SendOneMessage.SendMessage(Axis, "ModRev");
                }
            }
            else if (e.MsgSent.Contains("ModRev"))
            {
                // If the reply does not parse, TryParse leaves modRev at 0, so this branch
                // proceeds as if ModRev were 0.
                int.TryParse(e.MsgReceived, out int modRev);
                if (modRev == 0)
                {
                    _IsPerformAutoPhasing = true;
                    StartDownloading();
                }
                else
                {
                    PerformAutoPhasing.ShowModRevMsg();
                }
            }
            else if (e.MsgSent.Contains("CiIdentity[14]"))
            {
                // The same TryParse rule applies here: an unparsable reply yields 0 as the
                // maximum.
                int.TryParse(e.MsgReceived, out int cntrSpeedTsAmax);
                if (_IsDownloading)
                {
                    FinishStartDownloading(cntrSpeedTsAmax);
                }
                else
                {
                    FinishUploadEndedEvent(sender, new SimpleEvent_EventArgs(), cntrSpeedTsAmax);
                }
            }
        }

        /// <summary>
        /// The upload is not reported as ended until the maximum is known. A Ci master asks the
        /// controller for it again, and the result continues in ServiceEndedEventHandler.
        /// </summary>
        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                _SendOneMessage.SendMessage(Axis, "CiIdentity[14]");
            }
            else
            {
                FinishUploadEndedEvent(sender, e, CommAPIWrapper.IdentityContainer.PWMMax);
            }
        }

        /// <summary>
        /// Converts the uploaded raw ComtMode[2] into a step voltage percentage. For example,
        /// ComtMode[2]=50, a step time of 20 (2.0 s) and a maximum of 1000 give 50*2.0/1000*100 =
        /// 10%. UploadEndedEvent is raised only after this value is set.
        /// </summary>
        private void FinishUploadEndedEvent(object sender, SimpleEvent_EventArgs e, int neededIdentity)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                double commTimeSec = SITB_AutoPhasingTime.Value / 10.0; // units of 0.1 Sec
                SDTB_StepVoltage.Value = (double)_ComtMode2TB.Value * commTimeSec / neededIdentity * 100;
                SDTB_StepVoltage.SetNormalForeground();
            }));
            IsDataChanged = false;
            UploadEndedEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// When the download was started by the perform button, the next step is to send
        /// ComtMode[5]. One value is sent when learn is supported and checked, and the other value
        /// is sent otherwise. The checkbox is read through the dispatcher, like the other control
        /// accesses in these handlers.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _IsDownloading = false;
            IsDataChanged = false;
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => SDTB_StepVoltage.SetNormalForeground()));
            DownloadEndedEvent?.Invoke(sender, e);
            if (_IsPerformAutoPhasing)
            {
                // The flag is cleared before sending, so a later download does not repeat the
                // request.
                _IsPerformAutoPhasing = false;
                bool isLearn = false;
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    isLearn = CHECKB_Learn.IsChecked == true;
                }));
                int modeVal = CommAPIWrapper.IdentityContainer.LearnProcess_Supported && isLearn ? 202 : 1282;
                _SendOneMessage.SendMessage(Axis, $"ComtMode[5]={modeVal}");
            }
        }

        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            // Clearing this flag means a late CiIdentity[14] reply is treated as part of an upload
            // rather than a download.
            _IsDownloading = false;
            ErrorEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Handles replies from the motion and tuning services. Only the ComtMode[4] read from the
        /// Refresh button updates a control: the absolute encoder reading box.
        /// </summary>
        private void ServiceEndedEvent(object sender, SyvaZoEventArgs e)
        {
            if (e.MsgSent.Contains("ComtMode[4]"))
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    SITB_AbsoluteEncReadingAt0.Text = e.MsgReceived;
                    SITB_AbsoluteEncReadingAt0.SetNormalForeground();
                }));
            }
        }

        private void StartUploading()
        {
            _DataControlsSync.StartUploading(Axis);
        }

        /// <summary>
        /// Sets the download flag before the CiIdentity[14] request, so that its reply is routed to
        /// FinishStartDownloading and not treated as an upload end.
        /// </summary>
        private void StartDownloading()
        {
            _IsDownloading = true;
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                _SendOneMessage.SendMessage(Axis, "CiIdentity[14]"); // measure again
            }
            else
            {
                FinishStartDownloading(CommAPIWrapper.IdentityContainer.PWMMax);
            }
        }

        /// <summary>
        /// Reads the step time on the UI thread. A step time of 0 is rejected because
        /// CheckAndSetStepVoltage divides by it. On rejection the error path runs, which clears
        /// _IsDownloading and raises ErrorEvent. Otherwise ComtMode[2] is recomputed from the step
        /// voltage before the bound commands are downloaded.
        /// </summary>
        private void FinishStartDownloading(int neededIdentity)
        {
            int comtTime = 0;
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                comtTime = SITB_AutoPhasingTime.Value;
            }));
            if (comtTime == 0)
            {
                ModalDialogHandler.Instance.Show(ToolStr, "Invalid " + ToolStr + " Step Time", EDialogTheme.AutoChoose);
                ErrorEventHandler(this, new SimpleEvent_EventArgs());
                return;
            }
            CheckAndSetStepVoltage(neededIdentity, comtTime, SDTB_StepVoltage, _ComtMode2TB);
            _DataControlsSync.StartDownloading(Axis, false);
        }

        /// <summary>
        /// This is the inverse of FinishUploadEndedEvent. With a maximum of 1000 and a step time of
        /// 20 the factor is 500, so 10% gives 10/100*500 = 50 units. When a positive percentage
        /// gives less than 1 unit, it is raised to 1 unit and the box shows the matching
        /// percentage. For a factor of 500, 1 unit is 0.2%, and the Ceiling step turns that into
        /// about 0.21%, which still converts back to 1 or more units.
        /// </summary>
        private void CheckAndSetStepVoltage(int neededIdentity, int comtTime, SmartDoubleTextBox stepVoltBox, SmartIntTextBox comtModeBox)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                double identToVoltageScalingFactor = neededIdentity / (comtTime / 10.0);
                double stepVoltageInUnits = stepVoltBox.Value / 100 * identToVoltageScalingFactor;
                if ((stepVoltageInUnits < 1) && (stepVoltBox.Value > 0))
                {
                    stepVoltageInUnits = 1;
                    double voltToSet = stepVoltBox.Value;
                    double stepVoltageInPercent = ((stepVoltageInUnits / identToVoltageScalingFactor) * 100);
                    stepVoltageInPercent = (Math.Ceiling(stepVoltageInPercent * 100 + 1) / 100);
                    stepVoltBox.Value = stepVoltageInPercent;
                    stepVoltBox.SetNormalForeground();
                    ModalDialogHandler.Instance.Force(ToolStr, $"{ToolStr} Step Time and Step Voltage resulted with ComtMode[2]=0.\nStep voltage was automatically increased from {voltToSet:F2}% to {stepVoltageInPercent:F2}%.\nYou can use lower voltage by reducing the Step Time parameter.", EDialogTheme.Warning);
                }
                // A percentage of 0 or below is not clamped, so it can still round to
                // ComtMode[2]=0.
                comtModeBox.Value = (int)Math.Round(stepVoltageInUnits);
            }));
        }

        /// <summary>
        /// Learn requires method 0. If another method is selected, nothing is sent. Otherwise the
        /// sequence starts with a MotorType request, which continues in ServiceEndedEventHandler.
        /// </summary>
        private void BTN_PerformAutoPhasing_Click(object sender, RoutedEventArgs e)
        {
            if (CommAPIWrapper.IdentityContainer.LearnProcess_Supported && CHECKB_Learn.IsChecked == true)
            {
                if (CBOX_AutoPhasingMethod.SelectedIndex != 0)
                {
                    ModalDialogHandler.Instance.Show(ToolStr, "Learn process can be performed only with\n" + ToolStr + " method = '0 – Jump to zero phase'.\nPlease select this method and retry", EDialogTheme.AutoChoose);
                    return;
                }
                ModalDialogHandler.Instance.Force(ToolStr, "Learn process is about to start. When the process is completed successfully, please remember to save the controller parameters to the Flash, in order to save the parameters modified by the Learn process.", EDialogTheme.Warning);
            }
            _SendOneMessage.SendMessage(Axis, "MotorType");
        }

        private void BTN_MotorOn_Click(object sender, RoutedEventArgs e)
        {
            _MotionGeneralServices.MotorOn(Axis);
        }

        private void BTN_MotorOff_Click(object sender, RoutedEventArgs e)
        {
            _MotionGeneralServices.MotorOff(Axis);
        }

        private void BTN_Refresh_Click(object sender, RoutedEventArgs e)
        {
            // Its reply is shown by ServiceEndedEvent in the absolute encoder reading box.
            _TuningGeneralServices.GetComtMode4(Axis);
        }

        /// <summary>
        /// The first-motor-on note is shown for mode selections 2 and 3 and hidden for the rest.
        /// </summary>
        private void CBOX_AutoPhasingMode_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TBLOCK_FirstMotorOn.Visibility = (CBOX_AutoPhasingMode.SelectedIndex == 2 ||
                                              CBOX_AutoPhasingMode.SelectedIndex == 3)
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        /// <summary>
        /// Updates the visible panels and the explanation text for the chosen method, then marks
        /// only that method's commands for download. With no selection (-1), the download flags are
        /// left as they were.
        /// </summary>
        private void CBOX_AutoPhasingMethod_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = CBOX_AutoPhasingMethod.SelectedIndex;
            SetControlsAccordingToIndex(index);
            switch (index)
            {
                case 0:
                    TBLOCK_AboutThisMode.Text = "In this 'Jump to zero phase' method, the motor is commanded to jump first to the nearest 0 degrees, and then periodically in steps of 30 (electrical) degrees, till two consecutive steps provides the required accuracy. Each step is performed in open loop, with a duration as set by the " + ToolStr + " time entry and with incremented motor voltage as set by the Increment entry.";
                    break;
                case 1:
                    TBLOCK_AboutThisMode.Text = "Reserved";
                    break;
                case 2:
                    TBLOCK_AboutThisMode.Text = "In this 'Absolute Encoder' method, the controller does not perform any motion and instead it uses the captured position during previous, one-time, execution of one of the other modes. It is suitable only for absolute encoders.";
                    break;
                case 3:
                    TBLOCK_AboutThisMode.Text = ToolStr + " with encoder that provides Hall Effect and encoder ABI signals on the same lines. Following Power On, after some delay time, the Hall Effect readings are available on the lines for some short time, and then the lines starts to act as typical incremental encoder. The controller first uses the Halls with poor performance and automatically moves to sinusoidal " + ToolStr + " once an index is detected.";
                    break;
                case 4:
                    TBLOCK_AboutThisMode.Text = "In this method, the controller uses the Hall Effect signals to define an initial (accurate to 30 degrees) electrical angle which is used till the first Hall Effect signals transition is detected, where an accurate electrical angle is assigned.";
                    break;
                default:
                    TBLOCK_AboutThisMode.Text = "Unknown " + ToolStr + " method. Please select a valid " + ToolStr + " method.";
                    break;
            }
            if (index < 0)
            {
                return;
            }
            // Every method-specific command is first set to skip download. Commands shared between
            // methods, such as absoluteCmd, are then enabled again by the chosen method's list.
            foreach (var item in _CommandsPerComtType)
            {
                foreach (var cmd in item.Value)
                {
                    cmd.DontDownload = true;
                }
            }
            foreach (var cmd in _CommandsPerComtType[index])
            {
                cmd.DontDownload = false;
            }
        }

        /// <summary>
        /// Every call starts from the same defaults, so switching between methods never carries
        /// over visibility from an earlier choice. The zero-accuracy panel for method 0 appears
        /// only when ComtStatus is supported.
        /// </summary>
        private void SetControlsAccordingToIndex(int selectedIndex)
        {
            SP_CommTimeInc.Visibility = Visibility.Collapsed;
            SP_CommZeroAcc.Visibility = Visibility.Collapsed;
            TBLOCK_HallsWarn.Visibility = Visibility.Collapsed;
            BTN_Refresh.Visibility = Visibility.Visible;
            SP_Absolute.Visibility = Visibility.Visible;
            switch (selectedIndex)
            {
                case 0:
                    SP_CommTimeInc.Visibility = Visibility.Visible;
                    if (_ComtStatusSupported)
                    {
                        SP_CommZeroAcc.Visibility = Visibility.Visible;
                    }
                    break;
                case 1:
                    break;
                case 2:
                    BTN_Refresh.Visibility = Visibility.Hidden;
                    break;
                case 3:
                    SP_Absolute.Visibility = Visibility.Hidden;
                    break;
                case 4:
                    TBLOCK_HallsWarn.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only one information panel is open at a time. Opening this one closes the learn panel
        /// first, and the show-config checkbox stays disabled until the panel is closed.
        /// </summary>
        private void BTN_AboutThisMethod_OnClick(object sender, RoutedEventArgs e)
        {
            BTN_CloseAboutLearn_OnClick(sender, e);
            BTN_AboutThisMethod.Visibility = Visibility.Collapsed;
            BTN_CloseAbout.Visibility = Visibility.Visible;
            SP_ModeParams.Visibility = Visibility.Collapsed;
            TBLOCK_AboutThisMode.Visibility = Visibility.Visible;
            CHECKB_ShowConfig.IsEnabled = false;
        }

        /// <summary>
        /// The parameters panel is restored only if show-config is checked, so closing the panel
        /// respects the user's choice.
        /// </summary>
        private void BTN_CloseAbout_OnClick(object sender, RoutedEventArgs e)
        {
            BTN_CloseAbout.Visibility = Visibility.Collapsed;
            BTN_AboutThisMethod.Visibility = Visibility.Visible;
            TBLOCK_AboutThisMode.Visibility = Visibility.Collapsed;
            if (CHECKB_ShowConfig.IsChecked == true)
            {
                SP_ModeParams.Visibility = Visibility.Visible;
            }
            CHECKB_ShowConfig.IsEnabled = true;
        }

        /// <summary>
        /// This mirrors BTN_AboutThisMethod_OnClick: the method information panel is closed before
        /// the learn information is shown.
        /// </summary>
        private void BTN_AboutLearn_OnClick(object sender, RoutedEventArgs e)
        {
            BTN_CloseAbout_OnClick(sender, e);
            BTN_AboutLearn.Visibility = Visibility.Collapsed;
            BTN_CloseAboutLearn.Visibility = Visibility.Visible;
            SP_ModeParams.Visibility = Visibility.Collapsed;
            TBLOCK_AboutLearn.Visibility = Visibility.Visible;
            CHECKB_ShowConfig.IsEnabled = false;
        }

        private void BTN_CloseAboutLearn_OnClick(object sender, RoutedEventArgs e)
        {
            BTN_CloseAboutLearn.Visibility = Visibility.Collapsed;
            BTN_AboutLearn.Visibility = Visibility.Visible;
            TBLOCK_AboutLearn.Visibility = Visibility.Collapsed;
            if (CHECKB_ShowConfig.IsChecked == true)
            {
                SP_ModeParams.Visibility = Visibility.Visible;
            }
            CHECKB_ShowConfig.IsEnabled = true;
        }

        /// <summary>
        /// Called by the constructor with null arguments as well as by user clicks. Each call saves
        /// the checked state as the text "True" or "False".
        /// </summary>
        private void CHECKB_ShowConfig_OnClick(object sender, RoutedEventArgs e)
        {
            if (CHECKB_ShowConfig.IsChecked == true)
            {
                SP_ModeParams.Visibility = Visibility.Visible;
                SP_Absolute.Visibility = Visibility.Visible;
            }
            else
            {
                SP_ModeParams.Visibility = Visibility.Collapsed;
                SP_Absolute.Visibility = Visibility.Hidden;
            }
            SettingsHandler.Instance.SetSettingsData("TuneCurr_IsShowConfig", (CHECKB_ShowConfig.IsChecked == true).ToString());
        }

        private void CHECKB_Learn_OnClick(object sender, RoutedEventArgs e)
        {
            bool isLearn = CHECKB_Learn.IsChecked == true;
            SetAutoPhasingButtonTexts(isLearn);
        }

        /// <summary>
        /// Used by Connect and by the Learn checkbox, so the button caption always tells whether a
        /// learn run will be requested.
        /// </summary>
        private void SetAutoPhasingButtonTexts(bool isLearn)
        {
            if (isLearn)
            {
                BTN_PerformAutoPhasing.Content = "Perform Learn and " + ToolStr;
                BTN_PerformAutoPhasing.ToolTip = "Request for repeated learn process. Learning motor's phases, encoder and Hall Effect sensors connections and adapt accordingly";
            }
            else
            {
                BTN_PerformAutoPhasing.Content = "Perform " + ToolStr;
                BTN_PerformAutoPhasing.ToolTip = "Request for repeated " + ToolStr + " process";
            }
        }
    }
}
