/*
 * Chooses whether one axis is shown in the multi-axis views and, in the motions view, whether it
 * moves point to point (0) or by jogging (1). The choice is kept in the settings under the
 * host's prefix.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GeneralServices;
using SyvaZo.Services;

namespace MotionLib.MultiAxes
{
    public class AxisSelector : UserControl
    {
        /// <summary>
        /// Axis index and whether it is now shown.
        /// </summary>
        public Action<int, bool> IsShowChangedEvent { get; set; }
        /// <summary>
        /// Axis index and the motion type (0 point to point, 1 jogging).
        /// </summary>
        public Action<int, int> MotionTypeChangedEvent { get; set; }

        private readonly CheckBox _CheckShow = new CheckBox { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(2) };
        private readonly ComboBox _ComboType = new ComboBox { Margin = new Thickness(2), Width = 60 };
        private bool _IsQuiet;

        /// <summary>
        /// The axis letter: the last letter of the control's name (Selector_A).
        /// </summary>
        public string Axis => string.IsNullOrEmpty(Name) ? "" : Name.Substring(Name.Length - 1);
        private int AxisIdx => Axis.ToAxisIdx();

        /// <summary>
        /// The name the machine setup gives the axis; shown beside the check box instead of the letter.
        /// </summary>
        public string Alias
        {
            get => _Alias;
            set { _Alias = value; _CheckShow.Content = string.IsNullOrEmpty(value) ? Axis : value; }
        }
        private string _Alias;

        public bool IsShow => _CheckShow.IsChecked == true;
        public int MotionType => _ComboType.SelectedIndex;

        public bool IsShowMotionTypeCombo
        {
            set => _ComboType.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        public AxisSelector()
        {
            _ComboType.Items.Add("PTP");
            _ComboType.Items.Add("Jog");
            _ComboType.SelectedIndex = 0;

            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(_CheckShow);
            panel.Children.Add(_ComboType);
            Content = panel;

            Loaded += (s, e) => _CheckShow.Content = string.IsNullOrEmpty(_Alias) ? Axis : _Alias;
            _CheckShow.Checked += (s, e) => RaiseIsShowChanged();
            _CheckShow.Unchecked += (s, e) => RaiseIsShowChanged();
            _ComboType.SelectionChanged += (s, e) =>
            {
                if (!_IsQuiet)
                    MotionTypeChangedEvent?.Invoke(AxisIdx, MotionType);
            };
        }

        /// <summary>
        /// Shows the axis; with notify false the host is not told, as it shows the axis itself.
        /// </summary>
        public void ForceShow(bool notify)
        {
            _IsQuiet = !notify;
            _CheckShow.IsChecked = true;
            _IsQuiet = false;
        }

        public void ForceNotShow()
        {
            _CheckShow.IsChecked = false;
        }

        /// <summary>
        /// Axes beyond the controller's number of axes are hidden and cannot be chosen.
        /// </summary>
        public void LoadFromSettings(int numberOfAxes, string prefix)
        {
            bool exists = AxisIdx < numberOfAxes;
            Visibility = exists ? Visibility.Visible : Visibility.Collapsed;

            _IsQuiet = true;
            _ComboType.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(prefix + "MotionType" + Axis, 0) == 1 ? 1 : 0;
            _IsQuiet = false;
            _CheckShow.IsChecked = exists && SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(prefix + "Show" + Axis, false);
        }

        public void SaveToSettings(string prefix)
        {
            SettingsHandler.Instance.SetSettingsData(prefix + "Show" + Axis, IsShow.ToString());
            SettingsHandler.Instance.SetSettingsData(prefix + "MotionType" + Axis, MotionType.ToString());
        }

        private void RaiseIsShowChanged()
        {
            if (!_IsQuiet)
                IsShowChangedEvent?.Invoke(AxisIdx, IsShow);
        }
    }
}
