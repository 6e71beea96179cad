/*
 * Holds two display strings from the controller, internal CPU load and scheme execution time. Each
 * assignment raises PropertyChanged and records the value in that metric's tooltip history.
 * History is collected only while the communication wrapper reports a connection, and a
 * non-numeric value clears that metric's history.
 */
namespace DrawControl.Models
{
    using PCSuiteCommons;
    using System.ComponentModel;

    public class TimingPerformanceM : INotifyPropertyChanged
    {
        private string _IntCPULoad;
        private string _SchemeExecTime;

        public static string IntCPULoadTooltip { get { return QualaTix.Local.TimingPerformanceM_IntCPULoadTooltip; } }


        public string IntCPULoad
        {
            get
            {
                return _IntCPULoad;
            }
            set
            {
                _IntCPULoad = value;
                AddValToHistory(IntCPULoadHistoryData, value);
                OnPropertyChanged(nameof(IntCPULoad));
            }
        }
        public string SchemeExecTime
        {
            get
            {
                return _SchemeExecTime;
            }
            set
            {
                _SchemeExecTime = value;
                AddValToHistory(SchemeExecTimeHistoryData, value);
                OnPropertyChanged(nameof(SchemeExecTime));
            }
        }
        public string SchemeExecTimeTooltip { get; set; }
        public Charter.TooltipHistoryData IntCPULoadHistoryData = new Charter.TooltipHistoryData();
        public Charter.TooltipHistoryData SchemeExecTimeHistoryData = new Charter.TooltipHistoryData();

        /// <summary>
        /// Empties both tooltip histories; the displayed strings keep their last values.
        /// </summary>
        public void ClearHistories()
        {
            IntCPULoadHistoryData.Clear();
            SchemeExecTimeHistoryData.Clear();
        }

        /// <summary>
        /// Records newVal in historyData only when it parses as a display double.
        /// </summary>
        private void AddValToHistory(Charter.TooltipHistoryData historyData, string newVal)
        {
            // While disconnected, the new string is still stored and announced by the setter, but
            // nothing is recorded.
            if (!SyvaZo.CommAPIWrapper.Instance.IsConnected)
            {
                return;
            }
            // NaN bounds are set to the extreme double values before any value is added.
            if (double.IsNaN(historyData.MinValue))
            {
                historyData.MinValue = double.MaxValue;
            }
            if (double.IsNaN(historyData.MaxValue))
            {
                historyData.MaxValue = double.MinValue;
            }
            if (NumbersHelper.TryParseDisplayDouble(newVal, out double dVal))
            {
                historyData.AddValue(dVal);
            }
            else
            {
                // A value that fails to parse, such as a placeholder string, clears an existing
                // history, so the series starts over with the next numeric value.
                if (!historyData.IsEmpty())
                {
                    historyData.Clear();
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
