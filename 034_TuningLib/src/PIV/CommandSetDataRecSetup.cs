/*
 * An ICommand that asks a PIV_Handler to set up gantry data recording. Any exception it throws is
 * shown in a modal dialog titled with the failure. The command can always execute, and its
 * CanExecuteChanged follows WPF's CommandManager.RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace TuningLib.PIV
{
    internal class CommandSetDataRecSetup : ICommand
    {
        private readonly PIV_Handler _Handler;

        public CommandSetDataRecSetup(PIV_Handler handler)
        {
            _Handler = handler;
        }

        //-

        #region ICommand Members+

        public bool CanExecute(object parameter)
        {
            return true;
        }

        //-

        public event EventHandler CanExecuteChanged
        {
            // Subscribers hook onto the global requery event, so WPF re-checks CanExecute whenever
            // it requeries commands.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        //-

        public void Execute(object parameter)
        {
            try
            {
                _Handler.SetGantryDataRecSetup();
            }
            catch (Exception ex)
            {
                // Only the exception message is shown, and the exception does not propagate past
                // Execute.
                PCSuiteControls.ModalDialogHandler.Instance.Show("Gantry data recording setup failed", ex.Message);
            }
        }

        #endregion ICommand Members-
    }
}
