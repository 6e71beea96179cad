/*
 * A command that calls ConfigMotor.CreateNewDB. It is enabled only while TBOX_NewDBName holds
 * text.
 */
using System;
using System.Windows.Input;

namespace PCSuite.Wizards.Config
{
    class CommandCreateDB:ICommand
    {
        private readonly ConfigMotor _ConfigMotor;

        public CommandCreateDB(ConfigMotor configMotor)
        {
            _ConfigMotor = configMotor;
        }

        /// <summary>
        /// Forwarding to RequerySuggested lets WPF re-evaluate CanExecute on input events without
        /// this class raising anything itself.
        /// </summary>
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
    }
}
