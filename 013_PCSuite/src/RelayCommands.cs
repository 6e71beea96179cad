/*
 * Four WPF commands bound by the tester page's buttons, each forwarding Execute to one file action
 * on the Tester it was built with. CanExecuteChanged is tied to CommandManager.RequerySuggested,
 * so WPF asks CanExecute again after input and focus changes rather than on an explicit signal.
 */
using System;
using System.Windows.Input;

namespace PCSuite
{
    class CommandNew : ICommand
    {
        private readonly Tester _Tester;
        public CommandNew(Tester tester)
        {
            _Tester = tester;
        }
        public event EventHandler CanExecuteChanged
        {
            // Handlers go to the global requery event; nothing here raises it directly.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _Tester.New();
        }
    }
    class CommandLoad : ICommand
    {
        private readonly Tester _Tester;
        public CommandLoad(Tester tester)
        {
            _Tester = tester;
        }
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _Tester.Load();
        }
    }
    class CommandSave : ICommand
    {
        private readonly Tester _Tester;
        public CommandSave(Tester tester)
        {
            _Tester = tester;
        }
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // Enabled only while the path box holds a file path, set by a load or a Save As; after
            // New or a failed load it is empty, so only Save As works.
            return _Tester.TBOX_TestFile.Text.Length > 0;
        }

        public void Execute(object parameter)
        {
            _Tester.Save();
        }
    }
    class CommandSaveAs : ICommand
    {
        private readonly Tester _Tester;
        public CommandSaveAs(Tester tester)
        {
            _Tester = tester;
        }
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // Always available; the run tab falls back to it when Save is not.
            return true;
        }

        public void Execute(object parameter)
        {
            _Tester.SaveAs();
        }
    }
}
