/*
 * Hosts a ZedGraph pane inside this WPF control and redraws it from a ParamReaderModel found in
 * the data context. A change of data context moves the DataChanged subscription from the old
 * reader to the new one. Each DataChanged arrives on the sampling thread and queues at most one
 * Redraw on the dispatcher. Redraw takes a locked copy of the samples and rebuilds the curves and
 * the time axis. The tooltip is rebuilt from the reader's first-parameter statistics each time it
 * opens.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Charter.ZGraphWrapper;
using ZedGraph;

namespace Charter.LiveChart
{
    /// <summary>
    /// Plots the samples of a ParamReaderModel: the data context itself, or the first property of
    /// the data context that holds one.
    /// </summary>
    public partial class LiveChartView : UserControl
    {
        private const int FontSize = 10;
        private readonly ZedGraphControl _ZedGraphControl = new ZedGraphControl { BorderStyle = System.Windows.Forms.BorderStyle.None, IsShowCursorValues = false };
        private ParamReaderModel _Reader;
        private bool _RedrawPending;

        public LiveChartView()
        {
            InitializeComponent();
            var pane = _ZedGraphControl.GraphPane;
            ZedGraphWrapper.InitAxis(pane.YAxis, FontSize);
            ZedGraphWrapper.InitAxis(pane.XAxis, FontSize);
            pane.Title.IsVisible = false;
            pane.Legend.FontSpec.Size = FontSize;
            pane.Legend.Position = LegendPos.BottomFlushLeft;
            pane.IsFontsScaled = false;
            GraphWinFormsHost.Child = _ZedGraphControl;
            // When no reader is found, SetReader only detaches the old one, so the chart keeps its
            // last drawing and gets no more redraws.
            DataContextChanged += (s, e) => SetReader(FindReader(e.NewValue));
            ToolTipOpening += (s, e) =>
            {
                if (_Reader?.Setup != null)
                    ToolTip = StatsTooltip.GetTooltip(_Reader.Setup.GetTitle(), _Reader.Param1Stats, true);
            };
            // A non-null, empty ToolTip lets ToolTipOpening be raised at all; the handler then
            // replaces it with the statistics text.
            ToolTip = "";
        }

        private static ParamReaderModel FindReader(object context)
        {
            if (context is ParamReaderModel reader)
                return reader;
            // Only non-indexed properties of exactly type ParamReaderModel are checked, and the
            // first one holding a non-null reader is used; a null context gives null.
            return context?.GetType().GetProperties()
                .Where(p => p.PropertyType == typeof(ParamReaderModel) && p.GetIndexParameters().Length == 0)
                .Select(p => (ParamReaderModel)p.GetValue(context)).FirstOrDefault(r => r != null);
        }

        private void SetReader(ParamReaderModel reader)
        {
            // Detaching first keeps the previous reader from queuing redraws of this view.
            if (_Reader != null)
                _Reader.DataChanged -= OnDataChanged;
            _Reader = reader;
            if (_Reader != null)
                _Reader.DataChanged += OnDataChanged;
        }

        private void OnDataChanged()
        {
            // One redraw at a time is queued; samples that arrive meanwhile are drawn with it.
            if (_RedrawPending)
                return;
            _RedrawPending = true;
            Dispatcher.BeginInvoke(new Action(Redraw));
        }

        private void Redraw()
        {
            // The flag is cleared before the data is copied, so a sample arriving during this
            // redraw queues another redraw rather than being missed.
            _RedrawPending = false;
            var setup = _Reader?.Setup;
            if (setup == null)
                return;
            _Reader.GetData(out var times, out var values1, out var values2);
            var pane = _ZedGraphControl.GraphPane;
            // Curves are rebuilt each time because GetData returns fresh arrays and a new Setup
            // may add or drop the second parameter.
            pane.CurveList.Clear();
            var line1 = pane.AddCurve(setup.Parameter1, times, values1, ChartDataToZData.MColorToDColor(setup.LineColor), SymbolType.None);
            if (setup.IsFill)
                line1.Line.Fill = new Fill(Color.FromArgb(60, line1.Color));
            if (!string.IsNullOrEmpty(setup.Parameter2))
                pane.AddCurve(setup.Parameter2, times, values2, ChartDataToZData.MColorToDColor(setup.LineColor2), SymbolType.None);
            pane.Legend.IsVisible = !string.IsNullOrEmpty(setup.Parameter2);
            pane.XAxis.Title.IsVisible = !string.IsNullOrEmpty(setup.XAxisTitle);
            pane.XAxis.Title.Text = setup.XAxisTitle ?? "";
            pane.YAxis.Scale.Format = setup.YAxisFormat;
            // The X axis shows the last TimeFrameSec seconds, pinned at zero until that much time
            // has passed: with TimeFrameSec 10, a last sample at 4 s gives 0..10, and one at 25 s
            // gives 15..25.
            var last = times.Length > 0 ? times[times.Length - 1] : 0;
            pane.XAxis.Scale.Min = Math.Max(0, last - setup.TimeFrameSec);
            pane.XAxis.Scale.Max = Math.Max(setup.TimeFrameSec, last);
            // AxisChange recomputes the scale for the new limits, and Invalidate makes the
            // WinForms control repaint.
            _ZedGraphControl.AxisChange();
            _ZedGraphControl.Invalidate();
        }
    }
}
