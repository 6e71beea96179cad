/*
 * Adapts a SharpPcap live device to ICaptureDevice. It opens the adapter in promiscuous mode with
 * a read timeout, reads one packet at a time into _lastPacket, and writes that packet to a pcap
 * file writer opened against the same device. Reading and writing are separate calls, so
 * WriteLastReadPacket works only after a ReadNextPacket that returned PacketRead. Close and
 * CloseWriter swallow errors, so they can be called more than once.
 */
using System;
using System.IO;
using SharpPcap;
using SharpPcap.LibPcap;

namespace SyvaZoSniffer
{
    /// <summary>
    /// Production ICaptureDevice implementation backed by SharpPcap.ILiveDevice.
    /// </summary>
    internal sealed class SharpPcapCaptureDevice : ICaptureDevice, IDisposable
    {
        private readonly ILiveDevice _device;
        private CaptureFileWriterDevice _writer;
        /// <summary>
        /// Holds only the most recent packet. Each ReadNextPacket clears it first, so a packet is
        /// never written twice after a timeout or error.
        /// </summary>
        private RawCapture _lastPacket;

        public SharpPcapCaptureDevice(ILiveDevice device)
        {
            _device = device ?? throw new ArgumentNullException(nameof(device));
        }

        public string DeviceName => _device.Name;

        public void Open(int readTimeoutMs)
        {
            // Promiscuous mode also captures frames not addressed to this machine. ReadTimeout
            // bounds how long each GetNextPacket call blocks, which also bounds how quickly
            // CaptureSession notices cancellation.
            _device.Open(new DeviceConfiguration
            {
                Mode = DeviceModes.Promiscuous,
                ReadTimeout = readTimeoutMs
            });
        }

        public void SetFilter(string bpfFilter)
        {
            _device.Filter = bpfFilter;
        }

        public void Close()
        {
            CloseWriter();
            try { _device.Close(); } catch { }
            try { ((IDisposable)_device).Dispose(); } catch { }
        }

        public CaptureReadResult ReadNextPacket(out int dataLength)
        {
            _lastPacket = null;
            dataLength = 0;

            var status = _device.GetNextPacket(out var pc);
            if (status == GetPacketStatus.PacketRead)
            {
                // A read with no data is reported as a timeout, so callers never try to write an
                // empty packet.
                if (pc.Data == null || pc.Data.Length == 0)
                    return CaptureReadResult.Timeout;

                _lastPacket = pc.GetPacket();
                dataLength = _lastPacket.PacketLength;
                return CaptureReadResult.PacketRead;
            }
            else if (status == GetPacketStatus.ReadTimeout)
            {
                return CaptureReadResult.Timeout;
            }
            else
            {
                // Any other status, such as an error or end of capture, maps to Error and counts
                // toward CaptureSession's consecutive-error limit.
                return CaptureReadResult.Error;
            }
        }

        public void WriteLastReadPacket()
        {
            if (_lastPacket == null)
                throw new InvalidOperationException("No packet to write. Call ReadNextPacket first.");
            if (_writer == null)
                throw new InvalidOperationException("No writer open. Call OpenWriter first.");

            _writer.Write(_lastPacket);
        }

        public void OpenWriter(string filePath)
        {
            // Any previous file is closed first, so only one writer exists at a time.
            // FileMode.Create overwrites a file already at that path.
            CloseWriter();
            _writer = new CaptureFileWriterDevice(filePath, FileMode.Create);
            // The writer is opened against the live device, so the file header follows that
            // device's link-layer settings.
            _writer.Open(_device);
        }

        public void CloseWriter()
        {
            if (_writer != null)
            {
                // Errors from closing or disposing are ignored, and _writer is always cleared, so
                // IsWriterOpen becomes false even after a failed close.
                try { _writer.Close(); } catch { }
                try { ((IDisposable)_writer).Dispose(); } catch { }
                _writer = null;
            }
        }

        public bool IsWriterOpen => _writer != null;

        public void Dispose()
        {
            Close();
        }
    }
}
