/*
 * One row of identification results: an in-use flag, its number, and peak harmonics and noise
 * quality values with their frequencies.
 */
namespace DesignIdentCommon
{
    public class DesignIdentGraphTableData
    {
        public bool IsUsed = false;
        public int IdentificationNumber = 0;
        public double MaxHarmonicsQuality = 0;
        public double MaxHarmonicsQualityFreq = 0;
        public double MaxNoiseQuality = 0;
        public double MaxNoiseQualityFreq = 0;
    }
}
