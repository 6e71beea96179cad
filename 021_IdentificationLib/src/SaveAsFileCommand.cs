using System;
using System.Windows.Input;

namespace IdentificationLib
{
  /// <summary>
  /// Save As has the same path requirement as Save.
  /// </summary>
  internal class SaveAsFileCommand : ICommand
  {
    private readonly ManageModel _ManageModel;

    public SaveAsFileCommand(ManageModel manageModel)
    {
      _ManageModel = manageModel;
    }

    public event EventHandler CanExecuteChanged
    {
      add { CommandManager.RequerySuggested += value; }
      remove { CommandManager.RequerySuggested -= value; }
    }

    public bool CanExecute(object parameter)
    {
      return !String.IsNullOrEmpty(_ManageModel.FilePath);
    }

    public void Execute(object parameter)
    {
      _ManageModel.OnFileSaveAs?.Invoke();
    }
  }
}
