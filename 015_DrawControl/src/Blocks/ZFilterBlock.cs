/*
 * Defines the discrete z-filter block: one direct input u, one output y, and parameters that set
 * the filter orders and coefficients, from which its C code is generated. The static constructor
 * registers, in order, an efficient-code flag, the numerator and denominator orders, coefficients
 * b0 to b5 and coefficients a1 to a5. The read-only properties read the first three of these by
 * position in AData.ParamsData.Parameters, so they rely on that order. UpdateCCode replaces
 * AData.CustomCode with FilterCodeMngr's output and runs on construction and on copy.
 */
using DrawControl.Blocks.Ports.Data;
using DrawControl.BlockDialogWindows;
using DrawControl.Views.Diagrams;
using DrawControl.BlocksLibrary;
using MindFusion.Diagramming.Wpf;
using RenderOptions = MindFusion.Diagramming.Wpf.RenderOptions;
using QualaTix;
using System;
using System.Windows;
using System.Windows.Media;

namespace DrawControl.Blocks
{
    public class ZFilterBlock : NormalBlock
    {
        public const string Type = "zFilter";
        public const string Name = "z-Filter";

        #region Filter block related properties
        public bool IsEfficientCode
        {
            // True only when the stored value equals exactly 1. The parameter is limited to the
            // range 0 to 1 with Int format.
            get { return (AData.ParamsData.Parameters[0].Value == 1); }
        }
        public int NumeratorOrder
        {
            // The cast truncates the stored value. The parameter range is 0 to 5.
            get { return (int)AData.ParamsData.Parameters[1].Value; }
        }
        public int DenominatorOrder
        {
            // Read from position 2, so this depends on the denominator order being the third
            // registered parameter.
            get { return (int)AData.ParamsData.Parameters[2].Value; }
        }
        #endregion

        static ZFilterBlock()
        {
            BlockDataRO blockData = new BlockDataRO()
            {
                Category = Name,
                IsPopular = true,
                Width = 6,
                Height = 4,
                InputPortsNum = 1,
                OutputPortsNum = 1,
                CCodeCanChange = true,
                Tooltip = HardCodedBlocksHelpTexts.ZFilterBlockTooltip,
                HelpText = HardCodedBlocksHelpTexts.ZFilterBlockHelpText,
                IconFileName = "TF(z).svg",
                SupportSmartNaming = false
            };

            blockData.InputsPortsData.Add(new InputPortDataRO() { Name = "u", IsDirect = true });
            blockData.OutputsPortsData.Add(new OutputPortDataRO() { Name = "y" });

            #region Parameters
            ParamDataRO effCodeParam = new ParamDataRO()
            {
                Tooltip = HardCodedBlocksHelpTexts.FilterBlockEfficientCodeParamTooltip,
                MinValue = 0,
                MaxValue = 1,
                IsAdjustable = false,
                NewLineAfter = false,
                Format = "Int",

            };
            ParamDataRO numeratorParam = new ParamDataRO()
            {
                Tooltip = HardCodedBlocksHelpTexts.FilterBlockNumeratorOrderTooltip,
                MinValue = 0,
                MaxValue = 5,
                IsAdjustable = false,
                Format = "Int",
            };
            ParamDataRO denominatorParam = new ParamDataRO()
            {
                Tooltip = HardCodedBlocksHelpTexts.FilterBlockDenominatorOrderTooltip,
                MinValue = 0,
                MaxValue = 5,
                IsAdjustable = false,
                Format = "Int",
            };
            // These three Add calls fix the positions used by the properties above: the flag at 0,
            // the numerator order at 1 and the denominator order at 2.
            blockData.Params.Add(HardCodedBlocksHelpTexts.FilterBlockEfficientCodeParamName, effCodeParam);
            blockData.Params.Add(HardCodedBlocksHelpTexts.FilterBlockNumeratorOrderParamName, numeratorParam);
            blockData.Params.Add(HardCodedBlocksHelpTexts.FilterBlockDenominatorOrderParamName, denominatorParam);

            // Registers six numerator coefficients, b0 through b5, one for each numerator order
            // from 0 to the maximum of 5. Each coefficient is an adjustable Float with a range of
            // ±1e300.
            for (int i = 0; i <= 5; i++)
            {
                ParamDataRO param = new ParamDataRO()
                {
                    Tooltip = Local.ZFilterBlock_DiscreteFilterCoefficientTooltip,
                    MinValue = -1e+300,
                    MaxValue = 1e+300,
                    IsAdjustable = true,
                    Format = "Float"
                };
                blockData.Params.Add("b" + i, param);
            }

            // The denominator loop starts at 1, so five coefficients are registered, a1 through
            // a5, and there is no a0 parameter.
            for (int i = 1; i <= 5; i++)
            {
                ParamDataRO param = new ParamDataRO()
                {
                    Tooltip = Local.ZFilterBlock_DiscreteFilterCoefficientTooltip,
                    MinValue = -1e+300,
                    MaxValue = 1e+300,
                    IsAdjustable = true,
                    Format = "Float"
                };
                blockData.Params.Add("a" + i, param);
            }
            #endregion

            BlocksDB.Instance.Blocks.Add(Type, blockData);
        }

        #region Block Constructors
        public ZFilterBlock()
        {
        }

        public ZFilterBlock(ActionData normalData, StructureData commonData) : base(new Diagram(), normalData, commonData)
        {
            // Generating the code here means CustomCode matches the parameters supplied in the
            // action data from the moment of construction.
            UpdateCCode();
        }

        public ZFilterBlock(ZFilterBlock other) : base(other)
        {
            DrawPorts();
            // The copy regenerates its code from its own copied parameters rather than relying on
            // the original's CustomCode.
            UpdateCCode();
        }
        #endregion

        #region Region of memebers/methods created for filter block
        public void UpdateCCode()
        {
            // Overwrites any previous CustomCode completely. It must be called again after the
            // parameters change, or the stored code will describe the old filter.
            AData.CustomCode = FilterCodeMngr.GetResultCCode(AData.ParamsData.Parameters, Type);
        }
        #endregion

        #region MindFusion Overrides
        public override DiagramItem Clone(bool clipboard)
        {
            return new ZFilterBlock(this);
        }

        /// <summary>
        /// Called to draw the shape represented by the node.
        /// </summary>
        public override void Draw(DrawingContext graphics, RenderOptions options)
        {
            base.Draw(graphics, options);
            DrawAnchorPoints(graphics);
        }

        /// <summary>
        /// Draw all anchor points
        /// </summary>
        public override void DrawAnchorPoints(DrawingContext graphics)
        {
            // Loops over every anchor so that both the input and the output port are painted.
            for (int i = 0; i < AnchorPattern.Points.Count; i++)
            {
                AnchorPointPainter.DrawAnchorPoint(new DrawAnchorPointEventArgs(graphics, new Point(0, 0), this, this.AnchorPattern, i), this);
            }
        }

        #endregion

        protected override NormalBlockBaseWnd CreateDialogWnd(BaseDiagramV diagramV)
        {
            return new ZFilterBlockDialogWnd(this, diagramV.DiagramM);
        }
    }


}
