/*
 * Shows an LED whose colour follows a status text box. Each text change parses the text as an
 * integer and colours the LED by either one bit of that value or a value comparison from the entry
 * data. The constructor chooses which of the two handlers to attach and builds a tooltip that
 * states the active condition.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PCSuiteCommons;

namespace ToolsLib.UserPanels
{
    /// <summary>
    /// Interaction logic for UserLedBitCondition.xaml
    /// </summary>
    public partial class UserLedBitCondition : UserControl
    {
        public UserLedBitCondition(EntryData entryData, string mnemonic, bool isBit)
        {
            InitializeComponent();

            TBLOCK_Axis.Text = PanelWindow.FormatAxis(entryData);
            TBLOCK_Label.Text = entryData.Label;
            ToolTip = FormatBitOrValueTooltip(entryData, mnemonic);
            DataContext = entryData;
            // The text box gets this control as its DataContext, so the handlers can reach the LED
            // border and, through this control's DataContext, the entry data.
            TBOX_Status.DataContext = this;

            if (isBit)
                TBOX_Status.TextChanged += TBOX_LedBitCondition_OnTextChanged;
            else
                TBOX_Status.TextChanged += TBOX_LedValueCondition_OnTextChanged;
        }

        private void TBOX_LedBitCondition_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tbox = (TextBox)sender;
            UserLedBitCondition parent = (UserLedBitCondition)tbox.DataContext;
            EntryData data = (EntryData)parent.DataContext;

            // Text that does not parse sets the shared default inactive colour, not the entry's
            // own inactive colour.
            if (!NumbersHelper.TryParseDisplayInt(tbox.Text, out int val))
            {
                parent.BRDR_Led.Background = new SolidColorBrush(EntryData.DefaultNonActiveLedColor);
                return;
            }

            // For example, val 5 (binary 101) with SelectedBit 2 gives (5 >> 2) & 1 = 1, so the
            // bit is on; with SelectedBit 1 the bit is off.
            bool isBitOn = ((val >> data.SelectedBit) & 1) == 1;
            // LedActiveOn sets the polarity: 1 lights the LED on a set bit and 0 on a clear bit,
            // and any other value always gives the inactive colour.
            if ((isBitOn && data.LedActiveOn == 1) || (!isBitOn && data.LedActiveOn == 0))
            {
                parent.BRDR_Led.Background = new SolidColorBrush(data.LedActiveColor);
            }
            else
            {
                parent.BRDR_Led.Background = new SolidColorBrush(data.LedNonActiveColor);
            }
        }

        private void TBOX_LedValueCondition_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tbox = (TextBox)sender;
            UserLedBitCondition parent = (UserLedBitCondition)tbox.DataContext;
            EntryData data = (EntryData)parent.DataContext;

            if (!NumbersHelper.TryParseDisplayInt(tbox.Text, out int val))
            {
                parent.BRDR_Led.Background = new SolidColorBrush(EntryData.DefaultNonActiveLedColor);
                return;
            }

            // Within includes both bounds and Outside excludes them. For example, with bounds 10
            // and 20, val 20 is active under Within and inactive under Outside. A condition not
            // listed here leaves the LED inactive.
            var isValueOn = (data.ValueCondition == EntryData.ConditionType.Equal && val == data.ValueConditionOne) ||
                (data.ValueCondition == EntryData.ConditionType.NotEqual && val != data.ValueConditionOne) ||
                (data.ValueCondition == EntryData.ConditionType.GreaterThan && val > data.ValueConditionOne) ||
                (data.ValueCondition == EntryData.ConditionType.SmallerThan && val < data.ValueConditionOne) ||
                (data.ValueCondition == EntryData.ConditionType.Within && val >= data.ValueConditionOne && val <= data.ValueConditionTwo) ||
                (data.ValueCondition == EntryData.ConditionType.Outside && (val < data.ValueConditionOne || val > data.ValueConditionTwo));

            if (isValueOn)
                parent.BRDR_Led.Background = new SolidColorBrush(data.LedActiveColor);
            else
                parent.BRDR_Led.Background = new SolidColorBrush(data.LedNonActiveColor);
        }

        private static string FormatBitOrValueTooltip(EntryData entryData, string mnemonic)
        {
            string mnemonicMsg = PanelWindow.FormatAxisForTooltip(entryData) + "Active if " + mnemonic;
            // LedBitCondition entries get the bit form, for example "(bit 3) == 1"; every other
            // entry type falls through to the value condition.
            if (entryData.EntryDataType == EntryData.EntryType.LedBitCondition)
            {
                return $"{mnemonicMsg}(bit {entryData.SelectedBit}) == {entryData.LedActiveOn}";
            }

            switch (entryData.ValueCondition)
            {
                case EntryData.ConditionType.Equal:
                    return $"{mnemonicMsg} = {entryData.ValueConditionOne}";
                case EntryData.ConditionType.NotEqual:
                    return $"{mnemonicMsg} != {entryData.ValueConditionOne}";
                case EntryData.ConditionType.GreaterThan:
                    return $"{mnemonicMsg} > {entryData.ValueConditionOne}";
                case EntryData.ConditionType.SmallerThan:
                    return $"{mnemonicMsg} < {entryData.ValueConditionOne}";
                case EntryData.ConditionType.Within:
                    return $"{mnemonicMsg} >= {entryData.ValueConditionOne} and <= {entryData.ValueConditionTwo}";
                case EntryData.ConditionType.Outside:
                    return $"{mnemonicMsg} < {entryData.ValueConditionOne} or > {entryData.ValueConditionTwo}";
            }

            // A condition the switch does not cover yields only the axis text and the mnemonic,
            // with no comparison.
            return mnemonicMsg;
        }
    }
}
