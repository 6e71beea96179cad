/*
 * Keeps the sniffer's capture files on disk: a numbered ring of capture_NNN.pcapng files in
 * _current, and copies of that ring under Sessions, one folder per event type, with each snapshot
 * folder named by local time to the second. The constructor creates the folders and resumes
 * numbering after the most recently written file. RolloverFile prunes the ring and then advances
 * the number. CreateSessionSnapshot copies the ring and then prunes older snapshots of the same
 * type. The index and path are shared under _lock, while CleanupAllSessions and the disk usage
 * queries run without it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SyvaZoSniffer
{
    /// <summary>
    /// Manages sniffer file storage, rotation, and cleanup.
    ///
    /// Responsibilities:
    ///   - Creates and maintains folder structure under Sniffer/
    ///   - Ring buffer: rotates files in _current/ (enforces CurrentMaxFiles)
    ///   - Session snapshots: copies _current/ to dated folders by event type
    ///   - Retention: cleans up old session snapshots per event type
    ///   - Clear: on new AA connection, clears _current/ and resets file index
    ///
    /// Folder structure:
    ///   Sniffer/
    ///     _current/ — ring buffer of .pcapng files
    ///     Sessions/
    ///       one folder per event type (Error, User, Marked)
    ///
    /// Thread-safe: all public methods synchronize on internal lock.
    /// </summary>
    public class SnifferFileManager
    {
        /// <summary>
        /// Supplies CurrentMaxFiles, FileSizeBytes and the per-type retention counts; it is held by
        /// reference and read at each call, so values changed on it apply at the next prune or size
        /// check.
        /// </summary>
        private readonly SnifferConfig _config;
        /// <summary>
        /// Root that holds _current and Sessions directly; SnifferDirectory returns it unchanged.
        /// </summary>
        private readonly string _baseDirectory;
        private readonly ISnifferLogger _logger;

        private const string SnifferFolder = "Sniffer";
        private const string CurrentFolder = "_current";
        private const string SessionsFolder = "Sessions";
        private const string CaptureFilePrefix = "capture_";
        private const string CaptureFileExt = ".pcapng";
        private const string TimestampFormat = "yyyyMMdd_HHmmss";

        /// <summary>
        /// Number of the file the ring is writing, kept in 0..999 by the modulo in RolloverFile and
        /// InitializeCurrentFileIndex and formatted with three digits.
        /// </summary>
        private int _currentFileIndex;
        /// <summary>
        /// Cached full path for the current index; it is null after construction and after
        /// ClearCurrentFolder until CurrentFilePath or RolloverFile fills it.
        /// </summary>
        private string _currentFilePath;
        private readonly object _lock = new object();

        /// <summary>
        /// Creates a new SnifferFileManager.
        /// </summary>
        /// <param name="config">Configuration with folder names and retention limits</param>
        /// <param name="baseDirectory">Base directory</param>
        /// <param name="logger">Logger interface</param>
        public SnifferFileManager(SnifferConfig config, string baseDirectory, ISnifferLogger logger)
        {
            _config = config ?? throw new ArgumentNullException(nameof(config));
            _baseDirectory = baseDirectory ?? throw new ArgumentNullException(nameof(baseDirectory));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));

            // Folders are created before the index scan so the scan can find _current; a failure
            // to create them is only logged and construction still completes.
            EnsureDirectoriesExist();
            InitializeCurrentFileIndex();
        }

        /// <summary>
        /// Gets the full path to the Sniffer/ folder.
        /// </summary>
        public string SnifferDirectory => _baseDirectory;

        /// <summary>
        /// Gets the full path to Sniffer/_current/ folder.
        /// </summary>
        public string CurrentDirectory => Path.Combine(_baseDirectory, CurrentFolder);

        /// <summary>
        /// Gets the full path to Sniffer/Sessions/ folder.
        /// </summary>
        public string SessionsDirectory => Path.Combine(_baseDirectory, SessionsFolder);

        /// <summary>
        /// Gets the current file path (last touched file in _current/).
        /// </summary>
        public string CurrentFilePath
        {
            get
            {
                lock (_lock)
                {
                    // Computed lazily from the index: only the path is built and no file is
                    // created, so the returned path may not exist yet. After ClearCurrentFolder
                    // this yields capture_000.pcapng.
                    if (string.IsNullOrEmpty(_currentFilePath))
                    {
                        _currentFilePath = GetNextFilePath();
                    }
                    return _currentFilePath;
                }
            }
        }

        /// <summary>
        /// Gets the total disk usage of the Sniffer folder in bytes.
        /// </summary>
        public long GetTotalDiskUsage()
        {
            try
            {
                // Sums every file under the root recursively, snapshots included; any I/O error,
                // even partway through, gives 0 rather than a partial total.
                var dirInfo = new DirectoryInfo(_baseDirectory);
                if (!dirInfo.Exists) return 0;

                return dirInfo.EnumerateFiles("*", SearchOption.AllDirectories)
                    .Sum(f => f.Length);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the total disk usage in a human-readable format.
        /// </summary>
        public string GetDiskUsageString()
        {
            long bytes = GetTotalDiskUsage();
            // Binary units: 1536 bytes gives 1.5 KB and 3221225472 gives 3.00 GB; the decimal
            // separator follows the current culture.
            if (bytes < 1024) return $"{bytes} B";
            if (bytes < 1048576) return $"{bytes / 1024.0:F1} KB";
            if (bytes < 1073741824) return $"{bytes / 1048576.0:F1} MB";
            return $"{bytes / 1073741824.0:F2} GB";
        }

        /// <summary>
        /// Rolls over to a new file in _current/ and deletes the oldest file if needed.
        /// Called when current file reaches size limit.
        /// </summary>
        public string RolloverFile()
        {
            lock (_lock)
            {
                // Pruning runs before the index moves, so it leaves room for exactly one new file
                // beside the ones it keeps.
                EnforceCurrentRingBuffer();
                // Wraps after 999 back to 0, so capture_999 is followed by capture_000.
                _currentFileIndex = (_currentFileIndex + 1) % 1000;
                _currentFilePath = GetNextFilePath();
                _logger.LogDebugExt("SnifferFileManager", $"Rolled over to file: {Path.GetFileName(_currentFilePath)}");
                return _currentFilePath;
            }
        }

        /// <summary>
        /// Gets the session snapshot directory for an event type.
        /// </summary>
        public string GetEventDirectory(SnifferEventType eventType)
        {
            // Snapshot folders are named by the config's prefix for the type, the same names
            // CleanupOrphanedSessions treats as known.
            string prefix = SnifferConfig.GetEventPrefix(eventType);
            return Path.Combine(SessionsDirectory, prefix);
        }

        /// <summary>
        /// Creates a session snapshot by copying all files from _current/ to a timestamped folder.
        /// Preserves the ring buffer -- doesn't clear _current/.
        /// Called on fault, marker, or user snapshot.
        /// </summary>
        public string CreateSessionSnapshot(SnifferEventType eventType)
        {
            lock (_lock)
            {
                try
                {
                    var currentDirInfo = new DirectoryInfo(CurrentDirectory);
                    // Null is returned for a missing folder, no capture files, nothing copied, or
                    // any error other than a per-file IOException; callers treat null as no
                    // snapshot.
                    if (!currentDirInfo.Exists) return null;

                    // Get all capture files in _current
                    var files = currentDirInfo.GetFiles($"{CaptureFilePrefix}*{CaptureFileExt}")
                        .OrderBy(f => f.LastWriteTimeUtc)
                        .ToList();

                    if (files.Count == 0)
                    {
                        _logger.LogDebug("SnifferFileManager", "No capture files to snapshot");
                        return null;
                    }

                    // Create session folder
                    string eventDir = GetEventDirectory(eventType);
                    // Local time to the second: two snapshots of the same type within one second
                    // share a folder, and overwrite: true below lets the later copy replace files
                    // of the same name.
                    string timestamp = DateTime.Now.ToString(TimestampFormat, CultureInfo.InvariantCulture);
                    string sessionDir = Path.Combine(eventDir, timestamp);
                    Directory.CreateDirectory(sessionDir);

                    int copiedCount = 0;
                    foreach (var file in files)
                    {
                        try
                        {
                            string destPath = Path.Combine(sessionDir, file.Name);
                            // Copies rather than moves, so the ring in _current keeps its files; a
                            // file that throws IOException is skipped and the others are still
                            // copied.
                            File.Copy(file.FullName, destPath, overwrite: true);
                            copiedCount++;
                        }
                        catch (IOException ex)
                        {
                            _logger.LogDebugExt("SnifferFileManager", $"Could not copy {file.Name}: {ex.Message}");
                        }
                    }

                    // The delete below is non-recursive, so a folder that already held files from
                    // an earlier snapshot in the same second is left in place.
                    if (copiedCount == 0)
                    {
                        // No files copied (possibly locked), delete empty session folder
                        try { Directory.Delete(sessionDir); } catch { }
                        _logger.LogDebug("SnifferFileManager", "Snapshot failed - no files could be copied (files may be locked)");
                        return null;
                    }

                    // Retention for this type runs only after a successful copy, with the new
                    // folder counted, so it removes older snapshots, never a failed one.
                    _logger.LogDebug("SnifferFileManager", $"Created {eventType} snapshot: {timestamp} ({copiedCount} files)");

                    // Enforce retention limits for this event type
                    EnforceSessionRetention(eventType);

                    return sessionDir;
                }
                catch (Exception ex)
                {
                    // Logged as a fault; a session folder already created stays in place.
                    _logger.LogFault("SnifferFileManager.CreateSessionSnapshot", ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Clears the _current folder of all capture files.
        /// Called when a new AA connection starts.
        /// </summary>
        public int ClearCurrentFolder()
        {
            lock (_lock)
            {
                // Counts only files actually removed; a file that cannot be deleted is logged,
                // skipped and not counted.
                int deletedCount = 0;
                try
                {
                    var currentDirInfo = new DirectoryInfo(CurrentDirectory);
                    if (!currentDirInfo.Exists) return 0;

                    var files = currentDirInfo.GetFiles($"{CaptureFilePrefix}*{CaptureFileExt}");
                    foreach (var file in files)
                    {
                        try
                        {
                            file.Delete();
                            deletedCount++;
                        }
                        catch (Exception ex)
                        {
                            _logger.LogDebugExt("SnifferFileManager", $"Could not delete {file.Name}: {ex.Message}");
                        }
                    }

                    // Reset file index on clear
                    _currentFileIndex = 0;
                    // Index and path are reset even when some deletes failed, so the next
                    // CurrentFilePath yields capture_000.pcapng.
                    _currentFilePath = null;

                    if (deletedCount > 0)
                    {
                        _logger.LogDebug("SnifferFileManager", $"Cleared _current folder: {deletedCount} file(s) deleted");
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogFault("SnifferFileManager.ClearCurrentFolder", ex.Message);
                }
                return deletedCount;
            }
        }

        /// <summary>
        /// Checks if the current file has exceeded the max size.
        /// </summary>
        public bool IsCurrentFileSizeExceeded()
        {
            try
            {
                lock (_lock)
                {
                    // No path yet, or no file on disk, means not exceeded; the size is read fresh
                    // from disk, so bytes still buffered in the writer are not counted.
                    if (string.IsNullOrEmpty(_currentFilePath) || !File.Exists(_currentFilePath))
                        return false;

                    var fileInfo = new FileInfo(_currentFilePath);
                    // The >= test means a file exactly at FileSizeBytes already counts as full.
                    return fileInfo.Length >= _config.FileSizeBytes;
                }
            }
            catch
            {
                // Any I/O error reads as not exceeded.
                return false;
            }
        }

        private void EnsureDirectoriesExist()
        {
            try
            {
                // CreateDirectory also creates missing parents and does nothing for folders that
                // exist, so this is repeatable on every start.
                Directory.CreateDirectory(CurrentDirectory);
                Directory.CreateDirectory(SessionsDirectory);

                Directory.CreateDirectory(GetEventDirectory(SnifferEventType.Marked));
                Directory.CreateDirectory(GetEventDirectory(SnifferEventType.User));
                Directory.CreateDirectory(GetEventDirectory(SnifferEventType.Error));
            }
            catch (Exception ex)
            {
                // Failures are only logged; later calls then find the folders missing and return
                // early or fail inside their own handlers.
                _logger.LogFault("SnifferFileManager.EnsureDirectoriesExist", ex.Message);
            }
        }

        private void InitializeCurrentFileIndex()
        {
            try
            {
                var currentDirInfo = new DirectoryInfo(CurrentDirectory);
                if (!currentDirInfo.Exists)
                {
                    _currentFileIndex = 0;
                    return;
                }

                var files = currentDirInfo.GetFiles($"{CaptureFilePrefix}*{CaptureFileExt}");
                int maxIndex = -1;
                DateTime newestWrite = DateTime.MinValue;

                foreach (var file in files)
                {
                    // Only names whose part after the prefix parses as an integer count:
                    // capture_007.pcapng gives 7, and a non-numeric suffix fails TryParse and is
                    // ignored. The search pattern guarantees each name is at least as long as the
                    // prefix.
                    if (int.TryParse(Path.GetFileNameWithoutExtension(file.Name).Substring(CaptureFilePrefix.Length), out int idx))
                    {
                        DateTime written = file.LastWriteTimeUtc;
                        if (maxIndex < 0 || written > newestWrite || (written == newestWrite && idx > maxIndex))
                        {
                            newestWrite = written;
                            maxIndex = idx;
                        }
                    }
                }

                // maxIndex holds the number of the most recently written file, so numbering
                // resumes after it even when the ring has wrapped; with no parsable file, -1 + 1
                // gives 0; and 999 wraps to 0.
                _currentFileIndex = (maxIndex + 1) % 1000;
            }
            catch
            {
                // Any error during the scan restarts numbering at 0.
                _currentFileIndex = 0;
            }
        }

        private string GetNextFilePath()
        {
            // D3 pads to three digits, so index 7 gives capture_007.pcapng.
            string fileName = $"{CaptureFilePrefix}{_currentFileIndex:D3}{CaptureFileExt}";
            return Path.Combine(CurrentDirectory, fileName);
        }

        private void EnforceCurrentRingBuffer()
        {
            try
            {
                var currentDirInfo = new DirectoryInfo(CurrentDirectory);
                if (!currentDirInfo.Exists) return;

                // Age is judged by creation time, not by the number in the name, so after a wrap
                // from 999 to 0 the oldest files are still the first removed.
                var files = currentDirInfo.GetFiles($"{CaptureFilePrefix}*{CaptureFileExt}")
                    .OrderBy(f => f.CreationTimeUtc)
                    .ToList();

                // Keeps CurrentMaxFiles - 1 files to make room for the one about to open; with
                // CurrentMaxFiles 3 and 5 files, 5 - 2 = 3 are deleted, and a zero or negative
                // result deletes nothing.
                int filesToDelete = files.Count - (_config.CurrentMaxFiles - 1);
                for (int i = 0; i < filesToDelete && i < files.Count; i++)
                {
                    try
                    {
                        // A failed delete is logged and the loop moves on, so the ring can stay
                        // above the limit until a later rollover.
                        files[i].Delete();
                        _logger.LogDebugExt("SnifferFileManager", $"Deleted old ring buffer file: {files[i].Name}");
                    }
                    catch (Exception ex)
                    {
                        _logger.LogFault("SnifferFileManager.EnforceCurrentRingBuffer", $"Failed to delete {files[i].Name}: {ex.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogFault("SnifferFileManager.EnforceCurrentRingBuffer", ex.Message);
            }
        }

        private void EnforceSessionRetention(SnifferEventType eventType)
        {
            try
            {
                // With retention 3 and 5 snapshot folders, the 2 oldest by creation time are
                // deleted with their contents; a retention of 0 deletes all of them, including the
                // one just created.
                int maxSessions = _config.GetRetentionMax(eventType);
                var eventDirInfo = new DirectoryInfo(GetEventDirectory(eventType));
                if (!eventDirInfo.Exists) return;

                var sessions = eventDirInfo.GetDirectories()
                    .OrderBy(d => d.CreationTimeUtc)
                    .ToList();

                int sessionsToDelete = sessions.Count - maxSessions;
                // The second bound keeps the index inside the list even when the difference
                // exceeds its length.
                for (int i = 0; i < sessionsToDelete && i < sessions.Count; i++)
                {
                    try
                    {
                        sessions[i].Delete(true);
                        _logger.LogDebugExt("SnifferFileManager", $"Deleted old {eventType} session: {sessions[i].Name}");
                    }
                    catch (Exception ex)
                    {
                        _logger.LogFault("SnifferFileManager.EnforceSessionRetention", $"Failed to delete {sessions[i].Name}: {ex.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogFault("SnifferFileManager.EnforceSessionRetention", ex.Message);
            }
        }

        /// <summary>
        /// Removes empty session folders that may have been left behind.
        /// </summary>
        private void CleanupEmptySessionFolders()
        {
            try
            {
                // Every enum value is visited, so a new SnifferEventType is covered as long as
                // GetEventPrefix names its folder.
                foreach (SnifferEventType eventType in Enum.GetValues(typeof(SnifferEventType)))
                {
                    var eventDirInfo = new DirectoryInfo(GetEventDirectory(eventType));
                    if (!eventDirInfo.Exists) continue;

                    foreach (var sessionDir in eventDirInfo.GetDirectories())
                    {
                        // Check if folder is empty (no files and no subdirectories)
                        if (!sessionDir.EnumerateFileSystemInfos().Any())
                        {
                            try
                            {
                                // Non-recursive delete of a folder found empty; if something
                                // appears between the check and the delete, the throw is ignored.
                                sessionDir.Delete();
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Cleans up ALL old session snapshots on startup to enforce retention rules.
        /// Called once at application startup to ensure retention policies are enforced.
        /// </summary>
        public int CleanupAllSessions()
        {
            // Runs without taking _lock. The total counts pruned and orphaned folders; empty
            // folders removed in between are not counted.
            int totalDeleted = 0;
            try
            {
                var sessionsDirInfo = new DirectoryInfo(SessionsDirectory);
                if (!sessionsDirInfo.Exists) return 0;

                // Iterate over all known event types to cleanup all sessions folders
                foreach (SnifferEventType eventType in Enum.GetValues(typeof(SnifferEventType)))
                {
                    // Per-type pruning runs first, then empty folders are removed, then unknown
                    // folders; each step catches its own errors, so one failure does not stop the
                    // others.
                    totalDeleted += CleanupSessionsForType(eventType);
                }

                // Cleanup empty session folders left behind
                CleanupEmptySessionFolders();

                // Cleanup orphaned session folders (no settings anymore)
                totalDeleted += CleanupOrphanedSessions();

                if (totalDeleted > 0)
                {
                    _logger.LogDebug("SnifferFileManager", $"Startup cleanup: removed {totalDeleted} old session(s)");
                }
            }
            catch (Exception ex)
            {
                _logger.LogFault("SnifferFileManager.CleanupAllSessions", ex.Message);
            }
            return totalDeleted;
        }

        private int CleanupSessionsForType(SnifferEventType eventType)
        {
            int deletedCount = 0;
            try
            {
                // Same oldest-first rule as EnforceSessionRetention, but it counts only successful
                // deletions for the startup total.
                int maxSessions = _config.GetRetentionMax(eventType);
                var eventDirInfo = new DirectoryInfo(GetEventDirectory(eventType));
                if (!eventDirInfo.Exists) return 0;

                var sessions = eventDirInfo.GetDirectories()
                    .OrderBy(d => d.CreationTimeUtc)
                    .ToList();

                int sessionsToDelete = sessions.Count - maxSessions;
                for (int i = 0; i < sessionsToDelete && i < sessions.Count; i++)
                {
                    try
                    {
                        sessions[i].Delete(true);
                        deletedCount++;
                        _logger.LogDebugExt("SnifferFileManager", $"Cleanup: deleted old {eventType} session: {sessions[i].Name}");
                    }
                    catch (Exception ex)
                    {
                        _logger.LogFault("SnifferFileManager.CleanupSessionsForType", $"Failed to delete {sessions[i].Name}: {ex.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogFault("SnifferFileManager.CleanupSessionsForType", ex.Message);
            }
            return deletedCount;
        }

        private int CleanupOrphanedSessions()
        {
            int deletedCount = 0;
            try
            {
                var sessionsDirInfo = new DirectoryInfo(SessionsDirectory);
                if (!sessionsDirInfo.Exists) return 0;

                // Build set of known event prefixes
                var knownPrefixes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
                {
                    SnifferConfig.GetEventPrefix(SnifferEventType.Marked),
                    SnifferConfig.GetEventPrefix(SnifferEventType.User),
                    SnifferConfig.GetEventPrefix(SnifferEventType.Error)
                };

                // The match ignores case, as Windows folder names do; any folder under Sessions
                // not named by one of the three prefixes is deleted with all its contents, while
                // loose files directly under Sessions are left alone.
                foreach (var dir in sessionsDirInfo.GetDirectories())
                {
                    if (!knownPrefixes.Contains(dir.Name))
                    {
                        try
                        {
                            dir.Delete(true);
                            deletedCount++;
                            _logger.LogDebugExt("SnifferFileManager", $"Cleanup: deleted orphaned folder: {dir.Name}");
                        }
                        catch { }
                    }
                }
            }
            catch { }
            return deletedCount;
        }
    }
}
