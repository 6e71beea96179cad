/*
 * Runs the server side of the socket protocol. The constructor starts accepting connections. Each
 * client socket's receive callback turns incoming bytes into a SocketMessageData and dispatches it
 * by message type to open, message, close or shutdown handling. Channels are ChannelHandler
 * instances shared by every client that opens the same channel key; they are held in an
 * AACSM_CTC_Sync map, while open clients are tracked by user id. Hardware replies go back to the
 * requesting socket, and pushed data goes to every client on the same key. Shutdown is only
 * requested, by raising OnKillRequest; the static constructor loads CANlib before any instance
 * exists.
 */
using SyvaZo;
using SyvaZo.InternalServices;
using SyvaZo.Services;
using SyvaZo.Shared;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Sockets;
using ZalmeVan.Comms;
using static SyvaZo.InternalServices.CommCommons;

namespace ZalmeVan
{
    /// <summary>
    /// Communications server model
    /// </summary>
    sealed public class SyvaZoServerModel
    {
        /// <summary>
        /// These events are raised synchronously inside the socket and hardware callbacks below, so
        /// slow handlers delay request processing and reply delivery.
        /// </summary>
        public event Action OnMsgReceived;
        public event Action<LogEntry> OnLog;
        public event Action<DebugLogEntry> OnLogDebug;
        public event Action<SocketMessageData, bool> OnClientAdded;
        public event Action<SocketMessageData, int> OnClientRemoved;
        public event Action OnKillRequest;

        /// <summary>
        /// SyvaZoServerModel accepts CONNECT requests from remote client (SyvaZoMgr from the main process)
        /// </summary>
        private readonly IServerListener _serverListener;
        /// <summary>
        /// Holds one ChannelHandler per channel key. Clients that open the same key share that
        /// handler, and it is disposed when its last user closes or the hardware reports a fatal
        /// reply.
        /// </summary>
        private readonly AACSM_CTC_Sync _CommToChannel = new AACSM_CTC_Sync();
        /// <summary>
        /// Each open client's Open message, keyed by user id. An entry is added only after a
        /// successful open and removed on close. Whether this map is empty decides if pushes are
        /// forwarded, and whether a user id is in it decides how a failed receive is cleaned up.
        /// </summary>
        private readonly ConcurrentDictionary<int, SocketMessageData> _UserIdToOpenMsgData = new ConcurrentDictionary<int, SocketMessageData>();
        /// <summary>
        /// Serialises Open requests so that two first opens of the same key cannot both create a handler.
        /// </summary>
        private readonly object _OpenSync = new object();

        /// <summary>
        /// Debug log buffer. In-memory only, capped at 100,000 entries.
        /// Written to disk on implicit shutdown when SaveImplicitLog is set.
        /// </summary>
        private readonly List<DebugLogEntry> _DebugLog = new List<DebugLogEntry>();
        private readonly object _DebugLogLock = new object();
        /// <summary>
        /// When the buffer passes this cap, the oldest 10,000 entries are dropped at once rather
        /// than one per add. For example, the 100,001st entry trims the list to 90,001.
        /// </summary>
        private const int _MaxDebugEntries = 100_000;

        #region CTOR
        /// <summary>
        /// The public constructor wires the real socket listener and communicator factory; the
        /// internal overload lets those two collaborators be substituted.
        /// </summary>
        public SyvaZoServerModel() : this(new DefaultServerListener(), new DefaultCommunicatorFactory())
        {
        }

        private readonly ICommunicatorFactory _communicatorFactory;

        internal SyvaZoServerModel(IServerListener listener, ICommunicatorFactory communicatorFactory)
        {
            _serverListener = listener;
            _communicatorFactory = communicatorFactory;
            // Binds to the OS-specific port from CommCommons with a listen backlog of 10. It then
            // arms the first asynchronous accept, and OnSyvaZoConnectRequest re-arms each later
            // one.
            _serverListener.Bind(SyvaZo.InternalServices.CommCommons.GetOS_SpecificSocketPort());
            _serverListener.Listen(10);
            _serverListener.BeginAccept(OnSyvaZoConnectRequest, null);

            // Route global debug logging into this model's LogDebug.
            GlobalLogger.GlobalDebugLog = LogDebug;
            GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "SyvaZoServerModel()", "CTOR");
        }
        #endregion CTOR

        #region Properties 

        public bool IsActivateLog { get; set; }
        public bool AllowSim { get; set; }
        public string SimParamsFile { get; set; }
        public bool SaveImplicitLog { get; set; }

        /// <summary>
        /// Opt-in sniffer hook. When non-null, the model raises channel lifecycle
        /// events for ethernet channels. Null (default) disables it.
        /// </summary>
        public SyvaZoSniffer.IChannelSnifferHook SnifferHook { get; set; }
        #endregion Properties

        #region CANlib assembly loading
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        /// <summary>
        /// Prepended to every pushed hardware message before it is sent to clients, which lets
        /// pushes be told apart from ordinary replies on the same socket.
        /// </summary>
        static readonly byte[] PushPrefixBytes = CommCommons.GetBytes("@#PUSH:");

        /// <summary>
        /// Extracts a file from the embedded resources to the specified directory,
        /// skipping if the file already exists (idempotent across process restarts).
        /// </summary>
        private static string ExtractIfNeeded(string tempDir, string resourceName, string fileName)
        {
            // Returns the target path whether or not extraction happened. An existing file is
            // reused as is and never overwritten, and a missing resource raises
            // FileNotFoundException before any file is created.
            string filePath = Path.Combine(tempDir, fileName);
            if (!File.Exists(filePath))
            {
                using (Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                {
                    if (resourceStream == null)
                        throw new FileNotFoundException("Embedded resource '" + resourceName + "' not found");
                    using (FileStream fileStream = File.Create(filePath))
                    {
                        resourceStream.CopyTo(fileStream);
                    }
                }
            }
            return filePath;
        }

        static SyvaZoServerModel()
        {
            // Catch-all: log any unhandled exception that escapes a thread's own try/catch.
            // Without this the write-through log ends silently at the crash point.
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
            {
                GlobalLogger.Log(GlobalLogger.LogTypes.UnhandledException,
                    "AppDomain", e.ExceptionObject.ToString());
                GlobalLogger.Save();
            };

            // Extract CANlib DLLs from embedded resources to %TEMP%\ZalmeVan_Embedded\
            // and load them. This makes the API truly self-contained — no separate
            // canlib32.dll or CANlibCLSNET.dll needed in the deployment folder.
            // The user still needs KVaser's CANlib drivers installed on the machine
            // (required by canlib32.dll at the hardware level).
            try
            {
                // The extraction directory is fixed under the user's temp path, so every process
                // of this server shares the same extracted copies.
                var tempDir = Path.Combine(Path.GetTempPath(), "ZalmeVan_Embedded");
                Directory.CreateDirectory(tempDir);

                // Extract both DLLs from embedded resources
                var canlib32Path = ExtractIfNeeded(tempDir,
                    "ZalmeVan.Resources.canlib32.dll", "canlib32.dll");
                var managedDllPath = ExtractIfNeeded(tempDir,
                    "ZalmeVan.Resources.canlibCLSNET.dll", "canlibCLSNET.dll");

                // Load native canlib32.dll first so CANlibCLSNET's P/Invoke calls resolve
                IntPtr nativeHandle = LoadLibrary(canlib32Path);
                // A failed native load throws into the catch below, which only logs a Fault. The
                // type still initialises, and the server keeps running without CAN support. A
                // later CAN open that fails with FileNotFoundException is reported to the client
                // as CANLibMissing.
                if (nativeHandle == IntPtr.Zero)
                {
                    int error = Marshal.GetLastWin32Error();
                    throw new Exception(string.Format("Failed to load native canlib32.dll: Win32 error {0}", error));
                }

                // When the CLR needs canlibCLSNET, load from the temp directory
                AppDomain.CurrentDomain.AssemblyResolve += (object _, ResolveEventArgs args) =>
                {
                    // Only requests for canlibCLSNET are redirected to the extracted file.
                    // Returning null for any other name leaves normal assembly resolution and its
                    // failure behaviour unchanged.
                    if (args.Name.IndexOf("canlibCLSNET", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return Assembly.LoadFrom(managedDllPath);
                    }
                    return null;
                };
            }
            catch (Exception ex)
            {
                GlobalLogger.Log(GlobalLogger.LogTypes.Fault, "CANlib init", "Failed to load CAN libraries: " + ex.Message);
            }
        }
        #endregion CANlib assembly loading
        /// <summary>
        /// Accept callback. It obtains the new client's socket, arms its receive callback so
        /// requests flow into OnSyvaZoRequest, and then re-arms the accept so further clients can
        /// connect.
        /// </summary>
        private void OnSyvaZoConnectRequest(IAsyncResult ar)
        {
            bool acceptRearmed = false;
            try
            {
                GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "OnSyvaZoConnectRequest()", "Enter");
                // Get the client handle, (and cache it)
                // We need to use the handle because it is THIS client's AACommunicator who called the service and is presenting a COMM request ('IP' or 'CAN')
                IServerSocket clientHandle = _serverListener.EndAccept(ar);
                // Re-enable the receive callback, so we start receiving the client requests (until client disconnects)
                clientHandle.SetReceiveCallback(OnSyvaZoRequest);

                // Resume listening to client connections
                _serverListener.BeginAccept(OnSyvaZoConnectRequest, null);
                acceptRearmed = true;
                GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "OnSyvaZoConnectRequest()", string.Format("Done; Client ID {0}", clientHandle.UserId));
            }
            catch (Exception e)
            {
                LogDebug("OnSyvaZoConnectRequest()", e.Message);
                if (!acceptRearmed)
                {
                    try
                    {
                        _serverListener.BeginAccept(OnSyvaZoConnectRequest, null);
                    }
                    catch (Exception ex)
                    {
                        LogDebug("OnSyvaZoConnectRequest()", ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Client send a request
        /// </summary>
        /// <param name="ar"></param>
        private void OnSyvaZoRequest(IAsyncResult ar)
        {
            // The receive callback expects the client's ServerSocketWrapper as its async state.
            // Anything else is logged and dropped, because no socket is available to reply to or
            // close.
            ServerSocketWrapper clientHandle = ar.AsyncState as ServerSocketWrapper;
            if (clientHandle == null)
            {
                LogDebug("OnSyvaZoRequest()", "Invalid Socket AsyncState!");
                return;
            }

            try
            {
                byte[] data = clientHandle.GetReceivedData(ar);
                // An empty read from a client that has an open channel is turned into an
                // exception, so that the catch block performs the dead-client cleanup. An empty
                // read from a client that never opened only closes its socket.
                if (data.Length == 0)
                {
                    if (_UserIdToOpenMsgData.ContainsKey(clientHandle.UserId))
                        throw new Exception("Zero length data: socket received a 'close' command; Indicates a 'dead' client");
                    else
                        clientHandle.Close();
                }
                else
                {
                    var msgData = new SocketMessageData(CommCommons.GetString(data, -1), clientHandle);

                    // Serializing close to open to avoid false IsFirst (triggering USB3 bug with CANlib) 

                    // Using 'Monitor.Enter' because it's all within the same thread (so we syncing multiple threads)
                    // If we were using an external resource, we would have used a named static Mutex
                    var channel = _CommToChannel.GetChannel(msgData.ChannelKey);
                    // Only Open and Close for a channel that already exists are serialised, on the
                    // ChannelHandler object itself. The first Open of a new key finds no channel,
                    // so it is serialised by _OpenSync instead; Message and shutdown requests run
                    // unlocked.
                    if (channel != null && (msgData.MessageType == SocketMessageType.Open || msgData.MessageType == SocketMessageType.Close))
                    {
                        var toLog = channel;
                        bool lockTaken = false;
                        try
                        {
                            System.Threading.Monitor.Enter(toLog, ref lockTaken);
                            GlobalLogger.Log(GlobalLogger.LogTypes.Debug, $"OnSyvaZoRequest() UserId={clientHandle.UserId}", $"LOCK '{msgData.MessageType}' starting");
                            ProcessSyvaZoRequest(msgData);
                            GlobalLogger.Log(GlobalLogger.LogTypes.Debug, $"OnSyvaZoRequest() UserId={clientHandle.UserId}", $"UNLOCK '{msgData.MessageType}' complete");
                        }
                        finally
                        {
                            if (lockTaken)
                                System.Threading.Monitor.Exit(toLog);
                        }
                    }
                    else
                    {
                        // No Sync needed
                        ProcessSyvaZoRequest(msgData);
                    }
                }

            }
            catch (Exception e)
            {
                LogDebug($"OnSyvaZoRequest() UserId={clientHandle.UserId}", e.Message);

                // Cleanup depends on whether the failing client had opened a channel. If it had,
                // its channel use is closed, and if that leaves no users on any channel the debug
                // log may be saved and shutdown is requested. If it had not, only its socket is
                // closed.
                if (_UserIdToOpenMsgData.TryGetValue(clientHandle.UserId, out var t))
                {
                    CloseConnection(t);
                    if (_CommToChannel.NoUsers())   // NO CLIENTS LEFT, kill myself
                    {
                        LogDebug($"OnSyvaZoRequest() UserId={clientHandle.UserId}", "Implicit ShutDown: Close SyvaZoServer (LAST client disconnected *unexpectedly*)");
                        if (SaveImplicitLog)
                        {
                            List<DebugLogEntry> snapshot;
                            // A copy is taken under the lock so the save works on a stable list
                            // while other threads keep appending to _DebugLog.
                            lock (_DebugLogLock) snapshot = new List<DebugLogEntry>(_DebugLog);
                            GlobalLogger.SaveDebugLogOnImplicitShutdown(snapshot);
                        }
                        KillThyself();
                    }
                }
                else
                {
                    LogDebug("OnSyvaZoRequest()", $"UserID={clientHandle.UserId} NOT FOUND");
                    clientHandle.Close();
                }
            }
        }
        #region Handle Client Requests
        /// <summary>
        /// Dispatches one parsed request. Every branch except a successful shutdown ends by
        /// re-arming the client's receive callback, so the next request is read only after this one
        /// has been handled. An exception thrown here skips the re-arm and is handled by the catch
        /// in OnSyvaZoRequest.
        /// </summary>
        internal void ProcessSyvaZoRequest(SocketMessageData msgData)
        {
            switch (msgData.MessageType)
            {
                case SocketMessageType.ShutDownForce:
                    // A forced shutdown is refused only while some channel is in exclusive comms.
                    // A plain ShutDown below is refused while any channel still has a user.
                    if (_CommToChannel.NoUsersInExclusive())
                    {
                        GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "ProcessSyvaZoRequest()", $"{msgData.MessageType}");
                        KillThyself();
                        return;
                    }
                    else
                        LogDebug("ProcessSyvaZoRequest()", $"{msgData.MessageType} request: Ignored due to clients in 'exclusive comms access'");
                    break;
                case SocketMessageType.ShutDown:
                    if (_CommToChannel.NoUsers())
                    {
                        GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "ProcessSyvaZoRequest()", $"{msgData.MessageType} request successful (no active clients)");
                        KillThyself();
                        return;
                    }
                    else
                        LogDebug("ProcessSyvaZoRequest()", $"{msgData.MessageType} request: Ignored due to active clients");
                    break;
                case SocketMessageType.Open:
                    LogDebug("ProcessSyvaZoRequest()", $"{msgData.MessageType} from {msgData.Data.GetChannelTypeStr()}");
                    LogSentMessageHandler(msgData);
                    // A simulator channel is refused unless AllowSim is set. The client gets a
                    // fatal SimNotEnabled reply and its connection is closed.
                    if (msgData.Data.CommChannelType == ChannelType.Simulator && !AllowSim)
                        HandleOpenError(msgData, ConnectResult.SimNotEnabled);
                    else lock (_OpenSync)
                    {
                        ChannelHandler channel = _CommToChannel.GetChannel(msgData.ChannelKey);
                        if (channel != null)
                        {
                            // Joining an existing channel adds this user to the shared handler.
                            // AddClient is told that no new channel was created, so the sniffer is
                            // not notified again.
                            channel.Open(msgData, SimParamsFile);
                            AddClient(msgData, false);
                        }
                        else
                        {
                            var newCH = new ChannelHandler(msgData.ChannelKey, LogSentMessageHandler, OnMessageFromHardware,
                                                                OnPushDataFromHardware, this._communicatorFactory); // On Message Receipt (from HW) delegate
                            try
                            {
                                // The handler is added to the map only after Open succeeds, so a
                                // failed open leaves no entry behind. Because of that,
                                // CloseConnection inside the error handlers finds no channel,
                                // returns -1 from CloseUser, and only logs.
                                newCH.Open(msgData, SimParamsFile);
                                _CommToChannel.Add(msgData.ChannelKey, newCH);
                                AddClient(msgData, addChannel: true);
                            }
                            catch (ConnectException e)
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
                    }
                    break;
                case SocketMessageType.Message:
                    var channelHandler = _CommToChannel.GetChannel(msgData.ChannelKey);
                    if (channelHandler == null)
                        HandleInternalError(msgData, "ChannelNotOpen", $"HW channel {msgData.Data.GetChannelTypeStr()} is not open. Make sure to connect before sending");
                    else if (msgData.Request.StartsWith("@#IA:", StringComparison.InvariantCulture))
                        ProcessInternalMessage(msgData, channelHandler);
                    else
                    {
                        // For CAN channels the "@#BUP:" prefix is stripped before sending. Other
                        // channel types forward the request unchanged.
                        if (msgData.Data.CommChannelType == ChannelType.CAN && msgData.Request.StartsWith("@#BUP:", StringComparison.InvariantCulture))
                            msgData.Request = msgData.Request.Remove(0, "@#BUP:".Length);
                        if (GlobalLogger.ExtendedLogEnabled)
                            GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "ProcessSyvaZoRequest()", $"{msgData.MessageType}:{msgData.Request}");
                        channelHandler.Send(msgData);
                    }
                    break;
                case SocketMessageType.Close:
                    GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "ProcessSyvaZoRequest()", $"{msgData.MessageType}:{msgData.Request}");
                    LogSentMessageHandler(msgData);
                    CloseConnection(msgData);
                    break;
                default:
                    break;
            }
            // Re-arms the receive for this client's socket. Without it no further requests from
            // this client would be processed.
            msgData.ClientHandle.SetReceiveCallback(OnSyvaZoRequest);
        }

        private void ProcessInternalMessage(SocketMessageData msgData, ChannelHandler channel)
        {
            // Strips the "@#IA:" prefix and any trailing CRs before comparing against the known
            // commands. For example, "@#IA:StartExclusiveComms\r" becomes "StartExclusiveComms".
            var rawMessage = msgData.Request.Remove(0, "@#IA:".Length).TrimEnd('\r');
            var log = $"Request {rawMessage}, user ID = {msgData.UserId}, Result: ";
            if (rawMessage == "IsSingleChannelUser")
            {
                LogDebug("ProcessInternalMessage()", $"{log} '{channel.NumOfUsers}'");
                // The reply is the text of a bool, "True" or "False", which is true only when this
                // client is the channel's sole user.
                SendInTask(msgData, $"{channel.NumOfUsers == 1}");
            }
            else if (rawMessage == "StartExclusiveComms")
            {
                var ret = channel.StartExclusiveAccess(msgData.UserId);
                LogDebug("ProcessInternalMessage()", $"{log} '{ret}'");
                // A return code of 0 from the channel means success and is answered "OK". Any
                // other code is wrapped by CommCommons.ErrorString. Unknown internal commands are
                // only logged and get no reply.
                SendInTask(msgData, (ret == 0 ? "OK" : CommCommons.ErrorString(ret.ToString())));
            }
            else if (rawMessage == "StopExclusiveComms")
            {
                var ret = channel.StopExclusiveComms(msgData.UserId);
                LogDebug("ProcessInternalMessage()", $"{log} '{ret}'");
                SendInTask(msgData, (ret == 0 ? "OK" : CommCommons.ErrorString(ret.ToString())));
            }
            else
                LogDebug("ProcessInternalMessage()", $"{log} Unresolved 'InternalMessage'");
        }

        /// <summary>
        /// Appends the reply terminator and sends on a thread-pool task, so the caller goes on to
        /// re-arm the receive without waiting. For example, "OK" goes out as "OK&gt;\r" and is also
        /// stored in msgData.Reply.
        /// </summary>
        private void SendInTask(SocketMessageData msgData, string message)
        {
            msgData.Reply = $"{message}>\r";
            var toSend = CommCommons.GetBytes(msgData.Reply);
            Task.Run(() => {
                msgData.ClientHandle.Send(toSend);
            });
        }
        #endregion Handle Client Requests

        /// <summary>
        /// Handle hardware Events:
        ///     HW Messages:            Specific to an open client 
        ///     Hardware Push Messages: Pushed out to ALL open clients
        /// </summary>

        /// <summary>
        /// Converts the raw push bytes (Rx terminator, ASCII) into a string safe for LogEntry.
        /// Strips the trailing Rx terminator that is appended to every message.
        /// </summary>
        private static string PushBytesToLogString(byte[] msg)
        {
            // Messages of length 0 or 1 hold nothing but the terminator, so a fixed placeholder is
            // logged instead. Longer messages drop their last byte and decode the rest as ASCII.
            if (msg.Length <= 1) return "EMPTY PUSH MESSAGE!! DRAGONS!!";
            return Encoding.ASCII.GetString(msg, 0, msg.Length - 1);
        }

        /// <summary>
        /// Pushed hardware data goes only to open clients whose channel key matches the channel
        /// that produced it, not to every client.
        /// </summary>
        private void OnPushDataFromHardware(byte[] msg, string channelKey)
        {
            if (_UserIdToOpenMsgData.IsEmpty)
            {
                LogDebug("OnPushDataFromHardware()", "Push message received but no active clients; dropping: " + PushBytesToLogString(msg));
                return;
            }
            if (IsActivateLog)
                OnLog?.Invoke(new LogEntry(LogTypes.Rx, PushBytesToLogString(msg), "Push Message", "ALL", 2000));

            var toSend = CommCommons.Combine(PushPrefixBytes, msg);

            // ToArray takes a snapshot of the clients, so clients added or removed while the loop
            // is sending do not affect the iteration.
            foreach (var openClientData in _UserIdToOpenMsgData.Values.ToArray())
            {
                if (openClientData.ChannelKey == channelKey)
                    openClientData.ClientHandle.Send(toSend);
            }
        }

        /// <summary>
        /// Delivers a hardware reply to the client that sent the request. A reply of zero length is
        /// logged but still sent.
        /// </summary>
        private void OnMessageFromHardware(SocketMessageData msgData)
        {
            if (IsActivateLog)
            {
                var log = msgData.Reply.TrimEnd('\r');
                OnLog?.Invoke(new LogEntry(LogTypes.Rx, log, msgData.Data.GetChannelTypeStr(), $"{msgData.Data.Name} (ID={msgData.UserId})", msgData.TimeoutMs));
            }
            if (GlobalLogger.ExtendedLogEnabled)
                GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "OnMessageFromHardware()", $"msg:{msgData.Reply.TrimEnd('\r')}, From:{msgData.Data.GetChannelTypeStr()} To:{msgData.Data.Name} (ID={msgData.UserId}), Timeout:{msgData.TimeoutMs}");
            OnMsgReceived?.Invoke();
            var toSend = CommCommons.GetBytes(msgData.Reply);
            if (toSend.Length == 0)
            {
                var err = $"Length == 0 message received from HW {msgData.Data.GetChannelTypeStr()}";
                LogDebug("OnMessageFromHardware()", err);
            }

            msgData.ClientHandle.Send(toSend);
            // A reply starting with "!@#FATAL: " tears down the whole channel for all its users.
            // The handler is disposed and removed from the map, and the sniffer is told of a
            // hardware-fault close. Only this client is removed, and it is reported with zero
            // remaining users.
            if (msgData.Reply.StartsWith("!@#FATAL: "))
            {
                LogDebug("OnMessageFromHardware()", $"{msgData.Reply.TrimEnd('\r')}; Removing Channel Key # {msgData.ChannelKey}");
                _CommToChannel.Remove(msgData.ChannelKey);
                NotifySniffer(s => s.OnChannelClosed(isError: true), msgData);
                this.RemoveClient(msgData, 0);
            }
        }

        /// <summary>
        /// Converts a ConnectResult into log text through ConnectResultInterpreter and uses the
        /// enum name as the error code sent to the client.
        /// </summary>
        private void HandleOpenError(SocketMessageData msgData, ConnectResult err)
        {
            var toLog = ConnectResultInterpreter.Interpret(err, false);
            HandleInternalError(msgData, err.ToString(), toLog);
        }

        /// <summary>
        /// Logs the error, sends the client a fatal-error reply built from err, then runs the
        /// normal close path. Sending comes first so the reply goes out before the socket is
        /// closed.
        /// </summary>
        private void HandleInternalError(SocketMessageData msgData, string err, string toLog)
        {
            var logClient = $"{msgData.Data.Name} (ID={msgData.UserId})";
            LogDebug("OnInternalError()", $"{toLog}, From: {msgData.Data.GetChannelTypeStr()}, To: {logClient}");
            OnLog?.Invoke(new LogEntry(LogTypes.Log, toLog, msgData.Data.GetChannelTypeStr(), logClient, msgData.TimeoutMs));
            msgData.Reply = CommCommons.FatalErrorStr(err);
            msgData.ClientHandle.Send(CommCommons.GetBytes(msgData.Reply));
            CloseConnection(msgData);
        }

        /// <summary>
        /// Incremented atomically for each close, so the START and DONE log lines of overlapping
        /// closes on different threads can be paired by number.
        /// </summary>
        private int _CloseCnt;
        /// <summary>
        /// Decreases the user count for the channel handler of messageData
        ///     If after the decrease the user count is zero => Close the channel and remove it from the map
        ///     If the user was found => Remove the client and close the socket connection
        ///     ELSE => Do nothing
        /// </summary>
        /// <param name="msgData"></param>
        private void CloseConnection(SocketMessageData msgData)
        {
            var id = Interlocked.Increment(ref _CloseCnt);
            LogDebug($"CloseConnection() UserId={msgData.UserId}", $"START close {msgData.ChannelKey} #{id}");
            // A result of -1 means the channel key is unknown, and then the client is neither
            // removed nor its socket closed. For example, with two users on a key, the first close
            // returns 1 and keeps the channel. The second returns 0, disposes the channel and
            // triggers the sniffer notification.
            var numOfUsers = _CommToChannel.CloseUser(msgData.ChannelKey, msgData.UserId);
            if (numOfUsers >= 0)
            {
                LogDebug("CloseConnection()", $"#RemainingUsers:{numOfUsers}");
                if (numOfUsers == 0)
                    NotifySniffer(s => s.OnChannelClosed(isError: false), msgData);
                RemoveClient(msgData, numOfUsers);
                msgData.ClientHandle.Close();
            }
            LogDebug($"CloseConnection() UserId={msgData.UserId}", $"DONE close {msgData.ChannelKey} #{id}");
        }

        private void AddClient(SocketMessageData msgData, bool addChannel)
        {
            GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "AddClient()", $" UserId={msgData.UserId}");
            // TryAdd keeps the existing entry if the user id is already present. OnClientAdded is
            // still raised for the new message either way.
            _UserIdToOpenMsgData.TryAdd(msgData.UserId, msgData);
            OnClientAdded?.Invoke(msgData, addChannel);
            if (addChannel)
                NotifySniffer(s => s.OnChannelOpened(ToSnifferConnectionInfo(msgData.Data)), msgData);
        }

        private void RemoveClient(SocketMessageData msgData, int numOfUsers)
        {
            // OnClientRemoved is raised even when the user id was not in the map; the failed
            // removal is only logged.
            if (!_UserIdToOpenMsgData.TryRemove(msgData.UserId, out SocketMessageData value))
                LogDebug("RemoveClient()", $"Failed to remove client UserId={msgData.UserId}");
            OnClientRemoved?.Invoke(msgData, numOfUsers);
        }

        /// <summary>
        /// Drives the optional sniffer hook for ethernet channels only. Errors are
        /// swallowed — the sniffer must not be able to destabilize the server.
        /// </summary>
        private void NotifySniffer(Action<SyvaZoSniffer.IChannelSnifferHook> notify, SocketMessageData msgData)
        {
            var sniffer = SnifferHook;
            // Only Ethernet channels are reported, and only while a hook is set. A null message or
            // null connection data also returns early. Exceptions from the hook are logged and
            // swallowed.
            if (sniffer == null || msgData?.Data?.CommChannelType != ChannelType.Ethernet)
                return;

            try
            {
                notify(sniffer);
            }
            catch (Exception e)
            {
                LogDebug("Sniffer", e.Message);
            }
        }

        private static SyvaZoSniffer.SnifferConnectionInfo ToSnifferConnectionInfo(ConnectionData cd)
        {
            return new SyvaZoSniffer.SnifferConnectionInfo(
                $"{cd.ET_IP_1}.{cd.ET_IP_2}.{cd.ET_IP_3}.{cd.ET_IP_4}",
                cd.ET_Port);
        }

        /// <summary>
        /// Only raises OnKillRequest. Closing sockets and ending the process are left to whoever
        /// subscribes, and nothing happens if no one has.
        /// </summary>
        private void KillThyself()
        {
            OnKillRequest?.Invoke();
        }

        private void LogSentMessageHandler(SocketMessageData currMsg)
        {
            // Nothing is formatted unless IsActivateLog is set, so this costs nothing when Tx
            // logging is off.
            if (!IsActivateLog) return;
            var req = currMsg.Request;
            if (req.StartsWith("@#BUP:"))
            {
                // The last character of a "@#BUP:" request is dropped first. A request then ending
                // in eight CRs is logged as the end of the download. Otherwise each payload
                // character is listed as a number; for example, "@#BUP:AB\r" is logged as
                // "@#BUP:AB (BINARY: 65,66)".
                req = req.Substring(0, req.Length - 1); //indicated the last empty line
                if (req.EndsWith("\r\r\r\r\r\r\r\r"))
                    req = "@#BUP: (END of user program download)";
                else
                {
                    var raw = "";
                    for (int i = "@#BUP:".Length; i < req.Length; i++)
                        raw += $"{(byte)req[i]},";
                    req = $"{req} (BINARY: {raw.TrimEnd(',')})";
                }
            }
            else if (req.StartsWith('\r'.ToString()))
                req = $"CR{req.Replace('\r', ' ')}"; //indicate CR moniker for log (so it can be seen in textbox)
            else
                req = req.Replace("\r", "");

            OnLog?.Invoke(new LogEntry(LogTypes.Tx, req, $"{currMsg.Data.Name} (ID={currMsg.UserId})", currMsg.Data.GetChannelTypeStr(), currMsg.TimeoutMs));
        }

        /// <summary>
        /// Every debug entry goes to three places: the bounded in-memory buffer used for the
        /// implicit-shutdown save, the OnLogDebug event, and the global logger. The events are
        /// raised outside the lock, so handlers cannot block other loggers.
        /// </summary>
        private void LogDebug(string source, string eventDesc)
        {
            var entry = new DebugLogEntry(source, eventDesc);
            lock (_DebugLogLock)
            {
                _DebugLog.Add(entry);
                if (_DebugLog.Count > _MaxDebugEntries)
                    _DebugLog.RemoveRange(0, 10_000);
            }
            OnLogDebug?.Invoke(entry);
            GlobalLogger.Log(GlobalLogger.LogTypes.Debug, source, eventDesc);
        }

    }
    #region Main Process And Channel Communications
    // Serializing open & close to avoid false IsFirst (triggering USB3 bug with CANlib) 
    // Using 'Monitor.Enter' because it's all within the same thread (so we syncing multiple threads)
    // If we were using an external resource, we would have used a named static Mutex
    internal class AACSM_CTC_Sync
    {
        /// <summary>
        /// Maps a channel key to its shared ChannelHandler. Every access holds _Sync, so map
        /// changes and user counts are consistent across the socket and hardware threads.
        /// </summary>
        private readonly Dictionary<string, ChannelHandler> _CommToChannel = new Dictionary<string, ChannelHandler>();
        private readonly object _Sync = new object();

        public void Add(string comm, ChannelHandler ch)
        {
            lock (_Sync)
                _CommToChannel.Add(comm, ch);
        }

        public ChannelHandler GetChannel(string comm)
        {
            lock (_Sync)
                return comm != null && _CommToChannel.TryGetValue(comm, out ChannelHandler ch) ? ch : null;
        }

        public void Remove(string comm)
        {
            lock (_Sync)
            {
                // GetChannel takes _Sync again while it is already held. Monitor locks are
                // reentrant on the same thread, so this does not deadlock. An unknown key disposes
                // nothing and leaves the map unchanged.
                GetChannel(comm)?.Dispose();
                _CommToChannel.Remove(comm);
            }
        }

        /// <summary>
        /// Akin to user Logout, But for comm channel.
        /// </summary>
        /// <param name="channelKey"></param>
        /// <param name="userId"></param>
        /// <returns>Number of remaining users after 'exit' request; '-1' if not found</returns>
        public int CloseUser(string channelKey, int userId)
        {
            lock (_Sync)
            {
                // Closing the user, reading the remaining count, and disposing and removing the
                // channel at zero all happen under one lock. Because of that, no other thread can
                // join a channel that is being torn down.
                if (channelKey == null || !_CommToChannel.TryGetValue(channelKey, out ChannelHandler ch))
                    return -1;

                ch.Close(userId);
                int numOfUsers = ch.NumOfUsers;
                if (numOfUsers == 0)
                {
                    ch.Dispose();
                    _CommToChannel.Remove(channelKey);
                }
                return numOfUsers;
            }
        }
        public bool NoUsers()
        {
            lock (_Sync)
            {
                // The total of users across all channels is zero when the map is empty, so with no
                // channels open a ShutDown request is accepted.
                int sum = 0;
                foreach (var entry in _CommToChannel)
                    sum += entry.Value.NumOfUsers;
                return sum == 0;
            }
        }

        public bool NoUsersInExclusive()
        {
            lock (_Sync)
            {
                // Returns false as soon as one channel reports exclusive comms. An empty map
                // counts as having no exclusive users.
                foreach (var entry in _CommToChannel)
                    if (entry.Value.InExclusiveComms)
                        return false;
                return true;
            }
        }
    }
    #endregion Main Process And Channel Communications 
}
