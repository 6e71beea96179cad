/*
 * Holds the per-instance settings of a placed block and saves them to and loads them from XML.
 * Values that are the same for every block of a type are read through Type from the shared
 * BlocksDB entry. Setters for the editable values do nothing when the value is unchanged;
 * otherwise they raise their callback and set DCModeManager's DataChanged flag. SumBlock registers
 * its own library entry in a static constructor. Its InputDefinition string of '+' and '-'
 * characters sets the input count, the sign tags on anchor points and the C expression placed in
 * the block's custom code.
 */
namespace DrawControl.Blocks
{
    using DrawControl.BlockDialogWindows;
    using DrawControl.Views.Diagrams;
    using MindFusion.Diagramming.Wpf;
    using QualaTix;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Media;
    using System.Xml;
    using DrawControl.Modes.General;

    /// <summary>
    /// Represents the common data for a block.
    /// This class is used to manage the common data of a block.
    /// </summary>
    public class StructureData
    {
        // Actions:
        public Action<bool>? IsEnabledChanged { get; set; }
        /// <summary>
        /// Callbacks that the matching setters invoke only when the stored value actually changes;
        /// each is null until a listener assigns it.
        /// </summary>
        public Action? NameChanged { get; set; }
        public Action? ActualPortNumChanged { get; set; }
        public Action<Color>? ColorChanged { get; set; }

        // XML serialization tags
        public const string XmlStructureDataTag = "StructureData";
        /// <summary>
        /// Element names written by SaveToXml and matched in LoadFromXml's switch. Changing one
        /// means files already saved with the old name no longer load that value.
        /// </summary>
        public const string XmlTypeTag = "Type";
        const string XmlUserCommentsTag = "UserComments";
        const string XmlIsEnabledTag = "IsEnabled";
        const string XmlGapTag = "Gap";
        const string XmlOffsetTag = "Offset";
        const string XmlNameTag = "Name";
        const string XmlColorTag = "Color";
        const string XmlActualInputPortsNumTag = "ActualInputPortsNum";
        const string XmlActualOutputPortsNumTag = "ActualOutputPortsNum";
        const string XmlDefaultNameTag = "DefaultName";
        public const string XmlShowOutputValues = "ShowOutputValues";

        /// <summary>
        /// Starts as an empty string, so UserComments is never null unless null is assigned.
        /// </summary>
        private string _UserComments = "";
        public string UserComments
        {
            get
            {
                return _UserComments;
            }
            set
            {
                // The equality check keeps an unchanged assignment from flagging the data as
                // changed.
                if (_UserComments == value)
                {
                    return;
                }
                _UserComments = value;
                DCModeManager.Instance.DataChanged = true;
            }
        }

        /// <summary>
        /// Set from the library name when a block is read and written to XML on save; see SaveToXml
        /// for the Subsystem case.
        /// </summary>
        public string DefaultName { get; set; } = "";

        /// <summary>
        /// Key into BlocksDB.Instance.Blocks. Every read-only property below looks it up, so it
        /// must hold a registered type before any of them is read.
        /// </summary>
        public string Type { get; set; }

        public string LibraryName
        {
            get
            {
                // Read from the shared library entry on every access, so all blocks of one type
                // return the same value.
                return BlocksDB.Instance.Blocks[Type].LibraryName;
            }
        }

        public string Category
        {
            get
            {
                return BlocksDB.Instance.Blocks[Type].Category;
            }
        }

        public string HelpText
        {
            get
            {
                return BlocksDB.Instance.Blocks[Type].HelpText;
            }
        }

        public string IconFileName
        {
            get
            {
                return BlocksDB.Instance.Blocks[Type].IconFileName;
            }
        }

        public int ShapeID
        {
            get
            {
                return BlocksDB.Instance.Blocks[Type].ShapeID;
            }
        }

        /// <summary>
        /// Library port counts, as opposed to ActualInputPortsNum and ActualOutputPortsNum, which
        /// each block keeps and may change.
        /// </summary>
        public int DefaultInputPortsNum
        {
            get
            {
                return BlocksDB.Instance.Blocks[Type].InputPortsNum;
            }
        }

        public int DefaultOutputPortsNum
        {
            get
            {
                return BlocksDB.Instance.Blocks[Type].OutputPortsNum;
            }
        }

        public string Tooltip
        {
            get
            {
                return BlocksDB.Instance.Blocks[Type].Tooltip;
            }
        }

        public int Width
        {
            get
            {
                return BlocksDB.Instance.Blocks[Type].Width;
            }
        }

        public int Height
        {
            get
            {
                return BlocksDB.Instance.Blocks[Type].Height;
            }
        }

        public bool TextInsideIfNoIcon
        {
            get
            {
                return BlocksDB.Instance.Blocks[Type].TextInsideIfNoIcon;
            }
        }

        public bool SupportOutputValuesDisplay
        {
            get
            {
                return BlocksDB.Instance.Blocks[Type].SupportOutputValuesDisplay;
            }
        }

        // Whether enabled or not (means ignorance of these blocks during compiling and tuning).
        private bool _IsEnabled = true;
        /// <summary>
        /// The IsEnabledChanged callback runs before DataChanged is set.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                if (_IsEnabled == value)
                {
                    return;
                }
                _IsEnabled = value;
                IsEnabledChanged?.Invoke(value);
                DCModeManager.Instance.DataChanged = true;
            }
        }

        /// <summary>
        /// Its Gap and Offset are saved and loaded together with this object.
        /// </summary>
        public ImpliedPropertiesManager ImpliedProperties { get; set; } = new ImpliedPropertiesManager();

        /// <summary>
        /// the number of the input ports that are connected to wires or specified as constants
        /// </summary>
        private int _ActualInputPortsNum;
        public int ActualInputPortsNum
        {
            get
            {
                return _ActualInputPortsNum;
            }
            // Both port-count setters raise the same ActualPortNumChanged callback, so a listener
            // cannot tell which count changed.
            set
            {
                if (_ActualInputPortsNum == value)
                {
                    return;
                }
                _ActualInputPortsNum = value;
                ActualPortNumChanged?.Invoke();
                DCModeManager.Instance.DataChanged = true;
            }
        }

        /// <summary>
        /// the number of the output ports that are connected to wires or specified as constants
        /// </summary>
        private int _ActualOutputPortsNum;
        public int ActualOutputPortsNum
        {
            get
            {
                return _ActualOutputPortsNum;
            }
            set
            {
                if (_ActualOutputPortsNum == value)
                {
                    return;
                }
                _ActualOutputPortsNum = value;
                ActualPortNumChanged?.Invoke();
                DCModeManager.Instance.DataChanged = true;
            }
        }

        /// <summary>
        /// Backing field for Name; the setter raises NameChanged only on a real change.
        /// </summary>
        private string _Name;
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (_Name == value)
                {
                    return;
                }
                _Name = value;
                NameChanged?.Invoke();
                DCModeManager.Instance.DataChanged = true;
            }
        }

        /// <summary>
        /// Backing field for Color; ColorChanged receives the new colour.
        /// </summary>
        private Color _Color;
        public Color Color
        {
            get
            {
                return _Color;
            }
            set
            {
                if (_Color == value)
                {
                    return;
                }
                _Color = value;
                ColorChanged?.Invoke(_Color);
                DCModeManager.Instance.DataChanged = true;
            }
        }

        /// <summary>
        /// Plain property: unlike the others, it raises no callback and does not set DataChanged.
        /// </summary>
        public bool ShowOutputValues { get; set; }

        public StructureData()
        {
        }

        /// <summary>
        /// Copy constructor for StructureData.
        /// Creates a deep copy of the specified StructureData instance.
        /// </summary>
        /// <param name="other">The StructureData instance to copy.</param>
        public StructureData(StructureData other)
        {
            // Each setter below writes DataChanged, so IgnoreDataChanged is raised for the copy
            // and lowered at the end. The new object's callbacks are still null, so none fire.
            DCModeManager.Instance.IgnoreDataChanged = true;
            Name = other.Name;
            Color = other.Color;
            Type = other.Type;
            UserComments = other.UserComments;
            IsEnabled = other.IsEnabled;
            // A new ImpliedPropertiesManager is built so later changes to one block's Gap or
            // Offset do not reach the other.
            ImpliedProperties = new ImpliedPropertiesManager(other.ImpliedProperties);
            ActualInputPortsNum = other.ActualInputPortsNum;
            ActualOutputPortsNum = other.ActualOutputPortsNum;
            DefaultName = other.DefaultName;
            ShowOutputValues = other.ShowOutputValues;
            DCModeManager.Instance.IgnoreDataChanged = false;
        }

        /// <summary>
        /// Values are applied through the setters, so the same callback and DataChanged rules hold
        /// as for any assignment.
        /// </summary>
        public StructureData(XmlElement xmlElement)
        {
            LoadFromXml(xmlElement);
        }

        public void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            // All values go into a new StructureData child element, which is appended to
            // xmlElement at the end.
            var blockElm = xmlElement.OwnerDocument.CreateElement(XmlStructureDataTag);

            context.WriteString(Type, XmlTypeTag, blockElm);
            context.WriteString(UserComments, XmlUserCommentsTag, blockElm);
            context.WriteBool(IsEnabled, XmlIsEnabledTag, blockElm);
            context.WriteLong(ImpliedProperties.Gap, XmlGapTag, blockElm);
            context.WriteLong(ImpliedProperties.Offset, XmlOffsetTag, blockElm);
            context.WriteString(Name, XmlNameTag, blockElm);
            // Color.ToString() produces the "#AARRGGBB" form, for example "#FF1A2B3C" for an
            // opaque RGB(26, 43, 60), which ColorConverter reads back in LoadFromXml.
            context.WriteString(Color.ToString(), XmlColorTag, blockElm);
            context.WriteInt(ActualInputPortsNum, XmlActualInputPortsNumTag, blockElm);
            context.WriteInt(ActualOutputPortsNum, XmlActualOutputPortsNumTag, blockElm);
            context.WriteBool(ShowOutputValues, XmlShowOutputValues, blockElm);

            // A new block shall be created on loading from a custom subsystem, so save the current name
            if (DCModeManager.Instance.SavingCustomSubsystem &&
                Type == "Subsystem")
            {
                context.WriteString(Name, XmlDefaultNameTag, blockElm);
            }
            else
            {
                context.WriteString(DefaultName, XmlDefaultNameTag, blockElm);
            }
            xmlElement.AppendChild(blockElm);
        }

        private void LoadFromXml(XmlElement xmlElement)
        {
            // Child elements may appear in any order. Non-element nodes and unknown names are
            // skipped, and a value with no element keeps its current setting.
            foreach (var node in xmlElement.ChildNodes)
            {
                XmlElement? elm = node as XmlElement;
                if (elm == null)
                {
                    continue;
                }

                switch (elm.Name)
                {
                    case XmlTypeTag:
                        Type = elm.InnerText;
                        // An unknown type throws at once, since the library-backed properties look
                        // up their data through Type.
                        if(!BlocksDB.Instance.Blocks.ContainsKey(Type))
                        {
                            throw new Exception(Local.Format(Local.DesignMain_BlockTypeNotExist, Type));
                        }
                        break;
                    case XmlUserCommentsTag:
                        UserComments = elm.InnerText;
                        break;
                    case XmlIsEnabledTag:
                        bool isEnabled;
                        // bool.TryParse accepts only true or false, in any letter case, with
                        // surrounding whitespace allowed.
                        if (!bool.TryParse(elm.InnerText, out isEnabled))
                        {
                            throw new XmlException(Local.DesignMain_ErrorParsingIsEnabled);
                        }
                        IsEnabled = isEnabled;
                        break;
                    case XmlGapTag:
                        int gap;
                        // Fails on anything int.TryParse rejects, including values outside the
                        // Int32 range.
                        if (!int.TryParse(elm.InnerText, out gap))
                        {
                            throw new XmlException(Local.DesignMain_ErrorParsingDownSampling);
                        }
                        ImpliedProperties.Gap = gap;
                        break;
                    case XmlOffsetTag:
                        int offset;
                        if (!int.TryParse(elm.InnerText, out offset))
                        {
                            throw new XmlException(Local.DesignMain_ErrorParsingOffset);
                        }
                        ImpliedProperties.Offset = offset;
                        break;
                    case XmlNameTag:
                        Name = elm.InnerText;
                        break;
                    case XmlColorTag:
                        // ColorConverter throws on text it cannot read as a colour.
                        Color = (Color)ColorConverter.ConvertFromString(elm.InnerText);
                        break;
                    case XmlActualInputPortsNumTag:
                        int actualInputPortsNum;
                        if (!int.TryParse(elm.InnerText, out actualInputPortsNum))
                        {
                            throw new XmlException(Local.DesignMain_ErrorParsingActualInputPortsNum);
                        }
                        ActualInputPortsNum = actualInputPortsNum;
                        break;
                    case XmlActualOutputPortsNumTag:
                        int actualOutputPortsNum;
                        if (!int.TryParse(elm.InnerText, out actualOutputPortsNum))
                        {
                            throw new XmlException(Local.DesignMain_ErrorParsingActualOutputPortsNum);
                        }
                        ActualOutputPortsNum = actualOutputPortsNum;
                        break;
                    case XmlDefaultNameTag:
                        DefaultName = elm.InnerText;
                        break;
                    case XmlShowOutputValues:
                        bool showOutputValues;
                        if (!bool.TryParse(elm.InnerText, out showOutputValues))
                        {
                            throw new XmlException(Local.DesignMain_ErrorParsingShowOutputValues);
                        }
                        ShowOutputValues = showOutputValues;
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Represents the sum block in the block diagram.
    /// </summary>
    public class SumBlock : NormalBlock
    {
        /// <summary>
        /// Upper limit on the number of inputs, enforced by ValidateInputDefinition.
        /// </summary>
        public const int MaxNumOfInputs = 10;
        public override int PortsFontSize => SumBlockPortsFontSize;
        /// <summary>
        /// Font size returned by the PortsFontSize override above.
        /// </summary>
        public const int SumBlockPortsFontSize = 11;

        /// <summary>
        /// Also the BlocksDB key registered in the static constructor.
        /// </summary>
        public const string Type = "Sum";
        public const string Name = "Sum";
        /// <summary>
        /// Name of the XML element that holds InputDefinition.
        /// </summary>
        public const string XmlInputsDefinitionTag = "InputsDefinition";

        /// <summary>
        /// Initializes the static member of the SumBlock class to configure its data.
        /// This static member is used to initialize the default settings for the SumBlock,
        /// ensuring consistency across all instances of the block.
        /// </summary>
        static SumBlock()
        {
            // Runs once, before SumBlock is first used, and adds the library entry for "Sum" to
            // BlocksDB. It sets no icon, shape or default C code.
            BlockDataRO blockDataRO = new()
            {
                Category = "Math",
                IsPopular = true,
                Width = 4,
                Height = 4,
                InputPortsNum = 2,
                OutputPortsNum = 1,
                TextInsideIfNoIcon = false,
                Tooltip = HardCodedBlocksHelpTexts.SumBlockTooltip,
                HelpText = HardCodedBlocksHelpTexts.SumBlockHelpText,
                CCodeCanChange = true,
                SupportSmartNaming = false,
            };
            // 1000 direct input entries are added up front. How many are used comes from
            // ActualInputPortsNum, which SetNewInputDefinition sets to the definition's length.
            for (int i = 1; i <= 1000; i++)
            {
                blockDataRO.InputsPortsData.Add(new() { IsDirect = true });
            }
            // A single output entry, matching OutputPortsNum 1.
            blockDataRO.OutputsPortsData.Add(new());
            BlocksDB.Instance.Blocks.Add(Type, blockDataRO);
        }

        /// <summary>
        /// The default "+-" means two inputs and produces "_Out1 = _In1 -_In2;".
        /// </summary>
        public string InputDefinition { get; set; } = "+-";

        public SumBlock()
        {
        }

        public SumBlock(ActionData normalData, StructureData commonData)
            : base(new Diagram(), normalData, commonData)
        {
            // Code is generated from the current definition right after the base constructor has
            // set up AData.
            UpdateCCode();
        }

        public SumBlock(SumBlock other) : base(other)
        {
            // The definition is copied before DrawPorts and UpdateCCode, since both read it.
            InputDefinition = other.InputDefinition;
            DrawPorts();
            UpdateCCode();
        }

        public void UpdateCCode()
        {
            // Replaces AData.CustomCode with the three step functions built around the sum
            // expression.
            AData.CustomCode = GetResultCCode(GetFunctionsInnerCode(InputDefinition));
        }

        /// <summary>
        /// Builds one C assignment with one term per character: "+-+" gives "_Out1 = _In1 -_In2
        /// +_In3;" and "-+" gives "_Out1 = -_In1 +_In2;".
        /// </summary>
        public static string GetFunctionsInnerCode(string inputDefinition)
        {
            string functionInnerCode = "_Out1 =";
            for (int i = 0; i < inputDefinition.Count(); i++)
            {
                // A leading '+' is left out; every other sign is written directly before its input
                // name.
                if (i == 0 && inputDefinition[i] == '+')
                {
                    functionInnerCode += $" _In{i + 1}";
                }
                else
                {
                    functionInnerCode += $" {inputDefinition[i]}_In{i + 1}";
                }
            }
            functionInnerCode += ";";

            return functionInnerCode;
        }

        public static string GetResultCCode(string functionsInnerCode)
        {
            StringBuilder sb = new();

            // The expression is indented one tab and used as the body of both IdleRunStep and
            // RunStep; StateUpdateStep gets only a placeholder comment line.
            string oneTabFunctionsInnerCode = FunctionsMngr.AddTabsToLines(new string[] { functionsInnerCode }, 1);
            FunctionsMngr.AddFunction(Type, "IdleRunStep", oneTabFunctionsInnerCode, sb, false, false);
            FunctionsMngr.AddFunction(Type, "RunStep", oneTabFunctionsInnerCode, sb, false, false);
            FunctionsMngr.AddFunction(Type, "StateUpdateStep", "\t// no state update code for this block\n", sb, true, false);

            return sb.ToString();
        }

        public override void DrawPorts()
        {
            // Tags are attached after the base draws the ports, because they are set on the
            // AnchorPattern points.
            base.DrawPorts();
            AttachTagsToAnchorPoint();
        }

        private void AttachTagsToAnchorPoint()
        {
            // Gives each of the first ActualInputPortsNum anchor points its sign character and
            // clears the tags of the rest. A point within that count but beyond the definition's
            // length keeps whatever tag it had.
            int portsNum = SData.ActualInputPortsNum;
            for (int i = 0; i < AnchorPattern.Points.Count; i++)
            {
                if (i < portsNum)
                {
                    if (InputDefinition.Length > i)
                    {
                        AnchorPattern.Points[i].Tag = InputDefinition[i].ToString();
                    }
                }
                else
                {
                    AnchorPattern.Points[i].Tag = "";
                }
            }
        }

        public override string FindAnchorPointDataName(int anchorPointIndex)
        {
            // Returns the sign character for an input anchor point, and "" for points past the
            // input count or the definition's length.
            if (anchorPointIndex < SData.ActualInputPortsNum)
            {
                if (InputDefinition.Length <= anchorPointIndex)
                {
                    return "";
                }
                return InputDefinition[anchorPointIndex].ToString();
            }
            return "";
        }

        public override DiagramItem Clone(bool clipboard)
        {
            // Clipboard and normal copies both go through the copy constructor, which redraws the
            // ports and regenerates the code.
            return new SumBlock(this);
        }

        public override void Draw(DrawingContext graphics, MindFusion.Diagramming.Wpf.RenderOptions options)
        {
            base.Draw(graphics, options);
            // Anchor points are drawn after the block body, so they appear on top of it.
            DrawAnchorPoints(graphics);
        }

        public override void DrawAnchorPoints(DrawingContext graphics)
        {
              for (int i=0; i < AnchorPattern.Points.Count; i++)
              {
                  // Every point in AnchorPattern is passed, with its index and a zero origin, to
                  // AnchorPointPainter.
                  AnchorPointPainter.DrawAnchorPoint(new DrawAnchorPointEventArgs(graphics, new Point(0, 0),
                                                     this, AnchorPattern, i), this);
              }

        }

        /// <summary>
        /// Returns an error message, or "" when the definition is acceptable. Characters are
        /// checked first, so "+*" fails on characters, "+" fails on length, and "+-+" passes.
        /// </summary>
        public static string ValidateInputDefinition(string inputDefinition)
        {
            // Check if the input definition contains only '+' or '-' characters
            if (inputDefinition.Any(c => c != '+' && c != '-'))
            {
                return "Input definition contains invalid characters. Only '+' or '-' are allowed.";
            }

            // Check if the input definition has at least two characters
            if (inputDefinition.Length < 2)
            {
                return "Input definition should have at least two characters.";
            }

            // Check if the input definition has a maximum of 10 characters
            if (inputDefinition.Length > MaxNumOfInputs)
            {
                return "Maximum number of inputs is 10.";
            }

            return "";
        }

        public void SetNewInputDefinition(string inputDefinition)
        {
            // The definition is used as given, since ValidateInputDefinition is not called here.
            // The port count is set before DrawPorts so the tags cover exactly the new inputs.
            InputDefinition = inputDefinition;
            SData.ActualInputPortsNum = inputDefinition.Length;
            DrawPorts();
            UpdateCCode();
        }

        protected override NormalBlockBaseWnd CreateDialogWnd(BaseDiagramV diagramV)
        {
            // Opens the Sum-specific settings dialog for this block.
            return new SumBlockDialogWnd(this, diagramV.DiagramM);
        }

        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            // Written as a child of the block's own element, after the base data.
            context.WriteString(InputDefinition, XmlInputsDefinitionTag, xmlElement);
        }

        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            // Read back under the same element name that SaveToXml used.
            InputDefinition = context.ReadString(XmlInputsDefinitionTag, xmlElement);
        }
    }
}
