/*
 * Turns one 'V' line of a program header, as HeaderBuilder writes it, back into a global variable
 * name and its target, each cut at the first '$' pad character.
 */
namespace UPLCompiler.Header
{
    public class GlobalVar
    {
        internal const char VC = 'V';

        public string Name { get; }

        public string Target { get; }

        internal GlobalVar(string headerLine)
        {
            var i = headerLine.IndexOf(HeaderParser.NamePadChar);
            // Index 0 holds the type letter.
            Name = headerLine.Substring(1, i - 1);
            var j = headerLine.IndexOf(HeaderParser.AddressChar);
            Target = headerLine.Substring(j + 1);

            i = Target.IndexOf(HeaderParser.NamePadChar);
            if (i > 0)
                Target = Target.Remove(i);
        }

        public string ToInfoString()
        {
            return Name + " : " + Target;
        }
    }
}
