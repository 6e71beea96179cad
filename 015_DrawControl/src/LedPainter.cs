/*
 * Draws a small rectangular status LED beside a block, coloured from the block's live status value
 * and its LED settings. DrawLed is the only entry point: it reads the value and the two colours,
 * picks the LED rectangle from the block type and flip state, then hands off to either the bit
 * test or the value test. Each test only chooses between the active and the non-active brush and
 * draws one filled rectangle with no outline. The class keeps no state, so every redraw recomputes
 * everything from the node.
 */
using DrawControl.Blocks;
using DrawControl.Enums;
using DrawControl.Utilities;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using static ToolsLib.UserPanels.EntryData;

namespace DrawControl
{
    public static class LedPainter
    {
        #region Consts
        /// <summary>
        /// The LED size is fixed in block coordinates and does not scale with the block.
        /// </summary>
        private const int _LedHeight = 20;
        private const int _LedWidth = 10; 
        #endregion

        #region Public methods

        public static void DrawLed(NormalBlock node, DrawingContext drawingContext)
        {
            // "No LED" and blocks that cannot show an LED draw nothing.
            if (!node.CanDrawLed || node.ExtStatusesVM.SelectedType == "No LED")
                return;

            var val = node.LabelsManager.SFTB_Status.Value;

            var ledRect = GetLedRect(node);
            var activeColor = node.ExtStatusesVM.LedActiveColor;
            var nonActiveColor = node.ExtStatusesVM.LedNonActiveColor;
            // New brushes are built on every draw, so colour changes in the settings show up on
            // the next redraw.
            var activeBrush = new SolidColorBrush(activeColor);
            var nonActiveBrush = new SolidColorBrush(nonActiveColor);

            // Any other selected type falls through and draws nothing.
            switch (node.ExtStatusesVM.SelectedType)
            {
                case "Bit Condition":
                    DrawLedBasedOnBitCondition(node, drawingContext, val, activeBrush, nonActiveBrush, ledRect);
                    break;
                case "Value Condition":
                    DrawLedBasedOnValueCondition(node, drawingContext, val, activeBrush, nonActiveBrush, ledRect);
                    break;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Calculates the position of the LED depending on the block orientation.
        /// 
        /// LEDs always have the same size,
        /// Checking if the 0 index corresponds to the input or the output side is tricky because of the symmetry system.
        /// If the block is signals or is tocontroller, index 0 (bit 0) is always on the left side, no matter if the symmetry is flipped or not.
        /// If the block is not signals and not toController (is "NormalBlock" or "SymmetryBlock"), we need to check if the symmetry was flipped or not in order to know the side where we need to map the LED
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private static Rect GetLedRect(NormalBlock node)
        {
            var nodeWidth = node.Bounds.Width;

            if (node.IsSignalsBlock || node.IsToController)
            {
                // Signals and to-controller blocks put the LED on the right when not flipped and
                // on the left when flipped, which is the reverse of every other block.
                return node.IsFlipped ? GetLedRectFromLeft() : GetLedRectFromRight(nodeWidth);
            }
            else
            {
                return node.IsFlipped ? GetLedRectFromRight(nodeWidth) : GetLedRectFromLeft();
            }
        }

        private static Rect GetLedRectFromLeft()
        {
            // Starts at x = -20 with width 10, so the LED spans -20 to -10 and leaves a 10-unit
            // gap from the block's left edge.
            return new Rect(-_LedHeight, 0, _LedWidth, _LedHeight);
        }

        private static Rect GetLedRectFromRight(double nodeWidth)
        {
            // With a node width of 100 the LED spans x = 110 to 120, again leaving a 10-unit gap
            // from the block's right edge.
            return new Rect(nodeWidth + _LedWidth, 0, _LedWidth, _LedHeight);
        }


        private static void DrawLedBasedOnBitCondition(NormalBlock node, DrawingContext drawingContext, double val, SolidColorBrush activeColor, SolidColorBrush nonActiveColor, Rect ledRect)
        {
            int selectedBit = node.ExtStatusesVM.BitConfigVM.SelectedBit;
            int  ledActiveOn = node.ExtStatusesVM.BitConfigVM.LedActiveOn;

            // The value is truncated to an integer before testing, so 5.9 is tested as 5.
            if (IsBitSet((int)val, selectedBit, ledActiveOn))
                drawingContext.DrawRectangle(activeColor, null, ledRect);
            else
                drawingContext.DrawRectangle(nonActiveColor, null, ledRect);
        }

        private static void DrawLedBasedOnValueCondition(NormalBlock node, DrawingContext drawingContext, double val, SolidColorBrush activeColor, SolidColorBrush nonActiveColor, Rect ledRect)
        {
            ConditionType condition = node.ExtStatusesVM.ValueConfigVM.ValueCondition;
            double conditionOneVal = node.ExtStatusesVM.ValueConfigVM.ValueConditionOne;
            double conditionTwoVal = node.ExtStatusesVM.ValueConfigVM.ValueConditionTwo;

            var ledColor = IsConditionMet(condition, val, conditionOneVal, conditionTwoVal) ? activeColor : nonActiveColor;
            drawingContext.DrawRectangle(ledColor, null, ledRect);
        }

        private static bool IsConditionMet(ConditionType condition, double val, double conditionOneVal, double conditionTwoVal)
        {
            // Both range checks include their ends: with limits 2 and 5, a value of 5 is InRange
            // and a value of 5.1 is OutOfRange.
            return condition switch
            {
                ConditionType.Equals => val == conditionOneVal,
                ConditionType.NotEquals => val != conditionOneVal,
                ConditionType.BiggerThan => val > conditionOneVal,
                ConditionType.SmallerThan => val < conditionOneVal,
                ConditionType.InRange => val >= conditionOneVal && val <= conditionTwoVal,
                ConditionType.OutOfRange => val < conditionOneVal || val > conditionTwoVal,
                _ => false,
            };
        }

        private static bool IsBitSet(long num, int bitPos, int activeOn)
        {
            // Bit 3 gives the mask 8; with the value 10 (binary 1010), bit 1 is set and bit 2 is
            // clear.
            long mask = 1 << bitPos;
            // An activeOn of 0 inverts the test, so the LED is lit while the chosen bit is clear.
            if (activeOn == 0)
                return (num & mask) == 0;
            else
                return (num & mask) != 0;
        }


        #endregion
    }
}
