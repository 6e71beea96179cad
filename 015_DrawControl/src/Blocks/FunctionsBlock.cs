/*
 * Defines a diagram block whose user writes three separate C bodies: one for the idle step, one
 * for the run step and one for the state-update step. The static constructor registers the block's
 * description once in BlocksDB. Each instance holds the three expression texts, tags its anchor
 * points and stores the generated C text in AData.CustomCode through UpdateCCode. All three
 * expressions are saved to and read from XML after the base block data.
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
    public class FunctionsBlock : NormalBlock
    {
        #region Consts

        public const string Type = "CFunctions";
        public const string Name = "CFunctions";
        public const string XmlIdleExpressionTag = "IdleExpression";
        public const string XmlRunStepExpressionTag = "RunStepExpression";
        public const string XmlStateUpdateExpressionTag = "StateUpdateExpression";

        #endregion

        #region static block data constructor

        static FunctionsBlock()
        {
            BlockDataRO blockData = new BlockDataRO()
            {
                Category = "Math",
                InputPortsNum = 1,
                OutputPortsNum = 1,
                Width = 8,
                Height = 4,
                IconFileName = "C-Functions.svg",
                IsPopular = true,
                Tooltip = HardCodedBlocksHelpTexts.FunctionsBlockTooltip,
                HelpText = HardCodedBlocksHelpTexts.FunctionsBlockHelpText,
                CCodeCanChange = true,
                SupportSmartNaming = false,
            };
            // Registers 1000 input and 1000 output descriptors named with the
            // ExpressionAnalysisHelper prefixes, so the port counts can be raised as far as 1000.
            for (int i = 1; i <= 1000; i++)
            {
                blockData.InputsPortsData.Add(new InputPortDataRO { Name = $"{ExpressionAnalysisHelper.InputStr}{i}", IsDirect = true });
                blockData.OutputsPortsData.Add(new OutputPortDataRO { Name = $"{ExpressionAnalysisHelper.OutputStr}{i}" });
            }
            ParamDataRO paramData = new ParamDataRO { MinValue = -1e300, MaxValue = 1e300, Format = "Float", IsAdjustable = true };
            blockData.Params.Add("Parameter1", paramData);

            BlocksDB.Instance.Blocks.Add(Type, blockData);

        }
	
		#endregion

			#region public properties

        /// <summary>
        /// The default bodies form a first-order recursion: idle clears Memory1 and Out1, run
        /// computes Out1 = In1 + Memory1·Param1, and state update stores Out1 in Memory1.
        /// </summary>
        public string IdleExpression { get; set; } = $"_{ExpressionAnalysisHelper.MemoryStr}1 = 0.0;" + System.Environment.NewLine +
                                                      $"_{ExpressionAnalysisHelper.OutputStr}1 = 0.0;";

        /// <summary>
        /// With Param1 = 0.5 and a constant input of 1, run and state update taken in turn give
        /// outputs of 1, 1.5, 1.75 and so on.
        /// </summary>
        public string RunStepExpression { get; set; } = $"_{ExpressionAnalysisHelper.OutputStr}1 = _{ExpressionAnalysisHelper.InputStr}1" +
                                                        $" + _{ExpressionAnalysisHelper.MemoryStr}1 * _" +
                                                        $"{ExpressionAnalysisHelper.ParamStr}1;";

        public string StateUpdateExpression { get; set; } = $"_{ExpressionAnalysisHelper.MemoryStr}1 = _{ExpressionAnalysisHelper.OutputStr}1;";

		#endregion

		#region constructors

		/// <summary>
		/// Unlike the other constructors, this one neither draws ports nor generates C code.
		/// </summary>
		public FunctionsBlock()
        {
        }

        public FunctionsBlock(ActionData normalData, StructureData commonData)
            : base(new MindFusion.Diagramming.Wpf.Diagram(), normalData, commonData)
        {
            DrawPorts();
            UpdateCCode();
        }

        public FunctionsBlock(FunctionsBlock other)
            : base(other)
        {
            // The three bodies are copied before UpdateCCode so that the generated code matches
            // the copy.
            IdleExpression = other.IdleExpression;
            RunStepExpression = other.RunStepExpression;
            StateUpdateExpression = other.StateUpdateExpression;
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
        /// Inputs take the first anchor points and outputs the rest, with 1-based numbers; with 1
        /// input and 2 points the tags are the input prefix plus 1, then the output prefix plus 1.
        /// </summary>
        private void AttachTagsToAnchorPoint()
        {
            int actualInputsNum = SData.ActualInputPortsNum;
            for (int i = 0; i < AnchorPattern.Points.Count; i++)
            {
                if (i < actualInputsNum)
                {
                    AnchorPattern.Points[i].Tag = $"{ExpressionAnalysisHelper.InputStr}{i + 1}";
                }
                else
                {
                    AnchorPattern.Points[i].Tag = $"{ExpressionAnalysisHelper.OutputStr}{i - actualInputsNum + 1}";
                }
            }
        }

        public override DiagramItem Clone(bool clipboard)
        {
            return new FunctionsBlock(this);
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
                return $"{ExpressionAnalysisHelper.InputStr}{anchorPointIndex + 1}";
            }

            return $"{ExpressionAnalysisHelper.OutputStr}{anchorPointIndex - SData.ActualInputPortsNum + 1}";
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
            // Only the constructors call this here, so after any of the three expressions changes,
            // the caller must call it again for CustomCode to follow.
            AData.CustomCode = GetResultCCode(IdleExpression, RunStepExpression, StateUpdateExpression);
        }

        /// <summary>
        /// Each body is split into lines and indented with two tabs on its own; the functions are
        /// emitted in the order idle, run, state update, and only the last one is marked as last.
        /// </summary>
        public static string GetResultCCode (string idleExpression, string runStepExpression, string stateUpdateExpression)
        {
            StringBuilder sb = new StringBuilder();

            string idleProcessedCode = FunctionsMngr.ExpressionToTabbedLines(idleExpression, 2);
            string runStepProcessedCode = FunctionsMngr.ExpressionToTabbedLines(runStepExpression, 2);
            string stateUpdateProcessedCode = FunctionsMngr.ExpressionToTabbedLines(stateUpdateExpression, 2);
            FunctionsMngr.AddFunction(Type, "IdleRunStep", idleProcessedCode, sb, false, true);
            FunctionsMngr.AddFunction(Type, "RunStep", runStepProcessedCode, sb, false, true);
            FunctionsMngr.AddFunction(Type, "StateUpdateStep", stateUpdateProcessedCode, sb, true, true);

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
        /// Keeps the Clone() of existing parameters up to the new count and appends new ones named
        /// Parameter{n}; shrinking from 3 to 1 keeps only Parameter1.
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
                    newParamsDataList.Add(new ExpressionBlockParamData { BlockType = FunctionsBlock.Type, Name = $"Parameter{i + 1}" });
                }
            }
            AData.ParamsData.Parameters = newParamsDataList;
        }

        #endregion

        #region property windows

        protected override NormalBlockBaseWnd CreateDialogWnd(BaseDiagramV diagramV)
        {
            return new FunctionsBlockDialogWnd(this, diagramV.DiagramM);
        }

        #endregion

        #region serialization


        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);

            // The three bodies are written under separate tags after the base data and are read
            // back in the same way.
            context.WriteString(IdleExpression, XmlIdleExpressionTag, xmlElement);
            context.WriteString(RunStepExpression, XmlRunStepExpressionTag, xmlElement);
            context.WriteString(StateUpdateExpression, XmlStateUpdateExpressionTag, xmlElement);
        }

        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);

            // Loading does not call UpdateCCode, so CustomCode is not regenerated here.
            IdleExpression = context.ReadString(XmlIdleExpressionTag, xmlElement);
            RunStepExpression = context.ReadString(XmlRunStepExpressionTag, xmlElement);
            StateUpdateExpression = context.ReadString(XmlStateUpdateExpressionTag, xmlElement);
        }

        #endregion Serialization

    }
}
