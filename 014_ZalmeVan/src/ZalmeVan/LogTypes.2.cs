/*
 * Tags a log entry as received data, transmitted data or a general message.
 */
namespace ZalmeVan
{
    public enum LogTypes
    { Rx, Tx, Log }
}
