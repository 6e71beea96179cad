/*
 * Tags log entries as received, transmitted or general log messages.
 */
namespace ZalmeVan
{
    public enum LogTypes
    {
        Rx = 0,
        Tx = 1,
        Log = 2
    }
}
