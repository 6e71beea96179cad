/*
 * Shows a scrolling line plot of the most recent points by hosting a WinForms ZedGraph control
 * inside a WPF control. The constructor sets up one red curve drawn from _PPL and a resize
 * handler. Init clears the points and sets the buffer length. AddData appends a point, drops the
 * oldest one once the buffer is full, then rescales the axes and redraws.
 */
using System;
using System.Drawing;
using System.Windows.Controls;
using PCSuiteCommons;
using ZedGraph;

namespace Charter.ZGraphWrapper
{
    public partial class LiveGraph : UserControl
    {
        private int _BuffLen;
        private const int _FontSize = 10;

        private readonly ZedGraphControl _ZedGraphControl = new ZedGraphControl { BorderStyle = System.Windows.Forms.BorderStyle.None, IsShowCursorValues = false };
        private readonly PointPairList _PPL = new PointPairList();

        public LiveGraph()
        {
            InitializeComponent();
            var graphPane = _ZedGraphControl.GraphPane;
            graphPane.CurveList = new CurveList
            {
                new LineItem("bubu", _PPL, Color.Red, SymbolType.None)
            };
            ZedGraphWrapper.InitAxis(graphPane.YAxis, _FontSize);
            ZedGraphWrapper.InitAxis(graphPane.XAxis, _FontSize);
            graphPane.Legend.IsVisible = false;
            graphPane.Legend.FontSpec.Size = _FontSize;
            graphPane.Title.IsVisible = false;
            graphPane.Margin.Top = 5;
            graphPane.Margin.Right = 0;
            graphPane.Margin.Bottom = 8;
            graphPane.IsFontsScaled = false;

            // On each resize the plot area is recomputed, then shrunk to a square whose side is
            // the smaller of its width and height, with its top-left corner kept in place.
            GraphWinFormsHost.SizeChanged += (sender, args) =>
            {
                _ZedGraphControl.GraphPane.Chart.IsRectAuto = true;
                _ZedGraphControl.Refresh();
                var left = _ZedGraphControl.GraphPane.Chart.Rect.X;
                var top = _ZedGraphControl.GraphPane.Chart.Rect.Y;
                var height = (float)_ZedGraphControl.GraphPane.Chart.Rect.Height;
                var width = (float)_ZedGraphControl.GraphPane.Chart.Rect.Width;
                float min = Math.Min(height, width);
                _ZedGraphControl.GraphPane.Chart.Rect = new RectangleF(left, top, min, min);
            };

            GraphWinFormsHost.Child = _ZedGraphControl;
        }

        public void Init(int buffLen)
        {
            _PPL.Clear();
            _BuffLen = buffLen;
        }

        public void AddData(double x, double y)
        {
            // Points are ignored until Init sets a nonzero length.
            if (_BuffLen == 0)
                return;
            // Removing the oldest point before adding keeps the list at exactly _BuffLen points
            // once it is full.
            if (_PPL.Count == _BuffLen)
            {
                _PPL.RemoveAt(0);
            }
            _PPL.Add(x, y);
            _ZedGraphControl.AxisChange();
            _ZedGraphControl.Refresh();
        }
    }
}
