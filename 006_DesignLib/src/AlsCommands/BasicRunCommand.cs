/*
 * Starts a basic tuning run for the selected bandwidth through the view model, setting the search
 * intensity from the chosen index first.
 */
using System;
using System.Windows.Input;
using DesignLib.ViewModels;

namespace DesignLib.AlsCommands
{
    internal class BasicRunCommand : ICommand
    {
        private readonly ALS_ViewModel _ALS_ViewModel;

        public BasicRunCommand(ALS_ViewModel alsViewModel)
        {
            _ALS_ViewModel = alsViewModel;
        }

        /// <summary>
        /// Tied to CommandManager.RequerySuggested, so WPF re-evaluates CanExecute when input
        /// changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // A zero or negative selected bandwidth disables the run.
            return _ALS_ViewModel.BasicSelectedBW > 0;
        }

        public void Execute(object parameter)
        {
            _ALS_ViewModel.InHouseCost = ""; // Enable Calculate Performance Cost buttons
            // Index 0 gives factor 1.
            _ALS_ViewModel.SearchIntensityFactor = _ALS_ViewModel.BasicSearchIntensityIndex + 1; // lower value for smaller search space
            _ALS_ViewModel.RunBasicOptimization();
        }
    }
}
