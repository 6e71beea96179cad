/*
 * Funnels all client requests for one hardware channel through a single queue, so only one request
 * is in flight at a time. Open creates the communicator for the first user and counts users. Send
 * enqueues a request and calls SendNextMessage, which dequeues it, arms a one-shot timer with its
 * timeout and hands it to the communicator. A hardware reply arrives in OnMsgFromHW, which stops
 * the timer, answers the waiting client through SendReplyToClient and starts the next request. A
 * timeout or send failure becomes a fatal reply that answers every waiting user and closes the
 * communicator; all of this runs under _QueueSyncObj.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using SyvaZo.Shared;

namespace ZalmeVan
{
    // This class manages the Communicator of a channel.
    // Facilitates the life cycle of the channel: connecting to communicator, sending messages, receiving hw messages, responding
    internal class ChannelHandler
    {
        /// <summary>
        /// _CurrentMessage is the request in flight or last answered; _OpenMessage is the most
        /// recent Open request, reused to reopen Ethernet after a reset.
        /// </summary>
        private SocketMessageData _CurrentMessage, _OpenMessage;
        private ZalmeVan.Comms.ICommunicator _Communicator;

        public int NumOfUsers { get; private set; } = 0;

        private const int NoExc = -1;
        public int ExclusiveCommsUserId { get; private set; } = NoExc; // NoExc means "not in exclusive mode"
        public bool InExclusiveComms => ExclusiveCommsUserId != NoExc;

        private readonly Queue<SocketMessageData> _MessagesQueue = new Queue<SocketMessageData>();
        /// <summary>
        /// One-shot timer. While it is enabled, a request is awaiting its reply, and that is how
        /// SendNextMessage knows not to send another.
        /// </summary>
        private readonly System.Timers.Timer _Timer = new System.Timers.Timer {AutoReset = false};
        private readonly object _QueueSyncObj = new object();
        /// <summary>
        /// Passed to every communicator created here; Dispose cancels it.
        /// </summary>
        private readonly CancellationTokenSource _CancellationTokenSource = new CancellationTokenSource();
        private readonly Action<byte[], string> _OnPushMsgReceived;
        private readonly Action<SocketMessageData> _OnMessageReceived, _OnLogSentMessage;
        private readonly string _ChannelKey;
        private readonly ICommunicatorFactory _communicatorFactory;
        /// <summary>
        /// Set while a reset reply is processed, so hardware messages arriving during the pause are
        /// dropped instead of being taken as the next request's reply.
        /// </summary>
        private volatile bool _InReset;


        public ChannelHandler(string channelKey, Action<SocketMessageData> onLogSentMessage, Action<SocketMessageData> onMessageReceived, Action<byte[], string> onPushMsgReceived, ICommunicatorFactory communicatorFactory)
        {
            _ChannelKey           = channelKey;
            _OnLogSentMessage     = onLogSentMessage;
            _OnMessageReceived    = onMessageReceived;
            _OnPushMsgReceived    = onPushMsgReceived;
            _communicatorFactory = communicatorFactory;
            _Timer.Elapsed        += TimerOnElapsed;
        }



        /// <summary>
        /// Only the first user creates and opens the communicator; later users share it. The open
        /// request is answered at once with the OpenEnded string and never enters the queue.
        /// </summary>
        public void Open(SocketMessageData message, string simParamsFile)
        {
            _OpenMessage = message;

            lock (_QueueSyncObj)
            {
                if (NumOfUsers == 0)
                {
                    // First time in the channel => create necessary resources
                    _Communicator = _communicatorFactory.Create(message.Data.CommChannelType, OnMsgFromHW, OnPushMsgFromHW, _CancellationTokenSource, simParamsFile);
                    _Communicator.Open(message);
                }

                ++NumOfUsers;

                message.Reply = CommCommons.OpenEndedStr; // so that whenever the request is processed -- it is fully handled
                _OnMessageReceived(message);
            }
        }

        public void Send(SocketMessageData message)
        {
            lock (_QueueSyncObj)
            {
                _MessagesQueue.Enqueue(message);
                SendNextMessage();
            }
        }

        public void Close(int userId)
        {
            lock (_QueueSyncObj)
            {
                // Optimization: remove all pending messages for the user
                if (NumOfUsers > 1)
                {
                    var updQueue = new Queue<SocketMessageData>();
                    while (_MessagesQueue.Count > 0)
                    {
                        var qMsg = _MessagesQueue.Dequeue();
                        if (qMsg.UserId != userId) updQueue.Enqueue(qMsg);
                    }
                    while(updQueue.Count > 0) _MessagesQueue.Enqueue(updQueue.Dequeue());
                }

                --NumOfUsers;

                // The returned code is ignored here; exclusive mode is cleared only if this user
                // held it.
                StopExclusiveComms(userId); // just in case it was not closed explicitly
                // When the last user leaves, the communicator is closed and all channel state is
                // reset.
                if (NumOfUsers <= 0) CloseCommunicator();
            }
        }

        public void Dispose()
        {
            LogDebug("Dispose() is called");

            // Note: we don't explicitly close Communicator due to a special processing on Reset command (see SendReplyToClient()) => CLOSE_CHANNEL command will release comms
            _CancellationTokenSource.Cancel();
        }

        public int StartExclusiveAccess(int userId)
        {
            // Only one user can hold exclusive access; a second request, even from the same user,
            // gets CHANNEL_ALREADY_EXCLUSIVE.
            if (InExclusiveComms) return CommCommons.CHANNEL_ALREADY_EXCLUSIVE;

            ExclusiveCommsUserId = userId;
            return 0;
        }

        public int StopExclusiveComms(int userId)
        {
            if (!InExclusiveComms) return CommCommons.CHANNEL_NOT_EXCLUSIVE;

            // Only the holder can end exclusive mode.
            if (ExclusiveCommsUserId != userId) return CommCommons.INVALID_EXCLUSIVE_STOP;

            ClearExclusiveComms();
            return 0;
        }

        private void ClearExclusiveComms()
        {
            ExclusiveCommsUserId = NoExc;
        }

        // Handle all communication from HW
        private void OnMsgFromHW(string message)
        {
            // Checked before taking the lock because the reset path holds the lock while sleeping.
            // A message arriving then is dropped here instead of waiting and later answering the
            // wrong request.
            if (_InReset)
            {
                LogDebug("Received message during Reset: " + message + "; ignoring");
                return;
            }

            lock (_QueueSyncObj)
            {
                // Stopping the timer marks the channel free, which lets SendNextMessage below send
                // the following request.
                _Timer.Stop();
                SendReplyToClient(message);
                SendNextMessage();
            }
        }

        private void OnPushMsgFromHW(byte[] message)
        {
            // Push messages bypass the queue and the timer and go straight to the owner, tagged
            // with this channel's key.
            _OnPushMsgReceived(message, _ChannelKey);
        }

        private void TimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            lock (_QueueSyncObj)
            {
                // The one-shot timer disables itself before raising Elapsed, so finding it enabled
                // here means it was re-armed for a later request after this firing; only log.
                if (_Timer.Enabled)
                {
                    LogDebug($"Stale timeout ignored; awaiting reply for: {_CurrentMessage.RequestForLog}");
                    return;
                }

                // A timer firing after the request was already answered only logs.
                if (_CurrentMessage.IsHandled)
                {
                    LogDebug($"Timeout ({_CurrentMessage.TimeoutMs} ms) occurred for a Handled message: {_CurrentMessage.RequestForLog}=>{_CurrentMessage.Reply}");
                    return;
                }

                // most versatile handling: make sure that neither the client, nor the HW will ever hung until they receive the expected response
                OnFatalError($"Timeout ({_CurrentMessage.TimeoutMs} ms); Sent: {_CurrentMessage.RequestForLog}; To HW: {_ChannelKey}");
            }
        }

        private void SendNextMessage()
        {
            // Does nothing while a request awaits its reply or when the queue is empty;
            // OnMsgFromHW calls it again once the reply arrives.
            if(_Timer.Enabled || _MessagesQueue.Count == 0) return;

            _CurrentMessage = _MessagesQueue.Dequeue();

            // if in exclusive mode => client is supposed to send the messages in order, so we don't need to keep a queue [although a queue is maintained anyway, because all communication goes through it]
            if (InExclusiveComms && _CurrentMessage.UserId != ExclusiveCommsUserId)
            {
                // A request from anyone but the exclusive holder is answered at once with a
                // CHANNEL_IS_EXCLUSIVE error and never reaches the hardware. The recursive call
                // then moves on to the next queued request.
                _CurrentMessage.IsHandled = true;
                _CurrentMessage.Reply = CommCommons.ErrorReplyEnd(CommCommons.CHANNEL_IS_EXCLUSIVE.ToString());
                _OnMessageReceived(_CurrentMessage);
                SendNextMessage(); // just in case the user is falsified and the original code is bypassed
                return;
            }

            _OnLogSentMessage(_CurrentMessage);

            // The timer is armed before the send, so a send that hangs or a reply that never comes
            // still ends in a timeout.
            _Timer.Interval = _CurrentMessage.TimeoutMs;
            _Timer.Start();
            try
            {
                _Communicator.Send(_CurrentMessage.Request);
            }
            catch (Exception e)
            {
                // The timer is already running here; the fatal path's CloseCommunicator stops it
                // again.
                OnFatalError("Error sending message: " + _CurrentMessage.RequestForLog + "; Ex: " + e.Message);
            }
        }
        #region [ Reply handling ]

        /// <summary>
        /// FatalErrorStr prefixes the text with CommFatalErr, so SendReplyToClient takes its fatal
        /// branch for timeouts and send failures.
        /// </summary>
        private void OnFatalError(string err)
        {
            // Since the communication is shut due to a fatal error => it is safe to empty the entire queue with error message, and close communicator
            SendReplyToClient(CommCommons.FatalErrorStr(err));
        }

        private void SendReplyToClient(string message)
        {
            // Hardware data arriving before any request was sent has no recipient and is only
            // logged.
            if (_CurrentMessage == null)
            {
                LogDebug("Unexpected data received from controller: " + message + ";");
                return;
            }

            if (_CurrentMessage.IsHandled) // already answered to client after a Timeout
            {
                LogDebug("PUSH data received from controller: " + message + "; Last request: " + _CurrentMessage.RequestForLog + "=>" + _CurrentMessage.Reply);
                return;
            }

            // Only a request sent with a timeout of exactly 10001 or 10002 ms and answered with OK
            // gets reset handling, pausing 3000 or 10000 ms. For example, a 10002 ms request
            // answered "OK>\r" pauses 10000 ms, while any other timeout gives -1 and normal
            // handling.
            int resetPauseMs = _CurrentMessage.TimeoutMs == TimeoutMs.Reset ? TimeoutMs.AfterResetWait :
                               _CurrentMessage.TimeoutMs == TimeoutMs.ResetMAS02 ? TimeoutMs.AfterResetWaitMAS02 : -1;
            if (resetPauseMs > 0 && message.StartsWith(CommCommons.ReplyOK))
            {
                _InReset = true;
                LogDebug("Reset request processing: send reply: " + message.TrimEnd('\r'));
                // The client receives its OK before the pause, so it is not kept waiting through
                // it.
                ContinueHandling(message);

                if (_OpenMessage.Data.CommChannelType == ChannelType.Ethernet)
                {
                    LogDebug("Reset request processing: EthernetCommunicator.Close() + dispose background thread");
                    _Communicator.ExplicitlyDiscard(); // don't release listener resource => new EthernetCommunicator will reuse it
                    _Communicator.Close(); // will just discard the socket, listener is retained
                }

                LogDebug($"Reset request processing: sleeping for {resetPauseMs} msec");
                // The caller holds _QueueSyncObj during this sleep, so Send, Close and the timer
                // handler block until it ends.
                Thread.Sleep(resetPauseMs);

                if (_OpenMessage.Data.CommChannelType == ChannelType.Ethernet)
                {
                    LogDebug("Reset request processing: NEW EthernetCommunicator.Open(" + _OpenMessage.ChannelKey + ")");
                    // Other channel types keep their existing communicator; only Ethernet gets a
                    // new one, opened with the stored open request.
                    _Communicator = _communicatorFactory.Create(ChannelType.Ethernet, OnMsgFromHW, OnPushMsgFromHW, _CancellationTokenSource, null);
                    _Communicator.Open(_OpenMessage);
                }

                _InReset = false;
            }
            else if (message.StartsWith(CommCommons.CommFatalErr))
            {
                LogDebug(message + " from " + _ChannelKey + "; send '" + CommCommons.CommFatalErr + "' to all clients (including _CurrentMessage) and close the channel");

                // Tracks users already sent the fatal reply, so each user gets exactly one reply
                // and one socket close.
                var userIds = new HashSet<int>();

                CloseMsgOnFatal(_CurrentMessage, message, userIds);

                // Further queued requests from a user already notified, including the current
                // request's user, are discarded without a reply.
                while (_MessagesQueue.Count > 0)
                {
                    var msg = _MessagesQueue.Dequeue();
                    if (!userIds.Contains(msg.UserId))
                    {
                        CloseMsgOnFatal(msg, message, userIds);
                    }
                }

                // Leaves the handler with zero users and no communicator, so the next Open starts
                // over.
                CloseCommunicator();
            }
            else ContinueHandling(message);
        }


        private void ContinueHandling(string message)
        {
            _CurrentMessage.IsHandled = true;
            _CurrentMessage.Reply = message;

            _OnMessageReceived(_CurrentMessage);
        }

        private void CloseMsgOnFatal(SocketMessageData msg, string message, HashSet<int> hash)
        {
            LogDebug($"{CommCommons.CommFatalErr} to UserId={msg.UserId}");

            // The reply is handed to the owner before the client's socket is closed.
            msg.Reply = message;
            _OnMessageReceived(msg);
            msg.ClientHandle.Close();
            hash.Add(msg.UserId);
        }

        private void CloseCommunicator()
        {
            _Timer.Stop();
            // Users, pending requests and exclusive mode are cleared together, so the next Open
            // creates a new communicator.
            NumOfUsers = 0;
            _MessagesQueue.Clear();
            ClearExclusiveComms();

            try
            {
                // A failing close is only logged; the reference is dropped either way.
                _Communicator?.Close();
            }
            catch (Exception e)
            {
                LogDebug("Error closing Communicator: " + e.Message);
            }

            _Communicator = null;
        }
        #endregion


        private void LogDebug(string info)
        {
            GlobalLogger.LogDebug("Channel Handler", "HW Key=" + _ChannelKey + "; Event: " + info);
        }
    }
}
