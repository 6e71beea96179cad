/*
 * The recorded moves of an automatic PIV tuning run: how long to record, how to run one recorded
 * move, and the charts of a recording. A step-response recording starts when the reference leaves
 * the start position and lasts the motion plus twice the required settling time; a longer record
 * is asked for by a record-time factor, which widens the record gap. A minimal-jitter recording
 * starts once the move has ended and the delay before jitter has passed.
 */
using Charter;
using Charter.DataRec;
using DataRecLib;
using MotionLib.PTP;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TuningLib.PIV.AutoPIV
{
    public static class MotionHelper
    {
        public static double GetRecTimeMs(MotionView motion, double settlingMs) => motion.MotionTimeMs() + 2 * settlingMs;

        /// <summary>
        /// Runs one recorded move to the target named in moveRecParams, which is copied so the
        /// caller's list stays as it is. The timeout allows twice the record time plus 2 s.
        /// </summary>
        public static void MoveRecUpload(RequiredPerformances reqPerf, MotionView motion, List<string> moveRecParams, double recTimeFactor, string axis, MoveRecAndUpload mru)
        {
            var recParams = new List<string>(moveRecParams);
            if (recTimeFactor != 1)
            {
                var gapCmd = axis + new RecParamsResolver(1).RecGap + "=";
                int idx = recParams.FindIndex(s => s.StartsWith(gapCmd));
                if (idx >= 0)
                {
                    int gap = int.Parse(recParams[idx].Substring(gapCmd.Length));
                    recParams[idx] = gapCmd + (int)Math.Ceiling(gap * recTimeFactor);
                }
            }

            if (reqPerf.MinJitterTuning)
            {
                mru.PerformMoveRecAndUpload(axis, recParams, reqPerf.TimeToRecJitterMs * 2 + 2000, motion.MotionTimeMs() + reqPerf.DelayBeforeJitterMs, 0, 0);
                return;
            }
            mru.PerformMoveRecAndUpload(axis, recParams, GetRecTimeMs(motion, reqPerf.UserSettlingTimeMs) * recTimeFactor * 2 + 2000, 0, 0, 0);
        }

        /// <summary>
        /// Minimal jitter: position and current. Step response: position with its reference,
        /// position error, and velocity reference with current. Lines are copies whose titles
        /// start with prefix, so one recording can be charted more than once.
        /// </summary>
        public static List<ChartData> CreateChartsData(string axis, bool minJitterTuning, RecUploadResult recRes, string prefix)
        {
            var time = recRes.Lines.Find(l => l.Title == "Recording Time");
            var groups = minJitterTuning
                ? new[] { ("Position", new[] { "Pos" }), ("Current", new[] { "CurrRef" }) }
                : new[] { ("Position", new[] { "PosRef", "Pos" }), ("Position Error", new[] { "PosErr" }), ("Velocity and Current", new[] { "dPosRef", "CurrRef" }) };

            ChartLine Copy(string name)
            {
                var line = recRes.Lines.Find(l => l.Title == axis + name);
                return line == null ? null : new ChartLine { Title = prefix + line.Title, Data = line.Data };
            }

            return groups.Select((g, i) => new ChartData(g.Item1, i + 1, g.Item2.Select(Copy).Where(l => l != null).ToList(), time)).ToList();
        }

        public static void SetChartsColors(List<ChartData> charts)
        {
            foreach (var chart in charts)
            {
                for (int i = 0; i < chart.ChartLines.Count; i++) chart.ChartLines[i].Color = ChartLine.GetColor(i);
            }
        }
    }
}
