/*
 * Flattens a hierarchical diagram tree into one list of DCCtoC_Block entries, each holding the
 * inputs that feed it, and returns that list in execution order. Convert validates the tree, then
 * ConvertIHierarchicalDCStoDCC walks each enabled hierarchy level and sends every link to one of
 * four handlers, chosen by whether each end of the link is a subsystem. The handlers follow port
 * blocks, To/From pairs and nested subsystems until both ends are normal blocks, and
 * AddOrUpdateBlock then records the input. All of this writes into the static BlocksList and reads
 * the static _CurrentDiagramsTree, so Convert must run first and calls must not overlap.
 * SortExecutionOrderAccountForGap finally orders the blocks by gap, offset and input dependencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrawControl.Blocks;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Blocks.Ports.Data;
using DrawControl.Blocks.StateMachine;
using DrawControl.Blocks.Subsystem;
using DrawControl.Enums;
using DrawControl.Interfaces;
using MindFusion.Diagramming.Wpf;
using QualaTix;
using SyvaZo.Services;
using DrawControl.Services;


namespace DrawControl.Utilities
{
    /// <summary>
    /// Static converter whose state lives in two static fields that every Convert call resets, so
    /// it holds the results of one conversion at a time.
    /// </summary>
    static class DCStoDCC
    {
        /// <summary>
        /// Collects one DCCtoC_Block per destination block ID while the tree is walked; Convert
        /// clears it, and the sort later removes dummy blocks from it in place.
        /// </summary>
        private static readonly List<DCCtoC_Block> BlocksList = new List<DCCtoC_Block>();
        /// <summary>
        /// Set by Convert and read by the handlers for the scheme axis and the SeeDisabledInputAs
        /// policy; every method below assumes it has been set.
        /// </summary>
        private static DiagramsTree _CurrentDiagramsTree;
        /// <summary>
        /// Recomputed on each access from the current tree's SchemeAxis; used only to build output
        /// variable names.
        /// </summary>
        private static int _CurrentSchemeAxisIdx => _CurrentDiagramsTree.SchemeAxis.ToAxisIdx();

        /// <summary>
        /// Runs the validation checks, prepares state machines, converts the whole tree from its
        /// root, and returns the blocks in execution order; any unresolved link, disabled-input
        /// policy error or dependency cycle surfaces as an exception.
        /// </summary>
        public static List<DCCtoC_Block> Convert(DiagramsTree diagramsTree)
        {
            _CurrentDiagramsTree = diagramsTree;
            diagramsTree.CheckForItemWithInvalidID();
            diagramsTree.CheckForBlockWithUnconnectedOutput();
            diagramsTree.CheckHierarchicalItems();
            diagramsTree.CheckToControllerBlocksParameter();
            // Validates the To/From link data for this scheme axis before any To block is resolved
            // through it in HandleNormalBlocksLink.
            ToFromMngr.Instance.GetSchemeData(_CurrentDiagramsTree.SchemeAxis).TryValidate();

            // Prepare StateMachinesBlocks for conversion
            foreach (StateMachineBlock sm in diagramsTree.GetAllBlocksOfType<StateMachineBlock>())
            {
                // Each state machine's C code is regenerated before conversion, so the code
                // reflects the diagram as it is now.
                sm.UpdateCCode();
            }

            // Clearing here keeps blocks from an earlier conversion out of this result.
            BlocksList.Clear();
            ConvertIHierarchicalDCStoDCC(diagramsTree.Root);
            PrintBlocksToOutput($"\n\n{BlocksList.Count} Input DCS blocks:", BlocksList);

            // The sort also removes dummy blocks from BlocksList itself, so after Convert the
            // static list no longer holds them.
            List<DCCtoC_Block> sortedBlocksList = SortExecutionOrderAccountForGap(BlocksList);

            PrintBlocksToOutput($"\n{sortedBlocksList.Count} Sorted DCC blocks:", sortedBlocksList);
            return sortedBlocksList;
        }

        /// <summary>
        /// Returns blocks separated by gap offset. Important to note that stable sort is used, thus order of 1ms blocks is preserved.
        /// </summary>
        public static List<List<DCCtoC_Block>> SeparateBlocksToGapGroups(List<DCCtoC_Block> blocks)
        {
            // Gap groups are runs of neighbouring blocks, so the input must already be ordered;
            // for example A, B, C where only A and B share a gap offset gives [[A, B], [C]], and a
            // later D matching A but placed after C starts a new group.
            var groups = new List<List<DCCtoC_Block>>();

            var subGroup = new List<DCCtoC_Block>();
            // The input list must not be empty, because indexing element 0 of an empty list
            // throws.
            var prevBlock = blocks[0];

            foreach (DCCtoC_Block block in blocks)
            {
                // prevBlock is moved only when a new group starts, so each block is compared with
                // the first block of its group and not with its direct predecessor.
                if (!block.SameGapOffset(prevBlock))
                {
                    // On the first pass the block equals itself, so no empty leading group is
                    // created.
                    groups.Add(subGroup);
                    subGroup = new List<DCCtoC_Block>();
                    prevBlock = block;
                }

                subGroup.Add(block);
            }

            // The last run is never closed inside the loop, so it is added here.
            groups.Add(subGroup);
            return groups;
        }

        /// <summary>
        /// Converts one hierarchy level: first its links, then its subsystems recursively, then the
        /// blocks no link added; a disabled item skips its whole subtree.
        /// </summary>
        private static void ConvertIHierarchicalDCStoDCC(IHierarchical hItem)
        {
            if (!hItem.GetRealIsEnabled())
                return;

            // Links
            foreach (DiagramLink link in hItem.DiagramM.GetLinksNotConnectedToPorts())
            {
                // Links leaving a From block are not followed here; they are reached through the
                // matching To block in HandleNormalBlocksLink.
                if (link.Origin is FromBlock) continue;

                var linkData = new LinkData(link);

                // Origin or destination is subsystem
                bool originIsSubsystem = link.Origin is SubsystemBlock;
                bool destIsSubsystem = link.Destination is SubsystemBlock;

                // Chooses a handler by whether each end is a subsystem; every handler ends by
                // calling HandleNormalBlocksLink once both ends are normal blocks.
                if (originIsSubsystem && destIsSubsystem)
                    HandleOriginAndDestIsSubsystem(linkData, link.Origin as IHierarchical, link.Destination as IHierarchical);
                else if (originIsSubsystem && !destIsSubsystem)
                    HandleOriginIsSubsystem(linkData, link.Origin as SubsystemBlock, link.Destination as IActionDataHolder);
                else if (!originIsSubsystem && destIsSubsystem)
                    HandleDestIsSubsystem(linkData, link.Origin as IActionDataHolder, link.Destination as IHierarchical);
                else
                    HandleNormalBlocksLink(linkData);
            }

            // Local Subsystems
            foreach (SubsystemBlock ss in hItem.GetAllLocalItemsOfType<SubsystemBlock>(false))
                ConvertIHierarchicalDCStoDCC(ss);

            // Local Terminators and ScopeMeters
            foreach (NormalBlock nb in hItem.DiagramM.GetAllBlocksOfType<NormalBlock>(false))
            {
                // Skipping To and From blocks here keeps them out of the output list.
                if ((nb is FromBlock) || (nb is ToBlock)) continue; // From or To blocks should be removed at ToFromMngr.Validate() and are omitted here

                // AddOrUpdateBlock only adds link destinations, so blocks that are only link
                // origins or have no links at all are added here with no inputs; the ID check
                // stops duplicates.
                if (!BlocksList.Any(b => b.ID == nb.AData.ID) && nb.GetRealIsEnabled())
                {
                    BlocksList.Add(new DCCtoC_Block(new StructureAndActionData(nb)));
                }
            }
        }

        /// <summary>
        /// Normal block --> Normal block
        /// Normal or From block --> (port --> port -->) Out port --> Normal block
        /// </summary>
        /// <param name="link">Link data</param>
        private static void HandleNormalBlocksLink(LinkData link)
        {
            // Resolves a link whose origin is a normal block, passing on through out ports or
            // To/From pairs until a normal destination is reached, and applies the disabled-block
            // policy before recording the input.
            bool destIsOutPort = link.Destination is OutPortBlock;

            if (link.Origin is FromBlock) return; // Link should have been handled by the ToBlock case

            // For a state machine destination, its inner port block at the destination anchor gets
            // the name of the origin output variable.
            if (link.Destination is StateMachineBlock sm1)
            {
                BasePortBlock portBlock = sm1.GetPortBlock(link.DestinationAnchor);
                SetConnectedBlockVarNameForPort(link.OriginAnchor, link.Origin as IActionDataHolder, portBlock);
            }

            // For a state machine origin, the inner port block at the origin anchor gets the
            // origin output variable name.
            if (link.Origin is StateMachineBlock sm2)
            {
                BasePortBlock portBlock = sm2.GetPortBlock(link.OriginAnchor);
                SetConnectedBlockVarNameForPort(link.OriginAnchor, link.Origin as IActionDataHolder, portBlock);
            }

            // Setting output port var name
            int originId = (link.Origin as IActionDataHolder).AData.ID;

            // Port blocks collected by HandleOriginIsSubsystem while tracing back out of
            // subsystems all get the final origin's output variable name.
            foreach (BasePortBlock portBlock in link.MiddlePortBlocks)
            {
                SetConnectedBlockVarNameForPort(link.OriginAnchor, link.Origin as IActionDataHolder, portBlock);
            }

            // An out port passes the signal to whatever the enclosing block's outgoing links at
            // the same port index feed; each of those becomes a new link from the same origin and
            // anchor.
            if (destIsOutPort) // scheme's output port
            {
                var destPB = link.Destination as OutPortBlock;
                IHierarchical destH = destPB.ParentH;
                BasePortData portData = destPB.PortData;

                // Outer links leaving the parent block at this port's index; none means the signal
                // stops here with only the port's variable name set.
                List<DiagramLink> links = ((DiagramNode)(destH as HierarchicalBlock)).OutgoingLinks.Where(l => l.OriginAnchor == portData.PortIndex).ToList();

                SetConnectedBlockVarNameForPort(link.OriginAnchor, link.Origin as IActionDataHolder, destPB);

                foreach (DiagramLink tmpLink in links)
                {
                    LinkData tmpLinkData = new LinkData(link.Origin, tmpLink.Destination, link.OriginAnchor, tmpLink.DestinationAnchor);
                    if (tmpLink.Destination is IHierarchical)
                        HandleDestIsSubsystem(tmpLinkData, link.Origin as NormalBlock, tmpLink.Destination as IHierarchical);
                    else if (tmpLink.Destination is NormalBlock)
                        HandleNormalBlocksLink(tmpLinkData);
                }
            }
            else if (link.Destination is ToBlock tb) // To
            {
                // A To block is replaced by every From block with the same link name, and each
                // From block's outgoing links are followed from the original origin.
                List<FromBlock> fromBlocks = ToFromMngr.Instance.GetSchemeData(_CurrentDiagramsTree.SchemeAxis).GetLinkData(tb.LinkName).FromBlocks;

                // A To with no matching From, or a From with no outgoing link, leaves the origin
                // output unresolved and stops the conversion.
                if (fromBlocks.Count == 0)
                    throw new Exception(Local.Format(Local.DCStoDCC_UnresolvedOutput, (link.Origin as BaseBlock).SData.Name));

                foreach (FromBlock fb in fromBlocks)
                {
                    if (fb.OutgoingLinks.Count == 0)
                        throw new Exception(Local.Format(Local.DCStoDCC_UnresolvedOutput, (link.Origin as BaseBlock).SData.Name));

                    foreach (DiagramLink tmpLink in fb.OutgoingLinks)
                    {
                        LinkData tmpLinkData = new LinkData(link.Origin, tmpLink.Destination, link.OriginAnchor, tmpLink.DestinationAnchor);
                        if (tmpLink.Destination is IHierarchical tmpDest)
                            HandleDestIsSubsystem(tmpLinkData, link.Origin as NormalBlock, tmpDest);
                        else
                            HandleNormalBlocksLink(tmpLinkData);
                    }
                }
            }
            else // Normal block
            {
                IActionDataHolder originBlock = link.Origin as IActionDataHolder;
                IActionDataHolder destBlock = link.Destination as IActionDataHolder;

                // GetRealIsEnabled decides each end; with both disabled the link is dropped, and
                // with one disabled the policy either throws or swaps in a built-in block.
                bool originIsEnable = (originBlock as BaseBlock).GetRealIsEnabled();
                bool destIsEnable = (destBlock as BaseBlock).GetRealIsEnabled();

                if (!originIsEnable && !destIsEnable) return;
                else if (!originIsEnable && destIsEnable)
                {
                    // With the CompilationError policy, a disabled block feeding an enabled one
                    // stops the conversion with the destination's ID.
                    if (_CurrentDiagramsTree.SeeDisabledInputAs == DisabledInputActions.CompilationError)
                        throw new Exception(Local.Format(Local.DCStoDCC_DisabledInputError, destBlock.AData.ID));

                    // replace origin with zero block
                    NormalBlock b = BuiltInBlocksFactory.CreateZeroBlock(createID: true);
                    // The zero block is created without being added to the diagram and is linked
                    // at its anchor 0 to the original destination input.
                    LinkData tmpLink = CreateTmpLink(b, destBlock as DiagramNode, 0, link.DestinationAnchor);
                    originBlock = b;
                    link = tmpLink;
                }
                else if (originIsEnable && !destIsEnable)
                {
                    if (_CurrentDiagramsTree.SeeDisabledInputAs == DisabledInputActions.CompilationError)
                        throw new Exception(Local.Format(Local.DCStoDCC_DisabledInputError, originBlock.AData.ID));

                    // replace destination with terminator block
                    NormalBlock b = BuiltInBlocksFactory.CreateTerminatorBlock(createID: true);
                    // The terminator takes the output at its anchor 0, so the enabled origin
                    // output still has a consumer.
                    LinkData tmpLink = CreateTmpLink(originBlock as DiagramNode, b, link.OriginAnchor, 0);
                    destBlock = b;
                    link = tmpLink;
                }

                // The destination anchor is the input index on the destination block; it also
                // selects the input port data used for the direct-feedthrough flag.
                int srcPortId = link.DestinationAnchor;
                // Anchors list input ports first, then outputs; for an origin with 2 inputs,
                // anchor 3 gives output id 1, the second output counted from zero.
                int outputId = CalculateOutputId(link, (originBlock as IStructureDataHolder).SData.ActualInputPortsNum);
                bool isDF = BlocksDB.Instance.Blocks[(destBlock as IStructureDataHolder).SData.Type].InputsPortsData[srcPortId].IsDirect;
                // The last argument is true when the origin is a ZeroBlock.
                AddOrUpdateBlock(originBlock, destBlock, outputId, srcPortId, isDF, link.Origin is ZeroBlock);
            }
        }

        /// <summary>
        /// Converts an origin anchor into a zero-based output index by subtracting the origin's
        /// input port count.
        /// </summary>
        private static int CalculateOutputId(LinkData linkData, int actualInputPortsNum)
        {
            return (linkData.OriginAnchor - actualInputPortsNum);
        }

        /// <summary>
        /// Keeps one DCCtoC_Block per destination ID; inputs build up in the order links are
        /// handled, and the first input creates the block.
        /// </summary>
        private static void AddOrUpdateBlock(IActionDataHolder originBlock, IActionDataHolder destBlock, int outputId, int inputId, bool isDFT, bool isZI)
        {
            DCCtoC_Input newInput = new DCCtoC_Input(new StructureAndActionData(originBlock), outputId, inputId, isDFT, isZI);

            DCCtoC_Block b = BlocksList.FirstOrDefault(block => block.ID == destBlock.AData.ID);

            // Update block
            if (b == null)
                BlocksList.Add(new DCCtoC_Block(new StructureAndActionData(destBlock), newInput));
            else
                b.Inputs.Add(newInput);
        }

        /// <summary>
        /// Normal Block ---> Subsystem block
        /// </summary>
        /// <param name="linkData">Link data</param>
        /// <param name="originBlock">Origin IActionDataHolder</param>
        /// <param name="destHItem">Destination IHierarchical</param>
        private static void HandleDestIsSubsystem(LinkData linkData, IActionDataHolder originBlock, IHierarchical destHItem)
        {
            // Follows a link into a subsystem's input port and on to every consumer inside it,
            // including nested subsystems and inputs passed straight through to an out port.
            bool originIsEnable = (originBlock as BaseBlock).GetRealIsEnabled();
            bool destIsEnable = destHItem.GetRealIsEnabled();

            // Unlike the normal-block case, a disabled destination subsystem is always replaced by
            // a terminator and never checked against the CompilationError policy.
            if (!originIsEnable && !destIsEnable) return;
            else if (!originIsEnable && destIsEnable)
            {
                if (_CurrentDiagramsTree.SeeDisabledInputAs == DisabledInputActions.CompilationError)
                    throw new Exception(Local.Format(Local.DCStoDCC_DisabledInputError, destHItem.SData.Name));

                // replace origin with zero block
                NormalBlock b = BuiltInBlocksFactory.CreateZeroBlock(createID: true);
                originBlock = b;
                // From here on the zero block is the origin, so the inner links below are fed from
                // its anchor 0.
                linkData = CreateTmpLink(originBlock as DiagramNode, destHItem as BaseBlock, 0, linkData.DestinationAnchor);
            }
            else if (originIsEnable && !destIsEnable)
            {
                // replace destination with terminator block
                NormalBlock b = BuiltInBlocksFactory.CreateTerminatorBlock(createID: true);
                // The origin output is routed to a terminator as an ordinary link and the disabled
                // subsystem is not entered.
                HandleNormalBlocksLink(CreateTmpLink(originBlock as DiagramNode, b, linkData.OriginAnchor, 0));
                return;
            }

            // Links leaving the subsystem's inner port block for this input anchor, and that port
            // block, which gets the origin output variable name.
            var links = destHItem.GetPortOutgoingLinks(linkData.DestinationAnchor);
            var portBlock = destHItem.GetPortBlock(linkData.DestinationAnchor);
            SetConnectedBlockVarNameForPort(linkData.OriginAnchor, originBlock, portBlock);

            foreach (DiagramLink tmpLink in links)
            {
                // A nested subsystem's port also gets the variable name, and the recursion goes
                // one level deeper with the same origin and origin anchor.
                if (tmpLink.Destination is IHierarchical destSubsystem)
                {
                    portBlock = destSubsystem.GetPortBlock(tmpLink.DestinationAnchor);
                    SetConnectedBlockVarNameForPort(linkData.OriginAnchor, originBlock, portBlock);
                    HandleDestIsSubsystem(CreateTmpLink(originBlock as DiagramNode, tmpLink.Destination, linkData.OriginAnchor, tmpLink.DestinationAnchor), originBlock, tmpLink.Destination as IHierarchical);
                }
                else if (tmpLink.Destination is NormalBlock)
                {
                    HandleNormalBlocksLink(CreateTmpLink(linkData.Origin, tmpLink.Destination, linkData.OriginAnchor, tmpLink.DestinationAnchor));
                }
                else if (tmpLink.Destination is BasePortBlock)
                {
                    // An inner port block as destination means an input wired straight to an out
                    // port; that port's index selects the subsystem's outer outgoing links, at
                    // least one of which must exist.
                    int portIdx = destHItem.PortsData.GetPortIndex((tmpLink.Destination as BasePortBlock).SData.Name);
                    List<DiagramLink> portSubLinks = (destHItem as BaseBlock).OutgoingLinks.Where(l => l.OriginAnchor == portIdx).ToList();
                    if (portSubLinks.Count == 0)
                        throw new Exception(Local.DCStoDCC_LinkMustHaveDestination);

                    foreach (DiagramLink l in portSubLinks)
                    {
                        if (l.Destination is IHierarchical)
                            HandleDestIsSubsystem(CreateTmpLink(originBlock as DiagramNode, l.Destination, linkData.OriginAnchor, l.DestinationAnchor), originBlock, l.Destination as IHierarchical);
                        else if (l.Destination is NormalBlock)
                            HandleNormalBlocksLink(CreateTmpLink(linkData.Origin, l.Destination, linkData.OriginAnchor, l.DestinationAnchor));
                    }
                }
            }
        }

        /// <summary>
        /// Subsystem Block --> Subsystem Block
        /// </summary>
        /// <param name="link">Link data</param>
        /// <param name="originHItem">Origin IHierarchical</param>
        /// <param name="destHItem">Destination IHierarchical</param>
        private static void HandleOriginAndDestIsSubsystem(LinkData link, IHierarchical originHItem, IHierarchical destHItem)
        {
            // Traces a subsystem-to-subsystem link backwards to its real source inside the origin
            // subsystem, then handles it as a link into the destination subsystem.
            bool originIsEnable = originHItem.GetRealIsEnabled();
            bool destIsEnable = destHItem.GetRealIsEnabled();

            if (!originIsEnable && !destIsEnable) return;
            else if (!originIsEnable && destIsEnable)
            {
                // replace origin with zero block
                NormalBlock b = BuiltInBlocksFactory.CreateZeroBlock(createID: true);
                // With a disabled origin, a zero block feeds the destination subsystem in its
                // place.
                HandleDestIsSubsystem(CreateTmpLink(b, destHItem as BaseBlock, 0, link.DestinationAnchor), b, destHItem);
                return;
            }
            else if (originIsEnable && !destIsEnable)
            {
                // replace destination with terminator block
                NormalBlock b = BuiltInBlocksFactory.CreateTerminatorBlock(createID: true);
                HandleOriginIsSubsystem(CreateTmpLink(originHItem as BaseBlock, b, link.OriginAnchor, 0), originHItem, b);
                return;
            }

            // Links reaching the origin subsystem's out port from inside; an output port has one
            // source, so only the first link is used.
            List<DiagramLink> links = originHItem.GetPortIncomingLinks(link.OriginAnchor);

            if (links.Count == 0)
                throw new Exception(Local.DCStoDCC_LinkMustHaveSource);

            DiagramLink tmpLink = links.First();

            // A nested subsystem source moves the search one level down, keeping the original
            // destination and destination anchor.
            if (tmpLink.Origin is IHierarchical origin)
                HandleOriginAndDestIsSubsystem(CreateTmpLink(tmpLink.Origin, destHItem as BaseBlock, tmpLink.OriginAnchor, link.DestinationAnchor), origin, destHItem);
            else if (tmpLink.Origin is NormalBlock)
                HandleDestIsSubsystem(CreateTmpLink(tmpLink.Origin, link.Destination, tmpLink.OriginAnchor, link.DestinationAnchor), tmpLink.Origin as NormalBlock, destHItem);
            else if (tmpLink.Origin is BasePortBlock)
            {
                // A port block source is an input of the origin subsystem passed straight to its
                // output; its index selects the outer incoming link, whose origin is traced in
                // turn.
                int portIdx = originHItem.PortsData.GetPortIndex((tmpLink.Origin as BasePortBlock).SData.Name);
                List<DiagramLink> portSubLinks = (originHItem as BaseBlock).IncomingLinks.Where(l => l.DestinationAnchor == portIdx).ToList();

                if (portSubLinks.Count == 0)
                    throw new Exception(Local.DCStoDCC_LinkMustHaveSource);

                DiagramLink l = portSubLinks.First();

                LinkData tmpLinkData = CreateTmpLink(l.Origin, destHItem as BaseBlock, l.OriginAnchor, link.DestinationAnchor);

                if (l.Origin is IHierarchical)
                    HandleOriginAndDestIsSubsystem(tmpLinkData, l.Origin as IHierarchical, destHItem);
                else if (l.Origin is NormalBlock)
                    HandleDestIsSubsystem(tmpLinkData, l.Origin as NormalBlock, destHItem);
            }

        }

        /// <summary>
        /// Sets a port block's ConnectedBlockVarName to the origin's output variable; the output
        /// number is one-based, so anchor 3 on a block with 2 inputs gives output 2.
        /// </summary>
        private static void SetConnectedBlockVarNameForPort(int originAnchor, IActionDataHolder originBlock, BasePortBlock portBlock)
        {
            int originId = originBlock.AData.ID;
            // Differs from CalculateOutputId by the added 1, because variable names count outputs
            // from one.
            int bOutPortNum = originAnchor - (originBlock as IStructureDataHolder).SData.ActualInputPortsNum + 1;
            // Built from the scheme axis index, the origin block ID and the output number, so the
            // same output always gives the same name.
            portBlock.ConnectedBlockVarName = Common.OutVar(_CurrentSchemeAxisIdx, originId, bOutPortNum);
        }

        /// <summary>
        /// Traces a link leaving a subsystem back to its source, recording the out port blocks it
        /// passes in MiddlePortBlocks so that HandleNormalBlocksLink can name them after the final
        /// source.
        /// </summary>
        private static void HandleOriginIsSubsystem(LinkData link, IHierarchical originHItem, IActionDataHolder destBlock)
        {
            bool originIsEnable = originHItem.GetRealIsEnabled();
            bool destIsEnable = (destBlock as BaseBlock).GetRealIsEnabled();

            if (!originIsEnable && !destIsEnable) return;
            else if (!originIsEnable && destIsEnable)
            {
                // With a disabled origin subsystem, a zero block feeds the destination directly
                // and nothing inside the subsystem is visited.
                NormalBlock b = BuiltInBlocksFactory.CreateZeroBlock(createID: true);
                HandleNormalBlocksLink(CreateTmpLink(b, destBlock as DiagramNode, 0, link.DestinationAnchor));
                return;
            }
            else if (originIsEnable && !destIsEnable)
            {
                // Changing destination to terminator block
                destBlock = BuiltInBlocksFactory.CreateTerminatorBlock(createID: true);
                // With a disabled destination, a terminator becomes the destination at anchor 0
                // and tracing goes on, so the source output still has a consumer.
                link = CreateTmpLink(originHItem as BaseBlock, destBlock as DiagramNode, link.OriginAnchor, 0);
            }

            List<DiagramLink> links = originHItem.GetPortIncomingLinks(link.OriginAnchor);
            BasePortBlock origPortBlock = originHItem.GetPortBlock(link.OriginAnchor);

            // A subsystem output with no internal source cannot be resolved and stops the
            // conversion.
            if (links.Count == 0)
                throw new Exception(Local.DCStoDCC_LinkMustHaveSource);

            DiagramLink tmpLink = links.First();

            if (tmpLink.Origin is IHierarchical origin)
            {
                LinkData tmpLinkData = CreateTmpLink(tmpLink.Origin, destBlock as DiagramNode, tmpLink.OriginAnchor, link.DestinationAnchor);
                // Port blocks found on this level are added ahead of those from outer levels, and
                // the list goes on down with each recursion.
                tmpLinkData.MiddlePortBlocks.Add(originHItem.GetPortBlock(link.OriginAnchor));
                tmpLinkData.MiddlePortBlocks.Add(origPortBlock);
                tmpLinkData.MiddlePortBlocks.AddRange(link.MiddlePortBlocks);
                HandleOriginIsSubsystem(tmpLinkData, origin, destBlock);
            }
            else if (tmpLink.Origin is BasePortBlock)
            {
                // An inner port block source is a subsystem input passed straight to the output;
                // the links arriving at that input, looked up by its name, give the real source.
                List<DiagramLink> portLinks = originHItem.GetPortIncomingLinks((tmpLink.Origin as BasePortBlock).SData.Name);

                if (portLinks.Count == 0)
                    throw new Exception(Local.DCStoDCC_LinkMustHaveSource);

                DiagramLink portLink = portLinks.First();

                if (portLink.Origin is IHierarchical)
                {
                    LinkData tmpLinkData = CreateTmpLink(portLink.Origin, destBlock as DiagramNode, portLink.OriginAnchor, link.DestinationAnchor);
                    tmpLinkData.MiddlePortBlocks.Add(originHItem.GetPortBlock(link.OriginAnchor));
                    tmpLinkData.MiddlePortBlocks.Add(origPortBlock);
                    tmpLinkData.MiddlePortBlocks.AddRange(link.MiddlePortBlocks);
                    HandleOriginIsSubsystem(tmpLinkData, portLink.Origin as IHierarchical, destBlock);
                }
                else if (portLink.Origin is NormalBlock)
                {
                    LinkData tmpLinkData = CreateTmpLink(portLink.Origin, destBlock as DiagramNode, portLink.OriginAnchor, link.DestinationAnchor);
                    tmpLinkData.MiddlePortBlocks.Add(originHItem.GetPortBlock(link.OriginAnchor));
                    tmpLinkData.MiddlePortBlocks.Add(origPortBlock);
                    tmpLinkData.MiddlePortBlocks.AddRange(link.MiddlePortBlocks);
                    HandleNormalBlocksLink(tmpLinkData);
                }

            }
            else if (tmpLink.Origin is NormalBlock)
            {
                // A normal block inside the subsystem is the real source; its link to the original
                // destination is handled as a normal link carrying the collected port blocks.
                LinkData tmpLinkData = CreateTmpLink(tmpLink.Origin, link.Destination, tmpLink.OriginAnchor, link.DestinationAnchor);
                tmpLinkData.MiddlePortBlocks.Add(originHItem.GetPortBlock(link.OriginAnchor));
                tmpLinkData.MiddlePortBlocks.Add(origPortBlock);
                tmpLinkData.MiddlePortBlocks.AddRange(link.MiddlePortBlocks);
                HandleNormalBlocksLink(tmpLinkData);
            }
        }

        /// <summary>
        /// Builds LinkData for a link made up for the conversion; it is not added to the diagram.
        /// </summary>
        private static LinkData CreateTmpLink(DiagramNode origin, DiagramNode dest, int originAnchor, int destAnchor)
        {
            return new LinkData(origin, dest, originAnchor, destAnchor);
        }

        private static void PrintBlocksToOutput(string who, List<DCCtoC_Block> blocks)
        {
        }

        /// <summary>
        /// Puts dummy blocks first, orders the rest by gap and then offset, splits them into gap
        /// groups, and repeatedly takes blocks whose inputs are already in the result.
        /// </summary>
        private static List<DCCtoC_Block> SortExecutionOrderAccountForGap(List<DCCtoC_Block> blocksList)
        {
            var result = new List<DCCtoC_Block>();

            if (blocksList.Count == 0) return result; // Scheme with zero blocks

            // Separate dummy blocks
            List<DCCtoC_Block> dummyBlocks = blocksList.Where(b => b.IsDummy).ToList();
            // Dummy blocks are placed at the front unsorted, so they are in the result before any
            // block that depends on them is checked.
            result.AddRange(dummyBlocks);
            blocksList.RemoveAll(b => b.IsDummy);
            if (blocksList.Count == 0) return result; // Scheme with only dummy blocks

            // Sort by ActualGap, Offset
            blocksList = blocksList.OrderBy(x => x.Data.SData.ImpliedProperties.ActualGap).ToList();
            PrintBlocksToOutput($"\n\n{blocksList.Count} Input DCS blocks by GAP (no dummies):", blocksList);
            blocksList = blocksList.OrderBy(x => x.Data.SData.ImpliedProperties.ActualOffset).ToList();
            PrintBlocksToOutput($"\n\n{blocksList.Count} Input DCS blocks by Offset (no dummies, stable sort!):", blocksList);

            // Groups are new lists, so removing blocks from them below leaves blocksList and its
            // Count unchanged for the loop condition.
            var groups = SeparateBlocksToGapGroups(blocksList);

            // important to sort groups as well
            groups.Sort((g1, g2) => g1[0].CompareTo(g2[0]));

            // Ends when every non-dummy block has joined the dummies in the result.
            while (result.Count < blocksList.Count + dummyBlocks.Count)
            {
                bool idleRun = true;

                // First, go through short gap blocks as much as possible
                for (int idx = 0; idx < groups.Count; idx++)
                {
                    List<DCCtoC_Block> subGroup = groups[idx];

                    // Earlier groups are drained as far as possible before later ones are visited
                    // in the same pass.
                    for (int i = 0; i < subGroup.Count; i++)
                    {
                        DCCtoC_Block b = subGroup[i];

                        // AllInputsResolved is checked against the blocks placed so far; a block
                        // that is not ready is retried in a later pass or after a reset.
                        if (b.AllInputsResolved(result))
                        {
                            result.Add(b);
                            subGroup.Remove(b);
                            idleRun = false;

                            // Reset the loop
                            i = -1;
                        }
                    }
                }

                // A pass that places nothing means the remaining blocks wait on each other or on
                // inputs never produced, so further passes could not finish.
                if (idleRun)
                    throw new InvalidOperationException(Local.DCStoDCC_ConversionError);
            }

            return result;
        }
    }
}
