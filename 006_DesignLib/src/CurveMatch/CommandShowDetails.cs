using System;
using System.Windows.Input;

namespace DesignLib.CurveMatch
{
    class CommandShowDetails : ICommand
    {
        private readonly TuneQualityReportModel _TuneQualityReport;

        public CommandShowDetails(TuneQualityReportModel tuneQualityReport)
        {
            _TuneQualityReport = tuneQualityReport;
        }

        public event EventHandler CanExecuteChanged
        {
            // This is a hack to forward events to WPF's CommandManager.
            // Calls to Execute() and CanExecute() are initiated by the use of our
            // Commands and are passed back to the View.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => _TuneQualityReport != null;

        public void Execute(object parameter) => _TuneQualityReport.ShowDetailsDlg();
    }
}
