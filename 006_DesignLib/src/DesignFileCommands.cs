/*
 * The design file commands that Design_Management binds (the same pattern as the identification
 * page's file commands): Open is always enabled; Reload, Save and Save As need a loaded file.
 */
using System;
using System.Windows.Input;

namespace DesignLib
{
    /// <summary>
    /// Shared base: by default a command is enabled only while Design_Management holds a non-empty
    /// FilePath.
    /// </summary>
    internal abstract class DesignFileCommandBase : ICommand
    {
        protected readonly Design_Management _ManageModel;

        protected DesignFileCommandBase(Design_Management manageModel)
        {
            _ManageModel = manageModel;
        }

        /// <summary>
        /// Hooked to CommandManager.RequerySuggested, so WPF re-asks CanExecute on its own requery.
        /// No event has to be raised when FilePath changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public virtual bool CanExecute(object parameter)
        {
            return !string.IsNullOrEmpty(_ManageModel.FilePath);
        }

        public abstract void Execute(object parameter);
    }

    internal class OpenFileCommand : DesignFileCommandBase
    {
        public OpenFileCommand(Design_Management manageModel) : base(manageModel) { }

        /// <summary>
        /// Open overrides the path check because it is how the first file gets loaded.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            _ManageModel.OpenFile();
        }
    }

    internal class ReloadFileCommand : DesignFileCommandBase
    {
        public ReloadFileCommand(Design_Management manageModel) : base(manageModel) { }

        /// <summary>
        /// Reload passes the current path to the same loader that Open and LoadDesignFile use.
        /// </summary>
        public override void Execute(object parameter)
        {
            _ManageModel.LoadPlantOrDesignFile(_ManageModel.FilePath);
        }
    }

    internal class SaveFileCommand : DesignFileCommandBase
    {
        public SaveFileCommand(Design_Management manageModel) : base(manageModel) { }

        public override void Execute(object parameter)
        {
            _ManageModel.SaveDesignFile();
        }
    }

    internal class SaveAsFileCommand : DesignFileCommandBase
    {
        public SaveAsFileCommand(Design_Management manageModel) : base(manageModel) { }

        public override void Execute(object parameter)
        {
            _ManageModel.SaveAsFile();
        }
    }
}
