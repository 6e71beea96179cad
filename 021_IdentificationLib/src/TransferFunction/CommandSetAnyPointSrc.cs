/*
 * WPF command that calls SelectAnyPointInputOutput on the transfer-function model. CanExecute is
 * always true, so the forwarding of CanExecuteChanged to CommandManager.RequerySuggested never
 * changes its enabled state.
 */
using System;
using System.Windows.Input;

namespace IdentificationLib.TransferFunction
{
    internal class CommandSetAnyPointSrc : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        private readonly TransferFuncModel _TFuncModel;

        public CommandSetAnyPointSrc(TransferFuncModel tFuncModel)
        {
            _TFuncModel = tFuncModel;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _TFuncModel.SelectAnyPointInputOutput();
        }
    }
}
