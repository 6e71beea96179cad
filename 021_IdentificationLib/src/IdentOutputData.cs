/*
 * Holds the result of identifying one frequency: gain, phase, two quality measures and the
 * measured position amplitude.
 */
namespace IdentificationLib
{
    public class IdentOutputData
    {
        public double Gain { get; set; }
        public double Phase { get; set; }
        public double HarmonicsQuality { get; set; }
        public double NoiseQuality { get; set; }
        public double PositionAmplitude { get; set; }

        public IdentOutputData()
        {

        }
    }
}
