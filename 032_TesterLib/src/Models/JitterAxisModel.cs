/*
 * Holds one axis's jitter test choice: whether it can be tested, whether it is selected and its
 * maximum allowed jitter. Edits to the selection or limit mark the model changed; availability
 * changes alone do not.
 */
using System.ComponentModel;

namespace TesterLib.Models
{
    public class JitterAxisModel : INotifyPropertyChanged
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

                // Making the axis unavailable also unchecks it, which sets DataChanged; making it
                // available again leaves IsChecked false.
                if (!value)
                {
                    IsChecked = false;
                }
            }
        }

        private bool _IsChecked;
        public bool IsChecked
        {
            get => _IsChecked;
            set
            {
                DataChanged = true;
                _IsChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        private int _MaxJitter;
        public int MaxJitter
        {
            get => _MaxJitter;
            set
            {
                // No range check is applied; any int is stored.
                DataChanged = true;
                _MaxJitter = value;
                OnPropertyChanged(nameof(MaxJitter));
            }
        }

        public JitterAxisModel(char axis)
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
