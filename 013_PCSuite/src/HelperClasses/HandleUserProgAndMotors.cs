/*
 * Finds which user-program threads are running and which axes have motors on, then on request
 * stops them, each on a worker thread. Results come back through CheckDone and MotorsTurnedOff, so
 * handlers run off the UI thread. A caller runs StartCheck, builds text from GetDescriptionString,
 * and passes the same lists to StartTurnOff.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyvaZo;
using SyvaZo.Services;
using QualaTix;

namespace PCSuite.HelperClasses
{
    internal class HandleUserProgAndMotors
    {
        /// <summary>
        /// Arguments are an error text (empty on success), active thread numbers and axes with
        /// motors on; both lists are null when an error is reported.
        /// </summary>
        public Action<string, List<int>, List<char>> CheckDone;
        public Action<string> MotorsTurnedOff;

        public void StartCheck()
        {
            Task.Run(RunCheck);
        }

        public void StartTurnOff(List<int> activeThreads, List<char> axes)
        {
            Task.Run(() => RunTurnOff(activeThreads, axes));
        }

        /// <summary>
        /// Returns an empty string when both lists are empty, which callers take to mean nothing
        /// needs stopping.
        /// </summary>
        public string GetDescriptionString(List<int> activeThreads, List<char> axes)
        {
            string str = "";
            if (activeThreads.Count > 0)
                str += Local.Format(Local.ActiveThreadsDescription, string.Join(", ", activeThreads));
            if (axes.Count > 0)
                str += Local.Format(Local.ActiveMotorsDescription, string.Join(", ", axes));

            return str;
        }

        private void RunCheck()
        {
            List<int> activeThreads = new List<int>();

            MessageData progStat = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ProgStat");
            // Thread indices run from 1 to MaxArrayIndex inclusive; a reply of "1" marks that
            // thread as active.
            for (int i = 1 ; i <= progStat.MaxArrayIndex ; i++)
            {
                SyvaZoEventArgs res = CommAPIWrapper.Instance.SendReceive(
                    new SyvaZoMessage($"A{"ProgStat"}[{i}]"));
                if (res.IsError)
                {
                    CheckDone?.Invoke(Local.Format(Local.FailedReadingUserProgramThreadStatus, i, res.MsgReceived),
                        null, null);
                    return;
                }

                if (res.MsgReceived == "1") activeThreads.Add(i);
            }

            int axes;
            // The reply is parsed as the number of axes; non-numeric text ends the check with an
            // error.
            SyvaZoEventArgs args = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage($"AIdentity[16]"));
            if (!int.TryParse(args.MsgReceived, out axes))
            {
                CheckDone?.Invoke(Local.Format(Local.FailedReadingNumberOfAxes, args.MsgReceived), null, null);
                return;
            }

            List<char> axesOn = new List<char>();
            // Axis indices 0 to axes-1 are turned into axis letters for the MotorOn query; any
            // non-zero reply counts as powered.
            for (int i = 0; i < axes; i++)
            {
                char axis = SyvaZoAxisHelper.ToAxis(i);
                args = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage($"{axis}{"MotorOn"}"));
                if (!int.TryParse(args.MsgReceived, out int motorOn))
                {
                    CheckDone?.Invoke(Local.Format(Local.FailedReadingAxisMotorOn, axis, args.MsgReceived), null, null);
                    return;
                }

                if (motorOn != 0) axesOn.Add(axis);
            }

            CheckDone?.Invoke("", activeThreads, axesOn);
        }

        /// <summary>
        /// Halts all threads with one command if any were active, then turns off each axis's motor,
        /// stopping at the first axis whose command returns an error.
        /// </summary>
        private void RunTurnOff(List<int> activeThreads, List<char> axes)
        {
            if (activeThreads.Count > 0)
            {
                SyvaZoEventArgs halt = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage("AProgHaltAll"));
                if (halt.IsError)
                {
                    MotorsTurnedOff?.Invoke($"Failed halting user program threads: {halt.MsgReceived}");
                    return;
                }
            }

            foreach (char axis in axes)
            {
                SyvaZoEventArgs res = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage($"{axis}MotorOn=0"));
                if (res.IsError)
                {
                    MotorsTurnedOff?.Invoke(Local.Format(Local.FailedTurningOffAxis, axis));
                    return;
                }
            }

            MotorsTurnedOff?.Invoke("");
        }
    }
}
