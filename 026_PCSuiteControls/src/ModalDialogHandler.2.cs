using PCSuiteCommons;

namespace PCSuiteControls
{
    public enum EDialogTheme
    {
        /// <summary>
        /// Error is 0, so a default-valued theme is ERROR.
        /// </summary>
        ERROR = 0,
        INFO,
    }
    public enum EButtons
    {
        Yes=0,
        No,        
        Cancel,
    }
}
