/*
 * Binds a view action to ModelTabVM.SetActualMinMaxFreq. The command is always enabled and is
 * re-queried through WPF's CommandManager.
 */
using System;
using System.Windows.Input;
using DesignIdentCommon.ViewModels;

namespace DesignIdentCommon.ModelCommands
{
    internal class SetActualMinMaxFreqCommand : ICommand
    {
        private readonly ModelTabVM _ModelVM;
        public SetActualMinMaxFreqCommand(ModelTabVM modelVM)
        {
            _ModelVM = modelVM;
        }
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// Returns true regardless of state, so the button is always available.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _ModelVM.SetActualMinMaxFreq();
        }
    }
}
