/*
 * Passes raw binary exchanges over a serial port, carried as Base64 text on both sides: Send
 * decodes and writes the bytes, and received bytes collect in _RxBuffer until the line stays
 * quiet. A one-shot timer, restarted by Send and by every DataReceived event, fires
 * InternalTimeoutMs after the last activity and delivers the collected bytes as Base64 followed by
 * ">\r", or a User1Timeout error when nothing arrived.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Timers;

using ZalmeVan;

namespace ZalmeVan.Comms
{
    internal class Communicator_User1RS232 : ICommunicator
    {
        public Action<string> OnMsgReceived { get; private set; }

        public int InternalTimeoutMs { get; set; } = DefaultWaitForEndMs;

        // if a timeout value is not specified and there is no reply for 50 ms, the data that has been read so far is returned.
        public const int DefaultWaitForEndMs = 50;

        public Communicator_User1RS232(Action<string> onMsgReceived)
        {
            OnMsgReceived = onMsgReceived;

            _Timer.Elapsed += OnTimer;
        }

        public void Open(SocketMessageData connData)
        {
            ConnectException.ValidateConnectionAvailable(connData.Data);

            _Port.PortName = connData.Data.Rs232_PortName;
            _Port.BaudRate = connData.Data.Rs232_BaudRate;
            _Port.Parity = connData.Data.Rs232_Parity;
            _Port.DataBits = connData.Data.Rs232_DataBits;
            _Port.StopBits = connData.Data.Rs232_StopBit;

            _Port.DataReceived += OnDataReceived;
            _Port.Open();
        }

        public void Send(string message)
        {
            // Stopping the timer and replacing the buffer starts each exchange with no bytes
            // collected.
            _Timer.Stop();

            lock (_RxLock)
            {
                _RxBuffer = new List<byte>();
            }

            // Invalid Base64 throws FormatException here, before anything is written.
            var bytes = Convert.FromBase64String(message);

            _Port.Write(bytes, 0, bytes.Length);

            // A changed InternalTimeoutMs takes effect at the next Send.
            _Timer.Interval = InternalTimeoutMs;
            _Timer.Start();
        }

        public void Close()
        {
            _Timer.Stop();

            _Port.Close();

            OnMsgReceived = null;
        }

        public void ExplicitlyDiscard()
        {
            // no buffers here
        }

        private void OnDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Each burst of data pushes the deadline back by a full interval, so a reply ends only
            // after InternalTimeoutMs of silence.
            _Timer.Stop();

            var recLen = _Port.BytesToRead;

            var rx = new byte[recLen];

            _Port.Read(rx, 0, recLen);

            lock (_RxLock)
            {
                foreach (var b in rx)
                {
                    _RxBuffer.Add(b);
                }
            }

            _Timer.Start();
        }

        private void OnTimer(object sender, ElapsedEventArgs e)
        {
            _Timer.Stop();

            byte[] received;
            // The lock guards _RxBuffer, which the serial event handler, the timer handler and
            // Send all touch.
            lock (_RxLock)
            {
                received = _RxBuffer.ToArray();
            }

            if (received.Length == 0)
            {
                OnMsgReceived?.Invoke($"ERR: User1Timeout>\r");
                return;
            }

            var base64 = Convert.ToBase64String(received);

            OnMsgReceived?.Invoke($"{base64}>\r");
        }

        private readonly SerialPort _Port = new SerialPort();
        private readonly System.Timers.Timer _Timer = new System.Timers.Timer { AutoReset = false };

        private readonly object _RxLock = new object();

        private List<byte> _RxBuffer = new List<byte>();
    }
}
