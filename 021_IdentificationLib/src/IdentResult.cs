/*
 * Holds one set of frequency-response results: gain and phase lists, optional harmonic and noise
 * quality lists, and display labels for the chosen result kind. It also records whether the first
 * phase falls in an inverse band. Each constructor sets the labels first, then fills the lists
 * from a fast identification result, from per-frequency output records or from plain lists. In
 * open-loop mode every phase is shifted by -180 degrees.
 */
using System.Windows.Documents;
using AlgorithmsWrapper;
using Charter;
using DataRecLib;
using System.Collections.Generic;

namespace IdentificationLib
{
    public class IdentResult
    {
        public string GainStr { get; private set; }
        public string PhaseStr { get; private set; }
        public string HarmQStr { get; private set; }
        public string NoiseQStr { get; private set; }

        public List<double> Gain { get; }
        public List<double> Phase { get; }
        public List<double> HarmonicsQ { get; }
        public List<double> NoiseQ { get; }
        public bool InversedPhase { get; private set; }

        public IdentResult(FastIdInOutParams fastIdRes, IdentHelper.IdentDSs ds, bool isOpenLoop)
        {
            SetDS(ds);
            Gain = fastIdRes.GainOut;
            Phase = fastIdRes.PhaseOut;
            ProcessPhase(isOpenLoop);
        }

        public IdentResult(List<ExcitationTableData> excitationTable, List<IdentOutputData> identOutput, IdentHelper.IdentDSs ds, bool isOpenLoop)
        {
            SetDS(ds);
            Gain = new List<double>();
            Phase = new List<double>();
            HarmonicsQ = new List<double>();
            NoiseQ = new List<double>();
            
            // Stops at the shorter of the two lists, and the excitation table is used only for its
            // count. Only this constructor fills HarmonicsQ and NoiseQ; the others leave them
            // null.
            for (int i = 0; i < identOutput.Count && i < excitationTable.Count; i++)
            {
                var io = identOutput[i];
                Gain.Add(io.Gain);
                Phase.Add(isOpenLoop ? io.Phase - 180 : io.Phase);
                HarmonicsQ.Add(io.HarmonicsQuality);
                NoiseQ.Add(io.NoiseQuality);
            }

            // Tested on the first output phase after the open-loop shift is applied. An empty
            // identOutput throws here.
            InversedPhase = IsInversePhase(isOpenLoop ? identOutput[0].Phase - 180 : identOutput[0].Phase);
        }

        public IdentResult(List<double> gain, List<double> phase, bool isOpenLoop)
        {
            SetDS(IdentHelper.IdentDSs.Motor);
            Gain = gain;
            Phase = phase;
            ProcessPhase(isOpenLoop);
        }

        private void SetDS(IdentHelper.IdentDSs ds)
        {
            GainStr = IdentHelper.Gain(ds);
            PhaseStr = IdentHelper.Phase(ds);
            HarmQStr = IdentHelper.HarmQ(ds);
            NoiseQStr = IdentHelper.NoiseQ(ds);
        }

        private void ProcessPhase(bool isOpenLoop)
        {
            if (isOpenLoop)
            {
                for (int i = 0; i < Phase.Count; i++)
                {
                    // Phase is the same list object the caller passed in, so this shift also
                    // changes the caller's list.
                    Phase[i] -= 180;
                }
            }

            InversedPhase = IsInversePhase(Phase[0]);
        }

        /// <summary>
        /// True inside (-390,-240), (-30,120) or (330,570) degrees, with the bounds excluded. For
        /// example, 0 is inside, while -180 and 120 are not.
        /// </summary>
        internal static bool IsInversePhase(double p0)
        {
            return p0 > -390 && p0 < -240 ||
                   p0 > -30 && p0 < 120 ||
                   p0 > 330 && p0 < 570;
        }
    }
}
