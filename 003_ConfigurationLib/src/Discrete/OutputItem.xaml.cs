/*
 * A WPF row control for one discrete output that shows and edits its settings. These are the mode
 * with its axis (packed into one parameter value), the hardware select source, the sink/source
 * type and an optional bidirectional direction, plus LEDs for the port and logic values. The
 * constructor wires the handlers and calls ReInitCombos, which builds every combo's item list from
 * the connected device's identity and the parameters' maximum values. RefreshData then copies
 * values from an IOsParams into those combos as selected indices, so the lists must already match
 * the device. LED clicks are passed to callbacks set by the owner instead of changing values here.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SyvaZo;
using SyvaZo.Services;
using ConfigurationLib.Centrali;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;

namespace ConfigurationLib.Discrete
{
    /// <summary>
    /// Interaction logic for OutputItem.xaml
    /// </summary>
    public partial class OutputItem
    {
        #region Public Consts

        /// <summary>
        /// Shown by PortLedClicked when the port LED is clicked while the mode combo holds any mode
        /// other than 0.
        /// </summary>
        public const string SpecialModeErr = "This output has special functionality (mode). It cannot be directly assigned";

        #endregion

        #region Fields

        /// <summary>
        /// A negative value means this output has no bidirectional bit; HasBiDir, SetBiDirCombo and
        /// SetHwInfo all test the sign before using it as a bit position.
        /// </summary>
        int _BiDirBit;
        bool _Supported = true;

        #endregion

        #region Properties

        /// <summary>
        /// Set by the owning view; each is invoked with this item so the owner can toggle the
        /// matching bit. The port callback is reached only through PortLedClicked's mode check.
        /// </summary>
        public Action<OutputItem> OnPortLedClick { get; set; }
        public Action<OutputItem> OnLogicLedClick { get; set; }
        internal int OutputNum { get; }
        /// <summary>
        /// The setter uses Hidden rather than Collapsed, so an unsupported output keeps its slot in
        /// the layout.
        /// </summary>
        internal bool Supported
        {
            set
            {
                _Supported = value;
                Visibility = value ? Visibility.Visible : Visibility.Hidden;
            }
            get => _Supported;
        }
        /// <summary>
        /// The setter also shows the BiDir combo only for a non-negative bit and collapses it
        /// otherwise.
        /// </summary>
        internal int BiDirBit
        {
            set
            {
                _BiDirBit = value;
                CBOX_BiDir.Visibility = value >= 0 ? Visibility.Visible : Visibility.Collapsed;
            }
            get => _BiDirBit;
        }
        /// <summary>
        /// Write-only; it only toggles the labels panel.
        /// </summary>
        internal bool LabelsVisible { set => SP_Labels.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        internal bool HasBiDir => _BiDirBit >= 0;

        /// <summary>
        /// The list index equals the mode value stored in the low 16 bits of DOutMode.
        /// DOutModeItems copies entries 0 to 16 from here and builds 17 to 20 itself.
        /// </summary>
        public static List<string> AllDOutModes { get; } = new List<string>
        {
            "0 - General output (use DOutPort)",
            "1 - Reserved",
            "2 - Motor On",
            "3 - In motion",
            "4 - In acceleration",
            "5 - In deceleration",
            "6 - In constant speed",
            "7 - End of motion",
            "8 - In target",
            "9 - Fault/Alarm",
            "10 - Warnings founds in last motion",
            "11 - Saturations in last motion",
            "12 - RLS or FLS are active",
            "13 - Out of travel (RevPosLim, FwdPosLim)",
            "14 - Regeneration is activated",
            "15 - Dynamic brake is activated",
            "16 - Static brake lock",
            "17 - Reserved",
            "18 - RLS is active",
            "19 - FLS is active",
            "20 - Homing done"
        };

        /// <summary>
        /// Index 0 (Sink) matches a cleared bit and index 1 (Source) a set bit in the DOutType
        /// mask, as RefreshData and SetTypeCombo read it.
        /// </summary>
        internal static List<string> DOutTypeItems { get; } = new List<string>
        {
            "0 - Sink",
            "1 - Source"
        };

        #endregion

        #region C'Tor

        /// <summary>
        /// outputNum is zero-based. It is shown as outputNum + 1, used as a bit position in the
        /// bitmask tooltips and written as outputNum + 1 in the array-style tooltips.
        /// </summary>
        internal OutputItem(int outputNum, int biDirBit) // not supported, new, or negative biDirBit(->not supported per product)
        {
            InitializeComponent();

            OutputNum = outputNum;
            // Assigned through the property so the BiDir combo's visibility follows the bit at
            // once.
            BiDirBit = biDirBit;
            TBLOCK_Num.Text = (outputNum + 1).ToString();
            // Stays hidden until DOutSelectChanged sees a hardware select value.
            TBLOCK_HW.Visibility = Visibility.Hidden;
            LED_Port.ToolTip =
                $"{MessagesMenagement.DOutPort}[bit_{outputNum}]; Status of this discrete output, checked when activated";
            LED_Log.ToolTip =
                $"{MessagesMenagement.DOutLog}[bit_{outputNum}]; Logic for this discrete output, check for inverted logic";
            CBOX_Mode.ToolTip =
                $"{MessagesMenagement.DOutMode}[{outputNum + 1}], bits 0-15; Defines an optional special software functionality for this output";
            CBOX_Axis.ToolTip =
                $"{MessagesMenagement.DOutMode}[{outputNum + 1}], bits 16-32; Defines the axis/axes to which the optional special software functionality relates to";
            CBOX_Select.ToolTip =
                $"{MessagesMenagement.DOutSelect}[{outputNum + 1}]; Controls the hardware selector for this output pin, between the software value as defined above and various internal HW functionalities, such as Position Events";
            CBOX_Type.ToolTip =
                $"{MessagesMenagement.DOutType}[bit_{outputNum}]; Select between 'current sourcing' and 'current sinking' schemes (independently per output)";
            CBOX_BiDir.ToolTip = $"{MessagesMenagement.BiDirConfig}[bit_{biDirBit}]; Select between Input and Output modes (independently per output)";

            LED_Port.MouseLeftButtonUp += PortLedClicked;
            // Unlike the port LED, the logic LED forwards the click whatever the mode is.
            LED_Log.MouseLeftButtonUp += (s, e) => OnLogicLedClick?.Invoke(this);
            CBOX_Select.SelectionChanged += DOutSelectChanged;
            // The disable panel is enabled only while the BiDir combo is at index 1; ReInitCombos
            // sets it back to enabled.
            CBOX_BiDir.SelectionChanged += (s, e) => SP_Disable.IsEnabled = CBOX_BiDir.SelectedIndex == 1;
            // Mode 0 (general output) has no axis, so the axis combo is collapsed and the
            // not-applicable text is shown in its place.
            CBOX_Mode.SelectionChanged += (s, e) =>
            {
                bool isZero = CBOX_Mode.SelectedIndex == 0;
                CBOX_Axis.Visibility = isZero ? Visibility.Collapsed : Visibility.Visible; 
                TBLOCK_AxisNA.Visibility = isZero ? Visibility.Visible : Visibility.Collapsed; 
            };
            // Needs the identity and message containers of the connection to be filled, since the
            // item lists depend on them.
            ReInitCombos();
        }

        #endregion

        #region Events Handling

        /// <summary>
        /// The port value can be set directly only in mode 0; in any special mode a modal dialog
        /// explains why, and the owner is not called.
        /// </summary>
        void PortLedClicked(object sender, MouseButtonEventArgs e)
        {
            if (CBOX_Mode.SelectedIndex != 0)
                ModalDialogHandler.Instance.Show("Discrete Outputs", SpecialModeErr);
            else
                OnPortLedClick?.Invoke(this);
        }

        /// <summary>
        /// Index 0 is the software DOutPort source, and -1 (no selection, for example right after
        /// the lists are rebuilt) also counts as software. Any other index means hardware drives
        /// the pin, so the LEDs, mode and axis are disabled and the hardware notice is shown.
        /// </summary>
        void DOutSelectChanged(object sender, SelectionChangedEventArgs e)
        {
            bool isSoftware = CBOX_Select.SelectedIndex <= 0;
            LED_Port.IsEnabled = isSoftware;
            LED_Log.IsEnabled = isSoftware;
            CBOX_Mode.IsEnabled = isSoftware;
            CBOX_Axis.IsEnabled = isSoftware;
            TBLOCK_HW.Visibility = isSoftware ? Visibility.Hidden : Visibility.Visible; // reserve its space
        }

        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds every combo's item list. The new lists replace the ones the selections referred
        /// to, so values should be applied again with RefreshData afterwards.
        /// </summary>
        internal void ReInitCombos() // for endiannis on data reconnection
        {
            // One entry per axis and then a disabled unknown entry. For example, with 2 axes,
            // indices 0 and 1 are axes and index 2 is unknown.
            List<ComboBoxItem> refCbiList = new List<ComboBoxItem>(); // axis_num reference is robust in both endiannessess
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
                refCbiList.Add(new ComboBoxItem { Content = NumbersHelper.ToAxisStr(i) });
            refCbiList.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr, IsEnabled = false });

            CBOX_Mode.ItemsSource = DOutModeItems();
            CBOX_Axis.ItemsSource = refCbiList;
            CBOX_Select.ItemsSource = DOutSelectItems(OutputNum);
            CBOX_Type.ItemsSource = DOutTypeItems;
            CBOX_BiDir.ItemsSource = InputsOutputsHelper.BiDirItems;
            // Reset because the BiDir selection handler may have disabled the panel for the
            // previous lists.
            SP_Disable.IsEnabled = true;
        }

        /// <summary>
        /// DOutMode packs the mode in the low 16 bits and the axis index in the bits above. For
        /// example, 65545 (0x10009) gives mode 9 (Fault/Alarm) and axis index 1.
        /// </summary>
        internal void RefreshData(IOsParams ip) // from Ip
        {
            int mode = ip.DOutMode[OutputNum];
            int modeIndex = mode >> 16;
            
            CBOX_Mode.SelectedIndex = mode & 65535;
            // An axis index past the list is clamped to the last item. For example, with 2 axes
            // and axis index 5, index 2 (unknown) is selected.
            CBOX_Axis.SelectedIndex = modeIndex < CBOX_Axis.Items.Count ? modeIndex : CBOX_Axis.Items.Count - 1; // 1 for Unknow|None
            CBOX_Select.SelectedIndex = ip.DOutSelect[OutputNum];
            // Tests bit OutputNum of the DOutType mask. For example, OutputNum 3 with DOutType 8
            // (0b1000) selects index 1, Source.
            CBOX_Type.SelectedIndex = (ip.DOutType &(1 << OutputNum)) > 0 ? 1 : 0;

            // Outputs without a bidirectional bit leave the BiDir combo untouched.
            if (HasBiDir)
                CBOX_BiDir.SelectedIndex = (ip.BiDirConfig & (1 << BiDirBit)) > 0 ? 1 : 0;
        }

        /// <summary>
        /// Resets the foreground of every combo to black and turns a blue LED to dark green, so
        /// nothing is shown as changed any more.
        /// </summary>
        internal void SetNotModified()
        {
            CBOX_Mode.Foreground = Commons.CLR_TextBlack;
            CBOX_Axis.Foreground = Commons.CLR_TextBlack;
            CBOX_Select.Foreground = Commons.CLR_TextBlack;
            CBOX_Type.Foreground = Commons.CLR_TextBlack;
            CBOX_BiDir.Foreground = Commons.CLR_TextBlack;
            if (LED_Port.LedColor == Commons.CLR_Blue)
                LED_Port.LedColor = Commons.CLR_GreenDark; // nice-to-have
            if (LED_Log.LedColor == Commons.CLR_Blue)
                LED_Log.LedColor = Commons.CLR_GreenDark;
        }

        /// <summary>
        /// val is the whole port mask; DiscreteIOs.SetLedColor gets OutputNum so it can use this
        /// output's bit.
        /// </summary>
        internal void SetPortColor(int val, bool setClean) =>
            DiscreteIOs.SetLedColor(LED_Port, OutputNum, val, setClean); // forcing Port val from int

        internal void SetLogColor(int val, bool setClean) =>
            DiscreteIOs.SetLedColor(LED_Log, OutputNum, val, setClean); // forcing Log val from int

        /// <summary>
        /// val is the whole DOutType mask. For example, OutputNum 2 with val 5 (0b101) gives index
        /// 1. Only when setClean is true is the foreground reset to black.
        /// </summary>
        internal void SetTypeCombo(int val, bool setClean) // forcing Type val from int
        {
            CBOX_Type.SelectedIndex = (val & (1 << OutputNum)) != 0 ? 1 : 0;
            if (setClean)
                CBOX_Type.Foreground = Commons.CLR_TextBlack;
        }

        /// <summary>
        /// Does nothing for outputs without a bidirectional bit. Otherwise it selects index 1 when
        /// bit BiDirBit of val is set.
        /// </summary>
        internal void SetBiDirCombo(int val, bool setClean) // forcing BiDir val from int
        {
            if (BiDirBit < 0)
                return;
            CBOX_BiDir.SelectedIndex = (val & (1 << BiDirBit)) > 0 ? 1 : 0;
            if (setClean)
                CBOX_BiDir.Foreground = Commons.CLR_TextBlack;
        }

        /// <summary>
        /// A bidirectional pin takes its hardware text from the BiDirect table at its bidirectional
        /// bit, and any other output from the DOutputs table at its output number. A null hwInfo is
        /// passed on as a null table.
        /// </summary>
        internal void SetHwInfo(ProductIOsInfo hwInfo)
        {
            if (BiDirBit >= 0)
                HWInfoHandler.SetHwInfo(hwInfo?.BiDirect, BiDirBit, TBLOCK_HWInfo_1, TBLOCK_HWInfo_2, isCollapse: true);
            else
                HWInfoHandler.SetHwInfo(hwInfo?.DOutputs, OutputNum, TBLOCK_HWInfo_1, TBLOCK_HWInfo_2, isCollapse: true);
        }
        
        #endregion

        #region Static Methods

        /// <summary>
        /// Modes 0 to 16 are always listed, and mode 7 is added but disabled. Modes 17 to 20 are
        /// added only up to the device's maximum mode, so the list index stays equal to the mode
        /// value. A disabled unknown entry comes last.
        /// </summary>
        static List<ComboBoxItem> DOutModeItems()
        {
            const int isSlottedIndex = 7;

            List<ComboBoxItem> outList = new List<ComboBoxItem>();
            for (int i = 0; i <= 16; i++)
                outList.Add(new ComboBoxItem { Content = AllDOutModes[i] });
            outList[isSlottedIndex].IsEnabled = false;

            // The modulo keeps the low 16 bits, the mode part, of the packed maximum. For example,
            // a low part of 18 adds modes 17 and 18, and the unknown entry lands at index 19.
            int maxModeIndex = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(MessagesMenagement.DOutMode).MaxValue % 65536;
            if (maxModeIndex > 16)
                outList.Add(new ComboBoxItem { Content = "17 - Reserved" });
            if (maxModeIndex > 17)
                outList.Add(new ComboBoxItem { Content = "18 - RLS is active" });
            if (maxModeIndex > 18)
                outList.Add(new ComboBoxItem { Content = "19 - FLS is active" });
            if (maxModeIndex > 19)
                outList.Add(new ComboBoxItem { Content = "20 - Homing done" });

            outList.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr, IsEnabled = false });
            return outList;
        }

        /// <summary>
        /// Builds the select list, where every item's list index equals the select value written to
        /// the device. CiMaster devices get a fixed table; all other devices get a table built from
        /// the axis count, product type and FPGA version.
        /// </summary>
        static List<ComboBoxItem> DOutSelectItems(int outputNum)
        { 
            int maxDOutSelectIndex = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(MessagesMenagement.DOutSelect).MaxValue;

            // The CiMaster table is fixed from 0 to 12, with 5 to 7 disabled. Values 13 to 15 are
            // added only when the device's maximum is at least 15.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster) // THE Ci master is slightly different from other products
            {
                List<ComboBoxItem> cbiList = new List<ComboBoxItem>
                {
                    new ComboBoxItem {Content = "0 - Software DOutPort"},
                    new ComboBoxItem {Content = "1 - Reserved"},
                    new ComboBoxItem {Content = "2 - Main event #1"},
                    new ComboBoxItem {Content = "3 - Main event #2"},
                    new ComboBoxItem {Content = "4 - Main event #3"},
                    new ComboBoxItem {Content = "5 - Aux. event #1 (future)", IsEnabled = false},
                    new ComboBoxItem {Content = "6 - Aux. event #2 (future)", IsEnabled = false},
                    new ComboBoxItem {Content = "7 - Aux. event #3 (future)", IsEnabled = false},
                    new ComboBoxItem {Content = "8 - Pulse (P/D)"},
                    new ComboBoxItem {Content = "9 – Direction (P/D)"},
                    new ComboBoxItem {Content = "10 - Reserved"},
                    new ComboBoxItem {Content = "11 - Reserved"}
                };
                // UserPWM support only changes the labels of values 12 and 13, so the value count
                // stays the same.
                bool userPwmSupported = IOsParams.UserPWMSupported();
                cbiList.Add(new ComboBoxItem {Content = $"12 – {(userPwmSupported ? "UserPWM 1" : "Reserved")}"});
                if (maxDOutSelectIndex >= 15)
                {
                    cbiList.Add(new ComboBoxItem {Content = $"13 – {(userPwmSupported ? "UserPWM 2" : "Reserved")}"});
                    cbiList.Add(new ComboBoxItem {Content = "14 – Reserved"});
                    cbiList.Add(new ComboBoxItem {Content = "15 – Ci Remote Signal"});
                }
                cbiList.Add(new ComboBoxItem {Content = DataControlsSync.UnknownStr, IsEnabled = false});
                return cbiList;
            }
            
            // The next select value. Every item below uses it and then increments it, which keeps
            // each label's number equal to the item's list index.
            int dOutSelectIndex = 2;
            List<ComboBoxItem> cbo = new List<ComboBoxItem>
            {
                new ComboBoxItem { Content = "0 - Software DOutPort" },
                GetEmulItem(1, outputNum) // base to evaluate raw axis
            };

            // With a maximum of axis count + 1, each axis gets one event. For example, 2 axes and
            // maximum 3 give 0 software, 1 emulation, 2 first axis event and 3 second axis event.
            if (maxDOutSelectIndex == CommAPIWrapper.IdentityContainer.NumberOfAxes + 1) // simplified FE boards' cases
            {
                for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
                    cbo.Add(new ComboBoxItem {Content = $"{dOutSelectIndex++} - {PCSuiteCommons.NumbersHelper.ToAxis(i)} event"});
            }
            else
            {
                // Otherwise each axis gets three events. For example, 2 axes use values 2 to 7,
                // and the next value is 8.
                for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
                for (int j = 1; j <= 3; j++)
                    cbo.Add(new ComboBoxItem {Content = $"{dOutSelectIndex++} - {PCSuiteCommons.NumbersHelper.ToAxis(i)} event #{j}"});

                // AGD155orEC products take six reserved values after the axis events.
                if (ProductsContainer.AGD155orEC(CommAPIWrapper.IdentityContainer.ProductType))
                    for (int i = 1; i <= 6; i++)
                        cbo.Add(new ComboBoxItem {Content = $"{dOutSelectIndex++} - Reserved"});

                bool isEcat = CommAPIWrapper.IdentityContainer.ProductType == (int) ECATProduct.Gt;
                // Two UserPWM values follow when the parameters report UserPWM support.
                if (IOsParams.UserPWMSupported())
                {
                    cbo.Add(new ComboBoxItem {Content = $"{dOutSelectIndex++} - UserPWM 1"});
                    cbo.Add(new ComboBoxItem {Content = $"{dOutSelectIndex++} - UserPWM 2"});
                }

                // True only for the Gt product with an FPGA version of 2.0.8 or higher. It allows
                // the emulation items at the next values.
                bool isBl10V2v8 = isEcat && CommAPIWrapper.IdentityContainer.IsFPGAVersionEqualOrGreater(new[] { 2, 0, 8 });
                if (maxDOutSelectIndex >= 13)
                {
                    // && binds tighter than ||, so each product/version pair is tested on its own,
                    // and EtherCAT devices or isBl10V2v8 qualify without a version check.
                    if (CommAPIWrapper.IdentityContainer.ProductType == (int)OtherProduct.Solo && CommAPIWrapper.IdentityContainer.IsFPGAVersionEqualOrGreater(new[] { 2, 2, 1 }) || 
                        CommAPIWrapper.IdentityContainer.ProductType == (int)CiProduct.Scompact && CommAPIWrapper.IdentityContainer.IsFPGAVersionEqualOrGreater(new[] { 1, 16, 2 }) ||
                        CommAPIWrapper.IdentityContainer.IsEtherCAT || isBl10V2v8)
                            cbo.Add(GetEmulItem(dOutSelectIndex++, outputNum));
                }

                if (maxDOutSelectIndex >= 14 && isBl10V2v8)
                    cbo.Add(GetEmulItem(dOutSelectIndex++, outputNum));

                // THE strange BL10V2, FE-100's extension (14, 15)
                if (maxDOutSelectIndex >= 15 && CommAPIWrapper.IdentityContainer.ProductType == (int)ECATProduct.Gt && CommAPIWrapper.IdentityContainer.IsFPGAVersionEqualOrGreater(new[] { 2, 3, 0 }))
                    cbo.Add(GetEmulItem(dOutSelectIndex++, outputNum));
            }
            
            // Fills every remaining value up to the device's maximum with Reserved so that any
            // value the device reports has an item. If the counter is already past the maximum,
            // nothing is added.
            for (; dOutSelectIndex <= maxDOutSelectIndex; dOutSelectIndex++)
                cbo.Add(new ComboBoxItem {Content = $"{dOutSelectIndex} - Reserved"});
            
            // Unlike the other lists, this unknown entry is left enabled.
            cbo.Add(new ComboBoxItem {Content = DataControlsSync.UnknownStr});
            return cbo;
        }

        /// <summary>
        /// The label depends on the select value, the product type and the zero-based output index.
        /// Values without a matching case stay Reserved. For example, a Gt product with select 13
        /// and output 21 gives "13 - C Enc. emul., line A".
        /// </summary>
        static ComboBoxItem GetEmulItem(int dOutSelectIndex, int outputIndex)
        {
            string itemStr = "Reserved";

            // Select value 1 is the base emulation item added for every non-CiMaster output. Which
            // outputs carry encoder lines depends on the product.
            if (dOutSelectIndex == 1)
            {
                if (ProductsContainer.AGD155orEC(CommAPIWrapper.IdentityContainer.ProductType))
                    switch (outputIndex)
                    {
                        case 6:
                            itemStr = "A Enc. emul., line A";
                            break;
                        case 7:
                            itemStr = "A Enc. emul., line B";
                            break;
                        case 8:
                            itemStr = "A Enc. emul., line Z";
                            break;
                        case 9:
                            itemStr = "A Enc. emul., Pulse";
                            break;
                    }
                else if (CommAPIWrapper.IdentityContainer.ProductType == (int) ECATProduct.Gt)
                    switch (outputIndex)
                    {
                        case 17:
                            itemStr = "A Enc. emul., line A";
                            break;
                        case 18:
                            itemStr = "A Enc. emul., line B";
                            break;
                        case 19:
                            itemStr = "A Enc. emul., line Z";
                            break;
                        case 20:
                            itemStr = "A Enc. emul., Pulse";
                            break;
                        case 21:
                            itemStr = "B Enc. emul., line A";
                            break;
                        case 22:
                            itemStr = "B Enc. emul., line B";
                            break;
                        case 23:
                            itemStr = "B Enc. emul., line Z";
                            break;
                        case 24:
                            itemStr = "B Enc. emul., Pulse";
                            break;
                    }
                else
                    switch (outputIndex)
                    {
                        case 4:
                            itemStr = "A Enc. emul., line A";
                            break;
                        case 5:
                            itemStr = "A Enc. emul., line B";
                            break;
                        case 6:
                            itemStr = "A Enc. emul., line Z";
                            break;
                        case 7:
                            itemStr = "A Enc. emul., Pulse";
                            break;
                        case 8:
                            itemStr = "B Enc. emul., line A";
                            break;
                        case 9:
                            itemStr = "B Enc. emul., line B";
                            break;
                        case 10:
                            itemStr = "B Enc. emul., line Z";
                            break;
                        case 11:
                            itemStr = "B Enc. emul., Pulse";
                            break;
                    }
            }
            else if (dOutSelectIndex == 13)
            {
                // At select value 13 the line order is different from value 1. Here the A and B
                // lines come first and the Z lines last.
                if (ProductsContainer.AGD155orEC(CommAPIWrapper.IdentityContainer.ProductType))
                    switch (outputIndex)
                    {
                        case 6:
                            itemStr = "A Enc. emul., line A";
                            break;
                        case 7:
                            itemStr = "A Enc. emul., line B";
                            break;
                        case 8:
                            itemStr = "B Enc. emul., line A";
                            break;
                        case 9:
                            itemStr = "B Enc. emul., line B";
                            break;
                        case 10:
                            itemStr = "A Enc. emul., line Z";
                            break;
                    }
                else if (CommAPIWrapper.IdentityContainer.ProductType == (int) ECATProduct.Gt)
                    switch (outputIndex)
                    {
                        case 17:
                            itemStr = "A Enc. emul., line A";
                            break;
                        case 18:
                            itemStr = "A Enc. emul., line B";
                            break;
                        case 19:
                            itemStr = "B Enc. emul., line A";
                            break;
                        case 20:
                            itemStr = "B Enc. emul., line B";
                            break;
                        case 21:
                            itemStr = "C Enc. emul., line A";
                            break;
                        case 22:
                            itemStr = "C Enc. emul., line B";
                            break;
                        case 23:
                            itemStr = "A Enc. emul., line Z";
                            break;
                        case 24:
                            itemStr = "B Enc. emul., line Z";
                            break;
                    }
                else
                    switch (outputIndex)
                    {
                        case 4:
                            itemStr = "A Enc. emul., line A";
                            break;
                        case 5:
                            itemStr = "A Enc. emul., line B";
                            break;
                        case 6:
                            itemStr = "B Enc. emul., line A";
                            break;
                        case 7:
                            itemStr = "B Enc. emul., line B";
                            break;
                        case 8:
                            itemStr = "C Enc. emul., line A";
                            break;
                        case 9:
                            itemStr = "C Enc. emul., line B";
                            break;
                        case 10:
                            itemStr = "A Enc. emul., line Z";
                            break;
                        case 11:
                            itemStr = "B Enc. emul., line Z";
                            break;
                    }
            }
            else if (dOutSelectIndex == 14 && CommAPIWrapper.IdentityContainer.ProductType == (int) ECATProduct.Gt)
                switch (outputIndex)
                {
                    case 17:
                        itemStr = "B Enc. emul., line A";
                        break;
                    case 18:
                        itemStr = "B Enc. emul., line B";
                        break;
                    case 19:
                        itemStr = "B Enc. emul., line Z";
                        break;
                    case 20:
                        itemStr = "C Enc. emul., line A";
                        break;
                    case 21:
                        itemStr = "C Enc. emul., line B";
                        break;
                    case 22:
                        itemStr = "C Enc. emul., line Z";
                        break;
                    case 23:
                        itemStr = "A Enc. emul., line A";
                        break;
                    case 24:
                        itemStr = "A Enc. emul., line B";
                        break;
                }
            else if (dOutSelectIndex == 15 && CommAPIWrapper.IdentityContainer.ProductType == (int) ECATProduct.Gt)
                switch (outputIndex)
                {
                    case 17:
                        itemStr = "PD Output1, Pulse";
                        break;
                    case 18:
                        itemStr = "PD Output1, Direction";
                        break;
                    case 19:
                        itemStr = "PD Output2, Pulse";
                        break;
                    case 20:
                        itemStr = "PD Output2, Direction";
                        break;
                    case 21:
                        itemStr = "PD Output3, Pulse";
                        break;
                    case 22:
                        itemStr = "PD Output3, Direction";
                        break;
                    case 23:
                        itemStr = "Reserved";
                        break;
                    case 24:
                        itemStr = "Reserved";
                        break;
                    // Any output outside 17 to 24 is labelled Reserved, the same result as the
                    // initial value.
                    default:
                        itemStr = "Reserved";
                        break;
                }

            // The label is prefixed with the select value, matching the numbering of the other
            // select items.
            return new ComboBoxItem { Content = $"{dOutSelectIndex} - {itemStr}" };
        }

        #endregion
    }
}
