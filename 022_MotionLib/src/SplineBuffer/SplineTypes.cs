/*
 * The spline's edge type and its left and right slopes, one set per member axis, shown in three
 * rows under the member columns of the page's table. Their commands (BuffEdgeMode, BuffSlopes[1]
 * and [2] of each member, slopes sent times 1000) join the page's sync. The edge types apply to
 * parabolic and cubic splines only, and the slopes only to the user-defined edge type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GeneralComms;
using OpenXmlHandlerSpline = GeneralServices.OpenXmlHandlerSpline;
using PCSuiteCommons.CustomControls;
using QualaTix;

namespace MotionLib.SplineBuffer
{
    public class SplineTypes
    {
        /// <summary>
        /// Edge types in the order of their controller values: 0 user-defined slopes, 1 natural
        /// interpolation, 2 multi-cycle motion.
        /// </summary>
        private const int UserDefinedSlopes = 0;
        /// <summary>
        /// The spline degree combo's index of the linear interpolation, which has no edges.
        /// </summary>
        private const int LinearInterpolation = 1;
        private static readonly MsgToControlArgs.ScalingFactor SlopeFactor = new MsgToControlArgs.ScalingFactor(1000, "F3");

        private class MemberTypes
        {
            public char Axis;
            public ComboBox Type;
            public SmartDoubleTextBox LeftSlope;
            public SmartDoubleTextBox RightSlope;
        }

        public bool DataChanged { get; set; }

        private readonly List<MemberTypes> _Members = new List<MemberTypes>();
        private readonly List<TextBlock> _Labels = new List<TextBlock>();
        private bool _IsConnected;
        private bool _EdgesApply = true;

        public SplineTypes()
        {
            foreach (var label in new[] { Local.SplineTypes_SplineType, Local.SplineTypes_LeftSlope, Local.SplineTypes_RightSlope })
                _Labels.Add(new TextBlock { Text = label, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(2, 0, 2, 0) });
        }

        public void Connect()
        {
            _IsConnected = true;
        }

        public void Disconnect()
        {
            _IsConnected = false;
            DataChanged = false;
        }

        /// <summary>
        /// Keeps the controls of axes that stay members, so their values stay shown.
        /// </summary>
        public void SetMemberAxes(List<char> members)
        {
            _Members.RemoveAll(m => !members.Contains(m.Axis));
            foreach (char axis in members.Where(a => _Members.All(m => m.Axis != a)))
                _Members.Add(CreateMember(axis));
            _Members.Sort((a, b) => a.Axis.CompareTo(b.Axis));
            UpdateIsEnabled();
        }

        /// <summary>
        /// Takes the spline degree combo's index: the edges do not apply to linear interpolation.
        /// </summary>
        public void SetSplineType(int splineModIndex)
        {
            _EdgesApply = splineModIndex != LinearInterpolation;
            UpdateIsEnabled();
        }

        public List<MsgToControlArgs> GetCommands(bool isRefresh)
        {
            var commands = new List<MsgToControlArgs>();
            if (!_IsConnected)
                return commands;

            foreach (var member in _Members)
            {
                string axis = member.Axis.ToString();
                commands.Add(new MsgToControlArgs("BuffEdgeMode", member.Type, axis));
                commands.Add(new MsgToControlArgs("BuffSlopes[1]", member.LeftSlope, axis) { Factor = SlopeFactor });
                commands.Add(new MsgToControlArgs("BuffSlopes[2]", member.RightSlope, axis) { Factor = SlopeFactor });
            }
            return commands;
        }

        /// <summary>
        /// Adds three rows under the table: the labels in the time column and each member's
        /// controls in its own column (member i in column i + 1, as the page builds them).
        /// </summary>
        public void AddControlsToGrid(Grid tableGrid)
        {
            int firstRow = tableGrid.RowDefinitions.Count;
            for (int row = 0; row < _Labels.Count; row++)
            {
                tableGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                AddToGrid(tableGrid, _Labels[row], firstRow + row, 0);
            }

            for (int i = 0; i < _Members.Count && i + 1 < tableGrid.ColumnDefinitions.Count; i++)
            {
                AddToGrid(tableGrid, _Members[i].Type, firstRow, i + 1);
                AddToGrid(tableGrid, _Members[i].LeftSlope, firstRow + 1, i + 1);
                AddToGrid(tableGrid, _Members[i].RightSlope, firstRow + 2, i + 1);
            }
        }

        /// <summary>
        /// The file's spline type row: its label, then each member's edge type.
        /// </summary>
        public List<object> SerializeType()
        {
            var row = new List<object> { OpenXmlHandlerSpline.SplineTypeStr };
            row.AddRange(_Members.Select(m => (object)m.Type.SelectedIndex));
            return row;
        }

        public List<object> SerializeLSlope()
        {
            var row = new List<object> { OpenXmlHandlerSpline.LeftSlopeStr };
            row.AddRange(_Members.Select(m => (object)m.LeftSlope.Value));
            return row;
        }

        public List<object> SerializeRSlope()
        {
            var row = new List<object> { OpenXmlHandlerSpline.RightSlopeStr };
            row.AddRange(_Members.Select(m => (object)m.RightSlope.Value));
            return row;
        }

        private MemberTypes CreateMember(char axis)
        {
            var member = new MemberTypes
            {
                Axis = axis,
                Type = new ComboBox { Margin = new Thickness(1) },
                LeftSlope = new SmartDoubleTextBox { Margin = new Thickness(1) },
                RightSlope = new SmartDoubleTextBox { Margin = new Thickness(1) },
            };
            foreach (var type in new[] { Local.SplineType_UserDefinedSlopes, Local.SplineType_NaturalInterpolation, Local.SplineType_MultiCycleMotion })
                member.Type.Items.Add(new ComboBoxItem { Content = type });

            member.Type.SelectionChanged += (s, e) =>
            {
                DataChanged = true;
                UpdateIsEnabled();
            };
            member.LeftSlope.DataChangedEvent += _ => DataChanged = true;
            member.RightSlope.DataChangedEvent += _ => DataChanged = true;
            return member;
        }

        private void UpdateIsEnabled()
        {
            foreach (var member in _Members)
            {
                member.Type.IsEnabled = _EdgesApply;
                bool slopes = _EdgesApply && member.Type.SelectedIndex == UserDefinedSlopes;
                member.LeftSlope.IsEnabled = slopes;
                member.RightSlope.IsEnabled = slopes;
            }
        }

        private static void AddToGrid(Grid grid, FrameworkElement element, int row, int column)
        {
            (element.Parent as Panel)?.Children.Remove(element);
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            grid.Children.Add(element);
        }
    }
}
