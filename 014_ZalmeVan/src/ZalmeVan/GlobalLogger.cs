/*
 * Collects diagnostic text in two ways. LogDebug and LogDebugExt pass a sender and message to
 * whatever callback is installed in GlobalDebugLog, while Log stores typed entries in a bounded
 * in-memory list guarded by one lock. Save and SaveExplicit copy that list under the lock and
 * write the copy to a text file afterwards, so callers of Log never wait on disk access. Save
 * writes timestamped files to a folder under the user's documents and then prunes that folder.
 * Write failures on that path go to the Windows Application event log instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace ZalmeVan
{
    public static class GlobalLogger
    {
        public static bool ExtendedLogEnabled { get; set; } = false;

        private static readonly List<LogEntry> _LogEntries = new List<LogEntry>(MaxEntries);
        private static readonly object _Lock = new object();

        /// <summary>
        /// With no callback installed, LogDebug and LogDebugExt drop their messages. They never
        /// reach the in-memory list that Save writes.
        /// </summary>
        public static Action<string, string> GlobalDebugLog { get; set; } = null;

        public static void LogDebug(string sender, string msg)
        {
            GlobalDebugLog?.Invoke(sender, msg);
        }

        public static void LogDebugExt(string sender, string msg)
        {
            // Extended messages need both this flag and an installed callback.
            if(ExtendedLogEnabled)
                GlobalDebugLog?.Invoke(sender, msg);
        }

        public static void Log(LogTypes type, string source, string message)
        {
            lock (_Lock)
            {
                _LogEntries.Add(new LogEntry(type, source, message));
                // Trims in batches instead of one entry at a time: adding the 10001st entry drops
                // the oldest 1000, leaving 9001.
                if (_LogEntries.Count > MaxEntries) _LogEntries.RemoveRange(0, MaxEntries / 10);
            }
        }

        public enum LogTypes
        {
            Debug,
            Fault,
            UnhandledException,
            Event,
        }

        private class LogEntry
        {
            public LogTypes Type { get; }
            public string Source { get; }
            public string Message { get; }
            public DateTime When { get; }
            public string WhenStr => When.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

            public LogEntry(LogTypes type, string source, string message)
            {
                Type = type;
                Source = source;
                Message = message;
                When = DateTime.Now;
            }
        }

        private const int MaxFiles = 200;
        private const int MaxEntries = 10000;
        private const string LogExt = ".log";
        public static void Save()
        {
            List<LogEntry> entries;
            lock (_Lock)
            {
                // An empty list produces no file at all.
                if (_LogEntries.Count == 0) return;
                entries = new List<LogEntry>(_LogEntries);
            }

            try
            {
                using (var stream = new StreamWriter(GetDebugLogFile("Debug")))
                {
                    foreach (var entry in entries)
                    {
                        stream.WriteLine($"{entry.WhenStr} [{entry.Type}] {entry.Source} : {entry.Message}");
                    }
                }

                // Pruning runs only after a successful write, and it handles its own errors.
                TryClearingOldFiles();
            }
            catch (Exception e)
            {
                LogEventLog("Error saving log file: " + e.Message);
            }
        }

        /// <summary>
        /// Unlike Save, this writes even an empty list, uses the caller's path and lets I/O
        /// exceptions reach the caller.
        /// </summary>
        public static void SaveExplicit(string fileName)
        {
            List<LogEntry> entries;
            lock (_Lock)
            {
                entries = new List<LogEntry>(_LogEntries);
            }

            using (var stream = new StreamWriter(fileName))
            {
                foreach (var entry in entries)
                {
                    stream.WriteLine($"{entry.WhenStr} [{entry.Type}] {entry.Source} : {entry.Message}");
                }
            }
        }

        public static void SaveDebugLogOnImplicitShutdown(List<DebugLogEntry> debugLog)
        {
            if (debugLog.Count == 0) return;

            try
            {
                using (var stream = new StreamWriter(GetDebugLogFile("ImplicitShutdown")))
                {
                    foreach (var entry in debugLog)
                    {
                        stream.WriteLine(entry.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                LogEventLog("Error saving log file: " + e.Message);
            }
        }

        public static string DebugLogDir()
        {
            string dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // The folder is created on first use, so callers can write into the returned path
            // directly.
            dir += @"\PCSuite\SyvaZoServer_DebugLogs";
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return dir;
        }

        private static string GetDebugLogFile(string fileName)
        {
            string dir = DebugLogDir();
            // The timestamp prefix makes alphabetical order match creation order, which the
            // pruning sort depends on.
            return dir + @"\" + DateTime.Now.ToString("yyyy_MM_dd_HH-mm-ss", CultureInfo.InvariantCulture) + "_" + fileName + LogExt;
        }

        private static void TryClearingOldFiles()
        {
            try
            {
                string[] files = Directory.GetFiles(DebugLogDir(), "*" + LogExt);
                if (files.Length > MaxFiles)
                {
                    Array.Sort(files);
                    // Once the folder holds more than 200 log files, all but the newest 20 are
                    // deleted: with 201 files, indices 0 to 180 go and 20 remain.
                    for (int i = 0; i < files.Length - MaxFiles / 10; ++i)
                    {
                        File.Delete(files[i]);
                    }
                }
            }
            catch (Exception e)
            {
                LogEventLog("Error clearing old log files: " + e.Message);
            }
        }

        private static void LogEventLog(string error)
        {
            try
            {
                // Any failure while writing the event entry is swallowed, so reporting an error
                // never throws.
                using (var log = new EventLog("Application"))
                {
                    log.Source = "PCSuite";
                    log.WriteEntry(error, EventLogEntryType.Error);
                }
            }
            catch
            {
                // ignored
            }
        }
    }
}
