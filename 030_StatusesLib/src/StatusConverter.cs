/*
 * The state texts beside an axis status panel, worked out from its status values and leds:
 * simulated motor, homing or tracking; burn-in mode; the user program's state; the saturation
 * warning. Each call may come from a communication thread, so the text block is set on its own
 * dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PCSuiteCommons;
using PCSuiteControls;

namespace StatusesLib
{
    public static class StatusConverter
    {
        /// <summary>
        /// MotorType 5 is the simulated motor; otherwise HomingOn, then PTPKeepMoving, gives the text.
        /// </summary>
        public static void SetSimHomTrckState(int motorType, int homingOn, int ptpKeepMoving, TextBlock textBlock)
        {
            string text = motorType == 5 ? "Simulation" : homingOn != 0 ? "Homing" : ptpKeepMoving != 0 ? "Tracking" : "";
            Show(textBlock, text, null, Visibility.Hidden);
        }

        /// <summary>
        /// collapseWhenOff frees the text's place while the mode is off.
        /// </summary>
        public static void SetBurnInMode(int burnInMode, TextBlock textBlock, bool collapseWhenOff)
        {
            Show(textBlock, burnInMode != 0 ? "Burn-In Mode" : "", Commons.CLR_RedDark, collapseWhenOff ? Visibility.Collapsed : Visibility.Hidden);
        }

        /// <summary>
        /// Follows the user-program led: green while a thread runs, red when one halted on an error.
        /// </summary>
        public static void SetUserProgTextBlock(Led led, TextBlock textBlock)
        {
            Brush color = led.LedColor;
            string text = Equals(color, Commons.CLR_GreenDark) ? "U.P. running" : Equals(color, Commons.CLR_RedDark) ? "U.P. error" : "";
            Show(textBlock, text, color, Visibility.Hidden);
        }

        /// <summary>
        /// A red led (saturation reached) shows the steady text; yellow or orange (near it) the
        /// blinking one.
        /// </summary>
        public static void SetSatWarnState(Led led, TextBlock constTextBlock, TextBlock blinkTextBlock)
        {
            Brush color = led.LedColor;
            bool isSaturated = Equals(color, Commons.CLR_RedDark);
            bool isNear = Equals(color, Commons.CLR_Yellow) || Equals(color, Commons.CLR_Orange);
            constTextBlock.Dispatcher.Invoke(new Action(() =>
            {
                constTextBlock.Visibility = isSaturated ? Visibility.Visible : Visibility.Hidden;
                blinkTextBlock.Visibility = isNear ? Visibility.Visible : Visibility.Hidden;
            }));
        }

        private static void Show(TextBlock textBlock, string text, Brush foreground, Visibility whenEmpty)
        {
            textBlock.Dispatcher.Invoke(new Action(() =>
            {
                textBlock.Text = text;
                if (foreground != null)
                    textBlock.Foreground = foreground;
                textBlock.Visibility = text.Length > 0 ? Visibility.Visible : whenEmpty;
            }));
        }
    }
}
