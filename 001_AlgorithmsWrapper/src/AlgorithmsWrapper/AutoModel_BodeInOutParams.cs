/*
 * Pairs frequency limits and a model with frequency, magnitude and phase lists and an error code.
 * The constructor creates all of these non-null and empty, and ErrCode starts at -666 until it is
 * assigned.
 */
namespace AlgorithmsWrapper
{
    using System.Collections.Generic;
    using System.IO.MemoryMappedFiles;

    /// <summary>
    /// AutoModel 
    /// </summary>
    public class AutoModel_BodeInOutParams
    {
        public double PlantMinFreq;
        public double PlantMaxFreq;
        public Model_CLR Model;
        public List<double> Freq;
        public List<double> Mag_dB;
        public List<double> Phase_deg;
        public int ErrCode;

        public AutoModel_BodeInOutParams()
        {
            this.Model = new Model_CLR();
            Freq = new List<double>();
            Mag_dB = new List<double>();
            Phase_deg = new List<double>();
            ErrCode = -666;
        }
    }
}
