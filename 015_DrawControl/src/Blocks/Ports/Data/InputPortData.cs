/*
 * Input-side port data: it adds no fields to BasePortData, so it saves and loads exactly the base
 * Name and RealPortIndex format. Its runtime type alone makes BasePortsData.AddPortData and
 * RemovePortData place it in the input list.
 */
using MindFusion.Diagramming.Wpf;
using System.Xml;

namespace DrawControl.Blocks.Ports.Data
{
    public class InputPortData : BasePortData
    {
        public InputPortData(string name, int portIndex) : base(name, portIndex) { }

        public InputPortData(string name) : base(name) { }

        public InputPortData(InputPortData other) : base(other) { }

        /// <summary>
        /// Returns an InputPortData so that a cloned port stays on the input side.
        /// </summary>
        public override BasePortData Clone() => new InputPortData(this);

        /// <summary>
        /// The base constructor has already filled Name and PortIndex from the PortData element
        /// when this body runs.
        /// </summary>
        public InputPortData(XmlElement xmlElement) : base(xmlElement) // pass it to the base constructor, which will restore its values first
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
