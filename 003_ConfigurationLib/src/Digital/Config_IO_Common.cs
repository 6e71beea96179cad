/*
 * Shared helpers for the digital I/O configuration screens. Some lay out rows of LEDs, labels and
 * combo boxes on a WPF Canvas. Others pack and unpack bits between those controls and integers:
 * LED or combo i maps to bit i. The axis combo helpers convert between a combo selection and a
 * mode value whose high 16 bits are an axes mask and whose low bits are a function number. The
 * axis combo holds one item per axis, then "All", then optionally one "User: " item for a custom
 * set of axes.
 */
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PCSuiteControls;
using System.Windows.Input;
using PCSuiteCommons;
using StatusesLib;
using System;
using System.Linq;
using GeneralServices;
using GeneralComms;
using SyvaZo.Services;

namespace ConfigurationLib.Digital
{
    static class Config_IO_Common
    {
        public enum RefreshReason { Connecting, AxisChanged, RemoteStateChanged }

        /// <summary>
        /// Combo index 0 means input and index 1 means output, which SumCombos and
        /// SetCombosAcordingToNumber treat as bit values.
        /// </summary>
        public readonly static List<string> BiDirItems = new List<string> { "0 - Input", "1 - Output" };

        public const string ModeHighTooltip = "Defines the axis/axes to which the optional special software functionality relates to";
        public static GridLength GridWidth { get; } = new GridLength(MainWidth);
        public const int ItemsInRow = 8;    //used for layout and bytes

        public const int LeftStart = 95;    //used for layout
        public const double LeftStep = 105;

        public const double BitNumLeftStart = 130;

        public const double LedsLeftStart = 137;
        public const double MainWidth = 959;
        public const double GroupWidth = 938;

        public const string BiDirConfig = "BiDirConfig";

        const string _AllStr = "All";
        const string _UserStr = "User: ";

        /// <summary>
        /// A CI master reports no bidirectional I/Os; otherwise the count comes from the bit width
        /// of BiDirConfig's maximum value.
        /// </summary>
        public static int NumOfBiDirIOs()
        {
            if (SyvaZo.CommAPIWrapper.IdentityContainer.IsCiMaster)
                return 0;
            return GetNumByMaxValue(BiDirConfig);
        }

        /// <summary>
        /// Returns the number of bits the mnemonic's maximum value spans, e.g. MaxValue 255 gives
        /// log2(256) = 8, or 0 when the mnemonic is unknown; Math.Max keeps the result from going
        /// below zero.
        /// </summary>
        public static int GetNumByMaxValue(string who)
        {
            var maxValLookup = SyvaZo.CommAPIWrapper.MessagesContainer.MnemonicToData;
            if (!maxValLookup.ContainsKey(who.ToUpper()))
                return 0;
            return Math.Max((int)Math.Log(maxValLookup[who.ToUpper()].MaxValue + 1, 2), 0);
        }

        /// <summary>
        /// LED i contributes bit i when lit, e.g. LEDs 0 and 2 lit give 5.
        /// </summary>
        public static int SumLedsValues(List<Led> leds)
        {
            int sum = 0;
            for (int i = 0; i < leds.Count; i++)
            {
                int b = GetNumberAcordingToLedColor(leds[i]);
                sum += b << i;
            }

            return sum;
        }
        public static int SumCombos(List<ComboBox> cboxes)
        {
            int sum = 0;
            for (int i = 0; i < cboxes.Count; i++)
            {
                int b = cboxes[i].SelectedIndex;
                sum += b << i;
            }

            return sum;
        }

        /// <summary>
        /// Inverse of SumCombos: bit i set selects index 1 on combo i. setNotModified resets the
        /// text colour to black.
        /// </summary>
        public static void SetCombosAcordingToNumber(List<ComboBox> combos, int number, bool setNotModified)
        {
            for (int i = 0; i < combos.Count; i++)
            {
                bool checkBit = ((number & (1 << i)) > 0);
                combos[i].SelectedIndex = checkBit ? 1 : 0;
                if (setNotModified)
                    combos[i].Foreground = Brushes.Black;
            }
        }

        /// <summary>
        /// Places LEDs in rows of ItemsInRow starting at LedsLeftStart. top is passed by reference,
        /// so the caller continues below the last row; e.g. 12 LEDs make two rows and advance top
        /// by distBetweenRows once.
        /// </summary>
        public static void InitLedsGroup(List<Led> leds, Canvas canvas, int numOfLeds, ref double top, int distBetweenRows,
            string lbl, string tooltip, MouseButtonEventHandler clickHandler)
        {
            leds.Clear();
            double left = LedsLeftStart;
            for (int i = 0; i < numOfLeds; i++)
            {
                if (IsNextRow(i))
                {//next row
                    top += distBetweenRows;
                    left = LedsLeftStart;
                }
                // Each row start gets the group label, raised 5 units to line up with the LEDs.
                if (i % ItemsInRow == 0)
                {
                    Label label = new Label() { Content = lbl };
                    Canvas.SetTop(label, top - 5);
                    Canvas.SetLeft(label, 0);
                    canvas.Children.Add(label);
                }
                // Each '#' in the tooltip becomes the LED's zero-based index.
                var l = new Led() { ToolTip = tooltip.Replace("#", string.Format("{0}", i)) };
                if (clickHandler != null)
                    l.MouseLeftButtonUp += clickHandler;
                leds.Add(l);
                Canvas.SetTop(leds[leds.Count - 1], top);
                Canvas.SetLeft(leds[leds.Count - 1], left);
                canvas.Children.Add(leds[leds.Count - 1]);
                left += LeftStep;
            }
        }

        /// <summary>
        /// Two-digit numbers shift 3 units left.
        /// </summary>
        public static double AccountForLongLabel(int num, double left, int offset)
        {
            return offset + (num < 10 ? left : left - 3);
        }

        public static bool IsNextRow(int i)
        {
            // Index 0 starts the first row, so it does not count as a new row.
            return i > 0 && i % ItemsInRow == 0;
        }

        public static void AddLabelToCanvas(Canvas canvas, string text, double top, double left = 0)
        {
            Label label = new Label() { Content = text };
            Canvas.SetTop(label, top);
            Canvas.SetLeft(label, left);
            canvas.Children.Add(label);
        }
        public static void AddExistingLabelToCanvas(Canvas canvas, Label label, double top, double left)
        {
            Canvas.SetTop(label, top);
            Canvas.SetLeft(label, left);
            canvas.Children.Add(label);
        }

        public static ComboBox AddComboBoxToCanvas(Canvas canvas, int width, double top, double left, string tooltip)
        {
            ComboBox combo = new ComboBox() { Width = width, ToolTip = tooltip };
            Canvas.SetTop(combo, top);
            Canvas.SetLeft(combo, left);
            canvas.Children.Add(combo);
            return combo;
        }

        /// <summary>
        /// searechedBit is a mask, and every bit in it must be set for the LED to light. Blue marks
        /// a modified value and dark green an unmodified one.
        /// </summary>
        public static void SetLedColorAcordingToNumber(Led led, int number, int searechedBit, bool SetModifiedColor)
        {
            if ((number & searechedBit) == searechedBit)
                led.LedColor = SetModifiedColor ? Commons.CLR_Blue : Commons.CLR_GreenDark;
            else
                led.LedColor = Brushes.Transparent;
        }

        public static int GetNumberAcordingToLedColor(Led led)
        {
            // Both lit colours count as 1, so SumLedsValues includes modified LEDs.
            if (led.LedColor.Equals(Commons.CLR_GreenDark) || led.LedColor.Equals(Commons.CLR_Blue))
                return 1;
            return 0;
        }

        public static void InitAxisCombo(ComboBox axisCB)
        {
            for (int i = 0; i < SyvaZo.CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
            {
                char axis = (char)('A' + i);
                axisCB.Items.Add(axis.ToString());
            }

            // "All" sits at index NumberOfAxes, which GetModeValByCombos and SetAxisComboSelection
            // rely on.
            axisCB.Items.Add(_AllStr);
        }

        public static void SetAxisComboSelection(ComboBox axisCB, ushort axisVal)
        {
            int noaEtal = SyvaZo.CommAPIWrapper.IdentityContainer.NumberOfAxes;
            // Removes a "User: " item left by an earlier call so the list holds at most one.
            if (axisCB.Items.Count > noaEtal + 1)
                axisCB.Items.RemoveAt(noaEtal + 1);

            // A mask of 0 selects axis A.
            if (axisVal == 0)
            {
                axisCB.SelectedIndex = 0;
                return;
            }

            // BitArray lists bits lowest first, and Take drops bits beyond the axis count; e.g.
            // with 4 axes, 0b0101 gives [1,0,1,0].
            int[] bits = new BitArray(new int[] { axisVal }).Cast<bool>()
                .Select(bit => bit ? 1 : 0)
                .Take(noaEtal)
                .ToArray();
            int numOfSelected = bits.Sum();

            // No bit within the axis count falls back to axis A, like a mask of 0.
            if (numOfSelected == 0)
            {
                axisCB.SelectedIndex = 0;
                return;
            }

            if (numOfSelected == noaEtal)
            {//all axes selected
                axisCB.SelectedIndex = noaEtal;
                return;
            }

            if (numOfSelected == 1)
            {//a single axis selected
                for (int i = 0; i < bits.Length; i++)
                {
                    if (bits[i] != 0)
                    {
                        axisCB.SelectedIndex = i;
                        return;
                    }
                }
            }

            //multiple selections
            string userItem = _UserStr;
            // With 4 axes, bits [1,0,1,0] add and select "User: A,C".
            for (int i = 0; i < noaEtal; i++)
            {
                if (bits[i] != 0)
                    userItem += (char)(65 + i) + ",";
            }
            axisCB.Items.Add(userItem.TrimEnd(','));
            axisCB.SelectedIndex = axisCB.Items.Count - 1;
        }

        public static uint GetModeValByCombos(ComboBox funcCB, ComboBox axisCB)
        {
            // The last function item maps to 0, and any other index is the function number itself.
            uint funcVal = (uint)(funcCB.SelectedIndex == funcCB.Items.Count - 1 ? 0 : funcCB.SelectedIndex);
            uint axisVal = 0;
            int noaEtal = SyvaZo.CommAPIWrapper.IdentityContainer.NumberOfAxes;
            if (axisCB.SelectedIndex < noaEtal)
                axisVal = 1u << axisCB.SelectedIndex;
            else if (axisCB.SelectedIndex == noaEtal)
            {
                for (int i = 0; i < noaEtal; i++)
                    axisVal |= 1u << i;
            }
            else
                axisVal = axisCB.SelectedItem.ToString().Substring(_UserStr.Length).Split(',')
                    .Aggregate(axisVal, (current, axis) => current | 1u << (axis[0] - 'A'));

            // The function stays in the low bits and the axes mask goes in the high 16 bits; e.g.
            // function 5 with mask 0b101 gives 0x00050005.
            return funcVal | axisVal << 16;
        }

        /// <summary>
        /// A single letter returns that axis and "All" returns every axis. Anything else is read as
        /// a "User: " item: the prefix and spaces are removed and the first character of each comma
        /// part is taken, so "User: A,C" gives ['A','C'].
        /// </summary>
        public static char[] ParseAxisComboBox(string comboStr)
        {
            if (comboStr.Length == 1)
                return new char[] { comboStr[0] };

            char[] ret;
            if (comboStr == _AllStr)
            {
                ret = new char[SyvaZo.CommAPIWrapper.IdentityContainer.NumberOfAxes];
                for (int a = 0; a < ret.Length; a++)
                    ret[a] = (char)('A' + a);
                return ret;
            }

            string axesStr = comboStr.Remove(0, _UserStr.Length).Replace(" ", "");
            string[] parts = axesStr.Split(',');
            ret = new char[parts.Length];
            for (int p = 0; p < parts.Length; p++)
                ret[p] = parts[p][0];
            return ret;
        }
    }
}
