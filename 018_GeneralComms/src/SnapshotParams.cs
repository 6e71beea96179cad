/*
 * Gathers a list of parameter names with no case-insensitive duplicates, which pages implementing
 * ISnapshotPage append to, and hands it out with an axis prefix on each name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GeneralComms
{
    public interface ISnapshotPage
    {
        void AppendSnapshotParams(SnapshotParams p);
    }

    public class SnapshotParams
    {
        public List<string> Parameters { get; } = new List<string>();

        public bool ParamsExist => Parameters.Count > 0;

        public string ToolNote { get; set; }

        public void AppendParams(IEnumerable<string> p)
        {
            if (p == null) return;

            foreach (var param in p)
            {
                // The first spelling wins: "motoron" is skipped when "MotorOn" is already present.
                if (Parameters.Find(d => d.Equals(param, StringComparison.InvariantCultureIgnoreCase)) == null)
                    Parameters.Add(param);
            }
        }



        public void AppendParams(List<MsgToControlArgs> p)
        {
            if (p == null) return;

            foreach (var mtca in p)
            {
                // Entries flagged DontDownload are left out of the snapshot.
                if (mtca.DontDownload) continue;
                if (Parameters.Find(d => d.Equals(mtca.Message, StringComparison.InvariantCultureIgnoreCase)) == null)
                    Parameters.Add(mtca.Message);
            }

        }

        /// <summary>
        /// Prefixes each name, so axis "A" turns "MotorOn" into "AMotorOn"; the stored list is left
        /// unchanged.
        /// </summary>
        public List<string> GetParameters(string axis) => Parameters.Select(d => axis + d).ToList();
    }
}
