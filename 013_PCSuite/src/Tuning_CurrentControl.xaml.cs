/*
 * Hosts the current-loop tuning page: a CurrentHandler does the drive work, and this control wires
 * its events to the page's enabled state, the host's snapshot hook and the shared recording
 * viewer. Tab clicks choose which of the handler's three views fills CC_Main and save the choice
 * under "Current_SubTool", which the constructor reads back to restore the last tab. The page
 * starts disabled and is disabled again whenever Apply, Refresh or a handler operation starts; in
 * this class only OnOperationEnded turns it back on. SetGraphicControl must run before
 * ForfeitGraphicControl(false), since that branch puts back the stored viewer.
 */
using SyvaZo;
using Charter;
using DataRecLib;
using DataRecLib.Models;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TuningLib.Current;

namespace PCSuite
{
    public partial class Tuning_CurrentControl : StyledUserControl, IMainTool, ITuningPage, IRecordingTool, IPageWithStatus, IApplyOrRefreshData, GeneralComms.ISnapshotPage
    {
        /// <summary>
        /// Set by the host; the handler's own RequestSnapshot is forwarded here, and the
        /// null-conditional call means an unset hook is simply skipped.
        /// </summary>
        public Action RequestSnapshot { get; set; }

        public event SimpleEvent InternalToolChangedEvent;

        /// <summary>
        /// Created once and kept for the control's lifetime; supplies the three tab views, the
        /// measurement model and the recording events used below.
        /// </summary>
        private readonly CurrentHandler _CurrentHandler = new CurrentHandler();
        private DataRecLib.GraphicViewerControl _GraphicViewerControl;
        /// <summary>
        /// Shown in the recording area in place of the viewer while graphics are forfeited.
        /// </summary>
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        /// <summary>
        /// These strings are both the tab keys compared in TAB_Buttons_Clicked and the values saved
        /// in settings, so changing one means a saved value no longer matches any tab.
        /// </summary>
        private const string CurrTuneStr = "Current Tuning";
        private const string CurrStepStr = "Current Step Command";
        private const string CurrOLStr = "Current Open Loop";

        public Tuning_CurrentControl()
        {
            this.InitializeComponent();

            // Disabling the whole page for the length of a handler operation blocks further clicks
            // until it ends.
            _CurrentHandler.OnOperationStarted += () => { EnableConnectedControl(false); };
            _CurrentHandler.OnOperationEnded += () => { EnableConnectedControl(true); };
            _CurrentHandler.RequestSnapshot += () => { RequestSnapshot?.Invoke(); };

            TAB_Buttons.AddButton(CurrTuneStr, Local.Tab_CurrentTuning);
            TAB_Buttons.AddButton(CurrStepStr, Local.Tab_CurrentStepCommand);
            TAB_Buttons.AddButton(CurrOLStr, Local.Tab_CurrentOpenLoop);
            TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;

            // Restores the last chosen sub-tool, falling back to Current Tuning when nothing was
            // saved.
            string subToolName = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("Current_SubTool", CurrTuneStr);
            TAB_Buttons.ClickButton(subToolName);
            EnableConnectedControl(false);
        }

        #region PUIBLIC METHODS

        public void SetEstimatedBW(string result, string tooltip)
        {
            _CurrentHandler.MeasureBW_M.SetEstimatedBW(result, tooltip);
        }

        public void SetPrevNextButtonsState(bool prevEnabled, bool nextEnabled)
        {
            this.BTN_Prev.IsEnabled = prevEnabled;
            this.BTN_Next.IsEnabled = nextEnabled;
        }

        #endregion PUIBLIC METHODS

        #region INTERFACE IMPLEMENTATIONS

        /// <see cref="IMainTool.Connect(string)"/>
        public void Connect(string axis)
        {
            // The handler connects first, then AxisChanged stores the axis on it.
            _CurrentHandler.Connect(axis);
            AxisChanged(axis);
        }

        /// <see cref="IMainTool.Disconnect"/>
        public void Disconnect()
        {
            _CurrentHandler.Disconnect();
            EnableConnectedControl(false);
        }

        /// <see cref="IMainTool.IsCanExitPage"/>
        public bool IsCanExitPage()
        {
            // A running measurement needs a Yes to leave; on Yes it is flagged to cancel, and the
            // unsaved-changes prompt can still follow, so the user may be asked twice.
            if (_CurrentHandler.MeasureModel.MeasureInProgress)
            {
                if (!ModalDialogHandler.Instance.Show(CurrentTuning.ToolNameL, Local.Current_MeasureInProgress,
                    EDialogTheme.WhiteOnRed, Local.Yes, Local.No))
                    return false;
                _CurrentHandler.MeasureModel.CancelMeasure = true;
            }

            if (IsDataChanged() == false)
                return true;
            return ModalDialogHandler.Instance.Show(CurrentTuning.ToolNameL, CommonStrings.LooseChanges, EDialogTheme.WhiteOnRed, Local.Yes, Local.No);
        }

        /// <see cref="IMainTool.IsDataChanged"/>
        public bool IsDataChanged()
        {
            return _CurrentHandler.IsDataChanged;
        }

        /// <see cref="IMainTool.IsAllowedConnected"/>
        public bool IsAllowedConnected()
        {
            return true;
        }

        /// <see cref="IMainTool.DoShowCommunicationCombo"/>
        public bool DoShowCommunicationCombo()
        {
            return true;
        }

        /// <see cref="IMainTool.DoShowGeneralButtons"/>
        public bool DoShowGeneralButtons()
        {
            return true;
        }

        /// <see cref="IMainTool.DoShowAxisCombo"/>
        public bool DoShowAxisCombo()
        {
            return true;
        }

        /// <see cref="IMainTool.AxisChanged(string)"/>
        public void AxisChanged(string axis)
        {
            _CurrentHandler.Axis = axis;
        }

        public void ViewChanged(string newView) { }

        /// <summary>
        /// The argument must be a DataRecLib GraphicViewerControl or the cast throws; handlers are
        /// added with +=, so each call adds another full set of subscriptions.
        /// </summary>
        public void SetGraphicControl(object graphicViewerControl)
        {
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            this.CC_DataRec.Content = _GraphicViewerControl;
            _CurrentHandler.SetRecordingDataEvent += _GraphicViewerControl.SetRecordingData;
            _CurrentHandler.StartAutoRecordingEvent += () => _GraphicViewerControl.StartExtAutoRecording();
            _CurrentHandler.StartRecordingEvent += () => { _GraphicViewerControl.StartRecording(true); };
            _CurrentHandler.StopRecordingEvent += () => _GraphicViewerControl.StopExtAutoRecording();
            // Turns an uploaded result into a chart setup: the duration is the last minus the
            // first sample of the time line, so samples running from 0.0 to 0.5 give 0.5.
            _CurrentHandler.SetRecordingResEvent += (recRes) =>
            { 
                // First throws if no line has the title "Recording Time".
                ChartLine timeLine = recRes.Lines.First(l => l.Title == "Recording Time");
                RecDataSetup set = new RecDataSetup(timeLine.Data.Last() - timeLine.Data.First(), recRes.RecHeader.RecordingGap,true);
                
                int clrIdx = 0;
                // Each remaining line's title, without its first character, is looked up as a
                // mnemonic to get its CAN code, and colours are taken by index 0, 1, 2 in line
                // order.
                System.Collections.Generic.List<RecDataSetup.Vector> vects = recRes.Lines.Where(l => l.Title != "Recording Time").Select(
                    l => new RecDataSetup.Vector(CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(l.Title.Substring(1)).CANCode, ChartLine.GetColor(clrIdx++))).ToList();

                RecDataSetup.Chart vectCh = new RecDataSetup.Chart("Current Auto-PI", vects);

                set.ChartsData.Add(vectCh);

                // The setup is applied first, then the raw result is passed to the same viewer.
                _GraphicViewerControl.SetRecordingData(set);
                _GraphicViewerControl.SetRecUploadResult(recRes);
            };
        }
        public bool IsGraphicControlEnabledInCurrentView()
        {
            return true;
        }
        
        /// <see cref="IRecordingTool.ForfeitGraphicControl(bool)"/>
        public void ForfeitGraphicControl(bool doForfeit)
        {
            // While forfeited the handler is told graphics are external and the placeholder is
            // shown; restoring puts back whatever SetGraphicControl stored, which is null if it
            // was never called.
            if (doForfeit)
            {
                this.CC_DataRec.Content = _FloatingDataRecUsed;
                _CurrentHandler.ExternalGraphicsEnabled = true;
            }
            else
            {
                this.CC_DataRec.Content = _GraphicViewerControl;
                _CurrentHandler.ExternalGraphicsEnabled = false;
            }
        }

        /// <see cref="PageWithStatus.ApplyAll()"/>
        public void ApplyAll()
        {
            // Passes null sender and args; the click handlers use neither.
            BTN_ApplyAll_Click(null, null);
        }

        /// <see cref="PageWithStatus.RefreshAll()"/>
        public void RefreshAll()
        {
            BTN_RefreshAll_Click(null, null);
        }

        /// <see cref="PageWithStatus.SetStatusControl"/>
        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;
        }

        public void AppendSnapshotParams(GeneralComms.SnapshotParams p)
        {
            _CurrentHandler.AppendSnapshotParams(p);
        }
        #endregion INTERFACE IMPLEMENTATIONS

        #region CLASS UI METHODS
        
        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
        {
            // Disabled before the handler starts, so the page stays off until OnOperationEnded
            // fires.
            EnableConnectedControl(false);
            _CurrentHandler.RefreshAll();
        }

        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e)
        {
            EnableConnectedControl(false);
            _CurrentHandler.ApplyAll();
        }

        private void BTN_Prev_Click(object sender, RoutedEventArgs e)
        {
            // The host picks the navigation from the "Prev" or "Next" message;
            // SetPrevNextButtonsState lets it disable either end.
            this.InternalToolChangedEvent?.Invoke(this, new SimpleEvent_EventArgs("Prev"));
        }

        private void BTN_Next_Click(object sender, RoutedEventArgs e)
        {
            this.InternalToolChangedEvent?.Invoke(this, new SimpleEvent_EventArgs("Next"));
        }

        #endregion CLASS UI METHODS

        #region HELPER METHODS

        /// <summary>
        /// Control or disabled connected using parameter, intended for use when commands are running.
        /// </summary>
        private void EnableConnectedControl(bool isEnabled)
        {

            // Dispatcher.Invoke runs synchronously on the UI thread, so a caller on another thread
            // waits until IsEnabled is set.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = isEnabled;
            }));
        }

        /// <summary>
        /// An unknown message leaves CC_Main unchanged but is still saved as the sub-tool setting.
        /// </summary>
        private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            if (e.Message == CurrTuneStr)
            {
                CC_Main.Content = _CurrentHandler.CurrentTuning;
            }
            else if (e.Message == CurrStepStr)
            {
                CC_Main.Content = _CurrentHandler.CurrentCommand;
            }
            else if (e.Message == CurrOLStr)
            {
                CC_Main.Content = _CurrentHandler.CurrentOL;
            }
            SettingsHandler.Instance.SetSettingsData("Current_SubTool", e.Message);
        }
        #endregion HELPER METHODS
    }
}
