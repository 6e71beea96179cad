/*
 * Wraps one accepted client connection identified by UserId, supporting sending, closing and
 * callback-driven receiving.
 */
using System;

namespace ZalmeVan
{
    internal interface IServerSocket
    {
        int UserId { get; }
        void Send(byte[] data);
        void Close();
        void SetReceiveCallback(AsyncCallback callback);
        byte[] GetReceivedData(IAsyncResult ar);
    }
}
