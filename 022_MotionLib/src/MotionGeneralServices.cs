/*
 * Sends single text commands and queries to an axis through APISendWrapper and re-raises each
 * reply as ServiceEndedEvent. IsCanDownloadJerk is the one two-step service: it sets
 * _IsGettingJerk, sends either MotionStat or MotorOn, then converts that next reply into JerkOK or
 * JerkNotOK. Because the flag is per instance, a caller should have one request outstanding per
 * instance. Static helpers estimate motion times from a trapezoidal speed profile plus a smoothing
 * delay.
 */
using System;
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;

namespace MotionLib
{
    public class MotionGeneralServices
    {
        public event SimpleEvent ErrorEvent;
        public event EventHandler<SyvaZoEventArgs> ServiceEndedEvent;
        private readonly APISendWrapper _SOM = new APISendWrapper(true);

        public const string JerkOkStr = "JerkOK";
        public const string JerkNotOkStr = "JerkNotOK";

        public enum InjectPoint
        {
            Current,
            Velocity,
            Position,
            Force
        }

        /// <summary>
        /// Set by IsCanDownloadJerk and cleared by the next reply or error, so only that one reply
        /// is translated.
        /// </summary>
        private bool _IsGettingJerk;

        public MotionGeneralServices()
        {
            _SOM.ServiceEndedEvent += (object sender, SyvaZoEventArgs args) => MessageReceived(args);
            _SOM.ErrorEvent += (object sender, SimpleEvent_EventArgs args) =>
            {
                // The flag is cleared on error, so a failed jerk query does not cause the next
                // unrelated reply to be translated.
                _IsGettingJerk = false;
                ErrorEvent?.Invoke(sender, args);
            };
        }

        /// <summary>
        /// Example with the smoothing term ignored: distance 5000, speed 1000, accel = decel = 100,
        /// accelFactor 10. Each ramp takes 1 s and covers 500, so constant speed lasts (5000 −
        /// 1000)/1000 = 4 s, and the result is 6000 ms.
        /// </summary>
        public static double CalcMotionTimeMs(int distance, int accel, int accelFactor, int smoothValue, int speed, int decel)
        {
            speed = Math.Abs(speed);

            double accelTime = AccelTimeSec(speed, accel, accelFactor, smoothValue);
            double accelDist = 0.5 * accel * accelFactor * accelTime * accelTime;

            double decelTime = AccelTimeSec(speed, decel, accelFactor, smoothValue);
            double decelDist = 0.5 * decel * accelFactor * decelTime * decelTime;

            // When the two ramps cover more than the distance, this term comes out negative and
            // reduces the total.
            double constSpeedTime = (Math.Abs(distance) - (accelDist + decelDist)) / speed;

            double time = accelTime + constSpeedTime + decelTime;

            return time * 1000; // [mSec]
        }

        /// <summary>
        /// Returns only the constant-speed part of the CalcMotionTimeMs profile; the example there
        /// gives 4000 ms.
        /// </summary>
        public static double CalcConstMotionTimeMs(int distance, int accel, int accelFactor, int smoothValue, int speed, int decel)
        {
            speed = Math.Abs(speed);

            double accelTime = AccelTimeSec(speed, accel, accelFactor, smoothValue);
            double accelDist = 0.5 * accel * accelFactor * accelTime * accelTime;

            double decelTime = AccelTimeSec(speed, decel, accelFactor, smoothValue);
            double decelDist = 0.5 * decel * accelFactor * decelTime * decelTime;

            double constSpeedTime = (Math.Abs(distance) - (accelDist + decelDist)) / speed;

            return constSpeedTime * 1000; // [mSec]
        }

        /// <summary>
        /// Ramp time is speed divided by the scaled acceleration, plus a smoothing delay of
        /// 2^smoothValue current-loop samples converted to seconds.
        /// </summary>
        public static double AccelTimeSec(int speed, int accel, int accelFactor, int smoothValue) =>
            speed / (double)(accel * accelFactor) +
            Math.Pow(2, smoothValue) / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;

        public void IsCanDownloadJerk(string axis)
        {
            _IsGettingJerk = true;
            string smoothCmd = JerkHandler.GetSmoothMessage();
            MessageData md = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(smoothCmd.ToUpper());

            // The smoothing message's OKMotorOn flag chooses the query: if it is true, motion
            // status is asked; otherwise the motor-on state is asked. Either way, a reply of "0"
            // becomes JerkOK.
            if (md != null && md.OKMotorOn)
            {
                GetMotionStat(axis);
            }
            else
            {
                GetMotorOn(axis);
            }
        }

        public void Stop(string axis)
        {
            _SOM.SendMessage(axis, "Stop");
        }

        public void StopRepetitive(string axis)
        {
            _SOM.SendMessage(axis, "StopRep");
        }

        public void StopECAM(string axis)
        {
            _SOM.SendMessage(axis, "StopECAM");
        }

        public void MotorOn(string axis)
        {
            _SOM.SendMessage(axis, "MotorOn=1");
        }

        public void MotorOff(string axis)
        {
            _SOM.SendMessage(axis, "MotorOn=0");
        }

        public void Abort(string axis)
        {
            _SOM.SendMessage(axis, "Abort");
        }

        public void GetMotorOn(string axis)
        {
            _SOM.SendMessage(axis, "MotorOn");
        }

        public void SetECAMTableNum(string axis, int number)
        {
            _SOM.SendMessage(axis, $"ECAMTableNum={number}");
        }

        public void SetInjectPoint(string axis, InjectPoint point)
        {
            // The enum is sent as its integer value, for example Position as "InjectPoint=2".
            _SOM.SendMessage(axis, $"InjectPoint={(int)point}");
        }

        public void SetInjectType(string axis, int type)
        {
            _SOM.SendMessage(axis, $"InjectType={type}");
        }

        public void SetOpenLoopOn(string axis, int val)
        {
            _SOM.SendMessage(axis, $"OpenLoopOn={val}");
        }

        public void SetRelTrgt(string axis, int number)
        {
            _SOM.SendMessage(axis, $"RelTrgt={number}");
        }

        public void SetAbsTrgt(string axis, int number)
        {
            _SOM.SendMessage(axis, $"AbsTrgt={number}");
        }

        public void GetMotionStat(string axis)
        {
            _SOM.SendMessage(axis, "MotionStat");
        }

        public void GetMotionMode(string axis)
        {
            _SOM.SendMessage(axis, "MotionMode");
        }

        public void GetMotionSamples_2(string axis)
        {
            _SOM.SendMessage(axis, "MotionSamples[2]");
        }

        public void GetPosRef(string axis)
        {
            _SOM.SendMessage(axis, "PosRef");
        }

        private void MessageReceived(SyvaZoEventArgs e)
        {
            if (_IsGettingJerk)
            {
                _IsGettingJerk = false;

                // Only "0" maps to JerkOK. The translated event keeps the original sent message so
                // callers can still match the request.
                string resp = e.MsgReceived == "0" ? JerkOkStr : JerkNotOkStr;
                ServiceEndedEvent?.Invoke(this, new SyvaZoEventArgs(resp, e.MsgSent));
            }
            else
            {
                ServiceEndedEvent?.Invoke(this, e);
            }
        }
    }
}
