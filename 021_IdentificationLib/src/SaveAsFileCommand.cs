/*
 * WPF command that forwards Save As to the model's OnFileSaveAs callback, doing nothing when none
 * is set.
 */
using System;
using System.Windows.Input;

namespace IdentificationLib
{
  /// <summary>
  /// Save As is always available, since it chooses the path itself.
  /// </summary>
  internal class SaveAsFileCommand : ICommand
  {
    private readonly ManageModel _ManageModel;

    public SaveAsFileCommand(ManageModel manageModel)
    {
      _ManageModel = manageModel;
    }

    /// <summary>
    /// Subscribers are attached to CommandManager.RequerySuggested, so WPF decides when
    /// availability is checked again.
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
      _ManageModel.OnFileSaveAs?.Invoke();
    }
  }
}
