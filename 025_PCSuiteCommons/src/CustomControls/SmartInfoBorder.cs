/*
 * A border around a read-only value box that can frame it by the validity of its number.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCSuiteCommons.CustomControls
{
    /// <summary>
    /// A border around a read-only value box. With ShowValidity it frames the value: green while
    /// the box holds a number, red while it holds anything else.
    /// </summary>
    public class SmartInfoBorder : Border
    {
        public static readonly DependencyProperty ShowValidityProperty =
            DependencyProperty.Register("ShowValidity", typeof(bool), typeof(SmartInfoBorder),
                new PropertyMetadata(false, (d, e) => ((SmartInfoBorder)d).UpdateValidity()));

        public bool ShowValidity
        {
            get => (bool)GetValue(ShowValidityProperty);
            set => SetValue(ShowValidityProperty, value);
        }

        private TextBox _Box;

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            if (_Box != null) _Box.TextChanged -= OnBoxTextChanged;
            _Box = Child as TextBox;
            if (_Box != null) _Box.TextChanged += OnBoxTextChanged;
            UpdateValidity();
        }

        private void OnBoxTextChanged(object sender, TextChangedEventArgs e) => UpdateValidity();

        private void UpdateValidity()
        {
            if (!ShowValidity || _Box == null)
            {
                BorderThickness = new Thickness(0);
                return;
            }

            BorderThickness = new Thickness(1);
            BorderBrush = NumbersHelper.TryParseDisplayDouble(_Box.Text, out _) ? Commons.CLR_GreenDark : Commons.CLR_RedDark;
        }
    }
}
