/*
 * State-machine output port block that shows a signal parameter name as its text. On type load it
 * registers a "SignalOut" entry in BlocksDB. The name is kept normalized when set through
 * SetSignalParameterName, and it is saved and loaded in the block XML. It draws no ports or anchor
 * points, and double-clicking opens a dialog bound to the state-machine diagram model.
 */
using DrawControl.BlockDialogWindows;
using DrawControl.Interfaces;
using DrawControl.Models.Diagrams;
using DrawControl.Views.Diagrams;
using MindFusion.Diagramming.Wpf;
using System.Windows.Media;
using System.Xml;

namespace DrawControl.Blocks.Ports.Blocks
{
    public class SignalOutPortBlock : OutPortBlock
    {
        public const string Type = "SignalOut";
        public const string Name = "SignalOut";

        /// <summary>
        /// Shown and stored when no parameter name is set.
        /// </summary>
        const string DefaultParamName = "N/A";

        private const string XmlSignalParameterNameTag = "SignalParameterName";

        public string SignalParameterName { get; private set; } = DefaultParamName;

        /// <summary>
        /// Runs once, before the type's first use, and adds the "SignalOut" entry to BlocksDB.
        /// </summary>
        static SignalOutPortBlock()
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

        public SignalOutPortBlock() { }

        public SignalOutPortBlock(IHierarchical parent, StructureData commonData) : base(parent, commonData) { }

        /// <summary>
        /// Copies the parameter name, then rebuilds Text from it.
        /// </summary>
        public SignalOutPortBlock(SignalOutPortBlock other) : base(other)
        {
            SignalParameterName = other.SignalParameterName;

            SetTextInside();
        }

        public override DiagramItem Clone(bool clipboard) => new SignalOutPortBlock(this);

        /// <summary>
        /// Null or blank input becomes "N/A", and other input is trimmed: "  speed " becomes
        /// "speed". An unchanged value returns early without a redraw.
        /// </summary>
        public void SetSignalParameterName(string name)
        {
            var normalized = string.IsNullOrWhiteSpace(name) ? DefaultParamName : name.Trim();
            if (normalized == SignalParameterName)
            {
                return;
            }

            SignalParameterName = normalized;
            SetTextInside();
            ForceRedraw();
        }

        protected override void SetTextInside()
        {
            Text = SignalParameterName ?? DefaultParamName;
        }

        /// <summary>
        /// Overrides BasePortBlock so no ports are drawn and no anchor is tagged.
        /// </summary>
        public override void DrawPorts() { }

        public override void DrawAnchorPoints(DrawingContext graphics) { }

        public override void OnDoubleClick(BaseDiagramV diagramV)
        {
            // The `as` cast gives null when the diagram model is not a StateMachineDiagramM.
            SignalOutPortBlockDialogWnd doubleClick = new SignalOutPortBlockDialogWnd(this, PortData, diagramV.DiagramM as StateMachineDiagramM);
            doubleClick.ShowDialog();
        }

        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            // Written after the base block data, under the SignalParameterName tag.
            context.WriteString(SignalParameterName, XmlSignalParameterNameTag, xmlElement);
        }

        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            // Assigns the stored value directly, without the trimming and "N/A" fallback that
            // SetSignalParameterName applies.
            SignalParameterName = context.ReadString(XmlSignalParameterNameTag, xmlElement);
        }
    }
}
