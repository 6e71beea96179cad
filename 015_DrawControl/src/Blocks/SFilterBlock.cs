/*
 * Defines the s-Filter block. Its static constructor registers the block's one input, one output
 * and 26 parameters in BlocksDB. Each instance turns its first 14 parameter values into C code
 * stored as CustomCode. The three integer settings and the non-adjustable b̃ and ã coefficients
 * come first, followed by the adjustable coefficients b5…b0 and a5…a0. Both constructing from
 * saved data and copying regenerate that code.
 */
using System;
using System.Windows;
using System.Windows.Media;

using DrawControl.BlockDialogWindows;
using DrawControl.BlocksLibrary;
using DrawControl.Views.Diagrams;

using MindFusion.Diagramming.Wpf;
using RenderOptions = MindFusion.Diagramming.Wpf.RenderOptions;

using QualaTix;

namespace DrawControl.Blocks
{
    public class SFilterBlock : NormalBlock
    {
        public const string Type = @"s-Filter";
        public const string Name = @"s-Filter";

        /// <summary>
        /// Runs once, before the type is first used, so the s-Filter entry is added to BlocksDB
        /// exactly once. Parameters are added in the order in which their positions are later read.
        /// </summary>
        static SFilterBlock()
        {
            var blockData = new BlockDataRO
            {
                Category = @"s-Filter",
                IsPopular = true,
                IconFileName = @"sFilter.svg",
                Width = 6,
                Height = 4,
                InputPortsNum = 1,
                OutputPortsNum = 1,
                CCodeCanChange = true,
                Tooltip = HardCodedBlocksHelpTexts.SFilterBlockTooltip,
                HelpText = HardCodedBlocksHelpTexts.SFilterBlockHelpText,
            };
            blockData.InputsPortsData.Add(new InputPortDataRO()
            {
                Name = "u",
                IsDirect = true,
            });
            blockData.OutputsPortsData.Add(new OutputPortDataRO()
            {
                Name = "y",
            });

            var efficientParam = new ParamDataRO
            {
                Tooltip = HardCodedBlocksHelpTexts.FilterBlockEfficientCodeParamTooltip,
                MaxValue = 1,
                IsAdjustable = false,
                Format = "Int",
            };
            var nNumeratorParam = new ParamDataRO
            {
                Tooltip = HardCodedBlocksHelpTexts.FilterBlockNumeratorOrderTooltip,
                MinValue = 0,
                MaxValue = 5,
                IsAdjustable = false,
                Format = "Int",
            };
            var nDenominator = new ParamDataRO
            {
                Tooltip = HardCodedBlocksHelpTexts.FilterBlockDenominatorOrderTooltip,
                MinValue = 0,
                MaxValue = 5,
                IsAdjustable = false,
                Format = "Int",
            };
            // These three land at positions 0, 1 and 2, which IsEfficientCode, NumeratorOrder and
            // DenominatorOrder read by position.
            blockData.Params.Add(HardCodedBlocksHelpTexts.FilterBlockEfficientCodeParamName, efficientParam);
            blockData.Params.Add(HardCodedBlocksHelpTexts.FilterBlockNumeratorOrderParamName, nNumeratorParam);
            blockData.Params.Add(HardCodedBlocksHelpTexts.FilterBlockDenominatorOrderParamName, nDenominator);
            // Adds b̃0…b̃5 at positions 3–8 and then ã1…ã5 at positions 9–13; there is no ã0.
            for (int i = 0; i <= 5; i++)
            {
                var param = new ParamDataRO
                {
                    MinValue = -1e300,
                    MaxValue = 1e300,
                    Format = "Float",
                    IsAdjustable = false,
                };
                blockData.Params.Add($"b̃{i}", param);
            }
            for (int i = 1; i <= 5; i++)
            {
                var param = new ParamDataRO
                {
                    MinValue = -1e300,
                    MaxValue = 1e300,
                    Format = "Float",
                    IsAdjustable = false,
                };
                blockData.Params.Add($"ã{i}", param);
            }

            // The adjustable coefficients are added from the highest index down, so they follow as
            // b5…b0 at positions 14–19 and a5…a0 at positions 20–25.
            for (int i = 5; i >= 0; i--)
            {
                var param = new ParamDataRO
                {
                    MinValue = -1e300,
                    MaxValue = 1e300,
                    IsAdjustable = true,
                    Format = "Float",
                    Tooltip = Local.SFilterBlock_ContinuousFilterCoefficientTooltip,
                };
                blockData.Params.Add($"b{i}", param);
            }
            for (int i = 5; i >= 0; i--)
            {
                var param = new ParamDataRO
                {
                    MinValue = -1e300,
                    MaxValue = 1e300,
                    IsAdjustable = true,
                    Format = "Float",
                    Tooltip = Local.SFilterBlock_ContinuousFilterCoefficientTooltip,
                };
                blockData.Params.Add($"a{i}", param);
            }

            BlocksDB.Instance.Blocks.Add(Type, blockData);
        }

        /// <summary>
        /// True only for a value of exactly 1; any other value counts as off.
        /// </summary>
        public bool IsEfficientCode => AData.ParamsData.Parameters[0].Value == 1;
        /// <summary>
        /// The cast truncates toward zero; the registered range is 0 to 5.
        /// </summary>
        public int NumeratorOrder => (int)AData.ParamsData.Parameters[1].Value;
        public int DenominatorOrder => (int)AData.ParamsData.Parameters[2].Value;

        public SFilterBlock()
        {
        }

        /// <summary>
        /// Regenerates CustomCode after the base constructor has filled AData, so the code matches
        /// the loaded parameters.
        /// </summary>
        public SFilterBlock(ActionData normalData, StructureData commonData) : base(new Diagram(), normalData, commonData)
        {
            UpdateCCode();
        }

        public SFilterBlock(SFilterBlock other) : base(other)
        {
            // Draws the ports again and regenerates the code from the copied parameters.
            DrawPorts();
            UpdateCCode();
        }

        /// <summary>
        /// Takes positions 0–13 (3 settings + 6 b̃ + 5 ã = 14) and replaces CustomCode with the
        /// code built from them. The adjustable b and a values are not passed.
        /// </summary>
        public void UpdateCCode()
        {
            var paramsData = AData.ParamsData.Parameters.GetRange(0, 14);
            AData.CustomCode = FilterCodeMngr.GetResultCCode(paramsData, Type);
        }

        public override DiagramItem Clone(bool clipboard)
        {
            return new SFilterBlock(this);
        }

        public override void Draw(DrawingContext graphics, RenderOptions options)
        {
            // Anchor points are painted after the base drawing, so they appear on top of it.
            base.Draw(graphics, options);
            DrawAnchorPoints(graphics);
        }

        public override void DrawAnchorPoints(DrawingContext graphics)
        {
            // Paints every anchor point in the pattern, passing its index and the point (0,0).
            for (int i = 0; i < AnchorPattern.Points.Count; i++)
            {
                AnchorPointPainter.DrawAnchorPoint(new DrawAnchorPointEventArgs(graphics, new Point(0, 0), this, AnchorPattern, i), this);
            }
        }

        protected override NormalBlockBaseWnd CreateDialogWnd(BaseDiagramV diagramV)
        {
            return new SFilterBlockDialogWnd(this, diagramV.DiagramM);
        }
    }
}
