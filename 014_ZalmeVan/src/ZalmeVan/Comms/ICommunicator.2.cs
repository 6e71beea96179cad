/*
 * Defines a channel that opens with SocketMessageData, sends string messages and reports received
 * strings through OnMsgReceived.
 */
using System;

namespace ZalmeVan.Comms
{
    /// <summary>
    /// Communication channel
    /// </summary>
    internal interface ICommunicator
    {
        Action<string> OnMsgReceived { get; }

        int InternalTimeoutMs { get; set; }

        void Open(SocketMessageData connData);

        void Send(string message);

        void Close();
    }
}
