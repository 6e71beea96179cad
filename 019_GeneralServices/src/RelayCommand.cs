/*
 * ICommand that hands execution and its enabled check to supplied delegates; with no check, the
 * command is always enabled.
 */
using System;
using System.Windows.Input;

namespace GeneralServices
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _Execute;
        private readonly Predicate<object> _CanExecute;

        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to CommandManager.RequerySuggested, so WPF re-queries
            // CanExecute when it suggests a requery or after
            // CommandManager.InvalidateRequerySuggested.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            _Execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _CanExecute = canExecute;
        }

        public bool CanExecute(object parameter)
            => _CanExecute?.Invoke(parameter) ?? true;

        public void Execute(object parameter)
            => _Execute(parameter);
    }
}
