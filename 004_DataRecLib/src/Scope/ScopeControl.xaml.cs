/*
 * Lets a user set up and view scope recordings: one shared CommonM feeds the status, trigger and
 * chart models, each model is bound to its view, and the tab bar switches the main area between
 * trigger, chart setup and plot views. Connect enables the UI only when the controller's message
 * list contains "ScopeOn"; otherwise a disabled notice fills the content area. Suggesting vectors
 * starts the min/max resolver, whose start, done and error events set the ResolvingMinMax flags
 * and disable or re-enable the UI through the dispatcher. Connect must come before use, and
 * Disconnect undoes it once.
 */
using SyvaZo;
using System;
using System.Linq;
using PCSuiteControls;
using PCSuiteCommons;
using GeneralServices;
using DataRecLib.Scope.Models;
using DataRecLib.Scope.Views;
using DataRecLib.Models;
using System.Windows;
using AlgorithmsWrapper;
using SyvaZo.Services;
using GeneralComms;
using Microsoft.Win32;
using Steema.TeeChart.Styles;
using System.Windows.Controls;

namespace DataRecLib.Scope
{
    public partial class ScopeControl : StyledUserControl
    {
        public static string ToolStrL { get { return QualaTix.Local.Scope; } }
        /// <summary>
        /// Set true only when the controller supports the scope; it makes repeated Connect calls
        /// no-ops and keeps Disconnect from tearing down twice.
        /// </summary>
        bool _IsConnected;
        readonly ToolDisabledNotice _ToolDisabled = new ToolDisabledNotice { DisableBorder = true, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 5, 0, 0) };
        readonly CommonM _CommonM;
        readonly Models.StatusM _StatusM;
        readonly SuggestVectorsModel _SuggestVectorsM = new SuggestVectorsModel(true);
        readonly TriggersM _TriggersM;
        readonly ChartsM _ChartsM;
        readonly TriggersV _TriggersV = new TriggersV();
        readonly ChartsV _ChartsV = new ChartsV();
        readonly ScopePlotContainer _ScopePlotContainer;
        readonly ScopeContainer _ScopeContainer;
        readonly APISendWrapper _SendScopeOff = new APISendWrapper(true);
        readonly MinMaxResolver _MinMaxResolver = new MinMaxResolver();

        /// <summary>
        /// Serves as the tab key in AddButton, as the switch case label, and as the tab clicked
        /// when plotting starts, so all three stay in step.
        /// </summary>
        const string ScopeStr = "Scope display";
        /// <summary>
        /// Settings key that holds the message of the last clicked tab.
        /// </summary>
        const string ScopeLastTabStr = "Scope_LastSelectedTab";

        #region Init
        public ScopeControl(bool standalone)
        {
            InitializeComponent();
            // The UI stays disabled until Connect confirms support.
            EnableUI(false);
            // Dispatcher.Invoke runs EnableUI on the control's dispatcher, so this handler works
            // from any thread; the UI is disabled while inReset is true.
            CommAPIWrapper.Instance.OnResetProgress += OnResetProgressChanged;


            // CommonM is built first because every other model takes it in its constructor.
            _CommonM = new CommonM();
            _StatusM = new Models.StatusM(_CommonM, standalone);
            _TriggersM = new TriggersM(_CommonM, _StatusM, _SuggestVectorsM);
            _ChartsM = new ChartsM(_CommonM, _StatusM);

            // The apply command runs SuggestVectors and is available only while the suggest
            // model's CanExecute is true.
            _SuggestVectorsM.ApplyCommand = new RelayCommand(SuggestVectors,
                _ => _SuggestVectorsM.CanExecute);

            _ScopeContainer = new ScopeContainer(_CommonM, _StatusM, _TriggersM, _ChartsM);
            _ScopePlotContainer = new ScopePlotContainer(_ScopeContainer);

            _ChartsM.OnError += OnError;
            _ScopePlotContainer.OnError += OnError;
            // When plotting starts, the view jumps to the scope display tab.
            _ScopePlotContainer.OnStarted += () => TAB_Scope.ClickButton(ScopeStr);

            CTRL_CommonV.DataContext = _CommonM;
            CTRL_StatusV.DataContext = _StatusM;
            _TriggersV.DataContext = _TriggersM;
            _ChartsV.DataContext = _ChartsM;
            BRD_Ctrl.DataContext = new { _StatusM, _CommonM };

            TAB_Scope.AddButton("General, Triggers");
            TAB_Scope.AddButton("Charts Setup");
            TAB_Scope.AddButton(ScopeStr);
            TAB_Scope.ButtonClickedEvent += TabButtonsOnButtonClickedEvent;
            // Restores the saved tab, falling back to "General, Triggers" if the setting can't be
            // read; the handler is subscribed on the line before.
            TAB_Scope.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(ScopeLastTabStr, "General, Triggers"));

            _MinMaxResolver.OnError += OnMinMaxResolverError;
            _MinMaxResolver.ResolveDone += OnMinMaxResolveDone;
            _MinMaxResolver.ResolveStart += OnMinMaxResolveStart;
            _MinMaxResolver.ProgressChanged += (double progress) =>
                _TriggersM.SuggestVectorsM.MinMaxResolveProgress = progress;
        }

        public void Connect(string axis)
        {
            CommAPIWrapper.Instance.OnResetProgress -= OnResetProgressChanged;
            CommAPIWrapper.Instance.OnResetProgress += OnResetProgressChanged;
            if (_IsConnected) return;
            // Support test: the scope counts as connected only if the controller's message list
            // contains "ScopeOn".
            _IsConnected = CommAPIWrapper.MessagesContainer.Contains("ScopeOn");
            EnableUI(_IsConnected);
            if (_IsConnected)
            {
                // Sends "ScopeOn=0" with target "A" before the containers connect.
                _SendScopeOff.SendMessage("A", "ScopeOn=0");
                _ScopeContainer.Connect(axis);
                _ScopePlotContainer.Connect();
                // Clicking the saved tab again replaces the disabled notice that an earlier,
                // unsupported Connect call may have left in CC_Main.
                TAB_Scope.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(ScopeLastTabStr, "General, Triggers"));
            }
            else
            {
                _ToolDisabled.DisabledText = QualaTix.Local.ScopeControl_UnsupportedController;
                CC_Main.Content = _ToolDisabled;
            }
        }

        #endregion Init

        #region General

        public void OnError(string err)
        {
            // Strings containing "ERR" get the description for their error code appended after a
            // colon and line break; any other text is shown unchanged.
            if (err.Contains("ERR"))
            {
                int errCode = ControllerErrorInterpreter.Instance.GetErrorCodeFromErrorString(err);
                err = err + ":\n" + ControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(errCode);
            }
            ModalDialogHandler.Instance.Show(QualaTix.Local.Scope, err, EDialogTheme.Warning, "", "");
        }

        /// <summary>
        /// Returns an empty string when closing is allowed, otherwise the reason it isn't.
        /// </summary>
        public string IsCanClose()
        {
            if (!_IsConnected)
                return "";
            if (_StatusM.ScopeOn)
                return QualaTix.Local.ScopeControl_RecordingInProgress;
            else if (_StatusM.ResolvingMinMax)
                return "Resolving minimum and maximum is in progress";
            else
                return "";
        }

        public void Disconnect()
        {
            // The UI is disabled even when the control was never connected; the teardown below
            // runs only once per connection.
            EnableUI(false);
            CommAPIWrapper.Instance.OnResetProgress -= OnResetProgressChanged;
            if (!_IsConnected) return;
            _IsConnected = false;
            _ScopeContainer.Disconnect();
            _ScopePlotContainer.Disconnect();
        }

        #endregion General

        void SuggestVectors(object _)
        {
            var selectedVectors = _SuggestVectorsM.GetSelectedVectors();

            // For example, with MaxNumOfSignals 8 and 9 selected vectors, a warning is shown and
            // nothing is started or changed.
            if (selectedVectors.Count > _CommonM.MaxNumOfSignals)
            {
                ModalDialogHandler.Instance.Show(QualaTix.Local.Scope, _ChartsM.MaxSignalsError, EDialogTheme.Warning, "", "");
                return;
            }

            // Resolved ranges and the trigger average are applied in OnMinMaxResolveDone, not in
            // this method.
            _MinMaxResolver.Start(selectedVectors, _SuggestVectorsM.DurationSec, _SuggestVectorsM.SelectedAxis);

            _TriggersM.Triggers.ApplyBuiltInTemplate(_SuggestVectorsM);
            _ChartsM.SetSuggestedSignalsToOscilloscope(selectedVectors);
            _CommonM.SignalsSummary = _ChartsM.SignalsSummary;
            _CommonM.DurationSec = _SuggestVectorsM.DurationSec;
            // Suggested recordings always use a gap of 1 millisecond.
            _CommonM.GapMsec = 1;
        }

        private void OnResetProgressChanged(bool inReset)
        {
            Dispatcher.Invoke(() =>
            {
                EnableUI(!inReset);
            });
        }

        void EnableUI(bool isEnable)
        {
            BRD_Ctrl.IsEnabled = isEnable;
            CTRL_CommonV.IsEnabled = isEnable;
            CC_Main.IsEnabled = isEnable;
            TAB_Scope.IsEnabled = isEnable;
        }

        private void TabButtonsOnButtonClickedEvent(object s, SimpleEvent_EventArgs e)
        {
            switch (e.Message)
            {
                case "General, Triggers":
                    // Copies the summary again so the general tab reflects any edits made in chart
                    // setup.
                    _CommonM.SignalsSummary = _ChartsM.SignalsSummary;
                    CC_Main.Content = _TriggersV;
                    break;
                case "Charts Setup":
                    CC_Main.Content = _ChartsV;
                    break;
                case ScopeStr:
                    CC_Main.Content = _ScopePlotContainer;
                    break;
            }
            // Every click is saved, including messages that match no case.
            SettingsHandler.Instance.SetSettingsData(ScopeLastTabStr, e.Message);
        }

        private void BTN_SaveAsAgf_Click(object sender, RoutedEventArgs e)
        {
            _ScopePlotContainer.SaveAsAfrFile();
        }

        private void OnMinMaxResolveDone(MinMaxResolveResult result)
        {
            _ChartsM.SetResolvedMinMaxSignals(result);
            _TriggersM.SuggestVectorsM.MinMaxResolveInProgress = false;

            // Resolve average if trigger is one of them
            var trigger = _TriggersM.Triggers.Triggers[0];
            // Only the first trigger is checked, so Triggers must hold at least one entry; its
            // full parameter string is matched against result signal names.
            var trigFullMsg = trigger.GetTriggerFullParam();
            var triggerResult = result.Results.FirstOrDefault(res => res.SignalName == trigFullMsg);
            // For example, if the trigger's full parameter equals a resolved signal name whose
            // average is 12.5, the trigger value becomes 12.5.
            if (triggerResult != null)
                trigger.TrgrValue = triggerResult.Average;

            _StatusM.ResolvingMinMax = false;
            // The model flags are set on the calling thread, while the UI is re-enabled through
            // the dispatcher.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                EnableUI(true);
            }));
        }

        private void OnMinMaxResolveStart()
        {
            _TriggersM.SuggestVectorsM.MinMaxResolveInProgress = true;
            _StatusM.ResolvingMinMax = true;
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                EnableUI(false);
            }));
        }

        private void OnMinMaxResolverError(string err)
        {
            // The error is shown first; clearing the flags afterwards lets IsCanClose allow
            // closing again.
            OnError(err);
            _TriggersM.SuggestVectorsM.MinMaxResolveInProgress = false;
            _StatusM.ResolvingMinMax = false;
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                EnableUI(true);
            }));
        }
    }
}
