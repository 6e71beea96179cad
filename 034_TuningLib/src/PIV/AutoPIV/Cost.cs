/*
 * The measured performance of one set of gains and the single number the search minimizes. Each
 * requirement adds its measured value divided by its required value, so a requirement that is just
 * met adds 1. A controller fault makes the cost infinite, so such gains are never chosen.
 */
using DataRecLib;

namespace TuningLib.PIV.AutoPIV
{
    public class Cost
    {
        public double TotalCost { get; set; }
        /// <summary>True when every requirement is met and the controller reported no fault.</summary>
        public bool PerformanceMet { get; set; }

        /// <summary>Step response: from the end of the reference to the last entry into the settling window.</summary>
        public double SettlingTimeMs { get; set; } = double.NaN;
        /// <summary>Step response: the largest travel past the target, in counts.</summary>
        public double Overshoot { get; set; } = double.NaN;
        /// <summary>
        /// Set when the position was still outside the settling window at the end of the recording,
        /// or the reference had not reached the target; SettlingTimeMs is then a lower bound.
        /// </summary>
        public bool RecTooShort { get; set; }

        /// <summary>Minimal-jitter tuning: the position's peak to peak at standstill, in counts.</summary>
        public double Jitter { get; set; } = double.NaN;
        /// <summary>Minimal-jitter tuning: the current reference's peak to peak in percent of PeakCL.</summary>
        public double CurrNoisePercent { get; set; } = double.NaN;
        public bool HighNoise { get; set; }

        public int ConFlt { get; set; }
        public bool ConFltErr => ConFlt != 0;

        /// <summary>The plant margins computed for these gains; NaN when no plant is used.</summary>
        public double GainMargin { get; set; } = double.NaN;
        public double PhaseMargin { get; set; } = double.NaN;

        /// <summary>The recording the cost was computed from, for the charts.</summary>
        public RecUploadResult RecRes { get; set; }
    }
}
