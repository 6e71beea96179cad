/*
 * Polls a fixed list of statuses in a loop that never overlaps. Start sends at once. Each reply
 * goes to OnCycle and then arms the timer, and the timer tick sends the next request. The period
 * therefore runs from one reply to the next send. _Stopped is checked both on reply and on tick,
 * so a reply that arrives late does not restart polling after Stop.
 */
using System;
using System.Collections.Generic;
using SyvaZo.Services;
using GeneralServices;

namespace StatusesLib
{
    public class StatusHandlerSimple
    {
        private uint _TickMsec;
        private List<string> _Statuses;
        private bool _Stopped;
        private readonly GeneralComms.BulkSender _GetStatuses;
        private readonly RapidTimer _Timer;
        readonly bool _Standalone;

        readonly string _UpdateRateKey;
        readonly double _UpdateRateMs;

        public Action<List<SyvaZoEventArgs>, string> OnCycle { get; set; }

        public StatusHandlerSimple(bool standalone, bool suppressErrorMessage)
        {
            _GetStatuses = new GeneralComms.BulkSender(true) { SuppressErrorMessage = suppressErrorMessage };
            _GetStatuses.OnDone += GotReply;
            _Timer = new RapidTimer(OnTimer);
            _Standalone = standalone;

            _UpdateRateKey = "AlwaysUpdate";
            // The default rate for the key is read once and used as the fallback when settings are
            // read on each tick.
            _UpdateRateMs = StatusUpdateRate.GetRefreshRateByKey(_UpdateRateKey);
        }

        public void Start(uint periodMsec, List<string> statuses)
        {
            _Stopped = false;
            _Statuses = statuses;
            _TickMsec = periodMsec;
            _GetStatuses.Send(_Statuses);
        }

        public void Stop()
        {
            _Stopped = true;
            _GetStatuses.Stop();
            _Timer.Stop();
        }

        private void GotReply(List<SyvaZoEventArgs> r, string s)
        {
            OnCycle?.Invoke(r, s);

            // The timer is armed only after a reply, so a new request never starts while one is
            // pending.
            if (!_Stopped)
                _Timer.Start(_TickMsec);
        }

        private void OnTimer(object sender, EventArgs e)
        {
            // Stopping at once makes the timer fire once per arm.
            _Timer.Stop();
            if (_Stopped)
                return;

            // When not standalone and the configured rate is 0, nothing is sent but the timer
            // keeps ticking. Polling resumes once the setting changes.
            if (!_Standalone &&
                StatusUpdateRate.GetRefreshRateFromSettings(_UpdateRateKey, _UpdateRateMs) == 0)
            {
                _Timer.Start(_TickMsec);
                return;
            }

            if (!_GetStatuses.InProgress)
                _GetStatuses.Send(_Statuses);
            else
            {
                // A request still in progress is cancelled, and the next tick sends a new one.
                _GetStatuses.Stop();
                _Timer.Start(_TickMsec);
            }
        }
    }
}
