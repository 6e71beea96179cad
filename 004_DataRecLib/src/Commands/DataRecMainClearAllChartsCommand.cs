/*
 * Clears all charts of the main data recorder model after the user confirms in a Yes/Cancel
 * dialog; nothing happens on Cancel.
 */
using DataRecLib.Models;
using DataRecLib.ViewModels;
using PCSuiteControls;
using System;
using System.Windows.Input;
using MultiLang = QualaTix.Local;

namespace DataRecLib.Commands
{
    internal class DataRecMainClearAllChartsCommand : ICommand
    {
        /// <summary>
        /// Subscriptions go to CommandManager.RequerySuggested, so WPF requeries on its own
        /// schedule, though CanExecute always returns true.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        private readonly GeneralDataVM _DataRecMainViewModel;

        public DataRecMainClearAllChartsCommand(GeneralDataVM dataRecMainViewModel)
        {
            _DataRecMainViewModel = dataRecMainViewModel;
        }

        public bool CanExecute(object parameter) => true;  

        public void Execute(object parameter)
        {
            if (ModalDialogHandler.Instance.Show(GeneralDataM.DataRecStr, MultiLang.DataRecMainClearAllChartsCommand_ConfirmClearAll, EDialogTheme.Orange, MultiLang.Yes, MultiLang.Cancel))
                _DataRecMainViewModel.GeneralDataM.ClearAllCharts(false);           
        }
    }
}
