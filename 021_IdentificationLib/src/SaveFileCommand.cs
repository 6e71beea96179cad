/*
 * WPF command that saves through the model's OnFileSave callback and is enabled only while the
 * model has a file path.
 */
using System;
using System.Windows.Input;

namespace IdentificationLib
{
  internal class SaveFileCommand : ICommand
  {
    private readonly ManageModel _ManageModel;

    public SaveFileCommand(ManageModel manageModel)
    {
      _ManageModel = manageModel;
    }

    public event EventHandler CanExecuteChanged
    {
      add { CommandManager.RequerySuggested += value; }
      remove { CommandManager.RequerySuggested -= value; }
    }

    /// <summary>
    /// A null or empty FilePath disables Save. WPF asks again on RequerySuggested, for example
    /// after a path is set.
    /// </summary>
    public bool CanExecute(object parameter)
    {
      return !String.IsNullOrEmpty(_ManageModel.FilePath);
    }

    public void Execute(object parameter)
    {
      _ManageModel.OnFileSave?.Invoke();
    }
  }
}
