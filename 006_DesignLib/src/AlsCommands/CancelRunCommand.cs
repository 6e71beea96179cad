/*
 * Asks the view model to cancel the current tuning run; the command stays disabled once a cancel
 * or halt has been requested, so it is not issued twice.
 */
using System;
using System.Windows.Input;
using DesignLib.ViewModels;

namespace DesignLib.AlsCommands
{
    internal class CancelRunCommand : ICommand
    {
        private readonly ALS_ViewModel _ALS_ViewModel;

        public CancelRunCommand(ALS_ViewModel alsViewModel)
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
            return !_ALS_ViewModel.CancelRequested && !_ALS_ViewModel.HaltRequested;
        }

        public void Execute(object parameter)
        {
            _ALS_ViewModel.CancelALSRunIfNeed();
        }
    }
}
