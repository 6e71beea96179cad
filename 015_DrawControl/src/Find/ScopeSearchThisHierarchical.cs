/*
 * Searches only the blocks on and below the current page of the current scheme, using the
 * (parent, block) filters from ScopeSearchBase. Every result records the page that holds its block
 * as its HItem, with the current page's SchemeAxis, so a double-click opens that page.
 */
using DrawControl.Blocks;
using DrawControl.Find.Models;
using DrawControl.Interfaces;
using DrawControl.Models;
using System;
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
            List<Tuple<IHierarchical, NormalBlock>> allBlocks = currentHItem.GetAllDescendantDiagramsM().SelectMany(d => d.GetAllBlocksOfTypeWithParent<NormalBlock>()).ToList();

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

        private IEnumerable<FindResultM> FindByText(FindConfigContainer findConfig, IHierarchical currentHItem, List<Tuple<IHierarchical, NormalBlock>> allNormalBlocks)
        {
            var foundedBlocks = GetBlocksByTextOption(findConfig, allNormalBlocks);
            foreach (var blockTuple in foundedBlocks)
            {
                // Like the tree-wide scopes, this records the page that holds each block.
                yield return new FindResultM { SchemeAxis = currentHItem.SchemeAxis, Block = blockTuple.Item2, HItem = blockTuple.Item1 };
            }
        }

        private IEnumerable<FindResultM> FindByBlockType(FindConfigContainer findConfig, IHierarchical currentHItem, List<Tuple<IHierarchical, NormalBlock>> allNormalBlocks)
        {
            // Same two-step match as FindByBlockTypeInScheme: the exact type first, then the
            // library option.
            var foundedBlocks = allNormalBlocks.Where(nb => nb.Item2.AData.Type == findConfig.BlockType).ToList();

            // Фильтрация блоков в соответствии с TypeOption (BuiltIn/UserDefined/All)
            foundedBlocks = GetBlocksByTypeOption(findConfig.TypeOption, foundedBlocks);

            foreach (var blockTuple in foundedBlocks)
            {
                yield return new FindResultM { SchemeAxis = currentHItem.SchemeAxis, Block = blockTuple.Item2, HItem = blockTuple.Item1 };
            }
        }
    }
}
