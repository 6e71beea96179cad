/*
 * Checks the sniffer's capture ring and session snapshots in a temporary directory that each test
 * gets for itself. One test drives SnifferService through a channel open and an error close, with
 * a fake device that produces packets on the capture thread. The other tests call
 * SnifferFileManager directly to check rollover, resumed numbering, wrap past 999 and a snapshot
 * of an empty ring. The test and the service read and write the device's counter and file on
 * different threads, so every check on them polls with a timeout.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using SyvaZoSniffer;
using Xunit;

namespace Tests.Sniffer
{
    public class SnifferStorageTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own GUID-named
        /// directory; nothing is created here, and the test or the code under test creates it on
        /// first use.
        /// </summary>
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), $"sniffer-test-{Guid.NewGuid():N}");

        public void Dispose()
        {
            // DirectoryNotFoundException derives from IOException, so a test that never creates
            // the directory does not fail in cleanup.
            try { Directory.Delete(_Dir, true); } catch (IOException) { }
        }

        private sealed class NoLog : ISnifferLogger
        {
            public void LogDebug(string source, string message) { }
            public void LogDebugExt(string source, string message) { }
            public void LogFault(string source, string message) { }
        }

        /// <summary>A capture device that reads a packet of 60 bytes every 5 ms and writes it to its file.</summary>
        private sealed class FakeCaptureDevice : ICaptureDevice
        {
            private FileStream _Writer;
            public int Written;
            public string Filter;
            public string DeviceName => "fake0";
            public bool IsWriterOpen => _Writer != null;
            public void Open(int readTimeoutMs) { }
            public void SetFilter(string bpfFilter) { Filter = bpfFilter; }
            public void Close() { }
            /// <summary>
            /// Each call sleeps 5 ms and reports a 60-byte packet, which gives the capture loop
            /// roughly 200 packets a second; it never reports anything but PacketRead.
            /// </summary>
            public CaptureReadResult ReadNextPacket(out int dataLength)
            {
                Thread.Sleep(5);
                dataLength = 60;
                return CaptureReadResult.PacketRead;
            }
            /// <summary>
            /// Flush makes the bytes reach the file while the writer is still open, so the copied
            /// snapshot has them. Written is increased with Interlocked because the test thread
            /// reads it while the capture thread writes.
            /// </summary>
            public void WriteLastReadPacket()
            {
                _Writer.Write(new byte[60], 0, 60);
                _Writer.Flush();
                Interlocked.Increment(ref Written);
            }
            public void OpenWriter(string filePath) { _Writer = File.Create(filePath); }
            public void CloseWriter() { _Writer?.Dispose(); _Writer = null; }
            public void Dispose() { CloseWriter(); }
        }

        /// <summary>
        /// Polls up to 500 times, 10 ms apart (about 5 s), then checks once more so the result
        /// reflects the state after the last sleep.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 500 && !condition(); i++) Thread.Sleep(10);
            return condition();
        }

        [Fact]
        public void ChannelOpenCaptures_AndErrorCloseTakesSnapshot()
        {
            // Seeds the ring with a file from an earlier session, numbered 005, to check that
            // opening a channel clears it and restarts at 000.
            var current = Path.Combine(_Dir, "_current");
            Directory.CreateDirectory(current);
            File.WriteAllText(Path.Combine(current, "capture_005.pcapng"), "old session");
            var device = new FakeCaptureDevice();
            string snapshot = null;
            SnifferEventType? snapshotType = null;
            var created = new ManualResetEventSlim();

            // The factory ignores its argument and always returns the same device, so the test can
            // inspect the filter and write count that the service used.
            using (var sniffer = new SnifferService(new NoLog(), _Dir, new SnifferConfig { FilterMode = FilterMode.Focused }, _ => device, npcapOverride: true))
            {
                // Subscribed before any channel event so the snapshot raised by the error close
                // cannot be missed; the event handler signals the waiting test thread.
                sniffer.OnSnapshotCreated += (type, path) => { snapshotType = type; snapshot = path; created.Set(); };
                Assert.Equal(SnifferStatus.Paused, sniffer.Status);

                sniffer.OnChannelOpened(new SnifferConnectionInfo("10.0.0.7", 50000));
                // At least 3 packets are needed so the snapshot copy can later be checked against
                // 3 × 60 = 180 bytes.
                Assert.True(WaitFor(() => sniffer.Status == SnifferStatus.Capturing && device.Written >= 3));
                Assert.Equal("host 10.0.0.7 and tcp port 50000", device.Filter);
                // the old session's ring is gone and numbering starts again
                Assert.Equal(new[] { "capture_000.pcapng" }, Directory.GetFiles(current).Select(Path.GetFileName).ToArray());

                sniffer.OnChannelClosed(isError: true);
                // Waits up to 5 s so the snapshot exists before the service is disposed.
                Assert.True(created.Wait(5000));
            }

            Assert.Equal(SnifferEventType.Error, snapshotType);
            Assert.Equal(Path.Combine(_Dir, "Sessions", "Error"), Path.GetDirectoryName(snapshot));
            var copied = new FileInfo(Path.Combine(snapshot, "capture_000.pcapng"));
            Assert.True(copied.Exists && copied.Length >= 3 * 60);
            // the ring keeps its file and capture goes on in the next one
            Assert.True(File.Exists(Path.Combine(current, "capture_000.pcapng")));
            Assert.True(File.Exists(Path.Combine(current, "capture_001.pcapng")));
        }

        [Fact]
        public void Ring_KeepsCurrentMaxFiles_DroppingTheOldest()
        {
            var manager = new SnifferFileManager(new SnifferConfig { CurrentMaxFiles = 3 }, _Dir, new NoLog());
            var path = manager.CurrentFilePath;
            // Writes and rolls over five times, then writes once more, so files 000 to 005 are
            // each written. With CurrentMaxFiles = 3 only 003, 004 and 005 stay. The 20 ms sleep
            // keeps each file's write time distinct.
            for (int i = 0; i < 5; i++)
            {
                File.WriteAllText(path, "x");
                Thread.Sleep(20);
                path = manager.RolloverFile();
            }
            File.WriteAllText(path, "x");

            var names = Directory.GetFiles(manager.CurrentDirectory).Select(Path.GetFileName).OrderBy(n => n).ToArray();
            Assert.Equal(new[] { "capture_003.pcapng", "capture_004.pcapng", "capture_005.pcapng" }, names);
        }

        [Fact]
        public void Ring_ResumesNumberingAfterHighestFile()
        {
            var current = Path.Combine(_Dir, "_current");
            Directory.CreateDirectory(current);
            // The gap between 003 and 017 shows that numbering resumes after the highest number
            // (018) and not after the file count.
            File.WriteAllText(Path.Combine(current, "capture_003.pcapng"), "x");
            File.WriteAllText(Path.Combine(current, "capture_017.pcapng"), "x");

            var manager = new SnifferFileManager(new SnifferConfig(), _Dir, new NoLog());

            Assert.Equal(Path.Combine(current, "capture_018.pcapng"), manager.CurrentFilePath);
        }

        [Fact]
        public void Ring_AfterWrapPast999_ResumesAfterNewestFile()
        {
            var current = Path.Combine(_Dir, "_current");
            Directory.CreateDirectory(current);
            // Files 998, 999, 000 and 001 get ascending write times one second apart. The highest
            // number is 999, but the newest file is 001, so the expected next file is 002.
            var written = DateTime.UtcNow.AddMinutes(-10);
            foreach (var index in new[] { 998, 999, 0, 1 })
            {
                var file = Path.Combine(current, $"capture_{index:D3}.pcapng");
                File.WriteAllText(file, "x");
                File.SetLastWriteTimeUtc(file, written);
                written = written.AddSeconds(1);
            }

            var manager = new SnifferFileManager(new SnifferConfig(), _Dir, new NoLog());

            Assert.Equal(Path.Combine(current, "capture_002.pcapng"), manager.CurrentFilePath);
        }

        [Fact]
        public void Snapshot_WithEmptyRing_CreatesNoFolder()
        {
            var manager = new SnifferFileManager(new SnifferConfig(), _Dir, new NoLog());

            Assert.Null(manager.CreateSessionSnapshot(SnifferEventType.Marked));
            // Directory.GetDirectories throws if the path is missing, so this also requires the
            // event directory to exist even though no snapshot was made.
            Assert.Empty(Directory.GetDirectories(manager.GetEventDirectory(SnifferEventType.Marked)));
        }
    }
}
