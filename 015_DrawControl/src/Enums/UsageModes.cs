/*
 * Where a block runs relative to the PIV and profiler stages; because Illegal is -1, DontUse is 0.
 */
namespace DrawControl.Enums
{
    public enum UsageModes
    {
        Illegal = -1,
        DontUse,
        InsteadPIV,
        BeforePIV,
        AfterPIV,
        InsteadProfiler,
        BeforeProfiler,
        AfterProfiler,
        EndOfSample,
        Background,
    }
}
