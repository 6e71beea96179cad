/*
 * Asks the user which logged entries go into a graph file: a range slider in seconds selects a
 * time window over the entries' elapsed times and a density value keeps every Nth entry. Confirm
 * fills SelectedIndexes only when the result is nonzero-density and within the graph file limit;
 * any other close leaves it null, which the caller treats as cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SyvaZo;
using PCSuiteCommons;

namespace DataRecLib.DataLogger
{
    public partial class SaveAgfParams
    {
        public List<int> SelectedIndexes;

        public Action<string> OnError { get; set; }

        private readonly List<double> _ElapsedMsec;

        private const int MaxAgfPackets = 100000;

        public SaveAgfParams(List<double> elapsedMsec)
        {
            InitializeComponent();
            _ElapsedMsec = elapsedMsec;
            // When logging by time the gap is shown as unknown instead of the configured value.
            var gap = CommAPIWrapper.IdentityContainer.DataLoggerByTime ? "unknown" : LoggerData.LogGapMs.ToString("F3");
            LBL_ActualGap.Content = $"(Actual gap = {gap} msec)";
            // The entries are assumed to be in time order, so the first and last give the slider's
            // full range.
            CTRL_RangeSlider.Minimum = elapsedMsec.First() / 1000;
            CTRL_RangeSlider.Maximum = elapsedMsec.Last() / 1000;
            CTRL_RangeSlider.LowerValue = CTRL_RangeSlider.Minimum;
            CTRL_RangeSlider.UpperValue = CTRL_RangeSlider.Maximum;
        }

        private void BTN_Confirm_OnClick(object sender, RoutedEventArgs e)
        {
            if (SITB_DilationFactor.Value == 0)
            {
                OnError?.Invoke("Packets density value can't be '0'");
                return;
            }
            var selected = new List<int>();
            // The slider works in seconds and the entries in msec, and the conversion truncates the
            // start and rounds the end up to whole msec.
            var start = (int)(CTRL_RangeSlider.LowerValue * 1000);
            var end = (int)Math.Ceiling(CTRL_RangeSlider.UpperValue * 1000);
            // The density is the step; e.g. a density of 3 tests entries 0, 3, 6 and so on,
            // keeping those inside the window.
            for (var i = 0; i < _ElapsedMsec.Count; i += SITB_DilationFactor.Value)
            {
                if (_ElapsedMsec[i] >= start && _ElapsedMsec[i] <= end)
                {
                    selected.Add(i);
                }
            }
            // Too many points reports an error and keeps the dialog open so the user can narrow
            // the choice.
            if (selected.Count> MaxAgfPackets)
            {
                OnError?.Invoke($".agf files support up to {NumbersHelper.ToDisplayIntStr(MaxAgfPackets)} data points" +
                                $"\nCurrent requirements produce {NumbersHelper.ToDisplayIntStr(selected.Count)} data points." +
                                "\nPlease select smaller time frame, and/or packets density.");
                return;
            }
            SelectedIndexes = selected;
            Close();
        }

        private void BTN_Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
