/*
 * Backs an axis selector. Connect fills the list with one entry per controller axis, each the axis
 * letter plus AxisHelper.AxisPostfix, and selects the requested axis or else the first one.
 * Selection is tracked by index, and a valid change calls AxisSelectionChangedEvent.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PCSuite.HelperClasses
{
    public class AxisComboBoxM : INotifyPropertyChanged
    {
        private int _SelectedAxisIndex;

        public Action AxisSelectionChangedEvent { get; set; }
        public ObservableCollection<string> AxisLettersList { get;} = new ObservableCollection<string>();
        /// <summary>
        /// Returns the first character of the selected entry, or "" when the index is out of range,
        /// e.g. -1 or an empty list.
        /// </summary>
        public string AxisLetter
        {
            get
            {
                if (_SelectedAxisIndex >= 0 && _SelectedAxisIndex < AxisLettersList.Count)
                {
                    return AxisLettersList[_SelectedAxisIndex].Substring(0, 1);
                }
                return "";
            }
        }
        /// <summary>
        /// Values past the end are ignored. Negative values are stored and raised but do not call
        /// AxisSelectionChangedEvent.
        /// </summary>
        public int SelectedAxisIndex
        {
            get=> _SelectedAxisIndex;
            set
            {
                if (value >= AxisLettersList.Count)
                {
                    return;
                }
                _SelectedAxisIndex = value; OnPropertyChanged(nameof(SelectedAxisIndex));
                if (_SelectedAxisIndex >= 0)
                {
                    AxisSelectionChangedEvent?.Invoke();
                }
            }
        }

        public void Connect(string defaultAxis)
        {
            AxisLettersList.Clear();
            string pf = AxisHelper.AxisPostfix;
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
            {
                AxisLettersList.Add($"{SyvaZoAxisHelper.ToAxis(i)}{pf}");
            }
            int pos = AxisLettersList.IndexOf(defaultAxis + pf);
            // With no axes, index 0 is past the end and is ignored, so the previous index stays.
            SelectedAxisIndex = (pos >= 0 && pos < AxisLettersList.Count) ? pos : 0;
        }
        public void Disconnect()
        {
            AxisLettersList.Clear();
        }


        /// <summary>
        /// An axis that is not in the list is ignored and the selection stays.
        /// </summary>
        public void SetAxis(string axis)
        {
            int pos = AxisLettersList.IndexOf(axis + AxisHelper.AxisPostfix);
            if (pos >= 0)
            {
                SelectedAxisIndex = pos;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
