/*
 * The automatic-corner settings of the G-code converter: a view of one Seg_CornerParamsM (corner
 * type, radius method, radius/error, axis acceleration, minimal angle, and whether the axes'
 * max accelerations are used, RB_Use, or avoided).
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using MotionLib.CNC.Segments;

namespace MotionLib.CNC.Converter
{
    /// <summary>
    /// Builds its controls in code and binds them to the private model set as DataContext, so
    /// validation, converter export and initialisation all read the model's state rather than the
    /// controls.
    /// </summary>
    public class Seg_CornerParams : UserControl
    {
        /// <summary>
        /// Created once per control; the radius/error, axis-acceleration and minimal-angle boxes
        /// placed in the panel are the model's own instances, so their text is the model's state
        /// directly.
        /// </summary>
        private readonly Seg_CornerParamsM _Model = new Seg_CornerParamsM();

        /// <summary>
        /// RB_Use is not bound; it shares GroupName with _RB_Avoid, so checking one unchecks the
        /// other, and the model learns the choice only through _RB_Avoid's binding to
        /// AxisAccelAvoid.
        /// </summary>
        public RadioButton RB_Use { get; } = new RadioButton { Content = "Use axes max accel.", GroupName = "AxisAccel", Margin = new Thickness(2) };
        private readonly RadioButton _RB_Avoid = new RadioButton { Content = "Avoid axes max accel.", GroupName = "AxisAccel", Margin = new Thickness(2) };

        public Seg_CornerParams()
        {
            DataContext = _Model;
            ComboBox cornerType = new ComboBox { Margin = new Thickness(2) };
            cornerType.Items.Add("Arc");
            cornerType.Items.Add("Continuous accel.");
            // Item order sets the bound index: 0 is Arc, 1 is Continuous accel.
            cornerType.SetBinding(ComboBox.SelectedIndexProperty, new Binding(nameof(Seg_CornerParamsM.SelectedCornerTypeIdx)));

            CheckBox methodRadius = new CheckBox { Content = "Radius method", Margin = new Thickness(2) };
            methodRadius.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(Seg_CornerParamsM.CornerMethodRadius)));
            // The radius-method box can be changed only while the model reports the Arc corner
            // type.
            methodRadius.SetBinding(IsEnabledProperty, new Binding(nameof(Seg_CornerParamsM.CornerTypeArc)));
            _RB_Avoid.SetBinding(RadioButton.IsCheckedProperty, new Binding(nameof(Seg_CornerParamsM.AxisAccelAvoid)));

            Label methodLabel = new Label();
            methodLabel.SetBinding(ContentProperty, new Binding(nameof(Seg_CornerParamsM.CornerMethodLabel)));

            StackPanel panel = new StackPanel();
            panel.Children.Add(cornerType);
            panel.Children.Add(methodRadius);
            panel.Children.Add(methodLabel);
            panel.Children.Add(_Model.SFTB_CornerRadiusError);
            panel.Children.Add(new Label { Content = "Corner axis acceleration:" });
            panel.Children.Add(_Model.SFTB_CornerAxisAccel);
            panel.Children.Add(new Label { Content = "Corner minimal angle [deg.]:" });
            panel.Children.Add(_Model.SFTB_CornerMinAngle);
            panel.Children.Add(RB_Use);
            panel.Children.Add(_RB_Avoid);
            Content = panel;
            // Checking RB_Use unchecks _RB_Avoid through the shared group, and the two-way
            // IsChecked binding passes false to AxisAccelAvoid, so a new control starts in the
            // "use" state.
            RB_Use.IsChecked = true;
        }

        public string IsSegmentValid() => _Model.IsSegmentValid();

        /// <summary>
        /// Values in the segment's parameter order (type, method, radius/error, axis acceleration,
        /// minimal angle, limit type).
        /// </summary>
        public int[] GetParamsForConverter() => _Model.GetParamsForConverter().Select(Helper_Seg.ToInt).ToArray();

        public void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<int> otherParams)
        {
            // The model takes longs, so the ints are widened here; a null list stays null through
            // the ?. call.
            _Model.InitSegment(selectedAxes, targetPositions, otherParams?.Select(d => (long)d).ToList());
            // Unchecking a radio button does not check its partner, so when AxisAccelAvoid is true
            // it is the bound _RB_Avoid that shows the choice, and RB_Use is only cleared here.
            RB_Use.IsChecked = !_Model.AxisAccelAvoid;
        }
    }
}
