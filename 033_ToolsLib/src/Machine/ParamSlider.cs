/*
 * Lets the user set one axis parameter of the controller with a slider whose 0 to 100 position is
 * a percent of an allowed maximum. That maximum is a limit parameter read from the controller
 * times the panel data's MaxPercent. RefreshActuals starts a chain of replies: the limit read ends
 * in GotMax, which then reads the parameter, and GotParam places the slider. Moving the slider
 * only updates the shown value. The parameter is written in counts when the left mouse button is
 * released or when SliderValue is set. SetProps must run first, since the reads and writes use its
 * axis and parameter names.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices.MUI_Units;

namespace ToolsLib.Machine
{
    /// <summary>
    /// A slider that sets one controller parameter (Speed, Accel) as a percent of its limit
    /// parameter (MaxVel, MaxAcc) scaled by the admin's MaxPercent; shows the value in user units.
    /// </summary>
    public class ParamSlider : UserControl
    {
        /// <summary>
        /// The slider position is read as a percent; GotParam clamps a read value to this top.
        /// </summary>
        public const int SliderMax = 100;

        private readonly TextBlock _Label = new TextBlock { Margin = new Thickness(2), MinWidth = 60, VerticalAlignment = VerticalAlignment.Center };
        private readonly Slider _Slider = new Slider { Margin = new Thickness(2), MinWidth = 150, Minimum = 0, Maximum = SliderMax, VerticalAlignment = VerticalAlignment.Center };
        private readonly TextBlock _Value = new TextBlock { Margin = new Thickness(2), MinWidth = 80, VerticalAlignment = VerticalAlignment.Center };
        private readonly APISendWrapper _GetMax = new APISendWrapper(true);
        private readonly APISendWrapper _GetParam = new APISendWrapper(true);
        private readonly APISendWrapper _SetParam = new APISendWrapper(true);

        private string _Axis, _Param, _MaxParam;
        private MUI_ParamData _Data;
        private double _MaxValue;
        private bool _IgnoreSlider;

        public ParamSlider()
        {
            // The label and value dock to the sides and are added before the slider, so the
            // slider, as the DockPanel's last child, fills the space between them.
            var panel = new DockPanel();
            DockPanel.SetDock(_Label, Dock.Left);
            DockPanel.SetDock(_Value, Dock.Right);
            panel.Children.Add(_Label);
            panel.Children.Add(_Value);
            panel.Children.Add(_Slider);
            Content = panel;

            _GetMax.ServiceEndedEvent += GotMax;
            _GetParam.ServiceEndedEvent += GotParam;
            _Slider.ValueChanged += (s, e) => ShowValue();
            _Slider.PreviewMouseLeftButtonUp += (s, e) => SendValue();
        }

        public double SliderMin
        {
            get => _Slider.Minimum;
            set => _Slider.Minimum = value;
        }

        /// <summary>Percent of the allowed maximum; setting it writes the parameter to the controller.</summary>
        public double SliderValue
        {
            get => _Slider.Value;
            set
            {
                _Slider.Value = value;
                SendValue();
            }
        }

        /// <summary>The allowed maximum in counts: the limit parameter times the admin's percent.</summary>
        private double AllowedMax => _MaxValue * (_Data?.MaxPercent ?? MUI_ParamData.MaxRange) / 100.0;

        /// <summary>
        /// data must not be null, as its Units are read here; ShowValue and AllowedMax later use
        /// its Factor, DecPlacesStr and MaxPercent.
        /// </summary>
        public void SetProps(string axis, string param, string maxParam, MUI_ParamData data)
        {
            _Axis = axis;
            _Param = param;
            _MaxParam = maxParam;
            _Data = data;
            _Label.Text = $"{param} [{data.Units}]";
        }

        /// <summary>Reads the limit and the parameter from the controller and places the slider.</summary>
        public void RefreshActuals()
        {
            if (string.IsNullOrEmpty(_Param))
                return;
            _GetMax.SendMessage(_Axis, _MaxParam);
        }

        private void GotMax(object sender, SyvaZoEventArgs e)
        {
            // A reply that fails to parse leaves the limit at 0, so AllowedMax is 0: GotParam then
            // puts the slider at 0 and SendValue writes nothing.
            double.TryParse(e.MsgReceived, NumberStyles.Float, CultureInfo.InvariantCulture, out _MaxValue);
            _GetParam.SendMessage(_Axis, _Param);
        }

        private void GotParam(object sender, SyvaZoEventArgs e)
        {
            double.TryParse(e.MsgReceived, NumberStyles.Float, CultureInfo.InvariantCulture, out var val);
            // The slider is moved through the control's Dispatcher, so the work runs on the thread
            // that owns it.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // SendValue returns without writing while this flag is set.
                _IgnoreSlider = true;
                // The read value becomes a percent of AllowedMax, clamped to SliderMin..SliderMax:
                // with AllowedMax 100000, a read of 25000 puts the slider at 25, and 150000 clamps
                // to 100.
                _Slider.Value = AllowedMax > 0 ? Math.Max(SliderMin, Math.Min(SliderMax, val * 100.0 / AllowedMax)) : 0;
                _IgnoreSlider = false;
                ShowValue();
            }));
        }

        /// <summary>
        /// Slider percent back to counts, rounded: 25 on an AllowedMax of 100000 gives 25000.
        /// </summary>
        private long CountsValue => (long)Math.Round(_Slider.Value * AllowedMax / 100.0);

        private void ShowValue()
        {
            // Shows counts times Factor in user units with the data's decimal places; before
            // SetProps the text is left as it is.
            if (_Data != null)
                _Value.Text = (CountsValue * _Data.Factor).ToString(_Data.DecPlacesStr, CultureInfo.InvariantCulture);
        }

        private void SendValue()
        {
            if (_IgnoreSlider || string.IsNullOrEmpty(_Param) || AllowedMax <= 0)
                return;
            // For the parameter Speed at 25000 counts this sends Speed=25000.
            _SetParam.SendMessage(_Axis, $"{_Param}={CountsValue}");
        }
    }
}
