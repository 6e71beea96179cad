/*
 * Immutable record of a define-related warning: the define's name and target, plus the file and
 * line where it occurred.
 */
namespace UPLCompiler.Preprocess.Results
{
    public class WarningData
    {

        public WarningData(string defName, string defTarget, string fileName, int lineNumber)
        {
            DefName = defName;
            DefTarget = defTarget;
            FileName = fileName;
            LineNumber = lineNumber;
        }

        public string DefName { get; }
        public string DefTarget { get; }
        public string FileName { get; }
        public int LineNumber { get; }
    }
}
