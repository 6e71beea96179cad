/*
 * Hosts a homing panel with a status strip and a data-recorder area, and drives it from the
 * controller connection. The panel's buttons call back into this page, which disables itself for
 * every apply or refresh and enables itself again when the panel reports an upload end, a download
 * end or an error. A status handler polls three homing values into hidden text boxes, and after
 * each poll cycle the page passes their text to the panel on the UI thread. Cancel sends a
 * motor-off message straight to the axis.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GeneralServices.Interfaces;
using GeneralComms;
using StatusesLib;
using GeneralServices;
using ToolsLib.Homing;
using DataRecLib;
using QualaTix;
using PCSuiteControls;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Tools_Homing.xaml
    /// </summary>
    public partial class Tools_Homing : PCSuiteCommons.StyledUserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
    {
        private readonly HomingFlexible _HomingFlexible = new HomingFlexible();
        private GraphicViewerControl _GraphicViewerControl;
        /// <summary>
        /// Never shown: these three boxes only receive the polled status text so it can be read
        /// back as strings after each cycle.
        /// </summary>
        private readonly TextBox _HomingStatTB = new TextBox();
        private readonly TextBox _HomingOnTB = new TextBox();
        private readonly TextBox _HomingStepTB = new TextBox();
        /// <summary>
        /// Pairs each polled mnemonic with the text box that receives its value; handed to the
        /// status handler on Connect.
        /// </summary>
        private readonly List<MsgToControlArgs> _StatusCommands;
        private readonly StatusHandler _StatusHandler = new StatusHandler("AlwaysUpdate");
        private readonly APISendWrapper _SendMotorOff = new APISendWrapper(true);
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        public Tools_Homing()
        {
            InitializeComponent();
            // ApplyAll and RefreshAll disable the page first, so these three handlers are what
            // enables it again.
            _HomingFlexible.UploadEndedEvent += EnableUI;
            _HomingFlexible.DownloadEndedEvent += EnableUI;
            _HomingFlexible.ErrorEvent += (_) => EnableUI();

            _HomingFlexible.BTN_ApplyAll.Click += (object s, RoutedEventArgs e) => ApplyAll();
            _HomingFlexible.BTN_RefreshAll.Click += (object s, RoutedEventArgs e) => RefreshAll();
            _HomingFlexible.BTN_StartHoming.Click += (object s, RoutedEventArgs e) => StartHoming();
            _HomingFlexible.BTN_CancelHoming.Click += (object s, RoutedEventArgs e) => CancelHoming();
            _HomingFlexible.BTN_QuickPerformHome.Click += (object s, RoutedEventArgs e) => StartHoming();
            // Starts offline; Connect switches the panel online only when the controller defines
            // HomingDef.
            _HomingFlexible.SetOfflineMode(true);

            _StatusCommands = new List<MsgToControlArgs>()
            {
                new MsgToControlArgs("HomingOn", _HomingOnTB),
                new MsgToControlArgs("HomingStat", _HomingStatTB),
                new MsgToControlArgs("HomingStep", _HomingStepTB),
            };

            // Dispatcher.Invoke runs the read-and-push on the UI thread, where the text boxes can
            // be touched.
            _StatusHandler.CommandsCycleEnded += () => Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                    delegate
                    {
                        _HomingFlexible.SetHomingStatus(_HomingOnTB.Text, _HomingStatTB.Text, _HomingStepTB.Text);
                    }));

            CC_Main.Content = _HomingFlexible;
        }
        public void Connect(string axis)
        {
            // Without a HomingDef message the panel stays offline and no status polling starts.
            var messageData = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("HomingDef");
            if (messageData == null)
                return;
            // The step box is shown only when the controller knows the HomingStep mnemonic.
            _HomingFlexible.TBOX_HomingStep.Visibility = SyvaZo.CommAPIWrapper.MessagesContainer.Contains("HomingStep") ?
                    Visibility.Visible : Visibility.Collapsed;
            // Integer division: a HomingDef with MaxArrayIndex 55 gives 5 steps.
            _HomingFlexible.MaxNumOfSteps = messageData.MaxArrayIndex / 10;
            _HomingFlexible.Axis = axis;
            _HomingFlexible.SetOfflineMode(false);
            // Polling starts once the panel is online; the closing RefreshAll keeps the page
            // disabled until the panel reports its read.
            _StatusHandler.Connect(axis, _StatusCommands);
            RefreshAll();
        }
        public void Disconnect()
        {
            _StatusHandler.Disconnect(true);
            _HomingFlexible.SetOfflineMode(true);
        }
        public bool IsCanExitPage()
        {
            // Leaving is allowed at once when nothing changed; otherwise the result is the answer
            // to the lose-changes warning.
            return !IsDataChanged() || ModalDialogHandler.Instance.Show(HomingControl.ToolNameL, CommonStrings.LooseChanges, EDialogTheme.Warning, Local.Yes, Local.No);
        }
        public bool IsDataChanged()
        {
            return _HomingFlexible.IsDataChanged;
        }
        public bool IsAllowedConnected()
        {
            return true;
        }
        public bool DoShowCommunicationCombo()
        {
            return true;
        }
        public bool DoShowGeneralButtons()
        {
            return true;
        }
        public bool DoShowAxisCombo()
        {
            return true;
        }
        public void AxisChanged(string axis)
        {
            _HomingFlexible.Axis = axis;
            _StatusHandler.Axis = axis;
            RefreshAll();
        }
        public void ViewChanged(string newView)
        {
        }
        public void SetGraphicControl(object graphicViewerControl)
        {
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }
        public bool IsGraphicControlEnabledInCurrentView()
        {
            return true;
        }
        /// <summary>
        /// While another view holds the recorder, a placeholder fills CC_DataRec; giving it back
        /// shows the recorder stored by SetGraphicControl.
        /// </summary>
        public void ForfeitGraphicControl(bool doForfeit)
        {
            if (doForfeit)
                CC_DataRec.Content = _FloatingDataRecUsed;
            else
                CC_DataRec.Content = _GraphicViewerControl;
        }
        public void ApplyAll()
        {
            IsEnabled = false;
            _HomingFlexible.ApplyAll(false);
        }
        public void RefreshAll()
        {
            IsEnabled = false;
            _HomingFlexible.RefreshAll();
        }
        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;
        }
        public void AppendSnapshotParams(SnapshotParams p)
        {
            var messageData = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("HomingDef");
            if (messageData == null)
                return;
            List<string> paramNames = new List<string>();
            // Indices run from 1 through MaxArrayIndex inclusive, so a MaxArrayIndex of 3 adds
            // HomingDef[1], HomingDef[2] and HomingDef[3].
            for (int i = 1; i <= messageData.MaxArrayIndex; ++i)
                paramNames.Add($"HomingDef[{i}]");
            p.AppendParams(paramNames);
        }
        private void StartHoming()
        {
            // When this controller is the Ci master and the port for the selected axis is not
            // connected, homing is refused with a warning and nothing is applied.
            if (SyvaZo.CommAPIWrapper.IdentityContainer.IsCiMaster && !CiInfoHandler.Instance.IsPortConnected(SyvaZo.Services.SyvaZoAxisHelper.ToAxisChar(_HomingFlexible.Axis)))
            {
                ModalDialogHandler.Instance.Force(HomingControl.ToolNameL, Local.Homing_RemoteDisconnected, EDialogTheme.Warning);
                return;
            }
            _HomingFlexible.ApplyAll(true);
        }
        private void CancelHoming()
        {
            // Cancel does not go through the panel: it sends MotorOn=0 to the current axis.
            _SendMotorOff.SendMessage(_HomingFlexible.Axis, "MotorOn=0");
        }
        private void EnableUI()
        {
            // The panel's end events may arrive off the UI thread; Invoke sets IsEnabled on the UI
            // thread.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                    delegate
                    {
                        IsEnabled = true;
                    }));
        }
    }
}
