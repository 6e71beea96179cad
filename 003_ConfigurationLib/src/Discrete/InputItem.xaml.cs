/*
 * A WPF row control for one discrete input. It shows a port LED and a logic LED, a mode combo and
 * an axis combo, both fed from one packed DInMode value, and an optional input/output combo driven
 * by one bit of BiDirConfig. The parent pushes device data in through RefreshData, the Set…Color
 * and SetBiDirCombo methods and SetHwInfo. Clicks on the logic LED are reported back through
 * OnLogicLedClick. The constructor calls ReInitCombos, which builds the mode list from the
 * features the connected device reports, and it can be called again to rebuild the lists.
 */
using SyvaZo;
using SyvaZo.Services;
using ConfigurationLib.Centrali;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;
using StatusesLib;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using static ConfigurationLib.Centrali.InputsOutputsHelper;
using static GeneralComms.DataControlsSync;
using static PCSuiteCommons.Commons;
using Cursors = System.Windows.Input.Cursors;

namespace ConfigurationLib.Discrete
{
    public partial class InputItem : UserControl
    {
        /// <summary>
        /// Builds the mode items in tiers. Modes 0–20 are always added. Each later tier is added
        /// only if every earlier check passed, so a device without the HomeStat mnemonic gets
        /// exactly 21 items, and nothing after mode 20 is offered even if other features exist.
        /// </summary>
        static List<ComboBoxItem> GetFunctionsStrings()
        {
            List<ComboBoxItem> comboBoxItemList = new List<ComboBoxItem>();

            for (int i = 0; i <= 20; i++)
                comboBoxItemList.Add(new ComboBoxItem { Content = AllDInModes[i] });

            if (!CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey("HomeStat".ToUpper()))
                return comboBoxItemList;

            comboBoxItemList.Add(new ComboBoxItem { Content = AllDInModes[21] });

            if (!CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey("ForceCmdSrc".ToUpper()))
                return comboBoxItemList;

            comboBoxItemList.Add(new ComboBoxItem { Content = AllDInModes[22] });
            comboBoxItemList.Add(new ComboBoxItem { Content = AllDInModes[HallsIdx] });

            if (!CommAPIWrapper.IdentityContainer.DInFault_Supported)
                return comboBoxItemList;

            comboBoxItemList.Add(new ComboBoxItem { Content = AllDInModes[24] });

            MessageData dInModeData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("DInMode");
            if ((object)dInModeData != null)
            {
                // The maximum of DInMode packs the axis mask in the upper 16 bits, so removing the
                // all-axes mask leaves the highest mode code. For example, with 2 axes and
                // MaxValue 196634 the result is 196634 − 3·65536 = 26, so both mode 25 and mode 26
                // are added.
                var maxModeVal = dInModeData.MaxValue - (Math.Pow(2, CommAPIWrapper.IdentityContainer.NumberOfAxes) - 1) * 65536;

                if (maxModeVal >= 25)
                    comboBoxItemList.Add(new ComboBoxItem { Content = AllDInModes[25] });

                if (maxModeVal >= 26)
                    comboBoxItemList.Add(new ComboBoxItem { Content = AllDInModes[26] });
            }

            return comboBoxItemList;
        }

        /// <summary>
        /// Each entry's list position equals its mode code. Because of this, RefreshData can use
        /// the low 16 bits of DInMode directly as the combo's SelectedIndex, and
        /// GetFunctionsStrings picks entries by fixed index.
        /// </summary>
        public static List<string> AllDInModes { get; } =
            new List<string>
            {
                "0 - General input", //index 0, mneomonic = 0
                "1 - Reserved", //index 1, mneomonic = 1
                "2 - Motor On + Begin (only for PD Mode)", //index 2, mneomonic = 2
                "3 - Begin motion", //index 3, mneomonic = 3
                "4 - Stop motion", //index 4, mneomonic = 4
                "5 - Clear input pulses", //index 5, mneomonic = 5
                "6 - Abort and resume motion", //index 6, mneomonic = 6
                "7 - Reset/Clear Fault/Alarm", //index 7, mneomonic = 7
                "8 - Abort motion", //index 8, mneomonic = 8
                "9 - RLS", //index 9, mneomonic = 9
                "10 - FLS", //index 10, mneomonic = 10
                "11 - Torque limit on", //index 11, mneomonic = 11
                "12 - Activate dynamic brake", //index 12, mneomonic = 12
                "13 - Lock static brake", //index 13, mneomonic = 13
                "14 - Change control filter set", //index 14, mneomonic  = 14,
                "15 - Add velocity filter", //index 15, mneomonic = 15
                "16 - Vel./Pos. mode switch", //index 16, mneomonic = 16
                "17 - Vel./Curr. mode switch", //index 17, mneomonic = 17
                "18 - Pos./Curr. mode switch", //index 18, mneomonic = 18
                "19 - Clear absolute encoder", //index 19, mneomonic  = 19,
                "20 - Change Speed to Change Speed New", //index 20, mneomonic = 20
                "21 - Home Switch", //index 21 , mneomonic = 21
                "22 - Pos./Force mode switch", //index 22 , mneomonic = 22
                "23 - Hall A (assuming B and C are next inputs)", //index 23 , mneomonic = 23
                "24 - Fault (ext. drive)", //index 24 , mneomonic = 24
                "25 - Homing On", // index 25, mneomonic == 25
                "26 - Fault (controlled stop first)" // index 26, mneomonic == 26
            };

        /// <summary>
        /// Position of the Hall A mode in AllDInModes, added in the same tier as mode 22.
        /// </summary>
        internal const int HallsIdx = 23;

        /// <summary>
        /// Invoked with this row when the left mouse button is released over the logic LED.
        /// </summary>
        public Action<InputItem> OnLogicLedClick { get; set; }

        internal int InputNum { get; }
        internal bool IsLow { get; }
        /// <summary>
        /// Setting this to false uses Hidden rather than Collapsed, so the row keeps its place in
        /// the layout.
        /// </summary>
        internal bool Supported
        {
            get
            {
                return _Supported;
            }
            set
            {
                _Supported = value;
                Visibility = value ? Visibility.Visible : Visibility.Hidden;
            }
        }

        bool _Supported = true;
        int _BiDirBit;
        /// <summary>
        /// A negative value means the input has no bidirectional bit. The combo is then collapsed,
        /// HasBiDir is false, and the BiDir setters and SetHwInfo take their non-BiDir path.
        /// </summary>
        internal int BiDirBit
        {
            get
            {
                return _BiDirBit;
            }
            set
            {
                _BiDirBit = value;
                CBOX_BiDir.Visibility = value >= 0 ? Visibility.Visible : Visibility.Collapsed;
                CBOX_BiDir.ToolTip = $"BiDirConfig[bit_{value}]; Select between Input and Output modes (independently per input)";
            }
        }
        internal bool LabelsVisible { set => SP_Labels.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }

        /// <summary>
        /// InitializeComponent must run before BiDirBit is assigned, because the setter touches
        /// CBOX_BiDir. The mode and axis columns appear only when isLow is true. The shown number
        /// is inputNum + 1, and inputs numbered above 30 are called "high" in the tooltips.
        /// </summary>
        internal InputItem(int inputNum, int biDirBit, bool isLow)
        {
            InitializeComponent();
            InputNum = inputNum;
            BiDirBit = biDirBit;
            IsLow = isLow;
            BRDR_Duplicate.Visibility = Visibility.Hidden;
            BRDR_Halls.Visibility = Visibility.Hidden;

            SP_ModeLbl.Visibility = isLow ? Visibility.Visible : Visibility.Collapsed;
            SP_Mode.Visibility = isLow ? Visibility.Visible : Visibility.Collapsed;
            TBLOCK_InNum.Text = (inputNum + 1).ToString();
            var isHigh = inputNum > 30;
            string highStr = isHigh ? "high " : "";
            LED_Port.ToolTip = $"DInPort[bit_{inputNum}]; Status of this {highStr}discrete input, checked when activated";
            LED_Log.ToolTip = $"DInLog[bit_{inputNum}]; Logic for this {highStr}discrete input, check for inverted logic";
            CBOX_Mode.ToolTip = $"DInMode[{inputNum + 1}], bits 0-15; Defines an optional special software functionality for this input";
            CBOX_Axis.ToolTip = $"DInMode[{inputNum + 1}], bits 16-32; Defines the axis/axes to which the optional special software functionality relates to";

            LED_Log.MouseLeftButtonUp += delegate (object s, MouseButtonEventArgs e)
            {
                OnLogicLedClick?.Invoke(this);
            };
            CBOX_Mode.SelectionChanged += delegate (object s, SelectionChangedEventArgs e)
            {
                // Mode 0 (general input) has no related axis, so the axis combo is replaced with
                // the not-applicable text.
                bool isModeZero = CBOX_Mode.SelectedIndex == 0;
                CBOX_Axis.Visibility = isModeZero ? Visibility.Collapsed : Visibility.Visible;
                TBLOCK_AxisNA.Visibility = isModeZero ? Visibility.Visible : Visibility.Collapsed;
            };
            ReInitCombos();
        }

        /// <summary>
        /// The unknown entry is appended after the supported modes and disabled, so the user cannot
        /// pick it.
        /// </summary>
        internal void ReInitCombos()
        {
            var functionList = GetFunctionsStrings();
            functionList.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr, IsEnabled = false });
            CBOX_Mode.ItemsSource = functionList;

            CBOX_Axis.Items.Clear();
            InitAxisCombo(CBOX_Axis);
            CBOX_BiDir.ItemsSource = BiDirItems;
        }

        internal void RefreshData(IOsParams ip)
        {
            var modeIndex = ip.DInMode[InputNum];
            //because the axis and at mnemonic conform to be united in the int getter (but not in the comboboxes)
            //we had to work with the number directly, and since the user may write bogus data on the axis (without the modeIndex),
            //we need to treat it separatley
            CBOX_Mode.SelectedIndex = modeIndex & 0xFFFF;
            // The high 16 bits hold the axis mask. For example, a value of 0x00030007 selects mode
            // 7 with axis mask 3.
            var axisInNumber = (ushort)(modeIndex >> 16);
            SetAxisComboSelection(CBOX_Axis, axisInNumber);
            // The combo selects item 1 when this input's bit is set in BiDirConfig; with BiDirBit
            // 2 and BiDirConfig 0b0100 it selects Output-side index 1, otherwise index 0.
            if (HasBiDir)
                CBOX_BiDir.SelectedIndex = (ip.BiDirConfig & (1 << BiDirBit)) > 0 ? 1 : 0;
        }

        internal bool HasBiDir => _BiDirBit >= 0;

        /// <summary>
        /// Clears the modified look. Combo text goes back to black, and a blue (modified) logic LED
        /// returns to dark green; any other LED color is left as it is.
        /// </summary>
        internal void SetNotModified()
        {
            CBOX_Mode.Foreground = CLR_TextBlack;
            CBOX_Axis.Foreground = CLR_TextBlack;
            CBOX_BiDir.Foreground = CLR_TextBlack;
            if ((object)LED_Log.LedColor == (object)CLR_Blue)
                LED_Log.LedColor = CLR_GreenDark;
        }

        internal void SetPortColor(int val)
        {
            // A value of −1 marks a disconnected remote unit. The normal tooltip is saved in Tag
            // only while Tag is empty, so repeated −1 calls do not overwrite it with the
            // disconnect message.
            if (val == -1)
            {
                LED_Port.LedColor = GeneralLed.DisabledLedColor;

                if(LED_Port.Tag == null)
                    LED_Port.Tag = LED_Port.ToolTip?.ToString();

                LED_Port.ToolTip = "Remote Central-i unit disconnected. Data is invalid.";
                return;
            }
            // The mask is 2^InputNum. For example, InputNum 3 tests bit value 8, and the LED is
            // lit only if that bit is set in val.
            SetLedColorAcordingToNumber(LED_Port, val, (int)Math.Pow(2, InputNum), false);

            // On the first valid value after a disconnect, the saved tooltip is restored and Tag
            // is cleared, ready for the next disconnect.
            if (LED_Port.Tag != null)
            {
                LED_Port.ToolTip = LED_Port.Tag?.ToString();
                LED_Port.Tag = null;
            }
        }

        /// <summary>
        /// Coloring of the logic LED is left to the shared DiscreteIOs helper, keyed by this
        /// input's number.
        /// </summary>
        internal void SetLogColor(int val, bool setClean) => DiscreteIOs.SetLedColor(LED_Log, InputNum, val, setClean);

        /// <summary>
        /// The val is the sendable BiDir (important!)
        /// </summary>
        /// <param name="val"></param>
        /// <param name="setClean"></param>
        internal void SetBiDirCombo(int val, bool setClean)
        {
            // Rows without a BiDir bit have no visible combo, so the call is ignored.
            if (BiDirBit < 0)
                return;
            CBOX_BiDir.SelectedIndex = (val & (1 << BiDirBit)) > 0 ? 1 : 0;
            // Only a clean set clears the modified text color; otherwise the current foreground
            // stays.
            if (setClean)
                CBOX_BiDir.Foreground = CLR_TextBlack;
        }

        internal void SetHwInfo(ProductIOsInfo hwInfo, int offset)
        {
            // BiDir inputs look up hardware text in the BiDirect table by their bit. Other inputs
            // use DInputs at InputNum + offset. Both cases pass null through when hwInfo is null.
            if (BiDirBit >= 0)
                HWInfoHandler.SetHwInfo(hwInfo?.BiDirect, BiDirBit, TBLOCK_HWInfo_1, TBLOCK_HWInfo_2, true);
            else
                HWInfoHandler.SetHwInfo(hwInfo?.DInputs, InputNum + offset, TBLOCK_HWInfo_1, TBLOCK_HWInfo_2, true);
        }

        /// <summary>
        /// All bits of searechedBit must be set in number. The LED is then blue when it is marked
        /// modified and dark green otherwise; when the bits are not all set, it becomes
        /// transparent.
        /// </summary>
        static void SetLedColorAcordingToNumber(Led led, int number, int searechedBit, bool SetModifiedColor)
        {
            if ((number & searechedBit) == searechedBit)
            {
                led.LedColor = SetModifiedColor ? CLR_Blue : CLR_GreenDark;
                return;
            }
            led.LedColor = Brushes.Transparent;
        }
    }
}
