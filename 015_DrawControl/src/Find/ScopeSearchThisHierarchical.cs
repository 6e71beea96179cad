/*
 * Searches only the blocks below the current page of the current scheme, using the list-based
 * filters from ScopeSearchBase. Every result records the current page as its HItem, with that
 * page's SchemeAxis, so a double-click always returns to this page.
 */
using DrawControl.Blocks;
using DrawControl.Find.Models;
using DrawControl.Interfaces;
using DrawControl.Models;
using System.Collections.Generic;
using System.Linq;
using DrawControl.Enums;

namespace DrawControl.Find
{
    public class ScopeSearchThisHierarchical : ScopeSearchBase
    {
        public override string ScopeName => "This page";

        public ScopeSearchThisHierarchical(DCDiagramControlM diagramControl)
        {
            DiagramControl = diagramControl;
        }

        /// <summary>
        /// Over any blocks of the current Hierarchical item
        /// </summary>
        public override List<FindResultM> Find(FindConfigContainer findConfig)
        {
            var findResults = new List<FindResultM>();

            IHierarchical currentHItem = DiagramControl.CurrentDiagramTree.CurrentHItem;
            // Materialised once, and both search branches filter this same list.
            List<NormalBlock> allBlocks = currentHItem.GetAllDescendantItemsOfType<NormalBlock>().ToList();

            //Фильтрация блоков в соответствии с FilterOption
            switch (findConfig.FindOption)
            {
                case FindOptions.Text:
                    findResults.AddRange(FindByText(findConfig, currentHItem, allBlocks));
                    break;
                case FindOptions.BlockType:
                    findResults.AddRange(FindByBlockType(findConfig, currentHItem, allBlocks));
                    break;
            }
            return findResults;
        }

        private IEnumerable<FindResultM> FindByText(FindConfigContainer findConfig, IHierarchical currentHItem, List<NormalBlock> allNormalBlocks)
        {
            var foundedBlocks = GetBlocksByTextOption(findConfig, allNormalBlocks);
            foreach (var block in foundedBlocks)
            {
                // Unlike the tree-wide scopes, this records the current page rather than a parent
                // found for each block.
                yield return new FindResultM { SchemeAxis = currentHItem.SchemeAxis, Block = block, HItem = currentHItem };
            }
        }

        private IEnumerable<FindResultM> FindByBlockType(FindConfigContainer findConfig, IHierarchical currentHItem, List<NormalBlock> allNormalBlocks)
        {
            // Same two-step match as FindByBlockTypeInScheme: the exact type first, then the
            // library option.
            var foundedBlocks = allNormalBlocks.Where(nb => nb.AData.Type == findConfig.BlockType).ToList();

            // Фильтрация блоков в соответствии с TypeOption (BuiltIn/UserDefined/All)
            foundedBlocks = GetBlocksByTypeOption(findConfig.TypeOption, foundedBlocks);

            foreach (var block in foundedBlocks)
            {
                yield return new FindResultM { SchemeAxis = currentHItem.SchemeAxis, Block = block, HItem = currentHItem };
            }
        }
    }
}
