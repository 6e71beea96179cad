/*
 * Serializes requests from several clients onto one hardware communicator per channel. Open
 * creates the communicator for the first user and counts users, Send queues requests, and
 * SendNextMessage releases them one at a time, arming a one-shot timer sized to each request's
 * timeout. A hardware reply stops the timer, is routed to the current message's client, and lets
 * the next queued request go out. A timer expiry on an unanswered request becomes a fatal reply,
 * which answers and closes every pending client and tears down the communicator. Queue, timer and
 * communicator changes all run under _QueueSyncObj.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using ZalmeVan.Comms;
using SyvaZo.InternalServices;
using SyvaZo.Shared;

namespace ZalmeVan
{
	class ChannelHandler
	{
		private readonly object _QueueSyncObj = new object();
		private readonly Queue<SocketMessageData> _MessagesQueue = new Queue<SocketMessageData>();
		/// <summary>
		/// One-shot timer; while it is Enabled a request is awaiting its reply, so SendNextMessage
		/// holds back further requests.
		/// </summary>
		private readonly Timer _Timer = new Timer() { AutoReset = false };
		private readonly Action<SocketMessageData> _OnMessageReceived;
		private readonly Action<SocketMessageData> _OnLogSentMessage;
		/// <summary>
		/// Last request sent to the hardware; it stays set after its reply (IsHandled true), so
		/// later unsolicited data is logged as push data rather than routed.
		/// </summary>
		private SocketMessageData _CurrentMessage;
		private ICommunicator _Communicator;
		private readonly string _ChannelKey;
		/// <summary>
		/// Kept so an Ethernet communicator can be reopened with the same open data after a device
		/// restart.
		/// </summary>
		private SocketMessageData _OpenMessage = null;
		/// <summary>
		/// Open calls minus Close calls; reset to 0 when the communicator is torn down.
		/// </summary>
		public int NumOfUsers { get; private set; }

		public ChannelHandler(string channelKey, Action<SocketMessageData> onLogSentMessage,
			Action<SocketMessageData> onMessageReceived)
		{
			_ChannelKey = channelKey;
			_OnMessageReceived = onMessageReceived;
			_OnLogSentMessage = onLogSentMessage;

			_Timer.Elapsed += TimerOnElapsed;
		}

        public void Open(SocketMessageData message, string simParamsFile)
        {
			_OpenMessage = message;
            lock (_QueueSyncObj)
            {
                // Only the first user creates and opens the communicator; later users share it,
                // and their message's channel type is not checked.
                if (NumOfUsers == 0)
                {
                    switch (message.Data.CommChannelType)
                    {
                        case ChannelType.Simulator:
                            _Communicator = new Communicator_Simulator(OnMsgFromHW, simParamsFile);
                            break;
                        case ChannelType.User1UDP:
                            _Communicator = new Communicator_User1UDP(OnMsgFromHW);
                            break;
                        case ChannelType.CAN:
                            _Communicator = new Communicator_CAN(OnMsgFromHW);
                            break;
                        case ChannelType.RS_232:
                            _Communicator = new Communicator_RS232(OnMsgFromHW);
                            break;
                        case ChannelType.User1RS232:
                            _Communicator = new Communicator_User1RS232(OnMsgFromHW);
                            break;
                        case ChannelType.Ethernet:
							_Communicator = new Communicator_Ethernet(OnMsgFromHW);
                            break;
                        default:
                            throw new InvalidOperationException($"Unsupported CommChannelType {message.Data.CommChannelType}");
                    }

                    // If construction or Open throws, the exception leaves before NumOfUsers is
                    // incremented, so the failed user is not counted.
                    _Communicator.Open(message);
                }


                // Reply the clients sent the message
                NumOfUsers++;
                // Every opener, first or not, gets the open-acknowledged reply at once through the
                // received-message callback.
                message.Reply = CommCommons.OpenEndedStr;
                _OnMessageReceived(message);

                // CurrentMessage IS NOT RELEVANT!
                // No messages were sent to the hardware yet, hence no reply will come back...
            }
        }

		public void Send(SocketMessageData message)
		{
			lock (_QueueSyncObj)
			{
				_MessagesQueue.Enqueue(message);
				// Sends at once only when no reply is awaited; otherwise the request waits until
				// OnMsgFromHW releases it.
				SendNextMessage();
			}
		}

		public void Close(int userId)
		{
            lock (_QueueSyncObj) {
				// With a single user the filtering is skipped, because the teardown below clears
				// the whole queue anyway.
				if (NumOfUsers > 1)
				{
					// Drop the queued messages of the closing user
					var messagesToBeKept = new Queue<SocketMessageData>();

					// Rebuilds the queue keeping the other users' order; for example, queue
					// A1,B2,A3 with user 1 closing leaves B2.
					while (_MessagesQueue.Count > 0)
					{
						var currMsg = _MessagesQueue.Dequeue();
						if (currMsg.UserId != userId)
						{
							messagesToBeKept.Enqueue(currMsg);
						}
					}

					while (messagesToBeKept.Count > 0)
					{
						_MessagesQueue.Enqueue(messagesToBeKept.Dequeue());
					}
				}

				NumOfUsers--;
				if (NumOfUsers <= 0)
					CloseCommunicator();
			}
		}

		// Handle message arrived from HW
		private void OnMsgFromHW(string message)
		{
			lock (_QueueSyncObj)
			{
				// Stopping first lets SendNextMessage see the timer disabled and send the next
				// request.
				_Timer.Stop();
				SendReplyToClient(message);
				SendNextMessage();
			}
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

				// A reply already arrived for this request, so the expiry is only logged;
				// otherwise the client gets a fatal timeout reply.
				if (_CurrentMessage.IsHandled)
				{
					LogDebug(
						$"Timeout ({_CurrentMessage.TimeoutMs} ms) occurred for a Handled message: {_CurrentMessage.RequestForLog}=>{_CurrentMessage.Reply}");
				}
				else
				{
					OnFatalError($"Timeout ({_CurrentMessage.TimeoutMs} ms); Sent: {_CurrentMessage.RequestForLog}; To HW: {_ChannelKey}");
				}
			}
		}

		private void SendNextMessage()
		{
			// Must run under _QueueSyncObj; an enabled timer means a request is still outstanding.
			if (_Timer.Enabled || _MessagesQueue.Count == 0)
				return;

			_CurrentMessage = _MessagesQueue.Dequeue();
			_OnLogSentMessage?.Invoke(_CurrentMessage);

			_Timer.Interval = _CurrentMessage.TimeoutMs;
			_Timer.Start();

			try
			{
                // A request timeout of exactly 22000 or 120000 ms gives the communicator an
                // internal timeout of 5000 ms; any other value gives 50 ms.
                _Communicator.InternalTimeoutMs = (_CurrentMessage.TimeoutMs == 22000 ||
                    _CurrentMessage.TimeoutMs == 120000)
                        ? 5000 : 50;

                _Communicator.Send(_CurrentMessage.Request);
            }
			catch (Exception e)
			{
				OnFatalError("Error sending message: " + _CurrentMessage.RequestForLog + "; Ex: " + e.Message);
            }
		}

		private void OnFatalError(string err)
		{
			// Routed like a hardware reply, so the fatal text reaches a client only while the
			// current message is unanswered; otherwise it is just logged.
			SendReplyToClient($"!@#FATAL: {err}>\r");
		}

		private void SendReplyToClient(string message)
		{
			if (_CurrentMessage == null)
			{
				LogDebug("Unexpected data received from controller: " + message + ";");
			}
			else if (_CurrentMessage.IsHandled)
			{
				LogDebug($"PUSH data received from controller: {message}; Last request: {_CurrentMessage.RequestForLog}=>{_CurrentMessage.Reply}");
			}
			else
			{
				if (message.StartsWith("!@#FATAL: "))
				{
					// Fatal -> close all connections
					HashSet<int> handledMessages = new HashSet<int>();

					// Each user is answered and closed once; queued messages from a user already
					// closed are dropped without a reply. For example, a current message from user
					// 1 with queue 1,2,2 answers user 1 once and user 2 once.
					CloseMsgOnFatal(_CurrentMessage, message, handledMessages);
					while (_MessagesQueue.Count != 0)
					{
						SocketMessageData currMsg = _MessagesQueue.Dequeue();
						if (!handledMessages.Contains(currMsg.UserId))
							CloseMsgOnFatal(currMsg, message, handledMessages);
					}

					CloseCommunicator();
				}
				else
				{
					// IsHandled marks the reply as delivered, so the timer expiry and any later
					// data are only logged.
					_CurrentMessage.IsHandled = true;
					_CurrentMessage.Reply = message;
					_OnMessageReceived(_CurrentMessage);
				}
				
				// Special timeouts mark requests after which the controller restarts (delay in ms)
				int secondsForDeviceRestart = (_CurrentMessage.TimeoutMs == 10001)
                    ? 3000
					: (_CurrentMessage.TimeoutMs == 10002)
                        ? 8000
                        : -1;

                // The wait holds _QueueSyncObj, so this channel's sends and replies stall for the
                // 3000 or 8000 ms.
                if (secondsForDeviceRestart > 0 && !_CurrentMessage.Reply.StartsWith("ERR"))
				{
					// Device is expected to restart
					System.Threading.Thread.Sleep(secondsForDeviceRestart);
					// Only an Ethernet communicator is rebuilt and reopened with the stored open
					// message; other types just wait.
					if (_Communicator is Communicator_Ethernet)
					{
						try
						{
							_Communicator.Close();
						}
						catch (Exception e)
						{
							LogDebug("Error closing Communicator: " + e.Message);
						}
						_Communicator = new Communicator_Ethernet(OnMsgFromHW);
						_Communicator.Open(_OpenMessage);
					}
				}
			}
		}

		/// <summary>
		/// Sends the fatal text to the message's client, closes its socket, and records the user so
		/// it is not answered twice.
		/// </summary>
		private void CloseMsgOnFatal(SocketMessageData msg, string message, HashSet<int> hash)
		{
			msg.Reply = message;
			_OnMessageReceived(msg);
			msg.Client.Close();
			hash.Add(msg.UserId);
		}

		// Note: Must be called within lock(_QueueSyncObj)
		private void CloseCommunicator()
		{
			// Stop timer
			_Timer.Stop();

			// Reset state
			NumOfUsers = 0;
			_MessagesQueue.Clear();

			// Close errors are only logged, so the reset still completes and _Communicator is
			// cleared.
			try
			{
				_Communicator?.Close();
			}
			catch (Exception e)
			{
				LogDebug("Error closing Communicator: " + e.Message);
			}

			_Communicator = null;
		}

		private void LogDebug(string info)
		{
			GlobalLogger.LogDebug("Channel Handler", "HW Key=" + _ChannelKey + "; Event: " + info);
		}
	}
}
