/*
 * Settings of the identification automations: excitation amplitude by results quality (with its
 * thresholds and reruns), automatic excitation amplitude (the required output amplitude at a low
 * and a high frequency), and the automatic frequency grid (extra cycles where gain or phase jumps).
 */
namespace IdentificationLib
{
    public class AutomationData
    {
        public bool AutomaticExcitationAmplitudeByResultsQuality;
        public double NoiseQualityUpperThreshold;
        public double HarmonicQualityUpperThreshold;
        public double AmplitudeAdditionInEachTrial;
        public int NumberOfAdditionalTrials;
        public bool IsRecordTheLastResultEvenIfItsStillBad;
        public bool IsStopIdentificationAndAlarmAboutFailure;
        public bool AutomaticExcitationAmplitude;
        public double LowFrequency;
        public double LowRequiredOutputAmplitude;
        public double HighFrequency;
        public double HighRequiredOutputAmplitude;
        public double MaximalAllowedAmplitudeChange;
        public bool AutomaticFrequencyGrid;
        public int AdditionalCycle;
        public double MaximalGainChange;
        public double MaximalPhaseChange;
    }
}
