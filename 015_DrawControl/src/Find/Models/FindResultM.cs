/*
 * One search hit. The scheme axis picks the tree to check and switch to, the hierarchical item is
 * the page to open and whose view is scrolled, and the block is the one centred and blinked.
 */
using DrawControl.Interfaces;

namespace DrawControl.Find.Models
{
    public class FindResultM
    {
        //Which scheme a block where it found is placed?
        public string SchemeAxis { get; set; }

        //Which HItem this block belongs to?
        public IHierarchical HItem { get; set; }

        //The block found
        public Blocks.NormalBlock Block { get; set; }

        public FindResultM() { }

        public FindResultM(string schemeAxis, IHierarchical hItem, Blocks.NormalBlock block)
        {
            SchemeAxis = schemeAxis;
            HItem = hItem;
            Block = block;
        }
    }
}
