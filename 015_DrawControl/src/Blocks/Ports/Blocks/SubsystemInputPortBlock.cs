/*
 * Input port block placed inside a subsystem. On first use of the type it registers the "SInPort"
 * type under Subsystems in BlocksDB. The block itself has one output connection point named "In1".
 * Its Name "In" is also the prefix of the default input port names in SubsystemPortsData. Port
 * drawing and anchor tagging come from BasePortBlock.
 */
using DrawControl.Interfaces;
using MindFusion.Diagramming.Wpf;
using System.Collections.Generic;

namespace DrawControl.Blocks.Ports.Blocks
{
    public class SubsystemInputPortBlock : InPortBlock
    {
        public const string Type = "SInPort";
        public const string Name = "In";

        static SubsystemInputPortBlock()
        {
            // Declares exactly one output port, named "In1" from Name plus 1, with the help text
            // and tooltip taken from HardCodedBlocksHelpTexts.
            var blockTypeData = new BlockDataRO
            {
                Category = "Subsystems",
                HelpText = HardCodedBlocksHelpTexts.SubsystemInPortBlockHelpText,
                OutputPortsNum = 1,
                ShapeID = 6,
                Width = 7, 
                Height = 2,
                Tooltip = HardCodedBlocksHelpTexts.SubsystemInPortBlockTooltip,
                OutputsPortsData = new List<OutputPortDataRO>
                {
                    new OutputPortDataRO{ Name = $"{Name}1" }
                },
                SupportSmartNaming = false
            };

            BlocksDB.Instance.Blocks.Add(Type, blockTypeData);
        }

        public SubsystemInputPortBlock() { }

        public SubsystemInputPortBlock(IHierarchical parent, StructureData commonData) : base(parent, commonData) { }

        public SubsystemInputPortBlock(SubsystemInputPortBlock other) : base(other) { }

        public override DiagramItem Clone(bool clipboard) => new SubsystemInputPortBlock(this);
    }
}
