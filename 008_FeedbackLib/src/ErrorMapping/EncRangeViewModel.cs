/*
 * Holds one encoder row's enabled flag, its range need and its range start, and raises
 * PropertyChanged from each setter so bound controls refresh.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace FeedbackLib.ErrorMapping
{
    public class EncRangeViewModel: INotifyPropertyChanged
    {
        /// <summary>
        /// The EncodersViewModel constructor adds its handler here; the handler runs after every
        /// RangeFrom write, and is skipped only while the property is still null.
        /// </summary>
        public Action OnRangeModified { get; set; }
        #region - Fields -
        bool _Enabled;
        bool _NeedRange;
        int _RangeFrom;
        #endregion

        #region - Properties -
        public bool Enabled
        {
            get { return _Enabled; }
            set 
            { 
                _Enabled = value;
                OnPropertyChanged("Enabled");
            }
        }
        public bool NeedRange
        {
            get { return _NeedRange; }
            set 
            { 
                _NeedRange = value;
                OnPropertyChanged("NeedRange");
            }
        }
        public int RangeFrom
        {
            get { return _RangeFrom; }
            set 
            { 
                // There is no equality check, so writing the same value still notifies and calls
                // OnRangeModified; the notification always comes before the callback.
                _RangeFrom = value;
                OnPropertyChanged("RangeFrom");
                if (OnRangeModified != null)
                    OnRangeModified();
            }
        }
        /// <summary>
        /// Plain auto-property; changing it raises no PropertyChanged.
        /// </summary>
        public bool InvertChecked { get; set; }
        /// <summary>
        /// Moves the range by a page; the host sets it, its parameter is the direction ("-1" or "1").
        /// </summary>
        public ICommand FlipCommand { get; set; }
        #endregion
        #region - Events -
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region - Private methods -
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
