/*
 * Runs the auto-phasing panel of a motor tuning page. It binds controller parameters (EncRes,
 * PolePrs, several ComtMode entries, DualLoopOn) to controls through a DataControlsSync, polls
 * live status values through a StatusHandler, and starts the controller's phasing process. Uploads
 * and downloads share one detour: on a CI master, CiIdentity[14] is read first and its reply goes
 * to the upload or the download finisher depending on _IsDownloading; otherwise
 * IdentityContainer.PWMMax is used. The perform button first checks motor type, MotorOn and
 * OpenLoopOn, then downloads with _IsPerformAutoPhasing set, and the download-ended handler may
 * start a recording before sending the start message. The selected method decides which ComtMode
 * entries download and which panels show; Connect sets the axis, feature flags and command lists
 * that later RefreshAll and ApplyAll calls rely on.
 */
using SyvaZo.Services;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using MotionLib;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using StatusesLib;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using static SyvaZo.CommAPIWrapper;
using IdentificationLib;

namespace TuningLib.Phasing
{
    /// <summary>
    /// Interaction logic for AutoPhasing.xaml
    /// </summary>
    public partial class AutoPhasing : UserControl, ISnapshotPage
    {
        /// <summary>
        /// Tool name used as the title of every dialog here, as the DataControlsSync key, and
        /// inside button and help texts.
        /// </summary>
        public static string ToolStr => PerformAutoPhasing.AutoPhasing;

        /// <summary>
        /// The page shares one Halls-angle checkbox between this panel and HallsAdjust; it is shown
        /// here only between SetHallsAngleSW and ClearHallsAngleSW.
        /// </summary>
        public AutoPhasing(Direction direction, CheckBox hallsAngleSW) : this(direction)
        {
        }

        /// <summary>
        /// Hosts the shared checkbox in this panel's content control; a WPF element can have only
        /// one logical parent, so it has to be released elsewhere before it is placed here.
        /// </summary>
        public void SetHallsAngleSW(CheckBox hallsAngleSW) => CC_HallsAngleSW.Content = hallsAngleSW;

        /// <summary>
        /// Empties the content control, which releases the checkbox so another panel can host it.
        /// </summary>
        public void ClearHallsAngleSW() => CC_HallsAngleSW.Content = null;

        /// <summary>
        /// Wires all services and controls once per instance; the Direction panel's perform button
        /// is routed to this panel's click handler, so both buttons start the same flow.
        /// </summary>
        public AutoPhasing(Direction direction)
        {
            _Direction = direction;

            InitializeComponent();
            _Direction.BTN_PerformAutoPhasing.Click += BTN_PerformAutoPhasing_Click;

            // Help text, the new-style status box, the first-motor-on note and the smooth option
            // start hidden; Connect and the selection handlers show them depending on controller
            // support and the chosen method.
            TBLOCK_AboutThisMode.Visibility = Visibility.Collapsed;
            TBOX_AutoPhasingStatusNew.Visibility = Visibility.Collapsed;
            TBLOCK_FirstMotorOn.Visibility = Visibility.Collapsed;
            SP_Smooth.Visibility = Visibility.Collapsed;
            CHECKB_Smooth.IsChecked = false;

            // Mirrors ComtMode[4] into the read-only live box as a status command; a separate
            // entry below binds the same mnemonic to the editable SITB_AbsEnc.
            _ComtMode_4 = new MsgToControlArgs("ComtMode[4]", TBOX_AbsEncActual);

            // Index -1 collapses every method-specific panel and leaves the absolute-encoder panel
            // and its refresh button visible; this has to come after _ComtMode_4 is created,
            // because the method sets its DontUpload flag.
            SetControlsAccordingToIndex(-1);

            // Any edit to a bound control marks the page as changed.
            _DataControlsSync = new DataControlsSync(ToolStr, () => { IsDataChanged = true; });
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += ErrorEventHandler;

            // The prerequisite reply is where the perform flow continues after the button click.
            _GetAutoPhasePrereqs.OnDone += GotAutoPhasePrereqs;
            _MotionGeneralServices.ErrorEvent += ErrorEventHandler;

            // Reads only the live ComtMode[4] into SITB_AbsEnc through GotComtMode_4, without a
            // full upload.
            BTN_RefreshAbsEnc.Click += (s, e) => { _GetComtMode_4.SendMessage(Axis, "ComtMode[4]"); };
            _GetComtMode_4.ErrorEvent += ErrorEventHandler;
            _GetComtMode_4.ServiceEndedEvent += GotComtMode_4;

            // This reply serves both the upload and the download path; GotCiIdentity_14 tells them
            // apart by _IsDownloading.
            _GetCiIdentity_14.ServiceEndedEvent += GotCiIdentity_14;
            _GetCiIdentity_14.ErrorEvent += ErrorEventHandler;

            _SetComtMode_5.ErrorEvent += ErrorEventHandler;

            // Restores the persisted show-config choice and applies it at once by calling the
            // click handler directly, which ignores its arguments and writes the setting back.
            CHECKB_ShowConfig.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("TuneCurr_IsShowConfig", false);
            CHECKB_ShowConfig_OnClick(null, null);

            // Shared 0.1 factor for the time entries ComtMode[3], [7] and [21]; the validations
            // below treat the shown times as milliseconds.
            MsgToControlArgs.ScalingFactor secondsScalingFactor = new MsgToControlArgs.ScalingFactor(0.1, string.Empty);
            // ComtMode[2] goes to a hidden box holding the raw value; the user edits the percent
            // in SDTB_StepVoltage, and the two are converted on upload and download.
            MsgToControlArgs comtMode2MsgToControlArgs = new MsgToControlArgs("ComtMode[2]", _ComtMode2TB);
            MsgToControlArgs comtMode3MsgToControlArgs = new MsgToControlArgs("ComtMode[3]", SITB_AutoPhasingTime) { Factor = secondsScalingFactor };
            MsgToControlArgs comtMode4MsgToControlArgs = new MsgToControlArgs("ComtMode[4]", SITB_AbsEnc);
            MsgToControlArgs comtMode6MsgToControlArgs = new MsgToControlArgs("ComtMode[6]", CHECKB_Smooth);
            // Kept as a field so FinishStartDownloading can switch its download on or off with the
            // smooth checkbox.
            _ComtMode_7 = new MsgToControlArgs("ComtMode[7]", SITB_InitVoltRiseTime) { Factor = secondsScalingFactor };
            MsgToControlArgs comtMode18MsgToControlArgs = new MsgToControlArgs("ComtMode[18]", SITB_ComtStepAccuracy);

            MsgToControlArgs comtMode20MsgToControlArgs = new MsgToControlArgs("ComtMode[20]", _ComtMode20TB);
            MsgToControlArgs comtMode21MsgToControlArgs = new MsgToControlArgs("ComtMode[21]", SITB_MinJumpComtTime) { Factor = secondsScalingFactor };
            MsgToControlArgs comtMode22MsgToControlArgs = new MsgToControlArgs("ComtMode[22]", _ComtMode22TB);
            MsgToControlArgs comtMode23MsgToControlArgs = new MsgToControlArgs("ComtMode[23]", SITB_WaitTime);
            MsgToControlArgs comtMode24MsgToControlArgs = new MsgToControlArgs("ComtMode[24]", SITB_EndSearchAt);

            // Keys are CBOX_AutoPhasingMethod indexes and each list holds the method-specific
            // entries to download for that method. The entries are shared instances, so a
            // DontDownload change made through this map also applies in _Commands. For example,
            // selecting 5 enables ComtMode[4] and [20] to [24] and disables [2], [3], [6], [7] and
            // [18].
            _CommandsPerComtType = new Dictionary<int, List<MsgToControlArgs>>()
            {
                {0,
                    new List<MsgToControlArgs>()
                    {
                        comtMode2MsgToControlArgs,
                        comtMode3MsgToControlArgs,
                        comtMode4MsgToControlArgs,
                        comtMode6MsgToControlArgs,
                        _ComtMode_7,
                        comtMode18MsgToControlArgs
                    }
                },
                {1, new List<MsgToControlArgs>() { } },
                {2, new List<MsgToControlArgs>() {comtMode4MsgToControlArgs} },
                {3, new List<MsgToControlArgs>() {} },
                {4, new List<MsgToControlArgs>() {comtMode4MsgToControlArgs} },
                {5,
                    new List<MsgToControlArgs>()
                    {
                        comtMode4MsgToControlArgs,
                        comtMode20MsgToControlArgs,
                        comtMode21MsgToControlArgs,
                        comtMode22MsgToControlArgs,
                        comtMode23MsgToControlArgs,
                        comtMode24MsgToControlArgs
                    }
                },
                {6, new List<MsgToControlArgs>() {comtMode4MsgToControlArgs} },
                {7, new List<MsgToControlArgs>() {} },
            };

            // The full upload list: common parameters, the method 0 entries, ComtMode[19],
            // DualLoopOn and the minimal-jump entries. AddRange and Add put in the same objects
            // held in the map, not copies.
            _Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("EncRes", SITB_MainEncoderResolution),
                new MsgToControlArgs("PolePrs", SITB_MotorPolesPairs),
                new MsgToControlArgs("ComtMode[1]", CBOX_AutoPhasingMethod)
            };
            _Commands.AddRange(_CommandsPerComtType[0]);
            _Commands.Add(new MsgToControlArgs("ComtMode[19]", CBOX_AutoPhasingMode));
            // DualLoopOn is read only to choose between the Main and Aux encoder label, so it is
            // never downloaded.
            _Commands.Add(new MsgToControlArgs("DualLoopOn", _DualLoopOnTB) { DontDownload = true });
            _Commands.Add(comtMode20MsgToControlArgs);
            _Commands.Add(comtMode21MsgToControlArgs);
            _Commands.Add(comtMode22MsgToControlArgs);
            _Commands.Add(comtMode23MsgToControlArgs);
            _Commands.Add(comtMode24MsgToControlArgs);

            // These boxes show values computed locally (percents and degrees), so they carry no
            // mnemonic; they are passed to DataControlsSync as the second list in InitCommands.
            _CommandsForClear = new List<MsgToControlArgs>()
            {
                new MsgToControlArgs(string.Empty, SDTB_MinJumpStepVoltage),
                new MsgToControlArgs(string.Empty, SDTB_StepVoltage),
                new MsgToControlArgs(string.Empty, SDTB_MinStepMotion)
            };
            // The cast holds because all three entries above wrap SmartDoubleTextBox controls;
            // their edits mark the page as changed directly.
            foreach (MsgToControlArgs msgToControlArgs in _CommandsForClear)
            {
                ((SmartDoubleTextBox) msgToControlArgs.UiControl).DataChangedEvent += box => { IsDataChanged = true; };
            }

            // Both recording preferences default to true when no setting exists, and each click
            // writes the new value back.
            CHECKB_AutoRec.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("Phasing_PerformAutoDataRec", true);
            CHECKB_PredefRec.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("Phasing_UsePredefDataRecSetting", true);
            CHECKB_AutoRec.Click += (s, e) =>
            {
                SettingsHandler.Instance.SetSettingsData("Phasing_PerformAutoDataRec", CHECKB_AutoRec.IsChecked.ToString());
            };
            CHECKB_PredefRec.Click += (s, e) =>
            {
                SettingsHandler.Instance.SetSettingsData("Phasing_UsePredefDataRecSetting", CHECKB_PredefRec.IsChecked.ToString());
            };

            // Highlights the refresh button when the live reading differs from a valid, non-empty
            // edited value, e.g. SITB_AbsEnc "1200" against a live "1350"; otherwise the
            // background returns to the style default.
            TBOX_AbsEncActual.TextChanged += (s, e) =>
            {
                var text = TBOX_AbsEncActual.Text;
                if (SITB_AbsEnc.IsValid && !string.IsNullOrEmpty(text) && text != SITB_AbsEnc.Text)
                {
                    BTN_RefreshAbsEnc.Background = Commons.CLR_ActionBtn;
                }
                else
                {
                    BTN_RefreshAbsEnc.ClearValue(BackgroundProperty);
                }
            };
        }

        /// <summary>
        /// Set by edits, cleared when an upload or download ends and on Disconnect; GotComtMode_4
        /// keeps its value unchanged.
        /// </summary>
        public bool IsDataChanged { get; private set; }

        /// <summary>
        /// Setting the axis also retargets the status handler and the Direction panel; Connect
        /// assigns it before anything that uses the axis.
        /// </summary>
        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                _StatusHandler.Axis = value;
                _Direction.Axis = value;
            }
        }

        #region Snapshot

        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// Dereferenced in the perform flow whenever predefined recording settings or automatic
        /// recording is requested.
        /// </summary>
        public GraphicViewerControl GVC { get; set; }
        /// <summary>
        /// When true, the click handler refuses to start with automatic recording checked.
        /// </summary>
        public bool ExternalGraphicsEnabled { get; set; }

        /// <summary>
        /// Reads controller capabilities, chooses the status source, starts status polling and then
        /// uploads; the feature flags set here also guide the later selection and validation
        /// handlers.
        /// </summary>
        public void Connect(string axis)
        {
            Axis = axis;
            _IsPerformAutoPhasing = false;

            // Both texts include the axis postfix, so they are rebuilt on every connect.
            TBLOCK_HallsWarn.Text = "Note: In order to use this mode, you must define to which discrete input the Hall Effect A for this" + AxisHelper.AxisPostfix + " is connected (use the Discrete Inputs page). Hall Effect sensors B and C must be connected to the next discrete inputs.";
            TBOX_HallsValue.ToolTip = "Value of Hall Effect sensors (order: CBA). Valid only if 'Hall A' input, for this" + AxisHelper.AxisPostfix + ", is defined in the discrete inputs definitions. 0 value is not valid";

            // Lowercases the mnemonic to match the lowercase hash; its presence selects the
            // ComtStatus[1] status box over the StatReg bit.
            _ComtStatusSupported = MessagesContainer.AllMnemonicsHashLow.Contains("ComtStatus".ToLower());
            _SmoothSupported = IdentityContainer.SmoothAutophase;
            SP_Smooth.Visibility = _SmoothSupported ? Visibility.Visible : Visibility.Collapsed;
            if (!_SmoothSupported)
                CHECKB_Smooth.IsChecked = false;

            // Hidden rather than Collapsed keeps the checkbox's layout space; the learn wording is
            // used only when learn is supported and checked.
            bool learnSupported = IdentityContainer.LearnProcess_Supported;
            CHECKB_Learn.Visibility = learnSupported ? Visibility.Visible : Visibility.Hidden;
            SetAutoPhasingButtonTexts(learnSupported && CHECKB_Learn.IsChecked == true);

            // The minimal-jump method writes ComtMode[20] to [24], so it needs the array to reach
            // index 24; missing metadata counts as unsupported.
            MessageData comtModeData = MessagesContainer.GetDataFromMnemonic("ComtMode");
            _MinJumpsSupported = comtModeData != null && comtModeData.MaxArrayIndex >= 24;
            CBOX_ITEM_Jump.IsEnabled = _MinJumpsSupported;
            CBOX_ITEM_Halls.IsEnabled = IdentityContainer.HallsOnlyCommutation;

            _DataControlsSync.InitCommands(_Commands, _CommandsForClear);

            // Cleared first because Connect can run again; without it, status entries would pile
            // up.
            _StatusCommands.Clear();
            _StatusCommands.Add(new MsgToControlArgs("EncType", _Direction.EncTypeSITB));
            _StatusCommands.Add(new MsgToControlArgs("CurrDir", _Direction.CurrDirSITB));
            _StatusCommands.Add(new MsgToControlArgs("EncDir", _Direction.EncDirSITB));
            _StatusCommands.Add(new MsgToControlArgs("SinCosSetup[10]", _Direction.SinCosSetup_10_SITB));
            _StatusCommands.Add(new MsgToControlArgs("ComtAng", TBOX_ComtAng));
            _StatusCommands.Add(new MsgToControlArgs("HallsValue", TBOX_HallsValue));
            _StatusCommands.Add(_ComtMode_4);

            if (_ComtStatusSupported)
            {
                // The handler is removed here and before it is added in the other branch, so
                // repeated Connect calls never subscribe twice.
                _StatRegTB.TextChanged -= StatRegTbOnTextChanged;
                _StatusCommands.Add(new MsgToControlArgs("ComtStatus[1]", TBOX_AutoPhasingStatusNew));
                TBOX_AutoPhasingStatus.Visibility = Visibility.Collapsed;
                LBL_Mode.Visibility = Visibility.Visible;
                CBOX_AutoPhasingMode.Visibility = Visibility.Visible;
                TBOX_AutoPhasingStatusNew.Visibility = Visibility.Visible;
            }
            else
            {
                _StatRegTB.TextChanged -= StatRegTbOnTextChanged;
                _StatRegTB.TextChanged += StatRegTbOnTextChanged;
                // StatReg goes into a hidden TextBox whose text handler turns bit 0 into the
                // completed or not-completed text.
                _StatusCommands.Add(new MsgToControlArgs("StatReg", _StatRegTB));
                LBL_Mode.Visibility = Visibility.Hidden;
                CBOX_AutoPhasingMode.Visibility = Visibility.Hidden;
                TBOX_AutoPhasingStatusNew.Visibility = Visibility.Collapsed;
                TBOX_AutoPhasingStatus.Visibility = Visibility.Visible;
            }

            // Polling starts before the upload that RefreshAll begins.
            _StatusHandler.Connect(axis, _StatusCommands);
            RefreshAll();
        }

        /// <summary>
        /// Only _Commands is added; the computed percent and degree boxes are not part of the
        /// snapshot.
        /// </summary>
        public void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(_Commands);
        }

        /// <summary>
        /// Clearing _IsPerformAutoPhasing means a download that ends later will not start phasing.
        /// </summary>
        public void Disconnect()
        {
            _StatusHandler.Disconnect(true);
            _DataControlsSync.ClearControls();
            _Direction.Disconnect();
            IsDataChanged = false;
            _IsPerformAutoPhasing = false;
        }

        /// <summary>
        /// With a CI master whose port is not connected (looked up by the first character of Axis),
        /// nothing is uploaded, but UploadEndedEvent is still raised so callers waiting for it go
        /// on.
        /// </summary>
        public void RefreshAll()
        {
            if (IdentityContainer.IsCiMaster && !CiInfoHandler.Instance.IsPortConnected(Axis[0]))
            {
                UploadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
                return;
            }

            StartUploading();
        }

        /// <summary>
        /// Downloads the parameters without starting phasing.
        /// </summary>
        public void ApplyAll()
        {
            StartDownloading(false);
        }

        #endregion Snapshot

        #region Private functions

        /// <summary>
        /// Fetches the three prerequisite values in one request; GotAutoPhasePrereqs reads the
        /// results by position.
        /// </summary>
        private readonly BulkSender _GetAutoPhasePrereqs = new BulkSender(true);
        private readonly MotionGeneralServices _MotionGeneralServices = new MotionGeneralServices();
        private readonly APISendWrapper _GetCiIdentity_14 = new APISendWrapper(true);
        private readonly APISendWrapper _SetComtMode_5 = new APISendWrapper(true);
        private readonly APISendWrapper _GetComtMode_4 = new APISendWrapper(true);

        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
        private readonly List<MsgToControlArgs> _StatusCommands = new List<MsgToControlArgs>();
        /// <summary>
        /// Never shown; it only receives the raw StatReg value so its TextChanged handler can
        /// translate it.
        /// </summary>
        private readonly TextBox _StatRegTB = new TextBox();

        /// <summary>
        /// Hidden boxes hold raw controller values that the user does not edit directly; the
        /// visible percent and degree boxes are derived from them.
        /// </summary>
        private readonly SmartIntTextBox _ComtMode2TB = new SmartIntTextBox();
        private readonly SmartIntTextBox _ComtMode20TB = new SmartIntTextBox();
        private readonly SmartIntTextBox _ComtMode22TB = new SmartIntTextBox();
        private readonly SmartIntTextBox _DualLoopOnTB = new SmartIntTextBox();

        private string _Axis;
        private readonly Direction _Direction;
        private readonly List<MsgToControlArgs> _Commands;
        private readonly List<MsgToControlArgs> _CommandsForClear;
        private readonly Dictionary<int, List<MsgToControlArgs>> _CommandsPerComtType;
        private readonly DataControlsSync _DataControlsSync;
        private readonly MsgToControlArgs _ComtMode_4;
        private readonly MsgToControlArgs _ComtMode_7;
        /// <summary>
        /// Set by StartDownloading(true) and used once by DownloadEndedEventHandler, which clears
        /// it before starting phasing.
        /// </summary>
        private bool _IsPerformAutoPhasing = false;

        private bool _ComtStatusSupported;
        private bool _MinJumpsSupported;
        private bool _SmoothSupported;

        /// <summary>
        /// Chooses which path the CiIdentity[14] reply finishes; cleared when a download ends or
        /// any error arrives.
        /// </summary>
        private bool _IsDownloading;

        /// <summary>
        /// Only bit 0 of StatReg matters: 5 (binary 101) shows Completed, 4 shows Not completed,
        /// and unparsable text shows Unknown.
        /// </summary>
        private void StatRegTbOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            if (!NumbersHelper.TryParseDisplayInt(_StatRegTB.Text, out int val))
            {
                TBOX_AutoPhasingStatus.Text = "Unknown";
                TBOX_AutoPhasingStatus.Foreground = Commons.CLR_RedDark;
                return;
            }

            if ((val & 1) == 1)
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
        /// Each mnemonic is prefixed with the axis, and the order MotorType, MotorOn, OpenLoopOn is
        /// the order GotAutoPhasePrereqs reads back.
        /// </summary>
        private void GetAP_Prereqs()
        {
            _GetAutoPhasePrereqs.Send(new List<string> {Axis + "MotorType", Axis + "MotorOn", Axis + "OpenLoopOn"});
        }

        /// <summary>
        /// A non-empty state is an error and ends the flow. Otherwise the motor type is checked
        /// first (the helper shows its own message), then MotorOn and OpenLoopOn must both be
        /// exactly "0"; only then does the download with phasing begin.
        /// </summary>
        private void GotAutoPhasePrereqs(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                ErrorEventHandler(this, new SimpleEvent_EventArgs(state));
                return;
            }

            if (!PerformAutoPhasing.DoesMotorNeedAutoPhasingShowMessageIfNot(results[0].MsgReceived))
                return;

            if (results[1].MsgReceived != "0")
            {
                ModalDialogHandler.Instance.Show(ToolStr,
                    "Auto-Phasing is not allowed when motor is ON.", EDialogTheme.Notification);
                return;
            }

            if (results[2].MsgReceived != "0")
            {
                ModalDialogHandler.Instance.Show(ToolStr,
                    "Auto-Phasing is not allowed in Open Loop mode.", EDialogTheme.Notification);
                return;
            }

            StartDownloading(true);
        }

        /// <summary>
        /// A CI master takes the PWM maximum from CiIdentity[14]; other controllers use the stored
        /// IdentityContainer.PWMMax.
        /// </summary>
        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            if (IdentityContainer.IsCiMaster)
            {
                _GetCiIdentity_14.SendMessage(Axis, "CiIdentity[14]");
            }
            else
            {
                FinishUploadEndedEvent(sender, e, IdentityContainer.PWMMax);
            }
        }

        private void GotCiIdentity_14(object sender, SyvaZoEventArgs e)
        {
            // A reply that does not parse gives 0, which is then used as the PWM maximum.
            int.TryParse(e.MsgReceived, out int neededIdentity);
            if (_IsDownloading)
            {
                FinishStartDownloading(neededIdentity);
            }
            else
            {
                FinishUploadEndedEvent(sender, new SimpleEvent_EventArgs(), neededIdentity);
            }
        }

        /// <summary>
        /// The step voltage in percent of the PWM maximum, from a raw step value (ComtMode[2]
        /// units), the step time as the controller holds it (ComtMode[3]) and the PWM maximum
        /// (CiIdentity[14]), as FinishUploadEndedEvent shows it: 5, 10 and 1000 give 5%.
        /// </summary>
        public static double StepVoltagePercent(int stepVoltage, int comtTime, int pwmMax) => stepVoltage * comtTime / (double)pwmMax * 100;

        /// <summary>
        /// Converts raw uploaded values into the percent and degree boxes on the UI thread.
        /// Example: ComtMode[2]=5, a shown step time of 100 and PWM maximum 1000 give comtTime 10
        /// and 5 * 10 / 1000 * 100 = 5%. IsDataChanged is cleared after the computed boxes are
        /// filled, and then the upload-ended event is raised.
        /// </summary>
        private void FinishUploadEndedEvent(object sender, SimpleEvent_EventArgs e, int neededIdentity)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // ComtMode[3] is uploaded with a 0.1 factor, so dividing by 10 again gives the
                // step time in units of 10 ms, matching comtTime / 10.0 in CheckAndSetStepVoltage.
                // This is floating-point division, so times that are not multiples of 10 keep
                // their fraction.
                var comtTime = SITB_AutoPhasingTime.Value / 10.0;
                SDTB_StepVoltage.Value = _ComtMode2TB.Value * comtTime / (double)neededIdentity * 100;
                SDTB_StepVoltage.SetNormalForeground();

                // DualLoopOn 0 labels the resolution as the main encoder's; any other value labels
                // it as the auxiliary encoder's.
                LBL_EncRes.Content = _DualLoopOnTB.Value == 0 ? "Main Encoder Resolution:" : "Aux Encoder Resolution:";

                if (_MinJumpsSupported)
                {
                    // Same conversion for the minimal-jump method, using ComtMode[20] and its own
                    // step time ComtMode[21].
                    var comtTime2 = SITB_MinJumpComtTime.Value / 10.0;
                    SDTB_MinJumpStepVoltage.Value = _ComtMode20TB.Value * comtTime2 / (double)neededIdentity * 100;
                    SDTB_MinJumpStepVoltage.SetNormalForeground();
                    // Converts ComtMode[22] encoder counts into the degree box; this runs inside
                    // the UI-thread block.
                    SetMinJumpUI_Values();
                }
            }));

            IsDataChanged = false;
            UploadEndedEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Clears the flags and the edited marks and reports the download, then, only when the
        /// download was requested by the perform button, continues with recording and the start
        /// message.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _IsDownloading = false;
            IsDataChanged = false;

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                SDTB_StepVoltage.SetNormalForeground();
                SDTB_MinJumpStepVoltage.SetNormalForeground();
                SDTB_MinStepMotion.SetNormalForeground();
            }));

            DownloadEndedEvent?.Invoke(sender, e);

            if (!_IsPerformAutoPhasing)
                return;
            _IsPerformAutoPhasing = false;

            // The checkboxes are read inside Dispatcher.Invoke because WPF controls may be read
            // only on their UI thread.
            bool isLearn = false, isAutoRec = false;
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                isLearn = CHECKB_Learn.IsChecked == true;
                isAutoRec = CHECKB_AutoRec.IsChecked == true;
                if (CHECKB_PredefRec.IsChecked == true)
                    GVC.SetRecordingData(AutoDataRecSetup.Get(new AutoDataRecArgs(AutoDataRecTargets.AutoPhasing, Axis, 1)));
            }));

            if (isAutoRec)
            {
                // Phasing starts only after the recorder confirms its start; the wait is 5% of the
                // recording length, e.g. 100 ms for a 2 s recording.
                GVC.RecStartReplyReceived += () =>
                {
                    Thread.Sleep((int)(GVC.RecDurationSec * 1000 * 0.05)); // wait 5% duration to eliminate crossing with first message
                    StartAutoPhase(isLearn);
                };
                // Both callbacks are cleared when the recording process finishes, so a later
                // recording does not start phasing again.
                GVC.RecProcessFinished += isSuccess =>
                {
                    GVC.RecStartReplyReceived = null;
                    GVC.RecProcessFinished = null;
                };
                GVC.StartRecording(true);
            }
            else
                StartAutoPhase(isLearn);
        }

        /// <summary>
        /// The start message depends on the learn choice; errors from this send go to
        /// ErrorEventHandler.
        /// </summary>
        private void StartAutoPhase(bool isLearn)
        {
            _SetComtMode_5.SendMessage(Axis, PerformAutoPhasing.GetStartPhasingMessage(isLearn));
        }

        /// <summary>
        /// Clearing _IsDownloading makes the next CiIdentity[14] reply finish an upload.
        /// </summary>
        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _IsDownloading = false;
            ErrorEvent?.Invoke(sender, e);
        }

        private void StartUploading()
        {
            _DataControlsSync.StartUploading(Axis);
        }

        /// <summary>
        /// Both flags are set before the CiIdentity[14] request, because its reply handler reads
        /// _IsDownloading.
        /// </summary>
        private void StartDownloading(bool isPerformAutoPhas)
        {
            _IsPerformAutoPhasing = isPerformAutoPhas;
            _IsDownloading = true;
            if (IdentityContainer.IsCiMaster)
            {
                _GetCiIdentity_14.SendMessage(Axis, "CiIdentity[14]");
            }
            else
            {
                FinishStartDownloading(IdentityContainer.PWMMax);
            }
        }

        /// <summary>
        /// Validates the entries for the selected method, turns percents and degrees into raw
        /// values, then downloads. Method 5 is validated only when minimal jumps are supported,
        /// method 0 always, and other methods download without checks. Any ArgumentException shows
        /// its message and ends in ErrorEventHandler instead of a download.
        /// </summary>
        private void FinishStartDownloading(int neededIdentity)
        {
            int method = 0;
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { method = CBOX_AutoPhasingMethod.SelectedIndex; }));

            try
            {
                if (_MinJumpsSupported && method == 5)
                {
                    int minJumpComtTime = 0;
                    Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { minJumpComtTime = SITB_MinJumpComtTime.Value; }));
                    // A zero step time is rejected here; CheckAndSetStepVoltage divides by it.
                    if (minJumpComtTime == 0)
                    {
                        throw new ArgumentException("Invalid " + ToolStr+" Step Time");
                    }

                    // Degrees are turned into counts before the step voltage; a false result means
                    // zero pole pairs.
                    if (!SetMinJumpRealValues())
                    {
                        throw new ArgumentException("Motor poles pairs can't be zero!");
                    }

                    CheckAndSetStepVoltage(neededIdentity, minJumpComtTime, SDTB_MinJumpStepVoltage, _ComtMode20TB);
                }
                else
                    if (method == 0)
                {
                    int comtTime = 0;
                    Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { comtTime = SITB_AutoPhasingTime.Value; }));
                    // The step time is in milliseconds, so 5 is rejected and 10 is the smallest
                    // accepted value.
                    if (comtTime < 10)
                    {
                        throw new ArgumentException($"Invalid 'Step Time': Must be at least {10} msec");
                    }

                    if (_SmoothSupported)
                    {
                        int riseTime = 0;
                        bool smoothEnabled = false;
                        Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            smoothEnabled = CHECKB_Smooth.IsChecked == true;
                            riseTime = SITB_InitVoltRiseTime.Value;
                        }));
                        // ComtMode[7] downloads only when smooth is checked, and the rise time is
                        // checked only then.
                        _ComtMode_7.DontDownload = !smoothEnabled;
                        if (smoothEnabled && riseTime < 10)
                        {
                            throw new ArgumentException($"Invalid 'Rise Time': Must be at least {10} msec");
                        }
                    }

                    CheckAndSetStepVoltage(neededIdentity, comtTime, SDTB_StepVoltage, _ComtMode2TB);
                }

                _DataControlsSync.StartDownloading(Axis, true);
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(ToolStr, e.Message, EDialogTheme.Notification);
                ErrorEventHandler(this, new SimpleEvent_EventArgs());
            }
        }

        /// <summary>
        /// Converts the minimal step motion from degrees into counts for ComtMode[22] using counts
        /// per pole pair, so the degrees are electrical. Example: 1 degree, EncRes 4000, PolePrs 4
        /// gives 1 / 360 * 1000 = 2.78, rounded to 3. Returns false, with nothing written, when
        /// there are zero pole pairs.
        /// </summary>
        private bool SetMinJumpRealValues()
        {
            bool dataGood = true;
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (SITB_MotorPolesPairs.Value == 0)
                {
                    dataGood = false;
                    return;
                }
                _ComtMode22TB.Value = (int)Math.Round(SDTB_MinStepMotion.Value / 360 * (SITB_MainEncoderResolution.Value / (double)SITB_MotorPolesPairs.Value));
            }));
            return dataGood;
        }

        /// <summary>
        /// Inverse of SetMinJumpRealValues: 3 counts with 4 pole pairs and EncRes 4000 show 3 * 4 *
        /// 360 / 4000 = 1.08 degrees. A zero resolution shows a dialog and leaves the box
        /// unchanged.
        /// </summary>
        private void SetMinJumpUI_Values()
        {
            if (SITB_MainEncoderResolution.Value == 0)
            {
                ModalDialogHandler.Instance.Show(ToolStr, "Invalid (zero) Main encoder resolution received.", EDialogTheme.Notification);
                return;
            }
            SDTB_MinStepMotion.Value = _ComtMode22TB.Value * SITB_MotorPolesPairs.Value * 360 / (double)SITB_MainEncoderResolution.Value;
            SDTB_MinStepMotion.SetNormalForeground();
        }

        /// <summary>
        /// Turns the step voltage percent into the raw value for the given ComtMode box. The
        /// full-scale raw step is the PWM maximum divided by the step time in 10 ms units, e.g.
        /// 1000 / (100 / 10) = 100, so 5% gives 5. A positive percent that would give less than 1
        /// is raised to raw 1 with a warning; a percent of 0 gives 0 silently.
        /// </summary>
        private void CheckAndSetStepVoltage(int neededIdentity, int comtTime, SmartDoubleTextBox stepVoltBox, SmartIntTextBox comtModeBox)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                var pwmMax = neededIdentity / (comtTime / 10.0);
                var stepVoltage = stepVoltBox.Value / 100 * pwmMax;
                if (stepVoltage < 1.0 && stepVoltBox.Value > 0.0)
                {
                    stepVoltage = 1;
                    var curr = stepVoltBox.Value;
                    // Example: PWM 1000 and step time 1000 give full scale 10, so 5% gives 0.5; it
                    // is forced to 1, opt becomes 10, then Math.Ceiling(1000 + 1) / 100 = 10.01%.
                    var opt = stepVoltage / pwmMax * 100;
                    opt = Math.Ceiling(opt * 100 + 1) / 100;
                    stepVoltBox.Value = opt;
                    stepVoltBox.SetNormalForeground();
                    ModalDialogHandler.Instance.Force(ToolStr, string.Format("{3} Step Time and Step Voltage resulted with ComtMode[2]=0.\nStep voltage was automatically increased from {0:F2}% to {1:F2}%.\nYou can use lower voltage by reducing the Step Time parameter.", curr, opt, 0, ToolStr), EDialogTheme.Warning);
                }
                // Rounds to the nearest integer, e.g. 5.4 becomes 5.
                comtModeBox.Value = (int)Math.Round(stepVoltage);
            }));
        }

        /// <summary>
        /// Checks run in order: auto recording is refused while the floating recording window is
        /// active, and learn needs method 0 and shows a warning. The rest continues asynchronously
        /// in GotAutoPhasePrereqs.
        /// </summary>
        private void BTN_PerformAutoPhasing_Click(object sender, RoutedEventArgs e)
        {
            if (ExternalGraphicsEnabled && CHECKB_AutoRec.IsChecked == true)
            {
                ModalDialogHandler.Instance.Show(ToolStr, "Automatic data recording is not possible, while Floating Data Recording window is active.", EDialogTheme.Notification);
                return;
            }

            if (IdentityContainer.LearnProcess_Supported && CHECKB_Learn.IsChecked == true)
            {
                if (CBOX_AutoPhasingMethod.SelectedIndex != 0)
                {
                    ModalDialogHandler.Instance.Show(ToolStr, $"Learn process can be performed only with\n{ToolStr} method = '0 – Jump to zero phase'.\nPlease select this method and retry", EDialogTheme.Notification);
                    return;
                }

                ModalDialogHandler.Instance.Force(ToolStr, $"Learn process is about to start. When the process is completed successfully, please remember to save the controller parameters to the Flash, in order to save the parameters modified by the Learn process.", EDialogTheme.Warning);
            }

            GetAP_Prereqs();
        }

        private void BTN_MotorOn_Click(object sender, RoutedEventArgs e)
        {
            // Errors from these motion calls go to ErrorEventHandler through the subscription made
            // in the constructor.
            _MotionGeneralServices.MotorOn(Axis);
        }

        private void BTN_MotorOff_Click(object sender, RoutedEventArgs e)
        {
            _MotionGeneralServices.MotorOff(Axis);
        }

        /// <summary>
        /// IsDataChanged is saved and restored around the write so refreshing the reading does not
        /// count as an edit; the refresh highlight is also cleared.
        /// </summary>
        private void GotComtMode_4(object sender, SyvaZoEventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                var prev = IsDataChanged;
                SITB_AbsEnc.Text = e.MsgReceived;
                SITB_AbsEnc.SetNormalForeground();
                BTN_RefreshAbsEnc.ClearValue(BackgroundProperty);
                IsDataChanged = prev;
            }));
        }

        private void CBOX_AutoPhasingMode_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first-motor-on note is shown only for modes 2 and 3.
            TBLOCK_FirstMotorOn.Visibility =
                (CBOX_AutoPhasingMode.SelectedIndex == 2 || CBOX_AutoPhasingMode.SelectedIndex == 3)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
        }

        /// <summary>
        /// Updates the visible panels, the help text and which method entries download. With no
        /// selection (index below 0) the download flags are left as they are. All entries are
        /// disabled first and the chosen ones enabled after, because ComtMode[4] is shared by
        /// several methods and reversing the order could leave it disabled.
        /// </summary>
        private void CBOX_AutoPhasingMethod_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var index = CBOX_AutoPhasingMethod.SelectedIndex;
            SetControlsAccordingToIndex(index);

            switch (index)
            {
                case 0:
                    TBLOCK_AboutThisMode.Text = "In this 'Jump to zero phase' method, the motor is commanded to jump first to the nearest 0 degrees, and then periodically in steps of 30 (electrical) degrees, till two consecutive steps provides the required accuracy. " +
                                                "Each step is performed in open loop, with a duration as set by the " + ToolStr + " time entry and with incremented motor voltage as set by the Increment entry.";
                    break;
                case 1:
                    TBLOCK_AboutThisMode.Text = "Reserved";
                    break;
                case 2:
                    TBLOCK_AboutThisMode.Text = "In this 'Absolute Encoder' method, the controller does not perform any motion and instead it uses the captured position during previous, one-time, execution of one of the other modes. It is suitable only for absolute encoders.";
                    break;
                case 3:
                    TBLOCK_AboutThisMode.Text =
                        ToolStr + " with encoder that provides Hall Effect and encoder ABI signals on the same lines. Following Power On, after some delay time, the Hall Effect readings are available on the lines for some short time, and then the lines starts to act as typical incremental encoder. The controller first uses the Halls with poor performance and automatically moves to sinusoidal " + ToolStr + " once an index is detected.";
                    break;
                case 4:
                    TBLOCK_AboutThisMode.Text = "In this method, the controller uses the Hall Effect signals to define an initial (accurate to 30 degrees) electrical angle which is used till the first Hall Effect signals transition is detected, where an accurate electrical angle is assigned.";
                    break;
                case 5:
                    TBLOCK_AboutThisMode.Text = _MinJumpsSupported ? "In this 'Minimal jumps search' method, the controller searches for the electrical angle using an adaptive series of small jumps, ensuring minimal motion.\nIt should be used only after (at least one) successful 'Jump to Zero Phase' auto phasing, to ensure all relevant parameters (EncRes, PolePrs, EncDir, CurrDir...) are properly configured." : "Unknown " + ToolStr + " method. Please select a valid " +ToolStr + " method.";
                    break;
                case 6:
                    TBLOCK_AboutThisMode.Text = IdentityContainer.HallsOnlyCommutation ? "In this method, the controller uses the Hall Effect signals to continuously update the commutation angle\n(Accurate up to 30 electrical degrees)." : "Unknown " + ToolStr + " method. Please select a valid " + ToolStr + " method.";
                    break;
                default:
                    TBLOCK_AboutThisMode.Text = "Unknown " + ToolStr + " method. Please select a valid " + ToolStr + " method.";
                    break;
            }

            if (index < 0)
                return;

            foreach (KeyValuePair<int, List<MsgToControlArgs>> commandsForComt in _CommandsPerComtType)
            {
                foreach (MsgToControlArgs msg in commandsForComt.Value)
                {
                    msg.DontDownload = true;
                }
            }

            foreach (MsgToControlArgs msgToControlArgs in _CommandsPerComtType[index])
            {
                msgToControlArgs.DontDownload = false;
            }
        }

        #region UI

        /// <summary>
        /// Collapses every method panel, then reveals those for the chosen method; index 1, 7 or -1
        /// leave only the absolute-encoder panel and its refresh button.
        /// </summary>
        private void SetControlsAccordingToIndex(int selectedIndex)
        {
            SP_CommTimeInc.Visibility = Visibility.Collapsed;
            SP_CommZeroAcc.Visibility = Visibility.Collapsed;
            SP_Smooth.Visibility = Visibility.Collapsed;
            SP_MinJump.Visibility = Visibility.Collapsed;
            TBLOCK_HallsWarn.Visibility = Visibility.Collapsed;
            TBLOCK_Method_3.Visibility = Visibility.Collapsed;

            BTN_RefreshAbsEnc.Visibility = Visibility.Visible;
            SP_Absolute.Visibility = Visibility.Visible;

            switch (selectedIndex)
            {
                case 0:
                    SP_CommTimeInc.Visibility = Visibility.Visible;
                    if (_ComtStatusSupported)
                    {
                        SP_CommZeroAcc.Visibility = Visibility.Visible;
                    }
                    if (_SmoothSupported)
                    {
                        SP_Smooth.Visibility = Visibility.Visible;
                    }
                    break;
                case 2:
                    BTN_RefreshAbsEnc.Visibility = Visibility.Hidden;
                    break;
                case 3:
                    SP_Absolute.Visibility = Visibility.Hidden;
                    // The method-3 note appears only while ShowConfig is enabled, which the about
                    // views turn off while their text is open.
                    if (CHECKB_ShowConfig.IsEnabled)
                        TBLOCK_Method_3.Visibility = Visibility.Visible;
                    break;
                case 4:
                case 6:
                    TBLOCK_HallsWarn.Visibility = Visibility.Visible;
                    break;
                case 5:
                    if (_MinJumpsSupported)
                        SP_MinJump.Visibility = Visibility.Visible;
                    break;
            }
            // ComtMode[4] is uploaded only while the absolute-encoder panel is visible, so method
            // 3 skips it.
            _ComtMode_4.DontUpload = SP_Absolute.Visibility != Visibility.Visible;
        }

        /// <summary>
        /// The about-method and about-learn views exclude each other: opening one closes the other
        /// first, and ShowConfig is disabled while either text is open.
        /// </summary>
        private void BTN_AboutThisMethod_OnClick(object sender, RoutedEventArgs e)
        {
            BTN_CloseAboutLearn_OnClick(sender, e);
            BTN_AboutThisMethod.Visibility = Visibility.Collapsed;
            BTN_CloseAbout.Visibility = Visibility.Visible;
            SP_ModeParams.Visibility = Visibility.Collapsed;
            TBLOCK_Method_3.Visibility = Visibility.Collapsed;
            TBLOCK_AboutThisMode.Visibility = Visibility.Visible;
            CHECKB_ShowConfig.IsEnabled = false;
        }

        /// <summary>
        /// The parameters panel returns only if ShowConfig is checked, and the method-3 note only
        /// for method 3.
        /// </summary>
        private void BTN_CloseAbout_OnClick(object sender, RoutedEventArgs e)
        {
            BTN_CloseAbout.Visibility = Visibility.Collapsed;
            BTN_AboutThisMethod.Visibility = Visibility.Visible;
            TBLOCK_AboutThisMode.Visibility = Visibility.Collapsed;
            if (CHECKB_ShowConfig.IsChecked == true)
                SP_ModeParams.Visibility = Visibility.Visible;
            if (CBOX_AutoPhasingMethod.SelectedIndex == 3)
                TBLOCK_Method_3.Visibility = Visibility.Visible;
            CHECKB_ShowConfig.IsEnabled = true;
        }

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
                SP_ModeParams.Visibility = Visibility.Visible;
            CHECKB_ShowConfig.IsEnabled = true;
        }

        /// <summary>
        /// Unchecking hides the absolute panel without collapsing it, which keeps its layout space,
        /// and the choice is saved to settings each time.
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
            SetAutoPhasingButtonTexts(CHECKB_Learn.IsChecked == true);
        }

        /// <summary>
        /// Keeps this panel's button and the Direction panel's button in step by giving both the
        /// same text and tooltip.
        /// </summary>
        private void SetAutoPhasingButtonTexts(bool isLearn)
        {
            if (isLearn)
            {
                _Direction.BTN_PerformAutoPhasing.Content = BTN_PerformAutoPhasing.Content =
                    "Perform Learn and " + ToolStr;

                _Direction.BTN_PerformAutoPhasing.ToolTip = BTN_PerformAutoPhasing.ToolTip =
                    "Request for repeated learn process. Learning motor's phases, encoder and Hall Effect sensors connections and adapt accordingly";
            }
            else
            {
                _Direction.BTN_PerformAutoPhasing.Content = BTN_PerformAutoPhasing.Content =
                    "Perform " + ToolStr;

                _Direction.BTN_PerformAutoPhasing.ToolTip = BTN_PerformAutoPhasing.ToolTip =
                    "Request for repeated " + ToolStr+" process";
            }
        }

        #endregion

        #endregion
    }
}
