/*
 * Wraps ConfigMotor's database creation as a WPF command that is enabled only while the new
 * database name box holds text, with re-query tied to CommandManager.RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace PCSuite.Wizards.Config
{
    internal class CommandCreateDB : ICommand
    {
        private readonly ConfigMotor _ConfigMotor;

        public CommandCreateDB(ConfigMotor configMotor)
        {
            _ConfigMotor = configMotor;
        }

        #region ICommand Implementation

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _ConfigMotor.TBOX_NewDBName.Text.Length > 0;
        }

        public void Execute(object parameter)
        {
            _ConfigMotor.CreateNewDB();
        }

        #endregion ICommand Implementation
    }
}
