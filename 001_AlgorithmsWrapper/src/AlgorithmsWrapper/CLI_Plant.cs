/*
 * Holds one measured frequency response as three parallel lists and copies it into a native Plant.
 * IsValid should run before ToUnmanaged, because the copy indexes Gain_dB and Phase_deg at every
 * Freq_Hz position without checking their lengths.
 */
namespace AlgorithmsWrapper
{
    using System;
    using System.Collections.Generic;
    using System.IO.MemoryMappedFiles;
    using System.Linq;

    /// <summary>
    /// CLI_Plant class wrapper
    /// </summary>
    public class CLI_Plant
    {
        /// <summary>
        /// Most points IsValid accepts and most points ToUnmanaged copies.
        /// </summary>
        private const int CAFR_MAX_DATA_POINTS = 1000;

        public List<double> Freq_Hz;
        public List<double> Gain_dB;
        public List<double> Phase_deg;

        public CLI_Plant()
        {
            Freq_Hz = new List<double>(CAFR_MAX_DATA_POINTS);
            Gain_dB = new List<double>(CAFR_MAX_DATA_POINTS);
            Phase_deg = new List<double>(CAFR_MAX_DATA_POINTS);
        }

        public bool IsValid()
        {
            // Empty lists pass. Only nulls, the point limit and equal lengths are checked, not the
            // values themselves.
            if ((Freq_Hz == null) || (Gain_dB == null) || (Phase_deg == null) ||
                (Freq_Hz.Count > CAFR_MAX_DATA_POINTS) ||
                (Freq_Hz.Count != Gain_dB.Count) || (Freq_Hz.Count != Phase_deg.Count))
            {
                return false;
            }

            return true;
        }

        public unsafe void ToUnmanaged(Plant* p)
        {
            if (p == null)
            {
                throw new ArgumentNullException("p", "Plant pointer cannot be null.");
            }

            int cnt = 0;

            p->numDataPoints = this.Freq_Hz.Count;

            // copy all of the other elements
            if (0 < this.Freq_Hz.Count)
            {
                // The loop breaks after copying index Count-1 and never goes past the limit. For
                // example, with 3 points it copies indices 0, 1 and 2 and breaks at cnt 2. With no
                // points, only numDataPoints 0 is written.
                for (; cnt < CAFR_MAX_DATA_POINTS; ++cnt)
                {
                    p->freq[cnt] = this.Freq_Hz[cnt];
                    p->gain_db[cnt] = this.Gain_dB[cnt];
                    p->phase[cnt] = this.Phase_deg[cnt];

                    if (cnt >= this.Freq_Hz.Count - 1)
                    {
                        break;
                    }
                }
            }
        }
    }
}
