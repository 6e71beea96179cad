/*
 * Sets the Linux TCP_QUICKACK option on a socket by calling setsockopt in libc directly, with the
 * socket handle used as the file descriptor.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace ZalmeVan.Comms
{
    internal class LinuxSocketExtensions
    {
        private const int SOL_TCP = 6;
        private const int TCP_QUICKACK = 12;

        [DllImport("libc", SetLastError = true)]
        private static extern int setsockopt(int socket, int level, int option_name, ref int option_value, uint option_len);

        public static void SetQuickAck(Socket socket, bool enabled)
        {
            if (socket == null)
            {
                throw new ArgumentNullException(nameof(socket));
            }

            var handle = (int)socket.Handle;

            var optionValue = enabled ? 1 : 0;

            // A negative result throws a SocketException carrying the errno captured through
            // SetLastError.
            if (setsockopt(handle, SOL_TCP, TCP_QUICKACK, ref optionValue, sizeof(int)) < 0)
            {
                throw new SocketException(Marshal.GetLastWin32Error());
            }
        }
    }
}
