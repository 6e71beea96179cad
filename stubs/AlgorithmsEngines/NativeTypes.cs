// Stand-in for the native analysis engine library's data structures (Plant, Model, ComplexPole)
// that AlgorithmsWrapper copies to and from. A stand-in: plain managed structs of the same shape.
namespace AlgorithmsWrapper
{
    /// <summary>
    /// One measured response: up to 1000 frequency [Hz], gain [dB] and phase [deg] points.
    /// </summary>
    public unsafe struct Plant
    {
        public const int MaxPoints = 1000;
        public int numDataPoints;
        public fixed double freq[MaxPoints];
        public fixed double gain_db[MaxPoints];
        public fixed double phase[MaxPoints];
    }

    /// <summary>
    /// Up to ten complex pole (or zero) pairs; a zero frequency ends the list.
    /// </summary>
    public unsafe struct ComplexPole
    {
        public const int MaxPairs = 10;
        public fixed double freq[MaxPairs];
        public fixed double damping[MaxPairs];
    }

    /// <summary>
    /// A plant model; frequencies in Hz, zero slots unused.
    /// Gain / s^NumOfIntegrals / (s + wLow)... / (1 + s/wHigh)... * (1 + s/wZero)...
    /// * second order poles * resonances (poles) * anti-resonances (zeros) * e^(-s Delay_sec).
    /// </summary>
    public unsafe struct Model
    {
        public const int MaxPoints = 10;
        public double Gain;
        public double NumOfIntegrals;
        public double Delay_sec;
        public fixed double lowPole[MaxPoints];
        public fixed double highPole[MaxPoints];
        public fixed double zero[MaxPoints];
        public ComplexPole secOrderPole0;
        public ComplexPole resPos0;
        public ComplexPole resNeg0;
    }
}
