/*
 * Runs one measurement point on an axis as a chain of controller requests. It downloads motion
 * settings and a move to the start position, then polls until motion ends. It then checks the
 * motion reason, motor state and reached position, waits, and reads the chosen parameter ten
 * times. Each reply arrives in SOMOnServiceEndedEvent, which picks the next request from the
 * parameter just answered, so the steps run strictly one after another. The chain stops with
 * CycleEnded, carrying the position and the rounded average, or with ErrorEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using QualaTix;
using StatusesLib;

namespace TuningLib.Spring {
    public class SpringMeasureCycleRunner {
        public Action<string> ErrorEvent { get; set; }
        public Action<long, int> CycleEnded { get; set; }
        public bool IsCanceled { get; set; }
        
        private string _Axis;
        private long _FromPosition;
        private string _ReadParameter;
        private const int _WaitMotionEndPollDelayMsec = 100;
        /// <summary>
        /// With a 100 ms poll step this allows 100 MotionStat replies, about 10 seconds, before the
        /// move is reported as failed.
        /// </summary>
        private const int _WaitMotionEndTimeoutMsec = _WaitMotionEndPollDelayMsec * 100; // 10 seconds
        private int _WaitMotionEndPollingTime;
        private int _WaitBeforeCurrRefMs;
        private readonly BulkSender _MoveToPositionSender = new (true);
        private readonly APISendWrapper _SOM = new (true);
        private readonly List<int> _CurrRefResults = new();

        public SpringMeasureCycleRunner() {
            _SOM.ErrorEvent += (_, args) => ErrorEvent?.Invoke(args.Message);
            _SOM.ServiceEndedEvent += SOMOnServiceEndedEvent;
            // A non-empty error from the bulk download ends the cycle with ErrorEvent; otherwise
            // polling for the end of motion starts.
            _MoveToPositionSender.OnDone += (_, error) => {
                if (!string.IsNullOrEmpty(error)) {
                    ErrorEvent?.Invoke(error);
                    return;
                }
                StartWaitingForMotionEnd();
            };
        }

        public void StartMeasureCycle(string axis, int fromPosition, long speed, int waitBeforeCurrRefMs, string readParameter) {
            IsCanceled = false;
            _Axis = axis;
            _FromPosition = fromPosition;
            _WaitBeforeCurrRefMs = waitBeforeCurrRefMs;
            _ReadParameter = readParameter;
            _CurrRefResults.Clear();

            // Acceleration and deceleration are set to three times the speed, so a speed of 50000
            // counts/sec gives 150000.
            double accel = speed * 3;
            List<string> cmds = new() {
                $"{_Axis}Speed={speed}",
                $"{_Axis}Accel={accel}",
                $"{_Axis}Decel={accel}",
                $"{_Axis}MotionMode=1",
                $"{_Axis}RelTrgt=0",
                $"{_Axis}AbsTrgt={fromPosition}",
                $"{_Axis}MotorOn=1",
                $"{_Axis}Begin"
            };
            _MoveToPositionSender.Send(cmds);
        }

        private void StartWaitingForMotionEnd() {
            _WaitMotionEndPollingTime = 0;
            _SOM.SendMessage(_Axis, "MotionStat");
        }

        private void SOMOnServiceEndedEvent(object sender, SyvaZoEventArgs e) {
            // Cancelation is checked only when a reply arrives; it then ends the cycle with
            // CycleEnded(0, 0) instead of sending the next request.
            if (IsCanceled) {
                CycleEnded?.Invoke(0, 0);
                return;
            }
            // The parameter name is the sent message without its first character. Branches are
            // tested in order, so a read parameter equal to one of the earlier names is handled by
            // that earlier branch.
            string parameter = e.MsgSent.Substring(1);
            if (parameter == "MotionStat") {
                // 0 = motion ended
                if (e.MsgReceived == "0") {
                    _SOM.SendMessage(_Axis, "MotionReason");
                    return;
                }
                _WaitMotionEndPollingTime += _WaitMotionEndPollDelayMsec;
                // Each non-zero reply adds 100 ms. The hundredth reply brings the total to 10000,
                // which is not below the timeout, so the error is raised instead of another poll.
                if (_WaitMotionEndPollingTime < _WaitMotionEndTimeoutMsec) {
                    Thread.Sleep(_WaitMotionEndPollDelayMsec);
                    _SOM.SendMessage(_Axis, "MotionStat");
                } else {
                    ErrorEvent?.Invoke(Local.Format(Local.Error_FailedPosition, _FromPosition, _WaitMotionEndTimeoutMsec));
                }
            } else if (parameter == "MotionReason") {
                if (e.MsgReceived == "0") {
                    _SOM.SendMessage(_Axis, "MotorOn");
                } else {
                    int.TryParse(e.MsgReceived, out int reason);
                    ErrorEvent?.Invoke(Local.Format(Local.Error_IncorrectMotionReason, MotionReasonTexts.GetText(reason, MotionReasonTexts.MotionEndedType.Usual)));
                }
            } else if (parameter == "MotorOn") {
                //motor on
                if (e.MsgReceived == "1") {
                    _SOM.SendMessage(_Axis, "PosRef");
                } else {
                    ErrorEvent?.Invoke(Local.Error_MotorStoppedUnexpectedly12);
                }
            } else if (parameter == "PosRef") {
                //PosRef
                long.TryParse(e.MsgReceived, out long posRef);
                // The position must be within one count: for a start position of 1000, readings
                // from 999 to 1001 pass. An unparsable reply leaves posRef at 0.
                if (posRef < _FromPosition - 1 || posRef > _FromPosition + 1) {
                    ErrorEvent?.Invoke(Local.Format(Local.Error_IncorrectPosRef, posRef, _FromPosition));
                    return;
                }
                Thread.Sleep(_WaitBeforeCurrRefMs);
                _SOM.SendMessage(_Axis, _ReadParameter);
            } else if (parameter == _ReadParameter) {
                // Current Reference
                int.TryParse(e.MsgReceived, out int reference);
                _CurrRefResults.Add(reference);
                if (_CurrRefResults.Count < 10) {
                    Thread.Sleep(10);
                    _SOM.SendMessage(_Axis, _ReadParameter);
                } else {
                    // The average is rounded to an integer; for example, readings summing to 1234
                    // give 123.4 and then 123. Math.Round rounds exact halves to the even
                    // neighbour.
                    int avgReference = (int)Math.Round((double)_CurrRefResults.Sum() / _CurrRefResults.Count);
                    CycleEnded?.Invoke(_FromPosition, avgReference);
                }
            }
        }
    }
}
