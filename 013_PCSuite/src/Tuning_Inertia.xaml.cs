/*
 * Hosts three sub-panels for an axis (statuses, operation, configuration) and switches between
 * them with tab buttons, saving the chosen tab in the settings. Reading and writing go through a
 * chain of calls. A refresh or apply first locks the page, then runs the Configuration step. When
 * that step ends, the matching Operation step starts. The page unlocks only when Operation ends or
 * either step reports an error. It also holds the shared recording graph, swapping in a
 * placeholder while the graph is in use elsewhere.
 */
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;
using System.Windows;
using System.Windows.Controls;
using TuningLib.Inertia;

namespace PCSuite {
    public partial class Tuning_Inertia : StyledUserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage {
        /// <summary>
        /// Each panel is created once and kept for the life of the page, so switching tabs keeps
        /// its state and unsaved edits.
        /// </summary>
        private readonly Operation _Operation = new Operation();
        private readonly Statuses _Statuses = new Statuses();
        private readonly TuningLib.Inertia.Configuration _Configuration = new TuningLib.Inertia.Configuration();
        /// <summary>
        /// Shown in the graph area in place of the viewer while the graph is forfeited.
        /// </summary>
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();
        private GraphicViewerControl _GraphicViewerControl;

        /// <summary>
        /// These keys label the tab buttons, are compared in the click handler, and are the values
        /// stored under the "Inertia_SubTool" setting.
        /// </summary>
        private const string StatusesStr = "Statuses";
        private const string OperationStr = "Operation";
        private const string ConfigurationStr = "Configuration";

        public Tuning_Inertia() {
            InitializeComponent();

            // Configuration does not unlock the page when it succeeds. It hands off to Operation,
            // whose own end events unlock the page.
            _Configuration.UploadEndedEvent += (s, e) => { _Operation.RefreshAll(); };
            _Configuration.DownloadEndedEvent += (s, e) => { _Operation.ApplyAll(); };
            _Configuration.ErrorEvent += (s, e) => { EnableConnectedControl(true); };

            _Operation.UploadEndedEvent += (s, e) => { EnableConnectedControl(true); };
            _Operation.DownloadEndedEvent += (s, e) => { EnableConnectedControl(true); };
            _Operation.ErrorEvent += (s, e) => { EnableConnectedControl(true); };

            TAB_Buttons.AddButton(StatusesStr, Local.Tab_Statuses);
            TAB_Buttons.AddButton(OperationStr, Local.Tab_OperationStr);
            TAB_Buttons.AddButton(ConfigurationStr, Local.Tab_Configuration);
            TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;
            // Restores the last saved tab, or Statuses when no setting is stored.
            TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("Inertia_SubTool", StatusesStr));

            // The page stays locked until a connection triggers the first refresh.
            EnableConnectedControl(false);
        }

        public void Connect(string axis) {
            _Operation.Connect(axis);
            _Configuration.Connect(axis);
            _Statuses.Connect(axis);
            // Runs last, so the panels are already connected when AxisChanged starts the refresh.
            AxisChanged(axis);
        }

        public void Disconnect() {
            _Operation.Disconnect();
            _Configuration.Disconnect();
            _Statuses.Disconnect();
            EnableConnectedControl(false);
        }

        public bool IsCanExitPage() {
            // When nothing has changed this returns true without asking. Otherwise the dialog's
            // answer decides whether the page may be left.
            return !IsDataChanged() || ModalDialogHandler.Instance.Show(TuningLib.Inertia.Configuration.ToolNameL, CommonStrings.LooseChanges, EDialogTheme.Default, Local.Yes, Local.No);
        }

        public bool IsDataChanged() {
            // Only Operation and Configuration are counted. Statuses never blocks leaving the
            // page.
            return _Operation.IsDataChanged || _Configuration.IsDataChanged;
        }

        public bool IsAllowedConnected() => true;

        public bool DoShowCommunicationCombo() => true;

        public bool DoShowGeneralButtons() => true;

        public bool DoShowAxisCombo() => true;

        public void AxisChanged(string axis) {
            _Configuration.Axis = axis;
            _Operation.Axis = axis;
            _Statuses.Axis = axis;
            // Switching axis always re-reads every panel, which locks the page until the chain
            // ends.
            BTN_RefreshAll_Click(null, null);
        }

        public void ViewChanged(string newView) {
        }

        public void SetGraphicControl(object graphicViewerControl) {
            // The direct cast throws InvalidCastException if the object is not a
            // GraphicViewerControl.
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }

        public bool IsGraphicControlEnabledInCurrentView() {
            return true;
        }

        public void ForfeitGraphicControl(bool doForfeit) {
            if (doForfeit) {
                CC_DataRec.Content = _FloatingDataRecUsed;
            } else {
                // Restores the stored viewer. Before SetGraphicControl has run, this is null and
                // the area is empty.
                CC_DataRec.Content = _GraphicViewerControl;
            }
        }

        public void ApplyAll() {
            BTN_ApplyAll_Click(null, null);
        }

        public void RefreshAll() {
            BTN_RefreshAll_Click(null, null);
        }

        public void SetStatusControl(object statusControl) {
            StatusContainer.Content = statusControl;
        }

        public void AppendSnapshotParams(SnapshotParams p) {
            _Operation.AppendSnapshotParams(p);
            _Configuration.AppendSnapshotParams(p);
        }

        /// <summary>
        /// Locks the page first, then starts the chain from Configuration.
        /// </summary>
        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e) {
            EnableConnectedControl(false);
            _Configuration.RefreshAll();
        }

        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e) {
            EnableConnectedControl(false);
            _Configuration.ApplyAll();
        }

        /// <summary>
        /// An unknown message leaves the shown panel unchanged but is still saved as the setting.
        /// </summary>
        private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e) {
            if (e.Message == StatusesStr) {
                CC_Main.Content = _Statuses;
            } else if (e.Message == OperationStr) {
                CC_Main.Content = _Operation;
            } else if (e.Message == ConfigurationStr) {
                CC_Main.Content = _Configuration;
            }

            SettingsHandler.Instance.SetSettingsData("Inertia_SubTool", e.Message);
        }

        private void EnableConnectedControl(bool isEnabled) {
            // Invoke runs the change on the UI thread and waits for it, so the end and error
            // handlers can call this from any thread.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() => {
                CC_Main.IsEnabled = isEnabled;
                BTN_RefreshAll.IsEnabled = isEnabled;
                BTN_ApplyAll.IsEnabled = isEnabled;
            }));
        }
    }
}
