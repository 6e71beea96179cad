/*
 * Edits a filter block whose twelve entered coefficients live in parameters 14–25, shown in a
 * two-row grid sized by the numerator and denominator orders. Every text edit and every order
 * change revalidates them and, when they are valid, converts them through SFilterHelper into
 * values written to parameters 3–13, which a second grid displays. UpdateZParams shows either that
 * grid or the validation message, never both. The Bode button runs the same validation, then plots
 * the stored parameters 3–13 through ZFilterBlockSpecialArea.GetBodeData at the current gap.
 */
using DrawControl.Blocks;
using DrawControl.BlocksLibrary;
using DrawControl.Utilities;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Charter;
using QualaTix;
using DrawControl.Modes.General;

namespace DrawControl.BlockDialogWindows.SpecialAreas.Filters
{
    /// <summary>
    /// Interaction logic for SFilterSpecialArea.xaml
    /// </summary>
    public partial class SFilterSpecialArea : StyledUserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Receives the validation message when Bode is pressed with invalid coefficients; if
        /// unset, the message is dropped.
        /// </summary>
        public Action<string> OnError { get; set; }
        private readonly string _SchemeAxis;
        private bool _IsEditMode = false;
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public bool IsEditMode
        {
            get => _IsEditMode;
            set
            {
                _IsEditMode = value;
                OnPropertyChanged(nameof(IsEditMode));
            }
        }
        /// <summary>
        /// Invoked on every read of UiGap, so each calculation uses the host's gap at that moment,
        /// not one captured at construction.
        /// </summary>
        private readonly Func<int> _RequestUiGap;
        private int UiGap => _RequestUiGap.Invoke();

        public SFilterBlock TempBlock { get; private set; }

        public SFilterSpecialArea(SFilterBlock tempBlock, string schemeAxis, Func<int> requestUiGap)
        {
            InitializeComponent();

            // Both this panel and the embedded FilterConfig resolve their bindings against this
            // instance.
            DataContext = this;
            FC_FilterConfig.DataContext = this;
            TempBlock = tempBlock;
            _SchemeAxis = schemeAxis;
            _RequestUiGap = requestUiGap;

            FC_FilterConfig.IUD_Numerator.ValueChanged += OnOrderChanged;
            FC_FilterConfig.IUD_Denominator.ValueChanged += OnOrderChanged;

            // Parameters 0–2 get tooltips with the 1-based numbers 1–3 on the config controls.
            var parameters = tempBlock.AData.ParamsData.Parameters;
            ParamsControl.SetParamToolTip(parameters[0], FC_FilterConfig.CBOX_EffectiveCode, 1, tempBlock.AData.ID);
            ParamsControl.SetParamToolTip(parameters[1], FC_FilterConfig.SP_Numerator, 2, tempBlock.AData.ID);
            ParamsControl.SetParamToolTip(parameters[2], FC_FilterConfig.SP_Denominator, 3, tempBlock.AData.ID);
        }

        /// <summary>
        /// Rebuild before recomputing, because both the visible cells and the validated ranges
        /// depend on the current orders.
        /// </summary>
        private void OnOrderChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            InitializeParamsGrid();
            UpdateZParams();
        }

        /// <summary>
        /// Cell (row 0, column 6) holds the Bode button and must survive every rebuild.
        /// </summary>
        private readonly List<Tuple<int, int>> _ParamsGridDontDelete = new List<Tuple<int, int>>() { new Tuple<int, int>(0, 6) };
        public void InitializeParamsGrid()
        {
            // Runs synchronously on the control's UI thread, so a caller on another thread can
            // still rebuild the grid.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                ClearGrid(GRID_Params, _ParamsGridDontDelete);
                var isTune = DCModeManager.Instance.IsTuneMode(_SchemeAxis);
                // Local indices 0–5 are parameters 14–19 (numerator row) and 6–11 are parameters
                // 20–25 (denominator row).
                var parameters = TempBlock.AData.ParamsData.Parameters.GetRange(14, 12);
                // Counts i down from 5 and stops after NumeratorOrder+1 cells, so coefficients
                // fill the right-hand columns; parameters[5 - colNum] equals parameters[i].
                // Example: order 2 places parameters 19, 18, 17 in columns 5, 4, 3.
                for (var i = 5; i >= 0; i--)
                {
                    // The tooltip number is the 1-based parameter index: i+15 for parameter 14+i.
                    var currParamIdx = (i + 3 + 11) + 1;
                    var colNum = 5 - i;
                    if (colNum > TempBlock.NumeratorOrder) break;
                    var currParam = parameters[5 - colNum];
                    AddFilterParamVToGrid(currParam, currParamIdx, isTune, 0, i);
                }
                // Same right-aligned fill for the denominator: parameters[12 - colNum - 1] equals
                // parameters[6+i], which is parameter 20+i, so order 2 shows parameters 25, 24, 23
                // in columns 5, 4, 3.
                for (var i = 5; i >= 0; i--)
                {
                    var currParamIdx = (i + 3 + 6 /*A*/ + 11) + 1;
                    var colNum = 5 - i;
                    if (colNum > TempBlock.DenominatorOrder) break;
                    var currParam = parameters[12 - colNum - 1];
                    AddFilterParamVToGrid(currParam, currParamIdx, isTune, 1, i);
                }
            }));
        }

        private void AddFilterParamVToGrid(ParamData currParam, int paramIdx, bool isTune, int rowNum, int colNum)
        {
            var pControl = new ZFilterParameterV() { DataContext = currParam };
            pControl.TBOX_Value.Text = currParam.ValueStr;
            // Every keystroke revalidates and recomputes the converted values.
            pControl.TBOX_Value.TextChanged += TBOX_Value_TextChanged;
            // Outside tune mode IsEnabled keeps its default; in tune mode only adjustable
            // parameters stay editable, and none do when the block uses efficient code.
            if (isTune)
            {
                pControl.IsEnabled = (currParam.IsAdjustable && !TempBlock.IsEfficientCode);
            }
            ParamsControl.SetParamToolTip(currParam, pControl.SP_Param, paramIdx, TempBlock.AData.ID);
            ParamsControl.AddParamToGrid(GRID_Params, pControl, rowNum, colNum);
        }

        private void TBOX_Value_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateZParams();
        }

        public void UpdateZParams()
        {
            // On failure, SP_Z_Vals is hidden and the message is shown instead, and parameters
            // 3–13 keep their previous values.
            var error = CheckCoefficients();
            SP_Z_Vals.Visibility = (string.IsNullOrEmpty(error) ? Visibility.Visible : Visibility.Collapsed);
            TBLOCK_InvalidZ.Visibility = (string.IsNullOrEmpty(error) ? Visibility.Collapsed : Visibility.Visible);
            TBLOCK_InvalidZ.Text = error;
            if (!string.IsNullOrEmpty(error)) return;
            var parameters = TempBlock.AData.ParamsData.Parameters;
            // All twelve coefficients are passed, including ones hidden by the orders; the
            // fallback to 0 cannot occur, because CheckCoefficients has already parsed each of
            // them.
            var calcParams = parameters.Skip(14).Take(12).ToList().Select(p => NumbersHelper.TryParseDisplayDouble(p.ValueStr, out double d) ? d : 0).ToList();
            // The effective gap is the host gap times the block's implied gap; for example, UiGap
            // 2 and ImpliedGap 4 give 8.
            var finalGap = UiGap * TempBlock.SData.ImpliedProperties.ImpliedGap;
            var zParams = SFilterHelper.CalculateZ_Params(calcParams, finalGap, TempBlock.NumeratorOrder, TempBlock.DenominatorOrder);
            // Results are written to parameters 3 onward in the order CalculateZ_Params returns
            // them, and the grid is then rebuilt to show them.
            for (var i = 0; i < zParams.Count; i++) parameters[3 + i].Value = zParams[i];
            InitializeZParamsGrid();
        }

        /// <summary>
        /// Returns an empty string when valid, otherwise the first failure, checked in this order:
        /// parse errors across 14–25, an all-zero numerator, an all-zero denominator, then ranges
        /// over 14–25.
        /// </summary>
        public string CheckCoefficients()
        {
            var parameters = TempBlock.AData.ParamsData.Parameters;
            for (var i = 14; i < 26; i++)
            {
                if (!NumbersHelper.TryParseDisplayDouble(parameters[i].ValueStr, out double d)) return Local.Format(Local.DesignMain_InvalidParameter, parameters[i].ValueStr);
            }

            // Start index 19 − NumeratorOrder targets the shown numerator cells, so order 2 checks
            // parameters 17–19; the length of the scan comes from parameter 1's value.
            var isValid = ZFilterBlockSpecialArea.CheckIfBCoeffZero(parameters, (20 - TempBlock.NumeratorOrder) - 1);
            if (string.IsNullOrEmpty(isValid)) isValid = CheckIfACoeffZero();
            if (string.IsNullOrEmpty(isValid))
            {
                var startIdx = 14;
                var endIdx = 26;
                isValid = ParamsControl.CheckParamsRanges(TempBlock.AData, startIdx, endIdx);
            }
            return isValid;
        }

        /// <summary>
        /// Scans the shown denominator cells, parameters 25 − order through 25, and returns empty
        /// at the first nonzero; order 2 checks 23, 24 and 25. An unparsable entry met before any
        /// nonzero returns the invalid-value message.
        /// </summary>
        private string CheckIfACoeffZero()
        {
            var denomOrder = TempBlock.DenominatorOrder;
            for (var i = 0; i <= denomOrder; i++)
            {
                var idx = (26 - denomOrder - 1) + i;
                var param = TempBlock.AData.ParamsData.Parameters[idx];
                if (!NumbersHelper.TryParseDisplayDouble(param.ValueStr, out double d)) return Local.Format(Local.DesignMain_InvalidParameter, param.ValueStr);
                if (d != 0) return "";
            }
            return Local.DesignMain_ACoeffMustBeNonZero;
        }

        /// <summary>
        /// Cell (row 1, column 0) of the computed-values grid is preserved across rebuilds.
        /// </summary>
        private readonly List<Tuple<int, int>> _ParamsCalGridDontDelete = new List<Tuple<int, int>>() { new Tuple<int, int>(1, 0) };
        public void InitializeZParamsGrid()
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                ClearGrid(GRID_CalParams, _ParamsCalGridDontDelete);
                var ID = TempBlock.AData.ID;
                // Local indices 0–10 are parameters 3–13.
                var parameters = TempBlock.AData.ParamsData.Parameters.GetRange(3, 11);
                // Both rows span the larger order; for example, orders 1 and 3 give max 3.
                var max = Math.Max(TempBlock.NumeratorOrder, TempBlock.DenominatorOrder);
                // Row 0 shows parameters 3 through 3+max in columns 0..max, so max 3 shows 3–6
                // with tooltip numbers 4–7.
                for (var i = 0; i <= max; i++)
                {
                    var currParamIdx = (i + 3) + 1;
                    var currParam = parameters[i];
                    var pControl = new SFilterCalParameterV() { DataContext = currParam };
                    ParamsControl.SetParamToolTip(currParam, pControl.SP_Param, currParamIdx, ID);
                    ParamsControl.AddParamToGrid(GRID_CalParams, pControl, 0, i);
                }
                // Row 1 starts at column 1 with parameters[i+5], which is parameter 8+i, so max 3
                // shows parameters 9–11.
                for (var i = 1; i <= max; i++)
                {
                    var currParamIdx = (i + 3 + 6 /*A*/);
                    var currParam = parameters[i + 6 - 1];
                    var pControl = new SFilterCalParameterV() { DataContext = currParam };
                    ParamsControl.SetParamToolTip(currParam, pControl.SP_Param, currParamIdx, ID);
                    ParamsControl.AddParamToGrid(GRID_CalParams, pControl, 1, i);
                }
            }));
        }

        private void ClearGrid(Grid targetGrid, List<Tuple<int, int>> elementsToPreserve)
        {
            // Walks backwards so RemoveAt does not shift children still to be visited; a child
            // survives only if its row and column match a preserved cell.
            for (var i = targetGrid.Children.Count - 1; i >= 0; i--)
            {
                var child = targetGrid.Children[i];
                var row = Grid.GetRow(child); var col = Grid.GetColumn(child);
                if (!elementsToPreserve.Any(e => (e.Item1 == row && e.Item2 == col))) targetGrid.Children.RemoveAt(i);
            }
        }

        private void BTN_Bode_Click(object sender, RoutedEventArgs e)
        {
            // With an invalid coefficient nothing is plotted; the message goes to OnError.
            var numOfCoeffError = CheckCoefficients();
            if (!string.IsNullOrEmpty(numOfCoeffError))
            {
                OnError?.Invoke(numOfCoeffError);
                return;
            }

            var finalGap = UiGap * TempBlock.SData.ImpliedProperties.ImpliedGap;
            // The larger order is passed as both degrees, matching the computed-values layout, so
            // GetBodeData reads parameters 3..3+max and 9..8+max as last written by UpdateZParams.
            var maxDegree = Math.Max(TempBlock.NumeratorOrder, TempBlock.DenominatorOrder);
            var bres = ZFilterBlockSpecialArea.GetBodeData(TempBlock, maxDegree, maxDegree, finalGap);
            ModalFilterChart.ShowPlantModelChart(Local.Format(Local.DesignMain_SFilterFrequencyResponse, finalGap), bres.Freq, bres.Gain_dB, bres.Phase_deg);
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
