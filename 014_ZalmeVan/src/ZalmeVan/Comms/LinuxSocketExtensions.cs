/*
 * Sets or clears TCP_QUICKACK on a socket by calling libc setsockopt directly, and throws
 * SocketException carrying the OS error code when the call fails.
 */
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace ZalmeVan.Comms
{
    internal class LinuxSocketExtensions
    {
        /// <summary>
        /// These are the Linux values for the TCP protocol level and the quick-ACK option.
        /// </summary>
        const int SOL_TCP = 6;
        const int TCP_QUICKACK = 12;

        [DllImport("libc", SetLastError = true)]
        private static extern int setsockopt(int socket, int level, int option_name, ref int option_value, uint option_len);

        public static void SetQuickAck(Socket socket, bool enabled)
        {
            // On Linux the handle is the socket's file descriptor, which setsockopt expects as an
            // int.
            int sock = (int)socket.Handle;
            int val = enabled ? 1 : 0;

            int r = setsockopt(sock, SOL_TCP, TCP_QUICKACK, ref val, sizeof(int));
            if (r < 0)
                throw new SocketException(Marshal.GetLastWin32Error());
        }
    }
}
