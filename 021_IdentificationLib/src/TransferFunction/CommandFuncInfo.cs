/*
 * WPF command that calls ShowFuncInfo on the transfer-function model and is enabled only while
 * SelectedTFM has a diagram. CanExecuteChanged is forwarded to CommandManager.RequerySuggested, so
 * WPF re-checks that state whenever it requeries commands.
 */
using System;
using System.Windows.Input;

namespace IdentificationLib.TransferFunction
{
    internal class CommandFuncInfo : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        private readonly TransferFuncModel _TFuncModel;

        public CommandFuncInfo(TransferFuncModel tFuncModel)
        {
            _TFuncModel = tFuncModel;
        }

        public bool CanExecute(object parameter)
        {
            return _TFuncModel.SelectedTFM.HasDiagram;
        }

        public void Execute(object parameter)
        {
            _TFuncModel.ShowFuncInfo();
        }
    }
}
