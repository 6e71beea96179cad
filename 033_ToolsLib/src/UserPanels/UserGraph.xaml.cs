/*
 * Shows a live chart for one entry. Start fills in the entry's graph setup and hands it to the
 * ParamReaderModel, and Stop halts that reader. Errors from the reader replace the chart with an
 * error text. The buttons pass history clearing and snapshots on to the same reader.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Charter.LiveChart;


namespace ToolsLib.UserPanels
{
    
    public partial class UserGraph : UserControl
    {
        public EntryData Data { get; }
        public ParamReaderModel ParamReader { get; } = new ParamReaderModel();
        
        public UserGraph(EntryData entryData)
        {
            InitializeComponent();
            // Makes this control the binding source, which exposes Data and ParamReader to
            // bindings.
            DataContext = this;
            ParamReader.OnError += OnError;
            Data = entryData;
        }

        public void Start()
        {
            // Resets the error view first, so that starting again after an error shows the chart.
            TBLOCK_Err.Visibility = Visibility.Collapsed;
            LCV_Chart.Visibility = Visibility.Visible;
            Data.GSSetupM.Axis = Data.CustomAxis;
            Data.GSSetupM.Mnemonic = PanelWindow.GetMnemonic(Data);
            Data.GSSetupM.XAxisTitle = null;
            Data.GSSetupM.YAxisFormat = "F1";
            // The title is built after the setup is filled in, so it reflects the axis and
            // mnemonic just assigned.
            TBLOCK_Title.Text = $"{Data.GSSetupM.GetTitle()} @ {Data.GSSetupM.SampleRateMS} / {Data.GSSetupM.TimeFrameSec}";
            ParamReader.Start(Data.GSSetupM);
        }

        public void Stop()
        {
            ParamReader.Stop();
        }

        private void OnError(string err)
        {
            // The view change goes through the Dispatcher, so it runs on this control's UI thread
            // whichever thread raised the error.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                TBLOCK_Err.Text = err;
                LCV_Chart.Visibility = Visibility.Collapsed;
                TBLOCK_Err.Visibility = Visibility.Visible;
            }));
        }

        private void ClearHistory_OnClick(object sender, RoutedEventArgs e)
        {
            ParamReader.ClearStatistics();
        }

        private void Snapshot_Click(object sender, RoutedEventArgs e)
        {
            ParamReader.TakeSnapshot(false);
        }

        private void SnapshotAndOpen_Click(object sender, RoutedEventArgs e)
        {
            ParamReader.TakeSnapshot(true);
        }
    }
}
