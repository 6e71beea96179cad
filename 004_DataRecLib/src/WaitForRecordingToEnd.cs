/*
 * Polls the controller after Start through a chain of asynchronous queries on one APISendWrapper.
 * First it reads the total record count, then RecStat, then, while the state is below 4, the
 * number of recorded items. A 50 ms one-shot timer then triggers the next RecStat query. Replies
 * are told apart by the text of the message that was sent. Stop sets a flag that discards any
 * later replies and timer ticks, which ends the chain.
 */
using System;
using System.Timers;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Services.ParamInfo;
using CharterLib;
using GeneralComms;

namespace DataRecLib
{
    public class WaitForRecordingToEnd
    {
        /// <summary>
        /// Read from the first reply and used as the denominator of the progress percentage. If
        /// parsing fails, it stays 0.
        /// </summary>
        private double _TotalNumberOfRecordings;
        private readonly int _RecSysID;
        private RecParamsResolver _RecResolver;

        public Action<string> ErrorEvent { get; set; }

        public Action<string> StateReceivedEvent { get; set; }

        public Action<double> NumberOfPointsSavedReceivedEvent { get; set; }

        public Action<string> RecordingEndedEvent { get; set; }

        private readonly APISendWrapper _SOM = new APISendWrapper(false);
        /// <summary>
        /// One-shot timer that is restarted only after each progress reply, so no two polls
        /// overlap.
        /// </summary>
        private readonly Timer _WaitForNextRequest = new Timer { Interval = 50, AutoReset = false };

        private volatile bool _Stopped;



        public WaitForRecordingToEnd(int recSysID = 1)
        {
            _RecSysID = recSysID;
            _SOM.ServiceEndedEvent += (sender, args) => { HandleMessageReceived(args); };
            _WaitForNextRequest.Elapsed += TimerHandle;
        }

        public void Start()
        {
            _Stopped = false;
            // A new resolver is created on every Start, so query names are resolved for _RecSysID.
            _RecResolver = new RecParamsResolver(_RecSysID);
            _SOM.SendMessage("A", $"{_RecResolver.RecData}[1]");
        }

        public void Stop()
        {
            _Stopped = true;
            _WaitForNextRequest.Stop();
        }

        private void HandleMessageReceived(SyvaZoEventArgs e)
        {
            if (_Stopped)
            {
                return;
            }
            if (e.IsError)
            {
                ErrorEvent?.Invoke($"Error occurred while waiting for the recording to end:\n{CommAPIWrapper.GetFormattedErrorText(e)}");
            }
            else if (e.MsgSent.Contains($"A{_RecResolver.RecData}[1]"))
            {
                double.TryParse(e.MsgReceived, out _TotalNumberOfRecordings);
                _SOM.SendMessage("A", _RecResolver.RecStat);
            }
            else if (e.MsgSent.Contains($"A{_RecResolver.RecStat}"))
            {
                int.TryParse(e.MsgReceived, out int val);
                string st = ParametersInfoDB.Instance.TryResolveValue("RecStat", val).Get(false);
                StateReceivedEvent?.Invoke(st);

                // A state of 4 or higher counts as ended; no further query is sent, so polling
                // stops.
                if (val >= 4)
                {
                    RecordingEndedEvent?.Invoke(st);
                }
                else
                {
                    _SOM.SendMessage("A", _RecResolver.GetRecDataNumOfRecItemsQry());
                }
            }
            else if (e.MsgSent.Contains(_RecResolver.GetRecDataNumOfRecItemsQry()))
            {
                int.TryParse(e.MsgReceived, out int val);
                // Example: 250 saved items out of 1000 total is reported as 25.
                NumberOfPointsSavedReceivedEvent?.Invoke(((double)val / _TotalNumberOfRecordings) * 100);
                _WaitForNextRequest.Start();
            }
        }

        private void TimerHandle(object sender, EventArgs e)
        {
            _WaitForNextRequest?.Stop();

            if (_Stopped)
            {
                return;
            }
            _SOM.SendMessage("A", _RecResolver.RecStat);
        }
    }
}
