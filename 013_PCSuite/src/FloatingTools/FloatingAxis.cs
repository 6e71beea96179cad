/*
 * Tracks which axis a floating window shows: either the suite's active axis or a fixed axis picked
 * in the combo. Combo item 0 is the active-axis entry, and items 1 onward are the controller's
 * axes. Every change of the chosen axis updates the axis letter and calls the window's callback.
 * Clear keeps WindowAxis and the follow-active choice, so the next Connect can restore the
 * selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using static SyvaZo.CommAPIWrapper;
using SyvaZo.Services;

namespace PCSuite.FloatingTools
{
    internal class FloatingAxis
    {
        private readonly Label _AxisLabel;
        private readonly TextBlock _AxisLetter;
        private readonly ComboBox _AxisCombo;
        private readonly Action<string> _AxisChanged;
        private string _PCSuiteAxis;
        public string WindowAxis { get; private set; }
        /// <summary>
        /// True while combo item 0 is selected. Only then are changes of the suite axis passed on.
        /// </summary>
        private bool _ActiveAxisUsed = false;

        public FloatingAxis(TextBlock axisLetter, Label axisLabel, ComboBox axisCombo, Action<string> onAxisChanged = null)
        {
            _AxisLabel = axisLabel;
            _AxisLetter = axisLetter;
            _AxisCombo = axisCombo;
            _AxisChanged = onAxisChanged;

            axisCombo.SelectionChanged += (o, args) => WindowAxisChanged();
        }

        public void Connect(string pcSuiteAxis)
        {
            _PCSuiteAxis = pcSuiteAxis;
            _AxisLabel.Content = GeneralServices.AxisHelper.AxisPostfix;

            // With a single axis the combo is hidden but still filled, so the selection logic runs
            // the same way.
            _AxisCombo.Visibility = IdentityContainer.NumberOfAxes == 1 ? Visibility.Hidden : Visibility.Visible;
            _AxisCombo.Items.Clear();

            _AxisCombo.Items.Add("Active" + GeneralServices.AxisHelper.AxisPostfix);
            for (var i = 0; i < IdentityContainer.NumberOfAxes; i++)
            {
                _AxisCombo.Items.Add(SyvaZoAxisHelper.ToAxisStr(i));
            }

            // On the first connect WindowAxis is null and not in the list, so the active-axis
            // entry is chosen. Later connects reselect a fixed axis if it still exists.
            if (_ActiveAxisUsed || !_AxisCombo.Items.Contains(WindowAxis))
                _AxisCombo.SelectedIndex = 0;
            else
                _AxisCombo.SelectedItem = WindowAxis;
        }

        public void WindowAxisChanged()
        {
            // Clearing the items raises a change with index -1, which is ignored.
            if (_AxisCombo.SelectedIndex == -1)
                return;

            _ActiveAxisUsed = _AxisCombo.SelectedIndex == 0;

            SetAxisAndInvoke(_ActiveAxisUsed ? _PCSuiteAxis : (string)_AxisCombo.SelectedItem);
        }

        public void PCSuiteAxisChanged(string newAxis)
        {
            _PCSuiteAxis = newAxis;

            if (_ActiveAxisUsed)
                SetAxisAndInvoke(_PCSuiteAxis);
        }

        public void Clear()
        {
            _AxisLetter.Text = "";
            _AxisLabel.Content = "";
            _AxisCombo.Items.Clear();
        }

        private void SetAxisAndInvoke(string axis)
        {
            WindowAxis = axis;
            _AxisLetter.Text = axis;
            _AxisChanged?.Invoke(axis);
        }
    }
}
