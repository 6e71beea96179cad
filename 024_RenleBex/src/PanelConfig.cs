/*
 * Configures one servo axis of a connected controller and shows live status LEDs for up to eight
 * axes. Reading an axis is two stages: AxisSetupSync fetches the homing and display block into the
 * dedicated controls, then DataControlsSync fills every control listed in _Commands. Applying runs
 * the reverse: motor and range checks, a GenData[20] query on axis A, the AxisSetupSync download,
 * then the DataControlsSync download. Each stage's completion event starts the next, and the
 * Enabled flag stays false from the first stage until the last one ends or an error is reported.
 * The eight motion values in _FCommands are scaled by the display factor when shown and checked
 * against controller ranges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using GeneralComms;
using StatusesLib;

namespace RenleBex
{
    public partial class PanelConfig : UserControl, IMainTool, INotifyPropertyChanged
    {

        #region Props
        /// <summary>
        /// Used as the title of every dialog, as the name given to DataControlsSync, and compared
        /// in RequestToolNavigation so that navigating to this page never asks about unsaved
        /// changes.
        /// </summary>
        internal const string ToolStr = "BRALAZA Panel Config";
        public Action<string> OnRequestToolNavigation { get; set; }
        /// <summary>
        /// Bound in the XAML to the buttons, the axis selector and the whole settings panel. It is
        /// set false when an upload or download starts and true again in ClearDataChanged, OnError
        /// or a refused download.
        /// </summary>
        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; OnPropertyChanged("Enabled"); }
        }
        bool _Enabled = false;

        /// <summary>
        /// A DataTrigger in the XAML disables the Start Homing button while this is true; the
        /// HomingRunner OnDone handler sets it back to false.
        /// </summary>
        public bool InHoming
        {
            get { return _InHoming; }
            set { _InHoming = value; OnPropertyChanged("InHoming"); }
        }
        bool _InHoming = false;

        public Action<string> OnRequestAxisChange { get; set; }
        #endregion
        #region Page Stuff

        public PanelConfig()
        {
            InitializeComponent();
            // The XAML bindings to Enabled and InHoming resolve against this instance, and
            // PropertyChanged keeps them current.
            DataContext = this;

            // Stays hidden until RefreshDualLoopOn finds Tacho selected.
            SP_DualLoopOn.Visibility = Visibility.Collapsed;

            _Validation = new ValidationHandler(GRID_Main);
            // An empty or null error string means homing ended normally, so only InHoming is
            // reset; otherwise a red dialog reports the error.
            _HomingRunner.OnDone += (err) =>
            {
                InHoming = false;
                if (!string.IsNullOrEmpty(err))
                    ModalDialogHandler.Instance.Show(ToolStr, "Failed Homing: " + err, EDialogTheme.Red);
            };

            // These handlers chain the stages: the AxisSetupSync upload leads to the
            // DataControlsSync upload, and _CheckState's reply leads to the AxisSetupSync download
            // and then the DataControlsSync download.
            _UPSync.OnDoneUpload += DoneUploadUP;
            _UPSync.OnDoneDownload += DoneDownloadUP;
            _UPSync.OnError += OnError;

            _DCS.UploadEndedEvent += DoneUploading;
            _DCS.DownloadEndedEvent += DoneDownloading;
            _DCS.ErrorEvent += (s, e) => { OnError(e.Message); };
            _SetStuff.ErrorEvent += (s, e) => { OnError(e.Message); };
            _CheckState.ErrorEvent += (s, e) => { OnError(e.Message); };
            _CheckState.ServiceEndedEvent += ContinueDownload;

            // Rescales the displayed motion values whenever the display factor is edited.
            SDTB_DUUFactor.DataChangedEvent += OnFactorChanged;

            // Brushless motors show the Auto-Phasing button and pole pairs. Steppers show pole
            // pairs and the stepper currents but hide the stuck-detection group, which every other
            // motor type shows.
            CBOX_MotorType.SelectionChanged += (s, e) => 
            { 
                bool isBLDC = CommonStrings.IsBrushlessMotor(CBOX_MotorType.SelectedIndex);
                bool isStepper = CommonStrings.IsStepperMotor(CBOX_MotorType.SelectedIndex);

                BTN_NavToPhas.Visibility = isBLDC ? Visibility.Visible : Visibility.Collapsed;
                SP_PolePrs.Visibility = isBLDC || isStepper ? Visibility.Visible : Visibility.Collapsed;
                SP_Stepper.Visibility = isStepper ? Visibility.Visible : Visibility.Collapsed;
                SP_MotorStuck.Visibility = !isStepper ? Visibility.Visible : Visibility.Collapsed;
            };
            CBOX_DualLoopOn.SelectionChanged += (s, e) => { RefreshDualLoopOn(); };

            CHECKB_SpcAbsEncUsed.Checked += (s, e) => { RefreshParamsVis(); };
            CHECKB_SpcAbsEncUsed.Unchecked += (s, e) => { RefreshParamsVis(); };

            // Absolute encoder fields appear only for absolute encoder types. The overlap option
            // also depends on the encoder type, so RefreshParamsVis runs again.
            CBOX_EncType.SelectionChanged += (s, e) =>
            {
                SP_EncAbs.Visibility = CommonStrings.IsAbsEnc(CBOX_EncType.SelectedIndex) ? Visibility.Visible : Visibility.Collapsed;
                RefreshParamsVis();
            };

            CBOX_AuxEncType.SelectionChanged += (s, e) =>
            {
                SP_AuxEncAbs.Visibility = CommonStrings.IsAbsEnc(CBOX_AuxEncType.SelectedIndex) ? Visibility.Visible : Visibility.Collapsed;
            };

            BTN_RefreshAxis.Click += (s, e) => { StartUploading(); };
            BTN_ApplyAxis.Click += (s, e) => { StartDownloading(false); };

            // Sent directly on the selected axis. This button is not bound to Enabled, so it stays
            // usable while a transfer is running.
            BTN_MotorOff.Click += (s, e) => { _SetStuff.SendMessageAsIs($"{AxisChar}MotorOn=0"); };

            BTN_SaveToFlash.Click += (s, e) =>
            {
                // This sets the WPF IsEnabled of the whole control, not the Enabled property. The
                // error or ServiceEnded handler below restores it through the Dispatcher.
                IsEnabled = false;
                _SendSave.SendMessageAsIs("ASave");
            };
            _SendSave.ErrorEvent += (s, e) =>
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(()=> 
                {
                    IsEnabled = true;
                }));
                ModalDialogHandler.Instance.Show(ToolStr, e.Message, EDialogTheme.Red);
            };
            _SendSave.ServiceEndedEvent += (s, e) =>
            {
                ModalDialogHandler.Instance.Force(ToolStr, "Axis parameters saved to Flash successfully", EDialogTheme.Green);
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    IsEnabled = true;
                }));
            };

            BTN_StartHome.Click += (s, e) => { StartHoming(); };
            BTN_CancelHome.Click += (s, e) => { CancelHoming(); };

            BTN_Save.Click += (s, e) => { SaveToFile(); };
            BTN_Load.Click += (s, e) => { LoadFromFile(); };

            // The Dual Loop Setup button first applies the setup, then DoneDownloading navigates
            // once the download completes.
            BTN_NavToCalibr.Click += (s, e) =>{ StartDownloading(true); };
            BTN_NavToCurr.Click += (s, e) => { RequestToolNavigation("Current Control"); };
            BTN_NavToPhas.Click += (s, e) => { RequestToolNavigation("Auto-Phasing"); };
            BTN_NavToPIV.Click += (s, e) => { RequestToolNavigation("PIV"); };
            BTN_NavToLock.Click += (s, e) => { RequestToolNavigation("Feedback Lock"); };
            BTN_NavToEvent.Click += (s, e) => { RequestToolNavigation("Feedback Event"); };

            // Enter applies and Escape reloads the axis, and both are ignored while a transfer
            // runs. Marking the key handled keeps it from reaching the focused control.
            PreviewKeyDown += (s, e) =>
            {
                if (!Enabled)
                    return;
                if (e.Key == Key.Return)
                {
                    e.Handled = true;
                    StartDownloading(false);
                }
                else if (e.Key == Key.Escape)
                {
                    e.Handled = true;
                    StartUploading();
                }
            };

            // Polled by _StatusHandler. Some entries feed visible text boxes; the hidden
            // SmartIntTextBoxes exist only to raise DataChangedEvent, which drives an LED or
            // label.
            _StatusCommands = new List<MsgToControlArgs>()
            {
                new MsgToControlArgs("Pos", TBOX_PosStatus),
                new MsgToControlArgs("AuxPos", TBOX_AuxPosStatus),
                new MsgToControlArgs("UserParam[10]", _SITB_UserParam_10),
                new MsgToControlArgs("UserMode", _SITB_UserMode, "A")
            };
            _MotorOnLeds = new List<Led> { LED_MotorOn_A, LED_MotorOn_B, LED_MotorOn_C, LED_MotorOn_D, LED_MotorOn_E, LED_MotorOn_F, LED_MotorOn_G, LED_MotorOn_H };
            _AAxisLeds = new List<Led> { LED_AAxis_A, LED_AAxis_B, LED_AAxis_C, LED_AAxis_D, LED_AAxis_E, LED_AAxis_F, LED_AAxis_G, LED_AAxis_H };
            _ComtStatLeds = new List<Led> { LED_ComtStat_A, LED_ComtStat_B, LED_ComtStat_C, LED_ComtStat_D, LED_ComtStat_E, LED_ComtStat_F, LED_ComtStat_G, LED_ComtStat_H };
            // One group per axis, A to H by index. Each axis gets three hidden boxes and status
            // commands bound to that axis string, so all eight axes are shown whichever axis is
            // selected.
            for (int i = 0; i < _MotorOnLeds.Count; i++)
            {
                // The lambdas below run later. Capturing the loop variable i would see its final
                // value of 8 and index past the LED lists, so each pass gets its own copy.
                int idx = i;
                string axis = NumbersHelper.ToAxisStr(i);
                _MotorOnLeds[i].ToolTip = axis + "MotorOn";
                _AAxisLeds[i].ToolTip = axis + "UserParam[55]";
                _ComtStatLeds[i].ToolTip = axis + "ComtStatus[1]";

                SmartIntTextBox motorOnSITB = new SmartIntTextBox();
                motorOnSITB.DataChangedEvent += (sitb) => { _MotorOnLeds[idx].LedColor = sitb.Value == 0 ? Brushes.Transparent : Commons.CLR_GreenDark; };
                _StatusCommands.Add(new MsgToControlArgs("MotorOn", motorOnSITB, axis));
                SmartIntTextBox aAxisSITB = new SmartIntTextBox();
                aAxisSITB.DataChangedEvent += (sitb) => { _AAxisLeds[idx].LedColor = sitb.Value == 0 ? Brushes.Transparent : Commons.CLR_GreenDark; };
                _StatusCommands.Add(new MsgToControlArgs("UserParam[55]", aAxisSITB, axis));

                SmartIntTextBox commStatusSITB = new SmartIntTextBox();
                // Green at 100 or above, red below. For example, a reading of 99 shows red.
                commStatusSITB.DataChangedEvent += (sitb) => { _ComtStatLeds[idx].LedColor = sitb.Value >= 100 ? Commons.CLR_GreenDark : Commons.CLR_RedDark; };
                _StatusCommands.Add(new MsgToControlArgs("ComtStatus[1]", commStatusSITB, axis)
                {
                    UserStatInst = new MsgToControlArgs.UserStatusInstructions(1, 0, "N0"),
                });
            }
            _StatusCommands.Add(new MsgToControlArgs($"AInPort[{AInPortIdx}]", TBOX_AInPort));
            // Homing is shown as running only for values above 1, so 0 and 1 both show Start
            // Homing. The Start and Cancel buttons swap visibility.
            _SITB_UserParam_10.DataChangedEvent += (sitb) =>
            {
                bool inHome = sitb.Value > 1;
                LED_HomingOn.LedColor = inHome ? Commons.CLR_GreenDark : Brushes.Transparent;
                BTN_StartHome.Visibility = inHome ? Visibility.Collapsed : Visibility.Visible;
                BTN_CancelHome.Visibility = inHome ? Visibility.Visible : Visibility.Collapsed;
            };
            _SITB_UserMode.DataChangedEvent += (sitb) => 
            {
                // Values 0 to 2 map to named modes; any other value, such as 5, displays as
                // "Unresolved (5)".
                TBLOK_UserMode.Text = sitb.Value == 0 ? "Bus mode" : sitb.Value == 1 ? "LCU mode" : sitb.Value == 2 ? "Panel mode" : $"Unresolved ({sitb.Value})";
            };

            // These eight values are kept as fields so that _FCommands can share one display
            // scaling. DontTouchTooltip is set on each of them.
            _Accel = new MsgToControlArgs("Accel", SDTB_Accel, null) { DontTouchTooltip = true };
            _Decel = new MsgToControlArgs("Decel", SDTB_Decel, null) { DontTouchTooltip = true };
            _EmrgDec = new MsgToControlArgs("EmrgDec", SDTB_EmrgDec, null) { DontTouchTooltip = true };
            _MaxPosErr = new MsgToControlArgs("MaxPosErr", SDTB_MaxPosErr, null) { DontTouchTooltip = true };
            _MaxVelErr = new MsgToControlArgs("MaxVelErr", SDTB_MaxVelErr, null) { DontTouchTooltip = true };
            _InTargetTol = new MsgToControlArgs("InTargetTol", SDTB_InTargetTol, null) { DontTouchTooltip = true };
            _RevPLim = new MsgToControlArgs("RevPLim", SDTB_RevPLim, null) { DontTouchTooltip = true };
            _FwdPLim = new MsgToControlArgs("FwdPLim", SDTB_FwdPLim, null) { DontTouchTooltip = true };
            _FCommands = new List<MsgToControlArgs>
            {
                _Accel,
                _Decel,
                _EmrgDec,
                _MaxPosErr,
                _MaxVelErr,
                _InTargetTol,
                _RevPLim,
                _FwdPLim,
            };
            // Kept as a field because Connect sets its scaling factor from the controller's
            // current-loop sample rate.
            _DualStuckTime = new MsgToControlArgs("DualStuckTime", SDTB_DualStuckTime, null);
            // Starts with the eight _FCommands entries, so DataControlsSync reads and writes them
            // along with the motor, encoder, dual-loop and protection parameters.
            _Commands = new List<MsgToControlArgs>(_FCommands)
            {
                new MsgToControlArgs("MotorType", CBOX_MotorType, null) { ComboBoxDefaultIndex = 5, ComboBoxUnknownIndex = 0},
                new MsgToControlArgs("PolePrs", SITB_PolePrs, null),
                new MsgToControlArgs("BrakeUsed", CHECKB_BrakeUsed, null),
                new MsgToControlArgs("CurrDir", CHECKB_InvertMotor, null) ,
                new MsgToControlArgs("StepInMotCurr", SITB_StepInMotCurr, null) ,
                new MsgToControlArgs("StepInPosCurr", SITB_StepInPosCurr, null) ,
                new MsgToControlArgs("StepBits", SITB_StepBits, null) ,
                new MsgToControlArgs("InTargetTime", SITB_InTargetTime, null) ,
                new MsgToControlArgs("ContCL", SITB_ContCL, null) ,
                new MsgToControlArgs("PeakCL", SITB_PeakCL, null) ,
                new MsgToControlArgs("DualLoopOn", CBOX_DualLoopOn, null) ,
                new MsgToControlArgs("DualLoopFact", SITB_DualLoopFact, null) ,
                new MsgToControlArgs("DualStuckVel", SITB_DualStuckVel, null),
                _DualStuckTime,
                new MsgToControlArgs("EncType", CBOX_EncType, null)
                {
                    ComboBoxDefaultIndex = 1, ComboBoxUnknownIndex = 0
                },
                new MsgToControlArgs("EncRes", SITB_EncRes, null),
                new MsgToControlArgs("EncAbsBits", SITB_EncAbsBits, null),
                new MsgToControlArgs("EncDir", CHECKB_EncDir, null),
                new MsgToControlArgs("EncAbsMB", SITB_EncAbsMB, null),
                new MsgToControlArgs("EncAbsOff", SITB_EncAbsOff, null),
                new MsgToControlArgs("AuxEncType", CBOX_AuxEncType, null)
                {
                    ComboBoxDefaultIndex = 1, ComboBoxUnknownIndex = 0
                },
                new MsgToControlArgs("AuxEncAbsBits", SITB_AuxEncAbsBits, null),
                new MsgToControlArgs("AuxEncDir", CHECKB_AuxEncDir, null),
                new MsgToControlArgs("AuxEncAbsMB", SITB_AuxEncAbsMB, null),
                new MsgToControlArgs("AuxEncAbsOff", SITB_AuxEncAbsOff, null),
                new MsgToControlArgs("StuckCurr", SITB_StuckCurr, null),
                new MsgToControlArgs("StuckVel", SITB_StuckVel, null),
                new MsgToControlArgs("StuckTime", SITB_StuckTime, null),
                new MsgToControlArgs("ProtectMask", _SITB_ProtectMask, null),
            };
        }
        char AxisChar => NumbersHelper.ToAxis(_SelectedAxisIdx);
        string AxisStr => NumbersHelper.ToAxisStr(_SelectedAxisIdx);
        /// <summary>
        /// Both modes come from the Dual Loop combo index: 1 is Aux. Encoder and 2 is Tacho,
        /// matching the combo item order in the XAML.
        /// </summary>
        bool AuxEncMode => CBOX_DualLoopOn.SelectedIndex == AuxEncIdx;
        bool TachoMode => CBOX_DualLoopOn.SelectedIndex == TachoIdx;


        /// <summary>
        /// Built over GRID_Main. It tracks whether any value was edited, clears the controls on
        /// disconnect and handles XML save and load.
        /// </summary>
        readonly ValidationHandler _Validation;

        readonly HomingRunner _HomingRunner = new HomingRunner();

        readonly AxisSetupSync _UPSync = new AxisSetupSync();
        readonly DataControlsSync _DCS = new DataControlsSync(ToolStr);
        readonly APISendWrapper _SetStuff = new APISendWrapper(true);
        readonly APISendWrapper _SetAInMode = new APISendWrapper(false);
        readonly APISendWrapper _SendSave = new APISendWrapper(true);
        readonly APISendWrapper _CheckState = new APISendWrapper(true);

        readonly MsgToControlArgs _DualStuckTime;

        readonly MsgToControlArgs _Accel;
        readonly MsgToControlArgs _Decel;
        readonly MsgToControlArgs _EmrgDec;
        readonly MsgToControlArgs _MaxPosErr;
        readonly MsgToControlArgs _MaxVelErr;
        readonly MsgToControlArgs _InTargetTol;
        readonly MsgToControlArgs _RevPLim;
        readonly MsgToControlArgs _FwdPLim;
        readonly List<MsgToControlArgs> _FCommands;
        readonly List<MsgToControlArgs> _StatusCommands;
        readonly List<MsgToControlArgs> _Commands;

        /// <summary>
        /// Polls _StatusCommands at the rate stored under the named setting.
        /// </summary>
        readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");

        /// <summary>
        /// These hidden boxes carry controller values that have no visible field of their own;
        /// ProtectMask is shown as two checkboxes instead.
        /// </summary>
        readonly SmartIntTextBox _SITB_ProtectMask = new SmartIntTextBox();
        readonly SmartIntTextBox _SITB_UserParam_10 = new SmartIntTextBox();
        readonly SmartIntTextBox _SITB_UserMode = new SmartIntTextBox();

        readonly List<Led> _MotorOnLeds;
        readonly List<Led> _AAxisLeds;
        readonly List<Led> _ComtStatLeds;

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Set while the code itself changes CBOX_Axis, so the selection handler skips its
        /// unsaved-changes prompt and reload.
        /// </summary>
        bool _IgnoreAxisChange = false;
        int _SelectedAxisIdx = 0;
        const string LastAxisIdx = "RenleBex_LastSelectedAxisIdx";
        const int TachoIdx = 2;
        const int AuxEncIdx = 1;
        const int AInPortIdx = 2;
        /// <summary>
        /// Bit 2 and bit 3 of ProtectMask, shown by CHECKB_ProtectMask_2 and CHECKB_ProtectMask_3.
        /// </summary>
        const int SpecEnMask = 4;
        const int AngleShadowMask = 8;
        const int AxisNameLen = 20;

        #endregion
        #region IMainTool
        /// <summary>
        /// Stops early, leaving the page disabled, when the controller's DualLoopOn maximum is
        /// below the Tacho index 2. Otherwise it fills the axis list, restores the last saved axis,
        /// starts status polling and registers the commands. It finally sets the selection, which
        /// triggers the first upload.
        /// </summary>
        public void Connect(string axis)
        {
            var param = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("DualLoopOn");
            if (param == null || param.MaxValue < TachoIdx)
            {
                PCSuiteControls.ModalDialogHandler.Instance.Force(ToolStr, "Tacho mode (DualLoopOn=2) not supported by connected controller.\nTool isn't operational.", EDialogTheme.Red);
                return;
            }

            // Clearing and refilling the items fires SelectionChanged, and the guard keeps that
            // from prompting or uploading.
            _IgnoreAxisChange = true;
            CBOX_Axis.Items.Clear();
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumOfServoAxes; i++)
            {
                CBOX_Axis.Items.Add(new ComboBoxItem() { Content = NumbersHelper.ToAxisStr(i) });
            }
            _IgnoreAxisChange = false;
            // A stored index outside the current axis count, for example 5 on a controller with 4
            // axes, falls back to 0.
            _SelectedAxisIdx = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(LastAxisIdx, 0);
            if (_SelectedAxisIdx < 0 || _SelectedAxisIdx >= CBOX_Axis.Items.Count)
                _SelectedAxisIdx = 0;
            _StatusHandler.Connect(AxisStr, _StatusCommands);
            _DCS.InitCommands(_Commands, null);

            _Validation.DataChanged = false;

            var rateHz = CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
            // The factor is samples per millisecond, for example 16000 Hz gives 16, shown with two
            // decimals.
            _DualStuckTime.Factor = new MsgToControlArgs.ScalingFactor(rateHz / 1000.0, "F02");
            // After Clear the index is -1, so this assignment always raises SelectionChanged.
            // DataChanged was just cleared, so the exit check passes and StartUploading runs.
            CBOX_Axis.SelectedIndex = _SelectedAxisIdx;
        }
        public void Disconnect()
        {
            Enabled = false;
            _Validation.CleanAllControls();
            _StatusHandler.Disconnect(true);
        }
        public void AxisChanged(string axis)
        {
        }
        public bool DoShowAxisCombo()
        {
            return false;
        }
        public bool DoShowCommunicationCombo()
        {
            return true;
        }
        public bool DoShowGeneralButtons()
        {
            return true;
        }
        public bool IsAllowedConnected()
        {
            return true;
        }
        /// <summary>
        /// Asks only when edits exist; answering No keeps the user on the page.
        /// </summary>
        public bool IsCanExitPage()
        {
            return !IsDataChanged() || ModalDialogHandler.Instance.Show(ToolStr, "Are you sure you wish to lose your changes?", EDialogTheme.Red, "Yes", "No");
        }
        public bool IsDataChanged()
        {
            return _Validation.DataChanged;
        }
        public void ViewChanged(string newView)
        {
        }
        #endregion
        #region UI & Events

        /// <summary>
        /// If the user keeps unsaved edits, the combo is reset to the previous axis under the
        /// guard, so this handler does not run again. Otherwise the choice is stored, the host and
        /// status polling are moved to the new axis and its setup is read.
        /// </summary>
        private void CBOX_Axis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IgnoreAxisChange)
                return;
            if (!IsCanExitPage())
            {
                _IgnoreAxisChange = true;
                CBOX_Axis.SelectedIndex = _SelectedAxisIdx;
                _IgnoreAxisChange = false;
            }
            else
            {
                _SelectedAxisIdx = CBOX_Axis.SelectedIndex;
                SettingsHandler.Instance.SetSettingsData(LastAxisIdx, CBOX_Axis.SelectedIndex.ToString());
                OnRequestAxisChange?.Invoke(AxisStr);
                _StatusHandler.Axis = AxisStr;

                StartUploading();
            }
        }

        #endregion
        #region State Machine

        void StartUploading()
        {
            Enabled = false;
            _UPSync.Upload(AxisChar);
        }
        /// <summary>
        /// Runs when AxisSetupSync finishes reading. Invalid stored values are corrected on the
        /// controller first: a display factor of 0 becomes 1, and a decimal-point index outside
        /// 0..3 becomes 3, which the message reports as 4 digits.
        /// </summary>
        void DoneUploadUP()
        {
            var dset = _UPSync.AxisSetupData;

            if (dset.DUUFactor == 0)
            {
                dset.DUUFactor = 1;
                ModalDialogHandler.Instance.AddToHistory(ToolStr, $"Display Factor can't be Zero, setting to '{dset.DUUFactor}'!", EDialogTheme.Red);
                _SetStuff.SendMessageAsIs($"{AxisChar}UserParam[51]={Helper.FloatToInt(dset.DUUFactor)}");
            }
            if (dset.DDPoint < 0 || dset.DDPoint > 3)
            {
                dset.DDPoint = 3;
                ModalDialogHandler.Instance.AddToHistory(ToolStr, $"Invalid #dig. after decimal point, setting to '{dset.DDPoint + 1}'!", EDialogTheme.Red);
                _SetStuff.SendMessageAsIs($"{AxisChar}UserParam[54]={dset.DDPoint}");
            }

            // The values are copied into the controls on the UI thread. DataControlsSync then
            // starts there, after the user units are set, so the motion values arrive already
            // scaled.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                SITB_HFastVel.Value = dset.HFastVel;
                SITB_HFineVel.Value = dset.HFineVel;
                SetCBoxIndex(CBOX_HSearchDir, dset.HSearchDir);
                SetCBoxIndex(CBOX_HFinalDir, dset.HFinalDir);
                SetCBoxIndex(CBOX_HIndexDir, dset.HIndexDir);
                SITB_HMaxSrchTSec.Value = dset.HMaxSrchTSec;
                SetCBoxIndex(CBOX_HType, dset.HType);
                SITB_HPosition.Value = dset.HPosition;
                SITB_HMoveAbs.Value = dset.HMoveAbs;
                SetCBoxIndex(CBOX_HUnits, dset.HUnits);
                SetCBoxIndex(CBOX_MapType, dset.MapType);
                CHECKB_SpcAbsEncUsed.IsChecked = dset.SpcAbsEncUsed;
                SDTB_AuxAbsEncFact.Value = dset.AuxAbsEncFact;
                SDTB_DUUFactor.Value = dset.DUUFactor;
                CHECKB_SpcOvrlpAbsPos.IsChecked = dset.SpcOvrlpAbsPos;
                SetCBoxIndex(CBOX_DFormat, dset.DFormat);
                SetCBoxIndex(CBOX_DDPoint, dset.DDPoint);
                CHECKB_AxisIsActive.IsChecked = dset.AxisIsActive;
                CHECKB_MotorOff.IsChecked = dset.MotorOff;
                SetCBoxIndex(CBOX_DUUType, dset.DUUType);
                SDTB_MaxSpeed.Value = dset.MaxSpeed;
                TBOX_AxisName.Text = dset.AxisName;
                UpdateUserUnits();

                _DCS.StartUploading(AxisStr);
            }));
        }
        /// <summary>
        /// Final upload stage. It splits ProtectMask into its two checkboxes: a mask of 12 checks
        /// both, while 4 checks only the first. It then refreshes the dual-loop view and re-enables
        /// the page with no pending changes.
        /// </summary>
        void DoneUploading(object sender, SimpleEvent_EventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CHECKB_ProtectMask_2.IsChecked = (_SITB_ProtectMask.Value & SpecEnMask) > 0;
                CHECKB_ProtectMask_3.IsChecked = (_SITB_ProtectMask.Value & AngleShadowMask) > 0;
                RefreshDualLoopOn();
            }));
            ClearDataChanged();
        }
        /// <summary>
        /// The last item of each of these combos is "Unknown". Any value below 0, or at or beyond
        /// that last index, selects it; for example HType 3 or 7 on the four-item homing combo both
        /// show Unknown.
        /// </summary>
        void SetCBoxIndex(ComboBox cbox, int val)
        {
            if (val < 0 || val >= cbox.Items.Count - 1)
                cbox.SelectedIndex = cbox.Items.Count - 1;
            else
                cbox.SelectedIndex = val;
        }
        /// <summary>
        /// Refused while any motor LED is lit, on any axis. After validation the homing and display
        /// fields are copied into AxisSetupData, and the actual writes wait for the _CheckState
        /// reply.
        /// </summary>
        void StartDownloading(bool needDualLoopSetup)
        {
            if (_MotorOnLeds.Any(d => d.LedColor != Brushes.Transparent))
            {
                PCSuiteControls.ModalDialogHandler.Instance.Show(ToolStr, "Setup can't be applied while any axis motor is ON", EDialogTheme.Red,"","");
                return;
            }
            if (!ValidateParams())
                return;
            _NeedDualLoopSetup = needDualLoopSetup;
            Enabled = false;
            _UPSync.AxisSetupData.HFastVel = SITB_HFastVel.Value;
            _UPSync.AxisSetupData.HFineVel = SITB_HFineVel.Value;
            _UPSync.AxisSetupData.HSearchDir = CBOX_HSearchDir.SelectedIndex;
            _UPSync.AxisSetupData.HFinalDir = CBOX_HFinalDir.SelectedIndex;
            _UPSync.AxisSetupData.HIndexDir = CBOX_HIndexDir.SelectedIndex;
            _UPSync.AxisSetupData.HMaxSrchTSec = SITB_HMaxSrchTSec.Value;
            _UPSync.AxisSetupData.HType = CBOX_HType.SelectedIndex;
            _UPSync.AxisSetupData.HPosition = SITB_HPosition.Value;
            _UPSync.AxisSetupData.HMoveAbs = SITB_HMoveAbs.Value;
            _UPSync.AxisSetupData.HUnits = CBOX_HUnits.SelectedIndex;
            _UPSync.AxisSetupData.MapType = CBOX_MapType.SelectedIndex;
            _UPSync.AxisSetupData.SpcAbsEncUsed = CHECKB_SpcAbsEncUsed.IsChecked == true;
            _UPSync.AxisSetupData.AuxAbsEncFact = SDTB_AuxAbsEncFact.Value;
            _UPSync.AxisSetupData.DUUFactor = SDTB_DUUFactor.Value;
            _UPSync.AxisSetupData.SpcOvrlpAbsPos = CHECKB_SpcOvrlpAbsPos.IsChecked == true;
            _UPSync.AxisSetupData.DFormat = CBOX_DFormat.SelectedIndex;
            _UPSync.AxisSetupData.DDPoint = CBOX_DDPoint.SelectedIndex;
            _UPSync.AxisSetupData.AxisIsActive = CHECKB_AxisIsActive.IsChecked == true;
            _UPSync.AxisSetupData.MotorOff = CHECKB_MotorOff.IsChecked == true;
            _UPSync.AxisSetupData.DUUType = CBOX_DUUType.SelectedIndex;
            _UPSync.AxisSetupData.MaxSpeed = SDTB_MaxSpeed.Value;
            _UPSync.AxisSetupData.AxisName = TBOX_AxisName.Text;
            // The reply goes to ContinueDownload, which decides whether the download may proceed.
            _CheckState.SendMessage("A", "GenData[20]");
        }
        /// <summary>
        /// The dialog text ties the reply "666" to the setup being read by the Panel PC, so the
        /// apply is dropped and the page re-enabled. Any other reply starts the AxisSetupSync
        /// download.
        /// </summary>
        void ContinueDownload(object sender, SyvaZoEventArgs e)
        {
            if (e.MsgReceived == "666")
            {
                PCSuiteControls.ModalDialogHandler.Instance.Show(ToolStr, "Setup parameters are being READ by the Panel PC.\nPlease allow completion before applying new parameters.", EDialogTheme.Red,"","");
                Enabled = true;
                return;
            }
            _UPSync.Download(AxisChar);
        }
        /// <summary>
        /// User units are recomputed from the just-written factor and format. The two checkboxes
        /// are then merged into ProtectMask before DataControlsSync sends it: for example, 13 with
        /// the first box cleared becomes 9.
        /// </summary>
        void DoneDownloadUP()
        {
            UpdateUserUnits();

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                bool? protectMask1 = CHECKB_ProtectMask_2.IsChecked;
                if (protectMask1 == true)
                    _SITB_ProtectMask.Value |= SpecEnMask;
                else
                    _SITB_ProtectMask.Value &= ~SpecEnMask;
                bool? protectMask2 = CHECKB_ProtectMask_3.IsChecked;
                if (protectMask2 == true)
                    _SITB_ProtectMask.Value |= AngleShadowMask;
                else
                    _SITB_ProtectMask.Value &= ~AngleShadowMask;
            }));
            _DCS.StartDownloading(AxisStr, true);
        }
        /// <summary>
        /// Each failed check marks the field red and throws; the catch shows the message and
        /// returns false. Motion values are multiplied by the display factor and compared with the
        /// controller's limits for that mnemonic, and every value out of range is collected into
        /// one message.
        /// </summary>
        bool ValidateParams()
        {
            try
            {
                if (TBOX_AxisName.Text.Length == 0 || TBOX_AxisName.Text.Length > AxisNameLen)
                {
                    TBOX_AxisName.Foreground = Brushes.Red;
                    throw new Exception($"'Axis Name': length is 1 to {AxisNameLen} characters");
                }
                if (!CommonStrings.IsStringAlphaNumeric(TBOX_AxisName.Text))
                {
                    TBOX_AxisName.Foreground = Brushes.Red;
                    throw new Exception("'Axis Name': Only alpha-numeric, whitespace and underscore are allowed");
                }
                if (SDTB_DUUFactor.Value == 0)
                {
                    SDTB_DUUFactor.Foreground = Brushes.Red;
                    throw new Exception("'Display Factor' can't be '0'");
                }
                string err = "";
                foreach (var d in _FCommands)
                {
                    var sdtb = d.UiControl as SmartDoubleTextBox;
                    var displayFactor = SDTB_DUUFactor.Value;
                    var calc = sdtb.Value * displayFactor;
                    var msgData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(d.Message);
                    if (calc > msgData.MaxValue || calc < msgData.MinValue)
                    {
                        err += $"\n'{msgData.Mnemonic}'; range: [{msgData.MinValue / displayFactor} --> {msgData.MaxValue / displayFactor}]";
                        sdtb.SetErrorForeground();
                    }
                }
                if (!string.IsNullOrEmpty(err))
                    throw new Exception("The following parameter(s) are out of range:" + err);
                return true;
            }
            catch (Exception exc)
            {
                PCSuiteControls.ModalDialogHandler.Instance.Show(ToolStr, exc.Message, EDialogTheme.Red,"","");
                return false;
            }
        }
        /// <summary>
        /// Last download stage. When the Dual Loop Setup button started the apply, it then asks the
        /// host to navigate, passing the DualLoopOn index as a string.
        /// </summary>
        void DoneDownloading(object sender, SimpleEvent_EventArgs e)
        {
            ClearDataChanged();
            if (_NeedDualLoopSetup)
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => OnRequestToolNavigation?.Invoke(CBOX_DualLoopOn.SelectedIndex.ToString())));
        }
        /// <summary>
        /// InHoming disables Start Homing until the runner's OnDone resets it.
        /// </summary>
        void StartHoming()
        {
            InHoming = true;
            _HomingRunner.StartSearch(AxisChar);
        }
        /// <summary>
        /// Cancel Homing is only visible while UserParam[10] reports homing; this asks the runner
        /// to stop the search on the selected axis.
        /// </summary>
        void CancelHoming()
        {
            InHoming = true;
            _HomingRunner.StopSearch(AxisChar);
        }
        /// <summary>
        /// Only values that pass validation are written to the chosen XML file; an empty path means
        /// the dialog was cancelled.
        /// </summary>
        void SaveToFile()
        {
            if (!ValidateParams())
                return;
            string path = BrowseDlgHelper.GetFileSave("XML file|*.xml", "RenleBex_SaveFileDir");
            if (!string.IsNullOrEmpty(path))
                _Validation.SaveToXML(path);
        }
        /// <summary>
        /// Asks first only when there are unsaved edits. The loaded values go into the controls and
        /// are not sent until Apply.
        /// </summary>
        void LoadFromFile()
        {
            if (IsDataChanged() && !ModalDialogHandler.Instance.Show(ToolStr, $"Loading data from file will overwrite all unsaved changes.\nContinue?", EDialogTheme.Red, "Yes", "Cancel"))
                return;
            string path = BrowseDlgHelper.GetFileOpen("XML file|*.xml", "RenleBex_LoadFileDir");
            if (!string.IsNullOrEmpty(path))
                _Validation.LoadFromXML(path);
        }

        bool _NeedDualLoopSetup = false;
        /// <summary>
        /// Returns while the combo has no selection, such as before the first upload. Aux. Encoder
        /// and Tacho both show the aux-encoder and stuck-detection groups and the Dual Loop Setup
        /// button, while the analog input and absolute aux option appear only in Tacho.
        /// </summary>
        void RefreshDualLoopOn()
        {
            if (CBOX_DualLoopOn.SelectedIndex < 0)
                return;
            CHECKB_SpcAbsEncUsed.Visibility = TachoMode ? Visibility.Visible : Visibility.Collapsed;
            SP_DualLoopOn.Visibility = TachoMode ? Visibility.Visible : Visibility.Collapsed;
            DP_DualLoopRatio.Visibility = TachoMode ? Visibility.Collapsed : Visibility.Visible;
            BTN_NavToCalibr.Visibility = TachoMode || AuxEncMode ? Visibility.Visible : Visibility.Collapsed;
            SP_DualStuck.Visibility = TachoMode || AuxEncMode ? Visibility.Visible : Visibility.Collapsed;
            SP_AuxEnc.Visibility = TachoMode || AuxEncMode ? Visibility.Visible : Visibility.Collapsed;
            RefreshParamsVis();
            // The absolute aux encoder option applies only in Tacho mode, so it is cleared in the
            // other modes.
            if (!TachoMode)
                CHECKB_SpcAbsEncUsed.IsChecked = false;
            
            // Analog input 2 is set on every call: 0 outside Tacho, otherwise a per-axis bit plus
            // 9. For axis index 0 that is 65536 + 9 = 65545, and for index 1 it is 131081.
            int typ1 = 1 << (16 + NumbersHelper.ToAxisIdx(AxisChar));
            int typ2 = 9;
            _SetAInMode.SendMessage(AxisStr, $"AInMode[{AInPortIdx}]={(TachoMode ? typ1 + typ2 : 0)}");
        }

        /// <summary>
        /// The aux parameters show in Aux. Encoder mode, or in Tacho with the absolute aux encoder
        /// checked. The overlap option also shows when the main encoder type is absolute.
        /// </summary>
        void RefreshParamsVis()
        {
            var spcEncOn = TachoMode && CHECKB_SpcAbsEncUsed.IsChecked == true;
            SP_AuxEncParams.Visibility = spcEncOn || AuxEncMode ? Visibility.Visible : Visibility.Collapsed;
            CHECKB_SpcOvrlpAbsPos.Visibility = spcEncOn || CommonStrings.IsAbsEnc(CBOX_EncType.SelectedIndex) ? Visibility.Visible : Visibility.Collapsed;
            DP_AuxAbsEncFact.Visibility = spcEncOn ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// All eight motion values share one scaling factor built from the display factor and
        /// format in AxisSetupData, which must therefore be current before this runs.
        /// </summary>
        void UpdateUserUnits()
        {
            var dset = _UPSync.AxisSetupData;
            var sf = new MsgToControlArgs.ScalingFactor(dset.DUUFactor, dset.DFormatStr);
            foreach (var cmd in _FCommands)
                cmd.Factor = sf;
        }

        double _PrevFactor = 1;
        /// <summary>
        /// Rescales the displayed values so that the value times the factor, which ValidateParams
        /// checks, stays the same. For example, going from factor 1 to 2 gives a ratio of 0.5, and
        /// an Accel of 100 shows as 50. A factor of 0 is ignored and leaves _PrevFactor unchanged.
        /// </summary>
        void OnFactorChanged(SmartDoubleTextBox obj)
        {
            if (SDTB_DUUFactor.Value == 0)
                return;
            var ratio = _PrevFactor / SDTB_DUUFactor.Value;
            _PrevFactor = SDTB_DUUFactor.Value;
            foreach (var cmd in _FCommands)
            {
                if (cmd.UiControl is SmartDoubleTextBox sdtb)
                    sdtb.Value *= ratio;
            }
        }
        /// <summary>
        /// The change flag is cleared on the UI thread, and then the page is re-enabled. This is
        /// reached from completion handlers that may run off that thread.
        /// </summary>
        void ClearDataChanged()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                _Validation.ClearDataChanged();
            }));
            Enabled = true;
        }

        /// <summary>
        /// Leaving for another tool asks about unsaved edits first, and choosing No cancels the
        /// navigation.
        /// </summary>
        void RequestToolNavigation(string tool)
        {
            if (tool != ToolStr && !IsCanExitPage())
                return;
            OnRequestToolNavigation?.Invoke(tool);
        }
        /// <summary>
        /// Any failed transfer or send ends here; the page is re-enabled so the user can retry.
        /// </summary>
        void OnError(string err)
        {
            Enabled = true; PCSuiteControls.ModalDialogHandler.Instance.Show(ToolStr, $"Failed: " + err, EDialogTheme.Red,"","");
        }
        #endregion
    }
}
