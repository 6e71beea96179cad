/*
 * Base of the engine wrappers: keeps the parameters it is built with and copies a managed model
 * into the engine's native Model.
 */
namespace AlgorithmsWrapper
{
    using System.Collections.Generic;

    /// <summary>
    /// Settings an engine wrapper is created with; the wrappers pass none yet.
    /// </summary>
    public class W_BaseParams
    {
    }

    public class W_Base
    {
        protected readonly W_BaseParams BaseParams;

        public W_Base(W_BaseParams baseParams)
        {
            BaseParams = baseParams;
        }

        /// <summary>
        /// At most ten entries of each list are copied; the rest of the native slots stay zero,
        /// which the engine reads as unused.
        /// </summary>
        internal static unsafe Model ToUnmanaged(Model_CLR m)
        {
            Model u = new Model { Gain = m.Gain, NumOfIntegrals = m.NumOfIntegrals, Delay_sec = m.Delay_sec };
            Copy(m.vPoles, u.lowPole);
            Copy(m.vHighPoles, u.highPole);
            Copy(m.vZeros, u.zero);
            Copy(m.vSecOrderPole, &u.secOrderPole0);
            Copy(m.vRes, &u.resPos0);
            Copy(m.vAntiRes, &u.resNeg0);
            return u;
        }

        internal static unsafe void Copy(List<double> src, double* dst)
        {
            for (int i = 0; i < src.Count && i < Model.MaxPoints; i++)
                dst[i] = src[i];
        }

        internal static unsafe void Copy(ComplexPole_CLR src, ComplexPole* dst)
        {
            Copy(src.freq, dst->freq);
            Copy(src.damping, dst->damping);
        }
    }
}
