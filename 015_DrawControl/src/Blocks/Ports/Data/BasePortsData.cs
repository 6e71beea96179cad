/*
 * Holds a block's input and output port lists and keeps one index numbering over both: inputs take
 * 0..n-1 and outputs follow from n. Subclasses build the default ports, decide which concrete port
 * types are created on load, and wrap the XML in their own element. Ports are added, removed or
 * reordered through methods that renumber afterwards, so the index always matches list position.
 * Name and index lookups search inputs first, then outputs.
 */
using MindFusion.Diagramming.Wpf;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace DrawControl.Blocks.Ports.Data
{
    public abstract class BasePortsData
    {
        public const string XmlInputPortsDataTag = "InputPortsData";
        public const string XmlOutputPortsDataTag = "OutputPortsData";

        public List<BasePortData> InputPortsData { get; protected set; } = new List<BasePortData>();
        public List<BasePortData> OutputPortsData { get; protected set; } = new List<BasePortData>();

        /// <summary>
        /// Builds a new combined list on every access, inputs before outputs, so lookups see inputs
        /// first.
        /// </summary>
        private List<BasePortData> AllPorts => InputPortsData.Concat(OutputPortsData).ToList();

        /// <summary>
        /// The abstract default builders are called from here, so they run before any subclass
        /// constructor body and may rely only on static data.
        /// </summary>
        public BasePortsData()
        {
            CreateDefaultInputPortsData();
            CreateDefaultOutputPortsData();
        }

        /// <summary>
        /// Deep copy: each port is cloned, so editing the copy never changes the original's port
        /// objects.
        /// </summary>
        public BasePortsData(BasePortsData other)
        {
            InputPortsData = other.InputPortsData.Select(p => p.Clone()).ToList();
            OutputPortsData = other.OutputPortsData.Select(p => p.Clone()).ToList();
        }

        public abstract BasePortsData Clone();

        protected abstract void CreateDefaultInputPortsData();

        protected abstract void CreateDefaultOutputPortsData();

        public void Clear()
        {
            InputPortsData.Clear();
            OutputPortsData.Clear();
        }

        public bool IsInputPort(string name) => InputPortsData.Any(ipd => ipd.Name == name);

        /// <summary>
        /// Takes the given lists themselves, not copies, and renumbers the ports to match their new
        /// order.
        /// </summary>
        public void RefreshPortsOrder(List<BasePortData> inputPortsData, List<BasePortData> outputPortsData)
        {
            this.InputPortsData = inputPortsData;
            this.OutputPortsData = outputPortsData;
            RefreshPortsIndex();
        }

        /// <summary>
        /// Example: 2 inputs and 3 outputs give input indices 0 and 1 and output indices 2, 3 and
        /// 4.
        /// </summary>
        public void RefreshPortsIndex()
        {
            for (var i = 0; i < InputPortsData.Count; i++)
            {
                InputPortsData[i].PortIndex = i;
            }

            for (var i = 0; i < OutputPortsData.Count; i++)
            {
                OutputPortsData[i].PortIndex = InputPortsData.Count + i;
            }
        }

        public virtual void AddPortData(BasePortData portData)
        {
            // Any port that is not an InputPortData (or a subclass such as SignalPortData) goes to
            // the output list.
            bool isInputPort = portData is InputPortData;
            if (isInputPort)
            {
                portData.PortIndex = InputPortsData.Count;
            }
            else
            {
                portData.PortIndex = InputPortsData.Count + OutputPortsData.Count;
            }

            if (isInputPort)
            {
                InputPortsData.Add(portData);
            }
            else
            {
                OutputPortsData.Add(portData);
            }

            // Renumbers every port, so the index set above is only provisional and the final index
            // always equals list position.
            RefreshPortsIndex();
        }

        /// <summary>
        /// Removal matches by reference, and every later port shifts down by one.
        /// </summary>
        public virtual void RemovePortData(BasePortData portData)
        {
            if (portData is InputPortData)
            {
                InputPortsData.Remove(portData);
            }
            else
            {
                OutputPortsData.Remove(portData);
            }
            RefreshPortsIndex();
        }

        /// <summary>
        /// Returns the first port with that name, inputs first, or null; names are not checked for
        /// uniqueness.
        /// </summary>
        public BasePortData GetPortData(string name) => AllPorts.FirstOrDefault(pd => pd.Name == name);

        /// <summary>
        /// Gives an empty string, not null, when no port has that index.
        /// </summary>
        public string GetPortName(int index) => AllPorts.FirstOrDefault(pd => pd.PortIndex == index)?.Name ?? "";

        /// <summary>
        /// Gives -1 when no port has that name.
        /// </summary>
        public int GetPortIndex(string name) => AllPorts.FirstOrDefault(pd => pd.Name == name)?.PortIndex ?? -1;

        /// <summary>
        /// Converts a port name into a one-based position among the outputs only. Example: with 2
        /// inputs, an output at raw index 3 gives 3 - 2 + 1 = 2. Unknown names and input names both
        /// give -1.
        /// </summary>
        public int GetActualOutputPortIndex(string outputPortName)
        {
            int rawOutputPortIndex = GetPortIndex(outputPortName);
            if (rawOutputPortIndex < 0)
            {
                return -1;
            }

            int inputsCount = InputPortsData.Count;
            if (rawOutputPortIndex < inputsCount)
            {
                return -1;
            }

            return rawOutputPortIndex - inputsCount + 1;  // one-based
        }

        /// <summary>
        /// Writes an InputPortsData element, then an OutputPortsData element, into the given
        /// parent. Each port writes its own PortData child, including its stored index.
        /// </summary>
        public virtual void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            XmlElement inputPortsDataNode = xmlElement.OwnerDocument.CreateElement(XmlInputPortsDataTag);
            foreach (var inputPortData in InputPortsData)
            {
                inputPortData.SaveToXml(inputPortsDataNode, context);
            }

            xmlElement.AppendChild(inputPortsDataNode);

            XmlElement outputPortsDataNode = xmlElement.OwnerDocument.CreateElement(XmlOutputPortsDataTag);
            foreach (var outputPortData in OutputPortsData)
            {
                outputPortData.SaveToXml(outputPortsDataNode, context);
            }

            xmlElement.AppendChild(outputPortsDataNode);
        }

        /// <summary>
        /// Subclasses read back the two list elements and choose the concrete port type for each
        /// entry.
        /// </summary>
        public abstract void LoadFromXml(XmlElement xmlElement);
    }
}
