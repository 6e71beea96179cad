/*
 * Combines two selected chart vectors element by element with a first operation, then applies a
 * second operation with a typed constant, and adds the result to the graph as a new vector.
 * Changing either operation combo shows or hides the inputs it needs, and every change to the
 * operations, vectors or constant rebuilds a readable formula text. The add button runs
 * GetVectorData, which calls Calculate for each index and passes the list to the shared
 * Analysis_Base helper. That helper also fills both vector combos and holds the graph name.
 */
using GeneralServices;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Charter.Analysis
{
    /// <summary>
    /// Pairs a line with the chart it was taken from, so a combo entry can carry both. The combo
    /// shows the entry through ToString.
    /// </summary>
    public class VectorSelectionItem
    {
        public ChartData Chart { get; }
        public ChartLine Line { get; }

        public VectorSelectionItem(ChartData chart, ChartLine line)
        {
            Chart = chart;
            Line = line;
        }

        /// <summary>
        /// Falls back to a placeholder when the line's own text is null or empty, so the combo
        /// never shows a blank entry.
        /// </summary>
        public override string ToString()
        {
            string empty = Line.ToString();
            return !string.IsNullOrEmpty(empty) ? empty : "<no title>";
        }
    }

    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    public partial class Analysis_2VectorsMath : UserControl, IAnalysis
    {
        private readonly Analysis_Base _Analysis_Base;
        /// <summary>
        /// Set only while the add button runs. AddNewLine refreshes the vector combos, which can
        /// raise selection changes, and this flag keeps BuildDescricptionString from rewriting the
        /// text during that refresh.
        /// </summary>
        private bool _IsAddingVector;

        public Action Reload { get; set; }

        public Analysis_2VectorsMath()
        {
            InitializeComponent();

            // Both vector combos and the new-vector control are handed over once here. Later calls
            // to RefreshGraphData and AddNewLine act on these same controls.
            _Analysis_Base = new Analysis_Base(new List<ComboBox>() { CBOX_FirstVector, CBOX_SecondVector }, CTRL_NV);
            
        }

        public void RefreshGraphData()
        {
            _Analysis_Base.RefreshGraphData();
        }

        //Callbacks
        #region Callbacks
        private void CBOX_MathOperation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetCBOX_MathOperation1();
        }

        private void SetCBOX_MathOperation1()
        {
            // Returns early while the controls are not yet created, since the selection event can
            // fire during loading. A negative index means nothing is selected yet.
            if (CBOX_MathOperation1.SelectedIndex < 0 || CBOX_SecondVector == null)
            {
                return;
            }

            string comboContent = (string)((ComboBoxItem)(CBOX_MathOperation1.SelectedItem)).Content;
            // With no first operation only one vector is used, so the second vector's combo and
            // its label are hidden and the first label is reworded.
            if (comboContent == "None")
            {
                LBL_FirstVec.Content = "Vector to use:";
                CBOX_SecondVector.Visibility = Visibility.Hidden;
                LALBLE_SecondVector.Visibility = Visibility.Hidden;
            }
            else
            {
                LBL_FirstVec.Content = "First vector:";
                CBOX_SecondVector.Visibility = Visibility.Visible;
                LALBLE_SecondVector.Visibility = Visibility.Visible;
            }

            // The symbol label is read back by BuildDescricptionString, so it must be set before
            // the description is rebuilt.
            LABLE_MathOperator1.Content = Analysis_Base.GetOperationLabel(comboContent);
            BuildDescricptionString();
        }

        private void CBOX_MathOperation2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetCBOX_MathOperation2();
        }

        private void SetCBOX_MathOperation2()
        {
            if (CBOX_MathOperation2.SelectedIndex < 0 || TBOX_Constant == null)
            {
                return;
            }

            string comboContent = (string)((ComboBoxItem)(CBOX_MathOperation2.SelectedItem)).Content;
            // The constant box is only needed when a second operation is chosen.
            if (comboContent == "None")
            {
                TBOX_Constant.Visibility = Visibility.Hidden;
                LABLE_Constant.Visibility = Visibility.Hidden;
            }
            else
            {
                TBOX_Constant.Visibility = Visibility.Visible;
                LABLE_Constant.Visibility = Visibility.Visible;
            }

            LABLE_MathOperator2.Content = Analysis_Base.GetOperationLabel(comboContent);
            BuildDescricptionString();
        }

        /// <summary>
        /// Walks both vectors in step and stops at the shorter one. For example, lengths 100 and 80
        /// give 80 results.
        /// </summary>
        private List<double> GetVectorData()
        {
            ChartLine fvector = Analysis_Base.VSI_FromCBox(CBOX_FirstVector).Line;
            // When operation 1 is None the hidden second combo is not read, and the first vector
            // stands in for it.
            ChartLine svector = CBOX_MathOperation1.SelectedIndex > 0 ? Analysis_Base.VSI_FromCBox(CBOX_SecondVector).Line : fvector;
            // A failed parse leaves the constant at 0. A Multiply then gives 0, and a Divide
            // leaves the values unchanged.
            double.TryParse(TBOX_Constant.Text, out double constant);
            List<double> result = new List<double>();

            for (int count = 0; count < fvector.Data.Count && count < svector.Data.Count; count++)
            {
                result.Add(Calculate(fvector.GetDataAt(count), svector.GetDataAt(count), constant));
            }

            return result;
        }

        /// <summary>
        /// Starts from the first value and applies up to two steps in order: the vector operation,
        /// then the constant operation. For example, Add then Multiply with 3, 4 and a constant of
        /// 2 gives (3 + 4) * 2 = 14.
        /// </summary>
        private double Calculate(double firstItem, double secondItem, double constant)
        {
            double result = firstItem;

            // Only an index above zero applies the first step. At index 0 the first value passes
            // through unchanged.
            if (CBOX_MathOperation1.SelectedIndex > 0)
            {
                switch ((string)((ComboBoxItem)(CBOX_MathOperation1.SelectedItem)).Content)
                {
                    case "None":
                        break;
                    case "Add":
                        result = firstItem + secondItem;
                        break;
                    case "Subtract":
                        result = firstItem - secondItem;
                        break;
                    case "Multiply":
                        result = firstItem * secondItem;
                        break;
                    case "Divide":
                        // A zero divisor skips the division, so the value passes through unchanged
                        // instead of becoming infinity or NaN.
                        if (secondItem != 0)
                        {
                            result = firstItem / secondItem;
                        }
                        break;
                    case "Bitwise OR":
                        // Bitwise operations truncate both operands to uint and convert the result
                        // back to double. For example, 5.7 | 2.2 becomes 5 | 2 = 7.
                        result = (uint)firstItem | (uint)secondItem;
                        break;
                    case "Bitwise AND":
                        result = (uint)firstItem & (uint)secondItem;
                        break;
                    case "Bitwise XOR":
                        result = (uint)firstItem ^ (uint)secondItem;
                        break;
                }
            }

            // The second step works on the output of the first, so the constant always applies
            // last.
            if (CBOX_MathOperation2.SelectedIndex > 0)
            {
                switch ((string)((ComboBoxItem)(CBOX_MathOperation2.SelectedItem)).Content)
                {
                    case "None":
                        break;
                    case "Add":
                        result = result + constant;
                        break;
                    case "Subtract":
                        result = result - constant;
                        break;
                    case "Multiply":
                        result = result * constant;
                        break;
                    case "Divide":
                        if (constant != 0)
                        {
                            result = result / constant;
                        }
                        break;
                    case "Bitwise OR":
                        result = (uint)result | (uint)constant;
                        break;
                    case "Bitwise AND":
                        result = (uint)result & (uint)constant;
                        break;
                    case "Bitwise XOR":
                        result = (uint)result ^ (uint)constant;
                        break;
                }
            }

            return result;
        }

        private void BTN_AddVector_Click(object sender, RoutedEventArgs e)
        {
            // The flag brackets the whole add, including the refresh that runs inside AddNewLine.
            // Reload runs only when the vector was actually added or overwritten.
            _IsAddingVector = true;

            if (_Analysis_Base.AddNewLine(GetVectorData()))
            {
                Reload?.Invoke();
            }
            
            _IsAddingVector = false;
        }

        #endregion //Callbacks

        //Misc.
        #region Misc.
        public string GraphParent
        {
            get => _Analysis_Base.GraphParent;
            set => _Analysis_Base.GraphParent = value;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs both setters once after loading, so the visibility and the formula text match
            // the initial combo selections.
            SetCBOX_MathOperation1();
            SetCBOX_MathOperation2();
        }

        /// <summary>
        /// Builds text such as "(A + B) * 2". The parentheses appear only when both operations are
        /// active, so the order of evaluation is clear. It skips the update while controls are
        /// missing, while adding, or when no first vector is selected.
        /// </summary>
        private void BuildDescricptionString()
        {
            if (TBLOCK_OperationDescription == null || _IsAddingVector || CBOX_FirstVector.SelectedIndex < 0)
            {
                return;
            }

            TBLOCK_OperationDescription.Text = "";

            if (CBOX_MathOperation1.SelectedIndex > 0 && CBOX_MathOperation2.SelectedIndex > 0)
            {
                TBLOCK_OperationDescription.Text += "(";
            }

            string firstvctext = _Analysis_Base.GetVectorComboText(CBOX_FirstVector);
            TBLOCK_OperationDescription.Text += firstvctext + " ";

            if (CBOX_MathOperation1.SelectedIndex > 0)
            {
                string secondvectext = _Analysis_Base.GetVectorComboText(CBOX_SecondVector);
                TBLOCK_OperationDescription.Text += LABLE_MathOperator1.Content + " " + secondvectext;
            }

            if (CBOX_MathOperation1.SelectedIndex > 0 && CBOX_MathOperation2.SelectedIndex > 0)
            {
                TBLOCK_OperationDescription.Text += ") ";
            }

            if (CBOX_MathOperation2.SelectedIndex > 0)
            {
                TBLOCK_OperationDescription.Text += LABLE_MathOperator2.Content + " " + TBOX_Constant.Text;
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
            BuildDescricptionString();
        }

        /// <summary>
        /// Blocks any typed character that is not a digit, a minus sign or a dot. Only the first
        /// character of each text input is checked.
        /// </summary>
        private void TBOX_Constant_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            char c = e.Text.ToCharArray()[0];
            if ((c >= '0' && c <= '9') || c == '-' || c == '.')
            {
                //Good
            }
            else
            {
                //Ignore all the other chars
                e.Handled = true;
            }
        }
        #endregion //Misc.
    }
}
