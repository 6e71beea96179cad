/*
 * Hosts the cam table page. A tab strip puts either the _ECAM_Main panel or its ECAM_Graph into
 * CC_Main and stores the chosen tab in settings. Connect goes ahead only when the device message
 * set has "ECAMTableNum". It then hands the axis to _ECAM_Main and enables that panel and the
 * editor button, and Disconnect turns them off again. The editor button opens a modal Draw window
 * for the current axis. The host supplies the recorder chart and the status panel, which
 * the page places into content holders.
 */
using SyvaZo;
using SyvaZo.Services;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib.ECAM;
using PCSuiteCommons;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PCSuite
{
    public partial class Motion_ECAM : StyledUserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
    {
        private GraphicViewerControl _GraphicViewerControl;
        /// <summary>
        /// Settings key that holds the last selected tab.
        /// </summary>
        private const string LastTool = "ECAM_SubTool";
        private string _Axis;
        private readonly ECAM_Main _ECAM_Main = new ECAM_Main();
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();
        /// <summary>
        /// Used both as the tab's key when it is added and as the message compared in
        /// TAB_Buttons_Clicked, so both places must stay identical.
        /// </summary>
        private const string ECAMGraphStr = "ECAM Graph";

        public Motion_ECAM()
        {
			InitializeComponent();
            BTN_OpenECAM_Draw.Click += OpenECAM_DrawWnd;
            TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;
            TAB_Buttons.AddButton("ECAM", QualaTix.Local.Tab_ECAM);
            TAB_Buttons.AddButton(ECAMGraphStr, QualaTix.Local.Tab_ECAMGraph);
            // Restores the last tab and falls back to "ECAM" when no setting is stored.
            string settingVal = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastTool, "ECAM");
            TAB_Buttons.ClickButton(settingVal);
            // Starts disabled so the panel and the editor button cannot be used before a
            // successful Connect.
            EnableConnectedControl(false);
        }

        public void Connect(string axis)
        {
            // Without this message, Connect returns early: _Axis stays as it was and the controls
            // stay disabled.
            if (!CommAPIWrapper.MessagesContainer.Contains("ECAMTableNum"))
            {
                return;
            }

            _Axis = axis;
            _ECAM_Main.Connect(_Axis);
            EnableConnectedControl(true);
        }

        public void Disconnect()
        {
            _ECAM_Main.Disconnect();
            EnableConnectedControl(false);
        }

        public bool IsCanExitPage()
        {
            // Leaving is refused outright while the graph is still reading a table.
            if (_ECAM_Main.ECAM_Graph.ReadingTable)
            {
                ModalDialogHandler.Instance.Show("ECAM", QualaTix.Local.EcamTableProcessingError);
                return false;
            }

            // With no changes the page may be left; otherwise the Yes/No dialog (default No)
            // decides.
            return !IsDataChanged() || ModalDialogHandler.Instance.Show("ECAM", CommonStrings.LooseChanges, EDialogTheme.YesNoDefaultNo,
                QualaTix.Local.Yes, QualaTix.Local.No);
        }

        public bool IsDataChanged()
        {
            return _ECAM_Main.IsDataChanged;
        }

        //IMain Tool Interface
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

        /// <summary>
        /// _ECAM_Main and _Axis, which is used for the editor window, both follow the new axis.
        /// </summary>
        public void AxisChanged(string axis)
        {
            _Axis = axis;
            _ECAM_Main.Axis = axis;
        }
        
        public void ViewChanged(string newView) { }

        //IRecordingTool Interface
        public void SetGraphicControl(object graphicViewerControl)
        {
            // Throws InvalidCastException if the host passes anything other than a
            // GraphicViewerControl.
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }
        
        public bool IsGraphicControlEnabledInCurrentView()
        {
            return true;
        }

        /// <summary>
        /// While another page holds the shared chart, a placeholder text control fills the slot;
        /// passing false puts the chart back.
        /// </summary>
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

        public void ApplyAll()
        {
            _ECAM_Main.ApplyAll();
        }

        public void RefreshAll()
        {
            _ECAM_Main.RefreshAll();
        }

        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            MessageData ecamTableNum = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ECAMTableNum");
            // When the device does not know the mnemonic, nothing is appended.
            if (ecamTableNum == null)
            {
                return;
            }

            p.AppendParams(new List<string> { "ECAMTableNum" });
            // Tables are numbered from 1 up to and including MaxValue: with MaxValue 3, commands
            // for tables 1, 2 and 3 follow the count; with 0, only the count is appended.
            for (int ecamIdx = 1; ecamIdx <= ecamTableNum.MaxValue; ecamIdx++)
            {
                p.AppendParams(ECAM_Master.GetSnapshotCommands(ecamIdx));
            }
        }

        private void OpenECAM_DrawWnd(object s, RoutedEventArgs e)
        {
            // A new window is created on every click.
            Draw wnd = new Draw();
            wnd.Loaded += (ss, ee) =>
            {
                WindowPositionHelper.RestoreWindowPosition(wnd, "ECAM_EditorWnd", null);
            };
            // Closing is cancelled when the window refuses to exit, so its position is saved only
            // when it actually closes.
            wnd.Closing += (_, args) =>
            {
                if (!wnd.IsCanExitPage())
                {
                    args.Cancel = true;
                    return;
                }

                WindowPositionHelper.SaveWindowPosition(wnd, "ECAM_EditorWnd");
            };

            wnd.Connect(_Axis);
            // Blocks until the editor window is closed; Disconnect then saves its spline settings.
            wnd.ShowDialog();
            wnd.Disconnect();
        }

        private void EnableConnectedControl(bool isEnabled)
        {
            // Invoke runs the change synchronously on the panel's UI thread, so this can be called
            // from other threads.
            _ECAM_Main.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => {
                _ECAM_Main.IsEnabled = isEnabled;
                BTN_OpenECAM_Draw.IsEnabled = isEnabled;
            }));
        }
        
        private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            if (e.Message == "ECAM")
            {
                CC_Main.Content = _ECAM_Main;
            }
            else if (e.Message == ECAMGraphStr)
            {
                CC_Main.Content = _ECAM_Main.ECAM_Graph;
            }

            // The message is stored even if it matches neither tab, in which case CC_Main keeps
            // its current content.
            SettingsHandler.Instance.SetSettingsData(LastTool, e.Message);
        }
    }
}
