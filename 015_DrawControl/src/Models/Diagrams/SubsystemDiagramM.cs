/*
 * Sets up the model for a subsystem diagram: it allows split links but no self loops, and it draws
 * links cascading. It places one input port block per parent input port and one output port block
 * per parent output port. When the DC mode changes for this diagram's scheme axis, block mode
 * strips the status labels from status-capable blocks and turns their LED drawing off, and any
 * other mode turns the LEDs back on. OnCreatedSavedSubsystem keeps a dropped saved subsystem only
 * if the scheme still has enough free block IDs for all the blocks inside it.
 */
using DrawControl.Blocks;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Blocks.Properties;
using DrawControl.Blocks.Subsystem;
using DrawControl.Enums;
using DrawControl.Interfaces;
using DrawControl.Utilities;
using MindFusion.Diagramming.Wpf;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace DrawControl.Models.Diagrams
{
    public class SubsystemDiagramM : BaseDiagramM
    {
        public SubsystemDiagramM() : base() { }
        public SubsystemDiagramM(IHierarchical parent) : base(parent) { }
        public SubsystemDiagramM(SubsystemDiagramM other, IHierarchical parent) : base(other, parent) { }

        //initializations
        protected override void SetGeneralProperties()
        {
            base.SetGeneralProperties();
            AllowSelfLoops = false;
            AllowUnanchoredLinks = false;
            AllowUnconnectedLinks = false;
            AllowSplitLinks = true;
        }
        protected override void SetLinksProperties()
        {
            base.SetLinksProperties();
            // Cascading links run as horizontal and vertical segments.
            LinkShape = LinkShape.Cascading;
        }

        protected override void OnDCModeChanged(DCModes newMode, string schemeAxis)
        {
            base.OnDCModeChanged(newMode, schemeAxis);
            // Mode changes arrive with a scheme axis; a diagram on another axis gets only the base
            // handling.
            if (schemeAxis != SchemeAxis)
                return;
            // Only NormalBlocks flagged IsBlockWithStatus are affected by the mode switch.
            var normalBlocks = GetFilteredBlocksOfType<NormalBlock>(b => b.IsBlockWithStatus, false);
            // Block mode removes the status labels and stops LED drawing. Every other mode turns
            // LED drawing back on, but it does not add the labels back here.
            if (newMode == DCModes.Edit)
            {
                normalBlocks.ForEach(sb =>
                {
                    sb.LabelsManager.RemoveStatusLabel();
                    sb.LabelsManager.RemoveStatusLabel();
                });

                //disable the drawing of led
                normalBlocks.ForEach(sb => sb.CanDrawLed = false);
            }
            else
            {
                //enable the drawing of led
                normalBlocks.ForEach(sb => sb.CanDrawLed = true);
            }
        }

        //creations
        public override void CreateAndAddPortBlocks()
        {
            CreateAndAddInputPortBlocks();
            CreateAndAddOutputPortBlocks();
        }
        public bool OnCreatedSavedSubsystem(SubsystemBlock subsystem)
        {
            // Every NormalBlock nested anywhere inside the subsystem needs its own ID from this
            // scheme's pool.
            int numOfBlock = subsystem.GetAllDescendantItemsOfType<NormalBlock>().Count();
            int numOfFreeIDs = IDManager.Instance.GetSchemeIDManager(SchemeAxis).GetAmountOfFreeIDs();
            int numOfIDs = IDManager.Instance.GetSchemeIDManager(SchemeAxis).GetMaxNumOfIDs();
            // A subsystem that needs exactly the number of free IDs is still accepted. Example:
            // with a maximum of 100 and 10 free, a subsystem holding 12 blocks is rejected, and
            // the message reports 90 of 100 in use.
            if (numOfBlock > numOfFreeIDs)
            {
                string err = $"Cant add this subsystem to the scheme.\n" +
                             $"Scheme includes {numOfIDs - numOfFreeIDs} blocks out of maximum of {numOfIDs}.\n" +
                             $"Subsystem includes {numOfBlock} blocks.";
                ParentH.OnInfo(err);
                // A rejected subsystem is taken out of Nodes here, so callers only need to check
                // the return value.
                Nodes.Remove(subsystem);
                return false;
            }

            // RefreshIDs runs only after the capacity check has passed.
            subsystem.RefreshIDs();
            return true;
        }

        private void CreateAndAddInputPortBlocks()
        {
            // Input ports form a column at x = 45, starting at y = 195 and stepping down 100 per
            // port.
            int count = ParentH.PortsData.InputPortsData.Count;
            for (int i = 0; i < count; i++)
            {
                double x = 45;
                double y = 95 + 100 + 100 * i;
                StructureData sData = new StructureData()
                {
                    Type = "SInPort",
                    Name = ParentH.PortsData.InputPortsData[i].Name,
                    Color = Colors.Blue,
                    DefaultName = "In"
                };
                SubsystemInputPortBlock portBlock = new SubsystemInputPortBlock(ParentH, sData);
                portBlock.Bounds = new Rect(x, y, ((DiagramNode)portBlock).Bounds.Width, ((DiagramNode)portBlock).Bounds.Height);
                Nodes.Add(portBlock);
            }
        }
        private void CreateAndAddOutputPortBlocks()
        {
            int count = ParentH.PortsData.OutputPortsData.Count;
            for (int i = 0; i < count; i++)
            {
                double x = 700;
                // Output ports form a second column at x = 700, on the same rows as the inputs.
                double y = 50 + 45 + 100 + 100 * i;
                StructureData sData = new StructureData()
                {
                    Type = "SOutPort",
                    Name = ParentH.PortsData.OutputPortsData[i].Name,
                    Color = Colors.Green,
                    DefaultName = "Out"
                };
                // The as cast gives null when ParentH is not a SubsystemBlock, and that null is
                // what the port block is built with.
                SubsystemOutputPortBlock portBlock = new SubsystemOutputPortBlock(ParentH as SubsystemBlock, sData);
                portBlock.Bounds = new Rect(x, y, ((DiagramNode)portBlock).Bounds.Width, ((DiagramNode)portBlock).Bounds.Height);
                Nodes.Add(portBlock);
            }
        }
        public override void CreateAndAddPropertiesBlock()
        {
            Nodes.Add(new SubsystemPropertiesBlock(ParentH, this));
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
