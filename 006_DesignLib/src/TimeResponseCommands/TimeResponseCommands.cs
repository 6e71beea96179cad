/*
 * The time-response settings' commands: each hands its action to the TimeResponsePrefVM that
 * created it.
 */
using System;
using System.Windows.Input;
using DesignLib.ViewModels;

namespace DesignLib.TimeResponseCommands
{
    /// <summary>
    /// Holds the view model that every command forwards to. CanExecute is true unless a subclass
    /// overrides it.
    /// </summary>
    internal abstract class TimeResponseCommandBase : ICommand
    {
        protected readonly TimeResponsePrefVM _VM;

        protected TimeResponseCommandBase(TimeResponsePrefVM vm)
        {
            _VM = vm;
        }

        /// <summary>
        /// Forwarding to CommandManager.RequerySuggested lets WPF re-query CanExecute on its own
        /// input events. Because of that, buttons follow changes such as IsUIValid without the view
        /// model raising anything.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Virtual so that a command gated on state, such as RecalculateGraphCommand, can override
        /// it while the others stay always enabled.
        /// </summary>
        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        public abstract void Execute(object parameter);
    }

    internal class BrowseCommand : TimeResponseCommandBase
    {
        public BrowseCommand(TimeResponsePrefVM vm) : base(vm) { }

        public override void Execute(object parameter)
        {
            _VM.BrowseForArbitraryFile();
        }
    }

    internal class LoadFactoryDefaultsCommand : TimeResponseCommandBase
    {
        public LoadFactoryDefaultsCommand(TimeResponsePrefVM vm) : base(vm) { }

        public override void Execute(object parameter)
        {
            _VM.SetFactoryDefaults();
        }
    }

    internal class RecalculateGraphCommand : TimeResponseCommandBase
    {
        public RecalculateGraphCommand(TimeResponsePrefVM vm) : base(vm) { }

        /// <summary>
        /// A simulation runs only on valid settings.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            // This is re-evaluated on each CommandManager requery, so a control bound to the
            // command stays disabled while the settings are invalid.
            return _VM.IsUIValid;
        }

        public override void Execute(object parameter)
        {
            _VM.RecalculateGraph();
        }
    }

    internal class ViewUnloadedCommand : TimeResponseCommandBase
    {
        public ViewUnloadedCommand(TimeResponsePrefVM vm) : base(vm) { }

        public override void Execute(object parameter)
        {
            _VM.ViewUnloaded();
        }
    }
}
