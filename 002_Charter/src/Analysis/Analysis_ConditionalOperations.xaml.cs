/*
 * Builds a new chart vector from the selected lines and appends it to the graph. GetVectorData
 * pairs the points of the first and second vector by index and passes each pair through Calculate.
 * Calculate runs up to three stages in order: an optional comparison of the two items that yields
 * 1 or 0, an optional comparison of that result against a constant, and an optional arithmetic or
 * bitwise step with a second constant. Each operation combo box treats index 0 as skipping its
 * stage. Selection handlers keep the operator labels, visibility and description text in step, and
 * the add button hands the data to Analysis_Base and then calls Reload.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Charter.Analysis
{
    /// <summary>
    /// Interaction logic for Analysis_ConditionalOperations.xaml
    /// </summary>
    public partial class Analysis_ConditionalOperations : UserControl, IAnalysis
    {
        /// <summary>
        /// Invoked after a line has been added successfully; if it is left null, nothing is called.
        /// </summary>
        public Action Reload { get; set; }

        /// <summary>
        /// Holds the two vector combo boxes and the graph link; GraphParent below is forwarded to
        /// it.
        /// </summary>
        private readonly Analysis_Base _Analysis_Base;
        /// <summary>
        /// True while BTN_AddVector_Click runs; BuildDescricptionString returns early while it is
        /// set.
        /// </summary>
        private bool _IsAddingVector;

        public Analysis_ConditionalOperations()
        {
            InitializeComponent();
            // Both vector combos are registered with the shared base so that it can fill them and
            // resolve their selections.
            _Analysis_Base = new Analysis_Base(
                   new List<ComboBox> { CBOX_FirstVector, CBOX_SecondVector }, CTRL_NV
                );
        }

        public void RefreshGraphData()
        {
            _Analysis_Base.RefreshGraphData();
        }

        private void CBOX_ConditionalOepration1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetCBOX_ConditionalOperation1();
        }

        private void SetCBOX_ConditionalOperation1()
        {
            // Selection changes can arrive before every named control is assigned, for example
            // while InitializeComponent is still running; UserControl_Loaded repeats this call
            // later.
            if (CBOX_ConditionalOperation1.SelectedIndex < 0 || CBOX_SecondVector == null)
                return;

            string comboText = (string)((ComboBoxItem)CBOX_ConditionalOperation1.SelectedItem).Content;
            // The second vector only matters for a comparison, so it is hidden when the first
            // stage is off.
            if (comboText == "None")
            {
                CBOX_SecondVector.Visibility = Visibility.Hidden;
                LALBLE_SecondVector.Visibility = Visibility.Hidden;
            }
            else
            {
                CBOX_SecondVector.Visibility = Visibility.Visible;
                LALBLE_SecondVector.Visibility = Visibility.Visible;
            }
            LABLE_ConditionalOperator1.Content = GetOperatorString(comboText);

            BuildDescricptionString();
        }

        private void CBOX_ConditionalOepration2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetCBOX_ConditionalOperation2();
        }

        private void SetCBOX_ConditionalOperation2()
        {
            // Same guard as above; the constant box is shown only when the second comparison is
            // active.
            if (CBOX_ConditionalOperation2.SelectedIndex < 0 || TBOX_Constant == null)
                return;

            string comboText = (string)((ComboBoxItem)CBOX_ConditionalOperation2.SelectedItem).Content;
            if (comboText == "None")
            {
                TBOX_Constant.Visibility = Visibility.Hidden;
                LABLE_Constant.Visibility = Visibility.Hidden;
            }
            else
            {
                TBOX_Constant.Visibility = Visibility.Visible;
                LABLE_Constant.Visibility = Visibility.Visible;
            }
            LABLE_ConditionalOperator2.Content = GetOperatorString(comboText);

            BuildDescricptionString();
        }


        /// <summary>
        /// Maps a comparison name to the symbol used in the labels and the description, e.g.
        /// "Smaller than or equal" gives "&lt;="; unmatched text gives an empty string.
        /// </summary>
        private string GetOperatorString(string comboText)
        {
            switch (comboText)
            {
                case "None":
                    return "";
                case "Greater than":
                    return ">";
                case "Greater than or equal":
                    return ">=";
                case "Smaller than":
                    return "<";
                case "Smaller than or equal":
                    return "<=";
                case "Equal":
                    return "=";
                default:
                    return "";
            }
        }

        private void CBOX_MathOperation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetCBOX_MathOperation();
        }

        private void SetCBOX_MathOperation()
        {
            if (CBOX_MathOperation.SelectedIndex < 0 || TBOX_Constant == null || TBOX_MathConstant == null)
                return;

            string comboText = (string)((ComboBoxItem)CBOX_MathOperation.SelectedItem).Content;
            if (comboText == "None")
            {
                TBOX_MathConstant.Visibility = Visibility.Hidden;
                LABLE_MathConstant.Visibility = Visibility.Hidden;
            }
            else
            {
                TBOX_MathConstant.Visibility = Visibility.Visible;
                LABLE_MathConstant.Visibility = Visibility.Visible;
            }

            // The math operator symbol comes from Analysis_Base, because GetOperatorString knows
            // only comparisons.
            LABLE_MathOperator.Content = Analysis_Base.GetOperationLabel(comboText);
            BuildDescricptionString();
        }

        private List<double> GetVectorData()
        {
            // Either lookup gives null when nothing usable is selected, and the result below is
            // then an empty list.
            ChartLine vector1 = Analysis_Base.VSI_FromCBox(CBOX_FirstVector)?.Line;
            // With the first comparison off, vector2 is simply vector1, so the loop length depends
            // on vector1 alone and secondItem is ignored.
            ChartLine vector2 = CBOX_ConditionalOperation1.SelectedIndex > 0 ? Analysis_Base.VSI_FromCBox(CBOX_SecondVector)?.Line : vector1;

            // Unparsable text leaves the constant at 0.
            double.TryParse(TBOX_Constant.Text, out double constant);
            double.TryParse(TBOX_MathConstant.Text, out double mathConstant);

            List<double> newData = new List<double>();
            if (vector1 == null || vector2 == null)
                return newData;
            // Pairs points by index and stops at the shorter line: lines of 100 and 80 points give
            // 80 results.
            for (int i = 0; i < vector1.Data.Count && i < vector2.Data.Count; i++)
            {
                newData.Add(Calculate(vector1.GetDataAt(i), vector2.GetDataAt(i), constant, mathConstant));
            }

            return newData;
        }

        private double Calculate(double firstItem, double secondItem, double constant, double mathConstant)
        {
            // Each enabled stage overwrites result, so later stages work on the earlier output.
            // Example: items 5 and 3 with "Greater than" give 1, "Equal" against constant 1 keeps
            // 1, and "Add" with 10 gives 11.
            double result = firstItem;

            if (CBOX_ConditionalOperation1.SelectedIndex > 0)
            {
                switch ((string)((ComboBoxItem)CBOX_ConditionalOperation1.SelectedItem).Content)
                {
                    case "None":
                        break;
                    case "Greater than":
                        // Convert.ToInt32 on a bool yields 1 or 0, so a comparison stage turns the
                        // value into a flag.
                        result = Convert.ToInt32(firstItem > secondItem);
                        break;
                    case "Greater than or equal":
                        result = Convert.ToInt32(firstItem >= secondItem);
                        break;
                    case "Smaller than":
                        result = Convert.ToInt32(firstItem < secondItem);
                        break;
                    case "Smaller than or equal":
                        result = Convert.ToInt32(firstItem <= secondItem);
                        break;
                    case "Equal":
                        result = Convert.ToInt32(firstItem == secondItem);
                        break;
                }
            }

            // When stage one is off, this compares the raw first item instead: 7.5 "Smaller than"
            // 10 gives 1.
            if (CBOX_ConditionalOperation2.SelectedIndex > 0)
            {
                switch ((string)((ComboBoxItem)CBOX_ConditionalOperation2.SelectedItem).Content)
                {
                    case "None":
                        break;
                    case "Greater than":
                        result = Convert.ToInt32(result > constant);
                        break;
                    case "Greater than or equal":
                        result = Convert.ToInt32(result >= constant);
                        break;
                    case "Smaller than":
                        result = Convert.ToInt32(result < constant);
                        break;
                    case "Smaller than or equal":
                        result = Convert.ToInt32(result <= constant);
                        break;
                    case "Equal":
                        result = Convert.ToInt32(result == constant);
                        break;
                }
            }

            if (CBOX_MathOperation.SelectedIndex > 0)
            {
                switch ((string)((ComboBoxItem)CBOX_MathOperation.SelectedItem).Content)
                {
                    case "None":
                        break;
                    case "Add":
                        result += mathConstant;
                        break;
                    case "Subtract":
                        result -= mathConstant;
                        break;
                    case "Multiply":
                        result *= mathConstant;
                        break;
                    case "Divide":
                        // Division by zero is skipped, which leaves result unchanged rather than
                        // producing infinity or NaN.
                        if (mathConstant == 0)
                            break;
                        result /= mathConstant;
                        break;
                    case "Bitwise OR":
                        // The bitwise cases truncate both operands to integers first: 5.9 OR 2.0
                        // becomes 5 | 2 = 7.
                        result = (int)(uint)result | (int)mathConstant;
                        break;
                    case "Bitwise AND":
                        result = (int)(uint)result & (int)mathConstant;
                        break;
                    case "Bitwise XOR":
                        result = (int)(uint)result ^ (int)mathConstant;
                        break;
                }
            }

            return result;
        }

        private void BTN_AddVector_Click(object sender, RoutedEventArgs e)
        {
            _IsAddingVector = true;

            List<double> newVectorData = GetVectorData();
            // Reload runs only when the base reports that the line was added.
            if (_Analysis_Base.AddNewLine(newVectorData))
                Reload?.Invoke();

            _IsAddingVector = false;
        }

        public string GraphParent
        {
            get => _Analysis_Base.GraphParent;
            set => _Analysis_Base.GraphParent = value;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Re-applies all three selections once the control is loaded, so that visibility,
            // operator labels and the description match the initial combo states that the guards
            // may have skipped.
            SetCBOX_ConditionalOperation1();
            SetCBOX_ConditionalOperation2();
            SetCBOX_MathOperation();
        }

        private void BuildDescricptionString()
        {
            if (TBLOCK_OperationDescription == null || _IsAddingVector)
                return;

            // The text is rebuilt from scratch on every call.
            TBLOCK_OperationDescription.Text = "";

            // The parentheses mirror the evaluation order in Calculate. With both comparisons and
            // a math step active, the text reads "((A > B) = 1) " followed by the math label and
            // constant, where A and B are the vector combo texts.
            if (CBOX_MathOperation.SelectedIndex > 0)
            {
                if (CBOX_ConditionalOperation1.SelectedIndex > 0 ||
                    CBOX_ConditionalOperation2.SelectedIndex > 0)
                {
                    TBLOCK_OperationDescription.Text += "(";
                }
            }

            if (CBOX_ConditionalOperation1.SelectedIndex > 0 && CBOX_ConditionalOperation2.SelectedIndex > 0)
            {
                TBLOCK_OperationDescription.Text += "(";
            }

            string vector1516 = _Analysis_Base.GetVectorComboText(CBOX_FirstVector);
            TBLOCK_OperationDescription.Text += $"{vector1516} ";
            if (CBOX_ConditionalOperation1.SelectedIndex > 0)
            {
                string vector415 = _Analysis_Base.GetVectorComboText(CBOX_SecondVector);
                TBLOCK_OperationDescription.Text += $"{LABLE_ConditionalOperator1.Content} {vector415}";
            }

            if (CBOX_ConditionalOperation1.SelectedIndex > 0 && CBOX_ConditionalOperation2.SelectedIndex > 0)
            {
                TBLOCK_OperationDescription.Text += ") ";
            }

            if (CBOX_ConditionalOperation2.SelectedIndex > 0)
            {
                // The constant appears exactly as typed, even when GetVectorData would parse it as
                // 0.
                TBLOCK_OperationDescription.Text += $"{LABLE_ConditionalOperator2.Content} {TBOX_Constant.Text}";
            }

            if (CBOX_MathOperation.SelectedIndex > 0)
            {
                if (CBOX_ConditionalOperation1.SelectedIndex > 0 ||
                    CBOX_ConditionalOperation2.SelectedIndex > 0)
                {
                    TBLOCK_OperationDescription.Text += ") ";
                }
            }

            if (CBOX_MathOperation.SelectedIndex > 0)
            {
                TBLOCK_OperationDescription.Text += $"{LABLE_MathOperator.Content} {TBOX_MathConstant.Text}";
            }
        }

        private void CBOX_FirstVector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BuildDescricptionString();
        }

        private void CBOX_SecondVector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BuildDescricptionString();
        }

        private void TBOX_Constant_KeyUp(object sender, KeyEventArgs e)
        {
            // Refreshes the description after each key, so the typed constant shows up in it right
            // away.
            BuildDescricptionString();
        }

        /// <summary>
        /// Text that passes this filter can still fail to parse, such as "-" or "1-2", and
        /// GetVectorData then uses 0.
        /// </summary>
        private void TBOX_Constant_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the first character of the input is checked. '-' and '.' pass here.
            char enteredChar = e.Text.ToCharArray()[0];
            // Allow only numbers
            if (!((enteredChar >= '0' && enteredChar <= '9') ||
                (enteredChar == '-') ||
                (enteredChar == '.')
                ))
                e.Handled = true;
        }
    }
}
