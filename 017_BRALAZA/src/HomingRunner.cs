/*
 * Starts and stops the controller's homing program for one axis. StartSearch polls ProgStat from
 * thread 1 upward until it finds a thread whose status is not "1", points that thread at the axis,
 * sets UserParam[11] and runs task 3 there. StopSearch clears UserParam[11] and, after a pause,
 * halts the thread if it is still running. Every outcome ends in OnDone, with an empty string for
 * success or the error text otherwise.
 */
using System;
using System.Threading.Tasks;
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using SyvaZo.Services;
using QualaTix;

namespace BRALAZA
{
    class HomingRunner
    {
        public Action<string> OnDone { get; set; }

        /// <summary>
        /// _Axis and _HomingThread are set by StartSearch and reused by StopSearch, so a stop
        /// targets the thread chosen by the most recent start (0 if there was none).
        /// </summary>
        private char _Axis;
        private int _HomingThread;
        private const int HomingTask = 3;
        private int _MaxProgStat;
        private const int SleepMs = 500;

        public void StartSearch(char axis)
        {
            this._Axis = axis;
            this._HomingThread = 1;

            MessageData m = MessagesContainer.GetDataFromMnemonic("ProgStat");
            // Highest valid ProgStat index; threads are tried up to and including it.
            this._MaxProgStat = m.MaxArrayIndex;

            CommAPIWrapper.Instance.Send(new SyvaZoMessage(this.OnProgStatStart, string.Format("A{0}[{1}]", "ProgStat", this._HomingThread)));
        }
        public void StopSearch(char axis)
        {
            // Force the homing program to exit
            CommAPIWrapper.Instance.Send(new SyvaZoMessage(string.Format("{0}UserParam[11]=0", axis)));

            // Some of the sends are not showing, so ProgStat=1 remains even though the program has halted.
            // End the sends with a delay:
            Task.Run(() =>
            {
                System.Threading.Thread.Sleep(HomingRunner.SleepMs);
                CommAPIWrapper.Instance.Send(new SyvaZoMessage(this.OnProgStatStop, string.Format("A{0}[{1}]", "ProgStat", this._HomingThread)));
            });
        }

        private void OnProgStatStart(object sender, SyvaZoEventArgs e)
        {
            if (e.IsError)
            {
                this.OnDone?.Invoke(ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e));
                return;
            }
            else if (e.MsgReceived == "1")
            {
                // Reply "1" means the thread is busy, so the next one is tried.
                this._HomingThread++;
                if (this._HomingThread > this._MaxProgStat)
                {
                    this.OnDone?.Invoke(QualaTix.Local.NoAvailableUserProgramThreads);
                    return;
                }
                CommAPIWrapper.Instance.Send(new SyvaZoMessage(this.OnProgStatStart, string.Format("A{0}[{1}]", "ProgStat", this._HomingThread)));
                return;
            }

            // OK
            int chooseAxis = SyvaZo.Services.SyvaZoAxisHelper.ToAxisIdx(this._Axis);
            CommAPIWrapper.Instance.Send(new SyvaZoMessage(string.Format("AChooseAxis[{0}]={1}", this._HomingThread, chooseAxis)));
            // The axis is written both to the chosen thread's entry and to index 13 before the
            // program is started.
            CommAPIWrapper.Instance.Send(new SyvaZoMessage(string.Format("AChooseAxis[13]={0}", chooseAxis)));
            CommAPIWrapper.Instance.Send(new SyvaZoMessage(string.Format("{0}UserParam[11]=1", this._Axis)));

            // The ProgRun reply goes to OnSentCmd, which raises OnDone.
            CommAPIWrapper.Instance.Send(new SyvaZoMessage(this.OnSentCmd, string.Format("A{0}[{1}],{2}", "ProgRun", this._HomingThread, HomingRunner.HomingTask)));
        }

        private void OnProgStatStop(object sender, SyvaZoEventArgs e)
        {
            // A thread still reporting "1" after the delay has not exited on its own, so it is
            // halted.
            if (e.MsgReceived == "1")
            {
                CommAPIWrapper.Instance.Send(new SyvaZoMessage(this.OnSentCmd, string.Format("A{0}[{1}]", "ProgHalt", this._HomingThread)));
            }
            else
                this.OnDone?.Invoke(e.IsError ? ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e) : "");
        }
        private void OnSentCmd(object sender, SyvaZoEventArgs e)
        {
            this.OnDone?.Invoke(e.IsError ? ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e) : "");
        }
    }
}
