/*
 * Wraps an IPv4 TCP listening socket bound to the server's fixed address, and Bind must come
 * before Listen and BeginAccept. Each accepted connection is wrapped in a ServerSocketWrapper,
 * which assigns it the next user id.
 */
using SyvaZo.InternalServices;
using System;
using System.Net;
using System.Net.Sockets;

namespace ZalmeVan
{
    internal class DefaultServerListener : IServerListener
    {
        private Socket _listener;

        public void Bind(int port)
        {
            _listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            _listener.Bind(new IPEndPoint(SyvaZo.InternalServices.CommCommons.SocketIP, port));
        }

        public void Listen(int backlog)
        {
            _listener.Listen(backlog);
        }

        public void BeginAccept(AsyncCallback callback, object state)
        {
            _listener.BeginAccept(callback, state);
        }

        public IServerSocket EndAccept(IAsyncResult ar)
        {
            return new ServerSocketWrapper(_listener.EndAccept(ar));
        }

        public void Close()
        {
            // Does nothing if Bind was never called.
            _listener?.Close();
        }
    }
}
