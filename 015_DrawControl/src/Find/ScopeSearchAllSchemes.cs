/*
 * Runs the same text or block-type filter over each scheme's tree in turn and joins the results in
 * tree order. Each result is tagged with its own tree's SchemeAxis, which the find window uses to
 * switch scheme on double-click.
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
    public class ScopeSearchAllSchemes : ScopeSearchBase
    {
        public override string ScopeName => "Over all the Schemes";

        public ScopeSearchAllSchemes(DCDiagramControlM diagramControl)
        {
            DiagramControl = diagramControl;
        }

        //over all schemes
        public override List<FindResultM> Find(FindConfigContainer findConfig)
        {
            var findResults = new List<FindResultM>();

            foreach (DiagramsTree diagramTree in DiagramControl.DiagramsTrees)
            { 
                // Blocks are collected per tree, so parents and axes never mix between schemes.
                List<Tuple<IHierarchical, NormalBlock>> allBlocks = diagramTree.GetAllBlocksOfTypeWithParent<NormalBlock>();

                //Фильтрация блоков в соответствии с FilterOption
                switch (findConfig.FindOption)
                {
                    case FindOptions.Text:
                        findResults.AddRange(FindByTextInScheme(findConfig, diagramTree, allBlocks));
                        break;
                    case FindOptions.BlockType:
                        findResults.AddRange(FindByBlockTypeInScheme(findConfig, diagramTree, allBlocks));
                        break;
                }
            }
            return findResults;   
        }

    }
}
