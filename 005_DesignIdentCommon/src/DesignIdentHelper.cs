/*
 * Static helpers over graphs held in GraphsHandler.Instance under a parent name, where data lines
 * follow the title pattern "Frequency_N", "Gain_N" and "Phase_N". Index 0 (PlantIdx) is skipped by
 * the frequency-range, Nichols readout and plant-filling code as a non-measured line. The helpers
 * compute the frequency span of the measured lines, build a Nichols chart and find the curve point
 * nearest a cursor, and copy per-line frequency, gain and phase lists into a
 * MultiPlant_InParams_Base. CreateNicholsGraphGrid must run before AppendNicholsDataToGridGraph,
 * whose curves GetNicholsStatusText then reads.
 */
using AlgorithmsWrapper;
using Charter;
using DesignIdentCommon.Models;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace DesignIdentCommon
{
    public static class DesignIdentHelper
    {
        /// <summary>
        /// Keys are transfer-function indices; the Idx constants below name some of them, e.g.
        /// OpenLoopIdx 1 is "Open Loop" and OpenLoopVelControlIdx 6 is "Open Loop, Vel. control
        /// only".
        /// </summary>
        public static readonly Dictionary<int, string> DesignFuncs = new Dictionary<int, string>
        { // keep following lookup ordered:
            {0, "Plant"},
            {1, "Open Loop"},
            {2, "Closed Loop without Pos. Filter 1"},
            {3, "Closed Loop with Pos. Filter 1"},
            {4, "Input Disturbances Response"},
            {5, "Measurement Noises Response"},
            {6, "Open Loop, Vel. control only"},
            {7, "Closed Loop, Vel. control only"},
            {8, "Closed Loop to Vel[1], Vel. control only"},
            {9, "Input Disturbances, Vel. control only"},
            {10, "Measurement Noises, Vel. control only"},
        };

        public const string IdentStr = "Identification";
        public const string HarmQlStr = "HarmonicsQuality";
        public const string NoiseQStr = "NoiseQuality";


        /// <summary>
        /// Keys into DesignFuncs; PlantIdx 0 is also the line index that the range, Nichols readout
        /// and fill methods below treat as not measured.
        /// </summary>
        public const int PlantIdx = 0;
        public const int OpenLoopIdx = 1;
        public const int ClosedLoopNoPosFilt1Idx = 2;
        public const int ClosedLoopWithPosFilt1Idx = 3;
        public const int MeasurementNoiseResponseIdx = 5;
        public const int OpenLoopVelControlIdx = 6;
        public const int MeasurementNoiseVelIdx = 10;
        /// <summary>
        /// Builds an empty chart whose X axis is a line titled "Frequency", with a logarithmic X
        /// axis, the properties option off and X connection on.
        /// </summary>
        public static ChartData InitDesignChart(string chartName, int index)
        {
            var freqLine = new ChartLine
            {
                Title = "Frequency"
            };
            var cd = new ChartData(chartName, index, new List<ChartLine>(), freqLine)
            {
                IsPropertiesEnabled = false,
                IsXLogarithmic = true,
                IsConnectedX = true,
            };
            return cd;
        }

        /// <summary>
        /// True only for the two open-loop variants, indices 1 and 6.
        /// </summary>
        public static bool IsOpenLoopTransform(int funcType)
        {
            return funcType == OpenLoopIdx ||
                funcType == OpenLoopVelControlIdx;
        }

        /// <summary>
        /// Frequency range covered by all the measured lines of the graph (Frequency_N, N > 0).
        /// Throws when there is none.
        /// </summary>
        public static void CalcMinMaxFreqsForAllPlants(string graphParent, out double minFreq, out double maxFreq)
        {
            // If the graph lookup gives null, the index sequence is null too, and CalcMinMaxFreqs
            // then throws because it found no lines.
            var g = GraphsHandler.Instance[graphParent];
            CalcMinMaxFreqs(g, g?.Lines?.Select(d => ChartData.GetIndexFromLineTitle(d.Title)), out minFreq, out maxFreq);
        }

        /// <summary>
        /// Frequency range of the measured lines now shown on the gain chart. Throws when there is
        /// none.
        /// </summary>
        public static void CalcMinMaxFreqsForVisiblePlants(string graphParent, out double minFreq, out double maxFreq)
        {
            var g = GraphsHandler.Instance[graphParent];
            // SingleOrDefault throws if more than one chart title contains "Gain"; with none, gain
            // is null and the range call throws.
            var gain = g?.Charts?.SingleOrDefault(d => d.ChartTitle.Contains("Gain"));
            CalcMinMaxFreqs(g, gain?.ChartLines.Where(d => d.IsVisibleOnGraph).Select(d => ChartData.GetIndexFromLineTitle(d.Title)), out minFreq, out maxFreq);
        }

        /// <summary>
        /// minFreq starts at MaxValue and maxFreq at MinValue, so the first non-empty line sets
        /// both. Example: Frequency_1 spanning 10..1000 and Frequency_2 spanning 5..500 give
        /// 5..1000. If every line is missing or empty, min stays above max, and that is the throw
        /// condition.
        /// </summary>
        static void CalcMinMaxFreqs(GraphData g, IEnumerable<int> plants, out double minFreq, out double maxFreq)
        {
            minFreq = double.MaxValue;
            maxFreq = double.MinValue;
            // Drops index 0 and any negative index, and Distinct keeps a line listed twice from
            // being read twice.
            foreach (int idx in (plants ?? Enumerable.Empty<int>()).Where(d => d > PlantIdx).Distinct())
            {
                var f = g.Lines.FirstOrDefault(d => d.Title == string.Format("{0}_{1}", "Frequency", idx));
                if (f == null || f.Data.Count == 0)
                    continue;
                minFreq = Math.Min(minFreq, f.Data.Min());
                maxFreq = Math.Max(maxFreq, f.Data.Max());
            }
            if (minFreq > maxFreq)
                throw new InvalidOperationException("No measured frequency response lines found");
        }

        /// ################ Nichols Section #################
        public static void CreateNicholsGraphGrid(string graphParent)
        {
            // The grid is built once per parent name; later calls leave the existing graph
            // untouched.
            if (GraphsHandler.Instance.Contains(graphParent))
                return;

            // The embedded grid text is written to a temp file because GraphFileHandler.ReadFile
            // takes a path; the file is overwritten on each build.
            var gridFile = Path.GetTempPath() + "NicholsGridData.afr";
            using (var writer = new StreamWriter(gridFile))
                writer.Write(Properties.Resource.NicholsGridData);
            if (!File.Exists(gridFile))
                return;
            var grid = new GraphFileHandler().ReadFile(gridFile);
            if (grid == null)
                return;
            // Properties and X connection are turned off on every chart of the grid.
            foreach (var c in grid.Charts)
            {
                c.IsPropertiesEnabled = false;
                c.IsConnectedX_Enabled = false;
            }
            GraphsHandler.Instance.AddOrUpdate(graphParent, grid);
        }

        /// <summary>
        /// Returns false when the Nichols graph was never created, when the source graph lacks a
        /// Phase or Gain chart, or when a gain line has no matching phase data line; in the last
        /// two cases the old curves have already been removed. On success each gain curve is cloned
        /// as a Nichols curve plotted against its phase line.
        /// </summary>
        public static bool AppendNicholsDataToGridGraph(string graphParent, string nicholsGraphParent)
        {
            if (!GraphsHandler.Instance.Contains(nicholsGraphParent))
                return false;
            var nicholsGraph = GraphsHandler.Instance[nicholsGraphParent];
            // clean previous data:
            nicholsGraph.Charts[0].ChartLines.RemoveAll(line => !line.Title.Contains("grid"));
            nicholsGraph.Lines.RemoveAll(ds => !ds.Title.Contains("grid"));

            // SingleOrDefault throws if two charts match the same word.
            var phaseGraphChart = GraphsHandler.Instance[graphParent].Charts.SingleOrDefault(d => d.ChartTitle.Contains("Phase"));
            var gainGraphChart = GraphsHandler.Instance[graphParent].Charts.SingleOrDefault(d => d.ChartTitle.Contains("Gain"));
            if (phaseGraphChart == null || gainGraphChart == null)
                return false;
            var nLines = new List<ChartLine>();
            for (var i = 0; i < gainGraphChart.ChartLines.Count; i++)
            {
                // get all X axis numeration to the cloned data
                var xDataSrcTitle = gainGraphChart.ChartLines[i].Title.Replace("Gain", "Phase");
                var xDataSrc = GraphsHandler.Instance[graphParent].Lines.SingleOrDefault(d => d.Title == xDataSrcTitle);
                if (xDataSrc == null)
                    return false;
                var newTitle = gainGraphChart.ChartLines[i].Title.Replace("Gain", "Nichols");
                var newLine = new ChartLine(gainGraphChart.ChartLines[i], false)
                {
                    Title = newTitle,
                    XAxis = xDataSrc
                };
                nLines.Add(newLine);
            }
            // Inserting at the front puts the new curves ahead of the grid lines.
            nicholsGraph.Charts[0].ChartLines.InsertRange(0, nLines);
            // All source data lines, frequency lines included, are copied in so
            // GetNicholsStatusText can find each curve's frequencies in this graph.
            nicholsGraph.Lines.InsertRange(0, GraphsHandler.Instance[graphParent].Lines);
            return true;
        }

        /// <summary>
        /// The Nichols cursor readout over the curves AppendNicholsDataToGridGraph built in
        /// nicholsGraphParent: each holds the gain with its phase line as X axis, and its frequency
        /// line is named as it is with "Frequency" for "Nichols".
        /// </summary>
        public static string GetNicholsStatusText(string nicholsGraphParent, double phase, double gain)
        {
            // Contains is checked first so a missing graph gives null instead of an indexer
            // lookup.
            var g = GraphsHandler.Instance.Contains(nicholsGraphParent) ? GraphsHandler.Instance[nicholsGraphParent] : null;
            // Grid lines and lines without an X axis are skipped, and a curve whose frequency line
            // cannot be found is dropped.
            var curves = g?.Charts?.FirstOrDefault()?.ChartLines.Where(l => !l.Title.Contains("grid") && l.XAxis != null)
                .Select(l => (Freq: g.Lines.FirstOrDefault(d => d.Title == l.Title.Replace(ChartData.NicholsStr, "Frequency"))?.Data, Gain: l.Data, Phase: l.XAxis.Data))
                .Where(c => c.Freq != null);
            // With no graph or chart, the empty sequence makes the overload return phase and gain
            // alone.
            return GetNicholsStatusText(curves ?? Enumerable.Empty<(List<double>, List<double>, List<double>)>(), phase, gain);
        }

        /// <summary>
        /// The cursor's phase and gain and the frequency of the curves' point nearest to it (in
        /// degrees and dB); without any point, the phase and gain alone.
        /// </summary>
        public static string GetNicholsStatusText(IEnumerable<(List<double> Freq, List<double> Gain, List<double> Phase)> curves, double phase, double gain)
        {
            // Distance is the squared Euclidean distance in the phase–gain plane, with degrees and
            // dB unweighted. Example: cursor (-180, 0) and point (-170, 3) give 100 + 9 = 109.
            var text = "Phase=" + phase.ToHumanDisplay() + ", Gain=" + gain.ToHumanDisplay();
            double nearest = double.MaxValue, freq = double.NaN;
            foreach (var c in curves)
                for (var i = 0; i < Math.Min(c.Freq.Count, Math.Min(c.Gain.Count, c.Phase.Count)); i++)
                {
                    var d = (c.Phase[i] - phase) * (c.Phase[i] - phase) + (c.Gain[i] - gain) * (c.Gain[i] - gain);
                    // Strict less-than keeps the first of equally near points.
                    if (d < nearest)
                    {
                        nearest = d;
                        freq = c.Freq[i];
                    }
                }
            // freq stays NaN when no point was scanned, so the frequency part is left out.
            return double.IsNaN(freq) ? text : text + ", Freq=" + freq.ToHumanDisplay() + " Hz";
        }

        /// <summary>
        /// Rebuilds inParams from the measured lines on the gain chart, optionally one line only
        /// and optionally cropped to [minFreq, maxFreq]. Returns 0 on success or a negative code:
        /// -102 no gain chart, -103 a Frequency/Gain/Phase data line missing, -104 minFreq not
        /// below maxFreq, -105 the window holds no point of a line, -106 the requested single line
        /// added nothing.
        /// </summary>
        public static int FillMultiPlant_InParams_Base_LinesData_NoModel(string graphParent,
            MultiPlant_InParams_Base inParams, int singleLineIdx = -1, double minFreq = -1, double maxFreq = -1)
        {
            var g = GraphsHandler.Instance[graphParent];

            var gain_ld = g.Charts.SingleOrDefault(d => d.ChartTitle.Contains("Gain"));
            if (gain_ld == null)
                return -102;

            // Cleared up front, so after a negative return inParams keeps only the lines added
            // before the failure.
            inParams.NumberOfPlants = 0;
            inParams.Freqs.Clear();
            inParams.Gains.Clear();
            inParams.Phases.Clear();
            foreach (var l in gain_ld.ChartLines)
            {
                int lineIdx = ChartData.GetIndexFromLineTitle(l.Title);
                if (lineIdx == PlantIdx) continue;
                if (singleLineIdx != -1 && singleLineIdx != lineIdx) continue;

                var f = g.Lines.FirstOrDefault(d => d.Title == string.Format("{0}_{1}", "Frequency", lineIdx));
                var g1 = g.Lines.FirstOrDefault(d => d.Title == string.Format("{0}_{1}", "Gain", lineIdx));
                var p = g.Lines.FirstOrDefault(d => d.Title == string.Format("{0}_{1}", "Phase", lineIdx));

                if (f == null || g1 == null || p == null)
                    return -103;

                // A line whose three lists differ in length is skipped without an error and is not
                // counted.
                if (f.Data.Count == g1.Data.Count && g1.Data.Count == p.Data.Count)
                {
                    // The window is applied only when minFreq is set; maxFreq is then read as
                    // given.
                    if (minFreq != -1)
                    {
                        if (minFreq >= maxFreq)
                            return -104;
                        var newF1 = new List<double>();
                        var newG1 = new List<double>();
                        var newP1 = new List<double>();
                        // The break assumes ascending frequencies. Example: [1, 2, 5, 10, 20] with
                        // window 2..10 keeps [2, 5, 10] and stops at 20.
                        for (var i = 0; i < f.Data.Count; i++)
                        {
                            if (f.Data[i] < minFreq)
                                continue;
                            if (f.Data[i] > maxFreq)
                                break;
                            newF1.Add(f.Data[i]);
                            newG1.Add(g1.Data[i]);
                            newP1.Add(p.Data[i]);
                        }
                        if (newF1.Count == 0)
                            return -105;
                        inParams.Freqs.Add(newF1);
                        inParams.Gains.Add(newG1);
                        inParams.Phases.Add(newP1);
                    }
                    else
                    {
                        // The line's own Data lists are stored, not copies, so inParams and the
                        // graph share them.
                        inParams.Freqs.Add(f.Data);
                        inParams.Gains.Add(g1.Data);
                        inParams.Phases.Add(p.Data);
                    }
                    inParams.NumberOfPlants++;
                }
            }
            // Without a single-line filter, finding no plants still returns 0.
            if (singleLineIdx != -1 && inParams.NumberOfPlants == 0)
                return -106;
            return 0;
        }
    }
}
