/*
 * Searches every NormalBlock in the current scheme's tree, each paired with its parent item, and
 * applies the text or block-type filter chosen in the config. A FindOption outside the two cases
 * yields an empty list.
 */
using DrawControl.Blocks;
using DrawControl.Find.Models;
using DrawControl.Interfaces;
using DrawControl.Models;
using System;
using System.Collections.Generic;
using DrawControl.Enums;


namespace DrawControl.Find
{
    public class ScopeSearchAllHierarchical : ScopeSearchBase
    {
        public override string ScopeName => "Overall in this Scheme";

        public ScopeSearchAllHierarchical(DCDiagramControlM diagramControl)
        {
            DiagramControl = diagramControl;
        }


        //Over all blocks of the scheme.
        public override List<FindResultM> Find(FindConfigContainer findConfig)
        {
            var findResults = new List<FindResultM>();

            DiagramsTree currentTree = DiagramControl.CurrentDiagramTree;
            // Parents come with the blocks so that a result can reopen the page that holds its
            // block.
            List<Tuple<IHierarchical, NormalBlock>> allBlocks = currentTree.GetAllBlocksOfTypeWithParent<NormalBlock>();

            //Фильтрация блоков в соответствии с FilterOption
            switch (findConfig.FindOption)
            {
                case FindOptions.Text:
                    findResults.AddRange(FindByTextInScheme(findConfig, currentTree, allBlocks));
                    break;
                case FindOptions.BlockType:
                    findResults.AddRange(FindByBlockTypeInScheme(findConfig, currentTree, allBlocks));
                    break;
            }
            return findResults;
        }
    }
}
