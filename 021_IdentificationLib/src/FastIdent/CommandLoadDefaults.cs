/*
 * WPF command that restores the fast identification setup model to its default values. It is
 * always enabled, and its enable state is requeried through CommandManager.
 */
using System;
using System.Windows.Input;

namespace IdentificationLib.FastIdent
{
    class CommandLoadDefaults : ICommand
    {
        public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }        

        private readonly FastIdentSetupM _FISM;
        public CommandLoadDefaults(FastIdentSetupM fism) { _FISM = fism; }
        public bool CanExecute(object parameter) { return true; }
        public void Execute(object parameter)
        {
            _FISM.LoadDefaultValues();
        }
    }
}
