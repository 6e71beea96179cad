/*
 * Represents one state in a state machine diagram. It holds a StateBlockData with three code
 * containers, each flagged for entry, during or exit, and turns them into C code. GetCCodeSummary
 * combines all phases into AData.CustomCode. GetEntryCCode, GetDuringCCode and GetExitCCode each
 * build one phase and rewrite every _ParamN placeholder into an indexed gldDrawParams access for a
 * given scheme. The displayed text follows the related state variable, the state text and the
 * initial flag, and is refreshed through RelatedStateVariableChanged, which must be subscribed
 * again whenever StateData is replaced. Outgoing StateMachineLink priorities are handed out as the
 * lowest unused positive number.
 */
using DrawControl.BlockDialogWindows;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.BlocksLibrary;
using DrawControl.Interfaces;
using DrawControl.Links;
using DrawControl.Models.Diagrams;
using DrawControl.Utilities;
using DrawControl.Views.Diagrams;
using MindFusion.Diagramming.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

namespace DrawControl.Blocks.StateMachine
{
    /// <summary>
    /// Drawn as an ellipse with no visible ports and no execution order label; links attach through
    /// the anchor pattern built in BuildFourSideInOut.
    /// </summary>
    public class StateBlock : NormalBlock
    {
        public const string Type = "State";

        public new const string Name = Type;

        public StateBlockData StateData { get; private set; }

        static StateBlock()
        {
            // Template added to the shared BlocksDB when the type is first used;
            // ParametersIsOfTypeExpression matches the ExpressionBlockParamData entries that
            // SetNewNumOfParams creates.
            BlockDataRO blocksToAdd = new BlockDataRO()
            {
                Category = "State Machine",
                Width = 6,
                Height = 6,
                Tooltip = "",
                HelpText = "",
                ShapeID = 4,
                OutputPortsNum = 2, // Do not change
                InputPortsNum = 2,  // Do not change
                CCodeCanChange = true,
                SupportSmartNaming = false,
                SupportOutputValuesDisplay = false,
                ParametersIsOfTypeExpression = true,
            };
            

            BlocksDB.Instance.Blocks.Add(Name, blocksToAdd);
        }

        public StateBlock() { }

        /// <summary>
        /// A new state starts with each container bound to one phase: Code1 to entry, Code2 to
        /// during, Code3 to exit. The flags are separate bools, so a container may later serve
        /// several phases or none.
        /// </summary>
        public StateBlock(ActionData normalData, StructureData commonData) : base(new Diagram(), normalData, commonData)
        {
            AnchorPattern = BuildFourSideInOut();

            StateData = new StateBlockData();

            StateData.Code1.OnEntry = true;
            StateData.Code2.OnDuring = true;
            StateData.Code3.OnExit = true;

            // The handler is bound to this StateData instance only, so every path that assigns a
            // new StateData attaches it again.
            StateData.RelatedStateVariableChanged += () => { SetTextInside(); };

            UpdateCCode();
            SetTextInside();
        }

        /// <summary>
        /// The handler is attached to the copy's own StateData, so the copy redraws itself rather
        /// than the original.
        /// </summary>
        public StateBlock(StateBlock other) : base(other)
        {
            AnchorPattern = BuildFourSideInOut();

            StateData = new StateBlockData(other.StateData);

            StateData.RelatedStateVariableChanged += () => { SetTextInside(); };

            UpdateCCode();
        }

        public override DiagramItem Clone(bool clipboard)
        {
            return new StateBlock(this);
        }

        public void UpdateCCode()
        {
            
            // The summary lists all phases for display; scheme-specific code with parameter access
            // comes from the Get...CCode methods instead.
            AData.CustomCode = GetCCodeSummary(StateData.Code1, StateData.Code2, StateData.Code3);
        }

        /// <summary>
        /// States show no execution order label, so both label hooks stay empty.
        /// </summary>
        public override void SetExecutionOrderLabel(int order)
        {
            // Nothing
        }

        public override void HideExecutionOrderLabel()
        {
            // Nothing
        }

        // Common logic for generating Entry / During / Exit code
        private string GeneratePhaseCode(int schemeIdx, string phaseName, Func<StateBlockCodeContainer, bool> selector)
        {
            // 1. Build base code via BuildPhaseCode
            string result = BuildPhaseCode(phaseName, selector);
            // Width of each block's parameter slice: the connected value from the identity
            // container, otherwise 30.
            int paramsPerBlock = SyvaZo.CommAPIWrapper.Instance.IsConnected ? SyvaZo.CommAPIWrapper.IdentityContainer.DrawMaxParamsPerBlocks : 30;
            int blockID = AData.ID; // cache

            // 2. Find ALL occurrences of ParamN
            foreach (Match match in DCCtoC_Block.ParamN_Regex.Matches(result))
            {
                // Extract the numeric part N
                int paramN = DCCtoC_Block.TryGetVal(match.Groups[1].Value, $"Parameter", paramsPerBlock);
                // Only the letter N is replaced, so paramN 2 gives the placeholder "_Param2".
                string fullPlaceholder = "_ParamN".Replace("N", paramN.ToString());

                // 3. Construct replacement code per scheme
                int paramIdx = (blockID - 1) * paramsPerBlock + paramN;
                // Blocks occupy consecutive slices of paramsPerBlock entries. For example, block
                // ID 3 with 30 per block and _Param2 gives (3 - 1) * 30 + 2 = 62, which becomes
                // gldDrawParams[scheme][62].
                string genCode = $"gldDrawParams[{DCCtoC_Defines.DEF_SCHEME(schemeIdx)}][{paramIdx}]";

                // 4. Replace the placeholder
                result = DCCtoC_Block.ReplaceExact(result, fullPlaceholder, genCode);
            }

            // An empty phase returns an empty string, because BuildPhaseCode adds no header and
            // the regex then finds nothing to replace.
            return result;
        }

        public string GetEntryCCode(int schemeIdx)
        {
            return GeneratePhaseCode(schemeIdx, "Entry", c => c.OnEntry);
        }

        public string GetDuringCCode(int schemeIdx)
        {
            return GeneratePhaseCode(schemeIdx, "During", c => c.OnDuring);
        }

        public string GetExitCCode(int schemeIdx)
        {
            return GeneratePhaseCode(schemeIdx, "Exit", c => c.OnExit);
        }

        /// <summary>
        /// All three headers are always emitted, even for empty phases; a container flagged for
        /// several phases appears under each of them.
        /// </summary>
        static public string GetCCodeSummary(StateBlockCodeContainer code1Container, StateBlockCodeContainer code2Container, StateBlockCodeContainer code3Container)
        {
            var containers = new[] { code1Container, code2Container, code3Container };

            StringBuilder combinedCode = new StringBuilder();

            combinedCode.AppendLine("// Entry:");
            combinedCode.AppendLine(JoinCodes(containers, c => c.OnEntry)).AppendLine();

            combinedCode.AppendLine("// During:");
            combinedCode.AppendLine(JoinCodes(containers, c => c.OnDuring)).AppendLine();

            combinedCode.AppendLine("// Exit:");
            combinedCode.AppendLine(JoinCodes(containers, c => c.OnExit));

            return combinedCode.ToString();
        }

        private static string JoinCodes(IEnumerable<StateBlockCodeContainer> containers, Func<StateBlockCodeContainer, bool> predicate)
        {
            // Keeps the containers whose phase flag is set, drops blank code and joins the rest
            // with newlines in Code1, Code2, Code3 order.
            return string.Join(Environment.NewLine, containers
                .Where(predicate)
                .Select(c => c.Code)
                .Where(code => !string.IsNullOrWhiteSpace(code)));
        }

        private string BuildPhaseCode(string phaseHeader, Func<StateBlockCodeContainer, bool> predicate)
        {
            string code = JoinCodes(CodeContainers, predicate);

            // A blank phase gets no header either, so a state without code for this phase adds
            // nothing to the generated output.
            if (string.IsNullOrWhiteSpace(code)) return "";

            StringBuilder result = new StringBuilder();
            // The header names the state, for example "// Idle Entry Code:" for state text Idle
            // and the Entry phase.
            result.AppendLine("// " + StateData.StateText + " " + phaseHeader + " Code:");
            result.Append(code);
            return result.ToString();
        }

        /// <summary>
        /// Rebuilt on every access, so it always reflects the current StateData, which LoadFromXml
        /// replaces.
        /// </summary>
        private IEnumerable<StateBlockCodeContainer> CodeContainers => new[]
        {
            StateData.Code1,
            StateData.Code2,
            StateData.Code3
        };

        private AnchorPattern BuildFourSideInOut(double delta = 6)
        {
            AnchorPattern anchorPattern = new AnchorPattern();

            // Places two points on each side, 2 * delta apart around the side's midpoint in
            // percent; with delta 6 the left side gets (0, 56) and (0, 44). Each tuple passes its
            // enabled value and the inverse to CreateAnchorPoint, so the two points of a side get
            // opposite flags.
            var proportions = new (double x, double y, bool enabled)[]
            {
                (0, 50 + delta, true), (0, 50 - delta, false),
                (100, 50 - delta, true), (100, 50 + delta, false),
                (50 - delta, 0, true), (50 + delta, 0, false),
                (50 - delta, 100, true), (50 + delta, 100, false),
            };

            foreach (var (x, y, enabled) in proportions)
            {
                anchorPattern.Points.Add(CreateAnchorPoint(x, y, enabled, !enabled));
            }

            return anchorPattern;
        }

        public override void DrawPorts()
        {
            // Do not draw ports for state block, in addition number of ports is smaller than base
        }

        protected override void SetTextInside()
        {
            // StateData stays null until a constructor or LoadFromXml assigns it, so earlier calls
            // do nothing.
            if (StateData == null) return;

            StringBuilder sb = new StringBuilder();

            StateVariablePortBlock svBlock = StateData.RelatedStateVariableBlock;
            // The first line reads like an assignment, such as "S1 = Idle", with placeholders for
            // a missing variable or blank text. A second line "Initial" marks the initial state.
            string svName = svBlock != null ? svBlock.SData.Name : "<State>";
            string stateName = string.IsNullOrWhiteSpace(StateData.StateText) ? "<Text>" : StateData.StateText;

            sb.AppendLine($"{svName} = {stateName}");

            if (StateData.IsInitialState)
                sb.Append("Initial");

            Text = sb.ToString();
        }

        public void OnRelatedStateVariableNameChanged()
        {
            SetTextInside();
        }

        public void SetStateText(string text)
        {
            StateData.StateText = text;
            SetTextInside();
        }

        /// <summary>
        /// The value is not part of the displayed text, but the text is redrawn here just as in the
        /// other setters.
        /// </summary>
        public void SetStateValue(int value)
        {
            StateData.StateValue = value;
            SetTextInside();
        }

        public void SetIsInitial(bool isInitial)
        {
            StateData.IsInitialState = isInitial;
            SetTextInside();
        }

        /// <summary>
        /// Copies existing entries up to the smaller of the two counts as clones and creates any
        /// extra ones as expression parameters named by 1-based position. Old entries beyond the
        /// new count are dropped. For example, going from 2 to 4 clones the first two and adds
        /// Parameter3 and Parameter4. NumOfParams is not written here.
        /// </summary>
        public void SetNewNumOfParams(int newNumOfParams)
        {
            List<ParamData> params_ = AData.ParamsData.Parameters;
            int oldNumOfParams = AData.ParamsData.NumOfParams;

            List<ParamData> newParams = new List<ParamData>();
            
            for (int i = 0; i < newNumOfParams; i++)
            {
                if (i < oldNumOfParams) // Means not new, thus copy
                {
                    newParams.Add((ParamData)params_[i].Clone());
                }
                else // New, thus... new params
                {
                    newParams.Add(new ExpressionBlockParamData()
                    {
                        BlockType = StateBlock.Name,
                        Name = $"Parameter{i + 1}"
                    });
                }
            }

            AData.ParamsData.Parameters = newParams;
        }

        /// <summary>
        /// The asking link is excluded, so its own current priority does not count as taken.
        /// </summary>
        public HashSet<int> GetUsedPriorities(StateMachineLink linkAsking)
        {
            return OutgoingLinks.OfType<StateMachineLink>()
                                .Where(l => l != linkAsking)
                                .Select(l => l.Priority)
                                .ToHashSet();
        }

        public int GetLowestAvailablePriority(StateMachineLink askingLink)
        {
            HashSet<int> usedPriorities = GetUsedPriorities(askingLink);

            // Scans upward from 1: with {1, 2, 4} taken, 1 and 2 are skipped and 3 is returned,
            // while an empty set gives 1.
            int candidate = 1;
            while (usedPriorities.Contains(candidate))
                candidate++;

            return candidate;
        }

        protected override NormalBlockBaseWnd CreateDialogWnd(BaseDiagramV diagramV)
        {
            // The cast yields null if the view's model is not a StateMachineDiagramM.
            return new StateBlockDialogWnd(this, diagramV.DiagramM as StateMachineDiagramM);
        }

        protected override void SaveToXml(System.Xml.XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);

            // State data is written into the same element after the base data, and LoadFromXml
            // reads it back from there.
            StateData.SaveToXml(xmlElement, context);
        }

        protected override void LoadFromXml(System.Xml.XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);

            // The loaded StateData replaces the constructor's, so the shape is restored from its
            // ID and the change handler attached again before redrawing.
            StateData = new StateBlockData(xmlElement, context);

            Shape = GetShapeFromID();

            StateData.RelatedStateVariableChanged += () => { SetTextInside(); };

            SetTextInside();
        }
    }
}
