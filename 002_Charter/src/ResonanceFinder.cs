/*
 * Finds resonance peaks in gain-versus-frequency lines of a graph. FindGainResonances pairs each
 * numbered chart line with a Frequency_N line from the whole graph and a Gain_N line from the same
 * chart. GetResonanceIndexes marks strict local peaks that rise at least MinGainDiff above the
 * valley before them. It keeps only the MaxNumResonances largest rises.
 */
using System.Collections.Generic;
using System.Linq;

namespace Charter
{
    public class LineResonances
    {
        public string Name { get; }
        public List<int> ResIndexes { get; }

        public LineResonances(string name, List<int> resIndexes)
        {
            Name = name;
            ResIndexes = resIndexes;
        }
    }

    public static class ResonanceFinder
    {
        /// <summary>
        /// Ordering by gain rise lets Min() on the candidate list find the weakest candidate to
        /// drop.
        /// </summary>
        private struct ResonanceCandidate : System.IComparable<ResonanceCandidate>
        {
            public int Index;
            public double GainDiff;
            public int CompareTo(ResonanceCandidate other)
            {
                return GainDiff.CompareTo(other.GainDiff);
            }
        }
        private const int MinGainDiff = 3;
        private const int MaxNumResonances = 3;
        public static List<LineResonances> FindGainResonances(GraphData originalGraph)
        {
            var resonances = new List<LineResonances>();
            foreach (var chart in originalGraph.Charts)
            {
                foreach (var ln in chart.ChartLines)
                {
                    int lineIdx = ChartData.GetIndexFromLineTitle(ln.Title);
                    if (lineIdx == 0)
                        continue;
                    var freq = originalGraph.Lines.FirstOrDefault(d => d.Title == $"Frequency_{lineIdx}");
                    var gainName = $"Gain_{lineIdx}";
                    var gain = chart.ChartLines.FirstOrDefault(d => d.Title == gainName);
                    // The two lines must match in length and hold at least six points; otherwise
                    // this line adds no entry.
                    if (freq == null || gain == null || freq.Data.Count != gain.Data.Count || freq.Data.Count < 6)
                        continue;
                    
                    var indexes = GetResonanceIndexes(freq.Data, gain.Data);
                    resonances.Add(new LineResonances(gainName, indexes));
                }
            }
            return resonances;
        }

        private static List<int> GetResonanceIndexes(List<double> freq, List<double> gain)
        {
            var candidates = new List<ResonanceCandidate>();
            // A point counts as a peak only when it is strictly higher than the two points on each
            // side of it.
            for (var i = 2; i < freq.Count - 2; i++)
            {
                if (gain[i - 2] < gain[i - 1] && 
                    gain[i - 1] < gain[i] &&
                    gain[i] > gain[i + 1] &&
                    gain[i + 1] > gain[i + 2])
                {
                    var srch = i - 2;
                    // Walks left while the gain keeps falling, to find where the rise began.
                    // Example: gain 2, 1, 3, 6, 4, 3 has a peak at i 3; the walk stops at index 1,
                    // so the rise is 6 − 1 = 5, which passes the threshold of 3.
                    while (srch > 0 && gain[srch - 1] < gain[srch])
                        srch--;

                    var gainDiff = gain[i] - gain[srch];
                    if (gainDiff >= MinGainDiff)
                    {
                        candidates.Add(new ResonanceCandidate{Index = i, GainDiff = gainDiff});
                    }
                }
            }
            // Drops the smallest rise until at most three candidates remain. The kept indexes stay
            // in frequency order because Remove keeps the order of the rest.
            while (candidates.Count > MaxNumResonances)
            {
                var min = candidates.Min();
                candidates.Remove(min);
            }
            return candidates.Select(d=>d.Index).ToList();
        }
    }
}
