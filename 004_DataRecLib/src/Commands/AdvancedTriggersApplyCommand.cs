/*
 * WPF command behind the advanced-triggers Apply action. It asks the shared model's trigger
 * settings to validate themselves. On success it refreshes their description and closes the
 * trigger window; otherwise it shows the returned message in an error dialog and leaves the window
 * open.
 */
using System;
using System.Windows.Input;

using DataRecLib.Models;

using PCSuiteControls;

namespace DataRecLib.Commands
{
    internal class AdvancedTriggersApplyCommand : ICommand
    {
        private readonly GeneralDataM _DataRecMainModel;

        /// <summary>
        /// Forwards subscriptions to CommandManager.RequerySuggested, so WPF re-queries on its own
        /// schedule; CanExecute always returns true, so this only satisfies the interface.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public AdvancedTriggersApplyCommand(GeneralDataM dataRecMainViewModel)
        {
            _DataRecMainModel = dataRecMainViewModel;
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            string message = _DataRecMainModel.AdvancedTriggersModel.IsConfigValid();

            // A null or empty message from IsConfigValid means the configuration passed; the
            // description is updated before the window closes.
            if (string.IsNullOrEmpty(message))
            {
                _DataRecMainModel.AdvancedTriggersModel.UpdateDescription();
                _DataRecMainModel.AdvancedTriggersWindow.Close();
                return;
            }

            ModalDialogHandler.Instance.Show("Advanced Triggers", message, EDialogTheme.Error);
        }
    }
}
