/*
 * Runs a fast identification measurement on one axis as a chain of asynchronous steps, each
 * started from the completion event of the one before. Start reads the parameters to revert,
 * ContinueStart downloads setup, recorder and trigger commands and enables the motor, then the
 * motor state is read back, InjectType is sent, the end of recording is awaited under a timer,
 * ConFlt is checked, parameters are reverted and the recorded lines are uploaded. The upload is
 * processed on a separate task, and its frequency, gain and phase arrays go out through OnDone.
 * Every failure goes through StopOnError, and most step handlers check _Aborted before moving on.
 */
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using SyvaZo.Services;
using AlgorithmsWrapper;
using CharterLib;
using DataRecLib;
using GeneralComms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace IdentificationLib.FastIdent {
    public class FastIdentRunner {
        public const string FastIdDownSam = "FastIdDownSam";
        public const string FastIdInit = "FastIdInit";

        public Action<string> OnStatus { get; set; }
        public Action<IdentResults> OnDone { get; set; }
        public Action<string> OnError { get; set; }
        public Action Aborted { get; set; }

        private readonly BulkSender _CommandsSender = new BulkSender(true) { SuppressErrorMessage = true };
        private readonly APISendWrapper _GetMotoOn = new APISendWrapper(false);
        private readonly APISendWrapper _SendInjectOn = new APISendWrapper(false);
        private readonly APISendWrapper _GetConFlt = new APISendWrapper(true);
        private readonly WaitForRecordingToEnd _WaitForRecToEnd = new WaitForRecordingToEnd(1);
        /// <summary>
        /// One-shot 15-second limit on recording; it is started together with the recording wait
        /// and stopped when recording ends, on abort or on error.
        /// </summary>
        private readonly Timer _RecTimeout = new Timer(1000 * 15) { AutoReset = false };
        private readonly DataUploading _DataUploading = new DataUploading(1);
        private readonly APISendWrapper _Cleanup = new APISendWrapper(false);

        private readonly RevertParams _RevertParams = new RevertParams();
        private readonly IdentificationLib.GetIdentPrereqs _Prereqs;

        private FastIdentSetupM _Setup;
        private string _Axis;
        /// <summary>
        /// Set by Abort and cleared by Start; step handlers check it so an aborted run sends
        /// nothing further.
        /// </summary>
        private bool _Aborted;
        /// <summary>
        /// True only while the background computation runs; Start refuses a new run while it is
        /// set, and Abort leaves the Aborted callback to that task.
        /// </summary>
        private bool _ProcessingRunning;

        /// <summary>
        /// With the prerequisites read before the run, a motor that is on (in open loop) or an axis
        /// in open-loop mode is turned off without asking.
        /// </summary>
        public FastIdentRunner(IdentificationLib.GetIdentPrereqs prereqs) : this() {
            _Prereqs = prereqs;
        }

        public FastIdentRunner() {
            // A null or empty error string from the bulk send is treated as success.
            _CommandsSender.OnDone += (List<SyvaZoEventArgs> r, string e) => {
                if (!string.IsNullOrEmpty(e)) { StopOnError(e); return; }
                OnCommandsSent();
            };
            _GetMotoOn.ServiceEndedEvent += GotMotorOn;
            _SendInjectOn.ServiceEndedEvent += SentInjectOn;
            _GetConFlt.ServiceEndedEvent += GotConFlt;
            _GetConFlt.ErrorEvent += (object s, GeneralServices.SimpleEvent_EventArgs e) => StopOnError("Failed getting ConFlt state: " + e.Message);

            _WaitForRecToEnd.StateReceivedEvent += (string status) => OnStatus(status);
            _WaitForRecToEnd.RecordingEndedEvent += RecordingEnded;
            _WaitForRecToEnd.ErrorEvent += StopOnError;

            _RecTimeout.Elapsed += (object s, ElapsedEventArgs e) => StopOnError("Failed recording data: Timeout");
            _DataUploading.UploadingEndedEvent += UploadingEnded;
            _DataUploading.ErrorEvent += (string err) => StopOnError("Failed uploading data: " + err);

            _RevertParams.OnError += (string err) => OnError?.Invoke(err);
            // The current values must be read before any command changes the axis, so that Revert
            // can restore them later.
            _RevertParams.OnDoneRead += ContinueStart;
        }

        public void Start(string axis, FastIdentSetupM setup) {
            if (_ProcessingRunning) { OnError?.Invoke("Please allow ~5 seconds for the previous (canceled) run to finalize"); return; }

            _Setup = setup;
            _Axis = axis;
            _Aborted = false;
            OnStatus("Downloading parameters...");
            // The list of parameters to save depends on whether the run is in closed loop.
            _RevertParams.Read(axis, IdentSetup.GetRevertParamsList(setup.CommonM.RunInClosedLoop));
        }
        public void Abort() {
            _Aborted = true;
            _RecTimeout.Stop();
            _WaitForRecToEnd.Stop();
            _RevertParams.Revert();
            // While processing runs, the task invokes Aborted itself when it finishes.
            if (_ProcessingRunning) OnStatus?.Invoke("Aborting...");
            else Aborted?.Invoke();
        }

        private void ContinueStart() {
            var cmds = new List<string>();
            bool olOn = _Prereqs != null && _Prereqs.OpenLoopOn != 0;
            // MotorOn from the prerequisites only forces the motor off when the run is not in
            // closed loop; OpenLoopOn forces both the motor and open loop off.
            bool motorOn = _Prereqs != null && _Prereqs.MotorOn != 0 && !_Setup.CommonM.RunInClosedLoop;
            if (_Setup.NeedMotorOff || olOn || motorOn) cmds.Add(_Axis + "MotorOn=0");
            if (_Setup.NeedOpenLoopOff || olOn) cmds.Add(_Axis + "OpenLoopOn=0");
            cmds.Add(string.Format("{0}{1}={2}", _Axis, IdentSetup.GetMaxPosErr(_Setup.CommonM.RunInClosedLoop), _Setup.MaxPosErr));
            cmds.Add(string.Format("{0}{1}={2}", _Axis, IdentSetup.GetMaxVelErr(_Setup.CommonM.RunInClosedLoop), _Setup.MaxVelErr));
            cmds.Add(string.Format("{0}{1}={2}", _Axis, "InjectCurrAmp", _Setup.CurrentToUse));
            cmds.Add(_Axis + "InjectCurrDC=0"); // always inject AC
            // The value is 3 minus the frequency-range index, so index 0 sends 3 and index 3 sends
            // 0.
            cmds.Add(string.Format("{0}{1}={2}", _Axis, FastIdDownSam, 3 - _Setup.FreqRangeToIdx));
            cmds.Add(_Axis + FastIdInit);
            var p = new RecParamsResolver(1);
            // The transfer-function model gives the axis and message for the second recorded
            // signal, which can differ from _Axis.
            _Setup.TFuncModel.GetAxisAndMessage(_Axis, out string axis, out string msg);
            var i = 1;
            // Vector 1 records CurrRef on this axis and vector 2 the model's message; i advances
            // after each use, so the loop below zeroes every remaining slot up to
            // MaxNumOfRecVectors.
            cmds.Add(string.Format("A{0}[{1}]={2}", p.RecParam, i++, MessagesContainer.GetDataFromMnemonic("CurrRef").GetCanMessage(_Axis, 0)));
            cmds.Add(string.Format("A{0}[{1}]={2}", p.RecParam, i++, MessagesContainer.GetDataFromMnemonic(msg).GetCanMessage(axis, 0)));
            for (; i <= IdentityContainer.MaxNumOfRecVectors; i++) cmds.Add(string.Format("A{0}[{1}]=0", p.RecParam, i));
            // 8192 samples with a gap of 1.
            cmds.Add(string.Format("A{0}={1}", p.RecLength, 8192));
            cmds.Add("A" + p.RecGap + "=1");

            // The trigger watches this axis's InjectType against the setup's InjectTypeVal.
            var trig = new TriggerParamsValues(2, _Axis + "InjectType", _Setup.InjectTypeVal, -1, 0);
            cmds.AddRange(TriggerParams.GetSingleTrigDownloadCommands(_Axis, trig, 0, 1));
            // Both recorder commands follow the trigger download, so recording starts with the
            // configuration just sent.
            cmds.Add("A" + p.RecStop);
            cmds.Add("A" + p.RecStart);
            // The motor is enabled last, after everything else is configured.
            cmds.Add(_Axis + "MotorOn=1");
            _CommandsSender.Send(cmds);
        }

        private void OnCommandsSent() {
            // MotorOn is read back to confirm that the enable took effect.
            if (!_Aborted) _GetMotoOn.SendMessage(_Axis, "MotorOn");
        }

        private void GotMotorOn(object sender, SyvaZoEventArgs e) {
            if (_Aborted) return;
            // A reply of "0" means the motor did not come on.
            if (e.IsError || e.MsgReceived == "0") { StopOnError("Failed Motor On (Rx=" + e.MsgReceived + "); Check ConFlt status for failure reason"); return; }
            // Sends the same InjectType value the trigger was set up with.
            _SendInjectOn.SendMessage(_Axis, string.Format("{0}={1}", "InjectType", _Setup.InjectTypeVal));
        }

        private void SentInjectOn(object sender, SyvaZoEventArgs e) {
            if (_Aborted) return;
            if (e.IsError) { StopOnError("Failed setting InjectType; Err: " + ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e)); return; }
            OnStatus("Recording...");
            _RecTimeout.Start();
            _WaitForRecToEnd.Start();
        }

        private void RecordingEnded(string status) {
            // The timer is stopped before the abort check so it cannot report a timeout after
            // recording has ended.
            _RecTimeout.Stop();
            if (!_Aborted) _GetConFlt.SendMessage(_Axis, "ConFlt");
        }

        private void GotConFlt(object sender, SyvaZoEventArgs e) {
            if (_Aborted) return;
            // Any ConFlt value other than "0" means a fault occurred during the recording.
            if (e.MsgReceived != "0") { StopOnError("Motor stopped unexpectedly: " + ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e) + ".\nTry to reduce 'Current to use'"); return; }
            // Parameters are restored as soon as the recording is finished, before the upload.
            _RevertParams.Revert();
            OnStatus("Uploading recorded data...");
            _DataUploading.Start();
        }

        private void UploadingEnded(RecUploadResult e) {
            if (_Aborted) return;
            // Three lines are expected, read in order as recording time, current reference and
            // position.
            if (e.Lines.Count != 3) { StopOnError("Invalid recorded data"); return; }
            var recTime = e.Lines[0].Data;
            var currRef = e.Lines[1].Data;
            var pos = e.Lines[2].Data;
            // At least three time samples are needed because the sample period is taken from
            // entries 1 and 2.
            if (recTime.Count < 3) { StopOnError("Invalid 'Recording Time' data"); return; }
            OnStatus("Processing results...");
            _ProcessingRunning = true;
            new Task(() => {
                var p = new FastIdInOutParams {
                    nOrder = 350,
                    CutoffFreq_logFreq = -0.4545454545454545 * _Setup.PostProcessAmount + 45.45454545454545 + 5,
                    CurrRefList = currRef,
                    PosList = pos,
                    StartFreqUserInput = _Setup.FreqRangeFrom,
                    shownMaxFreq = _Setup.MaxFreq,
                    Ts = recTime[2] - recTime[1]
                };
                // An empty error string marks a successful calculation.
                var err = Algorithms.Instance.FastIdResults(p) ? "" : string.Format("Failed calculating results.\nError: {0}\n{1}", p.ErrorCode, "Please contact Cynevex for support");
                // Cleared before any callback, so a handler may start a new run.
                _ProcessingRunning = false;
                // An abort that arrives during processing is reported here, in place of the
                // results.
                if (_Aborted) Aborted?.Invoke();
                else if (!string.IsNullOrEmpty(err)) OnError?.Invoke(err);
                else OnDone?.Invoke(new IdentResults(p.FreqOut, p.GainOut, p.PhaseOut));
            }).Start();
        }

        private void StopOnError(string err) {
            _WaitForRecToEnd.Stop();
            _DataUploading.Stop();
            _RecTimeout?.Stop();
            // The recorder is stopped through a separate wrapper whose result is not handled here.
            _Cleanup.SendMessage(_Axis, new RecParamsResolver(1).RecStop);
            // Parameters are restored on every error path, including errors that occur after they
            // were already reverted.
            _RevertParams.Revert();
            OnError?.Invoke(err);
        }
    }
}
