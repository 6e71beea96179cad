/*
 * Runs packet capture on a background task. Start opens the device, applies an optional filter,
 * opens a writer on the file manager's current path, and then launches CaptureLoop, which reads
 * packets and hands each one to WritePacket. Every writer open, close and write goes through
 * _writeLock, so CloseCurrentFile, StartNewFile and FlushToNewFile can be called from other
 * threads while the loop runs. Rollover by size happens inside WritePacket, and a failure to
 * reopen a file cancels the loop and raises OnCaptureFailure. The counters use Interlocked so any
 * thread can read them, and Stop or Dispose ends the loop and releases the device.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace SyvaZoSniffer
{
    /// <summary>
    /// Core capture loop.
    /// Reads packets from an ICaptureDevice, writes them to a file, and handles rollover.
    /// </summary>
    internal sealed class CaptureSession : IDisposable
    {
        /// <summary>
        /// A device error result or a thrown exception increments one shared counter, and only a
        /// successfully read packet resets it. Timeouts leave it unchanged. With a one-second sleep
        /// after each failure, ten failures in a row take about nine seconds before the loop gives
        /// up.
        /// </summary>
        private const int MaxConsecutiveErrors = 10;
        /// <summary>
        /// Counted on the cumulative packet total, so events fire at 100, 200, 300 and so on. After
        /// ResetStatistics they start again at 100.
        /// </summary>
        private const int StatsEventInterval = 100;

        private readonly ICaptureDevice _device;
        private readonly SnifferFileManager _fileManager;
        private readonly SnifferConfig _config;
        private readonly ISnifferLogger _logger;

        private CancellationTokenSource _cts;
        private Task _loopTask;
        /// <summary>
        /// Guards every use of the writer, so a packet is never written while another thread is
        /// closing or swapping the file.
        /// </summary>
        private readonly object _writeLock = new object();

        private bool _disposed;

        // Capture statistics
        private long _packetCount;
        private long _bytesCaptured;

        /// <summary>Total packets captured in the current session</summary>
        public long PacketCount => Interlocked.Read(ref _packetCount);

        /// <summary>Total bytes captured in the current session (excludes file headers)</summary>
        public long BytesCaptured => Interlocked.Read(ref _bytesCaptured);

        /// <summary>Fired after every StatsEventInterval packets with cumulative totals</summary>
        public event Action<long, long> OnStatisticsUpdated;

        /// <summary>Fired when capture fails due to I/O or unrecoverable errors</summary>
        public event Action OnCaptureFailure;

        public CaptureSession(ICaptureDevice device, SnifferFileManager fileManager, SnifferConfig config, ISnifferLogger logger)
        {
            _device = device ?? throw new ArgumentNullException(nameof(device));
            _fileManager = fileManager ?? throw new ArgumentNullException(nameof(fileManager));
            _config = config ?? throw new ArgumentNullException(nameof(config));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Opens the capture device, applies filter, opens writer, and starts the background capture loop.
        /// </summary>
        public void Start(string bpfFilter)
        {
            // The order is open, filter, writer, loop. The device must be open before SetFilter,
            // and the writer must exist before the loop's first WritePacket or early packets are
            // dropped.
            _device.Open(_config.ReadTimeoutMs);

            if (!string.IsNullOrEmpty(bpfFilter))
            {
                _device.SetFilter(bpfFilter);
                _logger.LogDebugExt("CaptureSession", $"Applied BPF filter: {bpfFilter}");
            }

            string filePath = _fileManager.CurrentFilePath;
            _device.OpenWriter(filePath);

            _logger.LogDebug("CaptureSession", $"Started capture on {_device.DeviceName}, writing to {Path.GetFileName(filePath)}");

            _cts = new CancellationTokenSource();
            // The token is captured once here, so the loop keeps watching this source even if _cts
            // is later replaced or nulled.
            _loopTask = Task.Run(() => CaptureLoop(_cts.Token));
        }

        /// <summary>
        /// Stops the capture loop and closes all resources.
        /// </summary>
        public void Stop()
        {
            _cts?.Cancel();

            if (_loopTask != null)
            {
                // Waits at most two seconds for the loop to exit, then continues with shutdown
                // either way.
                try { _loopTask.Wait(TimeSpan.FromSeconds(2)); }
                catch (AggregateException) { /* expected on cancellation */ }
            }

            // Taking the lock makes sure a WritePacket in progress finishes before the file is
            // closed.
            lock (_writeLock)
            {
                _device.CloseWriter();
            }
            _device.Close();

            _cts?.Dispose();
            _cts = null;
            _loopTask = null;
        }

        /// <summary>
        /// Closes the current capture file and stops writing, without stopping capture entirely.
        /// Used before taking a snapshot for upload.
        /// </summary>
        public void CloseCurrentFile()
        {
            lock (_writeLock)
            {
                // Closing leaves IsWriterOpen false. WritePacket then returns early, so packets
                // read until StartNewFile are neither written nor counted.
                if (_device.IsWriterOpen)
                {
                    _device.CloseWriter();
                    _logger.LogDebugExt("CaptureSession", "Closed current file for snapshot");
                }
            }
        }

        /// <summary>
        /// Opens a new capture file after a snapshot has been taken.
        /// Forces rollover in the file manager via RolloverFile().
        /// </summary>
        public void StartNewFile()
        {
            lock (_writeLock)
            {
                try
                {
                    // RolloverFile supplies the next path, and the writer opens on it. Any failure
                    // cancels the loop, because without an open file nothing more can be recorded.
                    string newFile = _fileManager.RolloverFile();
                    _device.OpenWriter(newFile);
                    _logger.LogDebugExt("CaptureSession", $"Started new capture file: {Path.GetFileName(newFile)}");
                }
                catch (Exception ex)
                {
                    _logger.LogFault("CaptureSession.StartNewFile", ex.Message);
                    _cts?.Cancel();
                    OnCaptureFailure?.Invoke();
                }
            }
        }

        /// <summary>
        /// Flushes the current PCAP file (closes writer) and opens a new file.
        /// </summary>
        public void FlushToNewFile()
        {
            lock (_writeLock)
            {
                try
                {
                    // Close, rollover and reopen run under one lock, so no packet is written
                    // between the old file and the new one.
                    _device.CloseWriter();
                    string newFile = _fileManager.RolloverFile();
                    _device.OpenWriter(newFile);
                    _logger.LogDebugExt("CaptureSession", $"Flushed to {Path.GetFileName(newFile)}");
                }
                catch (Exception ex)
                {
                    _logger.LogFault("CaptureSession.FlushToNewFile", ex.Message);
                    // Attempt recovery — try to open a new file anyway
                    try
                    {
                        // Recovery calls RolloverFile a second time and opens a writer on that
                        // path. Capture is cancelled only when this second attempt also fails.
                        string newFile = _fileManager.RolloverFile();
                        _device.OpenWriter(newFile);
                    }
                    catch (Exception recoveryEx)
                    {
                        _logger.LogFault("CaptureSession.FlushToNewFile.Recovery", recoveryEx.Message);
                        _cts?.Cancel();
                        OnCaptureFailure?.Invoke();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the packet and byte counters and notifies listeners.
        /// </summary>
        public void ResetStatistics()
        {
            // Each counter is reset on its own, so a packet written between the two exchanges can
            // leave the counts briefly mismatched. The event reports zeros on the caller's thread.
            Interlocked.Exchange(ref _packetCount, 0);
            Interlocked.Exchange(ref _bytesCaptured, 0);
            OnStatisticsUpdated?.Invoke(0, 0);
        }

        public void Dispose()
        {
            // Makes repeated Dispose calls do nothing. Stop itself has no such guard.
            if (_disposed) return;
            _disposed = true;
            Stop();
        }

        // ==================== Private ====================

        private void CaptureLoop(CancellationToken ct)
        {
            _logger.LogDebug("CaptureSession", $"Capture loop started on thread {Thread.CurrentThread.ManagedThreadId}");
            int consecutiveErrors = 0;

            // Cancellation is checked only between reads, so a blocked read delays exit by up to
            // the device's read timeout.
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    CaptureReadResult result = _device.ReadNextPacket(out int len);

                    if (result == CaptureReadResult.PacketRead)
                    {
                        // A read packet clears the error streak before the write. Exceptions
                        // inside WritePacket are caught there and never count toward
                        // MaxConsecutiveErrors.
                        consecutiveErrors = 0;
                        WritePacket(len);
                        continue;
                    }
                    else if (result == CaptureReadResult.Timeout)
                    {
                        continue;
                    }
                    else
                    {
                        // Error result from device
                        consecutiveErrors++;
                        if (consecutiveErrors >= MaxConsecutiveErrors)
                        {
                            _logger.LogFault("CaptureSession.CaptureLoop", $"Capture device failed {MaxConsecutiveErrors} consecutive times, stopping capture");
                            CleanupAfterFailure();
                            break;
                        }
                        _logger.LogDebug("CaptureSession", $"Capture error ({consecutiveErrors}/{MaxConsecutiveErrors}), retrying...");
                        Thread.Sleep(1000);
                        continue;
                    }
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    // Exceptions raised after cancellation, for example while the device is being
                    // closed by Stop, end the loop without being counted or logged.
                    if (ct.IsCancellationRequested) break;

                    consecutiveErrors++;
                    if (consecutiveErrors >= MaxConsecutiveErrors)
                    {
                        _logger.LogFault("CaptureSession.CaptureLoop", $"Hit {MaxConsecutiveErrors} consecutive exceptions, stopping. Last: {ex.Message}");
                        CleanupAfterFailure();
                        break;
                    }

                    // Appends the inner message, giving for example "outer text -> inner text".
                    string errMsg = ex.InnerException != null
                        ? $"{ex.Message} -> {ex.InnerException.Message}"
                        : ex.Message;
                    _logger.LogFault("CaptureSession.CaptureLoop", errMsg);
                    Thread.Sleep(1000);
                }
            }
        }

        private void WritePacket(int packetLength)
        {
            lock (_writeLock)
            {
                // Returns early while no file is open, for example between CloseCurrentFile and
                // StartNewFile. Such packets are not counted.
                if (!_device.IsWriterOpen) return;

                try
                {
                    _device.WriteLastReadPacket();

                    // Track statistics
                    long count = Interlocked.Increment(ref _packetCount);
                    // Adds the packet length the device reported for the last read packet. File
                    // headers are not included.
                    long bytes = Interlocked.Add(ref _bytesCaptured, packetLength);

                    // Fire stats event every N packets
                    if (count % StatsEventInterval == 0)
                    {
                        // Runs on the capture thread while _writeLock is held, so a handler that
                        // calls back into a locking method of this class from another thread will
                        // wait until the handler returns.
                        OnStatisticsUpdated?.Invoke(count, bytes);
                    }

                    // Check rollover
                    if (_fileManager.IsCurrentFileSizeExceeded())
                    {
                        // Checked after every write, so a file can exceed the limit by up to one
                        // packet before it is replaced.
                        RolloverCaptureFile();
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogFault("CaptureSession.WritePacket", ex.Message);
                }
            }
        }

        /// <summary>
        /// Handles file rollover when max file size is exceeded.
        /// </summary>
        private void RolloverCaptureFile()
        {
            // Runs only from WritePacket, which already holds _writeLock, so it takes no lock of
            // its own.
            try
            {
                _device.CloseWriter();
                string newFile = _fileManager.RolloverFile();
                _device.OpenWriter(newFile);
                _logger.LogDebugExt("CaptureSession", $"Rolled over to {Path.GetFileName(newFile)}");
            }
            catch (IOException ioEx)
            {
                _logger.LogFault("CaptureSession.RolloverCaptureFile", $"I/O error (disk full?): {ioEx.Message}");
                // Cancelling stops the loop at its next check. Both catch branches do the same
                // thing and differ only in the logged message.
                _cts?.Cancel();
                OnCaptureFailure?.Invoke();
            }
            catch (Exception ex)
            {
                _logger.LogFault("CaptureSession.RolloverCaptureFile", ex.Message);
                _cts?.Cancel();
                OnCaptureFailure?.Invoke();
            }
        }

        /// <summary>
        /// Cleans up resources after an unrecoverable failure in the capture loop.
        /// </summary>
        private void CleanupAfterFailure()
        {
            // Runs on the capture thread after the error limit is reached. Because _cts and
            // _loopTask are set to null here, a later Stop skips the cancel and the wait and only
            // closes the writer and device again.
            try
            {
                lock (_writeLock)
                {
                    _device.CloseWriter();
                }
                _device.Close();
                _cts?.Dispose();
                _cts = null;
                _loopTask = null;

                OnCaptureFailure?.Invoke();
            }
            catch (Exception ex)
            {
                _logger.LogFault("CaptureSession.CleanupAfterFailure", ex.Message);
            }
        }
    }
}
