/*
 * Command that can always run. When executed it calls the PostProcessChanged callback of the
 * shared IdentCommonM, if one is set, and ignores its parameter.
 */
using DesignIdentCommon;
using System;
using System.Windows.Input;

namespace IdentificationLib
{
    class CommandPostProcess : ICommand
    {
        private readonly IdentCommonM _IdentCommonM;

        public CommandPostProcess(IdentCommonM identCommonM)
        {
            _IdentCommonM = identCommonM;
        }

        /// <summary>
        /// Subscribers are attached to CommandManager.RequerySuggested, so WPF rechecks CanExecute
        /// during its own requery passes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _IdentCommonM.PostProcessChanged?.Invoke();
        }
    }
}
