/*
 * Binds a UI action to ManagementLineM.Remove. It is always enabled, ignores its parameter, and
 * lets WPF's CommandManager decide when bound controls re-query CanExecute.
 */
using System;
using System.Windows.Input;

namespace DesignIdentCommon.Models
{
   internal class RemoveCommand : ICommand
   {
      private readonly ManagementLineM _LineM;

      public RemoveCommand(ManagementLineM lineM)
      {
         _LineM = lineM;
      }

      public event EventHandler CanExecuteChanged
      {
         add => CommandManager.RequerySuggested += value;
         remove => CommandManager.RequerySuggested -= value;
      }

      public bool CanExecute(object parameter)
      {
         return true;
      }

      public void Execute(object parameter)
      {
         _LineM.Remove();
      }
   }
}
