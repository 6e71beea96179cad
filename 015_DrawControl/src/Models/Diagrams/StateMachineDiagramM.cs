/*
 * Sets up the model for a state-machine diagram. It configures MindFusion so links are
 * StateMachineLink transitions that may loop back onto their own block. It fills the canvas with
 * one signal port block per parent input port and one state variable block per parent output port.
 * Cloning copies only StateMachineLink links and re-points their ends through the old-to-new node
 * map. GetAllGlobalsVariables gathers the variable names declared in the C code of every
 * GlobalsBlock into one list with no repeats.
 */
using DrawControl.Blocks;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Blocks.StateMachine;
using DrawControl.Enums;
using DrawControl.Interfaces;
using DrawControl.Links;
using MindFusion.Diagramming.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace DrawControl.Models.Diagrams
{
    public class StateMachineDiagramM : BaseDiagramM
    {
        public Action<StateVariablePortBlock, StateBlock> StateRelationChanged { get; set; }
        public Action<StateBlock> StateBlockRemoved { get; set; }
        public Action<StateVariablePortBlock> StateVariableBlockRemoved { get; set; }

        public StateMachineDiagramM() : base() { }
        public StateMachineDiagramM(IHierarchical parent) : base(parent) { }
        public StateMachineDiagramM(StateMachineDiagramM other, IHierarchical parent) : base(other, parent) { }

        //initializations
        protected override void SetGeneralProperties()
        {
            base.SetGeneralProperties();
            // Self loops are allowed so a transition can start and end on the same state block.
            AllowSelfLoops = true;
            AllowUnanchoredLinks = false;
            AllowUnconnectedLinks = false;
            AllowSplitLinks = true;
            SnapToAnchor = SnapToAnchor.OnCreateOrModify;
            AllowLinksRepeat = false;
            RouteLinks = true;
            RoundedLinksRadius = 200;

            // Sets the type the diagram builds whenever it creates a link itself, so new links
            // carry priority, condition and code.
            CustomLinkType = typeof(StateMachineLink);
        }
        protected override void SetLinksProperties()
        {
            base.SetLinksProperties();
        }
        public override void CreateAndAddPortBlocks()
        {
            // Port blocks are read from ParentH.PortsData, so the parent's port lists must be
            // filled before this is called.
            CreateAndAddSignalBlocks();
            CreateAndAddStateVariableBlocks();
        }
        protected override void CloneLinksFrom(BaseDiagramM other, Dictionary<DiagramNode, DiagramNode> oldNodesToNewNodes)
        {
            //clone links
            foreach (DiagramLink dl in other.Links)
            {
                // Links of any other type are skipped and do not appear in the cloned diagram.
                if (dl is StateMachineLink smLink)
                {
                    // Both ends must be keys in oldNodesToNewNodes, or the dictionary indexer
                    // throws KeyNotFoundException. Anchor indexes are copied as they are, so the
                    // new nodes need the same anchor layout as the old ones.
                    StateMachineLink clone = new StateMachineLink(smLink)
                    {
                        Origin = oldNodesToNewNodes[smLink.Origin],
                        Destination = oldNodesToNewNodes[smLink.Destination],
                        OriginAnchor = smLink.OriginAnchor,
                        DestinationAnchor = smLink.DestinationAnchor
                    };
                    Links.Add(clone);
                }
            }
        }

        //creations
        private void CreateAndAddSignalBlocks()
        {
            // Signal blocks form a column at x = 45, spaced 100 apart: the first at y = 195, the
            // second at 295, and so on. Zero input ports adds none.
            int count = ParentH.PortsData.InputPortsData.Count;
            for (int i = 0; i < count; i++)
            {
                double x = 45;
                double y = 95 + 100 + 100 * i;
                StructureData sData = new StructureData()
                {
                    Type = "SignalPort",
                    Name = ParentH.PortsData.InputPortsData[i].Name,
                    Color = Colors.Red,
                    DefaultName = "SignalIn"
                };
                SignalPortBlock portBlock = new SignalPortBlock(ParentH, sData);
                // Only the position is set here; width and height are kept from the block's own
                // Bounds.
                portBlock.Bounds = new Rect(x, y, ((DiagramNode)portBlock).Bounds.Width, ((DiagramNode)portBlock).Bounds.Height);
                Nodes.Add(portBlock);
            }
        }
        private void CreateAndAddStateVariableBlocks()
        {
            // State variable blocks form a second column at x = 700, on the same rows as the
            // signal column (50 + 45 + 100 = 195 for the first, then 295, 395).
            int count = ParentH.PortsData.OutputPortsData.Count;
            for (int i = 0; i < count; i++)
            {
                double x = 700;
                double y = 50 + 45 + 100 + 100 * i;
                StructureData sData = new StructureData()
                {
                    Type = "StateVar",
                    Name = ParentH.PortsData.OutputPortsData[i].Name,
                    Color = Colors.Blue,
                    DefaultName = "StateVar"
                };
                StateVariablePortBlock portBlock = new StateVariablePortBlock(ParentH, sData);
                portBlock.Bounds = new Rect(x, y, ((DiagramNode)portBlock).Bounds.Width, ((DiagramNode)portBlock).Bounds.Height);
                Nodes.Add(portBlock);
            }
        }
        public override void CreateAndAddPropertiesBlock()
        {
            Nodes.Add(new DrawControl.Blocks.Properties.StateMachinePropertiesBlock(ParentH, this));
        }

        public List<string> GetAllGlobalsVariables()
        {
            // The HashSet merges a name declared in several globals blocks into one entry; the
            // order of the returned list is not defined.
            HashSet<string> variableNames = new HashSet<string>();
            foreach (var block in GetAllBlocksOfType<GlobalsBlock>(false))
            {
                // Each block's GlobalsCode is parsed on its own, and its declared names are merged
                // into the set.
                var vars = CDeclNameExtractorTs.GetVariableNames(block.GlobalsCode);
                variableNames.UnionWith(vars);
            }
            return variableNames.ToList();
        }

        public override void SaveToXml(XmlDocument document)
        {
            base.SaveToXml(document);
        }
        public override void LoadFromXml(XmlDocument document)
        {
            base.LoadFromXml(document);
        }
    }
}
