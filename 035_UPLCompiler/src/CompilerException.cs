/*
 * Compiler error that carries a description and a source line; the base exception message is left
 * at its default.
 */
using System;

namespace UPLCompiler
{
    public class CompilerException : Exception
    {
        public int OriginalLine { get; }
        public string Description { get; }

        public CompilerException(int originalLine, string description)
        {
            OriginalLine = originalLine;
            Description = description;
        }
    }
}
