/*
 * Hosts three viewer tools in one window and shows whichever radio button is checked inside
 * CC_Tool. The chart and remote-support views are created with the window, and the design view is
 * created on first selection. A single command-line file chooses the tool by its extension and is
 * loaded into that tool. The title follows the loaded file, and the window position is restored on
 * load and saved on close.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DataRecLib;
using DesignLib;
using GeneralServices;
using PCSuiteControls.HistoryWindow;
using PCSuiteViewer.Properties;

namespace PCSuiteViewer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Stays null until RB_Design_OnChecked first runs.
        /// </summary>
        private Design_Main _Design;
        private readonly GraphicViewerControl _GraphicViewerControl = new GraphicViewerControl(1) { GraphParent = "PCSuiteViewer" };
        private readonly RemoteSupportView _RSV = new RemoteSupportView();
        public MainWindow()
        {
            InitializeComponent();
            this.SetTitle(null);

            WindowPositionHelper.SetProcessCultureEN(LanguageProperty);

            this.BORDER_Background.DataContext = HistoryWindowHandler.Instance;
            this.HistoryWindowCtrl.DataContext = HistoryWindowHandler.Instance;

            // Keeps the title current for charts opened later from inside the control, not just
            // the command-line one.
            this._GraphicViewerControl.ChartDataLoadedEvent += () => { this.SetTitle(this._GraphicViewerControl.LoadedFileName); };
            this._GraphicViewerControl.SetOfflineView();

            // The XAML Loaded handler is attached during InitializeComponent, before this one, so
            // the command-line file loads before the position is restored.
            this.Loaded += (s, e) => { this.LoadSettings(); };
        }

        private void LoadFileIfNeed()
        {
            string[] args = Environment.GetCommandLineArgs();

            // args[0] is the executable path, so exactly two entries means one file was passed.
            if (args.Length != 2)
            {
                this.RB_DataRec.IsChecked = true;
                return;
            }

            // Only this lowered copy is matched, so "A.AGF" counts as a chart, while loaders get
            // the original casing.
            string filePath = args[1].ToLower();

            if (filePath.EndsWith(".agf"))
            {
                this.RB_DataRec.IsChecked = true;
                this._GraphicViewerControl.LoadChartFromFile(args[1]);
            }
            else if (filePath.EndsWith(".afr"))
            {
                // Checking runs RB_Design_OnChecked at once, which creates _Design, so
                // LoadDesignFile does not hit null.
                this.RB_Design.IsChecked = true;
                this._Design.LoadDesignFile(args[1]);
            }
            else if (filePath.EndsWith(".arsl"))
            {
                this.RB_Support.IsChecked = true;
                this._RSV.LoadDataFromFile(args[1]);
            }
        }

        private void SetTitle(string filePath)
        {
            this.Title = "Cynevex Viewer";
            if (!string.IsNullOrEmpty(filePath))
                this.Title += $" ({filePath})";
        }

        private void RB_Design_OnChecked(object sender, RoutedEventArgs e)
        {
            if (this._Design == null)
            {
                this._Design = new Design_Main();
                // Subscribed only on creation, so reselecting adds no duplicate handlers.
                this._Design.OnFileLoaded += this.SetTitle;
                this._Design.SetOfflineView();
            }

            this.SetTitle(this._Design.LoadedFileName);
            this.CC_Tool.Content = this._Design;
        }

        private void RB_DataRec_OnChecked(object sender, RoutedEventArgs e)
        {
            this.SetTitle(this._GraphicViewerControl.LoadedFileName);
            this.CC_Tool.Content = this._GraphicViewerControl;
        }

        private void RB_Support_OnChecked(object sender, RoutedEventArgs e)
        {
            this.SetTitle("Remote Support Viewer");
            this.CC_Tool.Content = this._RSV;
        }

        private void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.LoadFileIfNeed();
        }

        private void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            this.SaveSettings();
            HistoryWindowHandler.Instance.ForceClose();
        }

        private void SaveSettings()
        {
            try
            {
                // A failed capture is ignored so Save still runs and keeps the previously stored
                // position.
                Settings.Default.WndPos = new WindowPosition(this);
            }
            catch { }

            Settings.Default.Save();
        }

        private void LoadSettings()
        {
            WindowPositionHelper.RestoreWindowPosition(this, Settings.Default.WndPos, true);
        }
    }
}
