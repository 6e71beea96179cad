/*
 * Wraps a listening server socket with bind, listen and asynchronous accept, where each accepted
 * client is returned as an IServerSocket.
 */
using System;

namespace ZalmeVan
{
    internal interface IServerListener
    {
        void Bind(int port);
        void Listen(int backlog);
        void BeginAccept(AsyncCallback callback, object state);
        IServerSocket EndAccept(IAsyncResult ar);
        void Close();
    }
}
