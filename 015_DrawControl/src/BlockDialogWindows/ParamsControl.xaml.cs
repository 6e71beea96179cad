/*
 * Shows a block's parameters as ParameterV controls in a four-column grid and checks typed values
 * against their limits. The constructor only sets the group box visibility. InitializeParamsGrid
 * must be called to fill the grid from TempItem's parameters, placing each control with
 * AddParamToGrid and a tooltip from SetParamToolTip. CheckParamsRanges is static so other windows
 * can validate the same ParamData list, and it stores each accepted value back into its parameter.
 */
using DrawControl.Blocks;
using DrawControl.BlocksLibrary;
using DrawControl.Utilities;
using DrawControl.Views;
using System;
using System.Windows;
using System.Windows.Controls;
using DrawControl.Interfaces;
using PCSuiteCommons;
using DrawControl.Enums;
using System.Linq;
using QualaTix;
using DrawControl.Modes.General;

namespace DrawControl.BlockDialogWindows
{
    /// <summary>
    /// Interaction logic for ParamsControl.xaml
    /// </summary>
    public partial class ParamsControl : StyledUserControl
    {
        #region Properties
        /// <summary>
        /// Holds the edited copy. The grid's ParameterV controls take its ParamData objects as
        /// DataContext, so typing changes the copy and not _OriginalAData.
        /// </summary>
        public IActionDataHolder TempItem { get; private set; }
        #endregion

        #region Private Vars
        /// <summary>
        /// Used only for its ID in the tooltips.
        /// </summary>
        private readonly ActionData _OriginalAData;
        private readonly string _SchemeAxis;
        #endregion

        #region Constructors

        public ParamsControl(ActionData originalAData, IActionDataHolder tempItem, string schemeAxis)
        {
            InitializeComponent();
            _OriginalAData = originalAData;
            TempItem       = tempItem;
            _SchemeAxis    = schemeAxis;
            UpdateCtrlVisibility(tempItem.AData.ParamsData.NumOfParams);
        }

        /// <summary>
        /// Initializes the parameters grid based on the current TempItem's ActionData.
        /// Clears any existing parameter controls and adds new ones according to the ParamsData.
        /// </summary>
        public void InitializeParamsGrid()
        {
            // Dispatcher.Invoke runs the rebuild on the control's UI thread, which the grid's
            // children require.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                // Children are removed but row definitions are kept, so a grid rebuilt with fewer
                // parameters keeps its extra empty Auto rows.
                GRID_Params.Children.Clear();
                int row = 0, col = 0;

                var tempParams = TempItem.AData.ParamsData.Parameters;
                UpdateCtrlVisibility(tempParams.Count);

                for (int i = 0; i < tempParams.Count; i++)
                {
                    // Wraps after the fourth column. Five parameters with no NewLineAfter flags
                    // land at row 0, columns 0 to 3, then row 1, column 0. If the second has
                    // NewLineAfter, the third starts row 1 at column 0.
                    if (col >= GRID_Params.ColumnDefinitions.Count)
                    {
                        col = 0;
                        row++;
                    }
                    AddRowsToGridIfNeeded(row);

                    var paramV          = new ParameterV() { DataContext = tempParams[i] };
                    // The tooltip index is 1-based, the same numbering ParamsCommunicationMngr
                    // sends to the controller.
                    SetParamToolTip(tempParams[i], paramV.SP_Param, i + 1, _OriginalAData.ID);

                    // In tune mode only adjustable parameters can be typed into; in other modes
                    // the text box keeps its default state.
                    if (DCModeManager.Instance.IsTuneMode(_SchemeAxis))
                    {
                        paramV.TBOX_Value.IsEnabled = tempParams[i].IsAdjustable;
                    }

                    AddParamToGrid(GRID_Params, paramV, row, col);
                    col         = tempParams[i].NewLineAfter ?  0   : col + 1;
                    row         = tempParams[i].NewLineAfter ?  row + 1 : row;
                }
            }));
        }
        #endregion

        #region Public Methods


        /// <summary>
        /// Check if the parameters are valid and return the error message if any
        /// </summary>
        public static string CheckParamsRanges(
            ActionData tempAData,
            int startIdx, 
            int endIndex)
        {
            // Checks indexes startIdx through endIndex-1 and stops at the first failure, returning
            // its message; an empty string means every value passed. Each valid value is written
            // to param.Value before the next is checked, so earlier parameters keep their new
            // values even when a later one fails. An index beyond the list throws inside the try,
            // and that exception's message is returned like a validation error.
            try
            {
                for (int i = startIdx; i < endIndex; i++)
                {
                    var param       = tempAData.ParamsData.Parameters[i];

                    bool valid      = NumbersHelper.TryParseDisplayDouble(param.ValueStr, out double val);
                    if (!valid)
                    {
                        throw new Exception(Local.Format(Local.ParamsCtrl_InvalidParameter, param.Name));
                    }

                    // For an Int parameter, "2.5" fails here because Math.Truncate gives 2, while
                    // "3" or "3.0" pass.
                    if (param.Format == "Int" && val != Math.Truncate(val))
                    {
                        throw new Exception(Local.Format(Local.ParamsCtrl_MustBeInteger, param.Name));
                    }

                    // The minimum is checked before the maximum, so only the first broken limit is
                    // reported.
                    if (val < param.MinValue)
                    {
                        throw new Exception(Local.Format(Local.ParamsCtrl_MinimumValue, 
                            param.Name, param.MinValue));
                    }


                    if (val > param.MaxValue)
                    {
                        throw new Exception(Local.Format(Local.ParamsCtrl_MaximumValue, param.Name, param.MaxValue));
                    }

                    param.Value         = val;
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }


        /// <summary>
        /// Sets the tooltip for a given parameter element based on the provided ParamData, parameter index, and block ID.
        /// </summary>
        /// <param name="paramData"></param>
        /// <param name="paramElement"></param>
        /// <param name="paramIdx"></param>
        /// <param name="blockID"></param>
        public static void SetParamToolTip(
            ParamData paramData,
            FrameworkElement paramElement,
            int paramIdx,
            int blockID)
        {
            // Dispatcher.Invoke is synchronous: it runs the action directly on the UI thread and
            // otherwise blocks the caller until it has run.
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                paramElement.ToolTip    = Common.DrawParamTT(blockID, paramIdx, paramData.Tooltip);
            }));
        }


        /// <summary>
        /// Adds a parameter control (such as a ParameterV) to a specified grid at a given row and column.
        /// </summary>
        public static void AddParamToGrid(
            Grid grid, 
            UserControl paramV, 
            int row, 
            int col)
        {
            // Row and column are set before the child is added, inside the same synchronous
            // UI-thread call.
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
               new Action(() =>
               {
                   Grid.SetRow(paramV, row);
                   Grid.SetColumn(paramV, col);
                   grid.Children.Add(paramV);
               }));
        }

        #endregion


        #region Private Methods


        /// <summary>
        /// Incrementally adds rows to the parameters grid until the specified rows index is reached.
        /// </summary>
        private void AddRowsToGridIfNeeded(int gridRow)
        {
            // Adds Auto-height rows one at a time. Asking for row 2 on a grid with one row adds
            // two rows; an existing row adds none.
            while (gridRow >= GRID_Params.RowDefinitions.Count)
            {
                GRID_Params.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto});
            }
        }


        /// <summary>
        /// Collapses the whole group box when there are no parameters, so it takes no space in the
        /// window.
        /// </summary>
        private void UpdateCtrlVisibility(int numOfParams)
        {
           GB_Parameters.Visibility = numOfParams == 0 ? Visibility.Collapsed : Visibility.Visible;
        }
        #endregion
    }
}
