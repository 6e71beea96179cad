/*
 * Writes the text report of an automatic PIV tuning run into the AutoPIV folder under the user's
 * PCSuite documents: how it ended, the requirements, the recorded signals, every measured set of
 * gains with its cost, and the candidates discarded before they reached the controller.
 */
using GeneralServices;
using MathNet.Numerics.LinearAlgebra;
using QualaTix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TuningLib.PIV.AutoPIV
{
    /// <summary>
    /// Everything Write reads. StateM, OptParams and ReqPerf must be set; every other property may
    /// be null, and Write handles each null case.
    /// </summary>
    public class ReportData
    {
        /// <summary>
        /// Reported only when the state is neither canceled nor halted, since those two take
        /// precedence in the status line.
        /// </summary>
        public bool EndError { get; set; }
        public string EndReason { get; set; }
        public StateModel StateM { get; set; }
        public OptimizationParams OptParams { get; set; }
        public RequiredPerformances ReqPerf { get; set; }
        public List<string> RecParams { get; set; }
        /// <summary>The searched points, the initial point first once the results were judged; null when no grid was searched.</summary>
        public List<ParamsGridPoint> PointsToRun { get; set; }
        public ParamsGridPoint CurrentGridPoint { get; set; }
        /// <summary>
        /// Discarded candidates, each written as one line of comma-separated G6 numbers under its
        /// own heading.
        /// </summary>
        public List<Vector<double>> NegativeResults { get; set; }
        public List<Vector<double>> OutOfMarginResults { get; set; }
    }

    public class ReportWriter
    {
        /// <summary>
        /// Plain string concatenation with no separator added, so PCSuiteDir must end with a path
        /// separator for the AutoPIV folder to sit inside it.
        /// </summary>
        public static string ReportsDir => SettingsHandler.Instance.PCSuiteDir + "AutoPIV";

        /// <summary>Returns the file written.</summary>
        public string Write(ReportData report)
        {
            var sb = new StringBuilder();
            sb.AppendLine($"{Local.ReportWriter_AutoTunePIVOptimizationReport} {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
            // At most one status line is written, with canceled taking precedence over halted and
            // halted over error. A normal end writes no status line, only the reason.
            if (report.StateM.Canceled) sb.AppendLine(Local.ReportWriter_ProcessCanceled);
            else if (report.StateM.Halted) sb.AppendLine(Local.ReportWriter_ProcessHalted);
            else if (report.EndError) sb.AppendLine(Local.ReportWriter_ProcessEndedWithError);
            sb.AppendLine($"{Local.ReportWriter_EndReason} {report.EndReason}");
            sb.AppendLine();

            var used = report.OptParams.UsedParameters;
            // Parameter names, then their titles, both in UsedParameters order; for example
            // "PosGain, VelGain: <title1>, <title2>".
            sb.AppendLine(string.Join(", ", used.Select(p => p.Param)) + ": " + string.Join(", ", used.Select(p => p.Title)));
            var rp = report.ReqPerf;
            // Only the requirements of the active tuning mode are written.
            sb.AppendLine(rp.MinJitterTuning
                ? $"{Local.AutoTuneWindow_MinimalJitter}: {rp.MaxJitter}, {Local.RequiredPerformances_TimeToRecordJitter}: {rp.TimeToRecJitterMs} ms"
                : $"{Local.RequiredPerformance_SettlingTime}: {rp.UserSettlingTimeMs} ms, ±{rp.SettlingWindow}; {Local.RequiredPerformance_Overshoot}: {rp.MaxOvershoot}");
            if (report.RecParams != null) sb.AppendLine($"{Local.ReportWriter_RecordedParametersForPerformanceAnalysis} {string.Join(", ", report.RecParams)}");
            sb.AppendLine();

            // Without a searched grid, the current grid point alone is reported. With neither, the
            // count is 0 and no point is listed.
            var points = report.PointsToRun ?? (report.CurrentGridPoint == null ? new List<ParamsGridPoint>() : new List<ParamsGridPoint> { report.CurrentGridPoint });
            sb.AppendLine($"{Local.ReportWriter_NumberGridPointsForNMAnalysis} {points.Count}");
            // A reference comparison. The note appears only when a grid was searched and its first
            // entry is not the current point.
            if (report.PointsToRun != null && report.CurrentGridPoint != null && points.Count > 0 && points[0] != report.CurrentGridPoint) sb.AppendLine(Local.ReportWriter_NoteInitialGridPoint);
            sb.AppendLine(Local.ReportWriter_AnalyzedControlParametersSets);
            for (int i = 0; i < points.Count; i++)
            {
                // Points are numbered from 1. The seed comes first, then each Nelder-Mead run
                // indented beneath it.
                sb.AppendLine($"#{i + 1} seed: {Describe(points[i].Seed)}");
                points[i].NM_Runs.ForEach(r => sb.AppendLine("    " + Describe(r)));
                if (points[i].Converged) sb.AppendLine("    " + Local.ParamsGridPoint_HaltedOnNoChange);
            }
            sb.AppendLine();

            AppendVectors(sb, Local.ReportWriter_DiscardedResultsNegativeControlParams, report.NegativeResults);
            AppendVectors(sb, Local.ReportWriter_DiscardedResultsOutOfMargin, report.OutOfMarginResults);

            // Has no effect if the folder already exists.
            Directory.CreateDirectory(ReportsDir);
            var file = Path.Combine(ReportsDir, $"AutoPIV_{DateTime.Now:yyyyMMdd_HHmmss}.txt");
            File.WriteAllText(file, sb.ToString());
            return file;
        }

        /// <summary>
        /// A run without costs falls back to its ToString. A NaN jitter selects the step-response
        /// format, for example "settling 12.3 ms+, overshoot 4", where "+" marks a recording too
        /// short to show settling.
        /// </summary>
        private static string Describe(ParamsRun run)
        {
            var c = run.Costs;
            if (c == null) return run.ToString();
            var measured = double.IsNaN(c.Jitter) ? $"settling {c.SettlingTimeMs:F1} ms{(c.RecTooShort ? "+" : "")}, overshoot {c.Overshoot:F0}" : $"jitter {c.Jitter:F0}, noise {c.CurrNoisePercent:F1}%";
            // Margins are appended only when a gain margin was computed, that is, when it is not
            // NaN.
            var margins = double.IsNaN(c.GainMargin) ? "" : $", GM {c.GainMargin:F1} dB, PM {c.PhaseMargin:F1}°";
            // The cost uses five significant digits. "(met)" marks runs that met the requirements,
            // and the ConFlt value appears only when ConFltErr is set.
            return $"{run}: cost {c.TotalCost:G5}{(c.PerformanceMet ? " (met)" : "")}, {measured}{margins}{(c.ConFltErr ? $", ConFlt {c.ConFlt}" : "")}";
        }

        private static void AppendVectors(StringBuilder sb, string title, List<Vector<double>> vectors)
        {
            // Returning here for both null and empty lists keeps the heading out of the report
            // when there is nothing to list.
            if (vectors == null || vectors.Count == 0) return;
            sb.AppendLine(title);
            vectors.ForEach(v => sb.AppendLine("    " + string.Join(", ", v.Select(d => d.ToString("G6")))));
        }
    }
}
