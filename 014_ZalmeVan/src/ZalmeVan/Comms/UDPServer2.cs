/*
 * Sends datagrams to a fixed IP and port and listens on the same port number on all local
 * addresses. Start must come before Send, and received datagrams go to OnMsgReceived from a
 * receive loop that re-arms itself after each delivery.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ZalmeVan.Comms
{
    internal class UDPServer2
    {
        public Action<byte[]> OnMsgReceived { get; set; }
        
        public void Start(string ip, int port)
        {
            // Start is allowed only while stopped; Stop resets _RxClient so that Start can run
            // again.
            if (_RxClient != null)
                throw new Exception("Already open. Close first!");

            _IP = ip;
            _Port = port;

            _RxClient = new UdpClient(port);

            StartListening();
        }

        public void Send(byte[] bytes)
        {
            // A new client for each datagram sends from a temporary local port, not from the
            // listening socket.
            using (var client = new UdpClient())
            {
                var txIpEep = new IPEndPoint(IPAddress.Parse(_IP), _Port);
                client.Send(bytes, bytes.Length, txIpEep);
                client.Close();
            }
        }

        public void Stop()
        {
            try
            {
                _RxClient.Close();
            }
            catch
            {
                // ignored
            }
            finally
            {
                _RxClient = null;
            }
        }

        private void StartListening()
        {
            _RxClient.BeginReceive(Receive, new object());
        }

        private void Receive(IAsyncResult ar)
        {
            // A callback that arrives after Stop finds _RxClient null and returns without
            // delivering anything.
            if (_RxClient?.Client == null)
                return;

            try
            {
                var anyEp = new IPEndPoint(IPAddress.Any, _Port);

                var bytes = _RxClient.EndReceive(ar, ref anyEp);

                OnMsgReceived?.Invoke(bytes);
                
                StartListening();
            }
            catch (Exception ex)
            {
                // A failure is delivered as the ASCII bytes of "ERR ...>\r", and the loop is not
                // re-armed.
                OnMsgReceived?.Invoke(Encoding.ASCII.GetBytes($"ERR {ex.Message}>\r"));
            }
        }

        private UdpClient _RxClient;
        private string _IP;
        private int _Port;
    }
}
