/*
 * Settings of the quick identification: excitation values in percent of the maximum, the
 * frequency range and the maximal output amplitude.
 */
namespace IdentificationLib
{
    public class QuickIdentData
    {
        public double MaxExcitValPercent;
        public double InitExcitValPercent;
        public double StartFreq;
        public double EndFreq;
        public int MaxOutputAmp;
    }
}
