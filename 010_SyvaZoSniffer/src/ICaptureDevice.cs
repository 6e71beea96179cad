/*
 * Abstracts a capture device: the service opens it, sets a filter, reads packets one at a time,
 * and writes the last packet read into a capture file; the enum reports each read's outcome.
 */
using System;

namespace SyvaZoSniffer
{
    internal interface ICaptureDevice : IDisposable
    {
        string DeviceName { get; }
        void Open(int readTimeoutMs);
        void SetFilter(string bpfFilter);
        void Close();
        CaptureReadResult ReadNextPacket(out int dataLength);
        void WriteLastReadPacket();
        void OpenWriter(string filePath);
        void CloseWriter();
        bool IsWriterOpen { get; }
    }

    internal enum CaptureReadResult
    {
        PacketRead,
        Timeout,
        Error
    }
}
