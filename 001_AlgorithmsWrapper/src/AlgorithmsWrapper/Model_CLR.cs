/*
 * Managed copy of a native plant model. The constructor leaves every list and complex-pole set
 * non-null and empty, so parameter classes can use a new instance as a blank model. FromUnmanaged
 * builds a fresh instance from a native Model, reading scalars directly and scanning fixed arrays
 * of up to ten entries.
 */
namespace AlgorithmsWrapper
{
    using System.Collections.Generic;
    using System.IO.MemoryMappedFiles;

    // Model_CLR class wrapper
    public class Model_CLR
    {
        private const int MAX_POINTS = 10;

        public double Gain;
        public double NumOfIntegrals;
        public List<double> vPoles;
        public List<double> vHighPoles;
        public ComplexPole_CLR vSecOrderPole;
        public List<double> vZeros;
        public ComplexPole_CLR vRes;
        public ComplexPole_CLR vAntiRes;
        public double Delay_sec;

        public Model_CLR()
        {
            Gain = 0;
            NumOfIntegrals = 0;
            Delay_sec = 0;
            vPoles = new List<double>(MAX_POINTS);
            vHighPoles = new List<double>(MAX_POINTS);
            vZeros = new List<double>(MAX_POINTS);
            vSecOrderPole = new ComplexPole_CLR();
            vRes = new ComplexPole_CLR();
            vAntiRes = new ComplexPole_CLR();
        }

        /// <summary>
        /// The pointer must refer to a valid Model, because it is dereferenced without a check.
        /// </summary>
        public static unsafe Model_CLR FromUnmanaged(Model* unmanaged)
        {
            Model_CLR convertedP = new Model_CLR();
            convertedP.Gain = unmanaged->Gain;
            convertedP.NumOfIntegrals = unmanaged->NumOfIntegrals;
            convertedP.Delay_sec = unmanaged->Delay_sec;

            // All ten slots of each array are scanned, and zeros are skipped rather than ending
            // the scan, unlike in ComplexPole_CLR. For example, lowPole {0, 3, 0, 7, 0…} yields
            // vPoles [3, 7], so the original slot positions are lost.
            int n = 0;
            do
            {
                double pole = unmanaged->lowPole[n];
                if (pole != 0)
                {
                    convertedP.vPoles.Add(pole);
                }

                double highPole = unmanaged->highPole[n];
                if (highPole != 0)
                {
                    convertedP.vHighPoles.Add(highPole);
                }

                double zero = unmanaged->zero[n];
                if (zero != 0)
                {
                    convertedP.vZeros.Add(zero);
                }
            }
            while (++n < MAX_POINTS);

            // The address of each first field is passed, and ComplexPole_CLR reads up to ten
            // entries from it. The results replace the empty sets made by the constructor.
            convertedP.vSecOrderPole = ComplexPole_CLR.FromUnmanaged(&unmanaged->secOrderPole0);
            convertedP.vRes = ComplexPole_CLR.FromUnmanaged(&unmanaged->resPos0);
            convertedP.vAntiRes = ComplexPole_CLR.FromUnmanaged(&unmanaged->resNeg0);

            return convertedP;
        }
    }
}
