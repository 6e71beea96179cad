using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyvaZo;
using SyvaZo.Services;

namespace PCSuite.HelperClasses
{
    /// <summary>
	/// Class used for checking if user programs are running or motors are enabled, when PCSuite disconnects from controller.
	/// If still active, asks user if willing to proceed and turn off through following controller functions.
	/// Used for later FW download, which should be avoided if any motor is enabled or user program is running.
	/// Also, PCSuite connection is left alive, controllers requests that connection is closed before FW download
	/// </summary>
    class HandleUserProgAndMotors
    {
        /// <summary>
        /// Called once with an error text and null lists, or with "" and the active threads and
        /// axes.
        /// </summary>
        public Action<string, List<int>, List<char>> CheckDone;
        public Action<string> MotorsTurnedOff;

        bool _IsUser1Mode = false;

        public void StartCheck(bool isUser1Mode)
        {
            _IsUser1Mode = isUser1Mode;
            Task t = new Task(RunCheck);
            t.Start();
        }
        /// <summary>
        /// The halt and disable commands use the mode from the last StartCheck.
        /// </summary>
        public void StartTurnOff(List<int> activeThreads, List<char> axes)
        {
            Task t = new Task(() => { RunTurnOff(activeThreads, axes); });
            t.Start();
        }

        public string GetDescriptionString(List<int> activeThreads, List<char>axes)
        {
            string s = "";
            if (activeThreads.Count > 0)
                s += "User program threads " + string.Join(", ", activeThreads) + " are active. ";
            if (axes.Count > 0)
                s += "Motors " + string.Join(", ", axes) + " are active. ";
            return s;
        }

        void RunCheck()
        {
            List<int> activeThreads = new List<int>();
            MessageData messData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ProgStat");
            // Thread indices start at 1 and include MaxArrayIndex.
            for (int i = 1; i <= messData.MaxArrayIndex; i++)       // check program threads status
            {
                SyvaZo.Services.SyvaZoEventArgs reply = CommAPIWrapper.Instance.SendReceive(Manage_FW.GetMessage(string.Format("A{0}[{1}]", "ProgStat", i), _IsUser1Mode));
                if (reply.IsError)
                {
                    CheckDone?.Invoke(string.Format("Failed reading user program thread {0} status: {1}", i, reply.MsgReceived), null, null);
                    return;
                }
                // Only an exact "1" counts as running; any other reply is taken as idle.
                if (reply.MsgReceived == "1")
                    activeThreads.Add(i);
            }

            SyvaZo.Services.SyvaZoEventArgs axesCountReply = CommAPIWrapper.Instance.SendReceive(Manage_FW.GetMessage("AIdentity[16]", _IsUser1Mode));
            int axesCount;
            // Unlike the thread loop, IsError is not checked; a non-numeric reply is what stops
            // the check.
            if (!int.TryParse(axesCountReply.MsgReceived, out axesCount))       // num of axes should be read while connected
            {
                CheckDone?.Invoke("Failed reading number of axes: " + axesCountReply.MsgReceived, null, null);
                return;
            }
            List<char> axes = new List<char>();
            // Axes are named by letter from 'A', e.g. 3 axes gives A, B, C.
            for (char ch = 'A'; ch < 'A' + axesCount; ch++)         // check motorOn determination for motor axes
            {
                axesCountReply = CommAPIWrapper.Instance.SendReceive(Manage_FW.GetMessage(string.Format("{0}{1}", ch, "MotorOn"), _IsUser1Mode));
                int motorOn;
                if (!int.TryParse(axesCountReply.MsgReceived, out motorOn))
                {
                    CheckDone?.Invoke(string.Format("Failed reading axis {0} {1}: {2}", ch, "MotorOn", axesCountReply.MsgReceived), null, null);
                    return;
                }
                // Any non-zero MotorOn value counts as enabled.
                if (motorOn != 0)
                    axes.Add(ch);
            }
            CheckDone?.Invoke("", activeThreads, axes);
        }

        void RunTurnOff(List<int> activeThreads, List<char> axes)
        {
            // Programs are halted before motors are disabled.
            if (activeThreads.Count > 0 && CommAPIWrapper.Instance.SendReceive(Manage_FW.GetMessage("AProgHaltAll", _IsUser1Mode)).IsError)         // send halt to all user prog threads AProgHaltAll
            {
                MotorsTurnedOff?.Invoke("Failed halting user program threads");
                return;
            }
            foreach (char ch in axes)
            {
                if (CommAPIWrapper.Instance.SendReceive(Manage_FW.GetMessage(string.Format("{0}{1}=0", ch, "MotorOn"), _IsUser1Mode)).IsError)
                    MotorsTurnedOff?.Invoke(string.Format("Failed turning off axis {0}",ch));
            }
            // Fires with "" after every axis has been tried, including after per-axis failure
            // messages.
            MotorsTurnedOff?.Invoke("");
        }
    }
}
