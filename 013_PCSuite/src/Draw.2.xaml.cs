/*
 * Drives a tool page for building a master/slave motion table, either as a spline from raw points
 * or as an ECAM table taken from the controller. In spline mode the raw table can be loaded from
 * or saved to a file along with the spline type, two slopes and the master gap. Those inputs are
 * checked, sent through SplineAlgorithmHandler, handed to DRAW_ControllerData and charted next to
 * the raw points. In ECAM mode the raw-table controls are disabled and the data is uploaded from
 * the controller. The spline type and master gap persist through SettingsHandler: they are read in
 * the constructor and written in Disconnect.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SyvaZo;
using Charter;
using Charter.ZGraphWrapper;
using DrawLib;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using PCSuiteControlsForms;

namespace PCSuite
{
    public partial class Draw : UserControl, IMainTool
    {
        /// <summary>
        /// Holds the user-entered raw points that feed the spline, the file load and save, and the
        /// raw chart.
        /// </summary>
        private readonly MasterSlaveTable _RawMasterSlaveTable = new MasterSlaveTable();

        /// <summary>
        /// Open/save dialog filter; both file dialogs also share one settings key for their start
        /// directory.
        /// </summary>
        private const string Filter = "Master/Slave file|*.msf";


        #region IMainTool members
        public Draw()
        {
            InitializeComponent();

            // Creates the page's single tab and selects it at once.
            TAB_Buttons.AddButton("Raw Data Points for Spline");
            TAB_Buttons.ClickButton("Raw Data Points for Spline");

            // The table is built once here and hosted in TABLE_MasterSlave; the same instance is
            // used for the whole life of the control.
            SimpleTable simpleTable = _RawMasterSlaveTable.Init_MasterSlave(true, true, true);
            TABLE_MasterSlave.Child = simpleTable;

            // Whenever the controller-side table refreshes, the controller chart is redrawn by
            // calling the button handler with null arguments, which it ignores.
            DRAW_ControllerData.TableRefreshed += () => BTN_ShowControllerMasterSlaveData_Click(null, null);

            // Backspace keystrokes inside the raw table are marked handled, so the table never
            // receives them.
            TABLE_MasterSlave.PreviewKeyDown += (sender, args) =>
            {
                if (args.Key == Key.Back)
                    args.Handled = true;
            };

            // Keeps DRAW_ControllerData's master gap in step with every edit, not only when the
            // graph is built.
            SITB_MasterGap.DataChangedEvent += (sitb) =>
            {
                DRAW_ControllerData.MasterGap = sitb.Value;
            };

            // The key is spelled "Draw_MasteGap" and must match the key written in Disconnect, or
            // the saved gap is never read back; it falls back to 0 if missing.
            SITB_MasterGap.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("Draw_MasteGap", 0);
            SITB_MasterGap.SetNormalForeground();

            CBOX_TypeOfSpline.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("Draw_TypeOfSpline", 0);
            // Blue text marks a spline type chosen but not yet applied; BTN_DisplayGraphECAM_Click
            // sets it back to black after a successful run.
            CBOX_TypeOfSpline.SelectionChanged += (s, e) => CBOX_TypeOfSpline.Foreground = Commons.CLR_Blue;

            CBOX_DataHandlingType.SelectedIndex = 0; //set to Spline by default
        }

        /// <summary>
        /// Downloading is allowed in both modes, but uploading only in ECAM mode (index 1),
        /// matching the handling-type handler.
        /// </summary>
        public void Connect(string axis)
        {
            DRAW_ControllerData.Connect(axis);
            BTN_DownloadToController.IsEnabled = true;
            BTN_UploadFromController.IsEnabled = (CBOX_DataHandlingType.SelectedIndex == 1);

            AxisChanged(axis);
        }

        /// <summary>
        /// Disabling the transfer buttons comes before saving the current spline type and master
        /// gap to settings.
        /// </summary>
        public void Disconnect()
        {
            DRAW_ControllerData.Disconnect();
            BTN_DownloadToController.IsEnabled = false;
            BTN_UploadFromController.IsEnabled = false;

            SettingsHandler.Instance.SetSettingsData("Draw_TypeOfSpline", CBOX_TypeOfSpline.SelectedIndex.ToString());
            SettingsHandler.Instance.SetSettingsData("Draw_MasteGap", SITB_MasterGap.Value.ToString());
        }

        /// <summary>
        /// Because IsDataChanged always returns false, the dialog is never shown and the page can
        /// always be left.
        /// </summary>
        public bool IsCanExitPage()
        {
            return !IsDataChanged() ||
                ModalDialogHandler.Instance.Show(ControllerData.ToolNameL, "Are you sure you wish to lose your changes?", EDialogTheme.Error, "Yes", "No");
        }

        public bool IsDataChanged()
        {
            return false;   // This tool doesn't have "unsaved changes"
        }
        public bool IsAllowedConnected()
        {
            return true;
        }
        public bool DoShowCommunicationCombo()
        {
            return true;
        }
        public bool DoShowGeneralButtons()
        {
            return true;
        }
        public bool DoShowAxisCombo()
        {
            return true;
        }

        public void AxisChanged(string axis)
        {
            DRAW_ControllerData.Axis = axis;
        }

        public void ViewChanged(string newView)
        {
            // Nothing to do on view change
        }
        #endregion


        /// <summary>
        /// Reading the file refills the raw table directly and returns the spline type, slopes and
        /// master gap as strings, which are parsed into the controls. The slopes are parsed with
        /// the invariant culture, while the type and gap use the current culture. Any read or parse
        /// failure is reported in a dialog. Controls set before the failing step keep their new
        /// values.
        /// </summary>
        private void BTN_LoadFile_Click(object sender, RoutedEventArgs e)
        {
            string filename = BrowseDlgHelper.GetFileOpen(Filter, "Draw_BrowseMasterSlaveFile_StartDirectory");
            if (string.IsNullOrEmpty(filename))
                return;
            LABLE_MasterSlaveFilePath.Content = filename;

            List<double> masterValues = new List<double>();
            List<double> slaveValues = new List<double>();
            try
            {
                string type;
                string leftSlope;
                string rightSlope;
                string master_gap;
                MasterSlaveFileHandler.ReadMasterSlaveFile(filename,
                    _RawMasterSlaveTable.GetTable(), ref masterValues, ref slaveValues, out type, out leftSlope, out rightSlope, out master_gap);
                CBOX_TypeOfSpline.SelectedIndex = int.Parse(type);
                SDTB_LeftSlope.Value = double.Parse(leftSlope, System.Globalization.CultureInfo.InvariantCulture);
                SDTB_RightSlope.Value = double.Parse(rightSlope, System.Globalization.CultureInfo.InvariantCulture);
                SITB_MasterGap.Value = int.Parse(master_gap);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ControllerData.ToolNameL, "Failed loading file: " + ex.Message,
                    EDialogTheme.Error, "", "");
            }
        }

        /// <summary>
        /// The label content doubles as the current file path: if it is empty, a save dialog sets
        /// it, and cancelling that dialog writes nothing.
        /// </summary>
        private void BTN_SaveFile_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(LABLE_MasterSlaveFilePath.Content as string))
            {
                string filename = BrowseDlgHelper.GetFileSave(Filter, "Draw_BrowseMasterSlaveFile_StartDirectory");
                if (!string.IsNullOrEmpty(filename))
                    LABLE_MasterSlaveFilePath.Content = filename;
                else
                    return;
            }
            MasterSlaveFileHandler.WriteMasterSlaveFile((string)LABLE_MasterSlaveFilePath.Content,
                _RawMasterSlaveTable.GetTable(),
                CBOX_TypeOfSpline.SelectedIndex.ToString(),
                SDTB_LeftSlope.Value,
                SDTB_RightSlope.Value,
                SITB_MasterGap.Value );
        }

        /// <summary>
        /// Always prompts for a path and makes it the current one, so later plain saves go to the
        /// new file.
        /// </summary>
        private void BTN_SaveAsFile_Click(object sender, RoutedEventArgs e)
        {
            string filename = BrowseDlgHelper.GetFileSave(Filter, "Draw_BrowseMasterSlaveFile_StartDirectory");
            if (string.IsNullOrEmpty(filename)) return;
            LABLE_MasterSlaveFilePath.Content = filename;

            MasterSlaveFileHandler.WriteMasterSlaveFile(filename,
                _RawMasterSlaveTable.GetTable(),
                CBOX_TypeOfSpline.SelectedIndex.ToString(),
                SDTB_LeftSlope.Value,
                SDTB_RightSlope.Value,
                SITB_MasterGap.Value);
        }

        /// <summary>
        /// Builds the splined curve in a fixed order: the master gap is checked first, then the
        /// slopes (only when the type is not index 0), then the last master value, then every table
        /// cell. Only then is the algorithm run. Each failed check stops the method before the
        /// algorithm or the controller data is touched.
        /// </summary>
        private void BTN_DisplayGraphECAM_Click(object sender, RoutedEventArgs e)
        {
            bool isSpline = (CBOX_TypeOfSpline.SelectedIndex == 0);


            string error = "";
            if (!SITB_MasterGap.IsValid) { error = "Invalid 'Master Gap' value"; }
            else if (!isSpline && !SDTB_LeftSlope.IsValid) { error = "Invalid 'Left Slope' value"; }
            else if (!isSpline && !SDTB_RightSlope.IsValid) { error = "Invalid 'Right Slope' value"; }

            if (!string.IsNullOrEmpty(error))
            {
                ModalDialogHandler.Instance.Show(ControllerData.ToolNameL, error, EDialogTheme.Error, "", "");
                return;
            }

            // Example: with a gap of 10, a last master value of 250 passes and 255 fails; a gap of
            // 0 also fails here (see IsLstRowDataMasterValueValid).
            if (!IsLstRowDataMasterValueValid())
            {
                ModalDialogHandler.Instance.Show(ControllerData.ToolNameL,
                        "The last Master value of the Raw data table must be an integer product of the Master Gap",
                        EDialogTheme.Error, "", "");
                return;
            }

            // Stops silently at the first cell whose value does not validate; no dialog is shown
            // here.
            for (int r = 0; r < _RawMasterSlaveTable.GetTable().NumberOfRows; r++)
            {
                for (int c = 0; c < _RawMasterSlaveTable.GetTable().NumberOfColumns; c++)
                {
                    if (_RawMasterSlaveTable.ValidateNewValue(r, c) == false)
                    {
                        return;
                    }
                }
            }

            // Pushes the gap again so the controller data uses the value the spline is computed
            // with.
            DRAW_ControllerData.MasterGap = SITB_MasterGap.Value;

            List<double> slaveValuesRaw = new List<double>();
            List<double> masterValuesRaw = new List<double>();

            try
            {
                // The fill takes the slave list first and the master list second; the table
                // decides what goes into each.
                _RawMasterSlaveTable.FillMasterSlaveFromTable(slaveValuesRaw, masterValuesRaw);

                List<double> masterValuesSpline;
                // The splined master positions come back through the out parameter, and the
                // returned list holds the matching slave values.
                List<double> slaveValuesSpline = SplineAlgorithmHandler.Start(slaveValuesRaw, masterValuesRaw,
                    SITB_MasterGap.Value, isSpline, SDTB_LeftSlope.Value, SDTB_RightSlope.Value, out masterValuesSpline);

                // An empty or null result ends quietly, leaving the previous chart, controller
                // data and control colours in place.
                if (slaveValuesSpline == null || slaveValuesSpline.Count == 0)
                    return;

                DRAW_ControllerData.SetValues(masterValuesSpline, slaveValuesSpline);

                SetChartForSplinedLine(masterValuesRaw, slaveValuesRaw, slaveValuesSpline, masterValuesSpline);

                // reset colors
                CBOX_TypeOfSpline.Foreground = Brushes.Black;
                // Normal foregrounds mark the slope and gap controls as applied, matching the
                // black reset of the spline type.
                SDTB_LeftSlope.SetNormalForeground();
                SDTB_RightSlope.SetNormalForeground();
                SITB_MasterGap.SetNormalForeground();
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ControllerData.ToolNameL,
                        "Spline algorithm exception:\n" + ex.Message, EDialogTheme.Error, "", "");
            }
        }

        /// <summary>
        /// Plots the table contents without spline processing; an ArgumentException from the fill
        /// is shown and nothing is drawn.
        /// </summary>
        private void BTN_ShowRawMasterSlaveData_Click(object sender, RoutedEventArgs e)
        {
            List<double> slaveValues = new List<double>();
            List<double> masterValues = new List<double>();
            try
            {
                _RawMasterSlaveTable.FillMasterSlaveFromTable(slaveValues, masterValues);
            }
            catch (ArgumentException argEx)
            {
                ModalDialogHandler.Instance.Show(ControllerData.ToolNameL,
                        argEx.Message, EDialogTheme.Error, "", "");
                return;
            }

            // Per SetChartData, the first list is plotted as Y values and the second as the X
            // axis.
            SetChartData(masterValues, slaveValues,
                "Raw Master / Slave", System.Windows.Media.Colors.Red, "Raw");
        }

        private void BTN_ShowControllerMasterSlaveData_Click(object sender, RoutedEventArgs e)
        {
            List<double> slaveValues = new List<double>();
            List<double> masterValues = new List<double>();

            // Draws nothing when the controller data cannot supply a table.
            if (!DRAW_ControllerData.GetMasterSlaveFromTable(masterValues, slaveValues))
                return;

            SetChartData(slaveValues, masterValues,
                "Controller Master / Slave", System.Windows.Media.Colors.Blue, "Controller");
        }

        /// <summary>
        /// Copies the values into a fresh list, so later changes to the source list do not affect
        /// the chart line.
        /// </summary>
        private ChartLine InitChartDataSource(List<double> slaveValues, System.Windows.Media.Color lineColor, string lineName)
        {
            ChartLine lchl = new ChartLine();
            lchl.Data = new List<double>();
            foreach (double value in slaveValues)
            {
                lchl.Data.Add(value);
            }
            lchl.Color = lineColor;
            lchl.Title = lineName;
            return lchl;
        }

        /// <summary>
        /// The splined line uses the chart's shared X source, built from the fourth argument. The
        /// raw line carries its own XAxis, built from the second argument, so the two lines can
        /// have different lengths and spacing. In both lines the first list given to
        /// InitChartDataSource is the Y data.
        /// </summary>
        private void SetChartForSplinedLine(List<double> slaveValuesRaw, List<double> masterValuesRaw,
            List<double> slaveValuesSplined, List<double> masterSubsSplined)
        {
            ChartLine xSource = InitChartDataSource(masterSubsSplined, Colors.Blue, "Splined X");

            ChartLine splinedData = InitChartDataSource(slaveValuesSplined, Colors.Blue, "Splined");

            ChartLine rawData = InitChartDataSource(slaveValuesRaw, Colors.Red, "Raw");
            rawData.XAxis = InitChartDataSource(masterValuesRaw, Colors.Red, "Raw X");

            List<ChartLine> dataset = new List<ChartLine>() { splinedData, rawData };

            // Properties and connected-X options are switched off for these charts; the same
            // settings are used in SetChartData.
            ChartData chartData = new ChartData("Splined Master / Slave", 1, dataset, xSource);
            chartData.IsPropertiesEnabled = false;
            chartData.IsConnectedX_Enabled = false;
            ZED_Wrapper.SetChartData(chartData, true, true);
        }

        /// <summary>
        /// Draws one line: the first list becomes the Y data and the second the X source, both in
        /// the same colour and title.
        /// </summary>
        private void SetChartData(List<double> slaveValues, List<double> masterSubs,
            string chartName, System.Windows.Media.Color lineColor, string lineName)
        {
            List<ChartLine> dataset = new List<ChartLine>() { InitChartDataSource(slaveValues, lineColor, lineName) };
            ChartLine xSource = InitChartDataSource(masterSubs, lineColor, lineName);

            ChartData chartData = new ChartData(chartName, 1, dataset, xSource);
            chartData.IsPropertiesEnabled = false;
            chartData.IsConnectedX_Enabled = false;
            ZED_Wrapper.SetChartData(chartData, true, true);
        }

        /// <summary>
        /// Any mode change wipes the chart and controller data and disables both transfer buttons.
        /// Each branch then re-enables only what its mode allows when a connection exists.
        /// </summary>
        private void CBOX_DataHandlingType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // regardless of the combobox selection, upon combobox content change - clear the controller data and disable download (by default)
            ZED_Wrapper.ClearChartData();
            DRAW_ControllerData.Clear();
            BTN_DownloadToController.IsEnabled = false;
            BTN_UploadFromController.IsEnabled = false;

            if (CBOX_DataHandlingType.SelectedIndex == 0) // Spline selected
            {
                DRAW_ControllerData.IsECAM_Table = false;
                DRAW_ControllerData.IsEnabled = true;

                if (CommAPIWrapper.Instance.IsConnected)
                    BTN_DownloadToController.IsEnabled = true;

                SetUI_Mode(true); // isSpline = true
            }
            else if (CBOX_DataHandlingType.SelectedIndex == 1) // ECAM selected
            {
                DRAW_ControllerData.IsECAM_Table = true;
                // The gap shown in ECAM mode is taken from the controller data rather than from
                // the user's last entry.
                SITB_MasterGap.Value = DRAW_ControllerData.MasterGap;

                if (CommAPIWrapper.Instance.IsConnected)
                {
                    BTN_DownloadToController.IsEnabled = true;
                    BTN_UploadFromController.IsEnabled = true;
                }

                SetUI_Mode(false); // isSpline = false

                // Reads the ECAM table from the controller as soon as the mode is entered.
                DRAW_ControllerData.UploadAll();
            }
        }

        /// <summary>
        /// Switches between the two modes: spline mode shows the spline controls and enables the
        /// raw table and the file buttons. ECAM mode hides and disables those and shows the
        /// controller-data button instead.
        /// </summary>
        private void SetUI_Mode(bool isSpline)
        {
            DP_SplineCtrls.Visibility       = isSpline ? Visibility.Visible : Visibility.Hidden;	// "spline"   control menu
            BTN_ShowControllerMasterSlaveData.Visibility = isSpline ? Visibility.Hidden  : Visibility.Visible; // "controller data"   button
            _RawMasterSlaveTable.EnableTable(isSpline);												// raw table
            TABLE_MasterSlave.IsEnabled     = isSpline;												// raw table
            BTN_LoadFile.IsEnabled          = isSpline;												// "load"     button
            BTN_SaveFile.IsEnabled          = isSpline;												// "save"     button
            BTN_SaveAsFile.IsEnabled        = isSpline;												// "save as"  button
        }

        /// <summary>
        /// The check uses the double remainder: a last value of 250 with gap 10 gives 0 and passes.
        /// A gap of 0 gives NaN, which never equals 0, so the check fails.
        /// </summary>
        private bool IsLstRowDataMasterValueValid()
        {
            double lstValue = _RawMasterSlaveTable.GetLastMasterValue();
            return (lstValue % SITB_MasterGap.Value == 0);
        }

        /// <summary>
        /// Sends whatever DRAW_ControllerData currently holds, whether splined values set by the
        /// graph button or an uploaded ECAM table.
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
