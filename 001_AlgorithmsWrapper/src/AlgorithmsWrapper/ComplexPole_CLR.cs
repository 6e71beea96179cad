/*
 * Reads up to ten frequency and damping pairs from a native ComplexPole into two parallel lists
 * that keep the same length.
 */
namespace AlgorithmsWrapper
{
    using System.Collections.Generic;
    using System.IO.MemoryMappedFiles;

    /// <summary>
    /// ComplexPole_CLR class wrapper
    /// </summary>
    public class ComplexPole_CLR
    {
        private const int MAX_RES_ANTIRES = 10;

        public List<double> freq;
        public List<double> damping;

        public ComplexPole_CLR()
        {
            freq = new List<double>(MAX_RES_ANTIRES);
            damping = new List<double>(MAX_RES_ANTIRES);
        }

        public static unsafe ComplexPole_CLR FromUnmanaged(ComplexPole* unmanaged)
        {
            int n = 0;
            ComplexPole_CLR resAntiRes = new ComplexPole_CLR();
            // A zero frequency ends the read, and anything after it is ignored. For example,
            // native freq {12, 40, 0, 55, …} gives two entries, and the 55 is never read.
            do
            {
                double f = unmanaged->freq[n];
                if (f == 0.0)
                {
                    break;
                }

                resAntiRes.freq.Add(f);
                resAntiRes.damping.Add(unmanaged->damping[n]);
            }
            while (++n < MAX_RES_ANTIRES);

            return resAntiRes;
        }
    }
}
