/*
 * Shared types for the sniffer: the snapshot event types, whose config prefixes name the Sessions
 * subfolders; the service status; the filter mode; a logger contract with three levels; and the
 * hook the application calls when a channel opens or closes.
 */
namespace SyvaZoSniffer
{
    /// <summary>Event type for snapshot triggers.</summary>
    public enum SnifferEventType
    {
        /// <summary>
        /// OnChannelClosed picks Error for a close reported as an error and User otherwise.
        /// </summary>
        Error,
        User,
        Marked
    }

    /// <summary>Current status of the sniffer service.</summary>
    public enum SnifferStatus
    {
        Capturing,
        Paused,
        Unavailable
    }

    /// <summary>Capture filter mode.</summary>
    public enum FilterMode
    {
        Wide,
        /// <summary>
        /// Focused narrows capture to the connection with a BPF filter; Wide applies none.
        /// </summary>
        Focused
    }

    /// <summary>
    /// Interface for sniffer diagnostic logging.
    /// </summary>
    /// <remarks>
    /// Log level guidance:
    ///   LogDebug — operational lifecycle events.
    ///   LogDebugExt — high-frequency events.
    /// </remarks>
    public interface ISnifferLogger
    {
        /// <summary>Write a debug message (always logged when logger is configured).</summary>
        void LogDebug(string source, string message);

        /// <summary>Write an extended debug message (only logged at Extended debug level).</summary>
        void LogDebugExt(string source, string message);

        /// <summary>Write a fault message (always logged regardless of debug level).</summary>
        void LogFault(string source, string message);
    }

    /// <summary>
    /// Interface for hooking sniffer into the application channel lifecycle.
    /// </summary>
    public interface IChannelSnifferHook
    {
        /// <summary>Called when an AA connection opens.</summary>
        void OnChannelOpened(SnifferConnectionInfo connectionInfo);

        /// <summary>Called when an AA connection closes.</summary>
        void OnChannelClosed(bool isError);
    }
}
