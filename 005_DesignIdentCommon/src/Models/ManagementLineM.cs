/*
 * Row model for one measured line in the management table. It holds the line's identifier and
 * quality figures, and forwards every change of IsShow, together with the row's identifier, to the
 * callback given at construction.
 */
using System;
using System.ComponentModel;

namespace DesignIdentCommon.Models
{
    public class ManagementLineM : INotifyPropertyChanged
    {
        private readonly Action<int, bool> OnChecked;  // OnChecked(lineId, isChecked)
        private bool _isShow;

        public ManagementLineM(Action<int, bool> onChecked)
        {
            OnChecked = onChecked;
        }

        public bool IsShow
        {
            get => _isShow;
            // There is no equality check, so every assignment, even of the same value, raises the
            // IsShow change and runs the callback again. LineIdentifier is read at call time, so
            // it must be set before IsShow.
            set
            {
                _isShow = value;
                OnPropertyChanged("IsShow");
                OnChecked(LineIdentifier, value);
            }
        }

        public int LineIdentifier { get; set; }

        /// <summary>
        /// Returns the line to the charts.
        /// </summary>
        public void Add() => IsShow = true;

        /// <summary>
        /// Takes the line off the charts.
        /// </summary>
        public void Remove() => IsShow = false;
        public double MaxHarmonicsQuality { get; set; }
        public double FreqForMaxHarmonicsQuality { get; set; }
        public double MaxNoiseQuality { get; set; }
        public double FreqForMaxNoiseQuality { get; set; }


        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
