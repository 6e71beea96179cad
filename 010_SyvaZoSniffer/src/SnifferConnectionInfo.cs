/*
 * Carries the target IP address and TCP port in get-only properties set once by the constructor,
 * with no validation.
 */
namespace SyvaZoSniffer
{
    /// <summary>
    /// Immutable connection info for the sniffer.
    /// </summary>
    public class SnifferConnectionInfo
    {
        public string Ip { get; }
        public int Port { get; }

        public SnifferConnectionInfo(string ip, int port)
        {
            Ip = ip;
            Port = port;
        }
    }
}
