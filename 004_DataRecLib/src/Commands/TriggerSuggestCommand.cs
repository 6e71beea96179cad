using System;
using System.Windows.Input;
using DataRecLib.ViewModels;

namespace DataRecLib.Commands
{
    /// <summary>
    /// Represents the trigger suggest command.
    /// </summary>
    /// <seealso cref="System.Windows.Input.ICommand" />
    internal class TriggerSuggestCommand : ICommand
    {
        /// <summary>
        /// The data rec main view model
        /// </summary>
        private readonly GeneralDataVM _DataRecMainViewModel;
        /// <summary>
        /// The trigger unique ID
        /// </summary>
        private readonly int _TriggerID;

        /// <summary>
        /// Routing through CommandManager.RequerySuggested makes WPF re-query CanExecute on input
        /// changes; that event holds handlers weakly, so a subscriber may stop being notified once
        /// it is collected.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public TriggerSuggestCommand(GeneralDataVM dataRecMainViewModel, int triggerID)
        {
            _DataRecMainViewModel = dataRecMainViewModel;
            _TriggerID = triggerID;
        }

        public bool CanExecute(object parameter)
        {
            // Always enabled; the trigger ID is not validated here.
            return true;
        }

        public void Execute(object parameter)
        {
            // Parameter is ignored; the trigger is fixed at construction, so each trigger needs
            // its own command instance.
            _DataRecMainViewModel.GeneralDataM.AdvancedTriggersModel.SuggestTrigger(_TriggerID);
        }
    }
}
