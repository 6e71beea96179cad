/*
 * Runs the periodic scope upload loop. Start sends the gap, the collector's scope parameters and
 * the on command as one bulk send, and a clean completion sends the first upload request over a
 * separate CommAPI instance that Connect opens. Each reply goes to the DataCollectM, the status is
 * refreshed and the RapidTimer is rearmed, so only one request is outstanding at a time. Restart,
 * Stop and the reply handler all take lock(this), and clearing Running is what ends the loop.
 */
using SyvaZo;
using SyvaZo.Services;
using System;
using System.Collections.Generic;

namespace DataRecLib.Scope.Models
{
    internal class DataUploadM
    {
        public const string ScopeOn = "ScopeOn";
        public const string ScopeStatus = "ScopeStatus";
        public const string ScopeGap = "ScopeGap";
        public const string ScopeAbout = "ScopeAbout";
        public const string ScopeParams = "ScopeParams";

        public Action<string> OnError { get; set; }

        public bool Running
        {
            get;
            private set;
        }

        private uint _CycleMsec;

        private DataCollectM _DataCollect;

        private readonly ScopeContainer _ScopeContainer;

        private readonly GeneralServices.RapidTimer _Timer;

        private readonly CommAPI _ScopeUploadAPI;

        /// <summary>
        /// Carries the parameter and on commands as one batch, and its OnDone drives DoneScopeOn.
        /// Its own error dialogs are suppressed, so failures reach callers only through OnError.
        /// </summary>
        private readonly GeneralComms.BulkSender _ScopeOn = new GeneralComms.BulkSender(true) { SuppressErrorMessage = true };
        private readonly GeneralComms.APISendWrapper _ScopeOff = new GeneralComms.APISendWrapper(false);

        public DataUploadM(ScopeContainer sc)
        {
            _ScopeContainer = sc;
            _Timer = new GeneralServices.RapidTimer(OnTick);
            _ScopeUploadAPI = new CommAPI();
            _ScopeOn.OnDone += DoneScopeOn;
            _ScopeOff.ServiceEndedEvent += (s, e) =>
            {
                if (e.IsError)
                {
                    OnError?.Invoke(e.MsgReceived);
                }
            };
        }

        internal void Connect()
        {
            if (_ScopeUploadAPI.IsConnected)
                return;

            // Uses the connection data of the shared wrapper, so this instance reaches the same
            // device as the main connection.
            var ret = _ScopeUploadAPI.Connect(CommAPIWrapper.Instance.CurrentConnectionData, false);
            if (ret != SyvaZo.Shared.ConnectResult.Success)
            {
                OnError?.Invoke($"Failed connecting dedicated 'ScopeUpload' SyvaZo instance; Error={ret}");
            }
        }

        public void Start(DataCollectM dataCollect)
        {
            _DataCollect = dataCollect;
            _CycleMsec = _ScopeContainer.Common.RefreshRateMsec;

            Running = true;

            // The on command is appended last, so the device gets the gap and every scope
            // parameter before it in the batch.
            List<string> cmds = new List<string>() { $"A{ScopeGap}={_ScopeContainer.Common.ScopeGap}" };
            cmds.AddRange(_DataCollect.GetScopeParams());
            cmds.Add($"A{ScopeOn}=1");

            _ScopeOn.Send(cmds);
        }

        /// <summary>Development only, modify Timer timeout w/o modifying <see cref="CommonM.RefreshRateMsec"/></summary>
        /// <param name="refreshRateMsec"></param>
        public void DEV_ModifyTimerTick(uint refreshRateMsec)
        {
            // Values below 5 ms are ignored and the previous cycle is kept. The new value applies
            // from the next time the timer is started.
            if (refreshRateMsec >= 5)
            {
                _CycleMsec = refreshRateMsec;
            }
        }

        /// <summary>
        /// Requires Start to have run, because _DataCollect is only set there. It polls again
        /// without resending the parameters or the on command.
        /// </summary>
        public void Restart()
        {
            lock (this)
            {
                _DataCollect.Reset();
                Running = true;

                _Timer.Start(_CycleMsec);
            }
        }

        public void Stop()
        {
            lock (this)
            {
                StopUnlocked(true);
            }
        }

        public void Disconnect()
        {
            _ScopeUploadAPI.Disconnect();
        }

        /// <summary>
        /// Callers must hold lock(this). Running is cleared before anything else, so a reply
        /// already in flight is dropped by the check in DoneScopeUpload.
        /// </summary>
        private void StopUnlocked(bool sendScopeOff)
        {
            Running = false;
            _Timer.Stop();

            if (sendScopeOff)
            {
                _ScopeOff.SendMessage("A", $"{ScopeOn}=0");
            }
        }

        private void DoneScopeOn(List<SyvaZoEventArgs> results, string state)
        {
            // An empty state means the bulk send succeeded. The first upload then goes out at once
            // instead of after one cycle.
            if (string.IsNullOrEmpty(state))
            {
                SendScopeUpload();
            }
            else
            {
                // Cancelled, or error occured
                OnError?.Invoke(state);
            }
        }

        private void OnTick(object sender, EventArgs e)
        {
            // The timer is stopped on every tick, so it acts as a one-shot. Only a handled upload
            // reply rearms it.
            _Timer.Stop();

            // If the main connection is lost, the loop stops without sending the off command.
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                Running = false;
            }

            if (Running)
            {
                SendScopeUpload();
            }
        }

        private void SendScopeUpload()
        {
            _ScopeUploadAPI.Send(new SyvaZoMessage(DoneScopeUpload, "AScopeUpload"));
        }

        private void DoneScopeUpload(object sender, SyvaZoEventArgs e)
        {
            lock (this)
            {
                if (!Running)
                    return; // aborted in the meantime

                if (e.IsError)
                {
                    Running = false;
                    OnError?.Invoke(e.MsgReceived);
                    return;
                }
                // A reply that begins with "0," skips the data and status update, but it still
                // rearms the timer below.
                if (!e.MsgReceived.StartsWith("0,"))
                {
                    bool isDataCollectComplete = _DataCollect.UpdateDataAndTriggers(e, _ScopeUploadAPI);
                    if (isDataCollectComplete)
                    {
                        // The off command is sent only outside auto-collect mode. Restart can then
                        // resume polling without the on command.
                        StopUnlocked(!_ScopeContainer.Common.RunningAutoCollect);
                    }

                    // Runs after a possible stop, so the status also sees the completion flag.
                    _ScopeContainer.Status.RefreshState(_DataCollect, isDataCollectComplete);
                }

                if (Running)
                {
                    // Prepare next trigger
                    _Timer.Start(_CycleMsec);
                }
            }
        }
    }
}
