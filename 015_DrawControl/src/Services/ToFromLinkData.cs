/*
 * One named link: at most one ToBlock and a list of FromBlocks that share its name.
 */
using System.Collections.Generic;
using DrawControl.Blocks;

namespace DrawControl.Services
{
    public class ToFromLinkData
    {
        public string LinkName { get; set; } = "";
        public ToBlock ToBlock { get; set; }
        public List<FromBlock> FromBlocks { get; set; } = new List<FromBlock>();

        public ToFromLinkData() { }

        /// <summary>
        /// Builds a new FromBlocks list but keeps the same block objects, so changing the copy's
        /// list leaves the source's list intact.
        /// </summary>
        public ToFromLinkData(ToFromLinkData other)
        {
            LinkName = other.LinkName;
            ToBlock = other.ToBlock;
            foreach (var fromBlock in other.FromBlocks)
            {
                FromBlocks.Add(fromBlock);
            }
        }

        public ToFromLinkData(string linkName, ToBlock toBlock)
        {
            this.LinkName = linkName;
            this.ToBlock = toBlock;
        }

        public ToFromLinkData(string linkName, FromBlock fromBlock)
        {
            this.LinkName = linkName;
            this.FromBlocks.Add(fromBlock);
        }
    }
}
