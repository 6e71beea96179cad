using System;
using System.Windows.Input;

namespace TuningLib.Current
{
    /// <summary>
    /// Starts the closed-loop current command. It is always executable.
    /// </summary>
    internal class CommandApplyCurrent : ICommand
    {
        private readonly CurrentHandler _Handler;

        public CommandApplyCurrent(CurrentHandler handler)
        {
            _Handler = handler;
        }

        public bool CanExecute(object parameter) => true;

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public void Execute(object parameter) => _Handler.ApplyCurrCommand();
    }

    /// <summary>
    /// Stops the closed-loop current command; open loop is left as it is. It is always executable.
    /// </summary>
    internal class CommandDisableCommand : ICommand
    {
        private readonly CurrentHandler _Handler;

        public CommandDisableCommand(CurrentHandler handler)
        {
            _Handler = handler;
        }

        public bool CanExecute(object parameter) => true;

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public void Execute(object parameter) => _Handler.DisableCommand(false);
    }

    /// <summary>
    /// Starts the open-loop current command. It is always executable.
    /// </summary>
    internal class CommandApplyCurrentOL : ICommand
    {
        private readonly CurrentHandler _Handler;

        public CommandApplyCurrentOL(CurrentHandler handler)
        {
            _Handler = handler;
        }

        public bool CanExecute(object parameter) => true;

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public void Execute(object parameter) => _Handler.ApplyCurrCommandOL();
    }

    /// <summary>
    /// Stops the open-loop current command and turns open loop off. It is always executable.
    /// </summary>
    internal class CommandDisableOLCommand : ICommand
    {
        private readonly CurrentHandler _Handler;

        public CommandDisableOLCommand(CurrentHandler handler)
        {
            _Handler = handler;
        }

        public bool CanExecute(object parameter) => true;

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public void Execute(object parameter) => _Handler.DisableCommand(true);
    }

    /// <summary>
    /// Switches the motor off. It is always executable.
    /// </summary>
    internal class CommandMotorOff : ICommand
    {
        private readonly CurrentHandler _Handler;

        public CommandMotorOff(CurrentHandler handler)
        {
            _Handler = handler;
        }

        public bool CanExecute(object parameter) => true;

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public void Execute(object parameter) => _Handler.CurrentTuning.MotorOff();
    }

    /// <summary>
    /// Switches the motor on. It is always executable.
    /// </summary>
    internal class CommandMotorOn : ICommand
    {
        private readonly CurrentHandler _Handler;

        public CommandMotorOn(CurrentHandler handler)
        {
            _Handler = handler;
        }

        public bool CanExecute(object parameter) => true;

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public void Execute(object parameter) => _Handler.CurrentTuning.MotorOn();
    }
}
