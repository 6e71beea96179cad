/*
 * Hosts a homing editor and a status poller for one axis. The StatusHandler polls HomingOn,
 * HomingStat and HomingStep into three off-screen text boxes; after each cycle their text is
 * passed to the editor on the UI thread. Apply and refresh disable the page until the editor
 * raises an upload-ended, download-ended or error event. The editor stays offline until Connect
 * finds the HomingDef mnemonic. Start homing applies with a true flag after a Central-i port
 * check, and cancel sends "MotorOn=0".
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteControls;
using StatusesLib;
using ToolsLib.Homing;

namespace PCSuite
{
    public partial class Tools_Homing : UserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
    {
        private GraphicViewerControl _GraphicViewerControl;

        private readonly HomingFlexible _HomingFlexible = new HomingFlexible();
        /// <summary>
        /// These text boxes are not displayed; they only receive values polled by the
        /// StatusHandler.
        /// </summary>
        private readonly TextBox _HomingStatTB = new TextBox();
        private readonly TextBox _HomingOnTB = new TextBox();
        private readonly TextBox _HomingStepTB = new TextBox();
        private readonly StatusHandler _StatusHandler = new StatusHandler("AlwaysUpdate");
        private readonly APISendWrapper _SendOneMessage = new APISendWrapper(true);
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        private readonly List<MsgToControlArgs> _StatusCommands;

        public Tools_Homing()
        {
            InitializeComponent();

            // Each of these events re-enables the page, undoing the IsEnabled = false set by
            // ApplyAll and RefreshAll.
            _HomingFlexible.UploadEndedEvent += EnableUI;
            _HomingFlexible.DownloadEndedEvent += EnableUI;
            _HomingFlexible.ErrorEvent += _ => EnableUI();

            //Homing tab:
            _HomingFlexible.BTN_ApplyAll.Click += (s, e) => ApplyAll();
            _HomingFlexible.BTN_RefreshAll.Click += (s, e) => RefreshAll();
            _HomingFlexible.BTN_StartHoming.Click += (s, e) => StartHoming();
            _HomingFlexible.BTN_CancelHoming.Click += (s, e) => CancelHoming();
            // Offline until Connect succeeds, and again after Disconnect.
            _HomingFlexible.SetOfflineMode(true);

            //Status tab:
           _StatusCommands = new List<MsgToControlArgs>
           {
               new MsgToControlArgs("HomingOn" ,   _HomingOnTB),
               new MsgToControlArgs("HomingStat",  _HomingStatTB),
               new MsgToControlArgs("HomingStep",  _HomingStepTB)
           };

           _StatusHandler.CommandsCycleEnded += () =>
           {
               // The cycle may end off the UI thread. Reading TextBox.Text and updating the editor
               // require the dispatcher, since WPF controls have thread affinity.
               Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => _HomingFlexible.SetHomingStatus(_HomingOnTB.Text, _HomingStatTB.Text, _HomingStepTB.Text)));
           };

           CC_Main.Content = _HomingFlexible;
        }

        //-------------------------------------------------------------------
        #region IMainTool Implementation

        public void Connect(string axis)
        {
            var homingDef = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("HomingDef");
            if (homingDef == null)
            {
                // Without HomingDef, the editor stays offline and no status polling starts.
                return;
            }

            // The step box is shown only if the controller knows HomingStep; the lookup key is
            // upper case.
            _HomingFlexible.TBOX_HomingStep.Visibility = CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey("HomingStep".ToUpper()) ? Visibility.Visible : Visibility.Collapsed;
            // Integer division: a MaxArrayIndex of 45 gives 4 steps.
            _HomingFlexible.MaxNumOfSteps = homingDef.MaxArrayIndex/10;
            _HomingFlexible.Axis = axis;
            _HomingFlexible.SetOfflineMode(false);

            _StatusHandler.Connect(axis, _StatusCommands);

            // Disables the page until the editor's download or error event re-enables it.
            RefreshAll();
        }

        public void Disconnect()
        {
            _StatusHandler.Disconnect(true);
            _HomingFlexible.SetOfflineMode(true);
        }

        public bool IsCanExitPage()
        {
            return  !IsDataChanged() || ModalDialogHandler.Instance.Show(HomingControl.ToolNameL, "Are you sure you wish to lose your changes?", EDialogTheme.Info, "Yes", "No");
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
            return  true;
        }

        public void AxisChanged(string axis)
        {
            // The editor and the poller both follow the new axis, and the data is reloaded for it.
            _HomingFlexible.Axis = axis;
            _StatusHandler.Axis = axis;
            RefreshAll();
        }

        public void ViewChanged(string newView)
        {
        }
        #endregion

        //-------------------------------------------------------------------
        #region IRecordingTool Implementation

        public void SetGraphicControl(object graphicViewerControl)
        {
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }

        public bool IsGraphicControlEnabledInCurrentView()
        {
            return true;
        }

        public void ForfeitGraphicControl(bool doForfeit)
        {
            if (doForfeit)
            {
                CC_DataRec.Content = _FloatingDataRecUsed;
            }
            else
            {
                CC_DataRec.Content = _GraphicViewerControl;
            }
        }

        #endregion

        //-------------------------------------------------------------------
        #region IApplyOrRefreshData Implementation

        public void ApplyAll()
        {
            IsEnabled = false;
            // False here; StartHoming calls the same method with true.
            _HomingFlexible.ApplyAll(false);
        }

        public void RefreshAll()
        {
            IsEnabled = false;
            _HomingFlexible.RefreshAll();
        }
        #endregion

        //-------------------------------------------------------------------
        #region IPageWithStatus Implementation
        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;
        }
        #endregion

        //-------------------------------------------------------------------
        #region ISnapshotPage Implementation
        public void AppendSnapshotParams(SnapshotParams p)
        {
            var homingDef = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("HomingDef");
            if (homingDef == null)
            {
                return;
            }

            var paramsList = new List<String>();
            // Indexes run from 1 up to MaxArrayIndex inclusive: a MaxArrayIndex of 3 gives
            // HomingDef[1], HomingDef[2] and HomingDef[3].
            for (int i = 1; i <= homingDef.MaxArrayIndex; ++i)
            {
                paramsList.Add($"HomingDef[{i}]");
            }

            p.AppendParams(paramsList);
        }
        #endregion

        //-------------------------------------------------------------------
        #region Misc private Methods

        private void StartHoming()
        {
            // On a Central-i master, the axis's first character selects the port. A disconnected
            // port shows a dialog and skips the apply.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster && !CiInfoHandler.Instance.IsPortConnected(_HomingFlexible.Axis[0]))
            {
                ModalDialogHandler.Instance.Force(HomingControl.ToolNameL, "Remote Central-i unit is disconnected.\nCan't perform Homing.", EDialogTheme.Info);
                return;
            }

            _HomingFlexible.ApplyAll(true);
        }

        private void CancelHoming()
        {
            // Cancelling turns the motor off on the current axis.
            _SendOneMessage.SendMessage(_HomingFlexible.Axis, "MotorOn=0");
        }

        private void EnableUI()
        {
            // The editor events may arrive off the UI thread, so IsEnabled is set through the
            // dispatcher.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => IsEnabled = true));
        }
        #endregion
    }
}
