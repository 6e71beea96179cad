using ZalmeVan.Comms;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using SyvaZo.InternalServices;
using SyvaZo.Shared;

namespace ZalmeVan
{
	/// <summary>
	/// Hosts the client-facing socket, routes text requests to one channel handler per channel key,
	/// and raises OnKillRequest when the last user of all channels is gone.
	/// </summary>
	public sealed class SyvaZoServerModel
	{
		/// <summary>
		/// Both handlers are attached once per process, before any instance exists, so CANlib types
		/// resolve even when the first CAN channel is opened later.
		/// </summary>
		static SyvaZoServerModel()
		{
			// create a domain to handle all unhandled exceptions in this app
			AppDomain.CurrentDomain.UnhandledException += (s, e) =>
			{
				GlobalLogger.Log(GlobalLogger.LogTypes.UnhandledException, "AppDomain", e.ExceptionObject.ToString());
				GlobalLogger.Save();
			};

			// Define external library (canlibCLSNET) as an "embedded resource" in order to have only one dll (auto merge)
			Assembly canlibAssembly = null;
			AppDomain.CurrentDomain.AssemblyResolve += (_, args) => {
				// Assembly names look like "Name, Version=..., Culture=..."; the part before the
				// first comma plus ".dll" gives the file name to match.
				string dllName = args.Name.Substring(0, args.Name.IndexOf(',')) + ".dll";
				if (!dllName.Contains("canlibCLSNET.dll")) {
					// Unknown resolve request
					return null;
				}

				// Extract libs from the containing assembly
				try {
					// The resource is written once; later resolve requests reuse the assembly
					// already loaded from the temp file.
					if (canlibAssembly != null) {
						return canlibAssembly;
					}
					string tempFilename = Path.GetTempPath() + "canlibCLSNET.dll";
					using (BinaryWriter writer = new BinaryWriter(File.Open(tempFilename, FileMode.Create))) {
						writer.Write(Properties.Resources.canlibCLSNET);
					}

					// Load the temp DLL
					canlibAssembly = Assembly.LoadFile(tempFilename);
					return canlibAssembly;
				}
				catch (Exception e) {
					GlobalLogger.Log(GlobalLogger.LogTypes.Fault, "CANlib init", e.Message);
					return null;
				}
			};
		}

		/// <summary>
		/// Counts CloseConnection calls only so that START and DONE lines in the debug log can be
		/// paired.
		/// </summary>
		private int _CloseCnt = 0;

        public event Action OnMsgReceived;
        public event Action<LogEntry> OnLog;

		public event Action<SocketMessageData, bool> OnClientAdded;
		public event Action<SocketMessageData, int> OnClientRemoved;

		/// <summary>
		/// Channel lookups go through this wrapper so that the receive thread and hardware
		/// callbacks see the map under one lock.
		/// </summary>
		private readonly AACSM_CTC_Sync _CommToChannel = new AACSM_CTC_Sync();
		/// <summary>
		/// Holds the Open message of every client that has an open channel; its presence is what
		/// marks a zero-length receive or a receive error as a dead client.
		/// </summary>
		private readonly ConcurrentDictionary<int, SocketMessageData> _UserIdToOpenMsgData = new ConcurrentDictionary<int, SocketMessageData>();

		public event Action OnKillRequest;
		public bool IsActivateLog { get; set; }

		public bool AllowSim { get; set; }
		public string SimParamsFile { get; set; }

		/// <summary>
		/// Binding happens in the constructor, so a second instance on the same port throws here
		/// before any client is accepted.
		/// </summary>
		public SyvaZoServerModel()
		{
			// Open socket for communication with SyvaZoClient
			Socket syvaZoServerSock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			syvaZoServerSock.Bind(new IPEndPoint(CommCommons.SocketIP, CommCommons.GetOS_SpecificSocketPort()));
			// Backlog of 10 pending connections; further connects wait or are refused by the OS
			// until accepts catch up.
			syvaZoServerSock.Listen(10);
			syvaZoServerSock.BeginAccept(OnSyvaZoConnectRequest, syvaZoServerSock);

			// Routes global debug logging into this instance's bounded debug list and OnLogDebug
			// event.
			GlobalLogger.GlobalDebugLog = LogDebug;
		}

		private void OnSyvaZoConnectRequest(IAsyncResult ar)
		{
			try
			{
				GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "OnSyvaZoConnectRequest()", "Enter");

				Socket syvaZoServerSock = ar.AsyncState as Socket;
				// EndAccept throws if the listener was closed; the catch logs it and queues a new
				// accept where the listener still allows it.
				Socket syvaZoClientSock = syvaZoServerSock.EndAccept(ar);
				ClientSocketWrapper clientData = new ClientSocketWrapper(syvaZoClientSock);

				// Install a callback to receive data on the client socket
				clientData.SetReceiveCallback(OnSyvaZoRequest);
				
				// Before leaving, enqueue the server back in order to accept other clients
				syvaZoServerSock.BeginAccept(OnSyvaZoConnectRequest, syvaZoServerSock);

				GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "OnSyvaZoConnectRequest()", $"Done; Client ID {clientData.UserId}");
			} catch (Exception e)
			{
				LogDebug("OnSyvaZoConnectRequest()", e.Message);
				// Keep accepting other clients after a failure with this one
				try
				{
					(ar.AsyncState as Socket)?.BeginAccept(OnSyvaZoConnectRequest, ar.AsyncState);
				}
				catch (Exception ex)
				{
					LogDebug("OnSyvaZoConnectRequest()", ex.Message);
				}
			}
		}

		// Called on a
		//	a) SyvaZoClient request OR
		//	b) 'unexpected disconnect' on SyvaZoClient side
		private void OnSyvaZoRequest(IAsyncResult ar)
		{
			ClientSocketWrapper clientData = ar.AsyncState as ClientSocketWrapper;
			if (clientData == null)
			{
				LogDebug("OnSyvaZoRequest()", "Invalid Socket AsyncState!");
				return;
			}

			try
			{
				// Throws on any socket error; the catch below then treats the client as gone.
				byte[] data = clientData.GetRecievedData(ar);
				// Zero bytes means the peer closed. A client that never opened a channel gets no
				// further receive callback and its socket is released.
				if (data.Length == 0)
				{
					// 'Client dead' indication:
					if (_UserIdToOpenMsgData.ContainsKey(clientData.UserId))
						throw new Exception("Zero length data: socket received a 'close' command; Indicates a 'dead' client");
					else
						clientData.Close();
				}
				else
				{
					// One receive is taken as one whole message; a request split over two TCP
					// reads or two requests in one read are not reassembled here.
					SocketMessageData msgData = new SocketMessageData(CommCommons.GetString(data), clientData);

					var channelHandler = _CommToChannel.GetChannel(msgData.ChannelKey);
					// Only Open and Close for an existing channel are serialized here; the first Open
					// of a new channel has no handler yet to lock on and is serialized when processed.
					if (channelHandler != null && (msgData.MessageType == CommCommons.SocketMessageType.Open || msgData.MessageType == CommCommons.SocketMessageType.Close))
					{
						lock (channelHandler) // prevent reentry of Open/Close requests for the SAME channel, as it might mess up the clients count logic and cause unexpected AACS shutdowns
                        {
							GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "OnSyvaZoRequest()", $"Lock: prevent reentry of Open/Close requests for the SAME channel, as it might mess up the clients count logic and cause unexpected AACS shutdowns");
							ProcessSyvaZoRequest(msgData);
						}
					}
					else
						ProcessSyvaZoRequest(msgData);
				}
			} catch(Exception e)
			{
                LogDebug("OnSyvaZoRequest()", e.Message);

				// Check whether the client is 'dead':
				if (_UserIdToOpenMsgData.TryGetValue(clientData.UserId, out var openMessage))
				{
					// Send a 'close' to the HW:
					CloseConnection(openMessage);

					// If there are no active users -> shut down:
					if (_CommToChannel.NoUsers())
					{
                        LogDebug("OnSyvaZoRequest()", "Implicit ShutDown: Close SyvaZoServer (LAST client disconnected *unexpectedly*)");
						if (SaveImplicitLog)
						{
							List<DebugLogEntry> snapshot;
							lock (_DebugLog) snapshot = new List<DebugLogEntry>(_DebugLog);
							GlobalLogger.SaveDebugLogOnImplicitShutdown(snapshot);
						}
                        OnKillRequest?.Invoke();
					} 
				}
				else
                {
					LogDebug("OnSyvaZoRequest()", $"UserID #{clientData.UserId} NOT FOUND");
					// Release socket
					clientData.Close();
				}
			}
		}

		private void ProcessSyvaZoRequest(SocketMessageData msgData)
		{
			// Every case except the two kill paths falls through to re-arm the receive callback,
			// which is the only way the next request from this client is read.
			switch (msgData.MessageType)
            {
				case CommCommons.SocketMessageType.ShutDownForce:
                    GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "ProcessSyvaZoRequest()", $"{msgData.MessageType}");
					OnKillRequest?.Invoke();
					return;

				case CommCommons.SocketMessageType.ShutDown:
					// A polite shutdown is refused while any channel still counts a user;
					// ShutDownForce above skips this check.
					if (_CommToChannel.NoUsers())
                    {
						GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "ProcessSyvaZoRequest()", $"{msgData.MessageType} request successful as there are no users");
						OnKillRequest?.Invoke();
						return;
					}
					else 
					{ 
						LogDebug("ProcessSyvaZoRequest()", $"{msgData.MessageType} request: Ignored due to active clients");
					}
					break;

				case CommCommons.SocketMessageType.Open:
                    LogDebug("ProcessSyvaZoRequest()", $"{msgData.MessageType} from {msgData.Data.GetChannelTypeStr()}");

                    LogSentMessageHandler(msgData);

					// Simulator requests are rejected before any channel lookup, so an existing
					// simulator channel cannot be joined either when AllowSim is off.
					if (msgData.Data.CommChannelType == ChannelType.Simulator && !AllowSim)
					{
						HandleOpenError(msgData, ConnectResult.SimNotEnabled);
						break;
					}

					// Check whether this is a new open request from an already existing channel or a new open channel request
					lock (_CommToChannel)
					{
						ChannelHandler currHandler = _CommToChannel.GetChannel(msgData.ChannelKey);
						if (currHandler != null)
						{
							// If the channel already exists, open and add:
							currHandler.Open(msgData, SimParamsFile);
							AddClient(msgData, false);
							break;
						}

						// If this is a new channel, let it be created (ChannelHandler object and HW communication object):
						ChannelHandler newChannel = new ChannelHandler(msgData.ChannelKey, LogSentMessageHandler, OnMessageFromHardware);
						try
						{
							newChannel.Open(msgData, SimParamsFile);
							// The channel is registered only after Open succeeds, so a failed Open
							// leaves no entry in the map; HandleOpenError then finds no handler to
							// close.
							_CommToChannel.Add(msgData.ChannelKey, newChannel);
							AddClient(msgData, true);
						}
						catch (Comms.ConnectException e)
						{
							HandleOpenError(msgData, e.ConnectResult);
						}
						catch (FileNotFoundException)
						{
							HandleOpenError(msgData, ConnectResult.CANLibMissing);
						}
						catch (Exception e)
						{
							HandleInternalError(msgData, ConnectResult.FailOpenCommHandler.ToString(), $"Failed 'Open' request to '{msgData.Data.GetChannelTypeStr()}': {e.Message}");
						}
					}
					break;

				case CommCommons.SocketMessageType.Message:
					ChannelHandler channelHandler = _CommToChannel.GetChannel(msgData.ChannelKey);
					if (channelHandler == null)
					{
						HandleInternalError(msgData, "ChannelNotOpen", "HW channel " + msgData.Data.GetChannelTypeStr()
							+ " is not open. Make sure to connect before sending");
						break;
					}

					// In case of User1RS232 Download mode, client will always send a message prefix with '@#BUP:' (Binary Up..).
					// This prefix is needed because during 'Serial Mode' (default mode) all SET/GET/ETC messages will pass through it.
					// 'BUP' header is unnecessary and won't be sent to the HW.
					if (msgData.Data.CommChannelType == ChannelType.User1RS232 &&
						msgData.Request.StartsWith("@#BUP:", StringComparison.InvariantCulture))
					{
						// Strip the prefix so only the binary payload reaches the serial port; the
						// log path still sees the prefix because the Tx log is written from the
						// queue later.
						msgData.Request = msgData.Request.Remove(0, "@#BUP:".Length);
					}

					// Check whether this message is an 'Internal' SyvaZo->SyvaZoServer communication:
					if (msgData.Request.StartsWith("@#IA:", StringComparison.InvariantCulture))
                    {
                        GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "ProcessSyvaZoRequest()", $"{msgData.MessageType}: special handling of internal SyvaZo -> SyvaZoServer messages, NOT sent to HW, but reply is required!");
                        // Internal commands are answered here and never queued, so they do not
                        // wait behind hardware traffic or start the timeout.
                        string internalCmd = msgData.Request.Remove(0, "@#IA:".Length).TrimEnd('\r');
						if (internalCmd == "IsSingleChannelUser")
                        {
                            GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "ProcessSyvaZoRequest()", $"{msgData.MessageType}:{msgData.Request}");
							// True only when this client is the channel's single user, for example
							// 1 user gives "True>\r", 2 users give "False>\r".
							bool status = channelHandler.NumOfUsers == 1;
							msgData.Reply = $"{status}>\r";
							byte[] replyBytes = CommCommons.GetBytes(msgData.Reply);

                            // Run a task, otherwise the server will 'send' and not receive the reply...
                            Task task = new Task(() =>
                            {
                                msgData.Client.Send(replyBytes);
							});
							task.Start();
                        }
                        else
                        {
                            LogDebug("ProcessSyvaZoRequest()", "Unresolved 'InternalMessage': " + msgData.Request);
                        }
                    }
					else // Send actual message to HW
                    {
						if (GlobalLogger.ExtendedLogEnabled)
                        {
							GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "ProcessSyvaZoRequest()", $"{msgData.MessageType}:{msgData.Request}");
						}
                        channelHandler.Send(msgData);
					}
                    break;

				case CommCommons.SocketMessageType.Close:
                    GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "ProcessSyvaZoRequest()", $"{msgData.MessageType}:{msgData.Request}");

                    LogSentMessageHandler(msgData);
					CloseConnection(msgData);
					break;
			}

			// Re-armed after processing, so requests from one client are handled strictly one at a
			// time.
			msgData.Client.SetReceiveCallback(OnSyvaZoRequest);
		}

		// HW message received callback
		private void OnMessageFromHardware(SocketMessageData msgData)
		{
			if(IsActivateLog)
            {
				// Replies end with '\r'; it is trimmed only for display, and the full reply is
				// still sent to the client.
				string strToLog = msgData.Reply.TrimEnd('\r');
				OnLog?.Invoke(new LogEntry(LogTypes.Rx, strToLog, msgData.Data.GetChannelTypeStr(), $"{msgData.Data.Name} (ID={msgData.UserId})", msgData.TimeoutMs));
            }

			if (GlobalLogger.ExtendedLogEnabled)
            {
				GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "OnMessageFromHardware()", $"msg:{msgData.Reply.TrimEnd('\r')}, From:{msgData.Data.GetChannelTypeStr()} To:{msgData.Data.Name} (ID={msgData.UserId}), Timeout:{msgData.TimeoutMs}");
			}
			OnMsgReceived?.Invoke();

			var dataToSendBackToClient = CommCommons.GetBytes(msgData.Reply);
			if (dataToSendBackToClient.Length == 0)
            {
				string err = "Length == 0 message received from HW " + msgData.Data.GetChannelTypeStr();
				LogDebug("OnMessageFromHardware()", err);
			}

			// The reply is forwarded even when empty, so the waiting client is not left blocked.
			msgData.Client.Send(dataToSendBackToClient);

			// A fatal reply means the channel is unusable: its map entry is dropped without
			// closing, and the client is reported with zero remaining users.
			if (msgData.Reply.StartsWith("!@#FATAL: "))
			{
				LogDebug("OnMessageFromHardware()", $"{msgData.Reply.TrimEnd('\r')}; Removing Channel Key # {msgData.ChannelKey}");

				// Channel is 'dead' -> remove channel
				_CommToChannel.Remove(msgData.ChannelKey);

				// Remove client
				RemoveClient(msgData, 0);
			}
		}

		private void HandleOpenError(SocketMessageData msgData, ConnectResult err)
		{
			HandleInternalError(msgData, err.ToString(), ConnectResultInterpreter.Interpret(err, false));
		}

		private void HandleInternalError(SocketMessageData msgData, string err, string toLog)
		{
			var client = $"{msgData.Data.Name} (ID={msgData.UserId})";
			LogDebug("OnInternalError()", toLog + ", From: " + msgData.Data.GetChannelTypeStr() + ", To: " + client);
            OnLog?.Invoke(new LogEntry(LogTypes.Log, toLog, msgData.Data.GetChannelTypeStr(), client, msgData.TimeoutMs));

            // Same "!@#FATAL: ...>\r" form as hardware fatals so clients handle both alike.
            msgData.Reply = "!@#FATAL: " + err + ">\r";
			msgData.Client.Send(CommCommons.GetBytes(msgData.Reply));

			CloseConnection(msgData);
		}

        private void CloseConnection(SocketMessageData msgData)
		{
			// Runs at most once per client: its callbacks and map entries are removed, and a
			// second call finds no handler or user.
			LogDebug("CloseConnection()", $"START close {msgData.ChannelKey} #{++_CloseCnt}");

			ChannelHandler channelHandler = _CommToChannel.GetChannel(msgData.ChannelKey);
			if (channelHandler != null)
			{
				LogDebug("CloseConnection()", $"#Users:{channelHandler.NumOfUsers}");
				channelHandler.Close(msgData.UserId);

				// Remove channel handler in case there are no more users
				if (channelHandler.NumOfUsers == 0)
					_CommToChannel.Remove(msgData.ChannelKey);

				RemoveClient(msgData, channelHandler.NumOfUsers);

				// Release client socket
				msgData.Client.Close();
			}

			LogDebug("CloseConnection()", $"DONE close {msgData.ChannelKey} #{_CloseCnt}");
		}

		private void AddClient(SocketMessageData msgData, bool addChannel)
		{
			GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "AddClient()", $"UserId:{msgData.UserId}");
			// TryAdd ignores a duplicate user id, so the first Open message of a client stays
			// registered.
			_UserIdToOpenMsgData.TryAdd(msgData.UserId, msgData);
			OnClientAdded?.Invoke(msgData, addChannel);
		}

		private void RemoveClient(SocketMessageData msgData, int numOfUsers)
		{
			if (!_UserIdToOpenMsgData.TryRemove(msgData.UserId, out var _))
			{
				LogDebug("RemoveClient()", $"Failed to remove client #{msgData.UserId}");
			}
			OnClientRemoved?.Invoke(msgData, numOfUsers);
		}

		private void LogSentMessageHandler(SocketMessageData currMsg)
		{
			if (!IsActivateLog)
				return;

			string strToLog = currMsg.Request;

			// Special User 1 binary data (for download)
			if (strToLog.StartsWith("@#BUP:"))
			{
				// Drops the last character, the request terminator, before checking for the end
				// marker.
				strToLog = strToLog.Substring(0, strToLog.Length - 1);
				// A payload ending in eight carriage returns marks the end of the download, not
				// data.
				if (strToLog.EndsWith("\r\r\r\r\r\r\r\r"))
				{
					// Done sending binary data
					strToLog = "@#BUP: (END of user program download)";
				}
				else
				{
					string binData = "";
					for (int i = "@#BUP:".Length; i < strToLog.Length; i++)
					{
						// Each character is logged as its byte value, for example "AB" becomes
						// "65,66".
						binData += $"{(byte)strToLog[i]},";
					}
					strToLog = strToLog + " (BINARY: " + binData.TrimEnd(',') + ")";
				}
			}
			else if (strToLog.StartsWith("\r"))
			{
				// A request starting with CR is logged with a visible "CR" tag, since stripping
				// CRs would leave it blank.
				strToLog = "CR" + strToLog.Replace('\r', ' ');
			}
			else
			{
				strToLog = strToLog.Replace("\r", "");
			}

			OnLog?.Invoke(new LogEntry(LogTypes.Tx, strToLog, $"{currMsg.Data.Name} (ID={currMsg.UserId})", currMsg.Data.GetChannelTypeStr(), currMsg.TimeoutMs));
		}

		#region Debug Log

		/// <summary>
		/// When the list passes 100000 entries the oldest 10000 are dropped, so it stays between
		/// 90001 and 100000 after trimming.
		/// </summary>
		private const int _MaxDebugEntries = 100000;
		private readonly List<DebugLogEntry> _DebugLog = new List<DebugLogEntry>();

		private void LogDebug(string source, string eventDesc)
		{
			var entry = new DebugLogEntry(source, eventDesc);
			// List<T> is not thread-safe and LogDebug is called from socket callbacks, so access is locked.
			lock (_DebugLog)
			{
				_DebugLog.Add(entry);

				if (_DebugLog.Count > _MaxDebugEntries)
				{
					_DebugLog.RemoveRange(0, _MaxDebugEntries / 10);
				}
			}

			OnLogDebug?.Invoke(entry);
			GlobalLogger.Log(GlobalLogger.LogTypes.Debug, source, eventDesc);
		}

		public event Action<DebugLogEntry> OnLogDebug;
		public bool SaveImplicitLog { get; set; }
		#endregion Debug Log
	}

	#region Internal class AACSM_CTC_Sync
	// Thread-safe mapping of a channel key to the channel handler serving it
	internal class AACSM_CTC_Sync
	{
		#region Members

		/// <summary>
		/// Ordinal, case-sensitive keys: keys differing only in case map to different channels.
		/// </summary>
		private readonly Dictionary<string, ChannelHandler> _CommToChannel = new Dictionary<string, ChannelHandler>();
		private readonly object _Sync = new object();

		#endregion Members

		#region Public methods

		public void Add(string comm, ChannelHandler ch)
		{
			lock (_Sync) {
				_CommToChannel.Add(comm, ch);
			}
		}

		public ChannelHandler GetChannel(string comm)
		{
			lock (_Sync) {
				return comm != null && _CommToChannel.ContainsKey(comm) ? _CommToChannel[comm] : null;
			}
		}

		public void Remove(string comm)
		{
			lock (_Sync) {
				_CommToChannel.Remove(comm);
			}
		}

		/// <summary>
		/// Holds the lock while summing so a channel cannot be added or removed mid-count.
		/// </summary>
		public bool NoUsers()
		{
			lock (_Sync) {
				int usersInChannels = 0;
				foreach (KeyValuePair<string, ChannelHandler> currPair in _CommToChannel) {
					usersInChannels += currPair.Value.NumOfUsers;
				}
				return usersInChannels == 0;
			}
		}

		#endregion
	}
	#endregion
}
