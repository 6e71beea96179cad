/*
 * Edits one motor axis's setup in a WPF panel: it reads the axis's parameters from the controller,
 * shows them for editing, and writes them back. Reading runs through _UPSync.Upload, then
 * DoneUploadUP, then _DCS uploading, then DoneUploading. Writing runs through ValidateParams, a
 * GenData[20] check in ContinueDownload, _UPSync.Download, DoneDownloadUP and then _DCS
 * downloading, ending in DoneDownloading. While either chain runs, Enabled is false, and each
 * chain's last step or OnError sets it back to true. _StatusHandler polls live status values into
 * text boxes and per-axis LEDs. Values in _FCommands are shown in user units, scaled by the axis's
 * display factor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using ConfigurationLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using CommonStrings = GeneralServices.CommonStrings;

namespace BRALAZA
{
    public partial class PanelConfig : StyledUserControl, IMainTool, INotifyPropertyChanged
    {
        /// <summary>
        /// Used as the title of every dialog this panel shows and as the name given to _DCS.
        /// </summary>
        internal const string ToolStr = "BRALAZA Panel Config";
        /// <summary>
        /// Settings key that remembers the last chosen axis index between sessions.
        /// </summary>
        private const string LastAxisIdx = "RenleBex_LastSelectedAxisIdx";
        /// <summary>
        /// Index 2 has two roles here: it is the DualLoopOn combo entry meaning tacho mode, and the
        /// analog input index used in AInPort and AInMode.
        /// </summary>
        private const int TachoIdx = 2;

        /// <summary>
        /// Bound through DataContext. It is false while an upload or download runs, so the UI stays
        /// locked until the chain ends or fails.
        /// </summary>
        private bool _Enabled;
        public bool Enabled
        {
            get => _Enabled;
            set { _Enabled = value; OnPropertyChanged("Enabled"); }
        }

        private bool _InHoming;
        public bool InHoming
        {
            get => _InHoming;
            set { _InHoming = value; OnPropertyChanged("InHoming"); }
        }

        public Action<string> OnRequestToolNavigation { get; set; }
        public Action<string> OnRequestAxisChange { get; set; }

        /// <summary>
        /// The helpers below raise their completion and error events, and the handlers wired in the
        /// constructor drive the upload and download chains.
        /// </summary>
        private readonly HomingRunner _HomingRunner = new();
        private readonly AxisSetupSync _UPSync = new();
        private readonly DataControlsSync _DCS = new(ToolStr);
        private readonly APISendWrapper _SetStuff = new(true);
        private readonly APISendWrapper _SetAInMode = new(false);
        private readonly APISendWrapper _SendSave = new(true);
        private readonly APISendWrapper _CheckState = new(true);
        private readonly StatusesLib.StatusHandler _StatusHandler = new("UpdateRate_EmbeddedStatuses");

        /// <summary>
        /// Watches the controls inside GRID_Main for edits. Its DataChanged flag drives the
        /// unsaved-changes prompts.
        /// </summary>
        private readonly ValidationHandler _Validation;
        /// <summary>
        /// Kept separately so Connect can give it a scaling factor derived from the current loop
        /// sample rate.
        /// </summary>
        private readonly MsgToControlArgs _DualStuckTime;
        /// <summary>
        /// Live values polled by _StatusHandler for the selected axis. The constructor adds three
        /// LED-driving entries per axis.
        /// </summary>
        private readonly List<MsgToControlArgs> _StatusCommands;
        private readonly List<MsgToControlArgs> _Commands;
        /// <summary>
        /// Double-valued motion parameters shown in user units. ValidateParams range-checks them
        /// and OnFactorChanged rescales them.
        /// </summary>
        private readonly List<MsgToControlArgs> _FCommands;
        private readonly List<Led> _MotorOnLeds;
        private readonly List<Led> _AAxisLeds;
        private readonly List<Led> _ComtStatLeds;

        /// <summary>
        /// These hidden boxes hold raw register values that the visible check boxes are derived
        /// from, and that are rebuilt from those boxes before a download.
        /// </summary>
        private readonly SmartIntTextBox _SITB_ProtectMask = new();
        private readonly SmartIntTextBox _SITB_UserParam_10 = new();
        private readonly SmartIntTextBox _SITB_UserMode = new();
        private readonly SmartIntTextBox _SITB_BrakeUsed = new();
        private readonly SmartIntTextBox _SITB_BrakeMode = new();
        private readonly SmartIntTextBox _SITB_BrakeLockTime = new();
        private readonly SmartIntTextBox _SITB_BrakeRelTime = new();
        private readonly SmartFreeTextBox _SFTB_MaxPhaseCurr = new();
        private readonly SmartFreeTextBox _SFTB_MaxMotorCurr = new();

        /// <summary>
        /// Guards CBOX_Axis changes made by code, so that filling or reverting the combo does not
        /// start an upload.
        /// </summary>
        private bool _IgnoreAxisChange;
        private int _SelectedAxisIdx;
        private char AxisChar => SyvaZoAxisHelper.ToAxis(_SelectedAxisIdx);
        private string AxisStr => SyvaZoAxisHelper.ToAxisStr(_SelectedAxisIdx);
        /// <summary>
        /// In the DualLoopOn combo, index 1 is auxiliary encoder mode and index TachoIdx (2) is
        /// tacho mode.
        /// </summary>
        private bool AuxEncMode => CBOX_DualLoopOn.SelectedIndex == 1;
        private bool TachoMode => CBOX_DualLoopOn.SelectedIndex == TachoIdx;

        /// <summary>
        /// The display factor last applied to the _FCommands values. It starts at 1.0, the same
        /// value DoneUploadUP substitutes for a zero factor.
        /// </summary>
        private double _PrevFactor = 1.0;
        /// <summary>
        /// Remembered from StartDownloading until DoneDownloading, which uses it to decide whether
        /// to navigate away once the write completes.
        /// </summary>
        private bool _NeedDualLoopSetup;

        public PanelConfig()
        {
            InitializeComponent();
            DataContext = this;
            // The tacho-only section starts hidden until RefreshDualLoopOn sees tacho mode.
            SP_DualLoopOn.Visibility = Visibility.Collapsed;

            _Validation = new ValidationHandler(GRID_Main);

            // A non-empty error string from homing is shown to the user. An empty or null string
            // means homing ended normally.
            _HomingRunner.OnDone += (string err) =>
            {
                InHoming = false;
                if (!string.IsNullOrEmpty(err))
                    ModalDialogHandler.Instance.Show(ToolStr, Local.Format(Local.FailedHoming, err));
            };

            _UPSync.OnDoneUpload += DoneUploadUP;
            _UPSync.OnDoneDownload += DoneDownloadUP;
            _UPSync.OnError += OnError;
            _DCS.UploadEndedEvent += DoneUploading;
            _DCS.DownloadEndedEvent += DoneDownloading;
            _DCS.ErrorEvent += (s, e) => OnError(e.Message);
            _SetStuff.ErrorEvent += (s, e) => OnError(e.Message);
            _CheckState.ErrorEvent += (s, e) => OnError(e.Message);
            // The reply to the GenData[20] query sent by StartDownloading continues the download
            // chain in ContinueDownload.
            _CheckState.ServiceEndedEvent += ContinueDownload;

            SDTB_DUUFactor.DataChangedEvent += OnFactorChanged;
            // Brushless motors get the phasing button. Brushless and stepper motors both show pole
            // pairs. Only steppers show stepper settings, and only non-steppers show the
            // stuck-motor settings.
            CBOX_MotorType.SelectionChanged += (s, e) =>
            {
                bool isBrushless = CommonStrings.IsBrushlessMotor(CBOX_MotorType.SelectedIndex);
                bool isStepper = CommonStrings.IsStepperMotor(CBOX_MotorType.SelectedIndex);
                BTN_NavToPhas.Visibility = isBrushless ? Visibility.Visible : Visibility.Collapsed;
                SP_PolePrs.Visibility = (isBrushless || isStepper) ? Visibility.Visible : Visibility.Collapsed;
                SP_Stepper.Visibility = isStepper ? Visibility.Visible : Visibility.Collapsed;
                SP_MotorStuck.Visibility = !isStepper ? Visibility.Visible : Visibility.Collapsed;
            };
            CBOX_DualLoopOn.SelectionChanged += (s, e) => RefreshDualLoopOn();
            CHECKB_SpcAbsEncUsed.Checked += (s, e) => RefreshParamsVis();
            CHECKB_SpcAbsEncUsed.Unchecked += (s, e) => RefreshParamsVis();
            // An absolute encoder type shows its absolute-value fields. The tooltip depends on
            // whether the controller knows the EncAbsMB mnemonic.
            CBOX_EncType.SelectionChanged += (s, e) =>
            {
                bool isAbsVal = CommonStrings.IsAbsEnc(CBOX_EncType.SelectedIndex);
                SP_EncAbs.Visibility = isAbsVal ? Visibility.Visible : Visibility.Collapsed;
                SP_EncAbsVal.Visibility = isAbsVal ? Visibility.Visible : Visibility.Collapsed;
                TBOX_EncAbsVal.ToolTip = Config_Feedback.EncAbsValTT(CommAPIWrapper.MessagesContainer.Contains("EncAbsMB"));
                RefreshParamsVis();
            };
            CBOX_AuxEncType.SelectionChanged += (s, e) =>
            {
                bool isAbsVal = CommonStrings.IsAbsEnc(CBOX_AuxEncType.SelectedIndex);
                SP_AuxEncAbs.Visibility = isAbsVal ? Visibility.Visible : Visibility.Collapsed;
                SP_AuxEncAbsVal.Visibility = isAbsVal ? Visibility.Visible : Visibility.Collapsed;
                TBOX_AuxEncAbsVal.ToolTip = Config_Feedback.AuxEncAbsValTT(CommAPIWrapper.MessagesContainer.Contains("AuxEncAbsMB"));
            };

            BTN_RefreshAxis.Click += (s, e) => StartUploading();
            BTN_ApplyAxis.Click += (s, e) => StartDownloading(needDualLoopSetup: false);
            // Turns the motor off by writing MotorOn=0, prefixed with the selected axis letter.
            BTN_MotorOff.Click += (s, e) => _SetStuff.SendMessageAsIs(string.Format("{0}{1}=0", AxisChar, "MotorOn"));
            BTN_SaveToFlash.Click += (s, e) =>
            {
                // The whole control stays disabled until the save reply or error arrives. Both
                // handlers re-enable it through the dispatcher.
                IsEnabled = false;
                _SendSave.SendMessageAsIs("ASave");
            };
            _SendSave.ErrorEvent += (s, e) =>
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => IsEnabled = true));
                ModalDialogHandler.Instance.Show(ToolStr, Local.Format(Local.FailedError, e.Message));
            };
            _SendSave.ServiceEndedEvent += (s, e) =>
            {
                ModalDialogHandler.Instance.Force(ToolStr, Local.AxisParametersSaved, EDialogTheme.Success);
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => IsEnabled = true));
            };

            BTN_StartHome.Click += (s, e) => StartHoming();
            BTN_CancelHome.Click += (s, e) => CancelHoming();
            BTN_Save.Click += (s, e) => SaveToFile();
            BTN_Load.Click += (s, e) => LoadFromFile();
            // Writes the setup like Apply does, but DoneDownloading then navigates onward using
            // the DualLoopOn index.
            BTN_NavToCalibr.Click += (s, e) => StartDownloading(needDualLoopSetup: true);

            BTN_NavToCurr.Click += (s, e) => RequestToolNavigation("Current Control");
            BTN_NavToPhas.Click += (s, e) => RequestToolNavigation("Auto-Phasing");
            BTN_NavToPIV.Click += (s, e) => RequestToolNavigation("PIV");
            BTN_NavToLock.Click += (s, e) => RequestToolNavigation("Feedback Lock");
            BTN_NavToEvent.Click += (s, e) => RequestToolNavigation("Feedback Event");

            // Enter applies and Escape reloads from the controller, and only while the panel is
            // not busy.
            PreviewKeyDown += (s, e) =>
            {
                if (!Enabled) return;
                if (e.Key == Key.Return)
                {
                    e.Handled = true;
                    StartDownloading(needDualLoopSetup: false);
                }
                if (e.Key == Key.Escape)
                {
                    e.Handled = true;
                    StartUploading();
                }
            };

            _StatusCommands = new List<MsgToControlArgs>()
            {
                new MsgToControlArgs("Pos", TBOX_PosStatus),
                new MsgToControlArgs("EncAbsVal", TBOX_EncAbsVal),
                new MsgToControlArgs("AuxPos", TBOX_AuxPosStatus),
                new MsgToControlArgs("AuxEncAbsVal", TBOX_AuxEncAbsVal),
                new MsgToControlArgs("UserParam[10]", _SITB_UserParam_10),
                new MsgToControlArgs("UserMode", _SITB_UserMode, "A"),
            };

            _MotorOnLeds = new List<Led> { LED_MotorOn_A, LED_MotorOn_B, LED_MotorOn_C, LED_MotorOn_D, LED_MotorOn_E, LED_MotorOn_F, LED_MotorOn_G, LED_MotorOn_H };
            _AAxisLeds = new List<Led> { LED_AAxis_A, LED_AAxis_B, LED_AAxis_C, LED_AAxis_D, LED_AAxis_E, LED_AAxis_F, LED_AAxis_G, LED_AAxis_H };
            _ComtStatLeds = new List<Led> { LED_ComtStat_A, LED_ComtStat_B, LED_ComtStat_C, LED_ComtStat_D, LED_ComtStat_E, LED_ComtStat_F, LED_ComtStat_G, LED_ComtStat_H };
            // Builds tooltips and hidden status boxes for all eight axis LED sets, so every axis's
            // state is polled whatever axis is selected.
            for (int axisIdx = 0; axisIdx < _MotorOnLeds.Count; axisIdx++)
            {
                // The for-loop variable is shared by all iterations in C#, so each lambda captures
                // its own copy. Without it, every handler would index with the loop's final value.
                int tmp = axisIdx;
                string axis = SyvaZoAxisHelper.ToAxisStr(axisIdx);
                _MotorOnLeds[axisIdx].ToolTip = axis + "MotorOn";
                _AAxisLeds[axisIdx].ToolTip = axis + "UserParam[55]";
                _ComtStatLeds[axisIdx].ToolTip = axis + "ComtStatus[1]";

                SmartIntTextBox motorOnSitb = new SmartIntTextBox();
                // A nonzero MotorOn lights the LED green. StartDownloading reads this colour to
                // refuse writing to a running axis.
                motorOnSitb.DataChangedEvent += (_) => _MotorOnLeds[tmp].LedColor = motorOnSitb.Value == 0 ? Brushes.Transparent : Commons.CLR_GreenDark;
                _StatusCommands.Add(new MsgToControlArgs("MotorOn", motorOnSitb, axis));

                SmartIntTextBox aaSitb = new SmartIntTextBox();
                aaSitb.DataChangedEvent += (_) => _AAxisLeds[tmp].LedColor = aaSitb.Value == 0 ? Brushes.Transparent : Commons.CLR_GreenDark;
                _StatusCommands.Add(new MsgToControlArgs("UserParam[55]", aaSitb, axis));

                SmartIntTextBox comStatSitb = new SmartIntTextBox();
                // Green at 100 or more, red below. For example, 99 shows red and 100 shows green.
                comStatSitb.DataChangedEvent += (_) => _ComtStatLeds[tmp].LedColor = comStatSitb.Value >= 100 ? Commons.CLR_GreenDark : Commons.CLR_RedDark;
                _StatusCommands.Add(new MsgToControlArgs("ComtStatus[1]", comStatSitb, axis) { SkipStatusHandling = true });
            }
            _StatusCommands.Add(new MsgToControlArgs($"AInPort[{TachoIdx}]", TBOX_AInPort));
            // A value above 1 is shown as homing active: the LED lights and the start button is
            // swapped for the cancel button.
            _SITB_UserParam_10.DataChangedEvent += (_) =>
            {
                bool doHome = _SITB_UserParam_10.Value > 1;
                LED_HomingOn.LedColor = doHome ? Commons.CLR_GreenDark : Brushes.Transparent;
                BTN_StartHome.Visibility = doHome ? Visibility.Collapsed : Visibility.Visible;
                BTN_CancelHome.Visibility = doHome ? Visibility.Visible : Visibility.Collapsed;
            };
            // Maps 0, 1 and 2 to mode names. Any other value is shown with its number, for example
            // "Unresolved (7)".
            _SITB_UserMode.DataChangedEvent += (_) => TBLOK_UserMode.Text = _SITB_UserMode.Value == 0 ? "Bus mode" : _SITB_UserMode.Value == 1 ? "LCU mode" : _SITB_UserMode.Value == 2 ? "Panel mode" : $"Unresolved ({_SITB_UserMode.Value})";

            _FCommands = new List<MsgToControlArgs>()
            {
                new MsgToControlArgs("Accel", SDTB_Accel) { SkipTooltipRange = true },
                new MsgToControlArgs("Decel", SDTB_Decel) { SkipTooltipRange = true },
                new MsgToControlArgs("EmrgDec", SDTB_EmrgDec) { SkipTooltipRange = true },
                new MsgToControlArgs("MaxPosErr", SDTB_MaxPosErr) { SkipTooltipRange = true },
                new MsgToControlArgs("MaxVelErr", SDTB_MaxVelErr) { SkipTooltipRange = true },
                new MsgToControlArgs("InTargetTol", SDTB_InTargetTol) { SkipTooltipRange = true },
                new MsgToControlArgs("RevPLim", SDTB_RevPLim) { SkipTooltipRange = true },
                new MsgToControlArgs("FwdPLim", SDTB_FwdPLim) { SkipTooltipRange = true },
                new MsgToControlArgs("StuckVel", SDTB_StuckVel) { SkipTooltipRange = true },
                new MsgToControlArgs("DualStuckVel", SDTB_DualStuckVel) { SkipTooltipRange = true },
            };
            _DualStuckTime = new MsgToControlArgs("DualStuckTime", SDTB_DualStuckTime);
            // _Commands starts as a copy of _FCommands and adds the remaining parameters, so _DCS
            // transfers both sets together.
            _Commands = new List<MsgToControlArgs>(_FCommands)
            {
                new MsgToControlArgs("MotorType", CBOX_MotorType) { ComboBoxDefaultIndex = 5, ComboBoxUnknownIndex = 0 /* At 1.19 this is  the only way to distinguish whether MotorType is available */ },
                new MsgToControlArgs("PolePrs", SITB_PolePrs),
                new MsgToControlArgs("BrakeUsed", _SITB_BrakeUsed),
                new MsgToControlArgs("BrakeMode", _SITB_BrakeMode),
                new MsgToControlArgs("BrakeLockTime", _SITB_BrakeLockTime),
                new MsgToControlArgs("BrakeRelTime", _SITB_BrakeRelTime),
                new MsgToControlArgs("CurrDir", CHECKB_InvertMotor),
                new MsgToControlArgs("StepInMotCurr", SFTB_StepInMotCurr),
                new MsgToControlArgs("StepInPosCurr", SFTB_StepInPosCurr),
                new MsgToControlArgs("StepBits", SITB_StepBits),
                new MsgToControlArgs("InTargetTime", SITB_InTargetTime),
                new MsgToControlArgs("ContCL", SFTB_ContCL),
                new MsgToControlArgs("PeakCL", SFTB_PeakCL),
                new MsgToControlArgs("PeakTime", SITB_PeakTime),
                new MsgToControlArgs("MaxPhaseCurr", _SFTB_MaxPhaseCurr) { DontUpload = true },
                new MsgToControlArgs("MaxMotorCurr", _SFTB_MaxMotorCurr) { DontUpload = true },
                new MsgToControlArgs("DualLoopOn", CBOX_DualLoopOn),
                new MsgToControlArgs("DualLoopFact", SITB_DualLoopFact),
                _DualStuckTime,
                new MsgToControlArgs("EncType", CBOX_EncType) { ComboBoxDefaultIndex = 1, ComboBoxUnknownIndex = 0 /* At 1.19 this is  the only way to distinguish whether EncType is available */},
                new MsgToControlArgs("EncRes", SITB_EncRes),
                new MsgToControlArgs("EncAbsBits", SITB_EncAbsBits),
                new MsgToControlArgs("EncDir", CHECKB_EncDir),
                new MsgToControlArgs("EncAbsMB", SITB_EncAbsMB),
                new MsgToControlArgs("EncAbsOff", SITB_EncAbsOff),
                new MsgToControlArgs("AuxEncType", CBOX_AuxEncType) { ComboBoxDefaultIndex = 1, ComboBoxUnknownIndex = 0 /* At 1.19 this is  the only way to distinguish whether AuxEncType is available */},
                new MsgToControlArgs("AuxEncAbsBits", SITB_AuxEncAbsBits),
                new MsgToControlArgs("AuxEncDir", CHECKB_AuxEncDir),
                new MsgToControlArgs("AuxEncAbsMB", SITB_AuxEncAbsMB),
                new MsgToControlArgs("AuxEncAbsOff", SITB_AuxEncAbsOff),
                new MsgToControlArgs("StuckCurr", SFTB_StuckCurr),
                new MsgToControlArgs("StuckTime", SITB_StuckTime),
                new MsgToControlArgs("ProtectMask", _SITB_ProtectMask),
            };
        }

        /// <summary>
        /// Ends early, leaving Enabled false, when the controller's DualLoopOn range does not reach
        /// the tacho index. Otherwise it fills the axis combo, restores the last axis and prepares
        /// polling and transfer.
        /// </summary>
        public void Connect(string axis)
        {
            // check compatibility
            MessageData msgDatum = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("DualLoopOn");
            // A missing mnemonic and a MaxValue below 2 are treated the same, as no tacho support.
            if (msgDatum == null || msgDatum.MaxValue < TachoIdx)
            {
                ModalDialogHandler.Instance.Force(ToolStr, Local.TachoModeNotSupported, EDialogTheme.Alert);
                return; // it stays disabled
            }

            // set up the axes combo
            _IgnoreAxisChange = true;
            CBOX_Axis.Items.Clear();
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumOfMotorAxes; i++)
                CBOX_Axis.Items.Add(new ComboBoxItem { Content = SyvaZoAxisHelper.ToAxisStr(i) });
            _IgnoreAxisChange = false;
            // A stored index outside the combo's range, for example 5 when only 4 axes exist,
            // falls back to axis 0.
            _SelectedAxisIdx = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(LastAxisIdx, 0);
            if (_SelectedAxisIdx < 0 || _SelectedAxisIdx >= CBOX_Axis.Items.Count)
                _SelectedAxisIdx = 0;

            _StatusHandler.Connect(AxisStr, _StatusCommands);
            _DCS.InitCommands(_Commands);
            _Validation.DataChanged = false;
            // Example: a sample rate of 16000 gives a factor of 16, shown with two decimals.
            double factor = CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate / 1000.0;
            _DualStuckTime.Factor = new MsgToControlArgs.ScalingFactor(factor, "F02");

            // This is the last step, so anything that reacts to the selection finds polling and
            // the command lists already set up.
            CBOX_Axis.SelectedIndex = _SelectedAxisIdx;
        }

        public void Disconnect()
        {
            Enabled = false;
            _Validation.CleanAllControls();
            _StatusHandler.Disconnect(true);
        }

        public void AxisChanged(string axis) { }
        public bool DoShowAxisCombo() => false;
        public bool DoShowCommunicationCombo() => true;
        public bool DoShowGeneralButtons() => true;
        public bool IsAllowedConnected() => true;
        /// <summary>
        /// Returns true without asking when nothing was edited. Otherwise the user's Yes or No
        /// decides.
        /// </summary>
        public bool IsCanExitPage() => !IsDataChanged() || ModalDialogHandler.Instance.Show(ToolStr, CommonStrings.LooseChanges, EDialogTheme.Alert, Local.Yes, Local.No);
        public bool IsDataChanged() => _Validation.DataChanged;
        public void ViewChanged(string newView) { }

        private void CBOX_Axis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IgnoreAxisChange) return;

            // If the user keeps the unsaved edits, the combo is put back to the previous axis
            // under the guard flag, so this handler does not run again.
            if (!IsCanExitPage())
            {
                _IgnoreAxisChange = true;
                CBOX_Axis.SelectedIndex = _SelectedAxisIdx;
                _IgnoreAxisChange = false;
                return;
            }

            _SelectedAxisIdx = CBOX_Axis.SelectedIndex;
            SettingsHandler.Instance.SetSettingsData(LastAxisIdx, CBOX_Axis.SelectedIndex.ToString());
            OnRequestAxisChange?.Invoke(AxisStr);
            _StatusHandler.Axis = AxisStr;
            // The new axis is stored in settings, reported to the host and given to the status
            // poller before its parameters are read.
            StartUploading();
        }

        private void StartUploading()
        {
            Enabled = false;
            _UPSync.Upload(AxisChar);
        }

        /// <summary>
        /// First step after the axis-setup read. A zero display factor is replaced by 1.0, and a
        /// decimal point outside 0 to 3 is replaced by 3. Each correction is logged and written
        /// back to the controller, then the controls are filled and the _DCS upload starts.
        /// </summary>
        private void DoneUploadUP()
        {
            var axisSetupData = _UPSync.AxisSetupData;
            if (axisSetupData.DUUFactor == 0)
            {
                axisSetupData.DUUFactor = 1.0;
                ModalDialogHandler.Instance.AddToHistory(ToolStr, Local.Format(Local.DisplayFactorZero, axisSetupData.DUUFactor));
                _SetStuff.SendMessageAsIs(string.Format("{0}UserParam[51]={1}", AxisChar, Helper.FloatToInt(axisSetupData.DUUFactor)));
            }
            if (axisSetupData.DDPoint < 0 || axisSetupData.DDPoint > 3)
            {
                axisSetupData.DDPoint = 3; // F03
                ModalDialogHandler.Instance.AddToHistory(ToolStr, Local.Format(Local.InvalidDecimalPoint, axisSetupData.DDPoint + 1));
                _SetStuff.SendMessageAsIs(string.Format("{0}UserParam[54]={1}", AxisChar, axisSetupData.DDPoint));
            }

            // Control updates and the next upload step run on the control's dispatcher thread.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                SITB_HFastVel.Value = axisSetupData.HFastVel;
                SITB_HFineVel.Value = axisSetupData.HFineVel;
                SetCBoxIndex(CBOX_HSearchDir, axisSetupData.HSearchDir);
                SetCBoxIndex(CBOX_HFinalDir, axisSetupData.HFinalDir);
                SetCBoxIndex(CBOX_HIndexDir, axisSetupData.HIndexDir);
                SITB_HMaxSrchTSec.Value = axisSetupData.HMaxSrchTSec;
                SetCBoxIndex(CBOX_HType, axisSetupData.HType);
                SITB_HPosition.Value = axisSetupData.HPosition;
                SITB_HMoveAbs.Value = axisSetupData.HMoveAbs;
                SetCBoxIndex(CBOX_HUnits, axisSetupData.HUnits);
                SetCBoxIndex(CBOX_MapType, axisSetupData.MapType);
                CHECKB_SpcAbsEncUsed.IsChecked = axisSetupData.SpcAbsEncUsed;
                SDTB_AuxAbsEncFact.Value = axisSetupData.AuxAbsEncFact;
                CHECKB_ContTravel.IsChecked = axisSetupData.ContTravel;
                SDTB_DUUFactor.Value = axisSetupData.DUUFactor;
                CHECKB_SpcOvrlpAbsPos.IsChecked = axisSetupData.SpcOvrlpAbsPos;
                SetCBoxIndex(CBOX_DFormat, axisSetupData.DFormat);
                SetCBoxIndex(CBOX_DDPoint, axisSetupData.DDPoint);
                CHECKB_AxisIsActive.IsChecked = axisSetupData.AxisIsActive;
                CHECKB_MotorOff.IsChecked = axisSetupData.MotorOff;
                SetCBoxIndex(CBOX_DUUType, axisSetupData.DUUType);
                SDTB_MaxSpeed.Value = axisSetupData.MaxSpeed;
                TBOX_AxisName.Text = axisSetupData.AxisName;

                // Factors are set before _DCS uploads, so the _FCommands values arrive already
                // divided into user units.
                UpdateUserUnits();
                _DCS.StartUploading(AxisStr);
            }));
        }

        /// <summary>
        /// Last step of the read chain. It rebuilds the check boxes that depend on raw registers,
        /// refreshes the dual-loop view, then clears the edit flag and re-enables the panel.
        /// </summary>
        private void DoneUploading(object sender, SimpleEvent_EventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // Bits 4 and 8 drive two check boxes. For example, ProtectMask 12 checks both, and
                // 4 checks only the first.
                CHECKB_ProtectMask_2.IsChecked = (_SITB_ProtectMask.Value & 4) > 0;
                CHECKB_ProtectMask_3.IsChecked = (_SITB_ProtectMask.Value & 8) > 0;

                // Checked only when all four brake registers hold exactly the values
                // DoneDownloadUP writes. Any other combination shows unchecked.
                CHECKB_BrakeUsed.IsChecked = (_SITB_BrakeUsed.Value == 1) && (_SITB_BrakeMode.Value == 3) && (_SITB_BrakeLockTime.Value == 100) && (_SITB_BrakeRelTime.Value == 100);

                RefreshDualLoopOn();
            }));
            ClearDataChanged();
        }

        /// <summary>
        /// The last combo item stands for an unknown value. Any value outside 0 to Count-2 selects
        /// it. With 4 items, values -1, 3 and 9 all select index 3.
        /// </summary>
        private void SetCBoxIndex(ComboBox cbox, int val)
        {
            if (val < 0 || val >= cbox.Items.Count - 1)
                cbox.SelectedIndex = cbox.Items.Count - 1; // Unknown
            else
                cbox.SelectedIndex = val;
        }

        /// <summary>
        /// Starts the write chain: it refuses while the axis's motor LED shows on or validation
        /// fails, then copies the controls into the axis setup data and asks for GenData[20] before
        /// writing.
        /// </summary>
        private void StartDownloading(bool needDualLoopSetup)
        {
            if (_SelectedAxisIdx >= 0 && _SelectedAxisIdx < _MotorOnLeds.Count && _MotorOnLeds[_SelectedAxisIdx].LedColor != Brushes.Transparent)
            {
                ModalDialogHandler.Instance.Show(ToolStr, Local.Format(Local.SetupNotApplied, SyvaZoAxisHelper.ToAxis(_SelectedAxisIdx)));
                return;
            }
            if (!ValidateParams()) return;

            Enabled = false;
            _NeedDualLoopSetup = needDualLoopSetup;

            // Both current maximums are derived from the peak current plus 10%. For example, a
            // PeakCL of 10 gives 11 before FloatCurrVal formats it.
            double safeCurrVal = CommonStrings.FloatCurrVal(SFTB_PeakCL.Value * 1.1);
            _SFTB_MaxPhaseCurr.SetDoubleValue(safeCurrVal);
            _SFTB_MaxMotorCurr.SetDoubleValue(safeCurrVal);

            var axisSetupData = _UPSync.AxisSetupData;
            axisSetupData.HFastVel = SITB_HFastVel.Value;
            axisSetupData.HFineVel = SITB_HFineVel.Value;
            axisSetupData.HSearchDir = CBOX_HSearchDir.SelectedIndex;
            axisSetupData.HFinalDir = CBOX_HFinalDir.SelectedIndex;
            axisSetupData.HIndexDir = CBOX_HIndexDir.SelectedIndex;
            axisSetupData.HMaxSrchTSec = SITB_HMaxSrchTSec.Value;
            axisSetupData.HType = CBOX_HType.SelectedIndex;
            axisSetupData.HPosition = SITB_HPosition.Value;
            axisSetupData.HMoveAbs = SITB_HMoveAbs.Value;
            axisSetupData.HUnits = CBOX_HUnits.SelectedIndex;
            axisSetupData.MapType = CBOX_MapType.SelectedIndex;
            axisSetupData.SpcAbsEncUsed = CHECKB_SpcAbsEncUsed.IsChecked.GetValueOrDefault();
            axisSetupData.AuxAbsEncFact = SDTB_AuxAbsEncFact.Value;
            axisSetupData.ContTravel = CHECKB_ContTravel.IsChecked.GetValueOrDefault();
            axisSetupData.DUUFactor = SDTB_DUUFactor.Value;
            axisSetupData.SpcOvrlpAbsPos = CHECKB_SpcOvrlpAbsPos.IsChecked.GetValueOrDefault();
            axisSetupData.DFormat = CBOX_DFormat.SelectedIndex;
            axisSetupData.DDPoint = CBOX_DDPoint.SelectedIndex;
            axisSetupData.AxisIsActive = CHECKB_AxisIsActive.IsChecked.GetValueOrDefault();
            axisSetupData.MotorOff = CHECKB_MotorOff.IsChecked.GetValueOrDefault();
            axisSetupData.DUUType = CBOX_DUUType.SelectedIndex;
            axisSetupData.MaxSpeed = SDTB_MaxSpeed.Value;
            axisSetupData.AxisName = TBOX_AxisName.Text;

            // The reply arrives in ContinueDownload, which decides whether the write goes on.
            _CheckState.SendMessage("A", "GenData[20]");
        }

        /// <summary>
        /// A reply of exactly "666" stops the write with a message and unlocks the panel. Any other
        /// reply continues with the axis-setup download.
        /// </summary>
        private void ContinueDownload(object sender, SyvaZoEventArgs e)
        {
            if (e.MsgReceived == "666")
            {
                ModalDialogHandler.Instance.Show(ToolStr, Local.SetupParametersReading);
                Enabled = true;
                return;
            }
            _UPSync.Download(AxisChar);
        }

        /// <summary>
        /// After the axis setup is written, it refreshes the scaling and packs the check boxes back
        /// into raw registers. It then starts the _DCS download of all commands.
        /// </summary>
        private void DoneDownloadUP()
        {
            UpdateUserUnits();
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // Only bits 4 and 8 are changed. The other ProtectMask bits keep the values last
                // read from the controller.
                if (CHECKB_ProtectMask_2.IsChecked.GetValueOrDefault())
                    _SITB_ProtectMask.Value |= 4;
                else
                    _SITB_ProtectMask.Value &= ~4;

                if (CHECKB_ProtectMask_3.IsChecked.GetValueOrDefault())
                    _SITB_ProtectMask.Value |= 8;
                else
                    _SITB_ProtectMask.Value &= ~8;

                // When unchecked, only BrakeUsed is cleared. The mode and times keep their
                // uploaded values.
                if (CHECKB_BrakeUsed.IsChecked.GetValueOrDefault())
                {
                    _SITB_BrakeUsed.Value = 1;
                    _SITB_BrakeMode.Value = 3;
                    _SITB_BrakeLockTime.Value = 100;
                    _SITB_BrakeRelTime.Value = 100;
                }
                else
                    _SITB_BrakeUsed.Value = 0;

                // Continuous travel sets both limits to the controller's extreme values expressed
                // in user units. For example, a MaxValue of 1000 with factor 2 gives 500, which
                // validation multiplies back to exactly 1000.
                if (CHECKB_ContTravel.IsChecked.GetValueOrDefault())
                {
                    SDTB_RevPLim.Value = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("RevPLim").MinValue / SDTB_DUUFactor.Value;
                    SDTB_FwdPLim.Value = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("FwdPLim").MaxValue / SDTB_DUUFactor.Value;
                }
            }));
            // Called after the synchronous Invoke, so the packed values are in place before _DCS
            // reads them.
            _DCS.StartDownloading(AxisStr, true);
        }

        /// <summary>
        /// Any failing check throws, and the catch turns it into one dialog and a false result. All
        /// out-of-range _FCommands values are gathered before that dialog is shown.
        /// </summary>
        private bool ValidateParams()
        {
            // Validate data
            try
            {
                if (TBOX_AxisName.Text.Length == 0 || TBOX_AxisName.Text.Length > AxisSetup.MaxNameLen)
                {
                    TBOX_AxisName.Foreground = Brushes.Red;
                    throw new Exception(Local.Format(Local.AxisNameLengthError, AxisSetup.MaxNameLen));
                }
                if (!CommonStrings.IsStringAlphaNumeric(TBOX_AxisName.Text))
                {
                    TBOX_AxisName.Foreground = Brushes.Red;
                    throw new Exception(Local.AxisNameFormatError);
                }
                // A zero factor would make every scaled value zero and the range text divide by
                // zero.
                if (SDTB_DUUFactor.Value == 0)
                {
                    SDTB_DUUFactor.Foreground = Brushes.Red;
                    throw new Exception(Local.DisplayFactorZeroError);
                }

                string badParams = "";
                foreach (var commandArgs in _FCommands)
                {
                    SmartDoubleTextBox dTextBox = commandArgs.UiControl as SmartDoubleTextBox;
                    double factor = SDTB_DUUFactor.Value;
                    // The user-unit value is converted back to the controller's units. Example:
                    // with factor 2 and MaxValue 1000, an entry of 600 gives 1200 and is reported
                    // with an upper bound of 500.
                    double wouldBeMnemValVsFactor = dTextBox.Value * factor;
                    MessageData msgDatum = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(commandArgs.Message);
                    if (wouldBeMnemValVsFactor > msgDatum.MaxValue || wouldBeMnemValVsFactor < msgDatum.MinValue)
                    {
                        badParams += string.Format("\n'{0}'; range: [{1} --> {2}]", msgDatum.Mnemonic, msgDatum.MinValue / factor, msgDatum.MaxValue / factor);
                        dTextBox.SetErrorForeground();
                    }
                }
                if (!string.IsNullOrEmpty(badParams))
                    throw new Exception(Local.Format(Local.ParametersOutOfRange, badParams));
            }
            catch (Exception exc)
            {
                ModalDialogHandler.Instance.Show(ToolStr, exc.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Last step of the write chain. It clears the edit flag and re-enables the panel, then,
        /// for the calibration button, passes the DualLoopOn index as text, for example "2" in
        /// tacho mode.
        /// </summary>
        private void DoneDownloading(object sender, SimpleEvent_EventArgs e)
        {
            ClearDataChanged();
            if (_NeedDualLoopSetup)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => OnRequestToolNavigation?.Invoke(CBOX_DualLoopOn.SelectedIndex.ToString())));
            }
        }

        private void StartHoming()
        {
            InHoming = true;
            _HomingRunner.StartSearch(AxisChar);
        }

        private void CancelHoming()
        {
            InHoming = true;
            _HomingRunner.StopSearch(AxisChar);
        }

        /// <summary>
        /// Saving to a file is refused while the entries would fail validation.
        /// </summary>
        private void SaveToFile()
        {
            if (!ValidateParams())
                return;

            string fileName = BrowseDlgHelper.GetFileSave("XML file|*.xml", "RenleBex_SaveFileDir");
            if (!string.IsNullOrEmpty(fileName))
                _Validation.SaveToXML(fileName);
        }

        private void LoadFromFile()
        {
            // Loading asks first only when edits are pending. Cancelling or choosing no file
            // leaves the controls untouched.
            if (IsDataChanged() && !ModalDialogHandler.Instance.Show(ToolStr, Local.Confirm_LoadOverwrite, EDialogTheme.Alert, Local.Yes, Local.Cancel))
                return;

            string fileName = BrowseDlgHelper.GetFileOpen("XML file|*.xml", "RenleBex_LoadFileDir");
            if (!string.IsNullOrEmpty(fileName))
                _Validation.LoadFromXML(fileName);
        }

        /// <summary>
        /// Shows the sections for the chosen dual-loop mode and writes the matching AInMode value
        /// to the controller.
        /// </summary>
        private void RefreshDualLoopOn()
        {
            if (CBOX_DualLoopOn.SelectedIndex < 0) return; // gui reset

            // Tacho mode shows the tacho section and hides the ratio. Tacho and aux-encoder modes
            // both show calibration, dual-stuck and aux-encoder settings.
            CHECKB_SpcAbsEncUsed.Visibility = TachoMode ? Visibility.Visible : Visibility.Collapsed;
            SP_DualLoopOn.Visibility = TachoMode ? Visibility.Visible : Visibility.Collapsed;
            DP_DualLoopRatio.Visibility = !TachoMode ? Visibility.Visible : Visibility.Collapsed;
            BTN_NavToCalibr.Visibility = TachoMode || AuxEncMode ? Visibility.Visible : Visibility.Collapsed;
            SP_DualStuck.Visibility = TachoMode || AuxEncMode ? Visibility.Visible : Visibility.Collapsed;
            SP_AuxEnc.Visibility = TachoMode || AuxEncMode ? Visibility.Visible : Visibility.Collapsed;
            RefreshParamsVis();
            if (!TachoMode)
                CHECKB_SpcAbsEncUsed.IsChecked = false; // right now tacho mode is all or none in terms of properties it affects

            // The bit for the axis is set above bit 16 and combined with 9. Axis index 0 gives
            // 65545, and index 2 gives 262153. Outside tacho mode, 0 is written instead.
            int mask = (1 << (16 + SyvaZoAxisHelper.ToAxisIdx(AxisChar))) | 9;
            _SetAInMode.SendMessage(AxisStr, $"AInMode[{TachoIdx}]={(TachoMode ? mask : 0)}");
        }

        /// <summary>
        /// The aux-encoder parameters show for tacho with an absolute encoder, or for aux-encoder
        /// mode. Overlap shows for tacho with an absolute encoder or when the main encoder is
        /// absolute.
        /// </summary>
        private void RefreshParamsVis()
        {
            bool absExTacho = TachoMode && CHECKB_SpcAbsEncUsed.IsChecked.GetValueOrDefault();
            SP_AuxEncParams.Visibility = absExTacho || AuxEncMode ? Visibility.Visible : Visibility.Collapsed;
            CHECKB_SpcOvrlpAbsPos.Visibility = absExTacho || CommonStrings.IsAbsEnc(CBOX_EncType.SelectedIndex) ? Visibility.Visible : Visibility.Collapsed;
            DP_AuxAbsEncFact.Visibility = absExTacho ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// All _FCommands share one ScalingFactor built from the uploaded display factor and
        /// format. Changes typed into the factor box reach this only through the axis setup data.
        /// </summary>
        private void UpdateUserUnits()
        {
            MsgToControlArgs.ScalingFactor sf = new MsgToControlArgs.ScalingFactor(_UPSync.AxisSetupData.DUUFactor, _UPSync.AxisSetupData.DFormatStr);
            foreach (MsgToControlArgs args in _FCommands)
            {
                args.Factor = sf;
            }
        }

        /// <summary>
        /// Rescales the displayed _FCommands values so their controller-unit value stays the same.
        /// Example: the factor goes from 1 to 2, so the ratio is 0.5 and an Accel of 100 becomes
        /// 50, still 100 once multiplied by 2.
        /// </summary>
        private void OnFactorChanged(SmartTextBoxBase _)
        {
            // Returning before _PrevFactor is updated means the next nonzero factor scales from
            // the last valid one.
            if (SDTB_DUUFactor.Value == 0) return; // user will complain later cause this is a mess

            double scalingFromNowToPrev = _PrevFactor / SDTB_DUUFactor.Value;
            _PrevFactor = SDTB_DUUFactor.Value;
            foreach (MsgToControlArgs args in _FCommands)
            {
                if (args.UiControl is SmartDoubleTextBox x) x.Value *= scalingFromNowToPrev;
            }
        }

        /// <summary>
        /// The edit flag is cleared on the dispatcher thread, and then the panel is unlocked.
        /// </summary>
        private void ClearDataChanged()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => _Validation.ClearDataChanged()));
            Enabled = true;
        }

        /// <summary>
        /// Navigating to this panel itself skips the unsaved-changes prompt.
        /// </summary>
        private void RequestToolNavigation(string tool)
        {
            if (tool == ToolStr || IsCanExitPage())
                OnRequestToolNavigation?.Invoke(tool);
        }

        /// <summary>
        /// Shared by every helper's error event. It unlocks the panel so a failed chain does not
        /// leave it disabled.
        /// </summary>
        private void OnError(string err)
        {
            Enabled = true;
            ModalDialogHandler.Instance.Show(ToolStr, Local.Format(Local.FailedError, err));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised by Enabled and InHoming so the controls bound to them update.
        /// </summary>
        private void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
