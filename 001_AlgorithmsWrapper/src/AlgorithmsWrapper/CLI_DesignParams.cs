/*
 * Carries one set of controller design settings, all starting at zero or false, and compares two
 * sets member by member.
 */
namespace AlgorithmsWrapper
{
    using System.IO.MemoryMappedFiles;

    // CLI_DesignParams wrapper
    public class CLI_DesignParams
    {
        public double SamplingTime = 0;
        public bool IsDual = false;
        public double DualLoopFact = 0;
        public bool HighPrecGain = false;
        public double OperationMode = 0;
        public bool ForcePIVOn = false;
        /// <summary>
        /// Doubles are compared with exact ==, so values that differ only by rounding count as
        /// unequal. A null argument throws NullReferenceException.
        /// </summary>
        public bool IsEquals(CLI_DesignParams other)
        {
            return (SamplingTime == other.SamplingTime) &&
                (IsDual == other.IsDual) &&
                (DualLoopFact == other.DualLoopFact) &&
                (HighPrecGain == other.HighPrecGain) &&
                (OperationMode == other.OperationMode) && (ForcePIVOn == other.ForcePIVOn) ;
        }
    };
}
