/*
 * Output-side port data with the base Name and RealPortIndex format only. BasePortsData puts any
 * port that is not an InputPortData into the output list, so this type and its subclasses stay on
 * the output side when they are added, removed or cloned.
 */
using MindFusion.Diagramming.Wpf;
using System.Xml;

namespace DrawControl.Blocks.Ports.Data
{
    public class OutputPortData : BasePortData
    {
        public OutputPortData(string name, int portIndex) : base(name, portIndex) { }

        public OutputPortData(string name) : base(name) { }

        public OutputPortData(OutputPortData other) : base(other) { }

        /// <summary>
        /// Returns an OutputPortData so that a cloned port stays on the output side.
        /// </summary>
        public override BasePortData Clone() => new OutputPortData(this);

        /// <summary>
        /// The base constructor has already filled Name and PortIndex from the PortData element
        /// when this body runs.
        /// </summary>
        public OutputPortData(XmlElement xmlElement) : base(xmlElement) // pass it to the base constructor, which will restore its values first
        {
            // only then load derived props
            LoadFromXml(xmlElement);
        }

        public override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            // may save something in a derived class
        }

        private void LoadFromXml(XmlElement xmlElement)
        {
            // may load something in a derived class
        }
    }
}
