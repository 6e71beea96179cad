/*
 * Sends a list of controller messages in order and collects one SyvaZoEventArgs per message. It
 * sends one message at a time when CommAPIWrapper.MsgsInBulk is 1, or ';'-joined batches of that
 * size otherwise. Each reply leads to Continue, which either ends the run through InvokeDone or
 * reports progress and sends the next part. A run ends when all messages are done, on an error
 * that halts it, on Stop, on a comms error, or when the connection state is cleared. OnDone fires
 * at most once per run, with a copy of the results and an error text that is empty on success.
 */
using SyvaZo;
using SyvaZo.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GeneralComms
{
    public class BulkSender
    {
        public Action<List<SyvaZoEventArgs>, string> OnDone { get; set; }
        public Action<int> OnProgress { get; set; }
        public Func<int, SyvaZoEventArgs, bool> IsContinueOnError { get; set; }
        public bool SuppressErrorMessage { get; set; }

        public bool InProgress { get; private set; }
        private readonly List<SyvaZoEventArgs> _Results = new List<SyvaZoEventArgs>();
        private List<string> _Parameters;

        private readonly bool _HaltOnError;
        private readonly bool _IgnoreBusyState;
        /// <summary>
        /// The next message to send is the count of results collected so far, so the position
        /// advances only as replies arrive.
        /// </summary>
        private int CurrentIdx { get { return _Results.Count; }}
        private readonly APISendWrapper _GetBulk = new APISendWrapper(autoHandleConnLoss: false);
        private readonly APISendWrapper _GetSingle = new APISendWrapper(autoHandleConnLoss: false);
        private int _MsgsInBulk;
        private bool _Starting;

        /// <summary>
        /// isNotifyOnFault false suppresses the error dialog; ignoreBusyState lets Send start a new
        /// run while one is in progress. IsCIParam, sendImmediately and updateProgressBar are taken
        /// from newer callers and change nothing in this sender.
        /// </summary>
        public BulkSender(bool haltOnError = true, bool isNotifyOnFault = true, bool ignoreBusyState = false,
                          bool IsCIParam = true, bool sendImmediately = false, bool updateProgressBar = false)
        {
            _HaltOnError = haltOnError;
            _IgnoreBusyState = ignoreBusyState;
            SuppressErrorMessage = !isNotifyOnFault;
            _GetBulk.ServiceEndedEvent += GotBulkReply;
            _GetSingle.ServiceEndedEvent += GotSingleReply;
        }

        public void Send(List<string> parameters) 
        { 
            // With ignoreBusyState, a new Send restarts the run and clears the results of the one
            // in progress.
            if (InProgress && !_IgnoreBusyState)
                return;

            // _Starting makes GotBulkReply ignore bulk replies that arrive while Send is still
            // setting up.
            _Starting = true;
            _Parameters = parameters;
            InProgress = true;
            // Subscribed only while a run is in progress, so the singletons do not keep this sender alive.
            CommAPIWrapper.Instance.OnCommsError -= OnCommsError;
            CommAPIWrapper.Instance.OnCommsError += OnCommsError;
            Services.OnClearConnectionState -= Stop;
            Services.OnClearConnectionState += Stop;
            
            // MsgsInBulk is read once per run, so a change takes effect on the next Send.
            _MsgsInBulk = CommAPIWrapper.MsgsInBulk;
            _Results.Clear();
            SendNext();
            _Starting = false;
        }

        public void Stop()
        {
            InProgress = false;
            CommAPIWrapper.Instance.OnCommsError -= OnCommsError;
            Services.OnClearConnectionState -= Stop;
        }

        private void OnCommsError(string s) => Stop();

        private void SendNext()
        {
            if (!InProgress)
                return;

            if (CurrentIdx >= _Parameters.Count)
                InvokeDone("");
            else if (_MsgsInBulk == 1)
                _GetSingle.SendMessageAsIs(_Parameters[CurrentIdx]);
            else
            {
                var sb = new StringBuilder();
                // Example: MsgsInBulk 3 and five messages give "p0;p1;p2;" and then "p3;p4;".
                for(int i = 0; i < _MsgsInBulk && (CurrentIdx + i) < _Parameters.Count; ++i)
                    sb.Append(_Parameters[CurrentIdx + i]).Append(';');

                _GetBulk.SendBulkMessage(sb.ToString());
            }
        }

        private void GotBulkReply(object sender, SyvaZoEventArgs e)
        {
            if (!InProgress || _Starting) // collision
                return;

            // Reply parts are split on '>' and paired with the sent messages from offset on. More
            // parts than messages left throws inside the try and ends the run with ERR 4002.
            string[] results = e.MsgReceived.Split(new char[] { '>' }, StringSplitOptions.RemoveEmptyEntries);
            int offset = CurrentIdx;
            try
            {
                for (int i = 0; i < results.Length; ++i)
                    _Results.Add(new SyvaZoEventArgs(results[i], _Parameters[offset + i]));
            }
            catch (Exception)
            {
                if (!InProgress) // stopped before the catch
                    return;

                InvokeDone("PC Suite: ERR 4002");
                return;
            }
            
            Continue();
        }

        private void GotSingleReply(object sender, SyvaZoEventArgs e)
        {
            _Results.Add(e);
            Continue();
        }

        private void Continue()
        {
            if (!InProgress)
                return;
            int idx = _Results.Count - 1;
            var result = _Results[idx];
            // The check looks at the latest result, which for a batch is its last entry. Without
            // an IsContinueOnError handler, haltOnError false lets errors pass, because a null
            // invoke result does not equal false.
            if (result.IsError && (_HaltOnError || IsContinueOnError?.Invoke(idx, result) == false))
                InvokeDone(SuppressErrorMessage ? CommAPIWrapper.GetFormattedErrorText(result) : Services.HandlerErrorFromController(result));
            else
            {
                OnProgress?.Invoke(_Results.Count);
                SendNext();
            }
        }

        private void InvokeDone(string err)
        {
            if (!InProgress)
                return;
            Stop();
            // A copy is passed so that the next Send, which clears _Results, does not change the
            // caller's list.
            OnDone?.Invoke(new List<SyvaZoEventArgs>(_Results), err);
        }
    }
}
