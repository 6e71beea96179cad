/*
 * Drives packet capture around device connections. Opening a channel clears the ring and starts a
 * CaptureSession on a selected device, and closing one schedules a snapshot after a short delay.
 * Callers can also pause, resume, change the filter, request a snapshot or export the current
 * file. _sessionLock guards the single live session and _statusLock guards the status, and
 * OnStatusChanged fires only when the value really changes. Channel events, snapshots and the
 * capture run on background tasks, so the events exposed here can be raised on thread-pool
 * threads.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SharpPcap;

namespace SyvaZoSniffer
{
    /// <summary>
    /// Service that captures UDP packets during AA connections using SharpPcap.
    /// Writes packets to .pcapng files with ring buffer rotation.
    /// Orchestrates capture lifecycle in response to AA connection events.
    /// </summary>
    public class SnifferService : IDisposable, IChannelSnifferHook
    {
        private readonly ISnifferLogger _logger;
        /// <summary>
        /// Builds the capture device for a connection; the public constructor uses
        /// DefaultDeviceFactory, and the internal constructors may pass another factory.
        /// </summary>
        private readonly Func<SnifferConnectionInfo, ICaptureDevice> _deviceFactory;
        /// <summary>
        /// At most one live session; it is replaced only under _sessionLock and is null while
        /// paused, stopped or unavailable.
        /// </summary>
        private CaptureSession _currentSession;
        private readonly object _sessionLock = new object();

        private readonly object _statusLock = new object();
        private SnifferStatus _status = SnifferStatus.Unavailable;
        private SnifferConnectionInfo _currentConnectionInfo;
        private bool _isDisposed;
        /// <summary>
        /// Holds 0 or 1 and is swapped with Interlocked: OnChannelOpened sets 0 and the first
        /// OnChannelClosed after that sets 1, so repeated close notifications schedule a single
        /// snapshot.
        /// </summary>
        private int _channelCloseHandled;
        /// <summary>
        /// Cancels the delayed close snapshot; it is replaced on each close and cleared by
        /// CancelPendingSnapshot.
        /// </summary>
        private CancellationTokenSource _snapshotCts;
        /// <summary>
        /// Last tasks started by OnChannelOpened and OnChannelClosed; Dispose waits up to 2 s for
        /// each.
        /// </summary>
        private Task _connectionTask;
        private Task _snapshotTask;

        /// <summary>Gets the total number of packets captured in the current session.</summary>
        public long PacketCount => _currentSession?.PacketCount ?? 0;

        /// <summary>Gets the total bytes captured in the current session.</summary>
        public long BytesCaptured => _currentSession?.BytesCaptured ?? 0;

        /// <summary>Event fired when statistics are updated.</summary>
        public event Action<long, long> OnStatisticsUpdated;

        /// <summary>Gets the current status of the sniffer service.</summary>
        public SnifferStatus Status
        {
            get
            {
                lock (_statusLock)
                {
                    return _status;
                }
            }
            // Writes go through SetStatus, which raises OnStatusChanged only on a real change.
            private set => SetStatus(value);
        }

        /// <summary>Event fired when the sniffer status changes.</summary>
        public event Action<SnifferStatus> OnStatusChanged;

        /// <summary>Event fired when a snapshot is created (event type, snapshot path).</summary>
        public event Action<SnifferEventType, string> OnSnapshotCreated;

        /// <summary>Gets the configuration for this sniffer service.</summary>
        public SnifferConfig Config { get; }

        /// <summary>Gets the file manager for this sniffer service.</summary>
        public SnifferFileManager FileManager { get; }

        /// <summary>Gets whether Npcap is installed on this system.</summary>
        public bool IsNpcapInstalled { get; }

        /// <summary>
        /// Initializes a new instance of the SnifferService class.
        /// </summary>
        /// <param name="logger">Logger for diagnostic messages</param>
        /// <param name="baseDirectory">Base directory for capture files</param>
        /// <param name="config">Configuration for retention and filtering (optional)</param>
        /// <param name="npcapOverride">Optional override for Npcap installation check (for testing)</param>
        public SnifferService(ISnifferLogger logger, string baseDirectory, SnifferConfig config = null, bool? npcapOverride = null)
            : this(logger, baseDirectory, config, null, npcapOverride)
        {
        }

        internal SnifferService(ISnifferLogger logger, string baseDirectory, SnifferConfig config, Func<SnifferConnectionInfo, ICaptureDevice> deviceFactory, bool? npcapOverride)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            Config = config ?? new SnifferConfig();
            _deviceFactory = deviceFactory ?? DefaultDeviceFactory;

            // An explicit override skips the detector.
            IsNpcapInstalled = npcapOverride ?? NpcapDetector.IsNpcapInstalled();
            FileManager = new SnifferFileManager(Config, baseDirectory, _logger);

            if (!IsNpcapInstalled)
            {
                _logger.LogDebug("SnifferService", "Npcap not installed — sniffer unavailable");
                _status = SnifferStatus.Unavailable;
                return;
            }

            // When enabled, the service starts Paused and waits for a channel to open; when
            // disabled it reports Unavailable. The field is written directly, so no status event
            // fires during construction.
            _status = Config.Enabled ? SnifferStatus.Paused : SnifferStatus.Unavailable;
            _logger.LogDebug("SnifferService", $"Sniffer initialized. Status: {_status}");
        }

        internal SnifferService(Func<SnifferConnectionInfo, ICaptureDevice> deviceFactory, string baseDirOverride, bool? npcapOverride)
            : this(new NullSnifferLogger(), baseDirOverride, null, deviceFactory, npcapOverride)
        {
        }

        /// <summary>
        /// Starts the sniffer with the given connection info for device selection.
        /// </summary>
        /// <param name="connectionInfo">AA connection info for device selection (optional)</param>
        public void Start(SnifferConnectionInfo connectionInfo = null)
        {
            if (!IsNpcapInstalled)
            {
                SetStatus(SnifferStatus.Unavailable);
                return;
            }

            lock (_sessionLock)
            {
                // Checked under _sessionLock, so two concurrent Start calls cannot open two
                // sessions.
                if (Status == SnifferStatus.Capturing) return;

                try
                {
                    // A null argument keeps the stored connection, which Resume and SetFilterMode
                    // rely on.
                    if (connectionInfo != null)
                    {
                        _currentConnectionInfo = connectionInfo;
                    }

                    DisposeCurrentSession();
                    StartCaptureSession();
                }
                catch (Exception ex)
                {
                    // Adds the inner exception's type and message when there is one.
                    string errorMsg = ex.InnerException != null
                        ? $"{ex.GetType().Name}: {ex.Message} -> Inner: {ex.InnerException.GetType().Name}: {ex.InnerException.Message}"
                        : $"{ex.GetType().Name}: {ex.Message}";
                    _logger.LogFault("SnifferService.Start", errorMsg);
                    // Any start failure leaves the service Unavailable until a later Start
                    // succeeds.
                    SetStatus(SnifferStatus.Unavailable);
                }
            }
        }

        /// <summary>
        /// Stops the sniffer capture (closes current session).
        /// </summary>
        public void Stop()
        {
            lock (_sessionLock)
            {
                DisposeCurrentSession();
            }
            // Status is set outside _sessionLock; with Npcap present the service becomes Paused
            // even if Config.Enabled is false.
            SetStatus(IsNpcapInstalled ? SnifferStatus.Paused : SnifferStatus.Unavailable);
        }

        /// <summary>
        /// Pauses the sniffer (immediate capture control).
        /// </summary>
        public void Pause()
        {
            // Only a running capture is paused; from Paused or Unavailable this does nothing.
            if (Status == SnifferStatus.Capturing)
            {
                lock (_sessionLock)
                {
                    DisposeCurrentSession();
                }
                SetStatus(SnifferStatus.Paused);
            }
        }

        /// <summary>
        /// Resumes the sniffer from paused state.
        /// </summary>
        public void Resume()
        {
            // Resumes only when enabled and only after a channel has supplied connection info.
            if (Status == SnifferStatus.Paused && Config.Enabled && _currentConnectionInfo != null)
            {
                Start(_currentConnectionInfo);
            }
        }

        /// <summary>
        /// Changes the filter mode. If capturing, restarts with new filter.
        /// </summary>
        public void SetFilterMode(FilterMode mode)
        {
            // The filter is built only when a session starts, so a running capture is restarted to
            // apply the new mode; otherwise the mode takes effect at the next Start.
            bool needsRestart = (Status == SnifferStatus.Capturing);
            Config.FilterMode = mode;

            if (needsRestart)
            {
                Stop();
                Start(_currentConnectionInfo);
            }
        }

        // IChannelSnifferHook implementation

        /// <summary>
        /// Called when an AA connection opens.
        /// </summary>
        public void OnChannelOpened(SnifferConnectionInfo connectionInfo)
        {
            _logger.LogDebug("SnifferService", "OnChannelOpened: IP=" + connectionInfo?.Ip);
            // Check if settings changed that require restart
            var needsRestart = DeviceSelector.NeedsCaptureRestart(_currentConnectionInfo, connectionInfo);
            // The comparison above uses the previous connection; the new one is stored before the
            // Enabled check, so a later Resume uses it.
            _currentConnectionInfo = connectionInfo;
            // Re-arms OnChannelClosed for this connection and drops a close snapshot still waiting
            // out its delay.
            Interlocked.Exchange(ref _channelCloseHandled, 0);
            CancelPendingSnapshot();

            if (!Config.Enabled) return;

            // Runs on the thread pool so the caller is not blocked while the device opens; Stop,
            // ClearCurrentFolder and Start each take their own locks.
            _connectionTask = Task.Run(() =>
            {
                try
                {
                    // Capture keeps running across connections unless the selector reports a
                    // change; the status is read inside the task, not at call time.
                    if (Status == SnifferStatus.Capturing && needsRestart)
                    {
                        _logger.LogDebug("SnifferService", $"Stopping capture for new connection: {connectionInfo.Ip}");
                        Stop();
                    }

                    // Clear any old capture files for this new session
                    if (FileManager != null)
                    {
                        // Clearing runs on every open, so the ring holds only captures from the
                        // latest connection, apart from files that could not be deleted.
                        int cleared = FileManager.ClearCurrentFolder();
                        if (cleared > 0)
                        {
                            _logger.LogDebug("SnifferService", $"Cleared {cleared} old capture file(s) for new session");
                        }
                    }

                    // Starts when nothing is running, as on the first connection or after the Stop
                    // above.
                    if (Status != SnifferStatus.Capturing)
                    {
                        Start(connectionInfo);
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogFault("SnifferService.OnChannelOpened", ex.Message);
                }
            });
        }

        /// <summary>
        /// Called when an AA connection closes.
        /// </summary>
        public void OnChannelClosed(bool isError)
        {
            // Exchange returns the old value, so only the first close after an open goes on.
            if (Interlocked.Exchange(ref _channelCloseHandled, 1) != 0) return;

            // A close reported as an error is filed under Error, and any other close under User.
            var eventType = isError ? SnifferEventType.Error : SnifferEventType.User;
            CancelPendingSnapshot();
            // Each close gets its own token source, captured by the task below, so a later
            // CancelPendingSnapshot cancels exactly this wait.
            var cts = new CancellationTokenSource();
            _snapshotCts = cts;
            _snapshotTask = Task.Run(async () =>
            {
                try
                {
                    // During the 500 ms wait, a reopen cancels the snapshot through
                    // OnChannelOpened, and the cancellation ends the task quietly.
                    await Task.Delay(500, cts.Token);
                    TriggerSnapshot(eventType);
                }
                catch (OperationCanceledException) { }
            });
        }

        /// <summary>
        /// Triggers a snapshot (Marker feature).
        /// </summary>
        public void TriggerSnapshot(SnifferEventType eventType)
        {
            // Checked on the caller's thread; the work runs on a task that is not stored, so the
            // method returns before the snapshot exists and reports it only through
            // OnSnapshotCreated.
            if (!ShouldTakeSnapshot(Status, Config.Enabled, FileManager)) return;

            Task.Run(() =>
            {
                try
                {
                    // Step 1: Flush current file
                    lock (_sessionLock)
                    {
                        // Closing the file first makes its data on disk complete before copying;
                        // the file manager has its own lock, so the copy below runs outside
                        // _sessionLock.
                        _currentSession?.CloseCurrentFile();
                    }

                    // Step 2: Create snapshot
                    string snapshotPath = FileManager.CreateSessionSnapshot(eventType);

                    // Step 3: Start fresh file and reset statistics
                    lock (_sessionLock)
                    {
                        // A session stopped in the meantime gets no new file; statistics are reset
                        // only when a snapshot was written, so a failed snapshot keeps the counts.
                        if (Status == SnifferStatus.Capturing)
                            _currentSession?.StartNewFile();
                        if (!string.IsNullOrEmpty(snapshotPath))
                            _currentSession?.ResetStatistics();
                    }

                    // Step 4: Fire event
                    if (!string.IsNullOrEmpty(snapshotPath))
                    {
                        // Raised on a thread-pool thread.
                        OnSnapshotCreated?.Invoke(eventType, snapshotPath);
                        _logger.LogDebug("SnifferService", $"{eventType} snapshot created: {Path.GetFileName(snapshotPath)}");
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogFault("SnifferService.TriggerSnapshot", ex.Message);
                }
            });
        }

        /// <summary>
        /// Exports current capture file to specified folder.
        /// </summary>
        public string ExportCapture(string destinationFolder)
        {
            // Returns the destination path, or null for no folder, no capture file, or any error.
            if (FileManager == null || string.IsNullOrEmpty(destinationFolder)) return null;

            try
            {
                // Step 1: Remember the current file path before the flush
                string capturedPath;
                lock (_sessionLock)
                {
                    capturedPath = FileManager?.CurrentFilePath;
                }

                // Step 2: Flush to disk so all buffered packets are persisted before copy
                lock (_sessionLock)
                {
                    _currentSession?.FlushToNewFile();
                }
                // The remembered path is preferred; if it does not exist, such as a name from
                // CurrentFilePath that was never written, the newest non-empty capture is used
                // instead.
                var sourceInfo = SelectExportFile(FileManager.CurrentDirectory, capturedPath);
                if (sourceInfo == null || !sourceInfo.Exists)
                {
                    _logger.LogDebug("SnifferService", "No capture file to export");
                    return null;
                }

                // Ensure destination folder exists
                if (!Directory.Exists(destinationFolder))
                {
                    Directory.CreateDirectory(destinationFolder);
                }

                // Named by local time to the second; a second export to the same folder within
                // that second replaces the first because of overwrite: true.
                string timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
                string destFileName = Path.Combine(destinationFolder, $"capture_{timestamp}.pcapng");

                File.Copy(sourceInfo.FullName, destFileName, overwrite: true);
                _logger.LogDebug("SnifferService", $"Exported capture to: {destFileName}");
                return destFileName;
            }
            catch (Exception ex)
            {
                _logger.LogFault("SnifferService.ExportCapture", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Gets a formatted string with current capture statistics.
        /// </summary>
        public string GetStatisticsString()
        {
            string bytesFormatted = FormatBytes(BytesCaptured);
            // N0 groups thousands by the current culture, so 12345 packets and 2048 bytes give
            // "12,345 pkts, 2.0 KB" under an English culture.
            return string.Format("{0:N0} pkts, {1}", PacketCount, bytesFormatted);
        }

        /// <summary>
        /// Same binary thresholds as SnifferFileManager.GetDiskUsageString: 5242880 bytes gives 5.0
        /// MB.
        /// </summary>
        internal static string FormatBytes(long bytes)
        {
            if (bytes < 1024) return $"{bytes} B";
            if (bytes < 1048576) return $"{bytes / 1024.0:F1} KB";
            if (bytes < 1073741824) return $"{bytes / 1048576.0:F1} MB";
            return $"{bytes / 1073741824.0:F2} GB";
        }

        internal static FileInfo SelectExportFile(string currentDirectory, string preFlushFilePath)
        {
            var currentDirInfo = new DirectoryInfo(currentDirectory);
            if (!currentDirInfo.Exists)
                return null;

            // Prefer the path that was active before the flush.
            if (!string.IsNullOrEmpty(preFlushFilePath) && File.Exists(preFlushFilePath))
                return new FileInfo(preFlushFilePath);

            // Fallback: non-empty file with the latest write timestamp.
            // 0-byte files are excluded.
            return currentDirInfo.GetFiles("capture_*.pcapng")
                .Where(f => f.Length > 0)
                .OrderByDescending(f => f.LastWriteTimeUtc)
                .FirstOrDefault();
        }

        /// <summary>Returns true when a snapshot should be taken for the given state.</summary>
        internal static bool ShouldTakeSnapshot(SnifferStatus status, bool enabled, SnifferFileManager fileManager)
        {
            // Paused still qualifies, because files from a paused capture remain in _current; only
            // a disabled or unavailable service skips the snapshot.
            return fileManager != null && status != SnifferStatus.Unavailable && enabled;
        }

        /// <summary>
        /// Releases all resources used by this SnifferService.
        /// </summary>
        public void Dispose()
        {
            // Repeat calls return at once. Otherwise it cancels the delayed snapshot, ends the
            // capture, then waits up to 2 s for each background task, ignoring any exception they
            // ended with.
            if (_isDisposed) return;

            _isDisposed = true;
            CancelPendingSnapshot();
            lock (_sessionLock)
            {
                DisposeCurrentSession();
            }

            try
            {
                _connectionTask?.Wait(2000);
            }
            catch { }

            try
            {
                _snapshotTask?.Wait(2000);
            }
            catch { }
        }

        private void StartCaptureSession()
        {
            // Runs inside Start under _sessionLock and passes the stored connection, which may be
            // null.
            var device = _deviceFactory(_currentConnectionInfo);

            // No device is not an exception: status becomes Unavailable and Start returns
            // normally.
            if (device == null)
            {
                _logger.LogDebug("SnifferService", "No suitable capture device found");
                SetStatus(SnifferStatus.Unavailable);
                return;
            }

            string bpfFilter = null;
            // A BPF filter is built only in Focused mode with a known connection; otherwise null
            // is passed to the session.
            if (Config.FilterMode == FilterMode.Focused && _currentConnectionInfo != null)
            {
                bpfFilter = DeviceSelector.BuildBpfFilter(_currentConnectionInfo);
            }

            var session = new CaptureSession(device, FileManager, Config, _logger);
            session.OnStatisticsUpdated += (count, bytes) => OnStatisticsUpdated?.Invoke(count, bytes);
            // A capture failure reported by the session drops the status to Unavailable; the
            // session is not disposed here.
            session.OnCaptureFailure += () => SetStatus(SnifferStatus.Unavailable);

            session.ResetStatistics();
            try
            {
                session.Start(bpfFilter);
                // Stored only after Start succeeds; on failure the session is disposed and the
                // exception returns to Start, which logs it and sets Unavailable.
                _currentSession = session;
                SetStatus(SnifferStatus.Capturing);
            }
            catch
            {
                session.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Callers hold _sessionLock; leaving the field null makes PacketCount and BytesCaptured
        /// read 0.
        /// </summary>
        private void DisposeCurrentSession()
        {
            if (_currentSession != null)
            {
                _currentSession.Dispose();
                _currentSession = null;
            }
        }

        /// <summary>
        /// The event is raised outside _statusLock, so a slow handler does not block threads
        /// reading Status; returns whether the value changed.
        /// </summary>
        private bool SetStatus(SnifferStatus newStatus)
        {
            lock (_statusLock)
            {
                if (_status == newStatus) return false;
                _status = newStatus;
            }
            OnStatusChanged?.Invoke(newStatus);
            return true;
        }

        private void CancelPendingSnapshot()
        {
            // Taking and clearing the field first means a second call finds null and does not
            // cancel or dispose the same source twice.
            var cts = _snapshotCts;
            _snapshotCts = null;
            cts?.Cancel();
            cts?.Dispose();
        }

        private ICaptureDevice DefaultDeviceFactory(SnifferConnectionInfo connectionInfo)
        {
            // Returns null when no device is selected, which StartCaptureSession reports as
            // Unavailable.
            var liveDevice = DeviceSelector.SelectDevice(connectionInfo, _logger);
            if (liveDevice == null) return null;
            return new SharpPcapCaptureDevice(liveDevice);
        }

        /// <summary>
        /// Discards every message; used by the internal constructor that takes no logger.
        /// </summary>
        private class NullSnifferLogger : ISnifferLogger
        {
            public void LogDebug(string source, string message) { }
            public void LogDebugExt(string source, string message) { }
            public void LogFault(string source, string message) { }
        }
    }
}
