/*
 * Starts one point-to-point move of an axis: sends the motion profile (speed, accelerations,
 * smoothing), the motion mode (single or repetitive) and the target, then turns the motor on and
 * begins. OnMotionStarted gets whether a jerk (smoothing) value was sent; ErrorEvent gets the
 * controller's error.
 */
using System;
using System.Collections.Generic;
using GeneralComms;
using GeneralServices;
using SyvaZo.Services;

namespace MotionLib.PTP
{
    public abstract class MovePtpBase
    {
        public Action<bool> OnMotionStarted { get; set; }
        public event SimpleEvent ErrorEvent;

        private readonly BulkSender _Sender = new BulkSender(true);
        private bool _IsWithJerk;

        /// <summary>
        /// The target command, "AbsTrgt" or "RelTrgt".
        /// </summary>
        protected abstract string TargetMnemonic { get; }

        protected MovePtpBase()
        {
            _Sender.OnDone += (List<SyvaZoEventArgs> results, string err) =>
            {
                if (!string.IsNullOrEmpty(err))
                    ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs(err));
                else
                    OnMotionStarted?.Invoke(_IsWithJerk);
            };
        }

        public void Start(string axis, int target, EMotionMode mode, int accel, int decel, int accelFact, int emrgDec, int speed, int smooth, int waitBetweenRep)
        {
            bool isRepetitive = mode == EMotionMode.PTP_Rep;
            var messages = SyvaZo.CommAPIWrapper.MessagesContainer;
            _IsWithJerk = messages.Contains("Smooth");

            List<string> commands = new List<string>
            {
                $"{axis}MotionMode={(int)(isRepetitive ? EMotionMode.PTP_Rep : EMotionMode.PTP)}",
                $"{axis}Speed={speed}",
                $"{axis}Accel={accel}",
                $"{axis}Decel={decel}",
                $"{axis}AccelFact={accelFact}",
                $"{axis}EmrgDec={emrgDec}",
            };

            if (_IsWithJerk)
                commands.Add($"{axis}Smooth={smooth}");

            if (isRepetitive)
                commands.Add($"{axis}RptWait={waitBetweenRep}");

            commands.Add($"{axis}{TargetMnemonic}={target}");
            commands.Add($"{axis}MotorOn=1");
            commands.Add($"{axis}Begin");
            _Sender.Send(commands);
        }
    }

    public class MoveAbsolute : MovePtpBase
    {
        protected override string TargetMnemonic => "AbsTrgt";
    }

    public class MoveRelative : MovePtpBase
    {
        protected override string TargetMnemonic => "RelTrgt";
    }
}
