/*
 * Four ICommand wrappers bind the tester's New, Load, Save and Save As actions to the matching
 * internal methods on the Tester instance passed in at construction. Each forwards
 * CanExecuteChanged to CommandManager.RequerySuggested, so WPF re-evaluates CanExecute on its own
 * requery cycle rather than on an explicit notification from the tester.
 */
using QualaTix;
using System.Windows;
using System.Windows.Input;
using PCSuiteControls;
using GeneralServices;

namespace PCSuite
{
    internal class CommandNew : ICommand
    {
        private readonly Tester _Tester;

        public CommandNew(Tester tester)
        {
            _Tester = tester;
        }      
        
        #region ICommand members

        /// <summary>
        /// Subscribing here adds the handler to the static RequerySuggested event, so bound
        /// controls refresh their enabled state when WPF detects input or focus changes.
        /// </summary>
        public event System.EventHandler CanExecuteChanged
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
            _Tester.New();
        }

        #endregion

    }

    internal class CommandLoad : ICommand
    {
        private readonly Tester _Tester;

        public CommandLoad(Tester tester)
        {
            _Tester = tester;
        }

        #region ICommand members

        public event System.EventHandler CanExecuteChanged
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
            _Tester.Load();
        }

        #endregion

    }

    internal class CommandSave : ICommand
    {
        private readonly Tester _Tester;

        public CommandSave(Tester tester)
        {
            _Tester = tester;
        }
        
        #region ICommand members

        public event System.EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// Save is allowed only once the file path text box holds a path. An empty path, as left by
        /// a new test or a failed load, leaves only Save As usable, and the run-tab check in Tester
        /// relies on this.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _Tester.TBOX_TestFile.Text.Length > 0;
        }

        public void Execute(object parameter)
        {
            _Tester.Save();
        }

        #endregion
    }

    internal class CommandSaveAs : ICommand
    {
        private readonly Tester _Tester;

        public CommandSaveAs(Tester tester)
        {
            _Tester = tester;
        }
        
        #region ICommand members

        public event System.EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// Always allowed, because Save As asks for a path itself.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _Tester.SaveAs();
        }

        #endregion
    }
}
