/*
 * Three message kinds, numbered Info 0, Error 1 and Success 2.
 */
namespace PCSuiteControls.HistoryWindow
{
    public enum MessageType
    {
        Info = 0,
        Error,
        Success,
    }
}
