/*
 * Lets the view remove ModelVM's selected factor. The command is enabled only while a factor is
 * selected and that factor is not the Gain factor. WPF's CommandManager re-queries it on input.
 */
using System;
using System.Windows.Input;
using DesignIdentCommon.ViewModels;

namespace DesignIdentCommon.ModelCommands
{
    internal class RemoveFactorCommand : ICommand
    {
        private readonly ModelVM _ModelVM;
        public RemoveFactorCommand(ModelVM modelVM)
        {
            _ModelVM = modelVM;
        }
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// Returns false with no selection, so Execute is never offered without one.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            if (_ModelVM.SelectedFactor == null)
            {
                return false;
            }
            return _ModelVM.SelectedFactor.Type != ModelComponents.FactorType.Gain;
        }

        public void Execute(object parameter)
        {
            _ModelVM.RemoveSelectedFactor();
        }
    }
}
