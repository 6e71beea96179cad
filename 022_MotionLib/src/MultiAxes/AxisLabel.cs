/*
 * The column header of one axis in the multi-axis views: the axis name (or its alias) and a
 * mark for the active axis. A click on an inactive label asks the host to make that axis the
 * active one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MotionLib.MultiAxes
{
    public class AxisLabel : UserControl
    {
        public Action<string> RequestAxisChange { get; set; }

        private readonly Button _Button = new Button { Margin = new Thickness(1), Padding = new Thickness(2) };
        private string _Axis;
        private string _AxisStr = "";
        private string _CustomLabel;
        private bool _IsActive;

        /// <summary>
        /// The axis letter; until it is set, the last letter of the control's name (Label_A).
        /// </summary>
        public string Axis
        {
            get => _Axis ?? (string.IsNullOrEmpty(Name) ? "" : Name.Substring(Name.Length - 1));
            set { _Axis = value; UpdateText(); }
        }

        /// <summary>
        /// Postfix shown after the axis letter (the axis-name style of the connected controller).
        /// </summary>
        public string AxisStr { get => _AxisStr; set { _AxisStr = value ?? ""; UpdateText(); } }

        /// <summary>
        /// An alias shown instead of the axis name; empty shows the axis name.
        /// </summary>
        public string CustomLabel { get => _CustomLabel; set { _CustomLabel = value; UpdateText(); } }

        public double NormalWidth { get => Width; set => Width = value; }

        public AxisLabel()
        {
            Content = _Button;
            _Button.Click += (s, e) =>
            {
                if (!_IsActive)
                    RequestAxisChange?.Invoke(Axis);
            };
            Loaded += (s, e) => UpdateText();
        }

        public void SetIsActive(bool isActive, bool isShowMotionButtons = false)
        {
            _IsActive = isActive;
            _Button.FontWeight = isActive ? FontWeights.Bold : FontWeights.Normal;
            _Button.Background = isActive ? Brushes.LightSkyBlue : Brushes.Transparent;
            _Button.ToolTip = isActive ? null : $"Make axis {Axis} the active axis";
        }

        private void UpdateText()
        {
            _Button.Content = string.IsNullOrEmpty(_CustomLabel) ? $"Axis {Axis}{_AxisStr}" : _CustomLabel;
        }
    }
}
