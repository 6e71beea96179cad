/*
 * Input port block of a state machine, used for signal inputs. It registers a "SignalPort" type
 * under the State Machine category on first use. Its Name "SignalIn" is also the prefix of the
 * default signal port names in StateMachinePortsData. Port and anchor drawing are turned off.
 */
using DrawControl.Interfaces;
using MindFusion.Diagramming.Wpf;
using System.Windows.Media;

namespace DrawControl.Blocks.Ports.Blocks
{
    public class SignalPortBlock : InPortBlock
    {
        public const string Type = "SignalPort";
        public const string Name = "SignalIn";

        /// <summary>
        /// Adds the "SignalPort" entry to BlocksDB once per type load; no port counts are set.
        /// </summary>
        static SignalPortBlock()
        {
            BlockDataRO blockTypeData = new BlockDataRO
            {
                Category = "State Machine",
                HelpText = "",
                ShapeID = 6,
                Width = 7,
                Height = 2,
                Tooltip = "",
                SupportSmartNaming = false
            };
            BlocksDB.Instance.Blocks.Add(Type, blockTypeData);
        }

        public SignalPortBlock() { }

        public SignalPortBlock(IHierarchical parent, StructureData commonData) : base(parent, commonData) { }

        public SignalPortBlock(SignalPortBlock other) : base(other) { }

        public override DiagramItem Clone(bool clipboard) => new SignalPortBlock(this);

        /// <summary>
        /// Overrides BasePortBlock so no ports are drawn and no anchor is tagged.
        /// </summary>
        public override void DrawPorts() { }

        public override void DrawAnchorPoints(DrawingContext graphics) { }
    }
}
