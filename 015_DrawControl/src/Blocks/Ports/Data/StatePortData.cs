using MindFusion.Diagramming.Wpf;
using System.Xml;

namespace DrawControl.Blocks.Ports.Data
{
    public class StatePortData : OutputPortData
    {
        public StatePortData(string name, int portIndex) : base(name, portIndex) { }

        public StatePortData(string name) : base(name) { }

        public StatePortData(StatePortData other) : base(other) { }

        public override BasePortData Clone() => new StatePortData(this);

        public StatePortData(XmlElement xmlElement) : base(xmlElement) // pass it to the base constructor, which will restore its values first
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
