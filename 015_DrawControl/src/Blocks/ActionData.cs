/*
 * Holds the saved data of a diagram block and manages the text labels drawn on it. ActionData
 * keeps the block's Type, ID, parameter values and editable C code. It reads everything else
 * (ports, flags, default code) from the definition registered in BlocksDB under that Type, so Type
 * must be set before any of those members are used. Its C code is split into idle, run and
 * state-update function bodies by finding each function's signature and end marker in the code
 * text. NormalBlockLabelsManager belongs to one NormalBlock and adds, refreshes and removes the
 * status, ID, execution-order and per-output value labels on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using DrawControl.BlocksLibrary;

using MindFusion.Diagramming.Wpf;

using QualaTix;

using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using DrawControl.Modes.General;

namespace DrawControl.Blocks
{
    public class ActionData
    {
        /// <summary>
        /// Function name suffixes; GetFunctionCode joins them with Type to build the signature and
        /// end-marker text it searches for.
        /// </summary>
        public const string IdleRunStepFuncName = "IdleRunStep";
        public const string RunStepFuncName = "RunStep";
        public const string StateUpdateStepFuncName = "StateUpdateStep";

        /// <summary>
        /// Invoked by the ID setter only when the ID actually changes; the copy constructor does
        /// not carry it over.
        /// </summary>
        public Action IDChanged { get; set; }
        public string Type { get; set; }
        private int _ID;
        public int ID
        {
            get => _ID;
            set
            {
                // Assigning the same ID is a no-op, so neither DataChanged nor IDChanged fires.
                if (_ID == value) return;
                _ID = value;
                DCModeManager.Instance.DataChanged = true;
                IDChanged?.Invoke();
            }
        }
        public ParamsDataContainer ParamsData { get; set; } = new ParamsDataContainer();
        /// <summary>
        /// Builds a new list of the current values, in parameter order, on every access.
        /// </summary>
        public List<double> ParamsVals => ParamsData.Parameters.ConvertAll(p => p.Value);

        /// <summary>
        /// Each of these looks up the registered definition by Type on every access, so Type must
        /// name a registered block before they are read.
        /// </summary>
        public bool IsPopular => BlocksDB.Instance.Blocks[Type].IsPopular;
        public bool IsAutoCode => BlocksDB.Instance.Blocks[Type].IsAutoCode;
        public bool IsDummyBlock => BlocksDB.Instance.Blocks[Type].IsDummyBlock;
        public List<InputPortDataRO> InputPortsData => BlocksDB.Instance.Blocks[Type].InputsPortsData;
        public List<OutputPortDataRO> OutputPortsData => BlocksDB.Instance.Blocks[Type].OutputsPortsData;
        public bool CCodeCanChange => BlocksDB.Instance.Blocks[Type].CCodeCanChange;
        public bool SupportSmartNaming => BlocksDB.Instance.Blocks[Type].SupportSmartNaming;
        public bool IsUserDefined => BlocksDB.Instance.Blocks[Type].IsUserDefined;

        public string CustomCode { get; set; }

        /// <summary>
        /// Fixed-code block types always return the registry's DefaultCCode; editable ones return
        /// CustomCode, which is null until it is set or loaded.
        /// </summary>
        public string CCode
        {
            get
            {
                if (CCodeCanChange == false)
                {
                    return BlocksDB.Instance.Blocks[Type].DefaultCCode;
                }
                else
                {
                    return CustomCode;
                }
            }
        }

        public string CCodeIdle => GetFunctionCode(IdleRunStepFuncName);
        public string CCodeRun => GetFunctionCode(RunStepFuncName);
        public string CCodeStateUpdate => GetFunctionCode(StateUpdateStepFuncName);

        /// <summary>
        /// Maps each parameter, input and output name to the identifier used in the generated code,
        /// numbering ports by position from 1. For inputs u, v and output y the added entries are
        /// u→_In1, v→_In2 and y→_Out1. Dictionary.Add throws if a port name repeats a parameter
        /// name or another port name.
        /// </summary>
        public Dictionary<string, string> GetVariablesNamesToRealNames()
        {
            var variablesNamesToRealNames = ParamsData.GetParamNamesToRealNames();
            for (int i = 1; i <= InputPortsData.Count; i++)
            {
                variablesNamesToRealNames.Add(InputPortsData[i-1].Name, $"_In{i}");
            }
            for (int i = 1; i <= OutputPortsData.Count; i++)
            {
                variablesNamesToRealNames.Add(OutputPortsData[i - 1].Name, $"_Out{i}");
            }
            return variablesNamesToRealNames;
        }

        public List<string> GetInputNames()
        {
            return InputPortsData.Select(input => input.Name).ToList();
        }
        public List<string> GetOutputNames()
        {
            return OutputPortsData.Select(output => output.Name).ToList();
        }

        public ActionData()
        {

        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public ActionData(ActionData other)
        {
            // The ID setter writes DataChanged, so the copy runs with IgnoreDataChanged set and
            // clears it afterwards. Type is copied first because the registry-backed members read
            // the registry through it.
            DCModeManager.Instance.IgnoreDataChanged = true;
            this.Type = other.Type;
            this.ID = other.ID;
            // Parameters go into a new container rather than being shared with the source.
            ParamsData = new ParamsDataContainer(other.ParamsData);
            this.CustomCode = other.CustomCode;
            DCModeManager.Instance.IgnoreDataChanged = false;
        }

        public ActionData(XmlElement xmlElement)
        {
            LoadFromXml(xmlElement);
        }


        public const string XmlNormalBlockDataTag = "NormalBlockData";
        private const string XmlIDTag = "ID";
        public const string XmlCCodeTag = "CustomCode";

        /// <summary>
        /// Writes one NormalBlockData child holding Type, ID, the custom code and the parameters.
        /// Type is written first so that LoadFromXml knows the block type before it reaches the
        /// parameters.
        /// </summary>
        public void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {

            var commonActionData = xmlElement.OwnerDocument.CreateElement(XmlNormalBlockDataTag);
            context.WriteString(Type, "Type", commonActionData);
            context.WriteInt(ID, XmlIDTag, commonActionData);

            
            // Fixed-code blocks skip CustomCode, since CCode takes their code from the registry
            // anyway.
            if (CCodeCanChange)
            {
                context.WriteString(CustomCode, XmlCCodeTag, commonActionData);
            }

            ParamsData.SaveToXml(commonActionData, context);

            xmlElement.AppendChild(commonActionData);
        }

        /// <summary>
        /// Reads the children of the given element in document order. Unknown tags are ignored, and
        /// a missing tag leaves that member unchanged.
        /// </summary>
        private void LoadFromXml(XmlElement xmlElement)
        {
            foreach (var item in xmlElement.ChildNodes)
            {
                if (item is XmlElement node)
                {
                    switch (node.Name)
                    {
                        case "Type":
                            this.Type = node.InnerText;
                            // Rejects unregistered block types, because every registry-backed
                            // member would fail for them.
                            if (BlocksDB.Instance.Blocks.ContainsKey(this.Type) == false)
                            {
                                throw new Exception(Local.Format(Local.BlockTypeNotExistError, Type));
                            }
                            break;
                        case XmlIDTag:
                            if (int.TryParse(node.InnerText, out var value) == false)
                            {
                                throw new XmlException("Error parsing XML node 'ID'");
                            }
                            // Goes through the ID setter, so loading a different ID marks the data
                            // changed and fires IDChanged.
                            this.ID = value;
                            break;
                        case "Parameters":
                            // Passes the Type read so far, so it relies on the Type element coming
                            // before Parameters, as SaveToXml writes them.
                            ParamsData.LoadFromXml(node, this.Type);
                            break;
                        case XmlCCodeTag:
                            this.CustomCode = node.InnerText;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Extracts one function body from CCode. It finds "void
        /// &lt;Type&gt;_&lt;function&gt;(void)", starts just after the first '{' that follows, and
        /// stops at "} // end of &lt;function&gt;". For Type Gain and RunStep it looks for "void
        /// Gain_RunStep(void)" and "} // end of RunStep". Dummy blocks yield an empty string
        /// without reading CCode.
        /// </summary>
        string GetFunctionCode(string function)
        {
            if (IsDummyBlock)
            {
                return "";
            }

            string actual = CCode;
            string start = "void " +Type + "_" + function + "(void)";
            string end = "} // end of " + function;
            int startIdx = actual.IndexOf(start);
            if (startIdx < 0) return null;
            startIdx = actual.IndexOf('{', startIdx+start.Length)+1;
            if (startIdx == 0) return null;
            int endIdx = actual.IndexOf(end, startIdx);
            if (endIdx < 0) return null;
            // Check if there is any real code in the function

            var hasLiveCode = actual.Substring(startIdx, endIdx - startIdx).Trim().Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries).All(d => d.StartsWith("//"));

            // The trimmed body is returned only when at least one non-empty line does not start
            // with "//". A body that is empty or made only of comment lines gives null.
            if (!hasLiveCode)
            {
                return actual.Substring(startIdx, endIdx - startIdx).Trim();
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Owns the labels of one NormalBlock. Labels are added to and removed from the block through
    /// it, so its references and the block's label list stay in step.
    /// </summary>
    public class NormalBlockLabelsManager
    {
        /// <summary>
        /// Null whenever no status label is on the block; RemoveStatusLabel resets it.
        /// </summary>
        public NodeLabel StatusLabel { get; set; }

        public NodeLabel ExecutionOrderLabel { get; } = new NodeLabel();
        public NodeLabel IDLabel { get; } = new NodeLabel();
        public SmartFreeTextBox SFTB_Status { get; } = new SmartFreeTextBox();

        private readonly NormalBlock _Block;
        private List<NodeLabel> OutputLabels { get; set; } = new List<NodeLabel>();

        /// <summary>
        /// Styles the ID and execution-order labels once here; SetIDLabel and
        /// SetExecutionOrderLabel attach them to the block later.
        /// </summary>
        public NormalBlockLabelsManager(NormalBlock block)
        {
            _Block = block;

            InitIDLabel();
            InitExecutionOrderLabel();

            // Rebuilds the status label whenever the text box changes. The old label is removed so
            // only one exists. The new label shows the value in human display form, or N/A when
            // the text is not a number. Text equal to the current label's text is skipped.
            void SFTB_Status_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
            {
                if (StatusLabel != null && StatusLabel.Text == SFTB_Status.Text)
                {
                    return;
                }

                RemoveStatusLabel();

                var humanDisplay = @"N/A";
                if (double.TryParse(SFTB_Status.Text, out double val))
                {
                    humanDisplay = NumbersHelper.ToHumanDisplay(val);
                }

                StatusLabel = new NodeLabel
                {
                    Text = humanDisplay,
                    TextVerticalAlignment = System.Windows.Media.AlignmentY.Bottom,
                    TextAlignment = System.Windows.TextAlignment.Center,
                    FontSize = 10,
                    TextBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.RoyalBlue),
                    TextTrimming = System.Windows.TextTrimming.None,
                    EnableWrap = false,
                    TextWrapping = System.Windows.TextWrapping.NoWrap,
                };
                StatusLabel.SetEdgePosition(0, 0, 0);
                _Block.AddLabel(StatusLabel);

                _Block.Repaint(false);
                _Block.InvalidateVisual();
            }
            SFTB_Status.TextChanged += SFTB_Status_TextChanged;
        }

        public void RemoveStatusLabel()
        {
            if (StatusLabel != null)
            {
                _Block.RemoveLabel(StatusLabel);
                StatusLabel = null;
            }
        }

        /// <summary>
        /// Takes every output label off the block and empties the list. Call it before
        /// InitOutputLabels, which only clears the list and leaves old labels on the block.
        /// </summary>
        public void RemoveOutputLabels()
        {
            foreach (var label in OutputLabels)
            {
                _Block.RemoveLabel(label);
            }
            OutputLabels.Clear();
        }

        /// <summary>
        /// Creates one placeholder label for each anchor point that allows outgoing links, in
        /// anchor-pattern order. OutputLabels[i] therefore belongs to the i-th such point, and
        /// UpdateOutputLabelText addresses labels by that index.
        /// </summary>
        public void InitOutputLabels()
        {
            OutputLabels.Clear();

            var actualOutputPorts = _Block.SData.ActualOutputPortsNum;
            var flipped = _Block.IsFlipped;
            foreach (var point in _Block.AnchorPattern.Points.Where(p => p.AllowOutgoing))
            {
                var alignedLabel = new NodeLabel()
                {
                    TextVerticalAlignment = System.Windows.Media.AlignmentY.Center,
                    TextAlignment = flipped ? System.Windows.TextAlignment.Right : System.Windows.TextAlignment.Left,
                    FontSize = 10,
                    TextBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.RoyalBlue),
                    TextTrimming = System.Windows.TextTrimming.None,
                    EnableWrap = false,
                    TextWrapping = System.Windows.TextWrapping.NoWrap,
                    Width = 20,
                    Text = "####"
                };
                // Flipped blocks anchor the label to corner 0 with an offset of 30, other blocks
                // to corner 1. The vertical offset is the anchor point's Y minus 10.
                alignedLabel.SetCornerPosition(flipped ? 0 : 1, flipped ? 30 : 0, (float)point.Y - 10);
                _Block.AddLabel(alignedLabel);

                OutputLabels.Add(alignedLabel);
            }
        }

        private void InitIDLabel()
        {
            IDLabel.TextVerticalAlignment = System.Windows.Media.AlignmentY.Bottom;
            IDLabel.TextAlignment = System.Windows.TextAlignment.Center;
            IDLabel.FontSize = 10;
            IDLabel.SetCornerPosition(0, 0, 0);
        }

        private void InitExecutionOrderLabel()
        {
            ExecutionOrderLabel.TextVerticalAlignment = System.Windows.Media.AlignmentY.Top;
            ExecutionOrderLabel.TextAlignment = System.Windows.TextAlignment.Left;
            ExecutionOrderLabel.FontSize = 15;
            ExecutionOrderLabel.FontWeight = System.Windows.FontWeights.Bold;
            ExecutionOrderLabel.TextBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.DarkRed);
            ExecutionOrderLabel.SetCornerPosition(2, 0, 0);
        }

        /// <summary>
        /// Does nothing for dummy blocks. When ShowBlocksID is on, it refreshes the text and adds
        /// the label once; a null Labels collection counts as not containing it. The block is
        /// redrawn whether or not the setting is on.
        /// </summary>
        public void SetIDLabel()
        {
            if (_Block.AData.IsDummyBlock)
            {
                return;
            }

            if (DiagramSettings.DiagramSettingsManager.Instance.ShowBlocksID)
            {
                IDLabel.Text = $"ID: {_Block.AData.ID}";

                if (_Block.Labels?.Contains(IDLabel) != true)
                {
                    _Block.AddLabel(IDLabel);
                }
            }
            _Block.ForceRedraw();
        }

        /// <summary>
        /// Follows the same pattern as SetIDLabel, driven by ShowExecutionOrder and showing the
        /// order as plain digits.
        /// </summary>
        public void SetExecutionOrderLabel(int order)
        {
            if (_Block.AData.IsDummyBlock)
            {
                return;
            }

            if (DiagramSettings.DiagramSettingsManager.Instance.ShowExecutionOrder)
            {
                ExecutionOrderLabel.Text = order.ToString();

                if (_Block.Labels?.Contains(ExecutionOrderLabel) != true)
                {
                    _Block.AddLabel(ExecutionOrderLabel);
                }
            }
            _Block.ForceRedraw();
        }

        /// <summary>
        /// outputIdx must be a valid index into OutputLabels. N/A is shown as it is. Other text is
        /// parsed as a display long, converted to a double and shown in human form; text that fails
        /// to parse leaves the label and the drawing unchanged.
        /// </summary>
        public void UpdateOutputLabelText(int outputIdx, string valStr)
        {
            static string ToDisplay(long l)
            {
                return NumbersHelper.ToHumanDisplay(NumbersHelper.LongToDouble(l));
            }

            if (valStr == @"N/A")
            {
                OutputLabels[outputIdx].Text = @"N/A";
                _Block.ForceRedraw();
                return;
            }

            if (NumbersHelper.TryParseDisplayLong(valStr, out long parsedLong))
            {
                OutputLabels[outputIdx].Text = ToDisplay(parsedLong);
                _Block.ForceRedraw();
            }
        }
    }
}
