/*
 * The result of one identification: frequency [Hz], gain [dB] and phase [deg] lists of equal
 * length, and, for a sine-sweep run, the harmonics and noise quality at each frequency (null for
 * a fast identification, so no quality lines are written for it).
 */
using System.Collections.Generic;
using System.Linq;

namespace IdentificationLib
{
    public class IdentResults
    {
        public List<double> Frequency { get; }
        public List<double> Gain { get; }
        public List<double> Phase { get; }
        public List<double> HarmonicsQuality { get; }
        public List<double> NoiseQuality { get; }

        /// <summary>
        /// The first phase lies in an inverse band (IdentResult's test), so the feedback direction
        /// is reversed.
        /// </summary>
        public bool InversedPhase => Phase != null && Phase.Count > 0 && IdentResult.IsInversePhase(Phase[0]);

        public IdentResults(List<double> frequency, List<double> gain, List<double> phase)
        {
            Frequency = frequency;
            Gain = gain;
            Phase = phase;
        }

        /// <summary>
        /// Pairs each excitation row with its output by index; rows without output are skipped.
        /// </summary>
        public IdentResults(List<ExcitationTableData> table, List<IdentOutputData> output)
        {
            var rows = table.Zip(output, (t, o) => new { t, o }).Where(d => d.o != null).ToList();
            Frequency = rows.Select(d => d.t.Frequency).ToList();
            Gain = rows.Select(d => d.o.Gain).ToList();
            Phase = rows.Select(d => d.o.Phase).ToList();
            HarmonicsQuality = rows.Select(d => d.o.HarmonicsQuality).ToList();
            NoiseQuality = rows.Select(d => d.o.NoiseQuality).ToList();
        }
    }
}
