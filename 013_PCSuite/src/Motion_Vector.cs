/*
 * Hosts three panels for vector motion: the vector motion editor, a vector position filter and an
 * easy data recording setup. When the page is taller than 1050 it shows them side by side;
 * otherwise it shows one at a time behind a tab strip that remembers the last choice in settings.
 * Connect, apply, refresh, axis changes and snapshots reach the VectorMotion object only when the
 * controller reports vector motion and knows the "VecPosFDef" mnemonic. Begin is two-stage:
 * VectorMotion first downloads its data, then raises DownloadBeforeBeginEnded. Its handler sends
 * the "Begin" message, optionally after preparing or starting a recording in the shared graphic
 * viewer. Member-axis changes decide which axis status rows are shown and connected, and they are
 * saved per axis.
 */
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib.CNC;
using MotionLib.Vector;
using PCSuiteControls;
using DataRecLib.Models;
using MotionLib.MultiAxes;

namespace PCSuite
{
    public partial class Motion_Vector : UserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, ISnapshotPage
    {
        /// <summary>
        /// Supplied by SetGraphicControl. It must be set before a Begin runs with auto setup or
        /// auto start recording, because the Begin handlers use it without a check.
        /// </summary>
        private GraphicViewerControl _GraphicViewerControl;

        private readonly VectorMotion _Vector;
        /// <summary>
        /// The same filter instance is passed to VectorMotion in the constructor and shown as its
        /// own panel, so both work on one object.
        /// </summary>
        private readonly PosFilter _VecPosFilt = new PosFilter(true);
        private readonly EasyDataRecView _EasyDataRec = new EasyDataRecView(EasyDataRecView.EDRTypes.Default);

        /// <summary>
        /// Only the Begin message goes through this wrapper, so its ErrorEvent handler (which stops
        /// auto recording) reacts to Begin failures alone; pause, continue and stop use the
        /// separate wrapper below.
        /// </summary>
        private readonly APISendWrapper _SendBegin  = new APISendWrapper(true);
        private readonly APISendWrapper _SendVecCtrl  = new APISendWrapper(true);

        /// <summary>
        /// Settings key under which the last tab clicked in TAB_AllTabs is stored; Connect and
        /// resizing read it back, defaulting to "Vector Motion".
        /// </summary>
        private const string VectorLastTab = "Vector_LastTab";

        //-------------------------------------------------------------------
        private const string PosFiltStr = "Vector Position Filter";

        //-------------------------------------------------------------------
        private bool Supported => CommAPIWrapper.IdentityContainer.VectorMotion_Supported &&
                                  CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("VecPosFDef".ToLower());

        /// <summary>
        /// Shown in place of the vector panel by VectorView when a connected controller lacks
        /// support.
        /// </summary>
        private readonly ToolDisabledNotice _NotSupported = new ToolDisabledNotice
        {
            Width = Commons.FixedToolWidth,
            DisabledText = "This connected controller doesn't support the 'Vector Motion' feature.",
        };

        private readonly ToolDisabledNotice _NoVecPosFilt = new ToolDisabledNotice
        {
            Width = Commons.FixedToolWidth,
            DisabledText = "This connected controller doesn't support Vector Position Filter.",
        };

        /// <summary>
        /// Placeholder put in the recording area while the graphic viewer is forfeited to another
        /// window.
        /// </summary>
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        /// <summary>
        /// Returns the not-supported notice only while connected; when disconnected it returns the
        /// vector panel even if Supported is false.
        /// </summary>
        private object VectorView
        {
            get
            {
                if (!Supported && CommAPIWrapper.Instance.IsConnected)
                {
                    return _NotSupported;
                }

                return _Vector;
            }
        }

        //-------------------------------------------------------------------
        #region Constructor
        public Motion_Vector()
        {
            InitializeComponent();
            // VectorMotion is created after InitializeComponent, and the page's DataContext is its
            // VectorM model, so XAML bindings target that model.
            _Vector = new VectorMotion(_VecPosFilt);

            DataContext = _Vector.VectorM;

            // The three single-button strips select their only button immediately. TAB_AllTabs
            // gets all three buttons but no click here; Connect or a size change selects its tab.
            TAB_Vector .AddButton("Vector Motion"); TAB_Vector .ClickButton("Vector Motion");
            TAB_PosFilt.AddButton(PosFiltStr);      TAB_PosFilt.ClickButton(PosFiltStr);
            TAB_EasyDataRec.AddButton("Easy Data Recording"); TAB_EasyDataRec.ClickButton("Easy Data Recording");
            TAB_AllTabs.AddButton("Vector Motion");
            TAB_AllTabs.AddButton(PosFiltStr);
            TAB_AllTabs.AddButton("Easy Data Recording");
            TAB_AllTabs.ButtonClickedEvent += AllTabsOnButtonClickedEvent;

            //Axis Statuses: Config
            CTRL_AxisStatuses.NoStatusesLabelVisibility = Visibility.Visible;
            // Every label and status row starts inactive. AxisMembersChangedHandler later shows
            // and connects only the rows of member axes.
            for (int i = 0; i < CTRL_AxisStatuses.StatusesList.Count; i++)
            {
                CTRL_AxisStatuses.LabelsList[i]   .SetIsActive(false, false);
                CTRL_AxisStatuses.StatusesList[i] .SetIsActive(false, false);
            }

            BTN_RefreshAll.Click += (s, e) => RefreshAll();
            BTN_ApplyAll  .Click += (s, e) => ApplyAll();
            // This does not send "Begin" itself. DownloadBeforeBeginEndedHandler sends it once
            // VectorMotion reports that its download finished.
            BTN_Begin     .Click += (s, e) => _Vector.BeginVector();
            // VecPause=1 pauses and VecPause=0 continues; all three control messages go to the
            // axis currently selected in VectorMotion.
            BTN_Pause     .Click += (s, e) => _SendVecCtrl.SendMessage(_Vector.Axis, "VecPause=1");
            BTN_Cont      .Click += (s, e) => _SendVecCtrl.SendMessage(_Vector.Axis, "VecPause=0");
            BTN_Stop      .Click += (s, e) => _SendVecCtrl.SendMessage(_Vector.Axis, "StopVec");

            _Vector.AxisMembersChanged += AxisMembersChangedHandler;
            // VectorMotion asks the recording panel whether its defined recording is valid through
            // this callback.
            _Vector.IsEasyDataRecValid += () => _EasyDataRec.IsDefinedDataRecValid(6);
            _Vector.DownloadBeforeBeginEnded += DownloadBeforeBeginEndedHandler;

            // If sending Begin fails while auto start recording is selected, the recording already
            // started in DownloadBeforeBeginEndedHandler is stopped.
            _SendBegin.ErrorEvent += (sender, args) =>
            {
                if (_EasyDataRec.IsAutoStartRec)
                {
                    _GraphicViewerControl.StopExtAutoRecording();
                }
            };

            // Recording panel options are loaded here and written back in Disconnect.
            _EasyDataRec.ReadFromSettings();

            // The page starts disabled and hidden; only a successful Connect on a supported
            // controller enables it.
            HideAndDisableControls();
        }

        #endregion
        //-------------------------------------------------------------------
        #region IMainTool Implementation

        public void Connect(string axis)
        {
            // Uses the same 1050 height threshold as Motion_Vector_OnSizeChanged: a tall page
            // shows the vector view directly, a short one restores the saved tab.
            if (ActualHeight > 1050)
            {
                CC_1.Content = VectorView;
            }
            else
            {
                TAB_AllTabs.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(VectorLastTab, "Vector Motion"));
            }

            // On an unsupported controller the page stays disabled from HideAndDisableControls,
            // even though a tab's content was already set above.
            if (!Supported)
            {
                return;
            }

            CTRL_AxisStatuses.LabelsVisibility   = Visibility.Visible;
            CTRL_AxisStatuses.StatusesVisibility = Visibility.Visible;
            foreach (AxisLabel l in CTRL_AxisStatuses.LabelsList)
            {
                l.AxisStr = AxisHelper.AxisPostfix;
            }

            _Vector.Connect(axis);
            // Enabled only after VectorMotion has connected to the axis.
            IsEnabled = true;
        }

        public void Disconnect()
        {
            // Hides all rows and disconnects every status row. It also saves the recording options
            // loaded in the constructor.
            HideAndDisableControls();

            foreach (AxisStatuses s in CTRL_AxisStatuses.StatusesList)
            {
                s.Disconnect();                
            }

            _Vector.Disconnect();
            _EasyDataRec.SaveToSettings();
        }

        public bool IsCanExitPage()
        {
            // Leaving is allowed when nothing changed; otherwise the confirmation dialog's answer
            // decides.
            return  !IsDataChanged() || ModalDialogHandler.Instance.Show("Vector Motion", "Are you sure you wish to lose your changes?", EDialogTheme.Info, "Yes", "No");
        }

        public bool IsDataChanged()
        {
            return _Vector.DataChanged;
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
            if (Supported)
            {
                // Axis changes are ignored on an unsupported controller.
                _Vector.Axis = axis;
            }
        }

        public void ViewChanged(string newView)
        {
            
        }
        #endregion

        //-------------------------------------------------------------------
        #region IRecordingTool Implementation

        public void SetGraphicControl(object graphicViewerControl)
        {
            // A direct cast, so passing any other type throws InvalidCastException.
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }

        public bool IsGraphicControlEnabledInCurrentView()
        {
            return true;
        }

        public void ForfeitGraphicControl(bool doForfeit)
        {
            // True swaps in the placeholder while another window uses the viewer; false puts the
            // shared viewer back.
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
            // No-op on an unsupported controller; RefreshAll below follows the same rule.
            if (Supported)
            {
                _Vector.ApplyAll();
            }
        }

        public void RefreshAll()
        {
            if (Supported)
            {
                _Vector.RefreshAll();
            }
        }

        #endregion
        
        //-------------------------------------------------------------------
        #region Events Handlers

        private void AllTabsOnButtonClickedEvent(object sender, SimpleEvent_EventArgs args)
        {
            // The name is saved before switching, so Connect and resizing can restore it. The case
            // labels must match the button texts added in the constructor.
            SettingsHandler.Instance.SetSettingsData(VectorLastTab, args.Message);
            switch (args.Message)
            {
                case "Vector Motion":
                    CC_1.Content = VectorView;
                    break;

                case PosFiltStr:
                    CC_1.Content = _VecPosFilt;
                    break;

                case ("Easy Data Recording"):
                    CC_1.Content = _EasyDataRec;
                    break;
            }
        }

        private void Motion_Vector_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Skips layout while the height is not yet a number.
            if (double.IsNaN(ActualHeight))
            {
                return;
            }


            if (ActualHeight > 1050)
            {
                TAB_AllTabs .Visibility =  Visibility.Hidden;
                TAB_Vector  .Visibility =  Visibility.Visible;

                DP_2. Visibility =  Visibility.Visible;
                DP_3. Visibility =  Visibility.Visible;

                // CC_1 is reassigned before CC_2 and CC_3 because a WPF element can have only one
                // parent. The filter or recording panel currently in CC_1 must be released before
                // it is placed in another ContentControl.
                CC_1.Content = VectorView;
                CC_2.Content = _VecPosFilt;
                CC_3.Content = _EasyDataRec;
            }
            else
            {
                TAB_AllTabs .Visibility =  Visibility.Visible;
                TAB_Vector  .Visibility =  Visibility.Hidden;

                DP_2. Visibility =  Visibility.Hidden;
                DP_3. Visibility =  Visibility.Hidden;

                // Same single-parent rule: the filter and recording panels are detached here so
                // the tab click below can place one of them in CC_1.
                CC_2.Content = null;
                CC_3.Content = null;

                TAB_AllTabs.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(VectorLastTab, "Vector Motion"));

            }
        }

        private void AxisMembersChangedHandler()
        {
            // Member axes are mapped to row indexes. If they map to 0 and 2, rows 0 and 2 are
            // shown and connected, all others are hidden and disconnected, and the flags become
            // true,false,true,false,...
            List<int> membersAxes = _Vector.VectorM.MemberAxes.Select(m => NumbersHelper.ToAxisIdx(m)).ToList();
            List<bool> statusesVisibility = new List<bool>();
            for (int i = 0; i < CTRL_AxisStatuses.StatusesList.Count; i++)
            {
                if (membersAxes.Contains(i))
                {
                    CTRL_AxisStatuses.LabelsList[i]   .Visibility = Visibility.Visible;
                    CTRL_AxisStatuses.StatusesList[i] .Visibility = Visibility.Visible;

                    CTRL_AxisStatuses.StatusesList[i].Connect();
                    statusesVisibility.Add(true);
                }
                else
                {
                    CTRL_AxisStatuses.LabelsList[i]   .Visibility = Visibility.Hidden;
                    CTRL_AxisStatuses.StatusesList[i] .Visibility = Visibility.Hidden;

                    CTRL_AxisStatuses.StatusesList[i].Disconnect();
                    statusesVisibility.Add(false);
                }
            }

            // The "no statuses" label appears only when no row is visible.
            CTRL_AxisStatuses.NoStatusesLabelVisibility = statusesVisibility.Any(d => d) ? Visibility.Collapsed : Visibility.Visible;

            // Joins every vector axis's IsMember flag with commas, for example "True,False,True",
            // and stores it under a key that includes the current axis.
            var vAxes = _Vector.VectorM.VectorAxes.Aggregate("", (c, n) => c += $"{n.IsMember},").TrimEnd(',');
            SettingsHandler.Instance.SetSettingsData($"VectorMemberAxes_{_Vector.Axis}", vAxes);

            // The recording panel receives the same per-row flags, indexed like the status rows.
            _EasyDataRec.SetMemberAxes(statusesVisibility);
        }

        private void DownloadBeforeBeginEndedHandler()
        {
            if (_EasyDataRec.IsAutoSetupRec)
            {
                RecDataSetup data = null;
                // The recording container is built on the UI thread with a synchronous Invoke, so
                // data is assigned before it is handed to the viewer.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => data = _EasyDataRec.GetRecordingDataContainer(_Vector.Axis)));

                _GraphicViewerControl.SetRecordingData(data);
            }

            // With auto start, Begin is sent only after the viewer reports that the recording
            // started, after waiting FivePercentOfRecTimeMs milliseconds.
            if (_EasyDataRec.IsAutoStartRec)
            {
                _GraphicViewerControl.RecStartReplyReceived += () =>
                {
                    System.Threading.Thread.Sleep(_EasyDataRec.FivePercentOfRecTimeMs);
                    _SendBegin.SendMessage(_Vector.Axis, "Begin");
                };

                // Both callbacks are added with +=, so clearing them when the recording finishes
                // keeps them from firing again on the next recording.
                _GraphicViewerControl.RecProcessFinished += (isSuccess) =>
                {
                    _GraphicViewerControl.RecStartReplyReceived = null;
                    _GraphicViewerControl.RecProcessFinished = null;
                };
                _GraphicViewerControl.StartRecording(true);
            }
            else
            {
                // Without auto start, Begin is sent as soon as the download has ended.
                _SendBegin.SendMessage(_Vector.Axis, "Begin");
            }
        }

        #endregion

        //-------------------------------------------------------------------
        #region Misc private methods

        private void HideAndDisableControls()
        {
            // Used at construction and on disconnect, so the page is disabled and every axis row
            // hidden until Connect and a member-axis change show them again.
            IsEnabled = false;
            CTRL_AxisStatuses.LabelsVisibility = Visibility.Hidden;
            CTRL_AxisStatuses.StatusesVisibility = Visibility.Hidden;

            for (int i = 0; i < CTRL_AxisStatuses.StatusesList.Count; i++) 
            {
                CTRL_AxisStatuses.LabelsList[i]   .Visibility  =  Visibility.Hidden;
                CTRL_AxisStatuses.StatusesList[i] .Visibility  =  Visibility.Hidden;
            }
        }

        #endregion

        //-------------------------------------------------------------------
        #region ISnapshotPage Implementation

        public void AppendSnapshotParams(SnapshotParams p)
        {
            // Adds nothing on an unsupported controller; otherwise it appends vector parameters,
            // then filter parameters.
            if (!Supported)
            {
                return;
            }

            _Vector.AppendSnapshotParams(p);
            _VecPosFilt.AppendSnapshotParams(p);
        }

        #endregion
    }
}
