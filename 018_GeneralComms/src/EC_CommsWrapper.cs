/*
 * Reads or writes one object through the AECATData array. The key, object index and subindex, plus
 * the value when writing, are assigned before AECATSend; a read then fetches AECATData[5]. Each
 * direction has its own halting BulkSender, so the first failing message ends the run, and its
 * text goes to OnError.
 */
using SyvaZo;
using SyvaZo.Services;
using System;
using System.Collections.Generic;

namespace GeneralComms
{
    public class EC_CommsWrapper
    {
        private readonly BulkSender _Read = new BulkSender(haltOnError: true);
        private readonly BulkSender _Write = new BulkSender(haltOnError: true);

        public Action<int> OnDoneRead { get; set; }
        public Action OnDoneWrite { get; set; }
        public Action<string> OnError { get; set; }
        
        public EC_CommsWrapper()
        {
            _Read.OnDone += DoneRead;
            _Write.OnDone += DoneWrite;
        }

        public void ReadObject(EC_ObjectDef obj)
        {
            _Read.Send(new List<string>()
            {
                $"AECATData[1]={obj.QueryKey}",
                $"AECATData[2]={obj.Obj}",
                $"AECATData[3]={obj.Sub}",
                "AECATSend",
                "AECATData[5]"
            });
        }

        public void WriteObject(EC_ObjectDef obj)
        {
            _Write.Send(new List<string>()
            {
                $"AECATData[1]={obj.AssignKey}",
                $"AECATData[2]={obj.Obj}",
                $"AECATData[3]={obj.Sub}",
                $"AECATData[4]={obj.Val}",
                "AECATSend"
            });
        }

        private void DoneRead(List<SyvaZoEventArgs> results, string state)
        {
            // Index 3 is the AECATSend reply in the read list, and index 4 is the AECATSend reply
            // in the write list.
            if (!IsErr(state, results, 3))
                OnDoneRead?.Invoke(int.Parse(results[results.Count - 1].MsgReceived));
        }

        private void DoneWrite(List<SyvaZoEventArgs> results, string state)
        {
            if (!IsErr(state, results, 4))
                OnDoneWrite?.Invoke();
        }

        private bool IsErr(string state, List<SyvaZoEventArgs> results, int sendResIdx)
        {
            // A non-empty state means the sender stopped on an error, and results may then not
            // reach sendResIdx, so this is checked first.
            if (!string.IsNullOrEmpty(state))
            {
                OnError?.Invoke(state);
                return true;
            }

            var send = results[sendResIdx];
            if (send.IsError)
            {
                OnError?.Invoke(send.MsgReceived);
                return true;
            }

            return false;
        }
    }
}
