using System;
using System.Windows.Controls;
using PCSuiteCommons;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// A helper class for PCSuite's Floating Windows, handles their Active Axis Combo Box
    /// </summary>
    internal class FloatingAxis
    {
        /// <summary>
        /// Shows the axis postfix text set on connect; emptied by Clear.
        /// </summary>
        private readonly Label _AxisLabel;
        private readonly TextBlock _AxisLetter;
        private readonly ComboBox _AxisCombo;
        private readonly Action<string> _AxisChanged;
        
        private string _PCSuiteAxis;
        private bool _ActiveAxisUsed;
        
        public string WindowAxis { get; private set; }

        /// <param name="axisLetter"> Must be a <see cref="TextBlock"/> </param>
        /// <param name="axisLabel"> Must be a <see cref="Label"/> </param>
        /// <param name="axisCombo"> Must be a <see cref="ComboBox"/> </param>
        /// <param name="onAxisChanged"> The action to make when a new item is chosen or the current PCSuite axis changes (when Active is chosen) </param>
        public FloatingAxis(TextBlock axisLetter, Label axisLabel, ComboBox axisCombo, Action<string> onAxisChanged)
        {
            _AxisLabel   = axisLabel;
            _AxisLetter  = axisLetter;
            _AxisCombo   = axisCombo;
            _AxisChanged = onAxisChanged;
            // Any selection change, including those made by Connect and by Items.Clear, goes
            // through WindowAxisChanged.
            axisCombo.SelectionChanged += (sender, args) => WindowAxisChanged();
        }
        
        public void Connect(string pcSuiteAxis)
        {
            _PCSuiteAxis = pcSuiteAxis;

            // Rebuilding the items fires SelectionChanged, which is ignored while nothing is
            // selected (index -1).
            _AxisLabel.Content            = GeneralServices.AxisHelper.AxisPostfix;
            // With a single axis the combo is hidden, but it is still filled so index 0 keeps
            // following the active axis.
            _AxisCombo.Visibility         = SyvaZo.CommAPIWrapper.IdentityContainer.NumberOfAxes == 1 ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
            _AxisCombo.Items.Clear();
            _AxisCombo.Items.Add($"Active{GeneralServices.AxisHelper.AxisPostfix}");
            
            for (int i = 0; i < SyvaZo.CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
            {
                _AxisCombo.Items.Add(NumbersHelper.ToAxisStr(i));
            }

            // Index 0 is always the "Active" entry; fall back to it when Active was in use or the
            // remembered axis no longer exists, e.g. after connecting to a controller with fewer
            // axes.
            if (_ActiveAxisUsed || !_AxisCombo.Items.Contains(WindowAxis))
            {
                _AxisCombo.SelectedIndex = 0;
            }
            else
            {
                _AxisCombo.SelectedItem = WindowAxis;
            }
        }

        /// <summary>
        /// To be called when the window's selected axis is/should be changed
        /// </summary>
        public void WindowAxisChanged()
        {
            // Clearing the items sets the index to -1; treat that as no choice rather than a
            // change.
            if (_AxisCombo.SelectedIndex == -1)
                return;
            
            // Remembered so that later PCSuiteAxisChanged calls are followed only while Active is
            // chosen.
            _ActiveAxisUsed = _AxisCombo.SelectedIndex == 0;
            SetAxisAndInvoke(_ActiveAxisUsed ? _PCSuiteAxis : (string)_AxisCombo.SelectedItem);
        }

        /// <summary>
        /// To be called when <see cref="SyvaZo.CommAPIWrapper.ActiveAxisChanged"/> gets called only when <see cref="_ActiveAxisUsed"/> is
        /// </summary>
        /// <param name="newAxis"> The new axis to be set </param>
        public void PCSuiteAxisChanged(string newAxis)
        {
            // Always stored, even when a fixed axis is chosen, so choosing Active later picks up
            // the current axis.
            _PCSuiteAxis = newAxis;
            if (_ActiveAxisUsed)
                SetAxisAndInvoke(_PCSuiteAxis);
        }

        /// <summary>
        /// Clears out the contents displaying the current axis
        /// </summary>
        public void Clear()
        {
            _AxisLetter.Text    = "";
            _AxisLabel.Content  = "";
            _AxisCombo.Items.Clear();
        }

        /// <summary>
        /// Single place where the shown letter, WindowAxis and the callback are kept in step.
        /// </summary>
        private void SetAxisAndInvoke(string axis)
        {
            WindowAxis         = axis;
            _AxisLetter.Text   = axis;
            _AxisChanged?.Invoke(axis);
        }
    }
}
