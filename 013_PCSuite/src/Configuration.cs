/*
 * Shows one configuration tool at a time next to the shared data-recorder viewer and passes
 * connect, axis, apply and refresh requests on to it. Apply and refresh disable the tool area and
 * buttons, and only the upload, download or error handlers enable them again. A finished download
 * also moves on to the next tool when Apply & Next started it. Previous and Next work out a
 * neighbouring name in the ordered tool list and raise InternalToolChangedEvent with it, but do
 * not switch tools themselves.
 */
using SyvaZo;
using ConfigurationLib;
using ConfigurationLib.Analog;
using ConfigurationLib.Discrete;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DataRecLib;
using GeneralComms;
using QualaTix;
using SyvaZo.Services;
using ConfigurationLib.Centrali;
using ConfigurationLib.UserUnits;
using System.Linq;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for configuration_main.xaml
    /// </summary>
    public partial class Configuration : PCSuiteCommons.StyledUserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, ISnapshotPage
    {
        /// <summary>
        /// Set through SetGraphicControl and shown in CC_DataRec unless another tool has it.
        /// </summary>
        private DataRecLib.GraphicViewerControl _GraphicViewerControl;

        private Dictionary<string, IConfiguration> _ConfigurationNameToTool;
        /// <summary>
        /// Ordered tool names; this order defines Previous/Next navigation.
        /// </summary>
        private List<string> _ConfigurationToolsName;
        /// <summary>
        /// Index of the current tool in _ConfigurationToolsName, updated by SetTool.
        /// </summary>
        private int _CurrentToolIndex;
        private IConfiguration _CurrentTool;
        /// <summary>
        /// Read when a download ends to decide whether to advance to the next tool.
        /// </summary>
        private bool _IsNextAfterApply;

        // Reusable message content for when DAQ controls are disabled due to being on another tool
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        /// <summary>
        /// Carries the name of the tool to switch to.
        /// </summary>
        public event SimpleEvent InternalToolChangedEvent;

        /// <summary>
        /// Custom commands for MainWindow
        /// </summary>
        // Not using RoutedCommands because needed to use SplitButton control which is incompatible with it
        public Action<string> RequestAxisChange { get; set; }
        public Action OpenFloatingFuncs { get; set; }

        public Configuration()
        {
            InitializeComponent();
            // Controls start disabled and are enabled only by the upload, download or error
            // handlers.
            SetControlEnabled(false);
        }

        /// <summary>
        /// The configuration pages in Previous/Next order, each built on first use.
        /// </summary>
        private static readonly List<KeyValuePair<string, Func<IConfiguration>>> _ConfigurationPages =
            new List<KeyValuePair<string, Func<IConfiguration>>>
            {
                new KeyValuePair<string, Func<IConfiguration>>("Central-i Connections Management", () => new CentraliMain()),
                new KeyValuePair<string, Func<IConfiguration>>("Basic Configuration", () => new Config_OperationMode()),
                new KeyValuePair<string, Func<IConfiguration>>("Motor", () => new Config_Motor()),
                new KeyValuePair<string, Func<IConfiguration>>("Feedbacks", () => new Config_Feedback()),
                new KeyValuePair<string, Func<IConfiguration>>("User Units", () => new Config_UserUnits()),
                new KeyValuePair<string, Func<IConfiguration>>("Motion Configuration", () => new Config_Move()),
                new KeyValuePair<string, Func<IConfiguration>>("Protections: Position and Velocity", () => new Config_Safe_PosVel()),
                new KeyValuePair<string, Func<IConfiguration>>("Protections: Power and Current", () => new Config_Safe_PowerCurrent()),
                new KeyValuePair<string, Func<IConfiguration>>("Discrete I/Os Configuration", () => new DiscreteIOs()),
                new KeyValuePair<string, Func<IConfiguration>>("Analog I/Os Configuration", () => new AnalogIOs()),
                new KeyValuePair<string, Func<IConfiguration>>("Virtual Encoder", () => new Config_VirtualEnc()),
                new KeyValuePair<string, Func<IConfiguration>>("Communication", () => new Config_Communication()),
                new KeyValuePair<string, Func<IConfiguration>>("Additional configurations", () => new Config_Special()),
            };

        /// <summary>
        /// toolsNames holds every menu tool that has a page; the configuration pages among them
        /// make the Previous/Next order.
        /// </summary>
        public void InitToolsList(List<string> toolsNames)
        {
            _ConfigurationToolsName = _ConfigurationPages.Where(d => toolsNames.Contains(d.Key)).Select(d => d.Key).ToList();
            _ConfigurationNameToTool = new Dictionary<string, IConfiguration>();
        }

        public void SetTool(string name, string localName)
        {
            // Unknown names are ignored, which leaves the current tool and the buttons unchanged.
            if (!_ConfigurationToolsName.Contains(name))
            {
                return;
            }

            if (!_ConfigurationNameToTool.ContainsKey(name))
            {
                IConfiguration tool = _ConfigurationPages.First(d => d.Key == name).Value();
                tool.UploadEndedEvent += UploadEndedEventHandler;
                tool.DownloadEndedEvent += DownloadEndedEventHandler;
                tool.ErrorEvent += ErrorEventHandler;
                _ConfigurationNameToTool.Add(name, tool);
            }

            LBL_PageName.Content = localName;
            _CurrentTool = _ConfigurationNameToTool[name];
            CC_Main.Content = (UserControl)_CurrentTool;
            // Runs after CC_Main is set so SetGVC sees the new tool's type.
            SetGVC();

            _CurrentToolIndex = _ConfigurationToolsName.IndexOf(name);
            // With 5 tools, index 0 disables Previous and index 4 disables Next.
            BTN_Prev.IsEnabled = _CurrentToolIndex != 0;
            BTN_Next.IsEnabled = _CurrentToolIndex != _ConfigurationToolsName.Count - 1;
        }

        #region IMainTool

        public void Connect(string axis)
        {
            _CurrentTool.Connect(axis);

            // DiscreteIOs and AnalogIOs are skipped here; every other tool is refreshed for the
            // axis.
            if (IsNeedExplicitRefresh())
            {
                AxisChanged(axis);
            }
        }

        public void Disconnect()
        {
            _CurrentTool.Disconnect();

            SetControlEnabled(false);
        }

        public bool IsCanExitPage()
        {
            if (!IsDataChanged())
            {
                return true;
            }

            // With unsaved changes, whether the page may be left depends on the user's answer to
            // the lose-changes prompt.
            return ModalDialogHandler.Instance.Show((string)LBL_PageName.Content, CommonStrings.LooseChanges,
                EDialogTheme.Neutral, Local.Yes, Local.No);
        }

        public bool IsDataChanged()
        {
            return _CurrentTool.IsDataChanged();
        }

        public bool IsAllowedConnected()
        {
            // Configuration is always enabled
            return true;
        }

        public bool DoShowCommunicationCombo()
        {
            // Configuration doesn't have its own cores drop down meny
            return true;
        }
        
        public bool DoShowGeneralButtons() { return true; }

        public bool DoShowAxisCombo() { return true; }

        #endregion

        public void AxisChanged(string axis)
        {
            // The axis is assigned before RefreshAll so the refresh reads the new axis.
            _CurrentTool.Axis = axis;
            SetControlEnabled(false);

            if (IsNeedExplicitRefresh())
            {
                _CurrentTool.RefreshAll();
            }
        }

        public void ViewChanged(string newView)
        {
            // Configuration doesn't have a view selector
        }

        #region IRecordingTool

        public void SetGraphicControl(object graphicViewerControl)
        {
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            SetGVC();
        }

        public bool IsGraphicControlEnabledInCurrentView()
        {
            return true;
        }

        /// <summary>
        /// True shows the placeholder text in place of the viewer; false puts the viewer back.
        /// </summary>
        public void ForfeitGraphicControl(bool doForfeit)
        {
            if (doForfeit)
            {
                CC_DataRec.Content = _FloatingDataRecUsed;
            }
            else
            {
                SetGVC();
            }
        }

        #endregion

        #region IApplyOrRefreshData

        public void ApplyAll()
        {
            ApplyAll(false);
        }

        public void RefreshAll()
        {
            // Nulls are passed because the click handler ignores its arguments.
            BTN_RefreshAll_Click(null, null);
        }

        #endregion

        #region ISnapshotPage

        /// <summary>
        /// The cast throws InvalidCastException if the current tool does not implement
        /// ISnapshotPage.
        /// </summary>
        public void AppendSnapshotParams(SnapshotParams p)
        {
            ((ISnapshotPage)_CurrentTool).AppendSnapshotParams(p);
        }

        #endregion

        private void SetGVC()
        {
            CC_DataRec.Content = _GraphicViewerControl;

            // Of the tools, only Config_Feedback is handed the recorder directly.
            Config_Feedback f = CC_Main.Content as Config_Feedback;
            if (f != null)
            {
                f.SetDataRecorder(_GraphicViewerControl);
            }
        }

        private bool IsNeedExplicitRefresh()
        {
            return !(_CurrentTool is DiscreteIOs) && !(_CurrentTool is AnalogIOs);
        }

        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
        {
            SetControlEnabled(false);

            _CurrentTool.RefreshAll();
        }

        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e)
        {
            ApplyAll(false);
        }

        private void ApplyAll(bool isNextAfterDone)
        {
            // Stored before the apply starts so the download-ended handler knows whether to
            // advance.
            _IsNextAfterApply = isNextAfterDone;
            SetControlEnabled(false);
            _CurrentTool.ApplyAll();
        }

        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            SetControlEnabled(true);
        }

        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            SetControlEnabled(true);
        }

        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            SetControlEnabled(true);

            // Runs the check on the UI thread and waits for it to finish, since raising the tool
            // change affects the UI.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action) (() =>
            {
                if (_IsNextAfterApply)
                {
                    InvokeToolChanged(1);
                }
            }));
        }

        private void BTN_Prev_Click(object sender, RoutedEventArgs e)
        {
            InvokeToolChanged(-1);
        }

        private void BTN_Next_Click(object sender, RoutedEventArgs e)
        {
            InvokeToolChanged(1);
        }

        private void BTN_ApplyAndNext_OnClick(object sender, RoutedEventArgs e)
        {
            ApplyAll(true);
        }

        private void InvokeToolChanged(int offset)
        {
            // Example: index 2, offset 1, and names[3] is "User Units" while user units are
            // unsupported; the target becomes 4.
            int wantedTool = _CurrentToolIndex + offset;
            if (wantedTool < 0 || wantedTool >= _ConfigurationToolsName.Count)
            {
                return;
            }
            if (_ConfigurationToolsName[wantedTool] == "User Units" &&
                !CommAPIWrapper.MessagesContainer.UserUnitsSupported)
            {
                wantedTool = wantedTool + offset;
            }
            // Checked again because the skip can step past either end; with 4 tools, target 4
            // returns without raising anything.
            if (wantedTool < 0 || wantedTool >= _ConfigurationToolsName.Count)
            {
                return;
            }
            InternalToolChangedEvent?.Invoke(this,
                new SimpleEvent_EventArgs(_ConfigurationToolsName[wantedTool]));
        }

        private void SetControlEnabled(bool isEnabled)
        {
            // Dispatcher.Invoke waits until the UI thread applies the change, so event handlers on
            // other threads can call this.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action) (() =>
            {
                CC_Main.IsEnabled = isEnabled;
                DP_Buttons.IsEnabled = isEnabled;
            }));
        }
    }
}
