/*
 * Hosts one or more editable grid tables holding an error map indexed by encoder positions, and
 * moves their values to and from a device as MapTable commands through a BulkSender. InitTables
 * builds the tables, one per third-encoder position when three encoders are used. In each table,
 * column 0 is a read-only list of first-encoder positions, followed by one error column or one
 * column per second-encoder position. Transfers walk each table column by column, while the flat
 * text used by PopulateTable is ordered row by row. The _IsUploading flag steers completion
 * handling and silences the edit handlers.
 */
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;
using PCSuiteControlsForms;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace FeedbackLib
{
    public partial class ErrorMapping_Table
    {
        /// <summary>
        /// Title passed to every modal dialog shown here and by ErrorMapping_XmlFileHandler.
        /// </summary>
        public static string ToolNameL { get { return MenuIcons.S_FdbkError; } }
        /// <summary>
        /// Set true by cell edits, range fills and PopulateTable; reset to false only in
        /// FinishProcess, which runs after a transfer completes or finds no tables.
        /// </summary>
        public bool IsDataChanged { get; private set; } = false;

        /// <summary>
        /// Rows and columns are read from the first table only; InitTables builds every layer from
        /// the same first and second encoder, so all layers share one shape.
        /// </summary>
        private int NumberOfTableRows { get { return _TablesList.Count <= 0 ? 0 : _TablesList[0].NumberOfRows; } }
        /// <summary>
        /// Example: a 1D table has two columns, giving 1 data column; a 2D table with 5
        /// second-encoder positions has 6 columns, giving 5.
        /// </summary>
        private int NumberOfTableColumns { get { return _TablesList.Count <= 0 ? 0 : _TablesList[0].NumberOfColumns - 1; } }//pay attention - first column is by default read-only - as computed in this application
        /// <summary>
        /// Entries per layer; with 4 rows and 3 data columns this is 12, and totals across all
        /// layers are this value times _TablesList.Count.
        /// </summary>
        private int NumberOfItemsInTable { get { return NumberOfTableRows * NumberOfTableColumns; } }//ignoring the first (read-only) column
        private readonly BulkSender _BulkSender = new(true);
        private readonly List<SimpleTable> _TablesList = new(); //a list of tables - for cases when 3 encoders are in use
        /// <summary>
        /// Prefix placed before every MapTable command; set by InitTables.
        /// </summary>
        private string _Axis;
        private readonly System.Windows.Media.Color _BlueClr = Commons.CLR_Blue.Color;//for fresh data
        private readonly System.Windows.Media.Color _RedClr = Commons.CLR_RedDark.Color;//for not an integer value
        /// <summary>
        /// True from StartUploading until the next StartDownloading sets it false; DoneBulkTable
        /// and FinishProcess read it to pick the completion path, and the edit handlers skip their
        /// work while it is set.
        /// </summary>
        private bool _IsUploading = false;
        /// <summary>
        /// Prefix of every column-0 cell; FindRowIndexRange strips it to recover the position
        /// number.
        /// </summary>
        private const string TABLE_ROW_HEADER_INIT = "1st Enc.= ";
        /// <summary>
        /// Prefix of second-encoder column headers; SetTextToRange checks for it in column 1's
        /// header to tell a 2D table from a 1D one.
        /// </summary>
        private const string TABLE_COLUMN_HEADER_INIT = "2nd Enc.= ";

        /// <summary>
        /// Fills a block of one layer with a single value, chosen by encoder positions rather than
        /// cell indexes. The block runs from the first stored position at or above the start to the
        /// last stored position at or below the end, and filled cells are drawn blue as fresh data.
        /// </summary>
        public void SetTextToRange(int targetLayer, int firstEncoderStart, int firstEncoderEnd, int secondEncoderStart, int secondEncoderEnd, int valueToFill)
        {
            // targetLayer must be non-negative; an index at or beyond the layer count, which
            // includes every index when no tables exist, stops with a dialog.
            if (targetLayer >= _TablesList.Count)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Main table isn't initialized!");
                return;
            }
            SimpleTable targetTable = _TablesList[targetLayer];
            FindRowIndexRange(targetTable, firstEncoderStart, firstEncoderEnd, out int rowIndexStart, out int rowIndexEnd);
            // -1 means no position fell in range or a column-0 value failed to parse.
            if (rowIndexStart < 0 || rowIndexEnd < 0)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "The range of the first encoder was not found.");
                return;
            }

            // This is set before the column search, so it stays true even if the second-encoder
            // range is then not found.
            IsDataChanged = true;
            targetTable.SelectCell(0, 1, true);
            var forColor = Commons.CLR_Blue.Color;

            // Without the second-encoder header prefix the table has one data column, so only the
            // row range applies and the second-encoder arguments are ignored.
            if (!targetTable.GetColumnHeader(1).Contains(TABLE_COLUMN_HEADER_INIT))
            {// Single dimension mapping
                for (int row = rowIndexStart; row <= rowIndexEnd; row++)
                {
                    targetTable.SetTextToCell(row, 1, valueToFill.ToString());
                    targetTable.SetCellForeColor(row, 1, forColor.A, forColor.R, forColor.G, forColor.B);
                }
                return;
            }

            FindColumnIndexRange(targetTable, secondEncoderStart, secondEncoderEnd, out int colIndexStart, out int colIndexEnd);
            if (colIndexStart < 0 || colIndexEnd < 0)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "The range of the second encoder was not found.");
                return;
            }

            // 2D Mapping
            colIndexStart++; // 0 is frozen
            // Both ends shift by one to turn positions in the data-column list into table column
            // indexes; for example, list index 0 becomes table column 1.
            colIndexEnd++;
            // If the start index ends up greater than the end index, the loops run zero times and
            // no cell changes. For example, positions 0, 10, 20 with a range of 12 to 15 give
            // indexes 2 and 1.
            for (int row = rowIndexStart; row <= rowIndexEnd; row++)
            {
                for (int col = colIndexStart; col <= colIndexEnd; col++)
                {
                    targetTable.SetTextToCell(row, col, valueToFill.ToString());
                    targetTable.SetCellForeColor(row, col, forColor.A, forColor.R, forColor.G, forColor.B);
                }
            }
        }
        /// <summary>
        /// Collects the position in column 0 of each row that carries the first-encoder prefix, in
        /// row order, then resolves the range against that list. Rows without the prefix are
        /// skipped, so each returned index is a position in the list rather than a row count.
        /// </summary>
        private void FindRowIndexRange(SimpleTable table, int encoderStart, int encoderEnd, out int encoderStartIndex, out int encoderEndIndex)
        {
            encoderStartIndex = -1;
            encoderEndIndex = -1;
            List<int> range = new();
            for (int row = 0; row < table.NumberOfRows; row++)
            {
                string cell0 = table.GetTextFromCell(row, 0);
                if (string.IsNullOrEmpty(cell0) || cell0.IndexOf(TABLE_ROW_HEADER_INIT, StringComparison.InvariantCulture) < 0)
                    continue;

                string strVal = cell0.Substring(TABLE_ROW_HEADER_INIT.Length);
                // A value that fails to parse ends the search with both outputs still at -1.
                try
                {
                    range.Add(Services.GetIntNumber(strVal, $"Value of cell[{row}, 0]", true, false));
                }
                catch { return; }
            }
            FindRangeIndexes(range, encoderStart, encoderEnd, out encoderStartIndex, out encoderEndIndex);
        }
        /// <summary>
        /// Runs the same search over second-encoder column headers from column 1 on. The results
        /// are indexes into the parsed header list, which SetTextToRange then shifts by one.
        /// </summary>
        private void FindColumnIndexRange(SimpleTable table, int encoderStart, int encoderEnd, out int encoderStartIndex, out int encoderEndIndex)
        {
            List<int> range = new();
            for (int col = 1; col < table.NumberOfColumns; col++) // 0 is frozen
            {
                string header = table.GetColumnHeader(col);
                if (string.IsNullOrEmpty(header) || header.IndexOf(TABLE_COLUMN_HEADER_INIT, StringComparison.InvariantCulture) < 0)
                    continue;

                string strVal = header.Substring(TABLE_COLUMN_HEADER_INIT.Length);
                try
                {
                    range.Add(Services.GetIntNumber(strVal, $"Header of column[{col}]", true, false));
                }
                catch
                {
                    encoderStartIndex = -1;
                    encoderEndIndex = -1;
                    return;
                }
            }
            FindRangeIndexes(range, encoderStart, encoderEnd, out encoderStartIndex, out encoderEndIndex);
        }
        /// <summary>
        /// The start is the first index whose value is at or above encoderStart; the end is the
        /// last index whose value is at or below encoderEnd. Example: [0, 10, 20, 30] with 5 and 25
        /// gives 1 and 2. An empty list, or one with no qualifying value, leaves -1.
        /// </summary>
        private static void FindRangeIndexes(List<int> range, int encoderStart, int encoderEnd, out int encoderStartIndex, out int encoderEndIndex)
        {
            encoderStartIndex = -1;
            encoderEndIndex = -1;
            for (int i = 0; i < range.Count; i++)
            {
                if (encoderStartIndex == -1 && range[i] >= encoderStart)
                    encoderStartIndex = i;
                if (range[i] <= encoderEnd)
                    encoderEndIndex = i;
            }
        }

        /// <summary>
        /// ON UPLOAD = data is stored into tables; 
        /// ON DOWNLOAD = data is sent from tables to the frame
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;
        /// <summary>
        /// Queries every entry of every layer in one batch, reading consecutive MapTable indexes
        /// from startIndex; replies come back to DoneBulkTable in the same order. Example: 2 layers
        /// of 12 items from index 100 ask for MapTable[100] through MapTable[123].
        /// </summary>
        public void StartUploading(int startIndex)
        {
            _IsUploading = true;
            // With no tables, nothing is sent and the upload-ended event fires at once.
            if (_TablesList.Count == 0)
            {
                FinishProcess();
                return;
            }

            List<string> cmds = new();
            int cmdsCnt = _TablesList.Count * NumberOfItemsInTable;
            for (int i = startIndex; i < cmdsCnt + startIndex; i++)
                cmds.Add($"{_Axis}MapTable[{i}]");
            _BulkSender.Send(cmds);
        }
        /// <summary>
        /// Sends every data cell as an assignment to consecutive MapTable indexes: layer by layer,
        /// then column by column and row by row within each layer. HandleUploadedMsg decodes
        /// replies in this same order, and the tooltips set in InitTable name these same indexes.
        /// </summary>
        public void StartDownloading(int startIndex)
        {
            _IsUploading = false;
            if (_TablesList.Count == 0)
            {
                FinishProcess();
                return;
            }

            List<string> cmds = new();
            foreach (SimpleTable table in _TablesList)
            {
                for (int col = 1; col < table.NumberOfColumns; col++)//Starts from 1, since the column with index 0 contains position information - properties of the encoder
                {
                    for (int row = 0; row < table.NumberOfRows; row++)
                    {
                        // A cell still being edited leaves edit mode through the dispatcher before
                        // its text is read.
                        if (table.IsInEditMode(row, col))
                        {
                            int r = row, c = col;
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { table.SetCellEditMode(r, c, false); }));
                        }

                        // downloaded => mark table as not-modified
                        table.SetCellForeColor(row, col, System.Windows.Media.Colors.Black.A, System.Windows.Media.Colors.Black.R,
                            System.Windows.Media.Colors.Black.G, System.Windows.Media.Colors.Black.B);

                        // The cell text goes out exactly as written, with no integer check.
                        string cmd = $"{_Axis}MapTable[{startIndex}] = {table.GetTextFromCell(row, col)}";
                        cmds.Add(cmd);
                        startIndex++;
                    }
                }
            }
            _BulkSender.Send(cmds);
        }
        /// <summary>
        /// Completion handler for both directions. An error raises ErrorEvent and returns without
        /// calling FinishProcess, so no ended event fires and IsDataChanged keeps its value. On
        /// upload, each reply's position in results is its entry offset from the start index.
        /// </summary>
        private void DoneBulkTable(List<SyvaZoEventArgs> results, string err)
        {
            if (!string.IsNullOrEmpty(err))
            {
                ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs(err));
                return;
            }

            if (_IsUploading)
            {
                for (int i = 0; i < results.Count; i++)
                    HandleUploadedMsg(results[i], i);
                FinishProcess();
                return;
            }
            FinishProcess();
        }
        /// <summary>
        /// Maps a reply's position back to a cell using the download order. Example: 4 rows and 3
        /// data columns make 12 items per layer, so idx 17 gives layer 1, remainder 5, column 5/4+1
        /// = 2 and row 5-4 = 1. The cell is written on the dispatcher thread.
        /// </summary>
        private void HandleUploadedMsg(SyvaZoEventArgs e, int idx)
        {
            int tableIdx = idx / NumberOfItemsInTable;
            SimpleTable table = _TablesList[tableIdx];
            int countOfTheCol = idx % NumberOfItemsInTable;
            int colIdx = countOfTheCol / table.NumberOfRows + 1;// Skipping the first column (read only - initialized as constant data)
            int rowIdx = countOfTheCol - (colIdx - 1) * table.NumberOfRows;

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { table.SetTextToCell(rowIdx, colIdx, e.MsgReceived); }));
        }
        /// <summary>
        /// Clears IsDataChanged and raises the ended event for the direction recorded in
        /// _IsUploading.
        /// </summary>
        private void FinishProcess()
        {
            IsDataChanged = false;
            if (_IsUploading)
                UploadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
            else
                DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }

        public ErrorMapping_Table()
        {
            InitializeComponent();

            // Backspace is swallowed before it reaches the table.
            TABLE_ErrorMapping.PreviewKeyDown += (object sender, KeyEventArgs args) => { if (args.Key == Key.Back) args.Handled = true; };
            // Every transfer completion comes back through DoneBulkTable.
            _BulkSender.OnDone += DoneBulkTable;
        }

        /// <summary>
        /// Shows one layer in the host; an out-of-range index leaves the current view as it is.
        /// </summary>
        public void SetTableToDisplay(int tableIdx)
        {
            if (tableIdx < 0 || tableIdx >= _TablesList.Count)
                return;
            TABLE_ErrorMapping.Child = _TablesList[tableIdx];
        }
        /// <summary>
        /// Rebuilds all tables from the encoder descriptions. Only the first numOfEncoders entries
        /// of encodersData are read, and a count of 0 or above 3 leaves no tables. Here startIndex
        /// only seeds the tooltips; transfers take their own start index.
        /// </summary>
        public void InitTables(string axis, int numOfEncoders, int startIndex, List<ErrorMapping_EncoderData> encodersData)
        {
            _Axis = axis;
            _TablesList.Clear();
            switch (numOfEncoders)
            {
                case 0:
                    return;
                case 1://Just toroid
                    InitTable(0, encodersData[0], null, startIndex);
                    break;
                case 2://1D or 2D mapping
                    InitTable(0, encodersData[0], encodersData[1], startIndex);
                    break;
                case 3://2D or 3D mapping
                    // Creates one layer per third-encoder position, all with the same first- and
                    // second-encoder shape; the loop index offsets each layer's tooltip indexes by
                    // a whole layer.
                    for (int i = 0; i < encodersData[2].TableLength; i++)
                        InitTable(i, encodersData[0], encodersData[1], startIndex);
                    break;
            }
        }
        /// <summary>
        /// Mirrors the map along any chosen encoder: cells are read in reversed order into
        /// row-by-row flat text, which PopulateTable writes back. Reversed columns use
        /// NumberOfColumns - col, so with 4 columns, data columns 1..3 are read as 3..1. The third
        /// flag reverses layer order. Afterwards every cell shows blue and IsDataChanged is true.
        /// </summary>
        public void InvertTables(bool enc_1, bool enc_2, bool enc_3)
        {
            string tableDef = "";
            for (int i = 0; i < _TablesList.Count; i++) //layers-numOfEncoder_3
            {
                SimpleTable currTable = enc_3 ? _TablesList[_TablesList.Count - i - 1] : _TablesList[i];
                currTable.SelectCell(0, 0); //To force edit mode exit
                for (int row = 0; row < currTable.NumberOfRows; row++)
                {
                    for (int col = 1; col < currTable.NumberOfColumns; col++)
                    {
                        int rowIdx = enc_1 ? (currTable.NumberOfRows - row - 1) : row;
                        int colIdx = enc_2 ? (currTable.NumberOfColumns - col) : col;
                        tableDef += currTable.GetTextFromCell(rowIdx, colIdx) + "\r\n";
                    }
                }
            }
            PopulateTable(tableDef);
        }
        /// <summary>
        /// Applies to every layer, not only the displayed one; each table first selects cell (0,0),
        /// as InvertTables does.
        /// </summary>
        public void SetAllTablesTextsToZero()
        {
            foreach (SimpleTable currTable in _TablesList)
            {
                currTable.SelectCell(0, 0);
                currTable.SetTableTextsToZero();
            }
        }
        /// <summary>
        /// Applies to every layer, with the same cell (0,0) selection first.
        /// </summary>
        public void NegateAllTablesValues()
        {
            foreach (SimpleTable currTable in _TablesList)
            {
                currTable.SelectCell(0, 0);
                currTable.NegateTableValues();
            }
        }
        /// <summary>
        /// Only the layer currently shown receives the pasted data.
        /// </summary>
        public void PasteFromEXCEL()
        {
            (TABLE_ErrorMapping.Child as SimpleTable)?.PasteFromEXCEL();
        }
        /// <summary>
        /// Flattens all layers into one value per line, layer by layer and row by row, skipping
        /// column 0; PopulateTable reads this same order back.
        /// </summary>
        public string GetFlatMapTable_RowColumnLayer()
        {
            string tableDef = "";
            foreach (SimpleTable table in _TablesList)
                for (int row = 0; row < table.NumberOfRows; row++)
                    for (int col = 1; col < table.NumberOfColumns; col++)
                        tableDef += table.GetTextFromCell(row, col) + "\r\n";
            return tableDef;
        }
        /// <summary>
        /// Writes row-by-row flat text into the tables. Lines are split on CR and LF with empty
        /// entries removed, so blank lines never count as values. If the count differs from layers
        /// times items, the user is asked: cancelling leaves everything unchanged, while continuing
        /// fills as many cells as both sides allow and leaves the rest untouched.
        /// </summary>
        public void PopulateTable(string flatTableData)
        {
            char[] delimiters = new char[] { '\r', '\n' };
            List<string> parsedTable = new(flatTableData.Split(delimiters, StringSplitOptions.RemoveEmptyEntries));
            bool wasNonIntegerData = false;

            int totalValues = _TablesList.Count * NumberOfItemsInTable;
            if (totalValues != parsedTable.Count && !ModalDialogHandler.Instance.Show(ToolNameL, "Loaded table dimensions don't match current table.\nContinue?", default(EDialogTheme), "Yes", "Cancel"))
                return;

            IsDataChanged = true;
            // Example: with 3 data columns and 12 items per layer, i = 14 gives layer 1, data
            // column 14 % 3 = 2 (table column 3) and row (14 % 12) / 3 = 0.
            for (int i = 0; i < parsedTable.Count && i < totalValues; i++)
            {
                int countOfCurrTable = i / NumberOfItemsInTable;
                if (countOfCurrTable >= _TablesList.Count) //in case a new table is being loaded with fewer layers
                    break;
                int colIdx = i % NumberOfTableColumns; //Col 0 is skipped since it is a frozen column that contains position data
                int rowIdx = i % NumberOfItemsInTable / NumberOfTableColumns;

                int valToSet;
                // On a failed parse, TryParse leaves valToSet at 0, so the cell gets "0" drawn
                // red; parsed values are drawn blue.
                if (!int.TryParse(parsedTable[i], out valToSet))
                {
                    wasNonIntegerData = true;
                    _TablesList[countOfCurrTable].SetCellForeColor(rowIdx, colIdx + 1, _RedClr.A, _RedClr.R, _RedClr.G, _RedClr.B); // red
                }
                else
                    _TablesList[countOfCurrTable].SetCellForeColor(rowIdx, colIdx + 1, _BlueClr.A, _BlueClr.R, _BlueClr.G, _BlueClr.B);// blue

                _TablesList[countOfCurrTable].SetTextToCell(rowIdx, colIdx + 1, valToSet.ToString());
            }

            if (wasNonIntegerData)
                ModalDialogHandler.Instance.Force(ToolNameL, "Non-integer table values found, and set to ZERO.\nCheck loaded file integrity.");
        }
        /// <summary>
        /// Builds one layer and appends it before its shape is set. By the tooltip step,
        /// NumberOfItemsInTable reads the first table, which for layer 0 is this new one.
        /// </summary>
        private void InitTable(int tableIdx, ErrorMapping_EncoderData enc_1, ErrorMapping_EncoderData enc_2, int startIndex)
        {
            //Create table
            SimpleTable table = new();
            _TablesList.Add(table);
            table.SetCellEndEditHandler(TableCellEndEditEventHandler);
            table.SetCellBeginEditHandler(TableCellBeginEditEventHandler);

            //Column 0 - read only (won't be sent in the table definition), value initialized as constant
            List<SimpleTableColumn> columnsList = new();
            SimpleTableColumn column = new()
            {
                ColumnName = "FeedbackReadings",
                ColumnHeader = "Feedback Readings",
                IsCanResize = false,
                ColumnBackground = System.Drawing.Color.SkyBlue,
                IsReadOnly = true,
            };
            columnsList.Add(column);

            // Without a second encoder there is exactly one data column; otherwise there is one
            // column per second-encoder position.
            if (enc_2 == null) //1D mapping
            {
                column = new()
                {
                    ColumnName = "Error",
                    ColumnHeader = "Error [counts]",
                    IsCanResize = false
                };
                columnsList.Add(column);
            }
            else
                InitColumnsFor2ndEncoder(enc_2, ref columnsList);

            table.SetColumnsList(columnsList);
            table.IsRowResizable = false;
            table.NumberOfRows = enc_1.TableLength;
            table.IsRowHeaderVisible = false;

            //Table's behavior
            table.IsMultiSelectAllowed = false;
            table.IsAllowAddRow(false);
            table.IsAllowDeleteRow(false);
            table.IsColumnFrozen(0, true);//First column should be marked as frozen

            // Colors
            table.SetHeaderBackgroundColor(System.Drawing.Color.SkyBlue);
            table.SetTableTextAlignment(System.Windows.Forms.DataGridViewContentAlignment.MiddleRight);
            for (int i = 0; i < table.NumberOfColumns; i++)// A standard readable size for all columns
                table.SetColumnWidth(i, 150);
            var selectedCellColor = Commons.CLR_MainTop;
            table.SetSelectedCellBackgroundColor(selectedCellColor.A, selectedCellColor.R, selectedCellColor.G, selectedCellColor.B);

            //Populate data
            InitRowsFor1stEncoder(table, enc_1);//Populating the rows with the positions of the 1st encoder

            // Tooltips name the MapTable index each cell is sent to, in the column-then-row order
            // StartDownloading uses. Example: startIndex 100 with 12 items per layer puts layer
            // 2's first cell at MapTable[124].
            int baseIdx = tableIdx * NumberOfItemsInTable;
            int tableEntryIdx = startIndex;
            for (int colIdx = 1; colIdx < table.NumberOfColumns; colIdx++)
                for (int rowdIdx = 0; rowdIdx < table.NumberOfRows; rowdIdx++)
                {
                    table.SetCellToolTip(rowdIdx, colIdx, $"MapTable[{baseIdx + tableEntryIdx}]; Error value, in [counts] at the location defined by the table entry (or entries for 2D/3D mapping)");
                    tableEntryIdx++;
                }
        }
        /// <summary>
        /// Labels column 0 with evenly spaced positions: start 100, gap 50 and length 3 give 100,
        /// 150 and 200 after the prefix.
        /// </summary>
        private void InitRowsFor1stEncoder(SimpleTable table, ErrorMapping_EncoderData encoderData)
        {
            int currentPosition = encoderData.StartPosition;
            for (int i = 0; i < encoderData.TableLength; i++)
            {
                table.SetTextToCell(i, 0, TABLE_ROW_HEADER_INIT + currentPosition.ToString());//For the frozen column - the position of the 1st encoder
                currentPosition += encoderData.PositionGap;
            }
        }
        /// <summary>
        /// Adds one data column per second-encoder position; each header holds the prefix and the
        /// position, spaced by PositionGap as the rows are.
        /// </summary>
        private void InitColumnsFor2ndEncoder(ErrorMapping_EncoderData encoderData, ref List<SimpleTableColumn> columnsList)
        {
            int currentPosition = encoderData.StartPosition;
            for (int i = 0; i < encoderData.TableLength; i++) //Do not add a column at index 0 - This should be the 1st encoder (the frozen column)
            {
                SimpleTableColumn column = new()
                {
                    ColumnName = "2ndEnc_" + i,
                    ColumnHeader = TABLE_COLUMN_HEADER_INIT + currentPosition.ToString(),//Positions of the 2nd encoder
                    IsCanResize = false,
                };
                columnsList.Add(column);
                currentPosition += encoderData.PositionGap;
            }
        }

        /// <summary>
        /// Any edit that starts outside an upload marks the data changed and colors the cell blue.
        /// </summary>
        private void TableCellBeginEditEventHandler(object sender, System.Windows.Forms.DataGridViewCellCancelEventArgs e)
        {
            SimpleTable currTable = sender as SimpleTable;
            if (currTable == null || _IsUploading)
                return;
            IsDataChanged = true;
            currTable.SetCellForeColor(e.RowIndex, e.ColumnIndex, _BlueClr.A, _BlueClr.R, _BlueClr.G, _BlueClr.B);// blue
        }
        /// <summary>
        /// When editing ends, text that is not an integer is shown red; valid text keeps the blue
        /// set when the edit began.
        /// </summary>
        private void TableCellEndEditEventHandler(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            SimpleTable currTable = sender as SimpleTable;
            if (currTable == null || _IsUploading)
                return;

            if (!int.TryParse(currTable.GetTextFromCell(e.RowIndex, e.ColumnIndex), out _))
                currTable.SetCellForeColor(e.RowIndex, e.ColumnIndex, _RedClr.A, _RedClr.R, _RedClr.G, _RedClr.B);// red
        }
    }
}
