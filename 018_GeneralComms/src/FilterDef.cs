/*
 * Plain data for one filter: its index, display name, tooltip and the parameters it takes.
 */
using System.Collections.Generic;

namespace GeneralComms
{
    public class FilterDef
    {
        public int Index { get; set; }
        public string Name { get; set; }
        public string Tooltip { get; set; }
        public List<FilterParam> Params { get; set; }
    }
}
