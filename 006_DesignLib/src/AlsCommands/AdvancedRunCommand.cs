/*
 * Starts an advanced tuning run through the view model, enabled when required performance is off
 * or all limit wrappers are valid; it sets the search intensity from the chosen index first.
 */
using System;
using System.Windows.Input;
using DesignLib.ViewModels;

namespace DesignLib.AlsCommands
{
    internal class AdvancedRunCommand : ICommand
    {
        private readonly ALS_ViewModel _ALS_ViewModel;

        public AdvancedRunCommand(ALS_ViewModel alsViewModel)
        {
            _ALS_ViewModel = alsViewModel;
        }

        /// <summary>
        /// Tied to CommandManager.RequerySuggested, so WPF re-evaluates CanExecute on its own input
        /// and focus changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // With RequiredPerfChecked off, the run is always allowed; otherwise the GM, PM,
            // CLPGMax and CLPGMin wrappers must all be valid.
            return !_ALS_ViewModel.RequiredPerfChecked || ((_ALS_ViewModel.GMWrapper.IsValid) &&
                   (_ALS_ViewModel.PMWrapper.IsValid)
                   && (_ALS_ViewModel.CLPGMaxWrapper.IsValid) && (_ALS_ViewModel.CLPGMinWrapper.IsValid));
        }

        public void Execute(object parameter)
        {
            _ALS_ViewModel.InHouseCost = ""; // Enable Calculate Performance Cost buttons
            // Index 0 gives factor 1.
            _ALS_ViewModel.SearchIntensityFactor = _ALS_ViewModel.AdvancedSearchIntensityIndex + 1; // lower value for smaller search space
            _ALS_ViewModel.RunAdvancedOptimization();
        }
    }
}
