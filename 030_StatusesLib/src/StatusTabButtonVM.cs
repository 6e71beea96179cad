/*
 * View model for one status tab button. It exposes a group name, a notification count, a colour
 * and the active-border visibility. Clicking reports TabIdx back through the callback given to the
 * constructor. The colour shown stays gray until there are notifications, and the last requested
 * colour is kept so it can be applied later.
 */
using System;
using System.Windows;
using System.Windows.Media;
using GeneralServices;

namespace StatusesLib
{
    public class StatusTabButtonVM : ViewModelBase
    {
        private static readonly Brush _DefaultColor = Brushes.Gray;
        private string _groupName;
        private Visibility _activeBorderVisibility = Visibility.Hidden;
        private int _numOfNotifications;
        private Brush _statusColor;
        /// <summary>
        /// Holds the last colour set on StatusColor, even while gray is shown.
        /// </summary>
        private Brush _pendingColor;

        public int TabIdx { get; }

        public System.Windows.Input.ICommand ClickCommand { get; }

        public string GroupName
        {
            get => _groupName;
            set => SetProperty(ref _groupName, value, nameof(GroupName));
        }

        public int NumOfNotifications
        {
            get => _numOfNotifications;
            set
            {
                SetProperty(ref _numOfNotifications, value, nameof(NumOfNotifications));
                // Reapplies the requested colour after a count change. For example, Red set at
                // count 0 shows gray, count 2 then shows red, and count 0 shows gray again.
                StatusColor = _pendingColor;
            }
        }

        public Brush StatusColor
        {
            get => _statusColor;
            set
            {
                _pendingColor = value;
                // _pendingColor is stored before the check, so a colour set while the count is 0
                // is not lost.
                SetProperty(ref _statusColor, NumOfNotifications > 0 ? value : _DefaultColor, nameof(StatusColor));
            }
        }

        public Visibility ActiveBorderVisibility
        {
            get => _activeBorderVisibility;
            set => SetProperty(ref _activeBorderVisibility, value, nameof(ActiveBorderVisibility));
        }

        public StatusTabButtonVM(string groupName, int tabIdx, Action<int> tabClicked)
        {
            _groupName = groupName;
            _statusColor = _DefaultColor;
            _pendingColor = _DefaultColor;
            TabIdx = tabIdx;
            // The callback gets the index that was fixed at construction.
            ClickCommand = new RelayCommand(_ => { tabClicked(TabIdx); });
        }
    }
}
