/*
 * The two small commands of the block dialogs and the status strip. EditFuncCommand toggles an
 * editor model between viewing and editing (when editing is enabled) and tells the owner through
 * EditStateChanged. EditOrTuneCommand switches the status strip between edit and tune mode.
 */
using System;
using System.Windows.Input;
using DrawControl.BlockDialogWindows.SpecialAreas;

namespace DrawControl.Commands
{
    public class EditFuncCommand : ICommand
    {
        private readonly EditFuncModel _Model;

        public EditFuncCommand(EditFuncModel model)
        {
            _Model = model;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => _Model.EditEnabled;

        public void Execute(object parameter)
        {
            _Model.IsEditingExpression = !_Model.IsEditingExpression;
            _Model.EditStateChanged?.Invoke();
        }
    }

    public class EditOrTuneCommand : ICommand
    {
        private readonly DCStatuses _Statuses;

        public EditOrTuneCommand(DCStatuses statuses)
        {
            _Statuses = statuses;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _Statuses.SetEditOrTune();
    }
}
