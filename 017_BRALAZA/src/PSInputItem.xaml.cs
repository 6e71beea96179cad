/*
 * Represents one discrete line on the I/O page. It shows the port state and the logic-inversion
 * state as LEDs and, when the line has a bidirectional bit, a direction combo box. The parent
 * creates it with an input number and a bit index (−1 for none), then pushes values in through
 * SetPortColor, SetLogColor, SetBiDirCombo and RefreshData. Clicks on the logic LED are handed
 * back through OnLogicLedClick, so the parent keeps ownership of the bitmasks. InputNum selects
 * this line's bit in the port and logic masks, and BiDirBit selects its bit in BiDirConfig.
 */
using ConfigurationLib.Centrali;
using ConfigurationLib.Discrete;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;
using StatusesLib;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BRALAZA
{
    public partial class PSInputItem : StyledUserControl
    {
        /// <summary>
        /// −1 means the line has no direction bit, so the combo box is collapsed and SetBiDirCombo
        /// and RefreshData leave it untouched.
        /// </summary>
        private int _BiDirBit = -1;

        public Action<PSInputItem> OnLogicLedClick { get; set; } = null;

        internal int InputNum { get; }
        internal int BiDirBit
        {
            get => _BiDirBit;
            // Set this through the property, not the field, because the setter also shows or
            // collapses the combo box and rewrites its tooltip.
            set
            {
                _BiDirBit = value;
                CBOX_BiDir.Visibility = value >= 0 ? Visibility.Visible : Visibility.Collapsed;
                CBOX_BiDir.ToolTip = Local.Format(Local.BiDirToolTip, nameof(IOsParams.BiDirConfig), value);
            }
        }
        internal bool LabelsVisible { set => SP_Labels.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        internal bool HasBiDir => _BiDirBit >= 0;

        public PSInputItem(int inputNum, int biDirBit, string hwInfo)
        {
            InitializeComponent();
            InputNum = inputNum;
            // Assigned through the property so that the combo box visibility matches the bit.
            BiDirBit = biDirBit;

            BRDR_Duplicate.Visibility = Visibility.Hidden; // Occupy space in the StackPanel
            // Displayed numbering starts at 1, while InputNum starts at 0.
            TBLOCK_InNum.Text = (inputNum + 1).ToString();
            LED_Port.ToolTip = Local.Format(Local.LEDPortToolTip, IOsParams.SDInPort, inputNum, "");
            LED_Log.ToolTip = Local.Format(Local.LEDLogToolTip, nameof(IOsParams.DInLog), inputNum, "");

            // The item changes nothing itself; the parent's handler flips the bit in its logic
            // mask.
            LED_Log.MouseLeftButtonUp += (s, e) => OnLogicLedClick?.Invoke(this);

            CBOX_BiDir.ItemsSource = InputsOutputsHelper.BiDirItems;

            TBLOCK_HWInfo.Text = hwInfo;
        }

        internal void RefreshData(IOsParams ip)
        {
            // Selects index 1 when the bit is set and 0 when it is clear; for example, BiDirBit 2
            // with BiDirConfig 5 (binary 101) selects 1.
            if (HasBiDir)
                CBOX_BiDir.SelectedIndex = (ip.BiDirConfig & (1 << BiDirBit)) > 0 ? 1 : 0;
        }

        internal void SetNotModified()
        {
            CBOX_BiDir.Foreground = Commons.CLR_TextBlack;
            // Blue marks a modified logic LED; only that colour is reset to dark green, so
            // transparent LEDs (bit clear) stay as they are.
            if (LED_Log.LedColor == Commons.CLR_Blue)
                LED_Log.LedColor = Commons.CLR_GreenDark;
        }

        internal void SetPortColor(int val)
        {// If val is -1 mark this as not connected to device (as opposed to actual value)
            if (val == -1)
            {
                LED_Port.LedColor = GeneralLed.DisabledLedColor;
                // The original tooltip is stored in Tag only once, so repeated −1 calls don't
                // overwrite it with the disconnected text.
                if (LED_Port.Tag == null)
                    LED_Port.Tag = LED_Port.ToolTip?.ToString();
                LED_Port.ToolTip = CiInfoHandler.DisconnectedStr;
            }
            else
            {
                // The mask for InputNum 3 is 8, so val 12 (binary 1100) lights the LED; false is
                // passed so port LEDs are never shown as modified.
                SetLedColorAccordingToNumber(LED_Port, val, (int)Math.Pow(2, InputNum), false);
                if (LED_Port.Tag != null)
                {
                    // Restores the tooltip that was saved while the device was disconnected.
                    LED_Port.ToolTip = LED_Port.Tag?.ToString();
                    LED_Port.Tag = null;
                }
            }
        }

        internal void SetLogColor(int val, bool setClean)
        {
            DiscreteIOs.SetLedColor(LED_Log, InputNum, val, setClean);
        }

        internal void SetBiDirCombo(int val, bool setClean)
        {
            if (BiDirBit < 0) return;
            CBOX_BiDir.SelectedIndex = (val & (1 << BiDirBit)) > 0 ? 1 : 0;
            // During a device refresh setClean is true and resets the text colour; otherwise the
            // blue set by the selection-changed handler stays.
            if(setClean) CBOX_BiDir.Foreground = Commons.CLR_TextBlack;
        }

        private static void SetLedColorAccordingToNumber(Led led, int number, int searchedBit, bool SetModifiedColor)
        {
            // All bits of searchedBit must be set; with a single-bit mask this is just that one
            // bit.
            if ((number & searchedBit) == searchedBit)
                led.LedColor = (SetModifiedColor ? Commons.CLR_Blue : Commons.CLR_GreenDark);
            else
                led.LedColor = System.Windows.Media.Brushes.Transparent;
        }
    }
}
