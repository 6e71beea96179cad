/*
 * Runs commutation phasing. It writes a set of ComtMode values to the axis, then polls
 * ComtStatus[1] with a one-shot timer. Polling stops when the status reaches StepTime, goes
 * negative or fails to read, or when the accumulated wait passes the timeout. Each reply re-arms
 * the timer, so only one query is in flight at a time. Final outcomes are reported through OnDone
 * and intermediate statuses through OnState.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using SyvaZo.Services;
using ParamInfo = SyvaZo.Services.ParamInfo;
using GeneralComms;
using QualaTix;

namespace PCSuite.Wizards.AutoTune
{
    class PhasingResults : TuneResultsBase
    {
        public string CompletionStatus { get; set; }
    }

    class Phasing
    {
        /// <summary>
        /// Written as ComtMode[3] and also used as the ComtStatus[1] value that counts as
        /// completion.
        /// </summary>
        public const int StepTime = 100;

        public Action<string> OnState { get; set; }
        public Action<PhasingResults> OnDone { get; set; }

        readonly TuneParams _TP;

        readonly Timer _GetComtStatus_1_Timer;
        /// <summary>
        /// Counts the number of polls times the timer interval, rather than measured wall time.
        /// </summary>
        private double _ElapsedMs = 0;

        private string Axis => _TP.Axis;

        readonly BulkSender _SendPhasingParams = new BulkSender(isNotifyOnFault: true);
        readonly APISendWrapper _GetComtStatus_1 = new APISendWrapper(isNotifyOnFault: false);

        public Phasing(TuneParams tp)
        {
            _TP = tp;
            _SendPhasingParams.OnDone += SentPhasingParams;
            _GetComtStatus_1.ServiceEndedEvent += GotComtStatus_1;
            
            // With AutoReset false, each start fires a single query; GotComtStatus_1 restarts the
            // timer, so polls never overlap.
            _GetComtStatus_1_Timer = new Timer(_TP.PhasingIntervalMs) { AutoReset = false };
            _GetComtStatus_1_Timer.Elapsed += (s, e) =>
            {
                _GetComtStatus_1_Timer.Stop();
                _GetComtStatus_1.SendMessage(Axis, "ComtStatus[1]");
            };

        }

        public void Start()
        {
            OnState?.Invoke(Local.Phasing_Starting);
            List<string> cmds = new List<string>()
            {
                Axis+"ComtMode[1]=0",
                Axis+"ComtMode[2]="+ _TP.ComtMode_2,
                Axis+"ComtMode[3]="+StepTime.ToString(),
                Axis+"ComtMode[6]=0",
                Axis+"ComtMode[18]="+"15",
                Axis+"ComtMode[19]="+"0",
                Axis+"ComtMode"+string.Format("[5]={0}", 202),
            };

            _SendPhasingParams.Send(cmds);

        }

        private void SentPhasingParams(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                OnDone?.Invoke(new PhasingResults()
                {
                    Error = state
                });
                return;
            }

            _GetComtStatus_1_Timer.Start();
            return;

        }

        private void GotComtStatus_1(object sender, SyvaZoEventArgs e)
        {
            // With a 200 ms interval and a 10000 ms timeout, the fiftieth reply reaches the limit.
            // Because this check runs first, that reply ends in a timeout whatever it holds.
            _ElapsedMs += _GetComtStatus_1_Timer.Interval;

            if (_ElapsedMs >= _TP.PhasingTimeoutMs)
            {
                OnDone?.Invoke(new PhasingResults()
                {
                    Error = Local.Format(Local.Phasing_TimeoutError, _TP.PhasingTimeoutMs)
                });
                return;
            }

            if (e.IsError || !int.TryParse(e.MsgReceived, out int vl))
            {
                OnDone?.Invoke(new PhasingResults()
                {
                    Error = ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e)
                });
                return;
            }

            // Turns the raw value into readable text for both the error and progress messages.
            string op = ParamInfo.ParametersInfoDB.Instance.TryResolveValue("ComtStatus", 1, vl).Get(false);

            if (vl < 0)
            {
                OnDone?.Invoke(new PhasingResults()
                {
                    Error = Local.Format(Local.Phasing_Error, op)
                });
                return;
            }

            // Any value from StepTime upward counts as done, so 100 or above; values from 0 to 99
            // are progress.
            if (vl >= StepTime)
            {
                OnDone?.Invoke(new PhasingResults()
                {
                    CompletionStatus = op
                });
                return;
            }

            OnState?.Invoke(Local.Format(Local.Phasing_Progress, op));

            _GetComtStatus_1_Timer.Start();
            return;
        }
    }
}
