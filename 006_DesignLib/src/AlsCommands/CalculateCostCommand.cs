/*
 * Computes the cost of the current design through the view model, enabled only while the GM, PM,
 * CLPGMax and CLPGMin wrappers are all valid, whatever the required-performance setting.
 */
using System;
using System.Windows.Input;
using DesignLib.ViewModels;

namespace DesignLib.AlsCommands
{
    internal class CalculateCostCommand : ICommand
    {
        private readonly ALS_ViewModel _ALS_ViewModel;

        public CalculateCostCommand(ALS_ViewModel alsViewModel)
        {
            _ALS_ViewModel = alsViewModel;
        }

        /// <summary>
        /// Tied to CommandManager.RequerySuggested, so WPF re-evaluates CanExecute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return (_ALS_ViewModel.GMWrapper.IsValid) &&(_ALS_ViewModel.PMWrapper.IsValid) && (_ALS_ViewModel.CLPGMaxWrapper.IsValid)
                   && (_ALS_ViewModel.CLPGMinWrapper.IsValid);
        }

        public void Execute(object parameter)
        {
            _ALS_ViewModel.CalculateCurrentCost();
        }
    }
}
