/*
 * Binds a UI action to ManagementLineM.Add. Like RemoveCommand, it is always enabled, ignores its
 * command parameter, and relies on CommandManager.RequerySuggested for re-query notices.
 */
using System;
using System.Windows.Input;
using DesignIdentCommon.Models;

namespace DesignIdentCommon.Models
{
   internal class AddCommand : ICommand
   {
      private readonly ManagementLineM _LineM;

      public AddCommand(ManagementLineM lineM)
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
         _LineM.Add();
      }
   }
}
