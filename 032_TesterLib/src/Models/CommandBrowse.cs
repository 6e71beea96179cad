/*
 * WPF command that calls Browse on the BrowseFileModel given at construction each time it
 * executes. It is always enabled. Its CanExecuteChanged subscriptions are passed on to
 * CommandManager.RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace TesterLib.Models
{
    class CommandBrowse : ICommand
    {
        private readonly BrowseFileModel _BrowseFileModel;

        public CommandBrowse(BrowseFileModel browseFileModel)
        {
            _BrowseFileModel = browseFileModel;
        }

        #region ICommand Implemenation

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// Always returning true means a control bound to this command is never disabled by it.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _BrowseFileModel.Browse();
        }

        #endregion // ICommand Implemenation
    }
}
