/*
 * Wraps a single docked DataGridView in a user control and exposes it through index-based helpers
 * that return empty or null, or do nothing, for out-of-range cells, since they go through GetCell.
 * Columns are built from SimpleTableColumn descriptions, and rows are created with the current
 * IsRowResizable setting. A right-click records a row index that the Add and Delete menu items
 * later use, so SetContextMenu must be called before that menu exists. Typing in text cells is
 * filtered to numbers while a cell is being edited, and block pastes from the clipboard are
 * written as rounded integers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;

namespace PCSuiteControlsForms
{
    public class SimpleTable : UserControl
    {
        #region Construction

        /// <summary>
        /// Shared by every editing control, replacing the text box's built-in cut/copy/paste menu
        /// so that a paste can only come through the keyboard filter.
        /// </summary>
        private readonly ContextMenuStrip _EmptyMenu = new ContextMenuStrip();

        /// <summary>
        /// Grid styling is applied after InitializeComponent because DGV_Table does not exist
        /// before it runs; the editing hook is what later attaches the numeric key filter.
        /// </summary>
        public SimpleTable()
        {
            InitializeComponent();

            DGV_Table.RowHeadersWidth = 15; // a little space between table and # of rows' sequence
            DGV_Table.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            DGV_Table.RowsDefaultCellStyle.SelectionBackColor = ColorTranslator.FromHtml(Commons.CLR_MainTopStr);

            DGV_Table.EditingControlShowing += DgvTableOnEditingControlShowing;
        }

        #endregion Construction

        #region Commit Events

        /// <summary>
        /// Raised by the Delete menu item when removing the clicked row throws instead of deleting
        /// it.
        /// </summary>
        public event SimpleEvent DeletingUnCommitedRow;

        #endregion Commit Events

        #region Mouse Right Click Options

        #region Private Members

        /// <summary>
        /// Row recorded on right mouse-up and read by the Add and Delete handlers; -1 means no row
        /// has been recorded yet.
        /// </summary>
        private int _RightClickedRowIndex;

        #endregion Private Members

        /// <summary>
        /// Resets the recorded row, so Add and Delete do nothing until a right-click on a cell
        /// records a row.
        /// </summary>
        public void SetContextMenu()
        {
            _RightClickedRowIndex = -1;
            var cms = new ContextMenuStrip(); // must be set each time because it is cleared when pasting from Excel
            var tsmi = new ToolStripMenuItem("Add");
            tsmi.Click += AddEventHandler;
            cms.Items.Add(tsmi);

            tsmi = new ToolStripMenuItem("Delete");
            tsmi.Click += DeleteEventHandler;
            cms.Items.Add(tsmi);

            var oldCms = DGV_Table.ContextMenuStrip;
            DGV_Table.ContextMenuStrip = cms;
            if (oldCms != null)
                oldCms.Dispose();
        }

        /// <summary>
        /// Accepts an index equal to Rows.Count, which inserts after the last row; for example,
        /// with 3 rows a recorded index of 3 inserts at position 3.
        /// </summary>
        private void AddEventHandler(object sender, EventArgs e)
        {
            if (_RightClickedRowIndex < 0 || _RightClickedRowIndex > DGV_Table.Rows.Count)
                return;

            var row = new DataGridViewRow { Resizable = IsRowResizable ? DataGridViewTriState.True : DataGridViewTriState.False };
            DGV_Table.Rows.Insert(_RightClickedRowIndex, row);
        }

        /// <summary>
        /// Unlike Add, the index must name an existing row, so the upper bound is exclusive.
        /// </summary>
        private void DeleteEventHandler(object sender, EventArgs e)
        {
            if (_RightClickedRowIndex < 0 || _RightClickedRowIndex >= DGV_Table.Rows.Count)
                return;

            try
            {
                DGV_Table.Rows.RemoveAt(_RightClickedRowIndex);
            }
            catch (InvalidOperationException) // Remove an uncommitted row
            {
                // Subscribers are notified and the exception goes no further; the row stays in the
                // grid.
                if (DeletingUnCommitedRow != null)
                    DeletingUnCommitedRow(this, new SimpleEvent_EventArgs());
            }
        }

        /// <summary>
        /// Selecting the row on mouse-down shows the user which row the menu will act on.
        /// </summary>
        private void DGV_Table_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0 && e.RowIndex < DGV_Table.Rows.Count) // RowIndex == -1 when right-clicked on header row 
                DGV_Table.Rows[e.RowIndex].Selected = true; // Can't use the event when the grid is in Edit mode
        }

        private void DGV_Table_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only the lower bound is checked here; the menu handlers check the upper bound when
            // they use the index.
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0) // RowIndex == -1 when right-clicked on header row 
                _RightClickedRowIndex = e.RowIndex;
        }

        #endregion Mouse Right Click Options

        #region Global Member Functions.

        /// <summary>
        /// Read only by the key filter for typed text and Ctrl+V; PasteFromEXCEL always writes
        /// integers whatever this is set to.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowFractions { get; set; }

        /// <summary>
        /// Counts every row in DGV_Table.Rows, which in Windows Forms includes the new-row
        /// placeholder when AllowUserToAddRows is on.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NumberOfRows
        {
            get { return DGV_Table.Rows.Count; }
            // Setting discards all existing rows and their values, then adds that many blank rows;
            // zero or a negative value leaves the grid empty.
            set
            {
                DGV_Table.Rows.Clear();
                for (var i = 0; i < value; i++)
                {
                    var row = new DataGridViewRow { Resizable = IsRowResizable ? DataGridViewTriState.True : DataGridViewTriState.False };
                    DGV_Table.Rows.Add(row);
                }
            }
        }

        public int NumberOfColumns { get { return DGV_Table.Columns.Count; } }

        /// <summary>
        /// Also locks the row-header width so the user cannot drag it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsRowHeaderVisible { set
        {
            DGV_Table.RowHeadersVisible = value;
            DGV_Table.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
        } }

        /// <summary>
        /// Applied only to rows created after it is set; existing rows keep their setting.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsRowResizable { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsMultiSelectAllowed { set { DGV_Table.MultiSelect = value; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsClearing { get; set; }

        #endregion Global Member Functions

        #region Add-Ons for ModelLayout

        /// <summary>
        /// Appends columns after any existing ones without clearing them. If both IsCheckBoxColumn
        /// and IsButtonColumn are set, the checkbox column is the one built.
        /// </summary>
        public void SetColumnsList(List<SimpleTableColumn> value)
        {
            foreach (var simpleTableCol in value)
            {
                if (simpleTableCol.IsCheckBoxColumn) // CheckBox Column
                {
                    var newCol = new DataGridViewCheckBoxColumn
                    {
                        HeaderText = simpleTableCol.ColumnHeader,
                        Name = simpleTableCol.ColumnName,
                        ReadOnly = simpleTableCol.IsReadOnly
                    };

                    DGV_Table.Columns.Add(newCol);
                }
                else if (simpleTableCol.IsButtonColumn)
                {
                    // UseColumnTextForButtonValue makes every button show the header text,
                    // whatever value the cell holds.
                    var btnCol = new DataGridViewButtonColumn
                    {
                        HeaderText = simpleTableCol.ColumnHeader,
                        Name = simpleTableCol.ColumnName,
                        Text = simpleTableCol.ColumnHeader,
                        ReadOnly = simpleTableCol.IsReadOnly,
                        UseColumnTextForButtonValue = true,
                        FlatStyle = FlatStyle.Popup,
                        DefaultCellStyle = { ForeColor = Color.BurlyWood, BackColor = Color.Cornsilk }
                    };

                    DGV_Table.Columns.Add(btnCol);
                }
                else // Regular textbox column
                {
                    var newCol = new DataGridViewTextBoxColumn
                    {
                        HeaderText = simpleTableCol.ColumnHeader,
                        Name = simpleTableCol.ColumnName,
                        ReadOnly = simpleTableCol.IsReadOnly,
                        Resizable = simpleTableCol.IsCanResize ? DataGridViewTriState.True : DataGridViewTriState.False,
                        DefaultCellStyle = { BackColor = simpleTableCol.ColumnBackground, Alignment = DataGridViewContentAlignment.MiddleCenter },
                        SortMode = simpleTableCol.SortMode
                    };

                    DGV_Table.Columns.Add(newCol);
                }
            }
        }

        /// <summary>
        /// Writes a tab- and newline-separated clipboard block starting at the current cell, so a
        /// cell must be current. Rows past the last grid row and columns past the last grid column
        /// are dropped, and read-only cells are skipped but still use up their column position.
        /// Every written value is an int. For example, the row "7\t2.6\tabc", after the user agrees
        /// to round, writes 7, 3 and 0 into three adjacent cells.
        /// </summary>
        public void PasteFromEXCEL()
        {
            // Paste from clipboard
            var clipboardRows = Clipboard.GetText().Split('\n');
            var rowIndex = DGV_Table.CurrentCell.RowIndex;
            var colIndex = DGV_Table.CurrentCell.ColumnIndex;

            var isRoundWasPromptedAlready = false;
            foreach (var clipboardRow in clipboardRows)
            {
                // An empty line, such as the one left after a trailing newline, stops the paste.
                if (rowIndex >= DGV_Table.RowCount || clipboardRow.Length <= 0) // no more lines to copy
                    break;

                var values = clipboardRow.Split('\t');
                for (var j = 0; j < values.Length; j++)
                {
                    if (colIndex + j >= DGV_Table.ColumnCount) // no more room to fill ...
                        break;

                    var cell = DGV_Table[colIndex + j, rowIndex];
                    if (cell.ReadOnly) // skip read-only cells
                        continue;

                    int intVal;
                    if (!int.TryParse(values[j], out intVal))
                    {
                        // The user is asked at most once per paste; after they agree, every later
                        // non-integer in the block is rounded without asking again.
                        if (!isRoundWasPromptedAlready)
                        {
                            isRoundWasPromptedAlready = ModalDialogHandler.Instance.Show(
                                "Table",
                                "Data contains non-integer values. Only integer values are allowed.\nDo you want to round the values? (non-numeric values will be set to zero)",
                                EDialogTheme.Normal,
                                "Yes", "Cancel");

                            // Cancel returns at once, and cells already written earlier in the
                            // paste keep their new values.
                            if (!isRoundWasPromptedAlready)
                                return;
                        }

                        double doubleVal;
                        // A failed parse leaves doubleVal at 0, which is why non-numeric text
                        // becomes zero. Math.Round rounds halves to the nearest even number, so
                        // 2.5 becomes 2 and 3.5 becomes 4.
                        double.TryParse(values[j], out doubleVal);
                        intVal = (int)Math.Round(doubleVal);
                    }

                    cell.Value = intVal;
                }

                ++rowIndex;
            }
        }

        public void SetTableTextAlignment(DataGridViewContentAlignment alignment)
        {
            DGV_Table.DefaultCellStyle.Alignment = alignment;
        }

        #endregion Add-Ons for ModelLayout

        #region Table Manager

        public void SetTextToCell(int row, int col, string text)
        {
            var cell = GetCell(row, col);
            if (cell != null)
                cell.Value = text;
        }

        /// <summary>
        /// When the cell is being edited, the text typed so far is copied into Value first, so the
        /// result includes unfinished input.
        /// </summary>
        public string GetTextFromCell(int row, int col)
        {
            var cell = GetCell(row, col);
            if (cell == null) return "";
            if (cell.IsInEditMode)
                cell.Value = cell.EditedFormattedValue;

            return cell.Value != null ? cell.Value.ToString() : "";
        }

        /// <summary>
        /// Setting the selection fore colour too keeps the colour visible while the cell is
        /// selected.
        /// </summary>
        public void SetCellForeColor(int row, int col, int colorA, int colorR, int colorG, int colorB)
        {
            var cell = GetCell(row, col);
            if (cell == null) return;

            var color = Color.FromArgb(colorA, colorR, colorG, colorB);
            cell.Style.ForeColor = color;
            cell.Style.SelectionForeColor = color;
        }

        public void IsAllowDeleteRow(bool isAllowDeleteRow)
        {
            DGV_Table.AllowUserToDeleteRows = isAllowDeleteRow;
        }

        public void IsAllowAddRow(bool isAllowAddRow)
        {
            DGV_Table.AllowUserToAddRows = isAllowAddRow;
        }

        /// <summary>
        /// BeginEdit and EndEdit act only on the current cell, so the target cell is made current
        /// for the call and the previous current cell is put back afterwards.
        /// </summary>
        public void SetCellEditMode(int row, int col, bool isBeginEdit)
        {
            var cell = GetCell(row, col);
            if (cell == null) return;

            var currCell = DGV_Table.CurrentCell;
            DGV_Table.CurrentCell = cell;

            if (isBeginEdit)
                DGV_Table.BeginEdit(false);
            else
                DGV_Table.EndEdit();

            DGV_Table.CurrentCell = currCell;
        }

        /// <summary>
        /// The wrapper passes this control as the sender instead of the grid. Each call adds one
        /// more subscription, and none is ever removed.
        /// </summary>
        public void SetCellBeginEditHandler(DataGridViewCellCancelEventHandler beginEditHandler)
        {
            DGV_Table.CellBeginEdit += (sender, args) => beginEditHandler(this, args);
        }

        public void SetCellEndEditHandler(DataGridViewCellEventHandler endEditHandler)
        {
            DGV_Table.CellEndEdit += (sender, args) => endEditHandler(this, args);
        }

        public void SetCellTag(int row, int col, object obj)
        {
            var cell = GetCell(row, col);
            if (cell != null)
                cell.Tag = obj;
        }

        public object GetCellTag(int row, int col)
        {
            var cell = GetCell(row, col);
            if (cell != null)
                return cell.Tag;

            return null;
        }

        public void SetColumnWidth(int col, int width)
        {
            DGV_Table.Columns[col].Width = width;
        }

        #region Math Funcs

        /// <summary>
        /// Returns one inner list per grid row, in row order, and each inner list holds one string
        /// per cell, with "" for empty cells.
        /// </summary>
        public List<List<string>> GetTableTexts()
        {
            var tableTexts = new List<List<string>>();

            for (var i = 0; i < NumberOfRows; i++)
            {
                var rowTexts = new List<string>();
                for (var j = 0; j < NumberOfColumns; j++)
                {
                    var cell = GetCell(i, j);
                    if (cell != null)
                    {
                        if (cell.IsInEditMode)
                            cell.Value = cell.EditedFormattedValue;

                        var cellText = GetTextFromCell(i, j);
                        rowTexts.Add(cellText);
                    }
                }

                tableTexts.Add(rowTexts);
            }

            return tableTexts;
        }

        /// <summary>
        /// Column 0 is left untouched. Each zeroed cell is also put into edit mode, which moves the
        /// current cell as SetCellEditMode does.
        /// </summary>
        public void SetTableTextsToZero()
        {
            for (var i = 0; i < NumberOfRows; i++)
            {
                for (var j = 1; j < NumberOfColumns; j++)
                {
                    SetTextToCell(i, j, "0");
                    SetCellEditMode(i, j, true);
                }
            }
        }

        /// <summary>
        /// Only cells whose text parses as a whole number change; "12" becomes "-12", while "0",
        /// "1.5" and empty cells parse to 0 and are skipped. Column 0 is left untouched.
        /// </summary>
        public void NegateTableValues()
        {
            for (var i = 0; i < NumberOfRows; i++)
            {
                for (var j = 1; j < NumberOfColumns; j++)
                {
                    int x;
                    int.TryParse(GetTextFromCell(i, j), out x);

                    if (x == 0) continue;

                    x *= -1;
                    SetTextToCell(i, j, x.ToString());
                    SetCellEditMode(i, j, true);
                }
            }
        }

        #endregion Math Funcs

        public void IsColumnFrozen(int col, bool isFrozen)
        {
            DGV_Table.Columns[col].Frozen = isFrozen;
        }

        public void SelectCell(int row, int col)
        {
            var cell = GetCell(row, col);
            if (cell != null)
                DGV_Table.CurrentCell = cell;
        }

        public void AddRow()
        {
            var row = new DataGridViewRow { Resizable = IsRowResizable ? DataGridViewTriState.True : DataGridViewTriState.False };
            DGV_Table.Rows.Add(row);
        }

        public void InsertRow(int index)
        {
            var row = new DataGridViewRow { Resizable = IsRowResizable ? DataGridViewTriState.True : DataGridViewTriState.False };
            DGV_Table.Rows.Insert(index, row);
        }

        public void DeleteRow(int row)
        {
            DGV_Table.Rows.RemoveAt(row);
        }

        public void DeleteAllRow()
        {
            DGV_Table.Rows.Clear();
        }

        public void DeleteAllColumns()
        {
            DGV_Table.Columns.Clear();
        }

        public void SetHeaderBackgroundColor(Color color)
        {
            DGV_Table.ColumnHeadersDefaultCellStyle.BackColor = color;
        }

        /// <summary>
        /// GetCell's null is not checked here, so this relies on every row having NumberOfColumns
        /// cells.
        /// </summary>
        public void SetTableCellsTextColor(Color color)
        {
            for (var rowIdx = 0; rowIdx < NumberOfRows; rowIdx++)
            {
                for (var colIdx = 0; colIdx < NumberOfColumns; colIdx++)
                {
                    GetCell(rowIdx, colIdx).Style.ForeColor = color;
                }
            }
        }

        public void EnableTable(bool isEnabled)
        {
            DGV_Table.Enabled = isEnabled;
        }

        public string GetColumnHeader(int col)
        {
            // The cast assumes the header value is a string.
            return (string)DGV_Table.Columns[col].HeaderCell.Value;
        }

        /// <summary>
        /// Unlike the other SelectCell overload, the indices must name an existing cell because the
        /// result of GetCell is used unchecked.
        /// </summary>
        public void SelectCell(int row, int col, bool isSelected)
        {
            GetCell(row, col).Selected = isSelected;
        }

        /// <summary>
        /// The indices must name an existing cell, since the result of GetCell is not checked.
        /// </summary>
        public void SetCellToolTip(int row, int col, string toolTip)
        {
            GetCell(row, col).ToolTipText = toolTip;
        }

        public bool IsInEditMode(int row, int col)
        {
            var cell = GetCell(row, col);
            return cell != null && cell.IsInEditMode;
        }

        public void SetSelectedCellBackgroundColor(int colorA, int colorR, int colorG, int colorB)
        {
            var color = Color.FromArgb(colorA, colorR, colorG, colorB);
            DGV_Table.RowsDefaultCellStyle.SelectionBackColor = color;
        }

        /// <summary>
        /// Central bounds check behind most helpers: a negative or too-large index gives null
        /// rather than an exception.
        /// </summary>
        private DataGridViewCell GetCell(int row, int col)
        {
            if (row < 0 || row >= DGV_Table.Rows.Count)
                return null;

            var r = DGV_Table.Rows[row];

            if (col < 0 || col >= r.Cells.Count)
                return null;

            return r.Cells[col];
        }

        #endregion Table Manager

        /// <summary>
        /// Removing the handler before adding it means a text box shown for more than one edit
        /// still runs the filter once per key.
        /// </summary>
        private void DgvTableOnEditingControlShowing(object o, DataGridViewEditingControlShowingEventArgs e)
        {
            e.Control.ContextMenuStrip = _EmptyMenu;

            var tb = e.Control as TextBox;
            if (tb != null)
            {
                tb.KeyPress -= TbOnKeyPress;
                tb.KeyPress += TbOnKeyPress;
            }
        }

        /// <summary>
        /// Only non-control keys are filtered; backspace and other control keys pass through. A
        /// Ctrl+V paste goes through only if the whole clipboard text parses as one number of the
        /// allowed kind, and otherwise it is blocked with a message.
        /// </summary>
        private void TbOnKeyPress(object o, KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar))
            {
                const char c_vKey = (char)22;
                if (e.KeyChar == c_vKey)
                {// ctrl-v
                    try
                    {
                        // check what is in the clipboard
                        var txt = Clipboard.GetText();
                        if (AllowFractions)
                        {
                            double x;
                            if (!double.TryParse(txt, out x))
                                throw new FormatException("'" + txt + "' is invalid");
                        }
                        else
                        {
                            int x;
                            if (!int.TryParse(txt, out x))
                                throw new FormatException("'" + txt + "' is invalid - only integer values are allowed");
                        }
                    }
                    catch (Exception ex)
                    {
                        ModalDialogHandler.Instance.Force("Table", "Failed pasting: " + ex.Message, EDialogTheme.Normal);
                        // Marking the key handled stops the text box from performing the paste.
                        e.Handled = true;
                    }
                }

                return;
            }

            // Digits only
            if (char.IsDigit(e.KeyChar))
                return;

            // A minus is accepted only with the caret at the start and no minus already there;
            // typing '-' with the caret at 0 in "12" gives "-12", but with the caret at 2 it is
            // rejected.
            if (e.KeyChar == '-')
            {
                var tb = o as TextBox;
                if (tb != null)
                    if (tb.SelectionStart == 0 && !tb.Text.StartsWith("-"))
                        return;
            }

            // A decimal point is accepted only once per text, and only when AllowFractions is on.
            if (AllowFractions && '.' == e.KeyChar)
            {
                var tb = o as TextBox;
                if (tb != null)
                    if (!tb.Text.Contains("."))
                        return; // no '.' in the middle of the text
            }

            // Any key not accepted above, such as letters or a second minus, is discarded.
            e.Handled = true;
        }

        #region InitializeComponent() Stuff

        #region Disposer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Disposer

        private System.ComponentModel.IContainer components;

        private DataGridView DGV_Table;

        /// <summary>
        /// Docks the grid to fill the control and wires the right-click mouse handlers that feed
        /// _RightClickedRowIndex.
        /// </summary>
        private void InitializeComponent()
        {
            this.DGV_Table = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.DGV_Table)).BeginInit();
            this.SuspendLayout();
            // 
            // DGV_Table
            // 
            this.DGV_Table.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGV_Table.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DGV_Table.Location = new System.Drawing.Point(0, 0);
            this.DGV_Table.Name = "DGV_Table";
            this.DGV_Table.Size = new System.Drawing.Size(150, 150);
            this.DGV_Table.TabIndex = 0;
            this.DGV_Table.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.DGV_Table_CellMouseDown);
            this.DGV_Table.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.DGV_Table_CellMouseUp);
            // 
            // Table
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.DGV_Table);
            this.Name = "SimpleTable";
            ((System.ComponentModel.ISupportInitialize)(this.DGV_Table)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion InitializeComponent() Stuff
    }

    #region Add-Ons for ModelLayout

    /// <summary>
    /// Describes one column for SetColumnsList, which reads the two type flags to choose a
    /// checkbox, button or text column; the text column also uses ColumnBackground, IsCanResize and
    /// SortMode.
    /// </summary>
    public class SimpleTableColumn
    {
        public DataGridViewColumnSortMode SortMode { get; set; }

        public string ColumnName { get; set; }

        public string ColumnHeader { get; set; }

        public bool IsCanResize { get; set; }

        public Color ColumnBackground { get; set; }

        public bool IsReadOnly { get; set; }

        public string ToolTip { get; set; }

        public bool IsCheckBoxColumn { get; set; }

        public bool IsButtonColumn { get; set; }
    }

    #endregion Add-Ons for ModelLayout
}
