/*
 * Shows an editable two-column table of position and measured value, sized from a controller array
 * mnemonic, and a chart of the same data. The constructor builds the chart lines and registers
 * them with GraphsHandler under the parent key. InitTableSupported must then run to size and build
 * the table. GetTableCommands turns the value column into one write per array element, and
 * SyncChartData copies both columns into the chart lines before ModalChart shows them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SyvaZo;
using SyvaZo.Services;
using Charter;
using Charter.DataRec;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using ZedGraph;

namespace TuningLib.Spring {
    public partial class MeasurementTable {
        public Action DataChangedEvent;
        private readonly GraphData _GraphData;
        private readonly ChartLine _PosDS;
        private readonly ChartLine _ValueDS;
        private readonly string _GraphParent;
        private readonly string _ChartTitle;
        private readonly string _TableMnemonic;
        private readonly string _ValueColumnHeader;
        private readonly string _ValueColumnTooltip;
        public GridTable Table => TBL_Table;
        public SmartIntTextBox GapControl => SITB_Gap;
        /// <summary>
        /// Number of rows, taken from the mnemonic's MaxArrayIndex; it stays zero until
        /// InitTableSupported succeeds.
        /// </summary>
        public int TableLen { get; private set; }

        public MeasurementTable(string tableMnemonic, string valueColumnHeader, string valueColumnTooltip, string chartYAxisLabel, string chartLegendName, string graphParent, string headerText) {
            InitializeComponent();
            _TableMnemonic = tableMnemonic;
            _ValueColumnHeader = valueColumnHeader;
            _ValueColumnTooltip = valueColumnTooltip;
            _GraphParent = graphParent;
            _ChartTitle = chartYAxisLabel;

            TAB_Header.SetSingleButtonText = headerText;

            _PosDS = new ChartLine("Position [counts]") { Data = new List<double>(), Color = Colors.Blue };
            // The position line is its own X axis and also the X axis of the value line, so values
            // are plotted against position.
            _PosDS.XAxis = _PosDS;
            _ValueDS = new ChartLine(chartLegendName) { Data = new List<double>(), Color = Colors.Blue, TitleNoAxis = true, LineStyle = System.Drawing.Drawing2D.DashStyle.Dot, LineSymbolType = SymbolType.Triangle, XAxis = _PosDS };
            ChartData damperChart = new ChartData(chartYAxisLabel, 1, new List<ChartLine> { _ValueDS}, _PosDS) {
                IsPropertiesEnabled = false,
            };
            _GraphData = new GraphData {
                Charts = new List<ChartData>{damperChart},
                Lines = new List<ChartLine>{_PosDS, _ValueDS},
                RecHeader = new Charter.DataRecHeader(1),
                About = new GraphAboutData()
            };
            GraphsHandler.Instance.AddOrUpdate(graphParent, _GraphData);

            BTN_ShowTableGraph.Click += ShowTableGraph;
            TBL_Table.DataChangedEvent += () => DataChangedEvent?.Invoke();
        }
        
        public bool InitTableSupported() {
            try {
                // Any failure here, such as an unknown mnemonic, is caught and reported as false,
                // and no table is built.
                MessageData messageData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(_TableMnemonic);
                TableLen = messageData.MaxArrayIndex;
                CreateTable();
                return true;
            } catch {
                return false;
            }
        }

        private void CreateTable() {
            GridTable.RowsData rows = new GridTable.RowsData();

            // Row headers are one-based, so a length of 3 gives [1], [2] and [3], matching the
            // array indices written by GetTableCommands.
            for (int i = 1; i <= TableLen; i++) {
                rows.Headers.Add($"[{i}]");
            }

            List<GridTable.ColumnData> columns = new List<GridTable.ColumnData> {
                new() { Header = "Position [counts]", Width = 100, IsAllowNegative = true, IsReadOnly = true, Tooltip = "Position, in counts"},
                new() { Header = _ValueColumnHeader, Width = 100, Tooltip = _ValueColumnTooltip}
            };

            TBL_Table.CreateTable(columns, rows, false);
        }

        public List<MsgToControlArgs> GetTableCommands() {
            List<MsgToControlArgs> paramsList = new();
            // TableData is indexed by column first: [0] holds positions and [1] holds values. If
            // there is no value column, or it is empty, no commands are produced.
            if (TBL_Table.TableData.Count < 2 || TBL_Table.TableData[1].Count == 0) {
                return paramsList;
            }
            for (int j = 0; j < TableLen; j++) {
                // Row j maps to array element j + 1, so with mnemonic X and three rows the
                // commands are X[1], X[2] and X[3], each carrying that row's value cell.
                paramsList.Add(new MsgToControlArgs($"{_TableMnemonic}[{j + 1}]", TBL_Table.TableData[1][j]));
            }
            return paramsList;
        }
        
        public void SyncChartData() {
            // Replaces the chart data with new lists, so edits made after this call appear only
            // after the next sync.
            _PosDS.Data = TBL_Table.TableData[0].Select(d => d.GetDoubleValue()).ToList();
            _ValueDS.Data = TBL_Table.TableData[1].Select(d => d.GetDoubleValue()).ToList();
        }

        private void ShowTableGraph(object sender, RoutedEventArgs e) {
            SyncChartData();
            ModalChart.Show(_GraphParent, _ChartTitle, true);
        }
    }
}
