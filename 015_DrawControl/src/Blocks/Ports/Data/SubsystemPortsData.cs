/*
 * Port set of a subsystem block: plain input and output ports created from the Subsystem entry in
 * BlocksDB. It saves the two port lists inside a SubsystemPortsData element. On load it discards
 * the defaults and rebuilds the lists as InputPortData and OutputPortData, keeping each port's
 * stored index.
 */
using DrawControl.Blocks.Ports.Blocks;
using MindFusion.Diagramming.Wpf;
using System.Xml;

namespace DrawControl.Blocks.Ports.Data
{
    public class SubsystemPortsData : BasePortsData
    {
        public const string XmlSubsystemPortsDataTag = "SubsystemPortsData";

        public SubsystemPortsData()
        { }
        
        public SubsystemPortsData(SubsystemPortsData other) : base(other) { }

        /// <summary>
        /// Deep copy through the BasePortsData copy constructor, which clones each port.
        /// </summary>
        public override BasePortsData Clone() => new SubsystemPortsData(this);


        /// <summary>
        /// Default inputs are named In_1, In_2, ... with indices 0 to n-1.
        /// </summary>
        protected override void CreateDefaultInputPortsData()
        {
            int inputsCount = BlocksDB.Instance.Blocks["Subsystem"].InputPortsNum;
            for (int i = 0; i < inputsCount; i++)
            {
                InputPortData inputPortData = new InputPortData($"{SubsystemInputPortBlock.Name}_{i + 1}", i);
                InputPortsData.Add(inputPortData);
            }
        }
        /// <summary>
        /// Outputs are numbered after the inputs but named from 1: with 2 inputs, Out_1 has index
        /// 2.
        /// </summary>
        protected override void CreateDefaultOutputPortsData()
        {
            int inputsCount = BlocksDB.Instance.Blocks["Subsystem"].InputPortsNum;
            int outputsCount = BlocksDB.Instance.Blocks["Subsystem"].OutputPortsNum;
            for (int i = inputsCount; i < inputsCount + outputsCount; i++)
            {
                OutputPortData outputPortData = new OutputPortData($"{SubsystemOutputPortBlock.Name}_{i - inputsCount + 1}", i);
                OutputPortsData.Add(outputPortData);
            }
        }

        /// <summary>
        /// The implicit base constructor builds the default ports first; LoadFromXml clears them.
        /// </summary>
        public SubsystemPortsData(XmlElement xmlElement)
        {
            LoadFromXml(xmlElement);
        }

        /// <summary>
        /// Wraps the base InputPortsData and OutputPortsData elements in a SubsystemPortsData
        /// element.
        /// </summary>
        public override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            XmlElement subsystemPortsDataNode = xmlElement.OwnerDocument.CreateElement(XmlSubsystemPortsDataTag);

            base.SaveToXml(subsystemPortsDataNode, context);

            xmlElement.AppendChild(subsystemPortsDataNode);
        }

        /// <summary>
        /// Reads the element whose children are InputPortsData and OutputPortsData; other children
        /// are skipped and no renumbering is done.
        /// </summary>
        public override void LoadFromXml(XmlElement xmlElement)
        {
            Clear();

            foreach (var childNode in xmlElement.ChildNodes)
            {
                XmlElement childElement = childNode as XmlElement;
                if (childElement != null)
                {
                    switch (childElement.Name)
                    {
                        case XmlInputPortsDataTag:
                            foreach (XmlNode inputPortDataNode in childElement.ChildNodes)
                            {
                                InputPortsData.Add(new InputPortData(inputPortDataNode as XmlElement));
                            }
                            break;

                        case XmlOutputPortsDataTag:
                            foreach (XmlNode outputPortDataNode in childElement.ChildNodes)
                            {
                                OutputPortsData.Add(new OutputPortData(outputPortDataNode as XmlElement));
                            }
                            break;
                    }
                }
            }
        }
    }
}
