/*
 * Holds general identification settings as integer fields; the quality automation compares
 * excitation amplitudes with MaximalExcitationAmplitude and MinimalExcitationAmplitude.
 */
namespace IdentificationLib
{
    public class GeneralSetupData
    {
        public int BiasToAddToExcitation;
        public int NumberOfPeriodsToAnalyze;
        public int NumberOfPoitsPerPeriod;
        public int EstimationType;
        public int OpenLoopExtractingType;
        public int MaximalExcitationAmplitude;
        public int MinimalExcitationAmplitude;

        public GeneralSetupData()
        {

        }
    }
}
