/*
 * Lets the user edit a raw master/slave table, interpolate it into evenly spaced points and chart
 * it, and exchange the result with a controller through DRAW_ControllerData. In "Draw Graph" mode
 * the hosted table is editable. Display Graph validates the inputs, runs SplineAlgorithmHandler,
 * hands the interpolated points to DRAW_ControllerData and charts them over the raw points. In
 * "ECAM Graph" mode the table is locked, and the chart shows data read back from the controller.
 * _DataChanged and the blue or normal foregrounds track unsaved edits. Loading, saving and a
 * successful interpolation clear them. Spline settings are read from SettingsHandler in the
 * constructor and written back in Disconnect.
 */
using SyvaZo;
using Charter;
using DrawLib;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;

namespace PCSuite
{
    public partial class Draw : StyledWindow, IModalDlgOwnerWnd
    {
        /// <summary>
        /// Set by changes to the spline type, either slope or the master gap, and cleared only by
        /// ClearDataChanged. IsCanExitPage combines it with DRAW_ControllerData.DataChanged to
        /// decide whether to ask before leaving.
        /// </summary>
        private bool _DataChanged = false;

        /// <summary>
        /// Shared by the open and save dialogs, so both list only .msf files.
        /// </summary>
        private const string Filter = "Master/Slave file|*.msf";

        /// <summary>
        /// Recomputed from the current WindowState on every read, so dialogs follow maximize and
        /// restore.
        /// </summary>
        public Thickness ModalDialogMargin
        {
            get
            {
                return WindowPositionHelper.MarginScope(WindowState);
            }
        }

        /// <summary>
        /// The user-edited source table, built once; its control is what TABLE_MasterSlave hosts.
        /// </summary>
        private readonly MasterSlaveTable _RawMasterSlaveTable = new MasterSlaveTable();

        public Draw()
        {
            InitializeComponent();
            this.TABLE_MasterSlave.Child = this._RawMasterSlaveTable.Init_MasterSlave(true, true, true);

            // Backspace is marked handled in the tunnelling preview stage, so later handlers on
            // the route see it as already handled.
            this.TABLE_MasterSlave.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Back)  // Erase key
                {
                    e.Handled = true;
                }
            };

            // Reuses the "Show Controller" handler to redraw the chart whenever the controller
            // table refreshes; that handler never reads sender or e, so nulls are fine.
            this.DRAW_ControllerData.TableRefreshed += () =>
            {
                BTN_ShowControllerMasterSlaveData_Click(null, null);
            };

            // The key must stay spelled exactly as in Disconnect, or the saved gap is never found
            // and 0 is used.
            SITB_MasterGap.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("Draw_MasteGap", 0);
            SDTB_LeftSlope.Value = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("Draw_LeftSlope", 0);
            SDTB_RightSlope.Value = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("Draw_RightSlope", 0);
            // Index 0 is Linear and 1 is Cubic Spline. This is assigned before the
            // SelectionChanged handler below is attached, so restoring it does not mark the data
            // as changed.
            CBOX_TypeOfSpline.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("Draw_TypeOfSpline", 0);   //the last selected spline algorithm

            // Slopes matter only for the cubic spline (index 1), so their panel is shown only
            // then.
            CBOX_TypeOfSpline.SelectionChanged += (s, e) => { _DataChanged = true; CBOX_TypeOfSpline.Foreground = Commons.CLR_Blue; SP_Slopes.Visibility = CBOX_TypeOfSpline.SelectedIndex == 1 ? Visibility.Visible : Visibility.Collapsed; };  // colours CBOX_TypeOfSpline blue when changed
            // Going from no selection to index 0 raises the mode handler wired in XAML, which puts
            // the window into editing mode.
            CBOX_DataHandlingType.SelectedIndex = 0;  //set data source to "Draw Graph"

            SDTB_LeftSlope.DataChangedEvent += (_) => { _DataChanged = true; };
            SDTB_RightSlope.DataChangedEvent += (_) => { _DataChanged = true; };
            // A new gap reaches DRAW_ControllerData at once, not only when Display Graph runs.
            SITB_MasterGap.DataChangedEvent += (_) => { DRAW_ControllerData.MasterGap = SITB_MasterGap.Value; _DataChanged = true; };

            // Resets the flag and colours regardless of any change events raised while the values
            // above were restored.
            ClearDataChanged();
        }

        public void Connect(string axis)
        {
            DRAW_ControllerData.Connect(axis);

            BTN_DownloadToController.IsEnabled = true;
            // Upload is offered only in ECAM mode, the same rule the mode handler applies.
            BTN_UploadFromController.IsEnabled = CBOX_DataHandlingType.SelectedIndex == 1;
            AxisChanged(axis);
        }

        public void Disconnect()
        {
            DRAW_ControllerData.Disconnect();

            BTN_DownloadToController.IsEnabled = false;
            BTN_UploadFromController.IsEnabled = false;

            // Values are stored as strings and parsed back as int or double by the constructor's
            // Get...DefaultOnFail calls.
            SettingsHandler.Instance.SetSettingsData("Draw_TypeOfSpline", CBOX_TypeOfSpline.SelectedIndex.ToString());
            SettingsHandler.Instance.SetSettingsData("Draw_MasteGap", SITB_MasterGap.Value.ToString());
            SettingsHandler.Instance.SetSettingsData("Draw_LeftSlope", SDTB_LeftSlope.Value.ToString());
            SettingsHandler.Instance.SetSettingsData("Draw_RightSlope", SDTB_RightSlope.Value.ToString());
        }

        /// <summary>
        /// Returns false without asking while the controller is still refreshing its table. Returns
        /// true when neither this window nor the controller control has changes. Otherwise the
        /// Yes/No answer decides, Yes meaning leave and drop the changes.
        /// </summary>
        public bool IsCanExitPage()
        {
            if (DRAW_ControllerData.RefreshingTable)  //controller is checking the tables, maybe the previous ecam should be changed
            {
                ModalDialogHandler.Instance.Show("ECAM", Local.EcamTableProcessingError);
                return false;
            }

            if (!_DataChanged && !DRAW_ControllerData.DataChanged)  //nothing is changed on draw data screen
            {
                return true;
            }

            return (ModalDialogHandler.Instance.Show(ControllerData.ToolNameL, CommonStrings.LooseChanges, EDialogTheme.Yellow, Local.Yes, Local.No));
        }

        public void AxisChanged(string axis)
        {
            DRAW_ControllerData.Axis = axis;
        }

        /// <summary>
        /// Undoes the blue marking set when the spline type changes and restores the text boxes'
        /// normal colour.
        /// </summary>
        private void ClearDataChanged()
        {
            _DataChanged = false;
            this.CBOX_TypeOfSpline.Foreground = Brushes.Black;

            SDTB_LeftSlope.SetNormalForeground();
            SDTB_RightSlope.SetNormalForeground();
            SITB_MasterGap.SetNormalForeground();
        }

        private void BTN_LoadFile_Click(object sender, RoutedEventArgs e)
        {
            string result = BrowseDlgHelper.GetFileOpen(Filter, "Draw_LoadMasterSlaveFile_StartDirectory");

            // An empty path means the dialog was cancelled.
            if (String.IsNullOrEmpty(result))
            {
                return;
            }

            try
            {
                MasterSlaveFileData data = new MasterSlaveFileData() { FilePath = result, Table = _RawMasterSlaveTable.GetTable(), Master = new List<double>(), Slave = new List<double>() };  // FilePath and Table are parameters
                // The handler reads FilePath and Table and fills in the remaining fields, which
                // are copied into the controls below.
                MasterSlaveFileHandler.ReadMasterSlaveFile(data);  // this class modifies data inside

                // Setting these can raise the change handlers, so ClearDataChanged must run after
                // them or the freshly loaded file would look edited.
                this.CBOX_TypeOfSpline.SelectedIndex = data.SplineTypeIdx;
                this.SDTB_LeftSlope.Value = data.LeftSlope;
                this.SDTB_RightSlope.Value = data.RightSlope;
                this.SITB_MasterGap.Value = data.MasterGap;

                this.SetLoadedFileText(result);
                this.ClearDataChanged();
            }
            catch (Exception ex)
            {
                // Any failure is shown to the user; the loaded-path text is only updated on
                // success.
                ModalDialogHandler.Instance.Show(ControllerData.ToolNameL, Local.Format(Local.Draw_LoadFileFailed, ex.Message));
            }
        }

        /// <summary>
        /// Save writes back to the path shown in TBLOCK_LoadedFilePath. SetUI_Mode(true) also
        /// enables this button, so with no path shown it does nothing.
        /// </summary>
        private void BTN_SaveFile_Click(object sender, RoutedEventArgs e)
        {
            // Since Save is enabled only when a file is loaded the file path here must exist
            if (!String.IsNullOrEmpty(this.TBLOCK_LoadedFilePath.Text))
            {
                this.SaveFile(this.TBLOCK_LoadedFilePath.Text);
            }
        }

        private void BTN_SaveAsFile_Click(object sender, RoutedEventArgs e)
        {
            string result = BrowseDlgHelper.GetFileSave(Filter, "Draw_SaveAsMasterSlaveFile_StartDirectory");

            if (!String.IsNullOrEmpty(result))
            {
                this.SaveFile(result);
            }
        }

        /// <summary>
        /// Writes a snapshot of the table and current settings. Only on success does the file
        /// become the loaded path and the change marks get cleared; on failure both stay as they
        /// were.
        /// </summary>
        private void SaveFile(string fn)
        {
            try
            {
                MasterSlaveFileHandler.WriteMasterSlaveFile(new MasterSlaveFileData()
                {
                    FilePath = fn,
                    Table = _RawMasterSlaveTable.GetTable(),
                    SplineTypeIdx = this.CBOX_TypeOfSpline.SelectedIndex,
                    LeftSlope = this.SDTB_LeftSlope.Value,
                    RightSlope = this.SDTB_RightSlope.Value,
                    MasterGap = this.SITB_MasterGap.Value
                });

                this.SetLoadedFileText(fn);
                this.ClearDataChanged();
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ControllerData.ToolNameL, Local.Format(Local.FileSaveFailed, ex.Message));
            }
        }

        private void SetLoadedFileText(string path)
        {
            this.TBLOCK_LoadedFilePath.Text = path;
            // Save becomes usable once a path is known.
            this.BTN_SaveFile.IsEnabled = true;
        }

        /// <summary>
        /// Checks run in order and only the first failure is reported: gap, then both slopes (cubic
        /// only), then the last master value as a multiple of the gap. Then every cell is
        /// validated, and the first bad cell stops the action without a message here.
        /// </summary>
        private void BTN_DisplayGraphECAM_Click(object sender, RoutedEventArgs e)
        {
            bool isLinear = (this.CBOX_TypeOfSpline.SelectedIndex == 0);
            string errMsg = "";

            if (!(this.SITB_MasterGap.IsValid))
            {
                errMsg = Local.Draw_InvalidMasterGap;
            }
            else if (!isLinear && !(this.SDTB_LeftSlope.IsValid))
            {
                errMsg = Local.Draw_InvalidLeftSlope;
            }
            else if (!isLinear && !(this.SDTB_RightSlope.IsValid))
            {
                errMsg = Local.Draw_InvalidRightSlope;
            }
            else if (!IsLstRowDataMasterValueValid())
            {
                errMsg = Local.Draw_LastMasterValueError;
            }

            if (!(String.IsNullOrEmpty(errMsg)))
            {
                ModalDialogHandler.Instance.Show(ControllerData.ToolNameL, errMsg);
                return;
            }

            //validating the table's cells
            for (int r = 0; r < this._RawMasterSlaveTable.GetTable().NumberOfRows; r++)
            {
                for (int c = 0; c < this._RawMasterSlaveTable.GetTable().NumberOfColumns; c++)
                {
                    if (!this._RawMasterSlaveTable.ValidateNewValue(r, c))
                    {
                        return;
                    }
                }
            }

            // The controller control gets the gap that matches the points it is about to receive.
            DRAW_ControllerData.MasterGap = SITB_MasterGap.Value;
            List<double> masterRaw, slaveRaw, masterSpline;
            try
            {
                masterRaw = new List<double>();
                slaveRaw = new List<double>();
                _RawMasterSlaveTable.FillMasterSlaveFromTable(masterRaw, slaveRaw);

                // Returns the interpolated slave values and, through the out argument, the
                // matching master positions.
                List<double> slaveSpline = SplineAlgorithmHandler.Start(masterRaw,slaveRaw, SITB_MasterGap.Value, isLinear, SDTB_LeftSlope.Value, SDTB_RightSlope.Value, out masterSpline);

                if (slaveSpline == null || slaveSpline.Count == 0)  //We had a spline function but no points?
                {
                    return;
                }

                // The interpolated points, not the raw rows, are what DRAW_ControllerData holds
                // for download.
                DRAW_ControllerData.SetValues(masterSpline, slaveSpline);
                SetChartForSplinedLine(slaveRaw, masterRaw, slaveSpline, masterSpline);

                // A successful interpolation counts as applied, so the unsaved marks are cleared
                // even without saving a file.
                ClearDataChanged();
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ControllerData.ToolNameL, String.Format(Local.Draw_SplineFailed, ex.Message));
                return;
            }
        }

        /// <summary>
        /// Charts the table rows as they are. Only ArgumentException from reading the table is
        /// caught and shown; other exceptions propagate.
        /// </summary>
        private void BTN_ShowRawMasterSlaveData_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<double> masterValues = new List<double>();
                List<double> slaveValues = new List<double>();

                _RawMasterSlaveTable.FillMasterSlaveFromTable(masterValues, slaveValues);
                SetChartData(slaveValues, masterValues, "Raw Master / Slave", System.Windows.Media.Colors.Red, "Raw");
            }
            catch (ArgumentException ex)
            {
                ModalDialogHandler.Instance.Show(ControllerData.ToolNameL, ex.Message);
            }
        }

        private void BTN_ShowControllerMasterSlaveData_Click(object sender, RoutedEventArgs e)
        {
            List<double> masterValues = new List<double>();
            List<double> slaveValues = new List<double>();

            // When this returns false the current chart is left as it is.
            if (DRAW_ControllerData.GetMasterSlaveFromTable(masterValues, slaveValues))
            {
                SetChartData(slaveValues, masterValues, "Controller Master / Slave", Colors.Blue, "Controller");
            }
        }

        /// <summary>
        /// Values are copied into a fresh list, so later changes to the caller's list do not reach
        /// the chart line.
        /// </summary>
        private ChartLine InitChartDataSource(List<double> slaveValues, Color lineColor, string lineName)
        {
            ChartLine chartData = new ChartLine(lineName) { Data = new List<double>(), Color = lineColor };

            foreach (double value in slaveValues)
            {
                chartData.Data.Add(value);
            }

            return chartData;
        }

        /// <summary>
        /// Arguments come slave before master. The splined master positions form the chart's shared
        /// X axis, while the raw line carries its own X. For example, raw masters 0, 50, 100 with
        /// gap 10 give 100/10+1 = 11 splined points against 3 raw ones.
        /// </summary>
        private void SetChartForSplinedLine(List<double> slaveValuesRaw, List<double> masterValuesRaw, List<double> slaveValuesSplined, List<double> masterSubsSplined)
        {
            ChartLine xAxis = InitChartDataSource(masterSubsSplined, Colors.Blue, "Splined X");  //common x axis between raw line and splined line

            ChartLine rawLine = InitChartDataSource(slaveValuesRaw, Colors.Red, "Raw");
            rawLine.XAxis = InitChartDataSource(masterValuesRaw, Colors.Red, "Raw X");  // raw line's X axis could be the same BUT zedgraph is picky on this, this is why we need this line...
            // ( this means, custom x axis with curvetype LINE => error message...)
            List<ChartLine> lines = new List<ChartLine>()
            {
                InitChartDataSource(slaveValuesSplined, Colors.Blue, "Splined"),
                rawLine
            };

            ChartData chartData = new ChartData("Splined Master / Slave", 1, lines, xAxis);
            chartData.IsPropertiesEnabled = false;
            chartData.IsConnectedX_Enabled = false;

            ZED_Wrapper.SetChartData(chartData, true, true);
        }

        /// <summary>
        /// Draws one line whose X axis is built from masterSubs with the same colour and name.
        /// </summary>
        private void SetChartData(List<double> slaveValues, List<double> masterSubs, string chartName, Color lineColor, string lineName)
        {
            List<ChartLine> lines = new List<ChartLine>()
            {
                InitChartDataSource(slaveValues, lineColor, lineName)
            };

            ChartLine xAxis = InitChartDataSource(masterSubs, lineColor, lineName);
            ChartData chartData = new ChartData(chartName, 1, lines, xAxis);  //section 1

            chartData.IsPropertiesEnabled = false;
            chartData.IsConnectedX_Enabled = false;

            ZED_Wrapper.SetChartData(chartData, true, true);
        }

        /// <summary>
        /// Clears the chart, disables both transfer buttons, then re-enables them by mode and
        /// connection. Draw mode allows only download; ECAM mode allows both and uploads everything
        /// at once when connected.
        /// </summary>
        private void CBOX_DataHandlingType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZED_Wrapper.ClearChartData();
            
            BTN_DownloadToController.IsEnabled = false;
            BTN_UploadFromController.IsEnabled = false;

            if (CBOX_DataHandlingType.SelectedIndex == 0)  // SPLINE
            {
                DRAW_ControllerData.IsECAM_Table = false;
                DRAW_ControllerData.IsEnabled = true;
                
                if (CommAPIWrapper.Instance.IsConnected)
                {
                    BTN_DownloadToController.IsEnabled = true;
                }

                SetUI_Mode(true);
            }
            else // ECAM GRAPH
            {
                DRAW_ControllerData.IsECAM_Table = true;
                // In ECAM mode the gap box shows the controller control's gap.
                SITB_MasterGap.Value = DRAW_ControllerData.MasterGap;

                if (CommAPIWrapper.Instance.IsConnected)
                {
                    BTN_DownloadToController.IsEnabled = true;
                    BTN_UploadFromController.IsEnabled = true;
                }

                SetUI_Mode(false);

                if (CommAPIWrapper.Instance.IsConnected)
                {
                    DRAW_ControllerData.UploadAll();
                }
            }
        }

        /// <summary>
        /// Edit controls, the table and the file buttons are enabled only in spline mode; "Show
        /// Controller" is visible only in ECAM mode.
        /// </summary>
        private void SetUI_Mode(bool isSpline)
        {
            DP_SplineCtrls.Visibility = isSpline ? Visibility.Visible : Visibility.Collapsed;

            BTN_ShowControllerMasterSlaveData.Visibility = isSpline ? Visibility.Collapsed : Visibility.Visible;

            _RawMasterSlaveTable.EnableTable(isSpline);
            TABLE_MasterSlave.IsEnabled = isSpline;

            BTN_LoadFile.IsEnabled = isSpline;
            BTN_SaveFile.IsEnabled = isSpline;
            BTN_SaveAsFile.IsEnabled = isSpline;
        }

        /// <summary>
        /// With gap 10, a last master value of 100 gives 100 % 10 = 0 and passes, while 95 gives 5
        /// and fails. A gap of 0 makes the double remainder NaN, which never equals 0, so it always
        /// fails.
        /// </summary>
        private bool IsLstRowDataMasterValueValid()
        {
            double lastMasterValue = _RawMasterSlaveTable.GetLastMasterValue();

            return (lastMasterValue % SITB_MasterGap.Value == 0);  // goal: slave/master table CANNOT change its size after reload!
            //we need always to have the same table's row count, for example:
            //master gap = 10 => last master value may be only in the form of [master gap] * x, where x can be: 0,1,2,3...
            //in spline algorithm the spline size = ( <last master value> / <master gap> ) + 1
        }

        /// <summary>
        /// Transfer is delegated entirely to DRAW_ControllerData, which holds the last interpolated
        /// or uploaded points.
        /// </summary>
        private void BTN_DownloadToController_Click(object sender, RoutedEventArgs e)
        {
            DRAW_ControllerData.DownloadAll();
        }

        private void BTN_UploadFromController_Click(object sender, RoutedEventArgs e)
        {
            DRAW_ControllerData.UploadAll();
        }
    }
}
