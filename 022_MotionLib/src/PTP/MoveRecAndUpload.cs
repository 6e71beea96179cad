/*
 * Performs a move while the controller records data, then uploads the recording and hands the
 * result to OnDone. The stages are chained through callbacks: the bulk parameter batch, then
 * MotorOn=1, then Begin after an optional delay on a worker task. Recording then starts, either at
 * once or after a one-shot timer. WaitForRecordingToEnd runs next, guarded by a timeout timer,
 * followed by DataUploading and an optional settling sleep. Each stage checks the shared aborted
 * flag, so work arriving after Stop is dropped. The recording system id given to the constructor
 * is used by the wait, the upload and every RecParamsResolver.
 */
using System;
using System.Collections.Generic;
using GeneralComms;
using SyvaZo.Services;
using System.Timers;
using DataRecLib;
using System.Threading;
using System.Threading.Tasks;
using CharterLib;
using GeneralServices;
using Timer = System.Timers.Timer;

namespace MotionLib.PTP
{
    public class MoveRecAndUpload
    {
        #region Props
        public Action<RecUploadResult> OnDone { get; set; }
        public Action<string> OnError { get; set; }
        #endregion

        #region Private
        private readonly BulkSender _SendMoveAndRecParams = new BulkSender(true);

        private readonly APISendWrapper _SendMotorOn = new APISendWrapper(true);
        private readonly APISendWrapper _SendBegin = new APISendWrapper(true);

        private readonly WaitForRecordingToEnd _WaitForRec;
        private readonly Timer _RecTimeout = new Timer() { AutoReset = false };
        private readonly DataUploading _DataUploading;

        private readonly APISendWrapper _SendRecStart = new APISendWrapper(true);
        private readonly Timer _RecStartTimer = new Timer() { AutoReset = false };

        private readonly APISendWrapper _SendStop = new APISendWrapper(true);

        private RecParamsResolver _RecResolver;
        private string _Axis;
        private double _RecStartDelayMs;
        private int _BeginDelayMs;
        private int _SettlingTimeMs;
        private bool _Aborted;
        private int _RecSysID;
        #endregion

        #region Constructor
        public MoveRecAndUpload(int recSysID = 1)
        {
            _RecSysID = recSysID;
            _WaitForRec = new WaitForRecordingToEnd(recSysID);
            _DataUploading = new DataUploading(recSysID);

            // Errors from these helpers are forwarded directly, without checking the aborted flag.
            _SendMotorOn.ErrorEvent += (object s, SimpleEvent_EventArgs e) => { OnError?.Invoke(e.Message); };
            _SendBegin.ErrorEvent += (object s, SimpleEvent_EventArgs e) => { OnError?.Invoke(e.Message); };

            _WaitForRec.ErrorEvent += (string err) => { OnError?.Invoke(err); };
            _SendRecStart.ErrorEvent += (object s, SimpleEvent_EventArgs e) => { OnError?.Invoke(e.Message); };
            _DataUploading.ErrorEvent += (string err) => { OnError?.Invoke(err); };

            _SendMoveAndRecParams.OnDone += (List<SyvaZoEventArgs> r, string e) =>
            {
                if (_Aborted) return;
                if (!string.IsNullOrEmpty(e))
                {
                    OnError?.Invoke(e);
                    return;
                }
                // Motor-on is sent only after the whole recording and move batch has been
                // accepted.
                _SendMotorOn.SendMessage(_Axis, "MotorOn=1");
            };
            
            _SendMotorOn.ServiceEndedEvent += (object s, SyvaZoEventArgs e) =>
            {
                if (_Aborted) return;
                // Runs on a new task so the Begin delay does not block the thread that delivered
                // the reply. The aborted flag is checked again after sleeping because Stop may run
                // in the meantime.
                new Task(() =>
                {
                    if (_BeginDelayMs > 0)
                        Thread.Sleep(_BeginDelayMs);
                    if (_Aborted) return;
                    _SendBegin.SendMessage(_Axis, "Begin");
                }).Start();
            };
            
            _SendBegin.ServiceEndedEvent += (object s, SyvaZoEventArgs e) =>
            {
                if (_Aborted) return;
                // With a positive delay, recording start is postponed to the timer. Otherwise the
                // start command was already sent in the parameter batch, so only the wait and the
                // timeout begin here.
                if (_RecStartDelayMs > 0)
                {
                    _RecStartTimer.Stop();
                    _RecStartTimer.Interval = _RecStartDelayMs;
                    _RecStartTimer.Start();
                }
                else
                {
                    _WaitForRec.Start();
                    _RecTimeout.Start();
                }
            };
            
            _RecStartTimer.Elapsed += (object s, ElapsedEventArgs e) =>
            {
                _RecStartTimer?.Stop();
                if (_Aborted) return;
                // Uses the same "A" prefix as the recording commands added to the batch. Waiting
                // starts right after sending, without waiting for this command's reply.
                _SendRecStart.SendMessage("A", _RecResolver.RecStart);
                _WaitForRec.Start();
                // The timeout is counted from when waiting for the recording begins, not from the
                // move setup.
                _RecTimeout.Start();
            };

            _WaitForRec.RecordingEndedEvent += (string _) =>
            {
                _RecTimeout.Stop();
                if (!_Aborted)
                    _DataUploading.Start();
            };

            _DataUploading.UploadingEndedEvent += (RecUploadResult result) =>
            {
                if (_Aborted) return;
                if (_SettlingTimeMs > 0)
                {
                    new Task(() =>
                    {
                        Thread.Sleep(_SettlingTimeMs);
                        if (_Aborted) return;
                        OnDone?.Invoke(result);
                    }).Start();
                }
                else
                    OnDone?.Invoke(result);
            };

            _RecTimeout.Elapsed += (object s, ElapsedEventArgs e) =>
            {
                _RecTimeout?.Stop();
                if (_Aborted) return;
                // Stop is called here without an axis, so no stop command goes to the controller.
                // Only the local stages are cancelled before the error is reported.
                Stop();
                OnError?.Invoke($"Data recording failed to complete during allowed time ({_RecTimeout.Interval:F1} msec)");
            };
        }
        #endregion

        #region Public
        /// <summary>
        /// recParams is modified. The recording stop command is always appended, and the start
        /// command is appended too when there is no start delay. For example, with recStartDelayMs
        /// 0 the batch ends with stop then start. With 50 ms, only stop is added, and start is sent
        /// 50 ms after Begin is acknowledged.
        /// </summary>
        public void PerformMoveRecAndUpload(string axis, List<string> recParams, double timeoutMs, double recStartDelayMs, int beginDelayMs, int settlingTimeMs)
        {
            _RecTimeout.Stop();
            _RecTimeout.Interval = timeoutMs;
            // A new resolver for each run supplies the recording command names for this recording
            // system.
            _RecResolver = new RecParamsResolver(_RecSysID);
            _Axis = axis;
            _Aborted = false;

            _RecStartDelayMs = recStartDelayMs;
            _BeginDelayMs = beginDelayMs;
            _SettlingTimeMs = settlingTimeMs;

            recParams.Add("A" + _RecResolver.RecStop);
            if (recStartDelayMs <= 0)
                recParams.Add("A" + _RecResolver.RecStart);
            _SendMoveAndRecParams.Send(recParams);
        }

        public void Stop(string stopAxis = null)
        {
            _Aborted = true;
            _SendMoveAndRecParams.Stop();
            _WaitForRec.Stop();
            _DataUploading.Stop();
            _RecTimeout.Stop();
            _RecStartTimer.Stop();
            if (!string.IsNullOrEmpty(stopAxis))
            {
                _SendStop.SendMessage(stopAxis, "Stop");
            }
        }
        #endregion
    }
}
