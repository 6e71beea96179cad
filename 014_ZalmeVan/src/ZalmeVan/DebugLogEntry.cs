/*
 * Timestamps a source and event at creation and prints them as one tab-separated line with
 * milliseconds, the form GlobalLogger writes on implicit shutdown.
 */
using System;

namespace ZalmeVan
{
    public class DebugLogEntry
    {
        public DateTime Time { get; }
        public string Source { get; }
        public string Event { get; }
        public int Index { get; set; }

        public DebugLogEntry(string source, string eventDesc)
        {
            Time = DateTime.Now;
            Source = source;
            Event = eventDesc;
        }

        public override string ToString()
        {
            return string.Format("{0:HH:mm:ss.fff}\tAt: {1}:\tEvent: {2}", Time, Source, Event);
        }
    }
}
