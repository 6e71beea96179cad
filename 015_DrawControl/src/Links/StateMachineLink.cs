/*
 * A state-machine transition drawn as a Bezier arrow that carries a priority, a condition and C
 * code, along with the StructureData and ActionData that blocks use. The static constructor
 * registers the link type in BlocksDB. InitializeCommon runs from the data constructors and after
 * loading from XML; it ties the link's text and colors to its StructureData and builds the
 * priority label. GetFinalCCode rewrites the parameter references in the code as indexes into a
 * global parameter array for one scheme. The XML methods save and load the priority, code and
 * condition next to both data objects.
 */
using SyvaZo;
using DrawControl.Blocks;
using DrawControl.BlocksLibrary;
using DrawControl.BlockDialogWindows;
using DrawControl.Interfaces;
using DrawControl.Utilities;
using DrawControl.Views.Diagrams;
using MindFusion.Diagramming.Wpf;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace DrawControl.Links
{
    public class StateMachineLink : DiagramLink, IStructureDataHolder, IActionDataHolder, IDoubleClickableItem
    {
        public const string Type = "StateMachineLink";
        public const string Name = "StateMachineLink";

        private const string XmlPriorityTag = "Priority";
        private const string XmlCodeTag = "Code";
        private const string XmlConditionTag = "Condition";

        /// <summary>
        /// Runs once, before the first StateMachineLink is created, so the registry entry exists
        /// from then on.
        /// </summary>
        static StateMachineLink()
        {
            BlockDataRO data = new BlockDataRO()
            {
                Category = "State Machine",
                Tooltip = "",
                HelpText = "",
                CCodeCanChange = true,
                SupportSmartNaming = false,
                ParametersIsOfTypeExpression = true,
            };
            BlocksDB.Instance.Blocks.Add(Type, data);
        }

        public StructureData SData { get; set; } = new StructureData();
        public ActionData AData { get; set; } = new ActionData();

        public int Priority
        {
            get => _Priority;
            set
            {
                // Setting the priority updates its label at once. Before InitializeCommon has run,
                // LabelsManager is null and only the field changes.
                _Priority = value;
                LabelsManager?.RefreshLabels();
            }
        }
        /// <summary>
        /// Transitions start at priority 1.
        /// </summary>
        private int _Priority = 1;

        public StateMachineLinkLabelsManager LabelsManager { get; private set; }

        /// <summary>
        /// Code is a plain property; after changing it, UpdateCCode must be called to copy it into
        /// AData.CustomCode.
        /// </summary>
        public string Code { get; set; } = "";
        public string Condition { get; set; } = "";

        /// <summary>
        /// Leaves the data objects at their defaults and builds no labels or style. LoadFromXml
        /// calls InitializeCommon, so a link made this way and then loaded is fully set up.
        /// </summary>
        public StateMachineLink()
        {
        }
        public StateMachineLink(ActionData aData, StructureData sData)
        {
            this.SData = sData;
            this.AData = aData;
            UpdateCCode();
            InitializeCommon();
        }
        public void UpdateCCode()
        {
            AData.CustomCode = Code;
        }
        public string GetFinalCCode(int schemeIdx)
        {
            string ccode = Code;
            // Without a live connection, the number of parameter slots per block falls back to 30.
            int maxParams = CommAPIWrapper.Instance.IsConnected
                ? CommAPIWrapper.IdentityContainer.DrawMaxParamsPerBlocks : 30;
            int blockID = AData.ID;

            // Each match names one parameter, and TryGetVal turns its first capture group into an
            // index.
            var matches = DCCtoC_Block.ParamN_Regex.Matches(ccode);
            foreach (Match match in matches)
            {
                int paramIdx = DCCtoC_Block.TryGetVal(match.Groups[1].Value, "Parameter", maxParams);
                // The token to replace is "_Param" followed by the index, for example "_Param3"
                // for index 3.
                string paramN = "_ParamN".Replace("N", paramIdx.ToString());
                // Each block owns a run of maxParams slots. Example: block ID 2, maxParams 30 and
                // index 3 give slot (2 - 1) * 30 + 3 = 33.
                int globalMapIdx = (blockID - 1) * maxParams + paramIdx;
                string replacedParamN = $"gldDrawParams[{DCCtoC_Defines.DEF_SCHEME(schemeIdx)}][{globalMapIdx}]";

                ccode = DCCtoC_Block.ReplaceExact(ccode, paramN, replacedParamN);
            }
            return ccode;
        }

        /// <summary>
        /// Copy constructor used when a diagram is cloned. The data objects are rebuilt from the
        /// source's, and Priority is set before InitializeCommon so the new label shows it.
        /// </summary>
        public StateMachineLink(StateMachineLink other) : base(other, other.Origin, other.Destination)
        {
            this.SData = new StructureData(other.SData);
            this.AData = new ActionData(other.AData);
            this.Code = other.Code;
            this.Condition = other.Condition;
            this.Priority = other.Priority;
            UpdateCCode();
            InitializeCommon();
            //copy controlPoints
            ControlPoints.Clear();
            foreach (Point p in other.ControlPoints)
            {
                ControlPoints.Add(p);
            }
        }

        private void InitializeCommon()
        {
            Text = SData.Name;

            // The labels manager must exist before UpdateBrush runs below, because UpdateBrush
            // refreshes its labels.
            LabelsManager = new StateMachineLinkLabelsManager(this);

            //init name and color update
            SData.NameChanged += () => { Text = this.SData.Name; };
            SData.ColorChanged += UpdateBrush;
            // Applies the current color at once instead of waiting for the first ColorChanged.
            UpdateBrush(SData.Color);

            InitializeVisualStyle();
        }
        //initialize all the visual details of mindfusion(color, anchors' colors etc..)
        private void InitializeVisualStyle()
        {
            //set head arrow
            HeadShape = new Shape(new ElementTemplate[]
                 {
                    new LineTemplate(20, 100, 50, 0),
                    new LineTemplate(50, 0, 80, 100),
                    new LineTemplate(80, 100, 20, 100)
                 }, FillRule.EvenOdd, "myShape");
            // The head shape above is a closed triangle of three lines with its tip at (50, 0).
            HeadShapeSize = 15;
            HeadBrush = Brushes.Black;

            // Set the thickness of the link
            StrokeThickness = 1.0;

            // Set the font size of the link's text
            FontSize = 11;

            // Set the link's shape to a bezier curve
            Shape = MindFusion.Diagramming.Wpf.LinkShape.Bezier;
            // AutoRoute lets the diagram route the link around nodes.
            AutoRoute = true;
        }
        private void UpdateBrush(Color color)
        {
            // One brush colors the line, the arrow outline and the arrow fill, and then the labels
            // are given the same color.
            SolidColorBrush brush = new SolidColorBrush(color);
            Stroke = brush;
            HeadStroke = brush;
            HeadBrush = brush;
            LabelsManager.RefreshLabels();
        }

        public void SetNewNumOfParams(int newNumOfParams)
        {
            // Existing parameters keep their values: the first min(old, new) are cloned and the
            // rest are created fresh. Example: with 2 existing and newNumOfParams 4, the list
            // holds clones of the first two plus Parameter3 and Parameter4; asking for 1 drops the
            // second, and 0 leaves an empty list.
            List<ParamData> oldParamsData = AData.ParamsData.Parameters;
            List<ParamData> newParamsData = new List<ParamData>();

            for (int i = 0; i < newNumOfParams; i++)
            {
                if (i < oldParamsData.Count)
                    newParamsData.Add((ParamData)oldParamsData[i].Clone());
                else
                    newParamsData.Add(new ExpressionBlockParamData()
                    {
                        BlockType = StateMachineLink.Type,
                        Name = $"Parameter{i + 1}",
                    });
            }

            AData.ParamsData.Parameters = newParamsData;
        }

        public void OnDoubleClick(BaseDiagramV diagramV)
        {
            // The dialog is modal, so this returns only after it closes.
            StateMachineLinkDialogWnd dialogWnd = new StateMachineLinkDialogWnd(this, diagramV.DiagramM);
            dialogWnd.ShowDialog();
        }
        public void SetExecutionOrderLabel(int order)
        {
            return; //state machine link has no execution order
        }
        public void HideExecutionOrderLabel()
        {
            return; //state machine link has no execution order
        }

        #region Xml
        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            // Writes the base link data, then both data objects, then priority, code and condition
            // under their own tags; LoadFromXml reads them back by the same tags.
            base.SaveToXml(xmlElement, context);
            this.SData.SaveToXml(xmlElement, context);
            this.AData.SaveToXml(xmlElement, context);
            context.WriteInt(Priority, XmlPriorityTag, xmlElement);
            context.WriteString(Code, XmlCodeTag, xmlElement);
            context.WriteString(Condition, XmlConditionTag, xmlElement);
        }
        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            // The data objects are read from the child elements named StructureData and
            // ActionData.
            this.SData = new StructureData(xmlElement.SelectSingleNode("StructureData") as XmlElement);
            this.AData = new ActionData(xmlElement.SelectSingleNode("ActionData") as XmlElement);
            this.Priority = context.ReadInt(XmlPriorityTag, xmlElement);
            this.Code = context.ReadString(XmlCodeTag, xmlElement);
            this.Condition = context.ReadString(XmlConditionTag, xmlElement);
            // Labels, text and colors are rebuilt only after all values are read, so the priority
            // label shows the loaded priority.
            InitializeCommon();
        }
        #endregion
    }
}
