/*
 * Container block that hosts a state machine diagram of state blocks, state variable port blocks,
 * globals blocks and function blocks, and exposes each state variable as an output port.
 * StatesRelationManager tracks which states belong to which state variable. It is fed by
 * StateMachineDiagramM events, which must be subscribed again whenever DiagramM is replaced.
 * Helpers here produce C snippets: initial state assignments, Prev and PrevPrev declarations,
 * globals and functions. The full code comes from StateMachineCodeGenerator and validation from
 * StateMachineValidator. Persistence nests the diagram, ports, page flag and relations in one
 * StateMachineData element, and the order of its children matters when loading.
 */
using SyvaZo;
using DrawControl.BlockDialogWindows;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Blocks.Properties;
using DrawControl.BlocksLibrary;
using DrawControl.Interfaces;
using DrawControl.Models.Diagrams;
using DrawControl.Utilities;
using DrawControl.Views.Diagrams;
using MindFusion.Diagramming.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using SyvaZo.Services;

namespace DrawControl.Blocks.StateMachine
{
    /// <summary>
    /// Acts both as a block in its parent diagram and as the owner of its own StateMachineDiagramM
    /// and view, which are rebuilt on copy and load.
    /// </summary>
    public class StateMachineBlock : HierarchicalBlock, IActionDataHolder
    {
        // === PUBLIC STATIC CONSTS ===

        public const string Type = "StateMachine";


        // === PUBLIC CONSTS ===

        public const string VarStatePrevExt = "_Prev";
        /// <summary>
        /// Suffixes appended to a state variable's output variable name to form its previous and
        /// previous-previous copies in generated C.
        /// </summary>
        public const string VarStatePrevPrevExt = "_Prev_Prev";

        /// <summary>
        /// Element names inside StateMachineData. LoadFromXml expects the diagram model's saved
        /// root element to carry the name in XmlDiagramTag.
        /// </summary>
        public const string XmlStateMachineDataTag = "StateMachineData";
        public const string XmlSchemeAxisTag = "SchemeAxis";
        public const string XmlDiagramTag = "Diagram";
        public const string XmlIsPageHiddenTag = "IsPageHidden";

        public override int PortsFontSize { get => 7; }



        // === PUBLIC ARGS ===

        public ActionData AData { get; set; } = new ActionData();

        public StatesRelationMngr StatesRelationManager { get; } = new StatesRelationMngr();

        public StateMachineLabelsManager LabelsManager { get; private set; }

        /// <summary>
        /// Recomputed on every access from the local blocks, so it follows the current diagram
        /// content.
        /// </summary>
        public List<StateVariablePortBlock> StateVariableBlocks { get => GetAllLocalBlocksOfType<StateVariablePortBlock>(); }



        // === STATIC CONSTRUCTOR ===

        static StateMachineBlock()
        {
            BlockDataRO blocksToAdd = new BlockDataRO()
            {
                Category = "State Machine",
                ShapeID = 1,
                InputPortsNum = 2,
                OutputPortsNum = 1,
                Width = 14,
                Height = 10,
                Tooltip = "",
                IsPopular = true,
            };

            // The template lists 1000 port entries on each side, In1 to In1000 and Out1 to
            // Out1000, while the port counts are set to two inputs and one output.
            for (int i = 1; i <= 1000; i++)
            {
                blocksToAdd.InputsPortsData.Add(new InputPortDataRO() { Name = "In" + i, IsDirect = true });
                blocksToAdd.OutputsPortsData.Add(new OutputPortDataRO() { Name = "Out" + i });
            }

            BlocksDB.Instance.Blocks.Add(Type, blocksToAdd);
        }



        // === CTORS ===

        public StateMachineBlock() { }

        /// <summary>
        /// Order matters here: the diagram model must exist before port blocks and the default
        /// state are added. Relation events are subscribed before CreateAndAddDefaultState, so the
        /// relation it raises reaches StatesRelationManager.
        /// </summary>
        public StateMachineBlock(IHierarchical parent, ActionData aData,
            StructureData commonData, string schemeAxis, bool isRoot = false) : base(parent, commonData, schemeAxis, isRoot)
        {
            AData = aData;

            DiagramM = new StateMachineDiagramM(this);
            DiagramV = new StateMachineDiagramV(DiagramM as StateMachineDiagramM);

            PortsData = new Blocks.Ports.Data.StateMachinePortsData();
            Brush = new SolidColorBrush(Colors.Transparent);

            DrawPorts();

            // Only a non-root machine gets port blocks created inside its diagram.
            if (!IsRoot)
                DiagramM.CreateAndAddPortBlocks();

            SubscribeStateRelationEvents();
            SubscribeToPropertiesBlockEvents();

            CreateAndAddDefaultState();

            // Created after the diagram is filled; IDChanged keeps the ID label in step with
            // AData.
            LabelsManager = new StateMachineLabelsManager(this);
            AData.IDChanged += LabelsManager.SetIDLabel;
        }

        /// <summary>
        /// Adds one state at (350, 200), ties it to the first state variable block and marks it
        /// initial, so a new machine starts with a valid initial state.
        /// </summary>
        private void CreateAndAddDefaultState()
        {
            // State block and state variable block creation
            StateBlock stateBlock = BuiltInBlocksFactory.CreateStateBlock();
            DiagramM.Nodes.Add(stateBlock);
            stateBlock.Move(350, 200);

            // Takes the first state variable block, so at least one must exist at this point; an
            // empty list throws ArgumentOutOfRangeException.
            StateVariablePortBlock stateVarBlock = StateVariableBlocks[0];

            // Make the state variable the first when created
            stateBlock.StateData.RelatedStateVariableBlock = stateVarBlock;
            stateBlock.SetIsInitial(true);

            // Update relation
            (DiagramM as StateMachineDiagramM).StateRelationChanged?.Invoke(stateVarBlock, stateBlock);
            // The event is raised for any listeners, and the relation is also added directly to
            // the manager.
            StatesRelationManager.AddRelation(stateVarBlock, stateBlock);
        }

        public StateMachineBlock(StateMachineBlock other) : base(other)
        {
            AData = new ActionData(other.AData);

            DiagramM = new StateMachineDiagramM(other.DiagramM as StateMachineDiagramM, this);

            LabelsManager = new StateMachineLabelsManager(this);

            // Points the properties block at this copy before its text is refreshed.
            PropertiesBlock.ParentH = this;
            PropertiesBlock.SetTextInside();

            DiagramV = new StateMachineDiagramV(DiagramM as StateMachineDiagramM);

            PortsData = new Blocks.Ports.Data.StateMachinePortsData(other.PortsData as Blocks.Ports.Data.StateMachinePortsData);

            DrawPorts();
            SubscribeToPropertiesBlockEvents();
            SubscribeStateRelationEvents();

            LabelsManager.SetIDLabel();
            AData.IDChanged += LabelsManager.SetIDLabel;

            // Runs last, once the copied diagram holds its own state variable blocks and the
            // relation events are subscribed.
            UpdateIncorrectStatesRelation();
        }

        /// <summary>
        /// Matches each state's related variable by SData.Name among this diagram's state variable
        /// blocks, rebinds the state to the match and records the relation. States with no related
        /// variable or no matching name are left unchanged, and duplicate names bind to the first
        /// match.
        /// </summary>
        private void UpdateIncorrectStatesRelation()
        {
            foreach (StateBlock stateBlock in DiagramM.GetAllDiagramItemsOfType<StateBlock>())
            {
                StateVariablePortBlock relatedSVB = stateBlock.StateData.RelatedStateVariableBlock;
                if (relatedSVB != null)
                {
                    StateVariablePortBlock clonedSVB = DiagramM.GetAllDiagramItemsOfType<StateVariablePortBlock>()
                        .FirstOrDefault(svb => svb.SData.Name == relatedSVB.SData.Name);

                    if (clonedSVB != null)
                    {
                        stateBlock.StateData.RelatedStateVariableBlock = clonedSVB;
                        StatesRelationManager.AddRelation(clonedSVB, stateBlock);
                    }
                }
            }
        }

        private void SubscribeStateRelationEvents()
        {
            StateMachineDiagramM smd = DiagramM as StateMachineDiagramM;
            // Handlers are attached to the current DiagramM only, so this must run again whenever
            // DiagramM is replaced.
            smd.StateRelationChanged += (var, state) => StatesRelationManager.AddRelation(var, state);
            smd.StateBlockRemoved += (stateBlock) => StatesRelationManager.RemoveStateBlock(stateBlock);
            smd.StateVariableBlockRemoved += (stateVariableBlock) => StatesRelationManager.RemoveVar(stateVariableBlock);
        }

        public override string CheckIfAllPortBlocksConnected()
        {
            // Always returns an empty string in place of the base check.
            return "";
        }

        public override DiagramItem Clone(bool clipboard)
        {
            return new StateMachineBlock(this);
        }

        public void UpdateCCode()
        {
            AData.CustomCode = StateMachineCodeGenerator.Build(this);
        }

        public override Blocks.Ports.Data.BasePortData CreateInputPortDataCore(string name)
        {
            // Inputs carry signals; outputs carry state values, one per state variable, found by
            // name through GetActualOutputPortIndex.
            return new Blocks.Ports.Data.SignalPortData(name);
        }

        public override Blocks.Ports.Data.BasePortData CreateOutputPortDataCore(string name)
        {
            return new Blocks.Ports.Data.StatePortData(name);
        }

        public override void RefreshChildsDownSamplingProperties()
        {
            base.RefreshChildsDownSamplingProperties();
        }

        public override void RefreshChildsImpliedEnableState()
        {
            base.RefreshChildsImpliedEnableState();
        }

        public List<string> GetStateVarsInitCode()
        {
            List<string> code = new List<string>();
            
            foreach (StateVariablePortBlock svBlock in StateVariableBlocks)
            {
                // Only the first related state flagged initial is used; a variable with no initial
                // state emits no lines.
                StateBlock initState = StatesRelationManager.GetRelatedStateBlocks(svBlock).FirstOrDefault(sb => sb.StateData.IsInitialState);

                if (initState != null)
                {
                    int stateValue = initState.StateData.StateValue;
                    string stateName = initState.StateData.StateText;

                    // The port index is looked up by the variable's name, so the C variable name
                    // follows the port position rather than the block order.
                    int svbActualIdx = PortsData.GetActualOutputPortIndex(svBlock.SData.Name);

                    string stateVar = Common.OutVar(SchemeAxis.ToAxisIdx(), AData.ID, svbActualIdx);
                    string stateVarPrev = stateVar + StateMachineBlock.VarStatePrevExt;
                    string stateVarPrevPrev = stateVar + StateMachineBlock.VarStatePrevPrevExt;

                    // With StateValue 2, the three lines set the variable to 2 and both history
                    // copies to 3.
                    code.Add($"{stateVar} = {stateValue}; // {stateName} (Initial State)");
                    code.Add($"{stateVarPrev} = {stateVar} + 1; // + 1 to force entry code on initial state");
                    code.Add($"{stateVarPrevPrev} = {stateVar} + 1; // + 1 to force entry code on initial state");
                }
            }

            return code;
        }

        public string GetGlobalsBlocksCode()
        {
            StringBuilder code = new StringBuilder();

            // Concatenates each globals block's code on its own line, in local block order.
            foreach (GlobalsBlock globalsBlock in GetAllLocalBlocksOfType<GlobalsBlock>())
            {
                code.AppendLine(globalsBlock.GlobalsCode);
            }

            return code.ToString();
        }

        public string GetStateVarPrevDeclarationsCode()
        {
            StringBuilder code = new StringBuilder();
            
            // Declarations are emitted for every state variable, including ones without an initial
            // state, which get no assignment in GetStateVarsInitCode.
            foreach (StateVariablePortBlock StateVariableBlock in StateVariableBlocks)
            {
                int svbActualIdx = PortsData.GetActualOutputPortIndex(StateVariableBlock.SData.Name);

                string stateVar = Common.OutVar(SchemeAxis.ToAxisIdx(), AData.ID, svbActualIdx);
                string stateVarPrev = stateVar + StateMachineBlock.VarStatePrevExt;
                string stateVarPrevPrev = stateVar + StateMachineBlock.VarStatePrevPrevExt;

                // Declare Prev and PrevPrev var
                code.AppendLine("long double " + stateVarPrev + ";");
                code.AppendLine("long double " + stateVarPrevPrev + ";");
            }

            return code.ToString();
        }

        public string GetFunctionsCode()
        {
            StringBuilder code = new StringBuilder();

            foreach (FunctionBlock functionBlock in GetAllLocalBlocksOfType<FunctionBlock>())
            {
                code.AppendLine(functionBlock.FunctionCode);
            }

            return code.ToString();
        }

        public string IsValid()
        {
            return StateMachineValidator.Validate(this);
        }

        /// <summary>
        /// Delegates label handling to LabelsManager, which owns the ExecutionOrderLabel that
        /// HideExecutionOrderLabel removes.
        /// </summary>
        public void SetExecutionOrderLabel(int order)
        {
            LabelsManager.SetExecutionOrderLabel(order);
        }

        public void HideExecutionOrderLabel()
        {
            RemoveLabel(LabelsManager.ExecutionOrderLabel);
        }


        // === SAVE & LOAD ===

        public StateMachineBlock(XmlElement xmlElement, XmlPersistContext context)
        {
            // Calls the base class's LoadFromXml directly, not this class's override, so only
            // base-level data is read by this constructor.
            base.LoadFromXml(xmlElement, context);
        }

        public override void Save(XmlElement xmlElement, XmlPersistContext context)
        {
            SaveToXml(xmlElement, context);
        }

        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);

            // AData is written beside the base data, outside StateMachineData, and LoadFromXml
            // looks it up as an ActionData child element.
            AData.SaveToXml(xmlElement, context);

            XmlElement stateMachineElement = xmlElement.OwnerDocument.CreateElement(XmlStateMachineDataTag);

            context.WriteString(SchemeAxis, XmlSchemeAxisTag, stateMachineElement);

            XmlDocument diagramMXmlDocument = new XmlDocument();
            // The diagram model writes into its own XmlDocument. Its root is then imported with
            // all descendants, because XML nodes cannot be appended across documents without
            // ImportNode.
            DiagramM.SaveToXml(diagramMXmlDocument);

            XmlElement diagramMXmlElement = xmlElement.OwnerDocument.ImportNode(diagramMXmlDocument.DocumentElement, true) as XmlElement;

            stateMachineElement.AppendChild(diagramMXmlElement);

            PortsData.SaveToXml(stateMachineElement, context);

            context.WriteBool(IsPageHidden, XmlIsPageHiddenTag, stateMachineElement);

            // Written after the diagram, so that on load the state and variable blocks already
            // exist when references are resolved.
            StatesRelationManager.SaveToXml(stateMachineElement, context);

            xmlElement.AppendChild(stateMachineElement);
        }

        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);

            // If the element is missing, the current AData is kept.
            XmlElement aDataElement = xmlElement.SelectSingleNode($"{nameof(ActionData)}") as XmlElement;

            if (aDataElement != null)
            {
                AData = new ActionData(aDataElement);
            }

            XmlElement stateMachineElement = xmlElement.SelectSingleNode(XmlStateMachineDataTag) as XmlElement;

            // Children are handled in document order: the relations case needs the diagram loaded
            // first, and the page-hidden case uses the properties block found in it. Unknown
            // element names are ignored.
            foreach (XmlNode childNode in stateMachineElement.ChildNodes)
            {
                if (childNode is XmlElement el)
                {
                    switch (el.Name)
                    {
                        case XmlSchemeAxisTag:
                            SchemeAxis = el.InnerText;
                            break;

                        case XmlDiagramTag:
                            {
                                // Mirrors the save: the element is copied into a fresh document as
                                // its root, because DiagramM.LoadFromXml takes a whole document.
                                XmlDocument diagramMXmlDocument = new XmlDocument();
                                XmlNode importedDiagramMNode = diagramMXmlDocument.ImportNode(el, true);
                                diagramMXmlDocument.AppendChild(importedDiagramMNode);

                                // The parent and view are set up before loading, so loaded items
                                // attach to this block's model.
                                DiagramM = new StateMachineDiagramM();
                                DiagramM.ParentH = this;

                                DiagramV = new StateMachineDiagramV(DiagramM as StateMachineDiagramM);

                                DiagramM.LoadFromXml(diagramMXmlDocument);

                                // Every hierarchical child becomes a non-root child of this block,
                                // and ItemCreated is raised for it.
                                foreach (IHierarchical blockH in DiagramM.GetAllDiagramItemsOfType<IHierarchical>())
                                {
                                    ItemCreated?.Invoke(blockH as DiagramItem, DiagramM);
                                    blockH.ParentH = this;
                                    blockH.IsRoot = false;
                                }

                                // Update loaded PropertiesBlock to have reference of the this

                                BasePropertiesBlock propertiesBlock = DiagramM.Nodes.OfType<BasePropertiesBlock>().FirstOrDefault();
                                propertiesBlock.ParentH = this;
                                SubscribeToPropertiesBlockEvents();

                                // Update loaded StateRelationEvents to reflect actual controls of this
                                SubscribeStateRelationEvents();
                                // Update all PortBlocks to have reference of this state machine block

                                DiagramM.Nodes.OfType<BasePortBlock>().ToList().ForEach(portBlock =>
                                {
                                    portBlock.ParentH = this;
                                });
                            }
                            break;

                        case "StateMachinePortsData":
                            PortsData = new Blocks.Ports.Data.StateMachinePortsData(el);
                            break;

                        case XmlIsPageHiddenTag:
                            // Text that does not parse leaves isPageHidden false, so neither the
                            // flag nor the label is set.
                            if (bool.TryParse(el.InnerText, out bool isPageHidden))
                            {
                                SetIsPageHidden(isPageHidden);
                            }

                            if (isPageHidden)
                            {
                                PropertiesBlock.AddPageHiddenLabel();
                            }

                            break;

                        case "StatesRelationMngr":
                            {
                                StatesRelationManager.LoadFromXml(el, context);

                                List<StateVariablePortBlock> stateVariableBlocks = DiagramM.GetAllDiagramItemsOfType<StateVariablePortBlock>();
                                List<StateBlock> stateBlocks = DiagramM.GetAllDiagramItemsOfType<StateBlock>();

                                // Resolves the loaded relations to the block instances of the
                                // diagram loaded above.
                                StatesRelationManager.SetRealRefs(stateVariableBlocks, stateBlocks);
                            }
                            break;
                    }
                }
            }

            // The labels manager is built last, so it and the IDChanged handler bind to the AData
            // read above rather than the constructor's default.
            LabelsManager = new StateMachineLabelsManager(this);
            LabelsManager.SetIDLabel();
            AData.IDChanged += LabelsManager.SetIDLabel;
        }
    }
}
