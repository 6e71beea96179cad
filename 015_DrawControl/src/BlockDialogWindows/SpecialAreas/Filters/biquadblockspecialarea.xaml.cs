/*
 * Edits a biquad filter block. The user picks a filter type and types its parameters, and the code
 * turns them into five digital coefficients (b0, b1, b2, a1, a2) that are shown below and written
 * into the block's ParamsData. Parameters[0] holds the type, the typed values follow it, and
 * Parameters[5..9] hold the coefficients. A change of combo selection rebuilds the parameter boxes
 * through RefreshFilterParameters, and every edit reruns CalcZ_Domain, which validates through
 * GetFilterParamsCheckRange first. The sample period is the requested UI gap times the block's
 * implied gap, and the Bode button plots the response for the same values.
 */
using SyvaZo.Services;
using DrawControl.Blocks;
using DrawControl.BlocksLibrary;
using DrawControl.Utilities;
using GeneralComms;
using QualaTix;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DrawControl.BlockDialogWindows.SpecialAreas.Filters
{
    /// <summary>
    /// Interaction logic for BiQuadBlockSpecialArea.xaml
    /// </summary>
    public partial class BiQuadBlockSpecialArea : StyledUserControl
    {
        #region Events

        public Action FilterTypeChanged { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// The setter clamps to the last combo entry, the unknown type: with 10 entries, a stored
        /// value of 12 selects index 9.
        /// </summary>
        public int FilterType
        {
            get => CBOX_Type.SelectedIndex;
            private set => CBOX_Type.SelectedIndex = value < CBOX_Type.Items.Count ? value : CBOX_Type.Items.Count - 1;
        }

        /// <summary>
        /// The combo's last entry stands for a type the panel cannot edit, and no boxes or
        /// coefficients are built for it.
        /// </summary>
        public bool UnknownFilterType => FilterType == CBOX_Type.Items.Count - 1;

        public ParamsDataContainer BlockParamsData { get; private set; }

        /// <summary>
        /// Asked from the owner on every read, so a changed gap takes effect at the next
        /// calculation.
        /// </summary>
        int UiGap => _RequestUiGap();

        #endregion

        #region Control Properties

        /// <summary>
        /// Rebuilt on every refresh, with one box per parameter of the current filter definition,
        /// in that definition's order.
        /// </summary>
        public List<TextBox> FilterParamsNoType { get; } = new();

        // Controls to add
        readonly Thickness _ParamMargin = new Thickness(10, 0, 0, 0);

        #endregion

        #region Constructor

        /// <summary>
        /// The combo is filled and its handler attached before FilterType is set. Setting it
        /// therefore fires SelectionChanged and builds the parameter boxes, provided the index
        /// differs from the combo's current selection.
        /// </summary>
        public BiQuadBlockSpecialArea(NormalBlock block, Func<int> requestUiGap)
        {
            InitializeComponent();
            _Block = block;
            _RequestUiGap = requestUiGap;

            BlockParamsData = block.AData.ParamsData;

            _ParamLabels = new List<TextBlock>
            {
                TBLOCK_Param_1_Label,
                TBLOCK_Param_2_Label,
                TBLOCK_Param_3_Label,
                TBLOCK_Param_4_Label,
                TBLOCK_Param_5_Label
            };

            _Z_Params = new List<TextBlock>
            {
                TBLOC_Z_b0,
                TBLOC_Z_b1,
                TBLOC_Z_b2,
                TBLOC_Z_a1,
                TBLOC_Z_a2
            };

            FilterCommon.InitTypeCombo(CBOX_Type, true);
            CBOX_Type.SelectionChanged += CBOX_Type_SelectionChanged;

            FilterType = (int)block.AData.ParamsData.Parameters[0].Value;
        }

        readonly List<TextBlock> _ParamLabels;
        readonly List<TextBlock> _Z_Params;
        readonly Func<int> _RequestUiGap;
        readonly NormalBlock _Block;

        /// <summary>
        /// Stores uploaded values, with results[i] going to Parameters[i]. With updateFilterType,
        /// entry 0 is the type and is stored first. When FilterType then changes,
        /// RefreshFilterParameters finds the stored type equal to the selection and keeps the
        /// uploaded values instead of zeroing them. Without updateFilterType, entry 0 is skipped
        /// and the current type stays.
        /// </summary>
        public void DoneParamsUpload(List<SyvaZoEventArgs> results, bool updateFilterType)
        {
            if (updateFilterType)
            {
                // Type
                for (int i = 0; i < results.Count; i++)
                    _Block.AData.ParamsData.Parameters[i].Value = Double.Parse(results[i].MsgReceived, CultureInfo.InvariantCulture);

                int filterType = (int)_Block.AData.ParamsData.Parameters[0].Value;
                if (FilterType != filterType)
                    // It will trigger parameters update
                    FilterType = filterType;
                else
                    // Just in case
                    RefreshFilterParameters();
            }
            else
            {
                for (int i = 1; i < results.Count; i++)
                    _Block.AData.ParamsData.Parameters[i].Value = Double.Parse(results[i].MsgReceived, CultureInfo.InvariantCulture);

                RefreshFilterParameters();
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Listeners are told only about known types, and only after the boxes are rebuilt.
        /// </summary>
        void CBOX_Type_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            RefreshFilterParameters();

            if (UnknownFilterType)
                return;

            FilterTypeChanged?.Invoke();
        }

        void RefreshFilterParameters()
        {
            // Clear
            SP_ParamsNoType.Children.Clear();
            FilterParamsNoType.Clear();

            foreach (TextBlock label in _ParamLabels)
                label.Text = "";

            // At new filter, clear params to default
            if ((int)BlockParamsData.Parameters[0].Value != FilterType)
            {
                // The stored type differs from the selection, meaning a new type was chosen, so
                // every slot after the type, coefficients included, is reset to 0 before the boxes
                // read them.
                for (int i = 1; i < BlockParamsData.Parameters.Count; i++)
                    BlockParamsData.Parameters[i].Value = 0;
            }

            if (UnknownFilterType)
                return;

            // Params except Index, Order, and z-domain values
            FilterDef filterDef = FilterCommon.FiltersDefsDraw[FilterType];

            CBOX_Type.ToolTip = _Block.AData.ID.DrawParamTT(1, filterDef.Tooltip);

            // For the user-defined type the loop starts at 4: i = 4..8 fills labels 0..4 and boxes
            // showing Parameters[5..9], the same slots CalcZ_Domain writes the coefficients to.
            int paramsOffset = FilterType == BiQuadHelper.UserTypeFilter ? 4 : 0; // User-defined filter is 5th parameter
            for (int i = paramsOffset; i < (paramsOffset + filterDef.Params.Count); i++)
            {
                // Tooltip numbers run one above the Parameters slot: slot i + 1 gets tooltip i +
                // 2, just as the type in slot 0 gets tooltip 1.
                string r_tooltip = _Block.AData.ID.DrawParamTT(i + 2, "");

                // Filter definition 8 gets extra text on its second parameter's tooltip.
                if (filterDef.Index == 8 && i == 1) // Leaky depth percentage.
                    r_tooltip += Local.DepthTooltip;

                // Box idx uses label idx and shows Parameters[i + 1], since slot 0 holds the type.
                AddParameter(i - paramsOffset, i, filterDef.Params[i - paramsOffset], r_tooltip);
            }

            CalcZ_Domain();
        }


        void AddParameter(int idx, int paramIdx, FilterParam fp, string tooltip)
        {
            _ParamLabels[idx].Text = fp.Label + " " + fp.Units;

            TextBox tbox = new()
            {
                Width = 100,
                Margin = _ParamMargin,
                Text = BlockParamsData.Parameters[paramIdx + 1].Value.ToHumanDisplay(),
                ToolTip = tooltip
            };
            // Every keystroke recomputes and stores the coefficients.
            tbox.TextChanged += (s, e) => CalcZ_Domain();

            SP_ParamsNoType.Children.Add(tbox);
            FilterParamsNoType.Add(tbox);
        }

        /// <summary>
        /// On invalid input this returns early and leaves the previous coefficients in ParamsData;
        /// the error itself is shown by GetFilterParamsCheckRange.
        /// </summary>
        public void CalcZ_Domain()
        {
            List<double> paramList = GetFilterParamsCheckRange();
            if (paramList == null)
                return;   // No valid configured params

            // The helper's result is read from index 5 onward, so each coefficient keeps the same
            // slot it has in Parameters.
            List<double> zParams = BiQuadHelper.CalculateZ_Params(paramList, UiGap * _Block.SData.ImpliedProperties.ImpliedGap);
            for (int i = 0; i < _Z_Params.Count; i++)
            {
                int zParamIdx = i + 5;
                // G7 gives seven significant digits.
                _Z_Params[i].Text = zParams[zParamIdx].ToString("G7");
                _Z_Params[i].ToolTip = _Block.AData.ID.DrawParamTT(zParamIdx + 1, Local.ActualFilterCoefficient);

                BlockParamsData.Parameters[zParamIdx].Value = zParams[zParamIdx];
            }
        }

        /// <summary>
        /// Uses the same validated values and gap as CalcZ_Domain, but only plots them and stores
        /// no coefficients.
        /// </summary>
        void BTN_Bode_Click(object sender, RoutedEventArgs e)
        {
            List<double> paramList = GetFilterParamsCheckRange();
            if (paramList == null)
                return;   // No valid configured params

            long gap = UiGap * _Block.SData.ImpliedProperties.ImpliedGap;
            List<double> zParams = BiQuadHelper.CalculateZ_Params(paramList, gap);
            BodeRes res = BiQuadHelper.CalculateBodeParams(zParams, gap);
            global::Charter.ModalFilterChart.ShowPlantModelChart(
                Local.Format(Local.DesignMain_FilterFrequencyResponse, FilterCommon.FiltersDefsDraw[FilterType].Name, gap),
                res.Freq,
                res.Gain_dB,
                res.Phase_deg);
        }

        /// <summary>
        /// Returns the type followed by exactly nine values, padding with 0 past the last box: with
        /// three boxes holding a, b and c, the list is [type, a, b, c, 0, 0, 0, 0, 0, 0]. Values
        /// follow box order, so for the user-defined type Parameters[5] lands at list position 1.
        /// Any failure is caught here; it hides the coefficient row, shows the message and returns
        /// null.
        /// </summary>
        List<double> GetFilterParamsCheckRange()
        {
            try
            {
                if (UnknownFilterType)
                    throw new Exception(Local.InvalidFilterType);

                List<double> paramList = new() { FilterType };

                for (int i = 0; i < 9; i++) // 9 = max number of params
                {
                    if (i >= FilterParamsNoType.Count)
                    {
                        paramList.Add(0);
                        continue;
                    }

                    if (!FilterParamsNoType[i].Text.TryParseDisplayDouble(out double value))
                        throw new Exception(Local.Format(Local.InvalidParameter, FilterParamsNoType[i].Text));

                    paramList.Add(value);
                }

                // Check range
                string checkRange = BiQuadHelper.CheckParamsRange(paramList, UiGap * _Block.SData.ImpliedProperties.ImpliedGap);
                if (!string.IsNullOrEmpty(checkRange))
                    throw new Exception(checkRange);

                // Valid input shows the coefficient row again and clears any earlier error.
                SP_Z_Vals.Visibility = Visibility.Visible;
                TBLOCK_InvalidZ.Text = "";

                return paramList;
            }
            catch (Exception oops)
            {
                SP_Z_Vals.Visibility = Visibility.Collapsed;
                TBLOCK_InvalidZ.Text = oops.Message;
            }

            return null;
        }
        #endregion
    }
}
