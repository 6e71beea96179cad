/*
 * Names every element of a multi-dimensional user variable. The elements are laid out one after
 * another from a start index of a base array, row-major, with 1-based indexes in the names:
 * ParseMultiDimDefine("m", [2, 3], "AGenData", 100) maps "m[1][1]" to "AGenData[100]",
 * "m[1][3]" to "AGenData[102]" and "m[2][1]" to "AGenData[103]".
 */
using System.Collections.Generic;
using System.Text;

namespace SyvaZo.Services
{
    public class GlobalVar
    {
        public static Dictionary<string, string> ParseMultiDimDefine(string name, IList<int> dims, string baseTarget, int start)
        {
            var nameToTarget = new Dictionary<string, string>();
            var idx = new int[dims.Count];
            for (int i = 0; i < idx.Length; i++)
                idx[i] = 1;

            for (int offset = 0; ; offset++)
            {
                var element = new StringBuilder(name);
                foreach (int i in idx)
                    element.Append('[').Append(i).Append(']');
                nameToTarget.Add(element.ToString(), $"{baseTarget}[{start + offset}]");

                // next index, the last dimension running fastest
                int dim = idx.Length - 1;
                while (dim >= 0 && ++idx[dim] > dims[dim])
                    idx[dim--] = 1;
                if (dim < 0)
                    return nameToTarget;
            }
        }
    }
}
