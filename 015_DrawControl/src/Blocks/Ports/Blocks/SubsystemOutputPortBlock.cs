/*
 * Output port block placed inside a subsystem. The first time the type is used it registers the
 * "SOutPort" type in BlocksDB with one input connection point named "In1". Its Name "Out" is also
 * the prefix of the default output port names in SubsystemPortsData. Drawing, anchor tagging and
 * the double-click dialog come from BasePortBlock.
 */
using DrawControl.Blocks.Subsystem;
using MindFusion.Diagramming.Wpf;
using System.Collections.Generic;

namespace DrawControl.Blocks.Ports.Blocks
{
    public class SubsystemOutputPortBlock : OutPortBlock
    {
        public const string Type = "SOutPort";
        public const string Name = "Out";

        static SubsystemOutputPortBlock()
        {
            // Declares exactly one input port, "In1", with the help text and tooltip taken from
            // HardCodedBlocksHelpTexts.
            var blockTypeData = new BlockDataRO
            {
                Category = "Subsystems",
                HelpText = HardCodedBlocksHelpTexts.SubsystemOutPortBlockHelpText,
                InputPortsNum = 1,
                ShapeID = 10,
                Width = 7,
                Height = 2,
                Tooltip = HardCodedBlocksHelpTexts.SubsystemOutPortBlockTooltip,
                InputsPortsData = new List<InputPortDataRO>
                {
                    new InputPortDataRO{ Name = "In1" }
                },
                SupportSmartNaming = false
            };

            BlocksDB.Instance.Blocks.Add(Type, blockTypeData);
        }

        public SubsystemOutputPortBlock() { }

        /// <summary>
        /// Unlike the other port blocks, this constructor accepts only a SubsystemBlock as parent.
        /// </summary>
        public SubsystemOutputPortBlock(SubsystemBlock parent, StructureData commonData) : base(parent, commonData) { }

        public SubsystemOutputPortBlock(SubsystemOutputPortBlock other) : base(other) { }

        public override DiagramItem Clone(bool clipboard) => new SubsystemOutputPortBlock(this);
    }
}
