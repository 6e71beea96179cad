/*
 * The editor tabs' close command: closes the tab's file through EditorContainer.CloseTab, which
 * asks about unsaved changes first.
 */
using System;
using System.Windows.Input;

namespace IdeLib
{
    internal class CommandCloseTab : ICommand
    {
        private readonly EditorContainer _Container;

        public CommandCloseTab(EditorContainer container)
        {
            _Container = container;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => parameter is FileData;

        public void Execute(object parameter) => _Container.CloseTab((FileData)parameter);
    }
}
