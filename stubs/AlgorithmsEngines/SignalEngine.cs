// Stand-in for the native analysis engine library: estimates from recorded signals (noise
// injection identification, smoothing of a swept-sine response, bandwidth from a step, the
// electrical disturbance compensation). A stand-in written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace AlgorithmsEngines
{
    public static class SignalEngine
    {
        public static int FastId(IList<double> currRef, IList<double> pos, double ts, double startFreq, double maxFreq, int nPoints,
            double cutoffLogFreq, List<double> freqOut, List<double> gainOut, List<double> phaseOut)
        {
            return EngineErrors.NotAvailable;
        }

        public static int Smooth(IList<double> freq, List<double> gainDb, List<double> phaseDeg, double cutOff)
        {
            return EngineErrors.NotAvailable;
        }

        public static int Bandwidth(IList<double> time, IList<double> reference, IList<double> response, double filtLP, out int bw, out int sysOrder)
        {
            bw = sysOrder = 0;
            return EngineErrors.NotAvailable;
        }

        public static int DisturbanceComp(double encRes, double polePairs, double vel, IList<double> posErr1, IList<double> posErr2,
            double ts1, double ts2, IList<double> freq, IList<double> gainDb, IList<double> phaseDeg, double absPos, double motionDir,
            double comtAng, List<double> table, out double rms)
        {
            rms = 0;
            return EngineErrors.NotAvailable;
        }
    }
}
