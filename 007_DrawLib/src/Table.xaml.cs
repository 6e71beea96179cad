/*
 * Hosts the MasterSlaveTable grid in a WPF control as a fixed view: Master cells are read-only,
 * rows cannot be added or deleted, and edits are not recoloured. Backspace is swallowed before it
 * reaches the grid, and the public methods pass straight through to the wrapped table.
 */
using PCSuiteControlsForms;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using GeneralServices;
using PCSuiteControls;
using System.Windows.Input;

namespace DrawLib
{
    /// <summary>
    /// Interaction logic for Table.xaml
    /// </summary>
    public partial class Table : UserControl
    {
        #region Members
        private readonly MasterSlaveTable _ControllerMasterSlaveTable = new MasterSlaveTable();

        #endregion Members

        #region CONSTRUCTOR
        public Table()
        {
            InitializeComponent();

            var table_MasterSlave = _ControllerMasterSlaveTable.Init_MasterSlave(false, false, false);
            //wire up wpf tables to wfd tables:
            TABLE_SlaveValues.Child = table_MasterSlave;
            // PreviewKeyDown runs before the hosted grid sees the key, so marking Backspace
            // handled stops it there.
            TABLE_SlaveValues.PreviewKeyDown += (sender, args) =>
            {
                if (args.Key == Key.Back)
                {
                    args.Handled = true;
                }
            };
        }

        #endregion CONSTRUCTOR

        #region Public Methods
        public void SetValues(List<double> masterSubs, List<double> slaveValues)
        {
            _ControllerMasterSlaveTable.SetValues(masterSubs, slaveValues);
        }
        /// <summary>
        /// Errors from the table, such as an unparsable cell, are shown in a dialog and reported as
        /// false; master and slave may already hold rows read before the error.
        /// </summary>
        public bool FillMasterSlaveFromTable(List<double> master, List<double> slave)
        {
            try
            {
                _ControllerMasterSlaveTable.FillMasterSlaveFromTable(master, slave);
                return true;
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ControllerData.ToolNameL, ex.Message);
                return false;
            }
        }

        public void ClearTable()
        {
            _ControllerMasterSlaveTable.ClearTable();
        }

        public int GetNumberOfRows()
        {
            return _ControllerMasterSlaveTable.GetNumberOfRows();
        }
        #endregion Public Methods

    }
}
