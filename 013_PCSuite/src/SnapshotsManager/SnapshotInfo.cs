/*
 * Holds one snapshot's query/response pairs for a single axis, builds display text from them, and
 * turns them back into "query=response" lines, optionally refusing when a stored value conflicts
 * with a fresh reading.
 */
using SyvaZo.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PCSuite.SnapshotsManager
{
    public class SnapshotInfo
    {
        public string Name { get; }

        public string SourceTool { get; }

        public string Axis { get; }

        public DateTime CreatedAt { get; }

        public string Parameters { get; }

        public List<SyvaZoEventArgs> Queries { get; }

        public SnapshotInfo(string name, string sourceTool, List<SyvaZoEventArgs> queries)
        {
            Name = name;
            SourceTool = sourceTool;
            // queries must be non-empty; the axis is the first character of the first query's
            // MsgSent.
            Axis = queries[0].MsgSent.Substring(0, 1);
            CreatedAt = DateTime.Now;
            Queries = queries;

            StringBuilder sb = new StringBuilder();
            foreach (SyvaZoEventArgs q in queries)
            {
                // Each row drops that first character, pads to 20 columns and appends the
                // response: MsgSent "XABC" with reply "5" gives "ABC", 17 spaces, then "5".
                sb.Append(q.MsgSent.Remove(0,1).PadRight(20)).Append(q.MsgReceived).Append('\n');
            }
            Parameters = sb.ToString().TrimEnd('\n');
        }

        /// <summary>
        /// Return a line to write for every query
        /// </summary>
        public List<string> GetWriteParams()
        {
            return Queries.Select(d => d.MsgSent + "=" + d.MsgReceived).ToList();
        }

        /// <summary>
        /// If there is no difference, then return a list of line to write
        /// </summary>
        public List<string> GetWriteParamsIfNotDiff(List<SyvaZoEventArgs> toCheck, out string badParam)
        {
            badParam = "";

            List<string> ret = new List<string>();
            foreach(SyvaZoEventArgs q in Queries)
            {
                SyvaZoEventArgs foundQuery = toCheck.Find(d => d.MsgSent == q.MsgSent);

                // Queries absent from toCheck are written; those present with the same response
                // are skipped, so only missing parameters are returned.
                if(foundQuery == null)
                {
                    ret.Add(q.MsgSent + "=" + q.MsgReceived);
                }
                else if(foundQuery.MsgReceived != q.MsgReceived)
                {
                    // The first mismatch stops the scan; badParam names it without the axis
                    // character and null signals refusal.
                    badParam = foundQuery.MsgSent.Remove(0, 1);
                    return null;
                }
            }

            return ret;
        }

        public override string ToString() => $"'{Name}'; {CreatedAt}";
    }
}
