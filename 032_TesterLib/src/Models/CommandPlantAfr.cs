/*
 * Two WPF commands act on one RefPlantModel. The first lets the user pick a frequency-response or
 * Excel file and hands the chosen path to ReadAndSetAfrFile. The second shows plant plots and is
 * enabled only while PlantIdx is zero or more. Both pass CanExecuteChanged through to
 * CommandManager.RequerySuggested, so WPF re-queries CanExecute on its own schedule.
 */
using System;
using System.Windows.Input;
using GeneralServices;

namespace TesterLib.Models
{
    public class CommandBrowseAfr : ICommand
    {
        private readonly RefPlantModel _RPM;

        public CommandBrowseAfr(RefPlantModel rpm)
        {
            _RPM = rpm;
        }

        #region ICommand Implemenation

        // Ensure the command source is queried each time.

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
            // Whatever GetFileOpen returns, including the result of a cancelled dialog, goes
            // straight to ReadAndSetAfrFile with no check here.
            _RPM.ReadAndSetAfrFile(BrowseDlgHelper.GetFileOpen("Frequency Response File|*.afr|Excel file|*.xls", _RPM.GraphParent + "_AFR_StartDirectory"), -1, -1);
        }

        #endregion // ICommand Implemenation
    }

    public class CommandShowPlant : ICommand
    {
        private readonly RefPlantModel _RPM;

        public CommandShowPlant(RefPlantModel rpm)
        {
            _RPM = rpm;
        }

        #region ICommand Implemenation

        // Ensure the command source is queried each time.

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter)
        {
            // Because CanExecuteChanged is tied to RequerySuggested, a change in PlantIdx shows in
            // a bound control only when WPF next requeries.
            return _RPM.PlantIdx >= 0;
        }

        public void Execute(object parameter)
        {
            // Only a parameter whose string form is exactly "Ref" passes true. Any other value,
            // including null, passes false.
            _RPM.ShowPlants(parameter?.ToString() == "Ref");
        }

        #endregion // ICommand Implemenation
    }
}
