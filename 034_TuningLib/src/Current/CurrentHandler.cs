/*
 * Runs the current-loop page's operations as chains of asynchronous controller requests, where
 * each completion callback starts the next step. Closed-loop apply, open-loop apply and auto-tune
 * all pass through StartApplyCommand. It validates the UI, reads AmpType, ControlMode, OpenLoopOn
 * and MotorType, downloads every page parameter, and then branches on the stored _Operation in the
 * download-ended handler. Refresh runs an optional predefined-injection check before uploading.
 * Auto-tune measures costs on a background task that blocks on one shared ManualResetEvent, which
 * the send callbacks set after storing any error in _NmCycleError. Every path ends in OnDone or
 * ErrorEventHandler, and both clear InAutoPI and raise OnOperationEnded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DataRecLib.Models;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.Optimization;
using GeneralComms;
using GeneralServices;
using TuningLib;
using PCSuiteControls;
using CharterLib;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using PCSuiteCommons;
using StatusesLib;
using MotionLib;
using AlgorithmsWrapper;
using System.Windows.Controls;
using DeviceCommunicationNs.Devices.AlvaDor_NS;

namespace TuningLib.Current
{
    /// <summary>
    /// Serves as DataContext of the three page views and owns every sender the page uses. The views
    /// reach it through the ICommand properties and through the auto-tune button handlers wired in
    /// the constructor.
    /// </summary>
    public class CurrentHandler : ISnapshotPage, INotifyPropertyChanged
    {
        /// <summary>
        /// OnOperationEnded fires from OnDone and ErrorEventHandler, which can run on the
        /// background auto-tune task as well as on sender callbacks.
        /// </summary>
        public Action OnOperationStarted { get; set; }
        public Action OnOperationEnded { get; set; }
        /// <summary>
        /// Hooks to the recording page: SetPredefDataRec passes its setup through
        /// SetRecordingDataEvent, uses the auto start for closed-loop commands and uses the plain
        /// start for open-loop ones.
        /// </summary>
        public Action<RecDataSetup> SetRecordingDataEvent { get; set; }
        public Action StartAutoRecordingEvent { get; set; }
        public Action StartRecordingEvent { get; set; }
        public Action StopRecordingEvent { get; set; }
        /// <summary>
        /// Hands the winding measurement's uploaded recording (Va and Ia) to the recording page.
        /// </summary>
        public Action<DataRecLib.RecUploadResult> SetRecordingResEvent { get; set; }
        /// <summary>
        /// Invoked in DonePiPrelim before auto-tune changes any gain, so the earlier PI values can
        /// be restored from the snapshot.
        /// </summary>
        public Action RequestSnapshot { get; set; }
        
        public CurrentTuning CurrentTuning { get; }
        public CurrentCommand CurrentCommand { get; }
        public CurrentOpenLoop CurrentOL { get; }
        /// <summary>
        /// When true, StartApplyCommand rejects any command that has automatic recording enabled,
        /// except auto-tune.
        /// </summary>
        public bool ExternalGraphicsEnabled { get; set; }
        public MeasuredBW_Model MeasureBW_M { get; } = new MeasuredBW_Model();
        /// <summary>
        /// Set true by the DataControlsSync change callback; cleared by OnDone and Disconnect.
        /// </summary>
        public bool IsDataChanged { get; private set; }

        public ICommand ApplyCurrentCommand { get; }
        public ICommand DisableCurrentCommand { get; }
        public ICommand ApplyCurrentOLCommand { get; }
        public ICommand DisableOLCurrentCommand { get; }
        public ICommand MotorOffCommand { get; }
        public ICommand MotorOnCommand { get; }
        
        /// <summary>
        /// Identifies which request chain is in flight. StartApplyCommand stores it, and the
        /// download-ended, prerequisite and sent handlers branch on it; None makes a finished
        /// download or upload end with OnDone.
        /// </summary>
        enum Operations
        {
            None,
            CurrentCmd,
            CurrentCmdOL,
            AutoPI,
        }
        private Operations _Operation = Operations.None;

        private string _Axis;
        /// <summary>
        /// Setting the axis passes it to the views, the status poller and the measure model, then
        /// starts a full refresh. Connect assigns it last, so the command list is built before that
        /// refresh uploads.
        /// </summary>
        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                CurrentTuning.Axis = value;
                CurrentCommand.Axis = value;
                _StatusHandler.Axis = value;
                MeasureModel.Axis = Axis;

                RefreshAll();
            }
        }
        public MeasureHandler MeasureModel { get; }

        private bool _PerformAutoDataRec;
        /// <summary>
        /// Each set writes the value back under the "Current_" key, including the initial load in
        /// the constructor.
        /// </summary>
        public bool PerformAutoDataRec { 
            get => _PerformAutoDataRec;
            set
            {
                SettingsHandler.Instance.SetSettingsData("Current_" + nameof(PerformAutoDataRec), value.ToString());
                _PerformAutoDataRec = value;
                OnPropertyChanged(nameof(PerformAutoDataRec));
            }
        }

        private bool _UsePredefDataRecSetting;
        public bool UsePredefDataRecSetting
        {
            get => _UsePredefDataRecSetting;
            set
            {
                SettingsHandler.Instance.SetSettingsData("Current_" + nameof(UsePredefDataRecSetting), value.ToString());
                _UsePredefDataRecSetting = value;
                OnPropertyChanged(nameof(UsePredefDataRecSetting));
            }
        }

        /// <summary>
        /// Holds every parameter of the three views; Connect rebuilds it, and it drives download,
        /// upload, validation and snapshots.
        /// </summary>
        private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();
        /// <summary>
        /// Polls VBus and ComtAng into the bus-voltage and electrical-angle controls registered in
        /// the constructor.
        /// </summary>
        private readonly StatusHandler _StatusHandler = new StatusHandler("AlwaysUpdate");
        /// <summary>
        /// _GetApplyPrereq reads the drive configuration before any apply, _GetApplyOL_Prereq reads
        /// the motor and open-loop state, and _ApplyCurrCmd sends the final start commands for both
        /// closed and open loop.
        /// </summary>
        private readonly BulkSender _GetApplyPrereq = new BulkSender(false);
        private readonly BulkSender _GetApplyOL_Prereq = new BulkSender(true);
        private readonly BulkSender _ApplyCurrCmd = new BulkSender(true);
        /// <summary>
        /// Switches the motor off in DisableCommand and between auto-tune measurements.
        /// </summary>
        private readonly MotionGeneralServices _DisableCmd = new MotionGeneralServices();
        private readonly DataControlsSync _DataControlsSync;
        private readonly List<MsgToControlArgs> _StatusCommands;

        /// <summary>
        /// The subscriptions below rely on field initializers declared further down, such as
        /// _GetPredef and the auto-tune senders; C# runs all of those before the constructor body.
        /// </summary>
        public CurrentHandler()
        {
            CurrentTuning = new CurrentTuning { DataContext = this };
            CurrentTuning.ErrorEvent += ErrorEventHandler;
            CurrentCommand = new CurrentCommand { DataContext = this };
            CurrentCommand.OnPredefinedCurrAmpRefreshed += ContinueRefreshAll;
            CurrentOL = new CurrentOpenLoop { DataContext = this };

            MeasureModel = new MeasureHandler(CurrentTuning);
            MeasureModel.RequestDisableCommand += () => DisableCommand(false);
            MeasureModel.RecordingUploaded += res => SetRecordingResEvent?.Invoke(res);

            // The callback marks the page dirty whenever the sync reports a changed control.
            _DataControlsSync = new DataControlsSync(CurrentTuning.ToolNameL, () => IsDataChanged = true);
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            // Any finished upload ends the operation, whichever refresh started it.
            _DataControlsSync.UploadEndedEvent += (_,__) => OnDone();
            _DataControlsSync.ErrorEvent += ErrorEventHandler;

            _GetApplyPrereq.OnDone += GotApplyPrereq;
            _GetApplyOL_Prereq.OnDone += GotApplyOL_Prereq;
            _ApplyCurrCmd.OnDone += SentApplyCurrCmd;
            _DisableCmd.ErrorEvent += ErrorEventHandler;

            _GetPredef.ErrorEvent += ErrorEventHandler;
            _GetPredef.ServiceEndedEvent += GotPredefParamReply;

            ApplyCurrentCommand = new CommandApplyCurrent(this);
            DisableCurrentCommand = new CommandDisableCommand(this);
            ApplyCurrentOLCommand = new CommandApplyCurrentOL(this);
            DisableOLCurrentCommand = new CommandDisableOLCommand(this);
            MotorOffCommand = new CommandMotorOff(this);
            MotorOnCommand = new CommandMotorOn(this);

            _StatusCommands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("VBus", CurrentTuning.SDTB_DCBusVoltage),
                new MsgToControlArgs("ComtAng", CurrentOL.TBOX_ElectAngle)
            };
            // The same key goes to the external-amplifier dialog in GotApplyPrereq; writing true
            // on every construction resets it.
            SettingsHandler.Instance.SetSettingsData("TuneCurrentShowExtAmpMessage", true.ToString());
            // Reads the stored flags, defaulting to true when missing or unreadable; the setters
            // then persist them again.
            PerformAutoDataRec = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("Current_" + nameof(PerformAutoDataRec), true);
            UsePredefDataRecSetting = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("Current_" + nameof(UsePredefDataRecSetting), true);

            var t = CurrentTuning;
            t.BTN_StartAutoPI.Click += (s, e) => StartAutoPI();
            // Cancel only clears InAutoPI. The running chain notices at its next FinishIfCanceled
            // or RunNelderMeadCycle check and then restores the controller parameters.
            t.BTN_CancelAutoPI.Click += (s, e) => InAutoPI = false;

            _PiPrelim.OnDone += DonePiPrelim;
            _GetCtrlParams.OnDone += GotCtrlParams;
            _SendOptModel.OnDone += SentOptModel;
            _SendAutoPiDataRec.OnDone += SentAutoPiDataRec;
            _SendRecStart.ServiceEndedEvent += SentRecStart;
            _GetCostFunc.ServiceEndedEvent += GotCostFunc;
            _FinishAutoPi.OnDone += (s, e) => OnDone();
        }

        /// <summary>
        /// Connects the views and pollers first, then rebuilds the command list, and only then sets
        /// Axis, which triggers the refresh.
        /// </summary>
        public void Connect(string axis)
        {
            CurrentTuning.Connect(axis);
            _StatusHandler.Connect(axis, _StatusCommands);
            MeasureModel.Connect(axis);
            CurrentOL.Connect();
            TuningCommons.InitInjectTypeCombo(CurrentCommand.CBOX_InjectType);
            CurrentCommand.RefreshPredefParams();

            // Clearing first keeps a reconnect from duplicating parameters.
            _Commands.Clear();
            _Commands.AddRange(CurrentTuning.Parameters);
            _Commands.AddRange(CurrentCommand.Parameters);
            _Commands.AddRange(CurrentOL.GetParams());
            _DataControlsSync.InitCommands(_Commands);

            Axis = axis;
        }

        /// <summary>
        /// Snapshots cover exactly the parameters gathered in Connect.
        /// </summary>
        public void AppendSnapshotParams(SnapshotParams p) => p.AppendParams(_Commands);

        /// <summary>
        /// Also clears the bandwidth estimate and the changed flag, so a later connect starts
        /// clean.
        /// </summary>
        public void Disconnect()
        {
            CurrentTuning.Disconnect();
            _StatusHandler.Disconnect(true);
            MeasureModel.Disconnect();
            CurrentOL.Disconnect();
            _DataControlsSync.ClearControls();
            MeasureBW_M.SetEstimatedBW("");
            IsDataChanged = false;
        }

        /// <summary>
        /// With the predefined-command box checked, the default amplitude is refreshed first, and
        /// the view's OnPredefinedCurrAmpRefreshed event later calls ContinueRefreshAll.
        /// </summary>
        public void RefreshAll()
        {
            // Resetting the operation makes the download or upload that follows end in OnDone and
            // not in a command branch.
            _Operation = Operations.None;
            if (CurrentCommand.CHECKB_PredefCommand.IsChecked == true)
            {
                CurrentCommand.RefreshDefaultCurrAmp();
            }
            else ContinueRefreshAll();
        }

        /// <summary>
        /// With the operation set to None, the download-ended handler just calls OnDone, so no
        /// command is started.
        /// </summary>
        public void ApplyAll()
        {
            _Operation = Operations.None;
            _DataControlsSync.StartDownloading(Axis, true);
        }

        internal void ApplyCurrCommand() => StartApplyCommand(Operations.CurrentCmd, true);
        internal void ApplyCurrCommandOL() => StartApplyCommand(Operations.CurrentCmdOL, true);

        /// <summary>
        /// Validates the UI input, records the operation and injection settings, then requests the
        /// four configuration values that GotApplyPrereq checks. A validation failure shows a
        /// dialog and returns before any state changes or OnOperationStarted is raised.
        /// </summary>
        private void StartApplyCommand(Operations operation, bool disableGlobalUI)
        {
            try
            {
                //verify input
                if (operation == Operations.AutoPI)
                {
                    // At a 20000 Hz sample rate, 102/20000 = 0.0051 s and 1/0.0051 ≈ 196.08, so
                    // the limit is 196.
                    var maxInjectFreq = (int)(1.0 / (102.0 / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate));
                    if (CurrentCommand.SDTB_InjectFreq.Value > maxInjectFreq)
                        throw new ArgumentException(string.Format("Inject Frequency must not exceed {0}", maxInjectFreq));
                }

                if (operation == Operations.CurrentCmdOL && CurrentOL.SITB_OpenLoopCurr.Value == 0)
                    throw new ArgumentException(@"Open Loop 'current amplitude' can't be zero.");

                // Auto-tune is exempt because it programs its own recording in
                // BlockingRecAndGetCost.
                if (ExternalGraphicsEnabled && PerformAutoDataRec && operation != Operations.AutoPI)
                        throw new ArgumentException(@"Automatic data recording is not possible, while Floating Data Recording window is active");

                if (CurrentCommand.SDTB_InjectFreq.Value == 0)
                    throw new ArgumentException("Current command frequency can't be zero");

                // An empty result means every control holds a valid value.
                var invalidDataControls = _DataControlsSync.GetInvalidDataControls(_Commands);
                if (!string.IsNullOrEmpty(invalidDataControls))
                    throw new ArgumentException("Invalid parameters: " + invalidDataControls);
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(CurrentTuning.ToolNameL, e.Message);
                if (operation == Operations.AutoPI)
                    InAutoPI = false;
                return;
            }

            // Index 0 counts as no injection; the closed-loop command and auto-tune are given the
            // default.
            if ((operation == Operations.CurrentCmd || operation == Operations.AutoPI) && CurrentCommand.CBOX_InjectType.SelectedIndex == 0)
            {
                CurrentCommand.CBOX_InjectType.SelectedIndex = 3;
                ModalDialogHandler.Instance.AddToHistory(CurrentTuning.ToolNameL, "No injection selected.\nDefault injection ('Square wave direct') will be used.", EDialogTheme.Information);
  
            }

            _Operation = operation;
            // These captured values, not the live controls, drive the later start commands, the
            // auto-tune trigger level and the cost scaling, so edits made mid-operation have no
            // effect.
            _InjectType = CurrentCommand.CBOX_InjectType.SelectedIndex;
            _InjectCurrAmp = CurrentCommand.SITB_InjectCurrAmp.Value;

            // Auto-tune passes false, so OnOperationStarted is not raised for it.
            if (disableGlobalUI) OnOperationStarted?.Invoke();
            // GotApplyPrereq reads the replies by index in this order.
            _GetApplyPrereq.Send(new List<string>
            {
                Axis + "AmpType",
                Axis + "ControlMode",
                Axis + "OpenLoopOn",
                Axis + "MotorType"
            });
        }

        /// <summary>
        /// Either checks the controller's stored injection against the predefined values or goes
        /// straight to the upload.
        /// </summary>
        private void ContinueRefreshAll()
        {
            if (CurrentCommand.CHECKB_PredefCommand.IsChecked == true) _GetPredef.SendMessage(Axis, "InjectType");
            else StartUpload();
        }

        /// <summary>
        /// Each reply arrives in GotPredefParamReply, which picks the next query by the mnemonic
        /// that was sent.
        /// </summary>
        private readonly APISendWrapper _GetPredef = new APISendWrapper(true);
        /// <summary>
        /// Walks InjectType, InjectPoint, InjectFreq, InjectCurrAmp and InjectCurrDC one query at a
        /// time. The check passes at once if injection is off or the point is non-zero. Otherwise
        /// frequency, amplitude and DC must all equal the predefined download values, and the first
        /// mismatch fails it.
        /// </summary>
        private void GotPredefParamReply(object sender, SyvaZoEventArgs e)
        {
            // A failed parse leaves currV at 0, which for InjectType counts as injection off.
            int.TryParse(e.MsgReceived, out var currV);
            if (e.MsgSent.Contains("InjectType"))
            {
                if (currV == 0) FinishPredefCheck(true);
                else _GetPredef.SendMessage(Axis, "InjectPoint");
                return;
            }
            if (e.MsgSent.Contains("InjectPoint"))
            {
                if (currV != 0) FinishPredefCheck(true);
                else _GetPredef.SendMessage(Axis, "InjectFreq");
                return;
            }
            if (e.MsgSent.Contains("InjectFreq"))
            {
                var predefRef = CurrentCommand.Parameters.Find(d => string.Equals(d.Message, "InjectFreq", StringComparison.InvariantCultureIgnoreCase));
                // The raw integer reply is compared with the value the parameter would download.
                if (currV != predefRef.GetDownloadValue()) FinishPredefCheck(false);
                else _GetPredef.SendMessage(Axis, "InjectCurrAmp");
                return;
            }
            if (e.MsgSent.Contains("InjectCurrAmp"))
            {
                var predefRef = CurrentCommand.Parameters.Find(d => string.Equals(d.Message, "InjectCurrAmp", StringComparison.InvariantCultureIgnoreCase));
                if (currV != predefRef.GetDownloadValue()) FinishPredefCheck(false);
                else _GetPredef.SendMessage(Axis, "InjectCurrDC");
                return;
            }
            if (e.MsgSent.Contains("InjectCurrDC"))
            {
                var predefRef = CurrentCommand.Parameters.Find(d => string.Equals(d.Message, "InjectCurrDC", StringComparison.InvariantCultureIgnoreCase));
                FinishPredefCheck(currV == predefRef.GetDownloadValue());
            }
        }
        /// <summary>
        /// A failed check unticks the predefined box on the view's thread; the upload runs in both
        /// cases.
        /// </summary>
        private void FinishPredefCheck(bool isPredefOK)
        {
            if (!isPredefOK) CurrentCommand.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CurrentCommand.CHECKB_PredefCommand.IsChecked = false;
            }));
            StartUpload();
        }

        private void StartUpload() => _DataControlsSync.StartUploading(Axis);

        /// <summary>
        /// Rejects modes in which the current loop is unused or unsafe, and otherwise downloads all
        /// page parameters; DownloadEndedEventHandler continues the chain.
        /// </summary>
        private void GotApplyPrereq(List<SyvaZoEventArgs> results, string state)
        {
            if (HandleIfError(state)) return;

            try
            {
                // When AmpType does not parse, the amplifier checks are skipped and the remaining
                // replies are still checked.
                if (int.TryParse(results[0].MsgReceived, out var res0))
                {
                    if (CommonStrings.IsPD_Amplifier(res0))
                        throw new ArgumentException(string.Format($"This axis is using Pulse/Direction command to external drive ({{0}}={{1}}).\nThe current control loop is not used in this mode.\nRequest is ignored.", "AmpType", res0));
                    if (res0 == (int)AmpType.Velocity5V)
                        throw new ArgumentException(string.Format($"This axis is using analog command to external drive in Velocity mode ({{0}}={{1}}).\nThe current control loop is not used in this mode.\nRequest is ignored.", "AmpType", res0));
                    if (res0 == (int)AmpType.Current && !ModalDialogHandler.Instance.ShowWithCheckboxIfNeed(CurrentTuning.ToolNameL,
                            string.Format($"This axis is using analog command to external amplifier in Current mode ({{0}}={{1}}).\n", "AmpType", res0) +
                            "As a result, the controller can generate current command (CurrRef) but can't measure and show the actual motor current (MotorCurr)", EDialogTheme.Information, 
                            "TuneCurrentShowExtAmpMessage", "Continue", "Cancel"))
                        throw new ArgumentException("");
                }

                // int.Parse throws on a non-numeric reply; the catch reports that message and ends
                // the operation.
                var cntrlMode = int.Parse(results[1].MsgReceived);
                var openLoopOn = results[2].MsgReceived != "0";
                _MotorType = int.Parse(results[3].MsgReceived);

                // The request is rejected only when every bit of INNER_CURRENT_LOOP_OFF is set in
                // ControlMode.
                if ((cntrlMode & (int)CtrlModeBit.INNER_CURRENT_LOOP_OFF) == (int)CtrlModeBit.INNER_CURRENT_LOOP_OFF)
                    throw new ArgumentException("This axis is configured to 'Avoid Current Control Loop' (see 'Config/Mode' window). It is irrelevant and unsafe to apply current command in such configuration.\nRequest is ignored.");
                // Only the open-loop command may run with OpenLoopOn set, so this also rejects
                // closed-loop commands and auto-tune.
                if (openLoopOn && _Operation != Operations.CurrentCmdOL)
                    throw new ArgumentException("Current Command is not supported in Open Loop mode.");
                if (_MotorType == (int)MotorType.Simulation)
                    throw new ArgumentException((_Operation == Operations.CurrentCmdOL ? "Open Loop " : "") + "Current Command is not supported in Simulation mode.");

                _DataControlsSync.StartDownloading(Axis, true);
            }
            catch (Exception e)
            {
                if (!string.IsNullOrEmpty(e.Message))
                    ModalDialogHandler.Instance.Show(CurrentTuning.ToolNameL, e.Message);
                ErrorEventHandler(this, new SimpleEvent_EventArgs(e.Message));
            }
        }

        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            switch (_Operation)
            {
                case Operations.CurrentCmd: 
                    // Zeroes InjectPoint and enables the motor before InjectType, and sends all
                    // three as one bulk; SentApplyCurrCmd continues once they are sent.
                    _ApplyCurrCmd.Send(new List<string>
                    {
                        Axis + "InjectPoint" + '=' + 0,
                        Axis + "MotorOn" + "=1",
                        Axis + "InjectType" + '=' + _InjectType
                    });
                    // Marshalled to the view's dispatcher because WPF controls can be changed only
                    // on their own thread.
                    CurrentCommand.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        CurrentCommand.CBOX_InjectType.Foreground = Brushes.Black;
                    }));
                    break;
                case Operations.CurrentCmdOL:
                    _GetApplyOL_Prereq.Send(new List<string>
                    {
                        Axis + "MotorOn",
                        Axis + "OpenLoopOn"
                    });
                    break;
                case Operations.AutoPI:
                    DoneApplyAllForAutoPi();
                    break;
                default: OnDone();
                    break;
            }
        }

        /// <summary>
        /// result[0] is MotorOn and result[1] is OpenLoopOn, following the request order in
        /// DownloadEndedEventHandler.
        /// </summary>
        private void GotApplyOL_Prereq(List<SyvaZoEventArgs> result, string state)
        {
            if (HandleIfError(state)) return;
            List<string> cmd = null;
            // With the motor off, open loop can be set directly and the motor then enabled.
            if (result[0].MsgReceived == "0")
            {
                cmd = new List<string>
                {
                    Axis + "OpenLoopOn" + '=' + "1",
                    Axis + "MotorOn" + '=' + "1"
                };
            }
            else
            {
                var motorOnValue = int.Parse(result[1].MsgReceived);
                // A value of 1 means open loop is already active, so only the new OpenLoopCurr is
                // sent.
                if (motorOnValue == 1) cmd = new List<string>();
                else
                {
                    // Any other value needs a motor off/on cycle around setting OpenLoopOn; the
                    // message differs for 0 and for other values.
                    var disableReason = motorOnValue == 0
                        ? "Motor is enabled. It's required to momentarily disable the motor in order to set open loop mode."
                        : "Motor is enabled and in open loop voltage. It's required to momentarily disable the motor in order to set current open loop mode.";
                    // Cancel leaves cmd null, so the else branch ends the operation without
                    // sending anything.
                    if(ModalDialogHandler.Instance.Show(CurrentTuning.ToolNameL,
                        disableReason + "\nPlease confirm, or cancel the operation.", default(EDialogTheme), "Confirm", "Cancel"))
                        cmd = new List<string>
                        {
                            Axis + "MotorOn" + '=' + "0",
                            Axis + "OpenLoopOn" + '=' + "1",
                            Axis + "MotorOn" + '=' + "1"
                        };
                }
            }
            if (cmd != null)
            {
                // For open loop, recording is configured and started before the command goes out;
                // for closed loop this happens afterwards, in SentApplyCurrCmd.
                SetPredefDataRec();
                cmd.Add(Axis + "OpenLoopCurr" + '=' + CurrentOL.GetOpenLoopCurr());
                // The send runs after a 500 ms pause on a background task, so this callback
                // returns at once.
                new System.Threading.Tasks.Task(() =>
                {
                    System.Threading.Thread.Sleep(500);
                    _ApplyCurrCmd.Send(cmd);
                }).Start();
            }
            else OnDone();
        }

        /// <summary>
        /// Closed loop sets up recording here; open loop schedules its own stop. Both end the
        /// operation for the UI straight away.
        /// </summary>
        private void SentApplyCurrCmd(List<SyvaZoEventArgs> result, string state)
        {
            if (HandleIfError(state)) return;

            if (_Operation == Operations.CurrentCmd) SetPredefDataRec();
            else if (_Operation == Operations.CurrentCmdOL)
            {
                int runTime = 0;
                // The stop time is read on the view's thread; Thread.Sleep treats it as
                // milliseconds.
                CurrentOL.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { runTime = CurrentOL.SITB_StopAfter.Value; }));
                // After that delay DisableCommand(true) turns off the motor, the injection and
                // open loop. OnDone below has already ended the operation, so open-loop current
                // keeps flowing until this task fires.
                new System.Threading.Tasks.Task(() =>
                {
                    System.Threading.Thread.Sleep(runTime);
                    DisableCommand(true);
                }).Start();
            }
            OnDone();
        }

        /// <summary>
        /// Builds a predefined recording setup when that option is on, then starts recording if
        /// automatic recording is on; the two flags are independent.
        /// </summary>
        private void SetPredefDataRec()
        {
            // When IsStepperMotor matches the motor type read in GotApplyPrereq, both operations
            // use the IqRefIqFbArm target.
            var motorIsArm = CommonStrings.IsStepperMotor(_MotorType);

            if (UsePredefDataRecSetting)
            {
                RecDataSetup rds = null;
                if (_Operation == Operations.CurrentCmd)
                    rds = AutoDataRecSetup.Get(
                        new AutoDataRecArgs(motorIsArm ? AutoDataRecTargets.IqRefIqFbArm : AutoDataRecTargets.IqIq, Axis,
                            _InjectCurrAmp));
                else if (_Operation == Operations.CurrentCmdOL)
                {
                    var openLoopCurr = CurrentOL.GetOpenLoopCurr();
                    rds = AutoDataRecSetup.Get(
                        new AutoDataRecArgs(motorIsArm ? AutoDataRecTargets.IqRefIqFbArm : AutoDataRecTargets.IqOl, Axis,
                            openLoopCurr));
                }

                // rds is null when the operation is neither command type, so nothing is dispatched
                // then.
                if (rds != null) CurrentCommand.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    rds.Period /= CurrentCommand.SDTB_InjectFreq.Value; //make milliseconds from cycles
                }));

                SetRecordingDataEvent?.Invoke(rds);
            }
            

            // Automatic recording may start even without a predefined setup, using whatever setup
            // the recorder already holds.
            if (!PerformAutoDataRec) return;
            if (_Operation == Operations.CurrentCmd)
            {
                StartAutoRecordingEvent?.Invoke();
            }
            else if (_Operation == Operations.CurrentCmdOL)
            {
                StartRecordingEvent?.Invoke();
            }
             
        }

        /// <summary>
        /// Stops recording first, then switches the motor off and clears the injection. Open loop
        /// stays on unless openLoopOff is true, which is what the open-loop stop timer passes; the
        /// measure model passes false.
        /// </summary>
        internal void DisableCommand(bool openLoopOff)
        {
            StopRecordingEvent?.Invoke();
            _DisableCmd.MotorOff(Axis);
            _DisableCmd.SetInjectType(Axis, (int)TuningCommons.InjectTypes.None);
            if (openLoopOff) _DisableCmd.SetOpenLoopOn(Axis, 0);
        }
        
        /// <summary>
        /// A null or empty state means the bulk send succeeded; anything else ends the operation
        /// and returns true so the caller stops.
        /// </summary>
        private bool HandleIfError(string err)
        {
            if (string.IsNullOrEmpty(err)) return false;
            ErrorEventHandler(this, new SimpleEvent_EventArgs(err));
            return true;
        }


        #region AUTO_PI

        /// <summary>
        /// AutoPiNumOfIter is the progress maximum; AutoPiProgress counts measurements and jumps to
        /// run boundaries.
        /// </summary>
        public int AutoPiNumOfIter { get => _AutoPiNumOfIter; set { _AutoPiNumOfIter = value; OnPropertyChanged(nameof(AutoPiNumOfIter)); } }
        public int AutoPiProgress { get => _AutoPiProgress; set { _AutoPiProgress = value; OnPropertyChanged(nameof(AutoPiProgress)); } }
        /// <summary>
        /// Maps cost to a colour band: 1.5 gives dark green, 3.2 yellow, 6 orange and 9 dark red,
        /// while the -1 set at start makes the indicator transparent.
        /// </summary>
        public double AutoPiCost
        {
            get => _AutoPiCost;
            set
            {
                _AutoPiCost = value; OnPropertyChanged(nameof(AutoPiCost));
                AutoPiCostClr = value < 0 ? Brushes.Transparent :
                    value < 2 ? Commons.CLR_GreenDark :
                    value < 5 ? Commons.CLR_TextYellow :
                    value < 8 ? Commons.CLR_Orange :
                    Commons.CLR_RedDark;
            }
        }
        public SolidColorBrush AutoPiCostClr { get => _AutoPiCostClr; set { _AutoPiCostClr = value; OnPropertyChanged(nameof(AutoPiCostClr)); } }
        public bool InAutoPI { get => _InAutoPI; set { _InAutoPI = value; OnPropertyChanged(nameof(InAutoPI)); } }

        private bool _InAutoPI;
        private int _AutoPiNumOfIter;
        private int _AutoPiProgress;
        private double _AutoPiCost;
        private SolidColorBrush _AutoPiCostClr;

        /// <summary>
        /// _InjectType and _InjectCurrAmp are captured in StartApplyCommand, and _MotorType in
        /// GotApplyPrereq.
        /// </summary>
        private int _MotorType, _InjectType, _InjectCurrAmp;
        private ParamsPI _ParamsPI;
        /// <summary>
        /// Holds the search regions, the recorded runs and the controller parameters read before
        /// tuning, which FinishAutoPI restores on failure.
        /// </summary>
        private AutoPiProcess _AutoPiProc;
        /// <summary>
        /// _CostFunction and _NmCycleError are written by the send callbacks before _PiMRE is set,
        /// then read by the blocked search thread.
        /// </summary>
        private double _CostFunction;
        private string _NmCycleError;

        #region ACTION_STEPS
        private readonly PiPrelim _PiPrelim = new PiPrelim();
        private readonly BulkSender _GetCtrlParams = new BulkSender(true);
        private readonly BulkSender _SendOptModel = new BulkSender(true);
        private readonly BulkSender _SendAutoPiDataRec = new BulkSender(true);
        private readonly APISendWrapper _SendRecStart = new APISendWrapper(false);
        private readonly APISendWrapper _GetCostFunc = new APISendWrapper(false);
        /// <summary>
        /// One event serves all three waits in BlockingRecAndGetCost; it is reset before each send,
        /// so an earlier Set cannot release the next wait early.
        /// </summary>
        private readonly ManualResetEvent _PiMRE = new ManualResetEvent(false);
        private readonly BulkSender _FinishAutoPi = new BulkSender(true);
        #endregion

        /// <summary>
        /// 308 is both the model length sent to TheorCurArray and the recording length, so the two
        /// line up point for point.
        /// </summary>
        private const int NumOfAutoPiDataPoints = 308;
        /// <summary>
        /// Each of the three runs allows the simplex search at most 70 iterations.
        /// </summary>
        private const int AutoPiCycles = 70, AutoPiRuns = 3;

        /// <summary>
        /// Checks the UI PI parameters, resets the progress display, sets InAutoPI and starts the
        /// preliminary reads, which continue in DonePiPrelim.
        /// </summary>
        private void StartAutoPI()
        {
            _ParamsPI = CurrentTuning.GetPI_Params();
            var errorParams = PiPrelim.IsCanCalcPi(_ParamsPI);
            if (!string.IsNullOrEmpty(errorParams))
            {
                ModalDialogHandler.Instance.Show(CurrentTuning.ToolNameL, "Can't perform Auto-Tune: " + errorParams);
                return;
            }
            // 70 × 3 + 9 = 219, the value FinishAutoPI sets AutoPiProgress to.
            AutoPiNumOfIter = AutoPiCycles * AutoPiRuns + 9;
            AutoPiProgress = 0;
            AutoPiCost = -1;
            InAutoPI = true;
            _PiPrelim.Start(Axis);
        }

        /// <summary>
        /// Requires injection to be off, takes a snapshot before anything changes, adds the motor
        /// type and PWMMax to the PI parameters, then reads the controller set.
        /// </summary>
        private void DonePiPrelim(string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                ModalDialogHandler.Instance.Show(CurrentTuning.ToolNameL, "Failed reading controller parameters: " + error);
                InAutoPI = false;
                return;
            }

            if (_PiPrelim.InjectType != (int)TuningCommons.InjectTypes.None)
            {
                ModalDialogHandler.Instance.Show(CurrentTuning.ToolNameL,
                    $"Auto-tuning isn't possible while Injection is ON;\nPlease disable the injection and retry");
                InAutoPI = false;
                return;
            }

            RequestSnapshot?.Invoke();
            _ParamsPI.MotorType = _PiPrelim.MotorType;
            _ParamsPI.PWMMax = _PiPrelim.PWMMax;
            _GetCtrlParams.Send(CtrlSet.GetParams(Axis));
        }

        /// <summary>
        /// Stores the controller set as read, then runs the normal apply chain, which returns
        /// through DownloadEndedEventHandler to DoneApplyAllForAutoPi.
        /// </summary>
        private void GotCtrlParams(List<SyvaZoEventArgs> results, string state)
        {
            try
            {
                if (!string.IsNullOrEmpty(state))
                    throw new Exception("Failed reading controller parameters: " + state);

                _AutoPiProc = new AutoPiProcess(new CtrlSet(results), CurrentTuning.GetAutoPiUiParams(), _ParamsPI);

                // StartApplyCommand touches WPF controls, so it runs on the view's thread; false
                // keeps OnOperationStarted from being raised.
                CurrentTuning.Dispatcher.Invoke(() => StartApplyCommand(Operations.AutoPI, false));
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(CurrentTuning.ToolNameL, e.Message);
                InAutoPI = false;
            }
        }

        /// <summary>
        /// Computes the reference response for the desired bandwidth and writes it point by point
        /// to the controller; SentOptModel continues once it is sent.
        /// </summary>
        private void DoneApplyAllForAutoPi()
        {
            if (FinishIfCanceled()) return;

            try
            {
                // Passes a tenth of the preliminary ContCl value as the injection sample count.
                var injectSamples = _PiPrelim.ContCl / 10;
                var dataPoints = AutoPI_CalcData.CalcModelDataPoints(_ParamsPI.DesiredBWhz, injectSamples,
                    CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate, NumOfAutoPiDataPoints);
                var cmdList = new List<string>();
                // Controller indices start at 1, so point 0 goes to TheorCurArray[1].
                for (var i = 0; i < dataPoints.Count; i++)
                    cmdList.Add(Axis + "TheorCurArray" + '[' + (i + 1) + ']' + '=' + dataPoints[i]);
                _SendOptModel.Send(cmdList);
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(CurrentTuning.ToolNameL, "Failed calculating optimization Model: " + e.Message);
                InAutoPI = false;
            }
        }

        /// <summary>
        /// Runs the whole blocking search on a background task, so the callbacks that set _PiMRE
        /// are not held up by the waits.
        /// </summary>
        private void SentOptModel(List<SyvaZoEventArgs> results, string state)
        {
            if (FinishIfCanceled())return;
            if (!string.IsNullOrEmpty(state))
            {
                FinishAutoPI("Failed sending optimization Model: " + state);
                return;
            }

            new Task(() =>
            {
                //1st cycle - search all initial points
                if (!TryCalcInitialPointsCosts()) return;

                //at least 3 optimize cycles
                var initial = _AutoPiProc.BestCostRegion.InitialParams;
                _AutoPiProc.AddOptimizationCycle();
                if (!PerformNelderMeadSearch(initial.CurrGain, initial.CurrKi)) return;

                //total 3 optimize cycles
                for (var i = 1; i < AutoPiRuns; i++)
                {
                    // Moves progress to the start of run i: i=1 gives 79 and i=2 gives 149,
                    // whether or not the previous run stopped early.
                    AutoPiProgress = 9 + i * AutoPiCycles;
                    var best = _AutoPiProc.GetBestLastRun();
                    _AutoPiProc.AddOptimizationCycle();
                    if (!PerformNelderMeadSearch(best.CurrGain, best.CurrKi)) return;
                }

                FinishAutoPI("");
            }).Start();
        }

        /// <summary>
        /// Measures each region's starting gains without recording them as optimisation runs, then
        /// lets AutoPiProcess pick the best region.
        /// </summary>
        private bool TryCalcInitialPointsCosts()
        {
            try
            {
                foreach (var region in _AutoPiProc.InitialRegions)
                    region.InitialCost = BlockingRecAndGetCost(region.InitialParams.CurrGain, region.InitialParams.CurrKi, false);
                _AutoPiProc.DetermineBestRegion();
                return true;
            }
            catch (Exception e)
            {
                FinishAutoPI(e.Message);
                return false;
            }
        }


        /// <summary>
        /// Minimises the measured cost over (CurrGain, CurrKi) from the given start. Every
        /// evaluation runs a full measurement on the controller, and the search stops at the
        /// tolerance, at 70 iterations, or when BlockingRecAndGetCost signals convergence.
        /// </summary>
        private bool PerformNelderMeadSearch(double currGain, double currKi)
        {
            try
            {
                _NmCycleError = "";
                var f = ObjectiveFunction.Value(RunNelderMeadCycle);
                var start = new DenseVector(new[] { currGain, currKi });
                var solver = new NelderMeadSimplex(0.000001, AutoPiCycles);
                solver.FindMinimum(f, start);
                return true;
            }
            catch (NelderMeadConvergeReachedException)
            {
                return true; //converge reached successfully
            }
            catch (MaximumIterationsException)
            {
                return true; //this isn't an error for my implementation
            }
            catch (Exception e)
            {
                FinishAutoPI(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Checks cancellation before every evaluation, so a cancel waits at most one measurement.
        /// </summary>
        private double RunNelderMeadCycle(Vector<double> optRes)
        {
            if (!InAutoPI) throw new Exception("Operation canceled");
            return BlockingRecAndGetCost(optRes[0], optRes[1], true);
        }

        /// <summary>
        /// Programs the recorder and gains, starts injection, records, switches the motor off and
        /// reads the controller's CostFunction. Each stage blocks until its callback sets _PiMRE
        /// and throws if the callback stored an error.
        /// </summary>
        private double BlockingRecAndGetCost(double currGainD, double currKiD, bool optimizationRun)
        {
            var rp = new RecParamsResolver(1);
            // Gain is rounded but Ki is truncated, and both are clamped at 0: 12.6 gives gain 13
            // but Ki 12.
            var currGain = Math.Max(0, (int)Math.Round(currGainD));
            var currKi = Math.Max(0, (int)currKiD);

            var cmdList = new List<string>();
            cmdList.Add(Axis + rp.RecStop);
            cmdList.Add(Axis + rp.RecGap + "=1");
            cmdList.Add(Axis + rp.RecLength + '=' + NumOfAutoPiDataPoints);
            // For an amplitude of 2000 the trigger level is 50.0 × 2000 / 100 = 1000.
            var underTest = (int)(50.0 * _InjectCurrAmp / 100); //set trigger level half way of the Iq command
            var tp = new TriggerParamsValues(5, Axis + "CurrRef", underTest, -1, 0);
            cmdList.AddRange(TriggerParams.GetSingleTrigDownloadCommands(Axis, tp, 0, 1));
            // Only vector 1 records MotorCurr; every other vector up to the controller's maximum
            // is cleared.
            cmdList.Add(Axis + rp.RecParam + "[1]=" + CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("MotorCurr").GetCanMessage(Axis, 0));
            for (var i = 2; i <= CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors; i++)
                cmdList.Add($"{Axis}{rp.RecParam}[{i}]=0");
            cmdList.Add(Axis + "CurrGain" + '=' + currGain);
            cmdList.Add(Axis + "CurrKi" + '=' + currKi);
            cmdList.Add(Axis + "InjectPoint" + '=' + 0);
            cmdList.Add(Axis + "MotorOn" + "=1");
            // The injection type is the one captured in StartApplyCommand, sent last after the
            // gains and motor enable.
            cmdList.Add(Axis + "InjectType" + '=' + _InjectType);

            _PiMRE.Reset();
            _SendAutoPiDataRec.Send(cmdList);
            _PiMRE.WaitOne();
            if (!string.IsNullOrEmpty(_NmCycleError)) throw new Exception(_NmCycleError);

            // A 10 ms pause separates the parameter download from the recording start.
            Thread.Sleep(10);
            _PiMRE.Reset();
            _SendRecStart.SendMessage(Axis, rp.RecStart);
            _PiMRE.WaitOne();
            if (!string.IsNullOrEmpty(_NmCycleError)) throw new Exception(_NmCycleError);

            // At 20000 Hz this waits 616 / 20000 × 1000 = 30.8 ms, truncated to 30 ms.
            Thread.Sleep((int)(616.0 / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate * 1000.0)); //wait for data to arrive

            // The motor is disabled after every measurement, before the cost is read.
            _DisableCmd.MotorOff(Axis);
            _PiMRE.Reset();
            _GetCostFunc.SendMessage(Axis, "CostFunction");
            _PiMRE.WaitOne();
            if (!string.IsNullOrEmpty(_NmCycleError)) throw new Exception(_NmCycleError);

            // Only optimisation evaluations update the display and AutoPiProcess and may stop the
            // search early.
            if (optimizationRun)
            {
                AutoPiCost = _CostFunction;
                _AutoPiProc.AddOptimizationRun(
                    new AutoPiRun { CurrGain = currGain, CurrKi = currKi, Cost = _CostFunction });
                SetCurrGainAndCurrKiToUI(currGain, currKi);
                if (_CostFunction < 1 || _AutoPiProc.IsStuck()) throw new NelderMeadConvergeReachedException();
            }

            AutoPiProgress++;
            return _CostFunction;
        }

        /// <summary>
        /// Records any bulk-send error, then releases the waiting search thread.
        /// </summary>
        private void SentAutoPiDataRec(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state)) _NmCycleError = "Error sending parameters: " + state;
            _PiMRE.Set();
        }

        private void SentRecStart(object sender, SyvaZoEventArgs e)
        {
            if (e.IsError)
                _NmCycleError = ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e);
            _PiMRE.Set();
        }

        /// <summary>
        /// A controller error or a non-numeric reply becomes a search error; otherwise the raw
        /// value is rescaled before the waiting thread resumes.
        /// </summary>
        private void GotCostFunc(object sender, SyvaZoEventArgs e)
        {
            if (e.IsError || !double.TryParse(e.MsgReceived, out _CostFunction))
                _NmCycleError = ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e);
            else
            {
                // With a raw value of 2500 and an amplitude of 1000: 2500 / 0xFA = 10, × 1000 =
                // 10000, / 1000 = 10.
                _CostFunction = _CostFunction / 0xFA * 1000 / _InjectCurrAmp;
            }
            _PiMRE.Set();
        }

        /// <summary>
        /// Returns true after ending the tune when Cancel cleared InAutoPI; callers must return at
        /// once.
        /// </summary>
        private bool FinishIfCanceled()
        {
            if (InAutoPI) return false;
            FinishAutoPI("Operation canceled");
            return true;
        }

        /// <summary>
        /// On error, disables the motor and injection and writes back the controller parameters
        /// read in GotCtrlParams; _FinishAutoPi's OnDone then ends the operation. On success,
        /// applies the best run's gains and starts the normal closed-loop command.
        /// </summary>
        private void FinishAutoPI(string err)
        {
            AutoPiProgress = AutoPiNumOfIter;
            if (!string.IsNullOrEmpty(err))
            {
                ModalDialogHandler.Instance.Force(CurrentTuning.ToolNameL, "Failed optimization: " + err + "\n(Control parameters NOT modified)");
                var cmdList = new List<string>
                {
                    Axis + "MotorOn" + '=' + "0",
                    Axis + "InjectType" + '=' + "0"
                };
                cmdList.AddRange(_AutoPiProc.CtrlrParams.GetApplyParams(Axis));
                _FinishAutoPi.Send(cmdList);
                return;
            }

            var run = _AutoPiProc.GetBestRun();
            AutoPiCost = run.Cost;
            // The gains reach the controller through the ApplyCurrCommand below, which downloads
            // all page parameters before starting the command.
            SetCurrGainAndCurrKiToUI(run.CurrGain, run.CurrKi);
            OnDone();
            CurrentTuning.Dispatcher.Invoke(() => ApplyCurrCommand());

            ModalDialogHandler.Instance.Force(CurrentTuning.ToolNameL, "Auto-tuning completed successfully, control parameters applied.\n\n" +
                "It's possible to revert to previous PI values using the 'Snapshot' feature (lower-left PCSuite corner)", EDialogTheme.Information);
        }

        /// <summary>
        /// Writes to the gain controls on the view's thread, because both the background search and
        /// FinishAutoPI call this.
        /// </summary>
        private void SetCurrGainAndCurrKiToUI(int currGain, int currKi) => CurrentTuning.Dispatcher.Invoke(() =>
        {
            CurrentTuning.SITB_CurrGain.Value = currGain;
            CurrentTuning.SITB_CurrKi.Value = currKi;
        });

        #endregion AUTO_PI

        /// <summary>
        /// Ends the operation without clearing IsDataChanged, so the page stays marked as modified
        /// after a failure.
        /// </summary>
        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            InAutoPI = false;
            OnOperationEnded?.Invoke();
        }

        /// <summary>
        /// Successful completion: also clears IsDataChanged, since the controller and the page now
        /// match.
        /// </summary>
        private void OnDone()
        {
            InAutoPI = false;
            IsDataChanged = false;
            OnOperationEnded?.Invoke();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
