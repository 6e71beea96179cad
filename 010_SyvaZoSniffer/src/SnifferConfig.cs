/*
 * Holds capture settings with defaults. Each numeric setter clamps its value to a minimum, and the
 * file size also to a maximum, and the class derives the byte limit, per-event retention counts
 * and file name prefixes from these values.
 */
using System;

namespace SyvaZoSniffer
{
    public class SnifferConfig
    {
        /// <summary>
        /// The starting values are assigned directly rather than through the setters. Each already
        /// lies inside its clamp range.
        /// </summary>
        private int _fileSizeMB = 50;
        private int _currentMaxFiles = 10;
        private int _retentionErrorMaxFiles = 10;
        private int _retentionUserMaxFiles = 3;
        private int _retentionMarkedMaxFiles = 5;
        private int _readTimeoutMs = 100;

        // Minimum sensible values so a bad config can't disable capture entirely
        private const int MinFileSizeMB = 10;
        private const int MaxFileSizeMB = 10000;
        private const int MinMaxFiles = 2;
        private const int MinRetention = 1;
        private const int MinReadTimeoutMs = 50;

        public bool Enabled { get; set; } = true;
        public int FileSizeMB
        {
            get => _fileSizeMB;
            // Clamped to 10 to 10000, so 5 becomes 10 and 20000 becomes 10000. FileSizeBytes casts
            // to long because 10000 * 1024 * 1024 exceeds int.MaxValue. The default of 50 gives
            // 52,428,800 bytes.
            set => _fileSizeMB = Math.Max(MinFileSizeMB, Math.Min(value, MaxFileSizeMB));
        }
        public int CurrentMaxFiles
        {
            get => _currentMaxFiles;
            // Only a lower bound of 2 applies, and there is no upper limit.
            set => _currentMaxFiles = Math.Max(MinMaxFiles, value);
        }
        public int RetentionErrorMaxFiles
        {
            get => _retentionErrorMaxFiles;
            set => _retentionErrorMaxFiles = Math.Max(MinRetention, value);
        }
        public int RetentionUserMaxFiles
        {
            get => _retentionUserMaxFiles;
            set => _retentionUserMaxFiles = Math.Max(MinRetention, value);
        }
        public int RetentionMarkedMaxFiles
        {
            get => _retentionMarkedMaxFiles;
            set => _retentionMarkedMaxFiles = Math.Max(MinRetention, value);
        }
        /// <summary>
        /// Has no clamp and no explicit default, so it starts as the enum's zero value.
        /// </summary>
        public FilterMode FilterMode { get; set; }
        public int ReadTimeoutMs
        {
            get => _readTimeoutMs;
            // Never goes below 50 ms, so a zero or negative value can never reach the device's
            // read timeout.
            set => _readTimeoutMs = Math.Max(MinReadTimeoutMs, value);
        }

        /// <summary>
        /// Maximum capture file size in bytes.
        /// </summary>
        public long FileSizeBytes => (long)_fileSizeMB * 1024 * 1024;

        /// <summary>
        /// Returns the retention max file count for the given event type.
        /// </summary>
        public int GetRetentionMax(SnifferEventType eventType)
        {
            switch (eventType)
            {
                case SnifferEventType.Error:
                    return RetentionErrorMaxFiles;
                case SnifferEventType.User:
                    return RetentionUserMaxFiles;
                case SnifferEventType.Marked:
                    return RetentionMarkedMaxFiles;
                default:
                    // Any other event type keeps one file.
                    return 1;
            }
        }

        public static string GetEventPrefix(SnifferEventType eventType)
        {
            switch (eventType)
            {
                case SnifferEventType.Error:
                    return "Error";
                case SnifferEventType.User:
                    return "User";
                case SnifferEventType.Marked:
                    return "Marked";
                default:
                    // Event types with no explicit case get the "Unknown" prefix.
                    return "Unknown";
            }
        }
    }
}
