/*
 * Overlays a reference recording onto the charts of an open graph. The reference file is read and
 * its 'Recording Time' line is checked against the target's. Then each reference line whose
 * ToString key matches a line already on a chart is restyled and added to that chart. Append looks
 * up the target graph through GraphsHandler and calls GetRefDataSources. That method throws
 * ArgumentException if the file cannot be read, if either time line is missing, if the time lines
 * differ, or if two reference lines share a key. All changes are made in place on the target
 * GraphData's chart and line lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CharterLib;

namespace Charter
{
    public static class AppendReferenceData
    {
        /// <summary>
        /// GetRefDataSources runs before the chart loop, so a failed check throws before any chart
        /// is changed. A chart with no matching reference line is left as it was.
        /// </summary>
        public static void Append(string refFileName, string targetGraphParent)
        {
            GraphData data = GraphsHandler.Instance[targetGraphParent];
            List<ChartData> charts = data.Charts;
            List<ChartLine> allTargetDataSources = data.Lines;
            ChartLine targetTime = allTargetDataSources.Find(ds => ds.Title == "Recording Time");
            if (targetTime == null)
            {
                throw new ArgumentException($"Recorded data doesn't contain 'Time' data");
            }
            List<ChartLine> refLinesPerformed = GetRefDataSources(refFileName, targetTime);

            foreach (ChartData chartData in charts)
            {
                List<ChartLine> findRefLines = new List<ChartLine>();
                foreach (ChartLine targetDS in chartData.ChartLines)
                {
                    // Lines are matched on their ToString key. GetRefDataSources has made that key
                    // unique within the reference list, so at most one reference line answers each
                    // target line.
                    ChartLine foundDS = refLinesPerformed.Find(refDs => refDs.ToString() == targetDS.ToString());
                    if (foundDS != null)
                    {
                        foundDS.Title = targetDS.Title + "_REF";
                        // Darkens the target colour to 80% per channel, truncated by the byte
                        // cast: R=200 gives 160, R=255 gives 204, R=1 gives 0.
                        foundDS.Color = System.Windows.Media.Color.FromRgb((byte)(targetDS.Color.R * 0.8), (byte)(targetDS.Color.G * 0.8), (byte)(targetDS.Color.B * 0.8));
                        foundDS.LineStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                        findRefLines.Add(foundDS);
                    }
                }
                if (findRefLines.Count > 0)
                {
                    // zoom rect is not relevant as new datasources will affect min and max
                    chartData.ZoomRect = null;
                    chartData.ChartLines.AddRange(findRefLines);
                    // Only reference lines not already in the graph's master line list are added
                    // there, so a line placed on several charts is registered once.
                    allTargetDataSources.AddRange(findRefLines.Where(refLine => !allTargetDataSources.Contains(refLine)));
                }
            }
        }

        /// <summary>
        /// Returns the reference file's lines with its time line removed. Before that it checks
        /// that the time axes line up with the target: equal sample counts and equal first and last
        /// values. Samples in between are not compared.
        /// </summary>
        private static List<ChartLine> GetRefDataSources(string refFileName, ChartLine targetTimeDS)
        {
            // Get ChartLine from ref file
            GraphData dataRef = new GraphFileHandler().ReadFile(refFileName);
            if (dataRef == null)
                throw new ArgumentException("Failed reading Reference data recording file");
            ChartLine refTime = dataRef.Lines.Find(ds => ds.Title == "Recording Time");
            if (refTime == null)
            {
                throw new ArgumentException($"Reference data doesn't contain 'Time' data");
            }
            if (targetTimeDS.Data.Count != refTime.Data.Count || 
                targetTimeDS.Data.First() != refTime.Data.First() || 
                targetTimeDS.Data.Last() != refTime.Data.Last())
            {
                throw new ArgumentException("Recorded and Reference 'Time' data don't match");
            }

            // Reference file should not contain 'Recording Time'
            dataRef.Lines.Remove(refTime);

            // Reference file shouldn't contain more than one data vector from the same CCC
            HashSet<string> allRefTitles = new HashSet<string>();
            // The key is ToString, the same key Append matches on, and the first duplicate aborts
            // the whole append.
            foreach (ChartLine refDs in dataRef.Lines)
            {
                string key = refDs.ToString();
                if (allRefTitles.Contains(key))
                    throw new ArgumentException("Reference file contains more than one '" + key + "' data vector");
                allRefTitles.Add(key);
            }
            return dataRef.Lines;
        }
    }
}
