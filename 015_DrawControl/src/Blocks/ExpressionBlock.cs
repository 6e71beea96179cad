/*
 * Defines a diagram block that holds one user-written expression and turns it into C code. The
 * static constructor registers the block's fixed description once in BlocksDB under Type. Each
 * instance keeps the expression text, tags its anchor points with port names and stores the
 * generated C text in AData.CustomCode through UpdateCCode. The same expression body is emitted as
 * both the idle and the run step, and the state-update step gets only a placeholder comment.
 * Expression is saved to and read from XML after the base block data.
 */
using DrawControl.BlockDialogWindows;
using DrawControl.BlocksLibrary;
using DrawControl.Views.Diagrams;
using MindFusion.Diagramming.Wpf;
using RenderOptions = MindFusion.Diagramming.Wpf.RenderOptions;
using System.Collections.Generic;
using System.Text;
using System.Windows.Media;
using System.Xml;

namespace DrawControl.Blocks
{
    public class ExpressionBlock : NormalBlock
    {
        #region Consts

        public const string Type = "CExpression";
        public const string Name = "Expression";
        public const string XmlExpressionTag = "Expression";

        #endregion

        #region static block data constructor

        /// <summary>
        /// Runs once for the type, before first use, and builds the read-only description that
        /// every ExpressionBlock shares through BlocksDB under the "CExpression" key.
        /// </summary>
        static ExpressionBlock()
        {
            BlockDataRO blockData = new BlockDataRO()
            {
                Category = "Math",
                InputPortsNum = 1,
                OutputPortsNum = 1,
                Width = 6,
                Height = 4,
                IsPopular = true,
                Tooltip = HardCodedBlocksHelpTexts.ExpressionBlockTooltip,
                HelpText = HardCodedBlocksHelpTexts.ExpressionBlockHelpText,
                IconFileName = "C-expression.svg",
                CCodeCanChange = true,
                SupportSmartNaming = false,
                ParametersIsOfTypeExpression = true,
            };
            // Registers 1000 input and 1000 output descriptors, In1 to In1000 and Out1 to Out1000,
            // so the port counts can later be raised as far as 1000 and each port still has a
            // named descriptor.
            for (int i = 1; i <= 1000; i++)
            {
                blockData.InputsPortsData.Add(new InputPortDataRO { Name = $"In{i}", IsDirect = true });
                blockData.OutputsPortsData.Add(new OutputPortDataRO { Name = $"Out{i}" });
            }
            // Only Parameter1 is registered here; SetNewNumOfParams adds more parameters on the
            // instance, named Parameter2, Parameter3 and so on.
            ParamDataRO paramData = new ParamDataRO { MinValue = -1e300, MaxValue = 1e300, Format = "Float" };
            blockData.Params.Add("Parameter1", paramData);

            BlocksDB.Instance.Blocks.Add(Type, blockData);
        }

        #endregion

        #region public properties

        /// <summary>
        /// The default expression sets output 1 to input 1 times parameter 1, built from the
        /// ExpressionAnalysisHelper prefixes so it follows whatever those prefixes are.
        /// </summary>
        public string Expression { get; set; } = "_" + ExpressionAnalysisHelper.OutputStr + "1 = _" + ExpressionAnalysisHelper.InputStr + "1 * _" +
                                                 ExpressionAnalysisHelper.ParamStr + "1;";

        #endregion

        #region constructors

        /// <summary>
        /// Unlike the other constructors, this one neither draws ports nor generates C code.
        /// </summary>
        public ExpressionBlock()
        {
        }

        public ExpressionBlock(ActionData normalData, StructureData commonData)
            : base(new MindFusion.Diagramming.Wpf.Diagram(), normalData, commonData)
        {
            DrawPorts();
            UpdateCCode();
        }

        public ExpressionBlock(ExpressionBlock other)
            : base(other)
        {
            // Expression is copied before DrawPorts and UpdateCCode so that the regenerated
            // CustomCode reflects the copied expression and not the default one.
            Expression = other.Expression;
            DrawPorts();
            UpdateCCode();
        }
        #endregion

        #region base overrides

        public override void DrawPorts()
        {
            base.DrawPorts();
            AttachTagsToAnchorPoint();
        }

        /// <summary>
        /// Anchor points are ordered with all inputs first, then all outputs, and the tags are
        /// 1-based; with 2 actual inputs and 3 points the tags are In1, In2, Out1.
        /// </summary>
        private void AttachTagsToAnchorPoint()
        {
            int actualInputsNum = SData.ActualInputPortsNum;
            for (int i = 0; i < AnchorPattern.Points.Count; i++)
            {
                if (i < actualInputsNum)
                {
                    AnchorPattern.Points[i].Tag = $"In{i + 1}";
                }
                else
                {
                    AnchorPattern.Points[i].Tag = $"Out{i - actualInputsNum + 1}";
                }
            }
        }

        public override DiagramItem Clone(bool clipboard)
        {
            return new ExpressionBlock(this);
        }

        public override void Draw(DrawingContext graphics, RenderOptions options)
        {
            base.Draw(graphics, options);
            DrawAnchorPoints(graphics);
        }

        public override string FindAnchorPointDataName(int anchorPointIndex)
        {
            if (anchorPointIndex < SData.ActualInputPortsNum)
            {
                return $"In{anchorPointIndex + 1}";
            }

            return $"Out{anchorPointIndex - SData.ActualInputPortsNum + 1}";
        }

        #endregion

        #region rendering

        public override void DrawAnchorPoints(DrawingContext graphics)
        {
            for (int i = 0; i < AnchorPattern.Points.Count; i++)
            {
                AnchorPointPainter.DrawAnchorPoint(new DrawAnchorPointEventArgs(graphics, new System.Windows.Point(0, 0), this,
                    AnchorPattern, i), this);
            }
        }

        #endregion

        #region code generation

        public void UpdateCCode()
        {
            // Only the constructors call this here, so after Expression changes, the caller must
            // call it again or CustomCode keeps the old text.
            AData.CustomCode = GetResultCCode(Expression);
        }

        public static string GetResultCCode(string expression)
        {
            StringBuilder sb = new StringBuilder();

            // Splits the expression on any line break and indents each line with two tabs, to sit
            // inside the double braces that AddFunction opens.
            string processedCode = FunctionsMngr.ExpressionToTabbedLines(expression, 2);
            FunctionsMngr.AddFunction(Type, "IdleRunStep", processedCode, sb, false, true);
            // The run step reuses the same body as the idle step, so the idle run already computes
            // the outputs from the current inputs.
            FunctionsMngr.AddFunction(Type, "RunStep", processedCode, sb, false, true);
            // Passes lastFunction true so no blank line follows the final function.
            FunctionsMngr.AddFunction(Type, "StateUpdateStep", "\t\t// no state update code for this block\n", sb, true, true);

            return sb.ToString();
        }
        #endregion

        #region resize

        /// <summary>
        /// Only records the counts; it does not redraw or retag the anchor points.
        /// </summary>
        public void SetNewActualPortsNum(int actualInputPortsNum, int actualOutputPortsNum)
        {
            SData.ActualInputPortsNum = actualInputPortsNum;
            SData.ActualOutputPortsNum = actualOutputPortsNum;
        }

        /// <summary>
        /// Keeps the Clone() of each existing parameter up to the new count and appends fresh ones;
        /// going from 2 to 4 keeps Parameter1 and Parameter2 and adds Parameter3 and Parameter4,
        /// while a count of 0 leaves an empty list.
        /// </summary>
        public void SetNewNumOfParams(int newNumOfParams)
        {
            int numOfParams = AData.ParamsData.NumOfParams;
            List<ParamData> newParamsDataList = new List<ParamData>();
            for (int i = 0; i < newNumOfParams; i++)
            {
                if (i < numOfParams)
                {
                    newParamsDataList.Add((ParamData)AData.ParamsData.Parameters[i].Clone());
                }
                else
                {
                    newParamsDataList.Add(new ExpressionBlockParamData { BlockType = Type, Name = $"Parameter{i+1}" });
                }
            }
            AData.ParamsData.Parameters = newParamsDataList;
        }

        #endregion

        #region property windows

        protected override NormalBlockBaseWnd CreateDialogWnd(BaseDiagramV diagramV)
        {
            return new ExpressionBlockDialogWnd(this, diagramV.DiagramM);
        }

        #endregion

        #region serialization

        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            // The base data is written first, then the expression under the "Expression" tag.
            base.SaveToXml(xmlElement, context);

            context.WriteString(Expression, XmlExpressionTag, xmlElement);
        }

        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);

            // Loading sets Expression but does not call UpdateCCode, so CustomCode is not
            // regenerated here.
            Expression = context.ReadString(XmlExpressionTag, xmlElement);
        }

        #endregion Serialization

    }
}
