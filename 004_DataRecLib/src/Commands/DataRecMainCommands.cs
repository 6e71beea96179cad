/*
 * Wraps each button action of the data recording screens in a WPF ICommand. Every concrete class
 * passes a lambda, and sometimes a guard, to the base constructor, which stores them and calls
 * them from Execute and CanExecute. Most commands act on GeneralDataVM or its GeneralDataM; a few
 * take the model or a chart view model directly. These classes never push enablement themselves:
 * WPF asks again whenever CommandManager suggests a requery.
 */
using System;
using System.Windows.Input;
using DataRecLib.Models;
using DataRecLib.ViewModels;

namespace DataRecLib.Commands
{
    /// <summary>
    /// A command of the data recording screens that runs one action of its model or view model.
    /// </summary>
    internal abstract class DataRecActionCommand : ICommand
    {
        private readonly Action<object> _Execute;
        private readonly Func<bool> _CanExecute;

        /// <summary>
        /// Handlers go to CommandManager.RequerySuggested rather than being kept here, so WPF
        /// re-queries CanExecute after input or focus changes and no class here needs to raise the
        /// event.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        protected DataRecActionCommand(Action<object> execute, Func<bool> canExecute = null)
        {
            _Execute = execute;
            _CanExecute = canExecute;
        }

        /// <summary>
        /// Without a guard the command is always enabled; the parameter is ignored both here and by
        /// the guard.
        /// </summary>
        public bool CanExecute(object parameter) => _CanExecute?.Invoke() ?? true;

        /// <summary>
        /// The parameter is passed through unchanged; only DataRecMainAddCommand reads it.
        /// </summary>
        public void Execute(object parameter) => _Execute(parameter);
    }

    /// <summary>
    /// The parameter is the target chart's index.
    /// </summary>
    internal class DataRecMainAddCommand : DataRecActionCommand
    {
        /// <summary>
        /// The parameter is turned into text and parsed as an int, so a CommandParameter of "1"
        /// adds to chart 1; a null parameter throws NullReferenceException and non-numeric text
        /// throws FormatException.
        /// </summary>
        public DataRecMainAddCommand(GeneralDataVM vm) : base(p => vm.AddVector(int.Parse(p.ToString())), vm.CanAddVector) { }
    }

    internal class DataRecMainUpdateCommand : DataRecActionCommand
    {
        public DataRecMainUpdateCommand(GeneralDataVM vm) : base(_ => vm.Update(), vm.CanUpdate) { }
    }

    internal class DataRecMainRemoveCommand : DataRecActionCommand
    {
        public DataRecMainRemoveCommand(GeneralDataVM vm) : base(_ => vm.Remove(), vm.CanRemove) { }
    }

    internal class DataRecMainSetToCurrAxisCommand : DataRecActionCommand
    {
        /// <summary>
        /// SetToCurrAxis and the load, save and browse commands below have no guard, so they stay
        /// enabled.
        /// </summary>
        public DataRecMainSetToCurrAxisCommand(GeneralDataVM vm) : base(_ => vm.SetToCurrAxis()) { }
    }

    internal class DataRecMainLoadCommand : DataRecActionCommand
    {
        public DataRecMainLoadCommand(GeneralDataVM vm) : base(_ => vm.LoadFromXML()) { }
    }

    internal class DataRecMainLoadDefaultsCommand : DataRecActionCommand
    {
        public DataRecMainLoadDefaultsCommand(GeneralDataVM vm) : base(_ => vm.LoadDefaults()) { }
    }

    internal class DataRecMainSaveAsCommand : DataRecActionCommand
    {
        public DataRecMainSaveAsCommand(GeneralDataVM vm) : base(_ => vm.SaveAsToXML()) { }
    }

    internal class DataRecMainReadFromControllerCommand : DataRecActionCommand
    {
        /// <summary>
        /// This command passes true to ReadFromController, while
        /// AdvancedTriggersReadFromControllerCommand passes false to the same model method.
        /// </summary>
        public DataRecMainReadFromControllerCommand(GeneralDataVM vm) : base(_ => vm.GeneralDataM.ReadFromController(true)) { }
    }

    internal class DataRecMainBrowseReferenceCommand : DataRecActionCommand
    {
        public DataRecMainBrowseReferenceCommand(GeneralDataVM vm) : base(_ => vm.BrowseForReferenceFile()) { }
    }

    /// <summary>
    /// The last recording becomes the reference.
    /// </summary>
    internal class ReferenceSetToCurrentCommand : DataRecActionCommand
    {
        public ReferenceSetToCurrentCommand(GeneralDataVM vm) : base(_ => vm.GeneralDataM.UseLastAsReference = true) { }
    }

    /// <summary>
    /// Shows the trigger view that fits the number of triggers when the view is loaded.
    /// </summary>
    internal class TriggerDataViewLoadedCommand : DataRecActionCommand
    {
        public TriggerDataViewLoadedCommand(GeneralDataVM vm) : base(_ => vm.GeneralDataM.AdvancedTriggersModel.UpdateDescription()) { }
    }

    internal class TriggerApplyBuiltInCommand : DataRecActionCommand
    {
        public TriggerApplyBuiltInCommand(GeneralDataVM vm) : base(_ => vm.GeneralDataM.ApplyBuiltInTemplate()) { }
    }

    internal class AdvancedTriggersBtnCommand : DataRecActionCommand
    {
        /// <summary>
        /// These two take the GeneralDataM itself rather than a view model.
        /// </summary>
        public AdvancedTriggersBtnCommand(GeneralDataM model) : base(_ => model.OpenAdvancedTriggers()) { }
    }

    internal class AdvancedTriggersReadFromControllerCommand : DataRecActionCommand
    {
        public AdvancedTriggersReadFromControllerCommand(GeneralDataM model) : base(_ => model.ReadFromController(false)) { }
    }

    internal class DataRecVectorsChartGotFocusCommand : DataRecActionCommand
    {
        /// <summary>
        /// Does nothing while no handler is attached to ChartGotFocus.
        /// </summary>
        public DataRecVectorsChartGotFocusCommand(DataRecVectorsChartViewModel vm) : base(_ => vm.ChartGotFocus?.Invoke()) { }
    }
}
