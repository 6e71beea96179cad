/*
 * Waits until every given axis reports the end flag (MotionStat by default) at its end value, or
 * until the time limit passes, and then asks the controller how each motion ended
 * (GetMotionsEndedState). The result goes to OnMotionsEnded as a MotionsEndedState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using GeneralComms;
using SyvaZo.Services;

namespace MotionLib.PTP
{
    /// <summary>
    /// How the motions of a wait ended: per axis the error text ("" for a normal end), and
    /// whether the time limit passed before all axes ended.
    /// </summary>
    public class MotionsEndedState
    {
        public Dictionary<char, string> AxesErrors { get; }
        /// <summary>
        /// The time limit passed before every axis reached its end value.
        /// </summary>
        public bool IsInTargetTimeout { get; }
        public string Error { get; }

        public MotionsEndedState(Dictionary<char, string> axesErrors, bool isInTargetTimeout, string error = "")
        {
            AxesErrors = axesErrors ?? new Dictionary<char, string>();
            IsInTargetTimeout = isInTargetTimeout;
            Error = error ?? "";
        }

        /// <summary>
        /// "" when all motions ended normally. The timeout counts as an error only with
        /// isTimeoutError; outlbl puts the axis name before each axis error.
        /// </summary>
        public string GetStatus(bool isTimeoutError = true, bool outlbl = true)
        {
            List<string> errors = new List<string>();
            if (!string.IsNullOrEmpty(Error))
                errors.Add(Error);

            if (IsInTargetTimeout && isTimeoutError)
                errors.Add("Motion did not end in the given time");

            foreach (var pair in AxesErrors.Where(d => !string.IsNullOrEmpty(d.Value)))
                errors.Add(outlbl ? $"Axis {pair.Key}: {pair.Value}" : pair.Value);

            return string.Join("\n", errors);
        }
    }

    public class WaitForMotionsToEnd
    {
        public Action<MotionsEndedState> OnMotionsEnded { get; set; }

        private const int PollIntervalMs = 100;
        private readonly APISendWrapper _Poll = new APISendWrapper(false);
        private readonly GetMotionsEndedState _GetStates = new GetMotionsEndedState();
        private readonly Timer _PollTimer = new Timer(PollIntervalMs) { AutoReset = false };
        private MotionWaitParams _Params;
        private List<char> _AxesLeft;
        private DateTime _Deadline;
        private bool _IsTimeout;
        private bool _Aborted;

        public WaitForMotionsToEnd()
        {
            _Poll.ServiceEndedEvent += GotFlag;
            _PollTimer.Elapsed += (s, e) => PollNext();
            _GetStates.OnGotStates += states =>
            {
                if (!_Aborted)
                    OnMotionsEnded?.Invoke(new MotionsEndedState(states, _IsTimeout));
            };
        }

        public void Start(MotionWaitParams waitParams)
        {
            _Aborted = false;
            _IsTimeout = false;
            _Params = waitParams;
            _AxesLeft = waitParams.Axes.Distinct().ToList();
            _Deadline = DateTime.Now.AddMilliseconds(waitParams.MaxMotionTimeMs);
            PollNext();
        }

        public void Abort()
        {
            _Aborted = true;
            _PollTimer.Stop();
            _GetStates.Stop();
        }

        private void PollNext()
        {
            if (_Aborted)
                return;

            if (_AxesLeft.Count == 0 || DateTime.Now > _Deadline)
            {
                _IsTimeout = _AxesLeft.Count > 0;
                _GetStates.Start(_Params.Axes.Distinct().ToList());
                return;
            }

            _Poll.SendMessage(_AxesLeft[0].ToString(), _Params.EndFlag);
        }

        private void GotFlag(object sender, SyvaZoEventArgs e)
        {
            if (_Aborted)
                return;

            if (e.IsError)
            {
                OnMotionsEnded?.Invoke(new MotionsEndedState(null, false, SyvaZo.CommAPIWrapper.GetFormattedErrorText(e)));
                return;
            }

            // An axis that reached its end value leaves the list; the next axis is asked at once,
            // and when the first axis left is still moving, the next poll waits an interval.
            if (int.TryParse(e.MsgReceived, out int val) && val == _Params.EndVal)
            {
                _AxesLeft.Remove(e.MsgSent[0]);
                PollNext();
            }
            else
            {
                _PollTimer.Start();
            }
        }
    }
}
