/*
 * Controls one axis from a panel: absolute moves to one of two targets, relative moves, jogging,
 * motor on/off and stop. A motion button disables the control and starts an asynchronous chain.
 * That chain runs a motion-status query (or jog preliminaries), downloads the edited fields, sends
 * the targets and starts the move, each step fired by the previous service's completion event.
 * Shared fields hold the mode, direction, target and repetition choice between steps. Completion
 * or any error re-enables the control.
 */
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using GeneralServices.MUI_Units;
using MotionLib;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ToolsLib.Machine
{
    public partial class AxisMotion : UserControl
    {
        #region Properties and Constructor Stuff

        /// <summary>
        /// Axis name sent with every service call and upload. Set it before SetupData, which passes
        /// it to the sliders, and before Connect.
        /// </summary>
        public string Axis { get; set; }

        public AxisMotion()
        {
            this.InitializeComponent();

            #region Button Handlers
            
            // The number selects SDTB_Target1 or SDTB_Target2 later in SendTargetHandler. The flag
            // chooses PTP_Rep instead of PTP when the move starts.
            BTN_Go_1.Click += (s, e) => MoveAbsolute(1, false);
            BTN_Go_2.Click += (s, e) => MoveAbsolute(2, false);
            BTN_Go_1_Rep.Click += (s, e) => MoveAbsolute(1, true);
            BTN_Go_2_Rep.Click += (s, e) => MoveAbsolute(2, true);

            BTN_Fwd.Click += (s, e) => MoveRelative(true, false);
            BTN_Back.Click += (s, e) => MoveRelative(false, false);
            BTN_FwdRep.Click += (s, e) => MoveRelative(true, true);
            BTN_BackRep.Click += (s, e) => MoveRelative(false, true);

            // Motor and stop commands go straight to the service without disabling the control or
            // waiting for a completion event.
            BTN_MotorOn.Click += (s, e) => _SendMotionCmd.MotorOn(Axis);
            BTN_MotorOff.Click += (s, e) => _SendMotionCmd.MotorOff(Axis);

            BTN_Stop.Click += (s, e) => _SendMotionCmd.Stop(Axis);
            BTN_StopRep.Click += (s, e) => _SendMotionCmd.StopRepetitive(Axis);

            BTN_JogFwrd.Click += (s, e) => StartJog(true);
            BTN_JogBack.Click += (s, e) => StartJog(false);

            // Fetches the controller's current position reference and writes it into the chosen
            // target field.
            BTN_SetTrg_1.Click += (s, e) => SetTargetByController(1);
            BTN_SetTrg_2.Click += (s, e) => SetTargetByController(2);

            #endregion

            // The callback sets IsDataChanged. The upload-end and finish handlers clear it again.
            _DataControlsSync = new DataControlsSync(User.ToolNameL,
                new Action(() => IsDataChanged = true));
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            // A download is started only from the motion paths, so its completion is where a
            // pending move continues.
            _DataControlsSync.DownloadEndedEvent += ContinueBeginMotion;
            _DataControlsSync.ErrorEvent += ErrorEventHandler;

            // Every service reports errors to the same handler, which ends whatever chain is
            // running by re-enabling the control.
            _GetMotionStat.ErrorEvent += ErrorEventHandler;
            _GetMotionStat.ServiceEndedEvent += GotMotionStat;

            _SendTarget.ErrorEvent += ErrorEventHandler;
            _SendTarget.ServiceEndedEvent += SendTargetHandler;

            _MoveHandler.ErrorEvent += ErrorEventHandler;
            _MoveHandler.MotionStartedEvent += FinishAction;

            _JogMotionHandler.OnPrelimFinished += OnJogPrelimFinished;
            // Jog callbacks are adapted to the shared handlers' sender/args signature.
            _JogMotionHandler.OnBeginSent += new Action(() => FinishAction(this, new SimpleEvent_EventArgs()));
            _JogMotionHandler.OnError += err => ErrorEventHandler(this, new SimpleEvent_EventArgs(err));

            _GetTargets.ServiceEndedEvent += GotTarget;
        }
        #endregion

        //---------------------------------------------------------------------
        public void SetPtpOrJog(bool isPTP)
        {
            // In PTP mode speed cannot go below zero. In jog mode the slider runs from -SliderMax
            // up, and its sign carries the direction (see OnJogPrelimFinished).
            if (isPTP)
            {
                CTRL_Speed.SliderMin = 0;

                SP_JogButtons.Visibility = Visibility.Collapsed;

                SP_Units.Visibility = Visibility.Visible;
                SP_Ptp.Visibility = Visibility.Visible;

                BTN_StopRep.Visibility = Visibility.Visible;

                SP_PtpButtons.Visibility = Visibility.Visible;
            }
            else
            {
                CTRL_Speed.SliderMin = -ParamSlider.SliderMax;

                SP_Units.Visibility = Visibility.Collapsed;
                SP_Ptp.Visibility = Visibility.Collapsed;

                // Hidden rather than Collapsed keeps the layout space, so the panel does not shift
                // when switching modes.
                BTN_StopRep.Visibility = Visibility.Hidden;

                SP_PtpButtons.Visibility = Visibility.Hidden;
                SP_JogButtons.Visibility = Visibility.Visible;
            }
        }
        //---------------------------------------------------------------------
        public bool IsShowMotionButtons
        {
            set
            {
                // Both panels are always shown or hidden together.
                SP_MotionButtons.Visibility = SP_MotorAndJogButtons.Visibility =
                    (value ? Visibility.Visible : Visibility.Hidden);
            }
        } 
        //---------------------------------------------------------------------
        public void Connect()
        {
            // Input stays blocked until UploadEndedEventHandler (or an error) re-enables the
            // control. Reads _SetupData, so SetupData must already be set.
            this.IsEnabled = false;

            SDTB_Target1.DecPlaces = _SetupData.Pos.DecPlaces;
            SDTB_Target2.DecPlaces = _SetupData.Pos.DecPlaces;
            SDTB_RelDist.DecPlaces = _SetupData.Pos.DecPlaces;

            CTRL_Speed.RefreshActuals();
            CTRL_Accel.RefreshActuals();

            // Built from the reciprocal of Pos.Factor. Elsewhere in this class, raw counts are
            // multiplied by Factor for display, and displayed values are divided by Factor to get
            // counts.
            MsgToControlArgs.ScalingFactor factor = new MsgToControlArgs.ScalingFactor(
                1 / _SetupData.Pos.Factor, _SetupData.Pos.DecPlacesStr);

            // Cleared so repeated Connect calls do not add duplicate entries.
            _Commands.Clear();
            // The repeat wait is not scaled, unlike the three position fields.
            _Commands.Add(new MsgToControlArgs("RptWait", SITB_RepWait));
            
            _Commands.Add(new MsgToControlArgs("Targets[1]", SDTB_Target1)
            { Factor = factor, DontTouchTooltip = true });
            
            _Commands.Add(new MsgToControlArgs("Targets[2]", SDTB_Target2)
            { Factor = factor, DontTouchTooltip = true });

            // Targets[3] holds the relative distance used by MoveRelative.
            _Commands.Add(new MsgToControlArgs("Targets[3]", SDTB_RelDist)
            { Factor = factor, DontTouchTooltip = true });

            _DataControlsSync.InitCommands(_Commands, null);
            // The upload runs asynchronously and ends in UploadEndedEventHandler.
            _DataControlsSync.StartUploading(Axis);
        }
        //---------------------------------------------------------------------
        public void Disconnect()
        {
            _DataControlsSync.ClearControls();
            IsDataChanged = false;
        }
        #region Called from button calls
        //---------------------------------------------------------------------
        private void SetTargetByController(int targetNum)
        {
            // Stored because the reply arrives later in GotTarget, which needs to know which field
            // to fill.
            _TargetNum = targetNum;

            _GetTargets.SendMessage(Axis, "PosRef");
        }
        //---------------------------------------------------------------------
        private void GotTarget(object sender, SyvaZoEventArgs args)
        {
            int val;
            // A failed parse leaves val at 0, so an unreadable reply writes 0 to the field. A
            // reply of "1000" with Factor 0.001 gives 1.0.
            int.TryParse(args.MsgReceived, out val);

            double factoredVal = val * _SetupData.Pos.Factor;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                (_TargetNum == 1 ? SDTB_Target1 : SDTB_Target2).Value = factoredVal;
            }));
        }
        //---------------------------------------------------------------------
        private enum ContinueMotion { PTPAbsolute, PTPRelative, Jogging };
        /// <summary>
        /// Records the mode for ContinueBeginMotion and SendTargetHandler, then starts the chain by
        /// checking motion status. The answer arrives in GotMotionStat.
        /// </summary>
        private void MoveAbsolute(int targetNumber, bool isRepetitive)
        {
            _AbsTargetIndex = targetNumber;
            _IsRepetitive = isRepetitive;
            _MotionMode = ContinueMotion.PTPAbsolute;
            this.IsEnabled = false;
            _GetMotionStat.GetMotionStat(Axis);
        }
        //---------------------------------------------------------------------
        private void MoveRelative(bool isForward, bool isRepetitive)
        {
            // A zero distance is rejected before any state changes, so the control stays enabled
            // and no service is called.
            if (SDTB_RelDist.Value == 0)
            {
                ModalDialogHandler.Instance.Show(User.ToolNameL, "Can’t perform relative motion of zero distance.");
                return;
            }

            _IsForward = isForward;
            _IsRepetitive = isRepetitive;
            _MotionMode = ContinueMotion.PTPRelative;
            this.IsEnabled = false;
            _GetMotionStat.GetMotionStat(Axis);
        }
        //---------------------------------------------------------------------
        private void StartJog(bool isForward)
        {
            // Reset so a value left over from an earlier jog is not used if the preliminary step
            // fails.
            _NeedJogBegin = false;
            _IsForward = isForward;
            _MotionMode = ContinueMotion.Jogging;
            this.IsEnabled = false;
            _JogMotionHandler.GetJogMotionPrelim(Axis);
        }
        #endregion

        #region Continue Buttons band functions
        //---------------------------------------------------------------------
        private void GotMotionStat(object sender, SyvaZoEventArgs e)
        {
            // Any reply other than "0" aborts the move with the PTP error text and re-enables the
            // control. Only the two PTP paths reach here.
            if (e.MsgReceived != "0")
            {
                string msg = MoveHandling.GetErrStr("PTP");

                ErrorEventHandler(this, new SimpleEvent_EventArgs(msg));
                return;
            }

            if (_MotionMode == ContinueMotion.PTPRelative)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // Forces the distance sign to match the button. Back with 5.0 becomes -5.0,
                    // and Fwd with -5.0 becomes 5.0. A matching sign is left alone. This runs on
                    // the UI thread before the download, so the new sign is what gets sent.
                    if ((_IsForward && SDTB_RelDist.Value < 0) ||
                    (!_IsForward && SDTB_RelDist.Value > 0))
                        SDTB_RelDist.Value *= -1;
                }));
            }

            // Its completion raises DownloadEndedEvent, which calls ContinueBeginMotion.
            _DataControlsSync.StartDownloading(Axis, false);
        }
        //---------------------------------------------------------------------
        private void OnJogPrelimFinished(bool isNeedBeginJog)
        {
            _NeedJogBegin = isNeedBeginJog;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // Same sign rule as the relative distance, applied to the jog speed. With Back and
                // a speed of 40 the slider becomes -40 before the download.
                if ((_IsForward && CTRL_Speed.SliderValue < 0) ||
                    (!_IsForward && CTRL_Speed.SliderValue > 0))
                {
                    CTRL_Speed.SliderValue *= -1;
                }
            }));
            _DataControlsSync.StartDownloading(Axis, false);
        }
        //--------------------------------------------------------------------
        private void ContinueBeginMotion(object sender, SimpleEvent_EventArgs e)
        {
            switch (_MotionMode)
            {
                case ContinueMotion.PTPAbsolute:
                    // Absolute mode first zeroes the relative target. Its completion in
                    // SendTargetHandler then sends the absolute target.
                    _SendTarget.SetRelTrgt(Axis, 0);
                    break;

                case ContinueMotion.PTPRelative:
                    // The relative distance, already signed by GotMotionStat, is converted to raw
                    // counts and sent. Its completion starts the move.
                    _SendTarget.SetRelTrgt(Axis, GetNotScaledParam(SDTB_RelDist, _SetupData.Pos.Factor));
                    break;

                case ContinueMotion.Jogging:

                    // When the preliminary step reported no begin is needed, the chain ends here
                    // without sending a jog start.
                    if (_NeedJogBegin) _JogMotionHandler.StartJogMotion(Axis);
                    else FinishAction(sender, e);
                    break;
            }
        } 
        //---------------------------------------------------------------------
        private void SendTargetHandler(object sender, SyvaZoEventArgs e)
        {
            // Sends the absolute target only after a RelTrgt completion in absolute mode. Any
            // other completion, including the relative-mode one, starts the move, which ends in
            // FinishAction via MotionStartedEvent.
            if (e.MsgSent.Contains("RelTrgt") && _MotionMode == ContinueMotion.PTPAbsolute)
            {
                // The stored index picks the field: 1 means SDTB_Target1, anything else
                // SDTB_Target2.
                int absTargetPos = GetNotScaledParam(_AbsTargetIndex == 1 ? SDTB_Target1 : SDTB_Target2, _SetupData.Pos.Factor);

                _SendTarget.SetAbsTrgt(Axis, absTargetPos);
            }
            else _MoveHandler.Start(Axis, _IsRepetitive ? EMotionMode.PTP_Rep : EMotionMode.PTP);
        }
        //---------------------------------------------------------------------
        private int GetNotScaledParam(SmartDoubleTextBox sdtb, double factor)
        {
            double scaledParam = 0;
            // Invoke blocks until the UI thread has read the value, so scaledParam is set before
            // the division.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                scaledParam = sdtb.Value;
            }));
            // Divides by Factor and rounds: 2.5 with Factor 0.001 gives 2500. Math.Round sends
            // exact halves to the even integer.
            return (int)Math.Round(scaledParam / factor);
        }
        //---------------------------------------------------------------------
        #endregion
        //---------------------------------------------------------------------
        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
            }));
            // Values just uploaded from the controller count as unchanged.
            IsDataChanged = false;
        }
        //---------------------------------------------------------------------
        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
            }));

            // Shown after re-enabling, so the panel is usable once the dialog closes.
            ModalDialogHandler.Instance.Show(User.ToolNameL, e.Message);
        }
        //---------------------------------------------------------------------
        private void FinishAction(object sender, SimpleEvent_EventArgs e)
        {
            // End of every successful motion chain. The values just downloaded now match the
            // controller, so the changed flag is cleared.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
            }));
            IsDataChanged = false;
        }
        //---------------------------------------------------------------------
        public MUI_AxisSetup SetupData
        {
            set
            {
                // Must be set after Axis and before Connect, which reads Pos.Factor and
                // Pos.DecPlaces from it.
                _SetupData = value;

                TBLOCK_PosUnits.Text = value.Pos.Units;

                CTRL_Speed.SetProps(Axis, "Speed", "MaxVel", value.Speed);
                CTRL_Accel.SetProps(Axis, "Accel", "MaxAcc", value.Accel);
            }
        }
        //---------------------------------------------------------------------
        public bool IsDataChanged { get; private set; }

        #region *** Private data members ***
        MUI_AxisSetup _SetupData;
        /// <summary>
        /// Rebuilt by each Connect and handed to _DataControlsSync.
        /// </summary>
        readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();
        readonly APISendWrapper _GetTargets = new APISendWrapper(true);
        readonly MotionGeneralServices _SendMotionCmd = new MotionGeneralServices();
        /// <summary>
        /// Separate instances keep the completion routing apart. Status replies go to
        /// GotMotionStat, target replies go to SendTargetHandler, and _SendMotionCmd has no
        /// completion handler.
        /// </summary>
        readonly MotionGeneralServices _GetMotionStat = new MotionGeneralServices();
        readonly MotionGeneralServices _SendTarget = new MotionGeneralServices();
        readonly MoveHandling _MoveHandler = new MoveHandling();
        readonly JogMotionHandler _JogMotionHandler = new JogMotionHandler();
        readonly DataControlsSync _DataControlsSync;
        /// <summary>
        /// Chain state shared by the handlers. The control is disabled while a chain runs, so a
        /// second button press cannot overwrite these values mid-sequence.
        /// </summary>
        ContinueMotion _MotionMode;
        int _TargetNum, _AbsTargetIndex;
        bool _IsRepetitive, _IsForward, _NeedJogBegin;
        #endregion
    }
}
