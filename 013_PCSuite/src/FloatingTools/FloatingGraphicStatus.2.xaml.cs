/*
 * A floating window that samples one selected parameter over time and charts it through a
 * ParamReaderModel configured by a GraphicStatusSetupM. The constructor loads per-window settings
 * under keys built from WindowTitle, which includes the window index, so several instances keep
 * separate settings. Connect restores the last selected parameter and enables the window, and
 * Disconnect saves that selection and stops reading. Selection changes flow through
 * OnParameterChanged into Setup and the title text, and Start_Click pushes Setup into the reader.
 * A user close only hides the window, while ForceClose persists settings, sets _RealClose and
 * really closes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteControls;
using Visibility = System.Windows.Visibility;

namespace PCSuite.FloatingTools
{
    public partial class FloatingGraphicStatus : Window, IFloatingWindow
    {
        public const string WindowStr = "FloatingGraphicStatus";
        private readonly int _WindowIndex;
        /// <summary>
        /// Prefix of every settings key, e.g. index 2 gives "FloatingGraphicStatus_2" and keys such
        /// as "FloatingGraphicStatus_2_IsOnTop".
        /// </summary>
        public string WindowTitle { get { return $"{WindowStr}_{_WindowIndex}"; } }
        public bool NotForSingleAxis { get { return false; } }

        private string _Axis;
        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                _ParamSelectM.CurrentAxis = _Axis;
                SetStartBtnText();
                // A running reader on an active selection is restarted so that Start_Click
                // rebuilds Setup from the selection now pointing at the new axis.
                if (_ParamSelectM.IsActiveSelected && ParamReader.Running)
                {
                    Stop_Click(null, null);
                    Start_Click(null, null);
                }
            }
        }

        public PCSuiteControls.ParameterSelection.ParameterSelectionVM ParamSelectVM { get; }
        public Charter.LiveChart.ParamReaderModel ParamReader { get; } = new Charter.LiveChart.ParamReaderModel();
        public Charter.LiveChart.GraphicStatusSetupM Setup { get; }
        private readonly PCSuiteControls.ParameterSelection.ParameterSelectionM _ParamSelectM = new PCSuiteControls.ParameterSelection.ParameterSelectionM("Selection:", true) { IsSetModifiedFG = false };
        private readonly MnemonicHelper _MH = new MnemonicHelper();
        private bool _RealClose;

        public FloatingGraphicStatus(int windowIndex)
        {
            InitializeComponent();
            // The window stays disabled until Connect finishes.
            IsEnabled = false;
            _WindowIndex = windowIndex;
            // This singleton subscription is removed only in ForceClose, so a hidden window still
            // reacts to reset progress.
            SyvaZo.CommAPIWrapper.Instance.OnResetProgress += OnReset;
            ParamReader.OnError += OnError;
            ParamSelectVM = new PCSuiteControls.ParameterSelection.ParameterSelectionVM(_ParamSelectM);
            _ParamSelectM.MessageChangedEvent += OnParameterChanged;

            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(WindowTitle + "_IsOnTop", false);
            CHECKB_Config.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(WindowTitle + "_ShowConfig", false);
            CHECKB_AutoOpen.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(WindowTitle + "_AutoOpen", false);
            // Holds the Setup text that ForceClose serialized; an empty string is passed when
            // nothing was saved.
            string sourceStr = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(WindowTitle + "_Config", "");
            Setup = new Charter.LiveChart.GraphicStatusSetupM(sourceStr) { XAxisTitle = "Time [sec]", YAxisFormat = "F2" };

            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, null);
            DataContext = this;
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = $"Floating Window - Graphic Status #{_WindowIndex}{connectionName}";
            _ParamSelectM.Connect(axis);
            string sourceText = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(WindowTitle + "_Parameter", "");
            string msgAxis;
            string msgName;
            int msgIndex;
            // The saved text is split into axis, name and index; an axis of "?" means the axis
            // passed to Connect, and a failed split leaves the selection as Connect made it.
            if (_MH.SplitMessage(sourceText, out msgAxis, out msgName, out msgIndex))
                _ParamSelectM.SetSelection(msgAxis == "?" ? axis : msgAxis, msgName, msgIndex);

            IsEnabled = true;
        }

        public void RefreshMUI()
        {
            SetParameterData();
        }

        public void Disconnect()
        {
            // The first character of SourceText is replaced by DisplayAxis, producing the text
            // that Connect later splits; the null-or-empty guard keeps Substring(1) from throwing.
            if (!string.IsNullOrEmpty(_ParamSelectM.SourceText))
                SettingsHandler.Instance.SetSettingsData(WindowTitle + "_Parameter", _ParamSelectM.DisplayAxis + _ParamSelectM.SourceText.Substring(1));
            _ParamSelectM.Disconnect();
            ParamReader.Stop();
            IsEnabled = false;
        }

        public void ForceClose()
        {
            // Persists position, the three checkboxes and the serialized Setup before closing.
            WindowPositionHelper.SaveWindowPosition(this, WindowTitle);
            SettingsHandler.Instance.SetSettingsData(WindowTitle + "_IsOnTop", (CHECKB_OnTop.IsChecked == true).ToString());
            SettingsHandler.Instance.SetSettingsData(WindowTitle + "_ShowConfig", (CHECKB_Config.IsChecked == true).ToString());
            SettingsHandler.Instance.SetSettingsData(WindowTitle + "_AutoOpen", (CHECKB_AutoOpen.IsChecked == true).ToString());
            SettingsHandler.Instance.SetSettingsData(WindowTitle + "_Config", Setup.Serialize());
            // Must be set before Close so that Window_OnClosing lets the close go through instead
            // of hiding.
            _RealClose = true;
            SyvaZo.CommAPIWrapper.Instance.OnResetProgress -= OnReset;
            Close();
        }

        private void OnParameterChanged()
        {
            SetStartBtnText();
            SetParameterData();
        }

        private void SetParameterData()
        {
            Setup.SetParameter(_ParamSelectM);
            // For example, SampleRateMS 100 and TimeFrameSec 10 give "<title> every 100 msec @10
            // sec frame".
            TBLOCK_Title.Text = $"{Setup.GetTitle()} every {Setup.SampleRateMS} msec @{Setup.TimeFrameSec} sec frame";
        }

        private void SetStartBtnText()
        {
            BTN_Start.Content = "Start (" + _ParamSelectM.SelectedAxis + ")";
        }

        private void Start_Click(object sender, RoutedEventArgs e)
        {
            // Setup is refreshed from the current selection first, so the reader starts with the
            // latest parameter.
            SetParameterData();
            ParamReader.Start(Setup);
        }

        private void Pause_Click(object sender, RoutedEventArgs e)
        {
            ParamReader.Pause();
        }

        private void Resume_Click(object sender, RoutedEventArgs e)
        {
            ParamReader.Resume();
        }

        private void Stop_Click(object sender, RoutedEventArgs e)
        {
            ParamReader.Stop();
        }

        private void Snapshot_Click(object sender, RoutedEventArgs e)
        {
            ParamReader.TakeSnapshot(CHECKB_AutoOpen.IsChecked == true);
        }

        private void OnError(string err)
        {
            // The text update is marshalled onto the window's dispatcher so it also works when the
            // error is raised off the UI thread.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => { TBLOCK_Title.Text = "Error!"; }));
            ModalDialogHandler.Instance.Show("Graphic Status", err);
        }

        private void OnReset(bool inReset)
        {
            // The window is disabled during a reset; a running reader is paused on entering the
            // reset and resumed on leaving it, and a stopped reader is left alone.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                IsEnabled = !inReset;
                if (!ParamReader.Running)
                    return;

                if (inReset)
                    ParamReader.Pause();
                else
                    ParamReader.Resume();
            }));
        }

        private void Window_OnClosing(object sender, CancelEventArgs e)
        {
            // The reader is stopped on every close, including a close that only hides.
            ParamReader.Stop();
            if (_RealClose)
                return;

            if (!string.IsNullOrEmpty(_ParamSelectM.SourceText))
                SettingsHandler.Instance.SetSettingsData(WindowTitle + "_Parameter", _ParamSelectM.DisplayAxis + _ParamSelectM.SourceText.Substring(1));

            // Cancelling and hiding keeps this instance alive so it can be shown again.
            e.Cancel = true;
            Hide();
        }
    }
}
