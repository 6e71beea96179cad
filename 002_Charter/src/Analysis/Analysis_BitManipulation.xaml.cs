/*
 * Builds a new chart vector by passing each point of a chosen line through a 32-bit mask step,
 * then an optional arithmetic or bitwise step with a typed constant, and hands the result to
 * Analysis_Base to add. The mask lives in TBOX_BitsValue and is mirrored by 32 labels, one per
 * bit. Clicking a label toggles it and rewrites the text from all the labels, while typing
 * rewrites every label from the text. GetVectorData reads the mask, the operations and the
 * constant from the controls at the moment the add button is clicked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace Charter.Analysis
{
    public partial class Analysis_BitManipulation : UserControl, IAnalysis
    {
        /// <summary>
        /// Created once in the constructor; refresh, GraphParent and adding the finished vector all
        /// go through this instance.
        /// </summary>
        private readonly Analysis_Base _Analysis_Base;

        public Analysis_BitManipulation()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the combo box and CTRL_NV fields are only
            // assigned there.
            _Analysis_Base = new Analysis_Base(new List<ComboBox> { CBOX_VectorToManipulate }, CTRL_NV);
        }

        public void RefreshGraphData()
        {
            _Analysis_Base.RefreshGraphData();
        }

        private void CBOX_MathOperation2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetCBOX_MathOperation2();
        }

        private void SetCBOX_MathOperation2()
        {
            // The handler can run while InitializeComponent is still building the control, before
            // TBOX_Constant is assigned, so a missing box or an empty selection is skipped.
            if (CBOX_MathOperation2.SelectedIndex < 0 || TBOX_Constant == null)
            {
                return;
            }
            string selectedOperation = ((ComboBoxItem)CBOX_MathOperation2.SelectedItem).Content as string;
            if (selectedOperation == "None")
            {
                // Hidden rather than Collapsed keeps the layout from shifting when the constant
                // box is toggled.
                TBOX_Constant.Visibility = Visibility.Hidden;
                LABLE_Constant.Visibility = Visibility.Hidden;
            }
            else
            {
                TBOX_Constant.Visibility = Visibility.Visible;
                LABLE_Constant.Visibility = Visibility.Visible;
            }
            LABLE_MathOperator2.Content = Analysis_Base.GetOperationLabel(selectedOperation);
        }

        private List<double> GetVectorData()
        {
            ChartLine selectedLine = Analysis_Base.VSI_FromCBox(CBOX_VectorToManipulate).Line;
            List<double> resultData = new();
            // The output has exactly one entry per source point, so it lines up index for index
            // with the chosen line.
            for (int i = 0; i < selectedLine.Data.Count; i++)
            {
                double currentValue = selectedLine.GetDataAt(i);
                double result = GetBitHandling(currentValue);
                // Index 0 of the second operation skips the constant step, so only the masked
                // value is kept.
                if (CBOX_MathOperation2.SelectedIndex != 0)
                {
                    // The bit step returns a uint, so casting the double back to uint loses
                    // nothing.
                    result = GetConstantHandling((uint)result);
                }
                resultData.Add(result);
            }
            return resultData;
        }

        private double GetConstantHandling(uint bitHandledValue)
        {
            double constant = 0;
            // A text that fails to parse leaves the constant at 0. Invoke runs the read on the
            // text box's dispatcher thread.
            TBOX_Constant.Dispatcher.Invoke(() => { double.TryParse(TBOX_Constant.Text, out constant); });
            switch ((string)((ComboBoxItem)CBOX_MathOperation2.SelectedItem).Content)
            {
                case "Add":
                    // uint plus double is computed as double, so nothing wraps around; with
                    // Subtract, 3 - 5 gives -2.
                    constant = bitHandledValue + constant;
                    break;
                case "Subtract":
                    constant = bitHandledValue - constant;
                    break;
                case "Multiply":
                    constant = bitHandledValue * constant;
                    break;
                case "Divide":
                    // A zero divisor leaves the constant at 0, so that point becomes 0.
                    if (constant == 0)
                    {
                        break;
                    }

                    constant = bitHandledValue / constant;
                    break;
                case "Bitwise OR":
                    // The bitwise cases first truncate the constant to uint; for example, 5 OR
                    // 12.7 becomes 5 | 12 = 13.
                    constant = bitHandledValue | (uint)constant;
                    break;
                case "Bitwise AND":
                    constant = bitHandledValue & (uint)constant;
                    break;
                case "Bitwise XOR":
                    constant = bitHandledValue ^ (uint)constant;
                    break;
                case "None":
                    break;
            }
            return constant;
        }

        private uint GetBitHandling(double data)
        {
            uint mask;
            // A failed parse leaves the mask at 0. Modes 0 and 1 then yield 0, and mode 2 returns
            // the value unchanged.
            _ = uint.TryParse(TBOX_BitsValue.Text, out mask);
            // Convert.ToUInt32 rounds to the nearest integer; negative, non-finite or values
            // above uint.MaxValue are taken as 0 so the rest of the vector is still built.
            uint dataUint = (data >= 0 && data < uint.MaxValue + 0.5) ? Convert.ToUInt32(data) : 0;
            // Any other index returns the rounded value with no mask applied.
            if (CBOX_BitOperation.SelectedIndex == 0)
            {
                dataUint = dataUint & mask;
            }
            else if (CBOX_BitOperation.SelectedIndex == 1)
            {
                dataUint = dataUint & mask;
                // Shifts the masked value right until bit 0 is set, so the field is aligned to bit
                // 0. For example, 176 & 0xF0 = 0xB0, which becomes 11 after four shifts. A zero
                // value stays 0 through all 32 passes.
                for (int i = 0; i < 32; i++)
                {
                    if ((dataUint & 0x01) == 0x01)
                    {
                        break;
                    }

                    dataUint = dataUint >> 1;
                }

            }
            else if (CBOX_BitOperation.SelectedIndex == 2)
            {
                // XOR with all ones complements the mask, so this clears the masked bits; 0xFF
                // with mask 0x0F gives 0xF0.
                uint invertedMask = mask ^ 0xFFFFFFFF;
                dataUint = dataUint & invertedMask;
            }
            return dataUint;
        }

        private void BTN_AddVector_Click(object sender, RoutedEventArgs e)
        {
            List<double> resultData = GetVectorData();
            // Reload is only signalled when the base reports that the line was added.
            if (_Analysis_Base.AddNewLine(resultData, null))
            {
                Reload?.Invoke();
            }
        }

        public string GraphParent { get => _Analysis_Base.GraphParent; set => _Analysis_Base.GraphParent = value; }
        public Action Reload { get; set; }

        /// <summary>
        /// Parses the label as 0 or 1; content that does not parse counts as 0.
        /// </summary>
        private uint GetBitValue(Label label)
        {
            uint number = 0;
            label.Dispatcher.Invoke(() => { uint.TryParse((string)label.Content, out number); });
            return number;
        }

        private uint GetLedsSumming()
        {
            // The label for bit n of byte b is shifted by 8*(b-1)+(n-1). Because each label holds
            // 0 or 1, the terms never overlap, so the sum equals an OR. For example, Byte_1_Bit_1
            // plus Byte_2_Bit_1 gives 257.
            return GetBitValue(LABLE_Byte_1_Bit_1) + (GetBitValue(LABLE_Byte_1_Bit_2) << 1) + (GetBitValue(LABLE_Byte_1_Bit_3) << 2) + (GetBitValue(LABLE_Byte_1_Bit_4) << 3) + (GetBitValue(LABLE_Byte_1_Bit_5) << 4) + (GetBitValue(LABLE_Byte_1_Bit_6) << 5) + (GetBitValue(LABLE_Byte_1_Bit_7) << 6) + (GetBitValue(LABLE_Byte_1_Bit_8) << 7) + (GetBitValue(LABLE_Byte_2_Bit_1) << 8) + (GetBitValue(LABLE_Byte_2_Bit_2) << 9) + (GetBitValue(LABLE_Byte_2_Bit_3) << 10) + (GetBitValue(LABLE_Byte_2_Bit_4) << 11) + (GetBitValue(LABLE_Byte_2_Bit_5) << 12) + (GetBitValue(LABLE_Byte_2_Bit_6) << 13) + (GetBitValue(LABLE_Byte_2_Bit_7) << 14) + (GetBitValue(LABLE_Byte_2_Bit_8) << 15) + (GetBitValue(LABLE_Byte_3_Bit_1) << 16) + (GetBitValue(LABLE_Byte_3_Bit_2) << 17) + (GetBitValue(LABLE_Byte_3_Bit_3) << 18) + (GetBitValue(LABLE_Byte_3_Bit_4) << 19) + (GetBitValue(LABLE_Byte_3_Bit_5) << 20) + (GetBitValue(LABLE_Byte_3_Bit_6) << 21) + (GetBitValue(LABLE_Byte_3_Bit_7) << 22) + (GetBitValue(LABLE_Byte_3_Bit_8) << 23) + (GetBitValue(LABLE_Byte_4_Bit_1) << 24) + (GetBitValue(LABLE_Byte_4_Bit_2) << 25) + (GetBitValue(LABLE_Byte_4_Bit_3) << 26) + (GetBitValue(LABLE_Byte_4_Bit_4) << 27) + (GetBitValue(LABLE_Byte_4_Bit_5) << 28) + (GetBitValue(LABLE_Byte_4_Bit_6) << 29) + (GetBitValue(LABLE_Byte_4_Bit_7) << 30) + (GetBitValue(LABLE_Byte_4_Bit_8) << 31);
        }

        private void SetLogLedsAcordingToNumber(int number)
        {
            SetBitAcordingToNumber(LABLE_Byte_1_Bit_1, number, 0x00000001);
            SetBitAcordingToNumber(LABLE_Byte_1_Bit_2, number, 0x00000002);
            SetBitAcordingToNumber(LABLE_Byte_1_Bit_3, number, 0x00000004);
            SetBitAcordingToNumber(LABLE_Byte_1_Bit_4, number, 0x00000008);
            SetBitAcordingToNumber(LABLE_Byte_1_Bit_5, number, 0x00000010);
            SetBitAcordingToNumber(LABLE_Byte_1_Bit_6, number, 0x00000020);
            SetBitAcordingToNumber(LABLE_Byte_1_Bit_7, number, 0x00000040);
            SetBitAcordingToNumber(LABLE_Byte_1_Bit_8, number, 0x00000080);
            SetBitAcordingToNumber(LABLE_Byte_2_Bit_1, number, 0x00000100);
            SetBitAcordingToNumber(LABLE_Byte_2_Bit_2, number, 0x00000200);
            SetBitAcordingToNumber(LABLE_Byte_2_Bit_3, number, 0x00000400);
            SetBitAcordingToNumber(LABLE_Byte_2_Bit_4, number, 0x00000800);
            SetBitAcordingToNumber(LABLE_Byte_2_Bit_5, number, 0x00001000);
            SetBitAcordingToNumber(LABLE_Byte_2_Bit_6, number, 0x00002000);
            SetBitAcordingToNumber(LABLE_Byte_2_Bit_7, number, 0x00004000);
            SetBitAcordingToNumber(LABLE_Byte_2_Bit_8, number, 0x00008000);
            SetBitAcordingToNumber(LABLE_Byte_3_Bit_1, number, 0x00010000);
            SetBitAcordingToNumber(LABLE_Byte_3_Bit_2, number, 0x00020000);
            SetBitAcordingToNumber(LABLE_Byte_3_Bit_3, number, 0x00040000);
            SetBitAcordingToNumber(LABLE_Byte_3_Bit_4, number, 0x00080000);
            SetBitAcordingToNumber(LABLE_Byte_3_Bit_5, number, 0x00100000);
            SetBitAcordingToNumber(LABLE_Byte_3_Bit_6, number, 0x00200000);
            SetBitAcordingToNumber(LABLE_Byte_3_Bit_7, number, 0x00400000);
            SetBitAcordingToNumber(LABLE_Byte_3_Bit_8, number, 0x00800000);
            SetBitAcordingToNumber(LABLE_Byte_4_Bit_1, number, 0x01000000);
            SetBitAcordingToNumber(LABLE_Byte_4_Bit_2, number, 0x02000000);
            SetBitAcordingToNumber(LABLE_Byte_4_Bit_3, number, 0x04000000);
            SetBitAcordingToNumber(LABLE_Byte_4_Bit_4, number, 0x08000000);
            SetBitAcordingToNumber(LABLE_Byte_4_Bit_5, number, 0x10000000);
            SetBitAcordingToNumber(LABLE_Byte_4_Bit_6, number, 0x20000000);
            SetBitAcordingToNumber(LABLE_Byte_4_Bit_7, number, 0x40000000);
            SetBitAcordingToNumber(LABLE_Byte_4_Bit_8, number, 0x80000000);
        }

        private void SetBitAcordingToNumber(Label label, int number, uint searechedBit)
        {
            // int & uint is computed as long with number sign-extended, so bit 31 still tests
            // correctly. For example, uint 0x80000000 arrives as int -2147483648, and its long
            // form ANDed with 0x80000000 gives 0x80000000, so the label shows "1".
            label.Dispatcher.Invoke(() => { label.Content = ((number & searechedBit) == searechedBit) ? "1" : "0"; });
        }

        private void LABLE_ByteBit_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is not Label senderLabel)
            {
                return;
            }
            this.Dispatcher.Invoke(() =>
            {
                // Content that does not parse counts as 0 and so flips to "1".
                int.TryParse((string)senderLabel.Content, out int number);
                senderLabel.Content = (number == 0) ? "1" : "0";
                // Setting Text in code raises no KeyUp, so the labels are not re-derived from this
                // value.
                TBOX_BitsValue.Text = GetLedsSumming().ToString();
            });
        }

        private void TBOX_BitsValue_KeyUp(object sender, KeyEventArgs e)
        {
            // Tab and LeftShift are skipped so that moving focus does not re-sync the labels.
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {
                return;
            }

            // An empty text, or one above uint.MaxValue, parses to 0 and clears all 32 labels.
            _ = uint.TryParse(TBOX_BitsValue.Text, out uint number);
            // The unchecked cast keeps the bit pattern, so values above int.MaxValue keep bit 31.
            SetLogLedsAcordingToNumber(unchecked((int)number));
        }

        private void TBOX_BitsValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the first character of each input chunk is checked.
            char input = e.Text.ToCharArray()[0];
            if (input >= '0' && input <= '9')
            {
                return;
            }
            e.Handled = true;
        }

        private void TBOX_Constant_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            char input = e.Text.ToCharArray()[0];
            // Allowing these characters does not guarantee a valid number. For example, "1-2"
            // fails double.TryParse and is used as 0.
            if ((input >= '0' && input <= '9') || input == '-' || input == '.')
            {
                return;
            }
            e.Handled = true;
        }
    }
}
