/*
 * Holds one task or function entry of a program header. It is either built from values, which
 * leaves Address 0, or parsed from a 'T'/'F' header line. Parsing takes the three digits after the
 * letter as the number and six characters after '@' as the address. For functions it takes three
 * digits after 'E#' as the event. The name is the text after 'N:' up to the first '$'.
 */
namespace UPLCompiler.Header
{
    using System;

    public class TaskFunc
    {
        internal const char TC = 'T';

        internal const char FC = 'F';

        internal const string EventStart = "E#";

        internal const string NameStart = "N:";

        public bool IsTask { get; }

        public string Name { get; }

        public int Number { get; }

        public int Event { get; }

        public int Address { get; }

        public TaskFunc(bool isTask, string name, int number, int eventNum = 0)
        {
            IsTask = isTask;
            Name = name;
            Number = number;
            Event = eventNum;
        }

        internal TaskFunc(string headerLine)
        {
            IsTask = headerLine[0] == TC;
            Number = HeaderParser.GetInt(headerLine.Substring(1, 3));
            Address = HeaderParser.GetInt(headerLine.Substring(headerLine.IndexOf(HeaderParser.AddressChar) + 1, 6));
            Event = IsTask ? 0 : HeaderParser.GetInt(headerLine.Substring(headerLine.IndexOf(EventStart, StringComparison.InvariantCulture) + EventStart.Length, 3));
            Name = headerLine.Substring(headerLine.IndexOf(NameStart, StringComparison.InvariantCulture) + NameStart.Length);
            var c = Name.IndexOf(HeaderParser.NamePadChar);
            if (c > 0)
            {
                Name = Name.Remove(c);
            }
        }

        public string ToInfoString()
        {
            // Event 0, which tasks always have, adds no event text.
            var eventWord = Event > 0 ? $" (Event #{Event})" : "";
            return $"{(IsTask ? "Task" : "Func")} #{Number}: '{Name}'{eventWord}";
        }

        public override string ToString()
        {
            return $"{Number} - {Name}";
        }
    }
}
