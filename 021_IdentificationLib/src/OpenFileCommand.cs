/*
 * WPF command that opens a file by invoking the model's OnFileOpen callback, doing nothing when
 * none is set; it is always enabled.
 */
using System;
using System.Windows.Input;

namespace IdentificationLib
{
  internal class OpenFileCommand : ICommand
  {
    private readonly ManageModel _ManageModel;

    public OpenFileCommand(ManageModel manageModel)
    {
      _ManageModel = manageModel;
    }

    /// <summary>
    /// Forwarded to CommandManager.RequerySuggested so that WPF decides when CanExecute is asked
    /// again.
    /// </summary>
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
      _ManageModel.OnFileOpen?.Invoke();
    }
  }
}
