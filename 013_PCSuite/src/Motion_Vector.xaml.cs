/*
 * Hosts the vector-motion page. It shows the VectorMotion model, a shared position filter and an
 * easy-data-recording view in one of two layouts, chosen by page height: one area switched by a
 * tab bar, or three stacked sections. The buttons send Begin, pause, continue and stop to the
 * selected axis. When the model reports new member axes, only the members' status rows are
 * connected, and the membership is saved in settings under the current axis. After the model's
 * pre-Begin download, recording can be set up and started first, with Begin sent only once the
 * recording start is acknowledged. The page stays disabled with statuses hidden until Connect and
 * again after Disconnect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using DataRecLib;
using DataRecLib.Models;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib;
using MotionLib.CNC;
using MotionLib.MultiAxes;
using MotionLib.Vector;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;


namespace PCSuite
{
    // ReSharper disable once InconsistentNaming.
    public partial class Motion_Vector : IMainTool, IRecordingTool, IApplyOrRefreshData, ISnapshotPage
    {
        /// <summary>
        /// Both the feature flag and the "VecPosFDef" message must be present, and most public
        /// entry points return early without them.
        /// </summary>
        private bool Supported =>
            CommAPIWrapper.Features_01.VectorMotion_Supported &&
            CommAPIWrapper.MessagesContainer.Contains("VecPosFDef");
        /// <summary>
        /// While disconnected the vector editor is always shown; only a connected controller
        /// without support gets the disabled notice instead.
        /// </summary>
        private object VectorView => (Supported || !CommAPIWrapper.Instance.IsConnected) ? (object)_Vector : _NotSupported;

        /// <summary>
        /// Settings key holding the last tab clicked in TAB_AllTabs, read again on Connect and
        /// whenever the page shrinks below the stacked layout.
        /// </summary>
        private const string VectorLastTab = "Vector_LastTab";

        /// <summary>
        /// Built in the constructor around _VecPosFilt, so the model and the position-filter view
        /// share one filter instance.
        /// </summary>
        private readonly VectorMotion _Vector;
        private readonly PosFilter _VecPosFilt = new PosFilter(true);
        private readonly EasyDataRecView _EasyDataRec = new EasyDataRecView(EasyDataRecView.EDRTypes.Vector);
        /// <summary>
        /// Begin has its own sender because its ErrorEvent handler stops automatic recording;
        /// pause, continue and stop go through _SendVecCtrl.
        /// </summary>
        private readonly APISendWrapper _SendBegin = new APISendWrapper(true);
        private readonly APISendWrapper _SendVecCtrl = new APISendWrapper(true);

        private readonly ToolDisabledNotice _NotSupported =
          new ToolDisabledNotice  { Width = Commons.FixedToolWidth, DisabledText = Local.Vector_NotSupported  };
        private readonly ToolDisabledNotice _NoVecPosFilt =
            new ToolDisabledNotice  { Width = Commons.FixedToolWidth, DisabledText = Local.Vector_NoPositionFilter  };

        /// <summary>
        /// One string serves as the button id in both tab bars and as a case label in the tab
        /// switch, so they must stay equal.
        /// </summary>
        private const string PosFiltStr = "Vector Position Filter";

        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new();
        /// <summary>
        /// Null until SetGraphicControl runs; the recording paths in
        /// DownloadBeforeBeginEndedHandler and the Begin error handler dereference it.
        /// </summary>
        private GraphicViewerControl _GraphicViewerControl;


        public Motion_Vector()
        {
            InitializeComponent();

            _Vector = new VectorMotion(_VecPosFilt);
            // Bindings in the view resolve against the model's VectorM, so the model has to exist
            // before this assignment.
            DataContext = _Vector.VectorM;

            TAB_Vector.AddButton("Vector Motion", Local.Tab_Vector);
            TAB_Vector.ClickButton("Vector Motion");

            TAB_PosFilt.AddButton(PosFiltStr, Local.Tab_PositionFilter);
            TAB_PosFilt.ClickButton(PosFiltStr);

            TAB_EasyDataRec.AddButton("Easy Data Recording", Local.Tab_EasyDataRecording);
            TAB_EasyDataRec.ClickButton("Easy Data Recording");

            // The combined bar gets all three buttons and is the only bar whose clicks are
            // handled; its choice fills CC_1.
            TAB_AllTabs.AddButton("Vector Motion", Local.Tab_Vector);
            TAB_AllTabs.AddButton(PosFiltStr, Local.Tab_PositionFilter);
            TAB_AllTabs.AddButton("Easy Data Recording", Local.Tab_EasyDataRecording);
            TAB_AllTabs.ButtonClickedEvent += AllTabsOnButtonClickedEvent;

            // Until member axes are known, the "no statuses" label is shown and every row is
            // inactive.
            CTRL_AxisStatuses.NoStatusesLabelVisibility = Visibility.Visible;
            for (int i = 0; i < CTRL_AxisStatuses.StatusesList.Count; i++)
            {
                CTRL_AxisStatuses.LabelsList[i].SetIsActive(false, false);
                CTRL_AxisStatuses.StatusesList[i].SetIsActive(false, false);
            }

            /* --- buttons --- */
            BTN_RefreshAll.Click += (s, e) => RefreshAll();
            BTN_ApplyAll.Click   += (s, e) => ApplyAll();
            BTN_Begin.Click      += (s, e) => _Vector.BeginVector();
            BTN_Pause.Click      += (s, e) => _SendVecCtrl.SendMessage(_Vector.Axis, "VecPause=1");
            BTN_Cont.Click       += (s, e) => _SendVecCtrl.SendMessage(_Vector.Axis, "VecPause=0");
            BTN_Stop.Click       += (s, e) => _SendVecCtrl.SendMessage(_Vector.Axis, "StopVec");

            /* --- Easy data recording --- */
            _Vector.AxisMembersChanged    += AxisMembersChangedHandler;
            _Vector.IsEasyDataRecValid    += () => _EasyDataRec.IsDefinedDataRecValid(6);
            _Vector.DownloadBeforeBeginEnded += DownloadBeforeBeginEndedHandler;
            // If Begin fails while auto-start recording is on, the recording that was started
            // ahead of Begin is stopped.
            _SendBegin.ErrorEvent += (_, _) =>
            {
                if (_EasyDataRec.IsAutoStartRec)
                    _GraphicViewerControl.StopExtAutoRecording();
            };
            // Recording options are loaded here and written back in Disconnect.
            _EasyDataRec.ReadFromSettings();

            HideAndDisableControls();
        }


        /********************************************************************************/
        #region |   Interfaces' implementations and public methods   |


        public void Connect(string axis)
        {
            // The last tab is restored before the support check, so an unsupported controller
            // still gets a tab, and the vector tab then shows the notice. In the stacked layout
            // CC_1 shows the vector view, as the other views already fill CC_2 and CC_3.
            if (ActualHeight > 1050)
                CC_1.Content = VectorView;
            else
                TAB_AllTabs.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(
                    VectorLastTab, "Vector Motion"));
            if (!Supported) return;

            CTRL_AxisStatuses.LabelsVisibility =
                CTRL_AxisStatuses.StatusesVisibility = Visibility.Visible;

            foreach (var l in CTRL_AxisStatuses.LabelsList)
                l.AxisStr = AxisHelper.AxisPostfix;

            // The page becomes enabled only after the model has connected.
            _Vector.Connect(axis);
            IsEnabled = true;
        }


        public void Disconnect()
        {
            HideAndDisableControls();
            foreach (var s in CTRL_AxisStatuses.StatusesList)
                s.Disconnect();

            _Vector.Disconnect();
            _EasyDataRec.SaveToSettings();
        }


        /// <summary>
        /// With unapplied changes, the user is asked, and the dialog's answer decides whether the
        /// page may be left.
        /// </summary>
        public bool IsCanExitPage() => !IsDataChanged() ||
            ModalDialogHandler.Instance.Show(
                "Vector Motion", CommonStrings.LooseChanges, EDialogTheme.Blue, Local.Yes, Local.No);


        public bool IsDataChanged() => _Vector.DataChanged;

        public bool IsAllowedConnected() => true;
        public bool DoShowCommunicationCombo() => true;
        public bool DoShowGeneralButtons() => true;
        public bool DoShowAxisCombo() => true;

        public void AxisChanged(string axis)
        {
            // Axis changes are ignored on an unsupported controller, leaving the model on its
            // previous axis.
            if (Supported) _Vector.Axis = axis;
        }

        public void ViewChanged(string newView) { }

        
        public void SetGraphicControl(object graphicViewerControl)
        {
            // The cast throws InvalidCastException for any other type.
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }

        public bool IsGraphicControlEnabledInCurrentView() => true;


        public void ForfeitGraphicControl(bool doForfeit)
        {
            // While another user holds the viewer, a placeholder takes its place; false puts the
            // viewer back.
            if (doForfeit)
                CC_DataRec.Content = _FloatingDataRecUsed;
            else
                CC_DataRec.Content = _GraphicViewerControl;
        }


        public void ApplyAll()
        {
            if (Supported) _Vector.ApplyAll();
        }

        public void RefreshAll()
        {
            if (Supported) _Vector.RefreshAll();
        }

        public void AppendSnapshotParams(SnapshotParams p) 
        { 
            if (!Supported) return;

            // Vector parameters are appended before the filter's, and nothing is appended when
            // unsupported.
            _Vector.AppendSnapshotParams(p);
            _VecPosFilt.AppendSnapshotParams(p);
        }


        #endregion




        /********************************************************************************/
        #region |   Private methods   |


        private void AllTabsOnButtonClickedEvent(object sender, SimpleEvent_EventArgs args)
        {
            // The choice is saved before the content swaps, so Connect and shrinking reopen this
            // tab.
            SettingsHandler.Instance.SetSettingsData(VectorLastTab, args.Message);
            switch (args.Message)
            {
                case "Vector Motion":
                    CC_1.Content = VectorView;
                    break;
                case PosFiltStr:
                    CC_1.Content = _VecPosFilt;
                    break;
                case "Easy Data Recording":
                    CC_1.Content = _EasyDataRec;
                    break;
            }
        }


        /// <summary>
        /// Above 1050 px every section is stacked and the combined bar is hidden. Below, one area
        /// is driven by the bar, and CC_2/CC_3 are cleared so the views can move into CC_1, since a
        /// WPF element can have only one parent.
        /// </summary>
        private void Motion_Vector_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Skips events that arrive before a real height is known.
            if (double.IsNaN(ActualHeight)) return;
            if (ActualHeight > 1050)
            {
                TAB_AllTabs.Visibility = System.Windows.Visibility.Collapsed;
                TAB_Vector.Visibility = System.Windows.Visibility.Visible;
                DP_2.Visibility = DP_3.Visibility = System.Windows.Visibility.Visible;
                // In the stacked layout CC_1 always shows the vector view, whatever tab was last
                // chosen.
                CC_1.Content = VectorView;
                CC_2.Content = _VecPosFilt;
                CC_3.Content = _EasyDataRec;
            }
            else
            {
                TAB_AllTabs.Visibility = System.Windows.Visibility.Visible;
                TAB_Vector.Visibility = System.Windows.Visibility.Collapsed;
                DP_2.Visibility = DP_3.Visibility = System.Windows.Visibility.Collapsed;
                CC_2.Content = CC_3.Content = null;

                // Clicking the stored tab refills CC_1, which may still hold the vector view from
                // the stacked layout.
                TAB_AllTabs.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(
                    VectorLastTab, "Vector Motion"));
            }
        }

        private void AxisMembersChangedHandler()
        {
            // Row i counts as a member when some member axis maps to index i; with members at
            // indices 0 and 2, areMembers starts true, false, true.
            var members = _Vector.VectorM.MemberAxes.Select(m => m.ToAxisIdx()).ToList();
            var areMembers = new List<bool>();
            for (int i = 0; i < CTRL_AxisStatuses.StatusesList.Count; i++)
            {
                if (members.Contains(i))
                {
                    CTRL_AxisStatuses.LabelsList[i].Visibility = Visibility.Visible;
                    CTRL_AxisStatuses.StatusesList[i].Connect();
                    areMembers.Add(true);
                }
                else
                {
                    CTRL_AxisStatuses.LabelsList[i].Visibility = Visibility.Collapsed;
                    CTRL_AxisStatuses.StatusesList[i].Disconnect();
                    areMembers.Add(false);
                }
            }
            // The label appears only when no row is a member.
            CTRL_AxisStatuses.NoStatusesLabelVisibility =
                areMembers.Any(d => d) ? Visibility.Collapsed : Visibility.Visible;

            // Every axis's IsMember joined by commas, e.g. "True,False,True", stored under a key
            // that includes the current axis.
            var settingsStr = _Vector.VectorM.VectorAxes.Aggregate("", (c, n) => c += $"{n.IsMember},").TrimEnd(',');
            SettingsHandler.Instance.SetSettingsData("VectorMemberAxes_" + _Vector.Axis, settingsStr);

            _EasyDataRec.SetMemberAxes(areMembers);
        }


        /// <summary>
        /// Dispatcher.Invoke is synchronous, so data is read from the view on the UI thread and is
        /// set before SetRecordingData uses it.
        /// </summary>
        private void DownloadBeforeBeginEndedHandler()
        {
            if (_EasyDataRec.IsAutoSetupRec)
            {
                RecDataSetup data = null;
                Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    data = _EasyDataRec.GetRecordingDataContainer(_Vector.Axis);
                }));
                _GraphicViewerControl.SetRecordingData(data);
            }

            // Begin waits for the recording start reply plus Thread.Sleep of five percent of the
            // recording time, which blocks the thread delivering the reply.
            if (_EasyDataRec.IsAutoStartRec) // Start recording and when ended by drv, send Begin
            {
                _GraphicViewerControl.RecStartReplyReceived += () =>
                {
                    Thread.Sleep(_EasyDataRec.FivePercentOfRecTimeMs);
                    _SendBegin.SendMessage(_Vector.Axis, "Begin");
                };
                // Both delegates are cleared when recording finishes, so the next Begin does not
                // attach a second send.
                _GraphicViewerControl.RecProcessFinished += (isSuccess) =>
                {
                    _GraphicViewerControl.RecStartReplyReceived = null;
                    _GraphicViewerControl.RecProcessFinished = null;
                };
                _GraphicViewerControl.StartRecording(true);
            }
            else
                _SendBegin.SendMessage(_Vector.Axis, "Begin");
        }


        /// <summary>
        /// The label and status groups are set Hidden and each entry Collapsed;
        /// AxisMembersChangedHandler later shows the member labels again.
        /// </summary>
        private void HideAndDisableControls()
        {
            IsEnabled = false;
            CTRL_AxisStatuses.LabelsVisibility = CTRL_AxisStatuses.StatusesVisibility = Visibility.Hidden;
            for (int i = 0; i < CTRL_AxisStatuses.StatusesList.Count; i++) // two lists are same count.
            {
                CTRL_AxisStatuses.LabelsList[i].Visibility = CTRL_AxisStatuses.StatusesList[i].Visibility =
                    Visibility.Collapsed;
            }
        }


        #endregion
    }
}
