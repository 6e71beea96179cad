/*
 * Signal port data for state-machine inputs. It derives from InputPortData, so BasePortsData
 * treats it as an input. StateMachinePortsData creates it both for default ports and for every
 * input entry it loads from XML. It adds no fields and keeps the base XML format.
 */
using MindFusion.Diagramming.Wpf;
using System.Xml;

namespace DrawControl.Blocks.Ports.Data
{
    public class SignalPortData : InputPortData
    {
        public SignalPortData(string name, int portIndex) : base(name, portIndex) { }

        public SignalPortData(string name) : base(name) { }

        public SignalPortData(SignalPortData other) : base(other) { }

        /// <summary>
        /// Returns a SignalPortData so the subtype survives BasePortsData's deep copy.
        /// </summary>
        public override BasePortData Clone() => new SignalPortData(this);

        /// <summary>
        /// The constructor chain runs the BasePortData, InputPortData and SignalPortData loaders in
        /// that order, all on the same element.
        /// </summary>
        public SignalPortData(XmlElement xmlElement) : base(xmlElement) // pass it to the base constructor, which will restore its values first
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
