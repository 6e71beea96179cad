/*
 * Output port block of a state machine that stands for a state variable. It registers a "StateVar"
 * type under the State Machine category the first time the type is used. Its Name "StateVar" is
 * also the prefix of the default output names built by StateMachinePortsData. It draws no ports or
 * anchor points.
 */
using DrawControl.Interfaces;
using MindFusion.Diagramming.Wpf;
using System.Windows.Media;

namespace DrawControl.Blocks.Ports.Blocks
{
    public class StateVariablePortBlock : OutPortBlock
    {
        public const string Type = "StateVar";
        public const string Name = "StateVar";

        /// <summary>
        /// Adds the "StateVar" entry to BlocksDB once per type load; no port counts are set.
        /// </summary>
        static StateVariablePortBlock()
        {
            BlockDataRO blockTypeData = new BlockDataRO
            {
                Category = "State Machine",
                HelpText = "",
                ShapeID = 10,
                Width = 7,
                Height = 2,
                Tooltip = "",
                SupportSmartNaming = false
            };
            BlocksDB.Instance.Blocks.Add(Type, blockTypeData);
        }

        public StateVariablePortBlock() { }

        public StateVariablePortBlock(IHierarchical parent, StructureData commonData) : base(parent, commonData) { }

        public StateVariablePortBlock(StateVariablePortBlock other) : base(other) { }

        public override DiagramItem Clone(bool clipboard) => new StateVariablePortBlock(this);

        /// <summary>
        /// Overrides BasePortBlock so no ports are drawn and no anchor is tagged.
        /// </summary>
        public override void DrawPorts() { }

        public override void DrawAnchorPoints(DrawingContext graphics) { }
    }
}
