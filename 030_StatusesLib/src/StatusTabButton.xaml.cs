/*
 * View of one status tab button (StatusTabButtonVM): the group name with its notification count,
 * coloured by status, with a border on the active tab. A click reports TabIdx through TabClicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace StatusesLib
{
    public partial class StatusTabButton : UserControl
    {
        private StatusTabButtonVM _VM;

        public Action<int> TabClicked { get; set; }

        public string GroupName
        {
            get => _VM.GroupName;
            set => _VM.GroupName = value;
        }

        /// <summary>
        /// The view model holds the index fixed, so a new index gets a new view model.
        /// </summary>
        public int TabIdx
        {
            get => _VM.TabIdx;
            set => SetVM(_VM.GroupName, value);
        }

        public int NumOfNotifications
        {
            get => _VM.NumOfNotifications;
            set => _VM.NumOfNotifications = value;
        }

        public Brush StatusColor
        {
            get => _VM.StatusColor;
            set => _VM.StatusColor = value;
        }

        public Visibility ActiveBorderVisibility
        {
            get => _VM.ActiveBorderVisibility;
            set => _VM.ActiveBorderVisibility = value;
        }

        public StatusTabButton()
        {
            InitializeComponent();
            SetVM("", 0);
        }

        private void SetVM(string groupName, int tabIdx)
        {
            _VM = new StatusTabButtonVM(groupName, tabIdx, idx => TabClicked?.Invoke(idx));
            DataContext = _VM;
        }
    }
}
