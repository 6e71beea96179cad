/*
 * Common contract for a communication channel: open it with connection data, send text messages,
 * close it, and stop background processing through ExplicitlyDiscard.
 */
using System;
using SyvaZo.Shared;

namespace ZalmeVan.Comms
{
    internal interface ICommunicator
    {
        Action<string> OnMsgReceived { get; }
        void Open(SocketMessageData connData);
        void Send(string message);
        void Close();
        void ExplicitlyDiscard();
    }
}
