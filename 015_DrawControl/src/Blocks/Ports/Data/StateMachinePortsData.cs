/*
 * Port set of a state-machine block: its inputs are signal ports and its outputs are
 * state-variable ports. It builds default ports from the StateMachine entry in BlocksDB and saves
 * inside a StateMachinePortsData element. On load, every input becomes a SignalPortData and every
 * output a StatePortData. It also maps each user-visible port name to a generated code name
 * derived from PortIndex.
 */
using DrawControl.Blocks.Ports.Blocks;
using MindFusion.Diagramming.Wpf;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace DrawControl.Blocks.Ports.Data
{
    public class StateMachinePortsData : BasePortsData
    {
        public const string XmlStateMachinePortsDataTag = "StateMachinePortsData";

        public StateMachinePortsData()
        { }

        public StateMachinePortsData(StateMachinePortsData other) : base(other) { }

        /// <summary>
        /// Deep copy through the BasePortsData copy constructor, which clones each port.
        /// </summary>
        public override BasePortsData Clone() => new StateMachinePortsData(this);

        /// <summary>
        /// get the dictionary of "port name - port code name"
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetSignalPortNamesToRealNames() => InputPortsData.ToDictionary(ipd => ipd.Name, ip => $"_{ExpressionAnalysisHelper.InputStr}{ip.PortIndex + 1}");

        /// <summary>
        /// get the dictionary of "state parameter(variable) name - parameter code name"
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetStateVariableNamesToRealNames()
        {
            // Output code numbers restart at 1 after the inputs. Example: with 2 inputs, the
            // output at index 2 gets suffix 1. ToDictionary throws if two ports share a name.
            int inputsCount = InputPortsData.Count;
            return OutputPortsData.ToDictionary(opd => opd.Name, op => $"_{ExpressionAnalysisHelper.OutputStr}{op.PortIndex - inputsCount + 1}");
        }

        protected override void CreateDefaultInputPortsData()
        {
            // Default inputs are named SignalIn_1, SignalIn_2, ... with indices 0 to n-1.
            int inputsCount = BlocksDB.Instance.Blocks["StateMachine"].InputPortsNum;
            for (int i = 0; i < inputsCount; i++)
            {
                SignalPortData signalPortData = new SignalPortData($"{SignalPortBlock.Name}_{i + 1}", i);
                InputPortsData.Add(signalPortData);
            }
        }
        protected override void CreateDefaultOutputPortsData()
        {
            // Output indices start right after the inputs; names restart at 1, for example
            // StateVar_1 at index 2 when there are 2 inputs.
            int inputsCount = BlocksDB.Instance.Blocks["StateMachine"].InputPortsNum;
            int outputsCount = BlocksDB.Instance.Blocks["StateMachine"].OutputPortsNum;
            for (int i = inputsCount; i < inputsCount + outputsCount; i++)
            {
                StatePortData statePortData = new StatePortData($"{StateVariablePortBlock.Name}_{i - inputsCount + 1}", i);
                OutputPortsData.Add(statePortData);
            }
        }

        /// <summary>
        /// The implicit base constructor first builds the default ports; LoadFromXml then clears
        /// them before reading.
        /// </summary>
        public StateMachinePortsData(XmlElement xmlElement)
        {
            LoadFromXml(xmlElement);
        }

        /// <summary>
        /// Nests the base InputPortsData and OutputPortsData elements inside a
        /// StateMachinePortsData element.
        /// </summary>
        public override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            XmlElement statePortsDataNode = xmlElement.OwnerDocument.CreateElement(XmlStateMachinePortsDataTag);

            base.SaveToXml(statePortsDataNode, context);

            xmlElement.AppendChild(statePortsDataNode);
        }

        /// <summary>
        /// Expects the element whose children are InputPortsData and OutputPortsData. The stored
        /// indices are kept as read, with no renumbering.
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
                                InputPortsData.Add(new SignalPortData(inputPortDataNode as XmlElement));
                            }
                            break;

                        case XmlOutputPortsDataTag:
                            foreach (XmlNode outputPortDataNode in childElement.ChildNodes)
                            {
                                OutputPortsData.Add(new StatePortData(outputPortDataNode as XmlElement));
                            }
                            break;
                    }
                }
            }
        }
    }
}
