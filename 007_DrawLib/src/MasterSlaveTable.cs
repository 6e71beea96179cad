/*
 * Wraps a two-column Master/Slave SimpleTable grid. Init_MasterSlave builds the grid, wires its
 * edit and row-deletion events and returns it for hosting, and every other member works on that
 * stored instance, so Init_MasterSlave must run first. Values go into the grid through SetValues
 * and come out through FillMasterSlaveFromTable, both in the invariant culture. ValidateNewValue
 * checks a Master cell against three rules: a failing cell gets a dialog and turns dark red, and a
 * passing cell turns black. The begin-edit handler greys a cell and keeps its old text as the cell
 * tag, and the end-edit handler can turn it blue.
 */
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;
using PCSuiteControlsForms;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Media;


namespace DrawLib
{
    public class MasterSlaveTable
    {
        #region Data Members

        private SimpleTable m_SimpleTable_MasterSlave;
        /// <summary>
        /// While this is true the begin-edit handler leaves cells alone; Init_MasterSlave sets it
        /// to true.
        /// </summary>
        private bool m_IsFirstUpload_MasterSlave;
        /// <summary>
        /// Set by Init_MasterSlave; when true, a cell turns blue once its edit ends.
        /// </summary>
        private bool m_IsChangeColorOnRowEdit;

        #endregion 

        #region Public Methods

        /// <summary>
        /// Empty text counts as valid and is not recoloured. Column 1 has no rules, so any Slave
        /// text passes and is turned black.
        /// </summary>
        public bool ValidateNewValue(int row, int col)
        {
            string CellText = m_SimpleTable_MasterSlave.GetTextFromCell(row, col);
            if (string.IsNullOrEmpty(CellText)) { return true; }

            double value;
            // Unparsable text is treated as a negative value, so it fails the Master checks in
            // every row.
            if (!double.TryParse(CellText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value)) { value = -1; }

            // The checks use &= so all three run, but their conditions do not overlap. Row 0 is
            // only checked for being 0; later rows fail at or below 0 and are compared with the
            // row above only otherwise. For example, "abc" in row 3 becomes -1 and raises a single
            // dialog, from the positive check.
            bool isValid = true;
            if (col == 0)
            {
                isValid = ValidateFirstMasterValue(row, col, value);
                isValid &= ValidateMasterValueIsLargerThanZero(row, col, value);
                isValid &= ValidateMasterValueIsLargerThanPreviouse(row, col, value);
            }            

            if (isValid)
            {
                m_SimpleTable_MasterSlave.SetCellForeColor(row, col,
                    Colors.Black.A, Colors.Black.R, Colors.Black.G, Colors.Black.B);
            }

            return isValid;
        }

        private bool ValidateFirstMasterValue(int row, int col, double value)
        {
            // Only the cell at row 0, column 0 is checked; every other cell passes.
            if (row != 0 || col != 0) { return true; }

            if (value != 0)
            {
                ModalDialogHandler.Instance.Show(ControllerData.ToolNameL, "The first Master value of the table must be 0");
                Color color = Commons.CLR_RedDark.Color;
                m_SimpleTable_MasterSlave.SetCellForeColor(row, col,
                    color.A, color.R, color.G, color.B);
                return false;
            }
            else
            {
                return true;
            }
        }

        private bool ValidateMasterValueIsLargerThanZero(int row, int col, double value)
        {
            if (row == 0 && col == 0) { return true; }
            if (col == 1) { return true; }

            if (value <= 0)
            {
                ModalDialogHandler.Instance.Show(ControllerData.ToolNameL, "All the Master values (except the first value) must be larger than 0");
                Color color = Commons.CLR_RedDark.Color;
                m_SimpleTable_MasterSlave.SetCellForeColor(row, col,
                    color.A, color.R, color.G, color.B);
                return false;
            }
            else
            {
                return true;
            }
        }

        private bool ValidateMasterValueIsLargerThanPreviouse(int row, int col, double value)
        {
            if (row == 0 && col == 0) { return true; }
            if (col == 1) { return true; }
            // Values at or below 0 are left to the positive check, so one cell never gets two
            // dialogs.
            if (value <= 0) { return true; }

            string prevCellText = m_SimpleTable_MasterSlave.GetTextFromCell(row - 1, col);
            double prevCellValue;
            // If the row above does not parse, it reads as 0 and any positive value passes; with
            // "5" above, 5 fails and 6 passes.
            double.TryParse(prevCellText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out prevCellValue);

            if (prevCellValue >= value)
            {
                ModalDialogHandler.Instance.Show(ControllerData.ToolNameL, "Each Master value must be larger than the previous");
                Color color = Commons.CLR_RedDark.Color;
                m_SimpleTable_MasterSlave.SetCellForeColor(row, col,
                    color.A, color.R, color.G, color.B);
                return false;
            }
            else
            {
                return true;
            }
        }

        public SimpleTable Init_MasterSlave(bool isRawDataTable, bool isAlowAddRemove, bool isChangeColorOnRowEdit)
        {
            m_IsChangeColorOnRowEdit = isChangeColorOnRowEdit;
            m_IsFirstUpload_MasterSlave = true;

            // Each call builds a new grid and replaces the stored one, and every later member call
            // uses the new grid.
            m_SimpleTable_MasterSlave = new SimpleTable();
            m_SimpleTable_MasterSlave.SetCellEndEditHandler(
				new DataGridViewCellEventHandler(TableCellEndEditEventHandler_MasterSlave));
            m_SimpleTable_MasterSlave.SetCellBeginEditHandler(
				new DataGridViewCellCancelEventHandler(TableCellBeginEditEventHandler_MasterSlave));
            m_SimpleTable_MasterSlave.DeletingUnCommitedRow += new SimpleEvent(DeletingUnCommitedRowHandler);

            List<SimpleTableColumn> list_col = new List<SimpleTableColumn>();
            // Master is editable only in a raw-data table; the Slave column sets no read-only flag
            // here.
            SimpleTableColumn column = new SimpleTableColumn()
            {
                ColumnName = "Master",
                ColumnHeader = "Master",
                IsCanResize = false,
                IsReadOnly = !isRawDataTable,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            list_col.Add(column);

            column = new SimpleTableColumn()
            {
                ColumnName = "Slave",
                ColumnHeader = "Slave",
                IsCanResize = false,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            list_col.Add(column);

            m_SimpleTable_MasterSlave.SetColumnsList(list_col);
            m_SimpleTable_MasterSlave.IsRowResizable = false;
            m_SimpleTable_MasterSlave.IsRowHeaderVisible = true;
            m_SimpleTable_MasterSlave.IsMultiSelectAllowed = false;

            for (int i = 0; i < m_SimpleTable_MasterSlave.NumberOfColumns; i++)
            {
                m_SimpleTable_MasterSlave.SetColumnWidth(i, 107);
            }

            // isAlowAddRemove switches adding rows, deleting rows and the context menu on or off
            // together.
            m_SimpleTable_MasterSlave.IsAllowAddRow(isAlowAddRemove);
            m_SimpleTable_MasterSlave.IsAllowDeleteRow(isAlowAddRemove);
            if (isAlowAddRemove)
            {
                m_SimpleTable_MasterSlave.SetContextMenu();
            }

            m_SimpleTable_MasterSlave.SetTableTextAlignment(DataGridViewContentAlignment.MiddleRight);

            return m_SimpleTable_MasterSlave;
        }

        void TableCellEndEditEventHandler_MasterSlave(object sender, DataGridViewCellEventArgs e)
        {
            if (m_IsChangeColorOnRowEdit)
            {
                Color color = Commons.CLR_Blue.Color;
                m_SimpleTable_MasterSlave.SetCellForeColor(e.RowIndex, e.ColumnIndex, color.A, color.R, color.G, color.B);
            }
        }

        void TableCellBeginEditEventHandler_MasterSlave(object sender, DataGridViewCellCancelEventArgs e)
        {
            // No recolouring happens while the grid is being cleared or while the first-upload
            // flag is set.
            if (m_SimpleTable_MasterSlave.IsClearing ||
                m_IsFirstUpload_MasterSlave)
            {
                return;
            }

            m_SimpleTable_MasterSlave.SetCellForeColor(e.RowIndex, e.ColumnIndex,
                    Colors.Gray.A, Colors.Gray.R, Colors.Gray.G, Colors.Gray.B);
            // The tag keeps the cell's text from before the edit.
            m_SimpleTable_MasterSlave.SetCellTag(e.RowIndex, e.ColumnIndex,
                m_SimpleTable_MasterSlave.GetTextFromCell(e.RowIndex, e.ColumnIndex));
        }

        public SimpleTable GetTable()
        {
            return m_SimpleTable_MasterSlave;
        }

        public void EnableTable(bool isEnabled)
        {
            m_SimpleTable_MasterSlave.EnableTable(isEnabled);
            // A disabled grid shows its text grey and an enabled one black.
            m_SimpleTable_MasterSlave.SetTableCellsTextColor(!isEnabled ? System.Drawing.Color.Gray : System.Drawing.Color.Black);
        }

        public void SetValues(List<double> masterSubs, List<double> slaveValues)
        {
            // Null or empty slave values leave the current rows as they are; non-empty slave
            // values with a null masterSubs throw on masterSubs.Count.
            if (slaveValues == null || slaveValues.Count == 0)
            { return; }

            m_SimpleTable_MasterSlave.DeleteAllRow();
            // Rows are filled only up to the shorter list, so 5 master subs and 3 slaves give 3
            // rows.
            for (int i = 0; i < masterSubs.Count && i < slaveValues.Count; i++)
            {
                double master = masterSubs[i];
                double slave = slaveValues[i];

                m_SimpleTable_MasterSlave.AddRow();
                m_SimpleTable_MasterSlave.SetTextToCell(i, 0, master.ToString(System.Globalization.CultureInfo.InvariantCulture));
                m_SimpleTable_MasterSlave.SetTextToCell(i, 1, slave.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        public void FillMasterSlaveFromTable(List<double> master, List<double> slave)
        {
            var tableTexts = m_SimpleTable_MasterSlave.GetTableTexts();
            for (int i = 0; i < tableTexts.Count; i++)
            {
                var raw = tableTexts[i];
                // Rows with both cells empty are skipped and the rows after them are still read,
                // whereas the file writer stops at such a row.
                if (string.IsNullOrEmpty(raw[0]) && string.IsNullOrEmpty(raw[1]))
                { continue; }

                double masterValue;
                // Parsing uses the invariant culture, matching the format written by
                // SetValues.
                if (!double.TryParse(raw[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out masterValue))
                {
                    // The message gives the row number counting from 1; pairs from earlier rows
                    // stay in master and slave when this throws.
                    throw new ArgumentException($"Invalid Table entry {i + 1};{raw[0]} ({raw[0]})");
                }

                double slaveValue;
                if (!double.TryParse(raw[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out slaveValue))
                {
                    throw new ArgumentException($"Invalid Table entry {i + 1};{raw[1]} ({raw[1]})");
                }

                master.Add(masterValue);
                slave.Add(slaveValue);
            }
        }

        public double GetLastMasterValue()
        {
            double ret;
            // Reads column 0 of the second-to-last row; text that does not parse gives 0.
            double.TryParse(m_SimpleTable_MasterSlave.GetTextFromCell(m_SimpleTable_MasterSlave.NumberOfRows - 2, 0), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out ret);
            return ret;
        }

        public void ClearTable()
        {
            m_SimpleTable_MasterSlave.DeleteAllRow();
        }

        public int GetNumberOfRows()
        {
            return m_SimpleTable_MasterSlave.NumberOfRows;
        }

        private void DeletingUnCommitedRowHandler(object sender, SimpleEvent_EventArgs e)
        {
            // Only shows a message; this handler does not remove the row.
            ModalDialogHandler.Instance.Show(ControllerData.ToolNameL, "This line cannot be deleted");
        }

        #endregion Public Methods
    }
}
