/*
 * Holds one axis's availability flag and start position for the UI. The position is kept both as
 * display text and as a parsed int. Only a change in the parsed number marks the model as edited.
 */
using PCSuiteCommons;
using System.ComponentModel;

namespace TesterLib.Models
{
    public class AxisModelT : INotifyPropertyChanged
    {
        public bool DataChanged { get; set; }

        public char Axis { get; }

        private bool _IsAvailable;
        public bool IsAvailable
        {
            get => _IsAvailable;
            set
            {
                _IsAvailable = value;
                OnPropertyChanged(nameof(IsAvailable));
            }
        }

        private string _StartLocation;
        public string StartLocation
        {
            get => _StartLocation;
            set
            {
                _StartLocation = value;
                OnPropertyChanged(nameof(StartLocation));

                // DataChanged is raised only when the parsed number differs from StartLocationInt,
                // so text that parses to the same value counts as no edit; the int is updated
                // either way.
                NumbersHelper.TryParseDisplayInt(value, out int val);
                if (StartLocationInt != val)
                {
                    DataChanged = true;
                }

                StartLocationInt = val;
            }
        }

        public int StartLocationInt { get; set; }

        public AxisModelT(char axis)
        {
            Axis = axis;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
