/*
 * The estimated current-loop bandwidth shown on the current page, with its tooltip; the chart
 * viewer's estimate reaches it through SetEstimatedBW.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TuningLib.Current
{
    /// <summary>
    /// The setters are private, so SetEstimatedBW is the only way to change either value, and each
    /// change notifies bound views.
    /// </summary>
    public class MeasuredBW_Model : INotifyPropertyChanged
    {
        private string _EstimatedBW = "";
        private string _ToolTip = "";

        public event PropertyChangedEventHandler PropertyChanged;

        public string EstimatedBW
        {
            get => _EstimatedBW;
            private set { _EstimatedBW = value; OnPropertyChanged(); }
        }

        public string ToolTip
        {
            get => _ToolTip;
            private set { _ToolTip = value; OnPropertyChanged(); }
        }

        public void SetEstimatedBW(string result, string tooltip = "")
        {
            // Null becomes empty, so bindings never see null, and both properties notify even when
            // the value is unchanged.
            EstimatedBW = result ?? "";
            ToolTip = tooltip ?? "";
        }

        /// <summary>
        /// CallerMemberName supplies the calling property's name.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string name = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
