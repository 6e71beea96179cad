/*
 * Holds the exit code, captured standard output and error text of a finished process; any non-zero
 * exit code counts as an error.
 */
using QualaTix;

namespace DrawControl.Utilities
{
    internal class ProcessResult
    {
        public bool IsError => ExitCode != 0;

        public int ExitCode { get; }

        public string StandardOutput { get; }

        public string StandardError { get; }

        public ProcessResult(int exitCode, string stdOut, string stdErr)
        {
            ExitCode       = exitCode;
            StandardOutput = stdOut;
            StandardError  = stdErr;
        }
    }
}
