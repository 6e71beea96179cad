/*
 * Decides whether a new Lock/Event source value may be written to an axis. StartCheck masks the
 * value and asks one BulkSender for LockEn, EventOn and, when source selection is supported,
 * EncSinCosHWEn. GotStuff compares the replies and passes Skip, WriteAll, Prohibit, or the
 * sender's non-empty error state, to the onDone callback. The callback runs once per StartCheck.
 */
using System;
using System.Collections.Generic;
using SyvaZo.Services;
using GeneralComms;

namespace FeedbackLib
{
    public class ApplyAllHelper
    {
        public const string Skip = "Skip";
        public const string WriteAll = "WriteAll";
        public const string Prohibit = "Prohibit";
        public const string ProhibitErr = "The Lock/Event source should not be modified while Lock or Event are enabled.\nPlease disable both of them first";

        private readonly Action<string> _OnDone;

        private readonly BulkSender _GetStuff = new BulkSender(true);
        private int _EncSinCosHWEn_toApply;

        public ApplyAllHelper(Action<string> onDone)
        {
            _OnDone = onDone;

            _GetStuff.OnDone += GotStuff;
        }

        public void StartCheck(int encSinCosHWEn_toApply, string axis)
        {
            // Only bits 1:0 decide the source, so values that differ above them count as equal,
            // e.g. 6 & 3 = 2 matches a stored 2.
            _EncSinCosHWEn_toApply = encSinCosHWEn_toApply & LockEventSrc.EncSinCosHWEn_mask;

            List<string> tosend = new List<string> {axis + "LockEn", axis + "EventOn"};
            if (LockEventSrc.LockSrcSupported) tosend.Add(axis + "EncSinCosHWEn");
            
            _GetStuff.Send(tosend);
        }

        private void GotStuff(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                _OnDone(state);
                return;
            }

            if (LockEventSrc.LockSrcSupported)
            {
                // Replies come back in the order of tosend, so index 2 is EncSinCosHWEn; it was
                // only requested when LockSrcSupported held.
                int origHw = int.Parse(results[2].MsgReceived) & LockEventSrc.EncSinCosHWEn_mask;
                // An unchanged source needs no write; a change is allowed only while both LockEn
                // and EventOn read "0".
                if (origHw == _EncSinCosHWEn_toApply) _OnDone(Skip);
                else if (results[0].MsgReceived == "0" && 
                         results[1].MsgReceived == "0") _OnDone(WriteAll);
                else _OnDone(Prohibit);
            }
            else _OnDone(Skip);
        }
    }
}
