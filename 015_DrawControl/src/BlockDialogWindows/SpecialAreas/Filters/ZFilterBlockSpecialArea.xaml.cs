/*
 * Edits a filter block whose coefficients are entered directly in parameters 3–13: numerator
 * values in row 0 from column 0, and denominator values in row 1 from column 1, with counts set by
 * the two orders. An order change only rebuilds the grid. Values are range-checked across all
 * parameters when Bode is pressed, and only then is the response plotted. The static
 * CheckIfBCoeffZero and GetBodeData are also called by SFilterSpecialArea on its own ranges.
 */
using DrawControl.Blocks;
using DrawControl.Utilities;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Charter;
using DrawControl.BlocksLibrary;
using QualaTix;
using DrawControl.Modes.General;

namespace DrawControl.BlockDialogWindows.SpecialAreas.Filters
{
    /// <summary>
    /// Interaction logic for ZFilterBlockSpecialArea.xaml
    /// </summary>
    public partial class ZFilterBlockSpecialArea : StyledUserControl, INotifyPropertyChanged
    {
        public Action<string> OnError { get; set; }
        public ZFilterBlock TempBlock { get; }
        private readonly string _SchemeAxis;
        private bool _IsEditMode = false;
        public bool IsEditMode
        {
            get => _IsEditMode;
            set
            {
                _IsEditMode = value;
                OnPropertyChanged(nameof(IsEditMode));
            }
        }
        private readonly Func<int> _RequestUiGap;
        private int UiGap => _RequestUiGap.Invoke();

        public ZFilterBlockSpecialArea(ZFilterBlock tempBlock, string schemeAxis, Func<int> requestUiGap)
        {
            InitializeComponent();

            DataContext = this;
            FC_FilterConfig.DataContext = this;
            TempBlock = tempBlock;
            _SchemeAxis = schemeAxis;
            _RequestUiGap = requestUiGap;
            // An order change rebuilds the grid only; no validation runs until Bode is pressed.
            FC_FilterConfig.IUD_Numerator.ValueChanged += (sender, e) => InitializeParamsGrid();
            FC_FilterConfig.IUD_Denominator.ValueChanged += (sender, e) => InitializeParamsGrid();

            var parameters = tempBlock.AData.ParamsData.Parameters;
            ParamsControl.SetParamToolTip(parameters[0], FC_FilterConfig.CBOX_EffectiveCode, 1, tempBlock.AData.ID);
            ParamsControl.SetParamToolTip(parameters[1], FC_FilterConfig.SP_Numerator, 2, tempBlock.AData.ID);
            ParamsControl.SetParamToolTip(parameters[2], FC_FilterConfig.SP_Denominator, 3, tempBlock.AData.ID);
        }

        public void InitializeParamsGrid()
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                ClearParamsGrid();
                var isTune = DCModeManager.Instance.IsTuneMode(_SchemeAxis);
                // Local 0–5 are parameters 3–8 (numerator) and local 6–10 are parameters 9–13
                // (denominator).
                var parameters = TempBlock.AData.ParamsData.Parameters.GetRange(3, 11);
                // Shows NumeratorOrder+1 values; order 2 puts parameters 3, 4, 5 in columns 0–2
                // with tooltip numbers 4–6.
                for (var i = 0; i <= TempBlock.NumeratorOrder; i++)
                {
                    var currParamIdx = (i + 3) + 1;
                    var currParam = parameters[i];
                    AddFilterParamVToGrid(currParam, currParamIdx, isTune, 0, i);
                }

                // Starts at i=1, leaving column 0 of row 1 empty; parameters[6 + i - 1] is
                // parameter 8+i, so order 2 shows parameters 9 and 10.
                for (var i = 1; i <= TempBlock.DenominatorOrder; i++)
                {
                    var currParamIdx = (i + 3 + 6 /*A*/);
                    var currParam = parameters[6 + i - 1];
                    AddFilterParamVToGrid(currParam, currParamIdx, isTune, 1, i);
                }
            }));
        }

        private void AddFilterParamVToGrid(ParamData currParam, int paramIdx, bool isTune, int rowNum, int colNum)
        {
            var pControl = new ZFilterParameterV() { DataContext = currParam };
            pControl.TBOX_Value.Text = currParam.ValueStr;
            // In tune mode only adjustable values stay editable, and none do under efficient code;
            // otherwise IsEnabled keeps its default.
            if (isTune)
            {
                pControl.IsEnabled = (currParam.IsAdjustable && !TempBlock.IsEfficientCode);
            }
            ParamsControl.SetParamToolTip(currParam, pControl.SP_Param, paramIdx, TempBlock.AData.ID);
            ParamsControl.AddParamToGrid(GRID_Params, pControl, rowNum, colNum);
        }

        /// <summary>
        /// Keeps every child in column 6 (where the row-0 Bode button sits) and cell (1, 0), and
        /// removes the rest, walking backwards so the indices stay valid.
        /// </summary>
        private void ClearParamsGrid()
        {
            for (var i = GRID_Params.Children.Count - 1; i >= 0; i--)
            {
                var child = GRID_Params.Children[i];
                var row = Grid.GetRow(child); var col = Grid.GetColumn(child);
                if (col == 6) continue;
                if (row == 1 && col == 0) continue;
                GRID_Params.Children.RemoveAt(i);
            }
        }

        /// <summary>
        /// Scans startIdx through startIdx plus the numerator order, which is read from parameter 1
        /// and truncated to int. Returns empty at the first nonzero value, an invalid-value message
        /// for an unparsable entry met before any nonzero, and the B-coefficient message when all
        /// are zero. Entries after the first nonzero are not examined.
        /// </summary>
        public static string CheckIfBCoeffZero(List<ParamData> blockParams, int startIdx)
        {
            var numeratorOrder = (int)blockParams[1].Value;
            for (var i = 0; i <= numeratorOrder; i++)
            {
                var param = blockParams[startIdx + i];
                if (!NumbersHelper.TryParseDisplayDouble(param.ValueStr, out double d)) return Local.Format(Local.DesignMain_InvalidParameter, param.ValueStr);
                if (d != 0) return "";
            }
            return Local.DesignMain_BCoeffMustBeNonZero;
        }

        #region Buttons
        private void BTN_Bode_Click(object sender, RoutedEventArgs e)
        {
            // Range-checks every parameter of the block, not only the visible coefficients.
            var tb = TempBlock.AData.ParamsData.Parameters.Count;
            var isValid = ParamsControl.CheckParamsRanges(TempBlock.AData, 0, tb);
            if (!string.IsNullOrEmpty(isValid))
            {
                OnError?.Invoke(isValid);
                return;
            }
            var gap = UiGap * TempBlock.SData.ImpliedProperties.ImpliedGap;
            var bres = GetBodeData(TempBlock, TempBlock.NumeratorOrder, TempBlock.DenominatorOrder, gap);
            ModalFilterChart.ShowPlantModelChart(Local.Format(Local.DesignMain_ZFilterFrequencyResponse, gap), bres.Freq, bres.Gain_dB, bres.Phase_deg);
        }

        /// <summary>
        /// Builds a fixed list of 16 values: five leading constants, six numerator values from
        /// parameters 3–8, and five denominator values from parameters 9–13. Entries beyond the
        /// given orders, or that fail to parse, become 0, so the list's length never depends on the
        /// orders. For example, numerator order 1 keeps parameters 3 and 4 and pads four zeros.
        /// </summary>
        public static BodeRes GetBodeData(NormalBlock tempBlock, int numeratorOrder, int denominatorOrder, long finalGap)
        {
            var parameters = tempBlock.AData.ParamsData.Parameters;
            var calcParams = new List<double>() { 11, -1, -1, -1, -1 };
            for (int i = 0; i < 6; i++)
            {
                double d = 0;
                if (i <= numeratorOrder && NumbersHelper.TryParseDisplayDouble(parameters[3 + i].ValueStr, out double parsed))
                {
                    d = parsed;
                }
                calcParams.Add(d);
            }
            for (int i = 1; i <= 5; i++)
            {
                double d = 0;
                if (i <= denominatorOrder && NumbersHelper.TryParseDisplayDouble(parameters[9 + i - 1].ValueStr, out double parsed))
                {
                    d = parsed;
                }
                calcParams.Add(d); ;
            }

            return BiQuadHelper.CalculateBodeParams(calcParams, finalGap);
        }


        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
