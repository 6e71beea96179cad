/*
 * Shared filtering for the search scopes. Subclasses collect NormalBlocks, either alone or paired
 * with their parent hierarchical item, and pass them through the text or block-type filters here.
 * The protected helpers turn the remaining blocks into FindResultM records. Each filter has one
 * overload for plain block lists and one for (parent, block) tuples, and both follow the same
 * rules. Text matching checks the block name and the user comments through ContainsText.
 * Block-type search first requires an exact type match and then narrows by the user-defined flag.
 */
using DrawControl.Blocks;
using DrawControl.Enums;
using DrawControl.Find.Models;
using DrawControl.Interfaces;
using DrawControl.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrawControl.Find
{
    public abstract class ScopeSearchBase
    {
        public DCDiagramControlM DiagramControl { get; protected set; }
        public abstract string ScopeName { get; }

        public abstract List<FindResultM> Find(FindConfigContainer findConfig);

        /// <summary>
        /// BuiltIn keeps blocks whose AData.IsUserDefined is false, and UserDefined keeps those
        /// where it is true. Any other option returns the input list itself, not a copy.
        /// </summary>
        public List<NormalBlock> GetBlocksByTypeOption(FindTypeOptions typeOption, List<NormalBlock> blocks)
        {
            switch (typeOption)
            {
                case FindTypeOptions.BuiltIn:
                    return blocks.Where(nb => nb.AData.IsUserDefined == false).ToList();
                case FindTypeOptions.UserDefined:
                    return blocks.Where(nb => nb.AData.IsUserDefined == true).ToList();
                default:
                    return blocks;
            }
        }

        protected List<Tuple<IHierarchical, NormalBlock>> GetBlocksByTypeOption(FindTypeOptions typeOption, List<Tuple<IHierarchical, NormalBlock>> blockTuples)
        {
            switch (typeOption)
            {
                case FindTypeOptions.BuiltIn:
                    return blockTuples.Where(nb => nb.Item2.AData.IsUserDefined == false).ToList();
                case FindTypeOptions.UserDefined:
                    return blockTuples.Where(nb => nb.Item2.AData.IsUserDefined == true).ToList();
                default:
                    return blockTuples;
            }
        }


        private bool ContainsText(string source, string text, bool caseSensitive)
        {
            // A null source or search text never matches, so a search with nothing typed finds no
            // blocks. An empty search string matches every non-null source.
            if (source == null || text == null)
            {
                return false;
            }

            if (!caseSensitive)
            {
                // Both sides are lower-cased with the current culture, so "PID" finds "pid_loop"
                // here but not in the case-sensitive branch.
                return source.ToLower().Contains(text.ToLower());
            }
            else
            {
                return source.Contains(text);
            }
        }

        //Отбор и выдача блоков в соответствии с +очностью указания условия поиска
        public List<NormalBlock> GetBlocksByTextOption(FindConfigContainer findConfig, List<NormalBlock> blocks)
        {
            List<NormalBlock> blocksFiltered = new List<NormalBlock>();
            foreach (var block in blocks)
            {
                // Both predicates are computed for every block whatever the TextOption is. A
                // TextOption outside the three cases adds nothing.
                bool pred1 = ContainsText(block.SData.Name, findConfig.Text, findConfig.CaseSensitive);
                bool pred2 = ContainsText(block.SData.UserComments, findConfig.Text, findConfig.CaseSensitive);

                switch (findConfig.TextOption)
                {
                    case FindTextOptions.BlockName:
                        if (pred1)
                        {
                            blocksFiltered.Add(block);
                        }
                        break;
                    case FindTextOptions.Comment:
                        if (pred2)
                        {
                            blocksFiltered.Add(block);
                        }
                        break;
                    case FindTextOptions.All:
                        if (pred1 || pred2)
                        {
                            blocksFiltered.Add(block);
                        }
                        break;
                }
            }
            return blocksFiltered;
        }

        public List<Tuple<IHierarchical, NormalBlock>> GetBlocksByTextOption(FindConfigContainer findConfig, List<Tuple<IHierarchical, NormalBlock>> blockTuples)
        {
            List<Tuple<IHierarchical, NormalBlock>> blocksFiltered = new List<Tuple<IHierarchical, NormalBlock>>();
            foreach (var blockTuple in blockTuples)
            {
                var block = blockTuple.Item2;
                // Same rules as the list overload, but the whole tuple is kept so the result can
                // record the block's parent item.
                bool pred1 = ContainsText(block.SData.Name, findConfig.Text, findConfig.CaseSensitive);
                bool pred2 = ContainsText(block.SData.UserComments, findConfig.Text, findConfig.CaseSensitive);

                switch (findConfig.TextOption)
                {
                    case FindTextOptions.BlockName:
                        if (pred1)
                        {
                            blocksFiltered.Add(blockTuple);
                        }
                        break;
                    case FindTextOptions.Comment:
                        if (pred2)
                        {
                            blocksFiltered.Add(blockTuple);
                        }
                        break;
                    case FindTextOptions.All:
                        if (pred1 || pred2)
                        {
                            blocksFiltered.Add(blockTuple);
                        }
                        break;
                }
            }
            return blocksFiltered;
        }


        /// <summary>
        /// Lazy iterator. The scopes pass it straight to AddRange, which runs it at once. Each
        /// result carries the tree's SchemeAxis and the block's own parent as HItem.
        /// </summary>
        protected IEnumerable<FindResultM> FindByTextInScheme(FindConfigContainer findConfig, DiagramsTree diagramTree, List<Tuple<IHierarchical, NormalBlock>> allNormalBlocks)
        {
            List<Tuple<IHierarchical, NormalBlock>> foundedBlocks = GetBlocksByTextOption(findConfig, allNormalBlocks);
            foreach (var blockTuple in foundedBlocks)
            {
                yield return new FindResultM { SchemeAxis = diagramTree.SchemeAxis, Block = blockTuple.Item2, HItem = blockTuple.Item1 };
            }
        }

        protected IEnumerable<FindResultM> FindByBlockTypeInScheme(FindConfigContainer findConfig, DiagramsTree diagramsTree, List<Tuple<IHierarchical, NormalBlock>> allNormalBlocks)
        {
            // A block matches when its type equals the chosen type exactly. The library option
            // then narrows the matches by the user-defined flag.
            var foundedBlocks = allNormalBlocks.Where(nb => nb.Item2.AData.Type == findConfig.BlockType).ToList();

            // Фильтрация блоков в соответствии с TypeOption (BuiltIn/UserDefined/All)
            foundedBlocks = GetBlocksByTypeOption(findConfig.TypeOption, foundedBlocks);

            foreach (var blockTuple in foundedBlocks)
            {
                yield return new FindResultM { SchemeAxis = diagramsTree.SchemeAxis, Block = blockTuple.Item2, HItem = blockTuple.Item1 };
            }
        }
    }
}
