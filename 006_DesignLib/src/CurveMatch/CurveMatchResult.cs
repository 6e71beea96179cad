/*
 * Holds the outcome of one curve match. It is either an error with its bandwidth, or the
 * interpolated frequency grid and second-order low-pass filter data plus the worst cost seen in
 * each of four frequency ranges across all plants. SetResults is first called with isInit true to
 * adopt one plant's range results, then with false for each further plant to raise every cost to
 * its maximum.
 */
using System.Collections.Generic;

namespace DesignLib.CurveMatch
{
    public class CurveMatchResult
    {
        /// <summary>
        /// The success constructor leaves Error null, so IsError is false there; the error
        /// constructor leaves every list and range null.
        /// </summary>
        public bool IsError => !string.IsNullOrEmpty(Error);
        public string Error { get; }

        public double Bw { get; }
        public double Lpf2Damping { get; }
        public double Lpf2Pole { get; }
        public List<double> LpfGain { get; }  // The LPF2's gain
        public List<double> LpfPhase { get; }  // The LPF2's phase

        public RangeResult WorstLow { get; private set; }
        public RangeResult WorstBelowBW { get; private set; }
        public RangeResult WorstAboveBW { get; private set; }
        public RangeResult WorstHigh { get; private set; }

        // List per plant (1st index)
        public List<List<double>> InterpGains { get; set; } = new List<List<double>>();
        public List<List<double>> InterpPhases { get; set; } = new List<List<double>>();
        public List<double> InterpolatedFreq { get; }

        public CurveMatchResult(double bw, string error)
        {
            Bw = bw;
            Error = error;
        }

        public CurveMatchResult(double bw, List<double> interpFreq, double lpf2Damping, double lpf2Pole,
                                                    List<double> lpf2Gain, List<double> lpf2Phase)
        {
            Bw = bw;
            InterpolatedFreq = interpFreq;
            Lpf2Damping = lpf2Damping;
            Lpf2Pole = lpf2Pole;
            LpfGain = lpf2Gain;
            LpfPhase = lpf2Phase;
        }

        public void SetResults(List<RangeResult> res, bool isInit)
        {
            const int RANGE_EXPECTED_COUNT = 4;
            // Lists of any other length are ignored, leaving the current worst values unchanged.
            if (res.Count != RANGE_EXPECTED_COUNT)
                return;

            if (isInit)
            {
                // Entries must be ordered Low, BelowBW, AboveBW, High, matching the RangeType
                // numbering.
                WorstLow = res[0];
                WorstBelowBW = res[1];
                WorstAboveBW = res[2];
                WorstHigh = res[3];
            }
            else
            {
                // Needs a prior isInit call, since the Worst properties start null; the objects
                // adopted then are changed in place.
                WorstLow.CopyIfWorse(res[0]);
                WorstBelowBW.CopyIfWorse(res[1]);
                WorstAboveBW.CopyIfWorse(res[2]);
                WorstHigh.CopyIfWorse(res[3]);
            }
        }
    }
}
