/*
 * Shows one discrete output as two LEDs, a type combo and an optional direction combo, and maps
 * each control to one bit of a packed integer word. The owning panel supplies the click callbacks
 * and pushes whole words in through the Set methods. Each control reads its own bit: OutputNum for
 * port, logic and type, and BiDirBit for direction. The setClean flag lets a refresh show values
 * without marking them as edited.
 */
using ConfigurationLib.Centrali;
using ConfigurationLib.Discrete;
using PCSuiteCommons;
using System;
using System.Windows;

namespace BRALAZA
{
    public partial class PSOutputItem : StyledUserControl
    {
        /// <summary>
        /// A negative value means the output has no direction bit. The BiDirBit setter then hides
        /// the direction combo.
        /// </summary>
        private int _BiDirBit = -1;

        public Action<PSOutputItem> OnPortLedClick { get; set; }
        public Action<PSOutputItem> OnLogicLedClick { get; set; }

        internal int OutputNum { get; }

        internal int BiDirBit
        {
            get => _BiDirBit;
            set
            {
                _BiDirBit = value;
                CBOX_BiDir.Visibility = value >= 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        internal bool LabelsVisible
        {
            set => SP_Labels.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        internal bool HasBiDir => _BiDirBit >= 0;

        public PSOutputItem(int outputNum, int biDirBit, string hwInfo)
        {
            InitializeComponent();

            OutputNum = outputNum;
            BiDirBit = biDirBit;

            TBLOCK_Num.Text = (outputNum + 1).ToString();

            LED_Port.ToolTip = QualaTix.Local.Format(QualaTix.Local.ToolTip_LED_Port, "DOutPort", outputNum);
            LED_Log.ToolTip = QualaTix.Local.Format(QualaTix.Local.ToolTip_LED_Log, "DOutLog", outputNum);
            CBOX_Type.ToolTip = QualaTix.Local.Format(QualaTix.Local.ToolTip_CBOX_Type, "DOutType", outputNum);
            CBOX_BiDir.ToolTip = QualaTix.Local.Format(QualaTix.Local.ToolTip_CBOX_BiDir, "BiDirConfig", biDirBit);

            LED_Port.MouseLeftButtonUp += (s, e) => OnPortLedClick?.Invoke(this);
            LED_Log.MouseLeftButtonUp += (s, e) => OnLogicLedClick?.Invoke(this);

            // Index 1 means the direction bit is set, and only then can the port LED, logic LED
            // and type combo be used; with index 0 they are disabled.
            CBOX_BiDir.SelectionChanged += (s, e) => SP_Disable.IsEnabled = CBOX_BiDir.SelectedIndex == 1;

            CBOX_Type.ItemsSource = OutputItem.DOutTypeItems;
            CBOX_BiDir.ItemsSource = InputsOutputsHelper.BiDirItems;

            TBLOCK_HWInfo_2.Text = hwInfo;
        }

        internal void RefreshData(IOsParams ip)
        {
            // Bit OutputNum of DOutType picks the entry: for output 2 and DOutType 5 (binary 101),
            // bit 2 is set, so index 1 is selected.
            CBOX_Type.SelectedIndex = (ip.DOutType & (1 << OutputNum)) > 0 ? 1 : 0;
            if (HasBiDir)
            {
                CBOX_BiDir.SelectedIndex = (ip.BiDirConfig & (1 << BiDirBit)) > 0 ? 1 : 0;
            }
        }

        internal void SetNotModified()
        {
            CBOX_Type.Foreground = Commons.CLR_TextBlack;
            CBOX_BiDir.Foreground = Commons.CLR_TextBlack;

            // Only LEDs showing the edited colour are reset to dark green; other colours set by
            // SetLedColor stay as they are.
            if (LED_Port.LedColor == Commons.CLR_Blue)
            {
                LED_Port.LedColor = Commons.CLR_GreenDark;
            }
            if (LED_Log.LedColor == Commons.CLR_Blue)
            {
                LED_Log.LedColor = Commons.CLR_GreenDark;
            }
        }

        internal void SetPortColor(int val, bool setClean) => DiscreteIOs.SetLedColor(LED_Port, OutputNum, val, setClean);
        internal void SetLogColor(int val, bool setClean) => DiscreteIOs.SetLedColor(LED_Log, OutputNum, val, setClean);

        internal void SetTypeCombo(int val, bool setClean)
        {
            CBOX_Type.SelectedIndex = (val & (1 << OutputNum)) > 0 ? 1 : 0;
            if (setClean)
            {
                CBOX_Type.Foreground = Commons.CLR_TextBlack;
            }
        }

        internal void SetBiDirCombo(int val, bool setClean)
        {
            // Items without a direction bit ignore the word, so callers can pass it to every item.
            if (BiDirBit < 0) { return; }

            CBOX_BiDir.SelectedIndex = (val & (1 << BiDirBit)) > 0 ? 1 : 0;
            if (setClean)
            {
                CBOX_BiDir.Foreground = Commons.CLR_TextBlack;
            }
        }
    }
}
