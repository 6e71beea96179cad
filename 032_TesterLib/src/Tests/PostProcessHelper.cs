/*
 * Turns finished test results into chart files and, for identification runs, into a
 * frequency-response file with an optional golden-reference check. ConstVel and ConstJitter walk
 * the test list and skip tests whose Result is not of the expected type. They retitle and recolour
 * the recorded lines and write one .agf file per test or per recording through GraphFileHandler.
 * Ident writes all identification results into one .afr file. When a golden reference is used, it
 * reads that file back, overlays one or two reference plants, checks each test against the
 * envelope between them and registers the chart. Line objects taken from the results are modified
 * in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Charter;
using DataRecLib;
using GeneralServices;
using IdentificationLib;
using TesterLib.Models;

namespace TesterLib.Tests
{
    static class PostProcessHelper
    {
        /// <summary>
        /// File names use the test's 1-based position in the list, so skipped tests leave gaps;
        /// results at positions 0 and 2 produce _Test_1.agf and _Test_3.agf.
        /// </summary>
        public static void ConstVel(List<TestBaseModel> tests, string fileNoExt, string testName)
        {
            for (int i = 0; i < tests.Count; i++)
            {
                // A test whose result is of another type, or holds no recordings, gets no file.
                if(!(tests[i].Result is TestResultConstVel result) || result.Results.Count == 0)
                {
                    continue;
                }

                // The time line comes from the first recording only, and every velocity line is
                // plotted against it.
                ChartLine time = result.Results[0].Recording.Lines.Find(l => l.Title == "Recording Time");

                var about = new GraphAboutData();
                about.SetDefaultIfEmpty("Tester " + testName);

                // One line per recording, the first whose title contains Vel[3], kept in recording
                // order.
                var velLines = result.Results.Select(r => r.Recording.Lines.Find(l => l.Title.Contains("Vel[3]"))).ToList();
                for (int j = 0; j < velLines.Count; ++j)
                {
                    // The 1-based suffix keeps titles distinct: three recordings end in _1, _2 and
                    // _3. The modulo lets colours wrap around when there are more recordings than
                    // entries in ColorsList.
                    velLines[j].Title = $"{velLines[j].Title}_{j + 1}";
                    velLines[j].Color = GraphicViewerControl.ColorsList[j % GraphicViewerControl.ColorsList.Count];
                    velLines[j].Measurement1Idx = 5;
                    velLines[j].Measurement2Idx = 7;
                }
                // All velocity lines go into a single chart with measurements shown.
                var cc = new ChartData($"Constant Velocity Ripple test #{i +1} '{tests[i].TestName}'",
                    1, velLines, time) {IsShowMeasurements = true};
                var gd = new GraphData
                               {
                                   About = about,
                                   Charts =
                                       new List<ChartData> { cc },
                                   Lines =
                                       new List<ChartLine>(velLines) { time },
                                   RecHeader = new DataRecHeader(1)
                               };
                string fileName = fileNoExt + $"_Test_{i +1}" + ".agf";

                var gfh = new GraphFileHandler();
                gfh.WriteFile(fileName, gd, false);
            }
        }

        /// <summary>
        /// For each jitter test, writes one file per recording index, pairing recording j of every
        /// axis. The count comes from the first axis in AxesJitter, so every other axis needs at
        /// least that many recordings for Recs[j] to succeed.
        /// </summary>
        public static void ConstJitter(List<TestBaseModel> tests, string fileNoExt, string testName)
        {
            for (int i = 0; i < tests.Count; i++)
            {
                if (!(tests[i].Result is TestResultJitter result))
                {
                    continue;
                }
                // First throws if AxesJitter is empty.
                int numRecs = result.AxesJitter.First().Value.Recs.Count;
                for (int j = 0; j < numRecs; ++j)
                {
                    ChartLine time = null;
                    var lines = new List<ChartLine>();
                    var axes = new List<string>();
                    string fileName = $"{fileNoExt}_Test_{i + 1}_rec_{j + 1}.agf";
                    foreach (var pair in result.AxesJitter)
                    {
                        axes.Add(pair.Key);
                        var r = pair.Value.Recs[j];
                        // Only the first axis supplies the time line used for the whole file.
                        if (time == null)
                        {
                            time = r.Lines.First(l => l.Title == "Recording Time");
                        }

                        // The position line is found by axis key plus Pos, and First throws if it
                        // is missing. For key X and j = 1, the line XPos is renamed to "XPos (rec
                        // 2)".
                        ChartLine posLine = r.Lines.First(l => l.Title == pair.Key + "Pos");
                        posLine.Title = $"{posLine.Title} (rec {j + 1})";
                        lines.Add(posLine);
                    }
                    WriteJitterChart(fileName, $"{testName} test #{i + 1} '{tests[i].TestName}', " +
                        $"Recording {j + 1}", time, lines, axes, testName);
                }
            }
        }

        /// <summary>
        /// Packs the position lines and the shared time line into one GraphData, with charts laid
        /// out by CreateCharts, and writes it to filePath.
        /// </summary>
        private static void WriteJitterChart(string filePath, string chartTitle, ChartLine time, List<ChartLine> lines,
            List<string> axes, string testName)
        {
            var about = new GraphAboutData();
            about.SetDefaultIfEmpty("Tester " + testName);

            var gd = new GraphData
            {
                About = about,
                Charts = CreateCharts(chartTitle, time, lines, axes),
                Lines = new List<ChartLine>(lines) { time },
                RecHeader = new DataRecHeader(1)
            };
            var gfh = new GraphFileHandler();
            gfh.WriteFile(filePath, gd, false);
        }

        /// <summary>
        /// Each of the first six lines gets its own chart, numbered 1 to 6. Every later line is
        /// added to the sixth chart, and its axis name is appended to that chart's title. With
        /// eight axes A to H, chart six holds F, G and H, and its title ends ", Axis F, G, H".
        /// </summary>
        private static List<ChartData> CreateCharts(string chartTitle, ChartLine time, List<ChartLine> lines, List<string> axes)
        {
            var charts = new List<ChartData>();
            int colorIdx = 0;
            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                if (i < 6)
                {
                    // colorIdx is still 0 here, so the first six lines share the first colour;
                    // they sit in separate charts.
                    line.Color = GraphicViewerControl.ColorsList[colorIdx];

                    var title = chartTitle + ", Axis " + axes[i];
                    charts.Add(new ChartData(title, i + 1, new List<ChartLine> { line }, time));
                }
                else
                {
                    // The pre-increment gives the seventh line colour 1 and the eighth colour 2,
                    // wrapping by modulo, so lines added to chart six differ in colour from its
                    // first line.
                    line.Color = GraphicViewerControl.ColorsList[++colorIdx % GraphicViewerControl.ColorsList.Count];
                    // When i is 6 or more, six charts already exist, so index 5 is valid.
                    charts[5].ChartLines.Add(line);
                    charts[5].ChartTitle += ", " + axes[i];
                }
            }
            return charts;
        }

        /// <summary>
        /// Returns the .afr path. The golden analysis has to run after the write because it reads
        /// that file back.
        /// </summary>
        public static string Ident(RunSequence rs, string fileNoExt)
        {
            string afrFile = WriteIdentChart(rs, fileNoExt);
            
            if (rs.GlobalS.GoldenUsed)
            {
                AnalyzeGoldenDataAndCreateChart(rs, afrFile);
            }

            return afrFile;
        }

        /// <summary>
        /// Collects frequency, gain and phase from each identification result in test order and
        /// writes them as multiple plants to fileNoExt.afr, with machine, operator and test notes
        /// attached.
        /// </summary>
        private static string WriteIdentChart(RunSequence rs, string fileNoExt)
        {
            var tests = rs.TestsS.Tests;
            var allFreq = new List<List<double>>();
            var allGain = new List<List<double>>();
            var allPhase = new List<List<double>>();

            foreach (var t in tests)
            {
                if (!(t.Result is TestResultIdent tr))
                {
                    continue;
                }

                allFreq.Add(tr.Result.Frequency);
                allGain.Add(tr.Result.Gain);
                allPhase.Add(tr.Result.Phase);
            }

            var notes = $"Machine name: {rs.MachineName}\nMachine S/N: {rs.MachineSN}" +
                $"\nOperator name: {rs.OperatorName}\nTest notes: {rs.TestNotes}\n";

            var gad = new GraphAboutData();
            gad.SetDefaultIfEmpty("Identification");
            gad.FrequencyResponseFileType = "Identification";
            gad.FrequencyResponseType = "Plant";

            string afrFile = fileNoExt + ".afr";
            WriteAfrFile.WriteMultiPlant(afrFile, notes, gad, allFreq, allGain, allPhase, null, null);
            return afrFile;
        }

        /// <summary>
        /// Adds the reference plant lines to the chart read from the .afr file and stores it under
        /// TesterIdentGolden. With one reference the lines are prefixed Reference. With an envelope
        /// the two references are Ref_1 and Ref_2, and every identification result is also checked
        /// against them.
        /// </summary>
        private static void AnalyzeGoldenDataAndCreateChart(RunSequence rs, string afrFile)
        {
            var gfh = new GraphFileHandler();
            var ch = gfh.ReadFile(afrFile);
            if(ch == null)
            {
                // A failed read stops the sequence here rather than adding reference lines to
                // nothing.
                throw new Exception("Failed reading identification result file");
            }
            var ref1Data = rs.GlobalS.RefPlant.GetPlantData(rs.GlobalS.RefPlant.PlantIdx);
            AddGoldenToChartData(ref1Data, rs.GlobalS.IsGoldenEnvelope ? $"Ref_1" : "Reference", System.Windows.Media.Colors.Black, ch);
            if (rs.GlobalS.IsGoldenEnvelope)
            {
                var ref2Data = rs.GlobalS.RefPlant.GetPlantData(rs.GlobalS.RefPlant.PlantTwoIdx);
                AddGoldenToChartData(ref2Data, $"Ref_2", System.Windows.Media.Colors.DarkGray, ch);

                foreach (var t in rs.TestsS.Tests)
                {
                    if (!(t.Result is TestResultIdent tr))
                    {
                        continue;
                    }

                    ValidateEnvelope(tr, ref1Data, ref2Data);
                }
            }
            // AddOrUpdate replaces any chart already stored under this key.
            GraphsHandler.Instance.AddOrUpdate("TesterIdentGolden", ch);
        }

        /// <summary>
        /// Counts frequencies whose measured gain or phase lies outside the band between the two
        /// references, each interpolated linearly at that frequency. A frequency outside either
        /// reference's range is skipped, not counted. If the references give gains of 2 and 4, a
        /// measured 5 is one gain error and 3 is none. GoldenFailure is set only when a count is
        /// above zero.
        /// </summary>
        private static void ValidateEnvelope(TestResultIdent testResult, IdentResults ref1, IdentResults ref2)
        {
            var freq = testResult.Result.Frequency;
            var gain = testResult.Result.Gain;
            var phase = testResult.Result.Phase;
            var ref1Freq = ref1.Frequency;
            var ref1Gain = ref1.Gain;
            var ref1Phase = ref1.Phase;
            var ref2Freq = ref2.Frequency;
            var ref2Gain = ref2.Gain;
            var ref2Phase = ref2.Phase;
            int gainErrors = 0;
            int phaseErrors = 0;
            for (int i = 0; i < freq.Count; i++)
            {
                var f = freq[i];
                var i1 = FindRefX_Index(f, ref1Freq);
                if (!i1.HasValue)
                {
                    continue;
                }
                var i2 = FindRefX_Index(f, ref2Freq);
                if (!i2.HasValue)
                {
                    continue;
                }
                // x2 and x1 are ref1's lower and upper bracketing frequencies, and x4 and x3 are
                // ref2's. Index + 1 is valid because FindRefX_Index never returns the last index.
                var x2 = ref1Freq[i1.Value];
                var x1 = ref1Freq[i1.Value + 1];
                var x4 = ref2Freq[i2.Value];
                var x3 = ref2Freq[i2.Value + 1];
                var g1 = ChartData.LinearInterp(f, x2, x1, ref1Gain[i1.Value], ref1Gain[i1.Value + 1]);
                var g2 = ChartData.LinearInterp(f, x4, x3, ref2Gain[i2.Value], ref2Gain[i2.Value + 1]);
                var p1 = ChartData.LinearInterp(f, x2, x1, ref1Phase[i1.Value], ref1Phase[i1.Value + 1]);
                var p2 = ChartData.LinearInterp(f, x4, x3, ref2Phase[i2.Value], ref2Phase[i2.Value + 1]);
                // Min and Max make the test hold whichever reference lies higher at this
                // frequency.
                if (gain[i] < Math.Min(g1, g2) || gain[i] > Math.Max(g1, g2))
                {
                    ++gainErrors;
                }
                if (phase[i] < Math.Min(p1, p2) || phase[i] > Math.Max(p1, p2))
                {
                    ++phaseErrors;
                }
            }
            if (gainErrors > 0 || phaseErrors > 0)
            {
                testResult.GoldenFailure = $"Failed Reference envelope: {gainErrors} freq. are outside of reference Gain; " +
                    $"{phaseErrors} freq. are outside of reference Phase";
            }
        }

        /// <summary>
        /// Linear scan for the first neighbouring pair that brackets x inclusively, which works
        /// only where refF is ascending. For refF = 1, 10, 100, x = 10 returns 0 because the first
        /// pair matches at its upper end, while 0.5 or 200 returns null. A list of fewer than two
        /// points always gives null.
        /// </summary>
        private static int? FindRefX_Index(double x, List<double> refF)
        {
            for (int i = 0; i < refF.Count - 1; i++)
            {
                if (refF[i] <= x && refF[i + 1] >= x)
                {
                    return i;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a frequency, gain and phase line for one reference. The frequency line acts as the
        /// X axis of the other two. Gain goes to chart 0 and phase to chart 1, so the chart read
        /// from the .afr file needs at least two charts.
        /// </summary>
        private static void AddGoldenToChartData(IdentResults ir, string title, System.Windows.Media.Color color, GraphData gd)
        {
            var f = new ChartLine
            {
                Title = title + "_Freq",
                Data = ir.Frequency,
                Color = color,
                LineSymbolType = ZedGraph.SymbolType.Triangle
            };
            var gn = new ChartLine
            {
                Title = title + "_Gain",
                Data = ir.Gain,
                Color = color,
                LineSymbolType = ZedGraph.SymbolType.Triangle,
                XAxis = f
            };
            var ph = new ChartLine
            {
                Title = title + "_Phase",
                Data = ir.Phase,
                Color = color,
                LineSymbolType = ZedGraph.SymbolType.Triangle,
                XAxis = f
            };
            gd.Lines.Add(f);
            gd.Lines.Add(gn);
            gd.Lines.Add(ph);
            gd.Charts[0].ChartLines.Add(gn);
            gd.Charts[1].ChartLines.Add(ph);
        }
    }
}
