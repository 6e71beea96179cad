/*
 * Runs one single-axis move and reports when it has finished and settled. PerformMoveOnly sends
 * the move parameters, followed by motor-on and begin commands, as one bulk batch. When the batch
 * succeeds, a WaitForMotionsToEnd watcher starts, and once the motion ends cleanly an optional
 * one-shot settle timer delays OnDone. Stop sets an aborted flag that every stage checks, so late
 * callbacks are dropped.
 */
using System;
using System.Collections.Generic;
using GeneralComms;
using SyvaZo.Services;
using System.Timers;

namespace MotionLib.PTP
{
    /// <summary>
    /// Tells the motion watcher which axes to watch, how long to allow, and which flag and value
    /// mark a finished motion.
    /// </summary>
    public class MotionWaitParams
    {
        #region Public
        public List<char> Axes { get; }
        public int MaxMotionTimeMs { get; }
        public string EndFlag { get; }
        public int EndVal { get; }
        #endregion
        public MotionWaitParams(List<char> axes, int maxMotionTimeMs, string endFlag = "MotionStat", int endVal = 0)
        {
            Axes = axes;
            MaxMotionTimeMs = maxMotionTimeMs;
            EndFlag = endFlag;
            EndVal = endVal;
        }
    }

    public class MoveOnly
    {
        #region Props
        public Action OnDone { get; set; }
        public Action<string> OnError { get; set; }
        #endregion

        #region Private
        private MotionWaitParams _WaitParams;
        private double _SettleTimeMs;
        private bool _Aborted;
        private readonly BulkSender _SendMoveParams = new BulkSender(true) { SuppressErrorMessage = true };
        private readonly WaitForMotionsToEnd _WaitForMotion = new WaitForMotionsToEnd();
        private readonly Timer _SettleTimer = new Timer() { AutoReset = false };
        private readonly APISendWrapper _SendStop = new APISendWrapper(true);
        #endregion

        #region Constructor
        public MoveOnly()
        {
            _SendMoveParams.OnDone += (List<SyvaZoEventArgs> r, string e) =>
            {
                // Ignores a batch result that arrives after Stop.
                if (_Aborted) return;
                if (!string.IsNullOrEmpty(e))
                {
                    OnError?.Invoke(e);
                    return;
                }
                _WaitForMotion.Start(_WaitParams);
            };

            _WaitForMotion.OnMotionsEnded += (MotionsEndedState mes) =>
            {
                if (_Aborted) return;
                string status = mes.GetStatus();
                if (!string.IsNullOrEmpty(status))
                {
                    OnError?.Invoke(status);
                    return;
                }
                // A zero or negative settle time finishes at once without using the timer.
                if (_SettleTimeMs <= 0)
                {
                    OnDone?.Invoke();
                    return;
                }
                _SettleTimer.Stop();
                _SettleTimer.Interval = _SettleTimeMs;
                _SettleTimer.Start();

            };

            _SettleTimer.Elapsed += (object s, ElapsedEventArgs e) =>
            {
                _SettleTimer?.Stop();
                if (!_Aborted)
                    OnDone?.Invoke();
            };
        }
        #endregion

        #region Public
        public void PerformMoveOnly(string axis, List<string> moveParams, double maxMotionTimeMs, double settleTimeMs = 0.0)
        {
            _SettleTimer.Stop();
            _Aborted = false;

            _SettleTimeMs = settleTimeMs;
            // The allowed time covers the move plus settling, truncated to int. For example,
            // 1500.7 ms of motion and 200 ms of settling give 1700 ms. Only the first character of
            // axis is watched.
            _WaitParams = new MotionWaitParams(new List<char>() { axis[0] }, (int)(maxMotionTimeMs + settleTimeMs), "MotionStat", 0);
            // These commands are appended to the caller's own list, so motor-on and begin are sent
            // after all the given parameters.
            moveParams.Add($"{axis}MotorOn=1");
            moveParams.Add($"{axis}Begin");
            _SendMoveParams.Send(moveParams);
        }

        public void Stop(string stopAxis = null)
        {
            _Aborted = true;
            _SendMoveParams.Stop();
            _WaitForMotion.Abort();
            _SettleTimer.Stop();
            // Without an axis, only the local waiting is cancelled. The controller is told to stop
            // only when an axis is given.
            if (!string.IsNullOrEmpty(stopAxis))
            {
                _SendStop.SendMessage(stopAxis, "Stop");
            }
        }
        #endregion
    }
}
