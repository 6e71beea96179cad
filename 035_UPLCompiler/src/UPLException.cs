/*
 * Error with a description and, optionally, a file name and line. Unset values stay "" and -1, so
 * callers can tell whether a location was given. The base message is left at its default.
 */
using System;

namespace UPLCompiler
{
    public class UPLException : Exception
    {
        public string Description { get; }
        public int FileLine { get; } = -1;
        public string FileName { get; } = "";

        public UPLException(string description)
        {
            Description = description;
        }

        public UPLException(string fileName, string description)
        {
            FileName = fileName;
            Description = description;
        }

        public UPLException(string fileName, int originalLine, string description)
        {
            FileName = fileName;
            FileLine = originalLine;
            Description = description;
        }
    }
}
