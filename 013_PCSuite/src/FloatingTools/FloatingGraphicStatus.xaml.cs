/*
 * Charts a chosen live parameter over time in a floating window; several windows can exist, and
 * each has its own index. The parameter selection model feeds Setup, and ParamReader samples
 * according to Setup through start, pause, resume, stop and snapshot. Connect restores the last
 * parameter, while Disconnect and hiding the window save it. ForceClose stores the check boxes,
 * the serialized setup and the window position. A communication reset pauses a running reader and
 * resumes it afterwards.
 */
using System;
using System.ComponentModel;
using SyvaZo;
using SyvaZo.Services;
using Charter.LiveChart;
using QualaTix;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons;
using PCSuiteControls;
using PCSuiteControls.ParameterSelection;
using System.Windows;
using System.Windows.Threading;

namespace PCSuite.FloatingTools
{
	#region FloatingGraphicStatus

	/// <summary> Interaction logic for FloatingGraphicStatus.xaml. </summary>

	public partial class FloatingGraphicStatus : StyledWindow, IFloatingWindow
    {
        public const string WindowStr = "FloatingGraphicStatus";

        /// <summary>
        /// Keeps instances apart in the title and in settings keys; for example, index 2 gives keys
        /// such as "FloatingGraphicStatus_2_IsOnTop".
        /// </summary>
        private readonly int _WindowIndex;
        private bool _RealClose = false;
        private string _Axis;

        public FloatingGraphicStatus(int windowIndex)
        {
            InitializeComponent();
            // The window stays disabled until Connect.
            IsEnabled = false;

            _WindowIndex = windowIndex;
            CommAPIWrapper.Instance.OnResetProgress += OnReset;
            ParamReader.OnError += OnError;
            // _ParamSelectM comes from a field initializer, so it already exists when the
            // constructor body runs.
            ParamSelectVM = new ParameterSelectionVM(_ParamSelectM);
            _ParamSelectM.MessageChangedEvent += OnParameterChanged;

            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(WindowTitle + "_IsOnTop", false);
            CHECKB_Config.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(WindowTitle + "_ShowConfig", false);
            CHECKB_AutoOpen.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(WindowTitle + "_AutoOpen", false);
            string setup = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(WindowTitle + "_Config", "");

            // Rebuilt from the stored string, which is empty on first use; the axis title and
            // number format are always overridden afterwards.
            Setup = new GraphicStatusSetupM(setup) { XAxisTitle = @"Time [sec]", YAxisFormat = "F2" };
            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle);

            // Binding starts at the window itself, so its public properties ParamSelectVM, Setup
            // and ParamReader are reachable from the markup.
            DataContext = this;
        }

        #region IFloatingWindow

        public string WindowTitle { get { return $"{WindowStr}_{_WindowIndex}";} }

        public bool NotForSingleAxis { get { return false; } }

        /// <summary>
        /// When the reader is running with an active selection, it is stopped and started again so
        /// that sampling moves to the new axis.
        /// </summary>
        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                _ParamSelectM.CurrentAxis = _Axis;
                SetStartBtnText();
                if (_ParamSelectM.IsActiveSelected && ParamReader.Running)
                {
                    Stop_Click(null, null);
                    Start_Click(null, null);
                }
            }
        }

        /// <summary>
        /// There is no connected flag, so each call reconnects the model and reapplies the saved
        /// parameter. A saved source of "?" is replaced by the axis passed in.
        /// </summary>
        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = Local.Format(Local.FloatingWindow_GraphicStatusTitle, _WindowIndex, connectionName);

            _ParamSelectM.Connect(axis);
            var idString = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(WindowTitle + "_Parameter", "");
            if (MnemonicHelper.SplitMessage(idString, out var sourceText, out var parameterText, out var id))
                _ParamSelectM.SetSelection(sourceText == "?" ? axis : sourceText, parameterText, id); 

            IsEnabled = true;
        }

        public void RefreshMUI()
        {
            SetParameterData();
        }

        public void Disconnect()
        {
            // The saved text is DisplayAxis followed by SourceText without its first character,
            // which is the form Connect later splits with SplitMessage.
            if (!string.IsNullOrEmpty(_ParamSelectM.SourceText))
                SettingsHandler.Instance.SetSettingsData(WindowTitle + "_Parameter", _ParamSelectM.DisplayAxis + _ParamSelectM.SourceText.Substring(1));
            _ParamSelectM.Disconnect();
            ParamReader.Stop();
            IsEnabled = false;
        }

        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowTitle);
            SettingsHandler.Instance.SetSettingsData(WindowTitle + "_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());
            SettingsHandler.Instance.SetSettingsData(WindowTitle + "_ShowConfig", CHECKB_Config.IsChecked.GetValueOrDefault().ToString());
            SettingsHandler.Instance.SetSettingsData(WindowTitle + "_AutoOpen", CHECKB_AutoOpen.IsChecked.GetValueOrDefault().ToString());
            SettingsHandler.Instance.SetSettingsData(WindowTitle + "_Config", Setup.Serialize());

            _RealClose = true;
            CommAPIWrapper.Instance.OnResetProgress -= OnReset;
            Close();
        }

        #endregion

        #region Actions

        /// <summary>
        /// Turns a CAN description number into parameter text, splits it into axis, name and id,
        /// selects that parameter, and opens the configuration area.
        /// </summary>
        public void SetParamFromDraw(int ccc)
        {
            MnemonicHelper.SplitMessage(CanDescriptionBuilder.GetParameterFromCanDescription(ccc, CommAPIWrapper.MessagesContainer), 
                out var axis, out var paramName, out var paramId);
            ParamSelectVM.ParameterSelectionM.SetSelection(axis, paramName, paramId);
            CHECKB_Config.IsChecked = true;
        }
        #endregion

        #region Handlers

        private void OnParameterChanged()
        {
            SetStartBtnText();
            SetParameterData();
        }

        /// <summary>
        /// Copies the current selection into Setup and rebuilds the title from the setup's title,
        /// sample rate and time frame.
        /// </summary>
        private void SetParameterData()
        {
            Setup.SetParameter(_ParamSelectM);
            TBLOCK_Title.Text = Local.Format(Local.ParameterDataTitle, Setup.GetTitle(), Setup.SampleRateMS, Setup.TimeFrameSec);
        }

        private void SetStartBtnText()
        {
            BTN_Start.Content = Local.Format(Local.StartButtonText, _ParamSelectM.SelectedAxis);
        }

        private readonly ParameterSelectionM _ParamSelectM = new ParameterSelectionM("Selection:", true)
        {
            IsSetModifiedFG = false
        };

        public ParameterSelectionVM ParamSelectVM { get; }
        public GraphicStatusSetupM Setup { get; }
        public ParamReaderModel ParamReader { get; } = new ParamReaderModel();

        /// <summary>
        /// The selection is reapplied first so that the reader starts with the parameter that is
        /// selected now.
        /// </summary>
        private void Start_Click(object sender, RoutedEventArgs e)
        {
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
            ParamReader.TakeSnapshot(CHECKB_AutoOpen.IsChecked.GetValueOrDefault());
        }

        /// <summary>
        /// Only the title update is sent to the UI thread; the dialog is shown from the thread that
        /// raised the error.
        /// </summary>
        private void OnError(string err)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                TBLOCK_Title.Text = Local.ErrorText;
            }));
            ModalDialogHandler.Instance.Show("Graphic Status", err);
        }

        /// <summary>
        /// The window is disabled for the length of the reset. A running reader is paused when the
        /// reset starts and resumed when it ends, and a stopped reader is left alone.
        /// </summary>
        private void OnReset(bool inReset)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = !inReset;
                if (!ParamReader.Running) return;
                if (inReset)
                    ParamReader.Pause();
                else
                    ParamReader.Resume();
            }));
        }

        /// <summary>
        /// The reader stops on every close, including one that only hides the window. The parameter
        /// is saved here only for a hide, and the close is then cancelled.
        /// </summary>
        private void Window_OnClosing(object sender, CancelEventArgs e)
        {
            ParamReader.Stop();
            if (_RealClose) return;
            if (!string.IsNullOrEmpty(_ParamSelectM.SourceText))
                SettingsHandler.Instance.SetSettingsData(WindowTitle + "_Parameter", _ParamSelectM.DisplayAxis + _ParamSelectM.SourceText.Substring(1));

            e.Cancel = true;
            Hide();
        }
        #endregion
    }
    #endregion
}
