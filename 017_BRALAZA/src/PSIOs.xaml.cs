/*
 * Hosts the inputs and outputs tabs of the discrete I/O tool, links their boxes to device
 * parameter names, and moves IOsParams between the device and the UI. Connect checks the product
 * type, registers the configuration boxes with _DSC and the DInPort box with status polling, then
 * refreshes. RefreshIOsParams sends the read commands through _GetIOsParams, and GotIOsParams
 * parses the reply and pushes it into both tabs on the UI thread. ApplyAll gathers values from
 * both tabs and sends assignments, after which SentIOsParams clears the modified marks.
 * BiDirConfig has a box on each tab, and SyncBiDirConfig keeps the two equal, guarded by
 * _SyncingBiDir.
 */
using SyvaZo.Services;
using ConfigurationLib;
using ConfigurationLib.Centrali;
using ConfigurationLib.Discrete;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using StatusesLib;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BRALAZA
{
    public partial class PSIOs : StyledUserControl, IMainTool, IApplyOrRefreshData
    {
        internal const string ToolStr = "BRALAZA Pulse Sync IO's";
        /// <summary>
        /// Holds only DInPort, so live port state updates through status polling without a refresh.
        /// </summary>
        private readonly List<MsgToControlArgs> _StatusCommands;
        private readonly DataControlsSync _DSC;
        private const string PSDiscreteIO_LastTabStr = "PS_DiscreteIO_LastTab";
        private readonly PSInputs _Inputs = new PSInputs();
        private readonly PSOutputs _Outputs = new PSOutputs();

        public const int OptIsoInputCount = 8;
        public const int OptIsoOutputCount = 8;
        public const int BiDirCount = 12;

        /// <summary>
        /// Set by RefreshIOsParams and read when the reply arrives; an outputs-only refresh leaves
        /// edits on the inputs tab untouched.
        /// </summary>
        private bool _RefreshingOutputsOnly = false;
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");

        /// <summary>
        /// Error messages are suppressed; the OnDone handlers report a failure state through
        /// OnError instead.
        /// </summary>
        private readonly BulkSender _GetIOsParams = new BulkSender(true) { SuppressErrorMessage = true };
        private readonly BulkSender _SendIOsParams = new BulkSender(true) { SuppressErrorMessage = true };
        private readonly APISendWrapper _SaveSOM = new APISendWrapper(true);

        public PSIOs()
        {
            InitializeComponent();

            _DSC = new DataControlsSync(ToolStr);
            _StatusCommands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs(IOsParams.SDInPort, _Inputs.SITB_DInPort)
            };

            _GetIOsParams.OnDone += GotIOsParams;
            _SendIOsParams.OnDone += SentIOsParams;
            // Both tabs' boxes forward changes here, so editing either one updates the other.
            _Inputs.SITB_BiDirConfig.DataChangedEvent += SyncBiDirConfig;
            _Outputs.SITB_BiDirConfig.DataChangedEvent += SyncBiDirConfig;
            _Outputs.BTN_RefreshOutputs.Click += (s, e) => RefreshIOsParams(true);

            TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;
            TAB_Buttons.AddButton(PSInputs.DInStr);
            TAB_Buttons.AddButton("Discrete Outputs");
            // The click handler is attached first so that this restore sets CC_IO.Content; it
            // defaults to the inputs tab when no setting is stored.
            TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(PSDiscreteIO_LastTabStr, PSInputs.DInStr));

            // The page stays disabled until Connect accepts the product.
            EnableConnectedControl(false);

            // Re-enables the page once a flash save ends or fails, matching the disable in
            // BTN_SaveToFlash_Click.
            _SaveSOM.ErrorEvent += (s, a) => EnableConnectedControl(true);
            _SaveSOM.ServiceEndedEvent += (s, a) => EnableConnectedControl(true);
        }

        public void Connect(string axis)
        {
            // When IsPulseSync rejects the connected product type, the page stays disabled and no
            // commands are registered.
            if (!ProductsContainer.IsPulseSync(SyvaZo.CommAPIWrapper.IdentityContainer.ProductType))
            {
                EnableConnectedControl(false);
                return;
            }

            // BiDirConfig is registered twice, once for each tab's box.
            List<MsgToControlArgs> configCommands = new List<MsgToControlArgs>()
            {
                new MsgToControlArgs(nameof(IOsParams.DInLog),     _Inputs.SITB_DInLog),
                new MsgToControlArgs(nameof(IOsParams.DInFilt),    _Inputs.SITB_DInFilt),
                new MsgToControlArgs(nameof(IOsParams.BiDirConfig), _Inputs.SITB_BiDirConfig),
                new MsgToControlArgs(nameof(IOsParams.DOutPort),   _Outputs.SITB_DOutPort),
                new MsgToControlArgs(nameof(IOsParams.DOutLog),    _Outputs.SITB_DOutLog),
                new MsgToControlArgs(nameof(IOsParams.DOutType),   _Outputs.SITB_DOutType),
                new MsgToControlArgs(nameof(IOsParams.BiDirConfig), _Outputs.SITB_BiDirConfig),
            };

            _DSC.InitCommands(configCommands);
            _StatusHandler.Connect(axis, _StatusCommands);
            EnableConnectedControl(true);
            // The page is enabled before the first read is sent.
            RefreshAll();
        }

        public void Disconnect()
        {
            EnableConnectedControl(false);
            _StatusHandler.Disconnect(true);
            _DSC.ClearControls();
        }

        public bool IsDataChanged()
        {
            return _Inputs.DataChanged || _Outputs.DataChanged;
        }

        public void AxisChanged(string axis)
        { }

        private void RefreshIOsParams(bool outputsOnly)
        {
            _RefreshingOutputsOnly = outputsOnly;
            List<string> ioInfoCommands = IOsParams.GetParams("A");
            _GetIOsParams.Send(ioInfoCommands);
        }

        /// <summary>
        /// A non-empty state means the read failed, so the tabs are left unchanged. A parse failure
        /// is reported on the UI thread through BeginInvoke.
        /// </summary>
        private void GotIOsParams(List<SyvaZoEventArgs> results, string state)
        {
            if (string.IsNullOrEmpty(state) == false)
            {
                OnError(state);
                return;
            }
            IOsParams ip;
            try
            {
                ip = new IOsParams(results);
            }
            catch (Exception e)
            {
                Dispatcher.BeginInvoke((Action)(() => OnError(e.Message)));
                return;
            }

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                // Both boxes are written with the guard set, so SyncBiDirConfig doesn't copy them
                // back. This happens before UpdateParameters, whose closing ClearDataChanged also
                // clears any marks this write causes.
                _SyncingBiDir = true;
                _Inputs.SITB_BiDirConfig.Value = ip.BiDirConfig;
                _Outputs.SITB_BiDirConfig.Value = ip.BiDirConfig;
                _SyncingBiDir = false;
                if (_RefreshingOutputsOnly == false)
                    _Inputs.UpdateParameters(ip);
                _Outputs.UpdateParameters(ip);
            }));
        }

        private void SentIOsParams(List<SyvaZoEventArgs> results, string state)
        {
            if (string.IsNullOrEmpty(state) == false)
            {
                OnError(state);
                return;
            }

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                _Inputs.ClearDataChanged();
                _Outputs.ClearDataChanged();
            }));
        }

        private bool _SyncingBiDir = false;
        /// <summary>
        /// The guard prevents recursion: setting the other box raises its DataChangedEvent, which
        /// calls back into this method.
        /// </summary>
        private void SyncBiDirConfig(SmartTextBoxBase stb)
        {
            if (_SyncingBiDir == true) return;
            _SyncingBiDir = true;
            int val = (int)stb.GetDoubleValue();
            _Inputs.SITB_BiDirConfig.Value = val;
            _Outputs.SITB_BiDirConfig.Value = val;
            _SyncingBiDir = false;
        }

        private void OnError(string err)
        {
            ModalDialogHandler.Instance.Show(ToolStr, err, PCSuiteControls.EDialogTheme.Default, "", "");
        }

        /// <summary>
        /// e.Message is the key given to AddButton; it is saved so the constructor can reopen the
        /// same tab.
        /// </summary>
        private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            // Save the last tab clicked
            SettingsHandler.Instance.SetSettingsData(PSDiscreteIO_LastTabStr, e.Message);

            switch (e.Message)
            {
                case PSInputs.DInStr:
                    CC_IO.Content = _Inputs;
                    return;
                case "Discrete Outputs":
                    CC_IO.Content = _Outputs;
                    return;
                default:
                    return;
            }
        }

        // Begin IMainTool implementation
        public bool DoShowAxisCombo()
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

        public bool IsAllowedConnected()
        {
            return true;
        }

        public bool IsCanExitPage()
        {
            // The page can be left when nothing changed, or when the confirmation dialog returns
            // true.
            return IsDataChanged() == false || ModalDialogHandler.Instance.Show(ToolStr, CommonStrings.LooseChanges, PCSuiteControls.EDialogTheme.Default, Local.Yes, Local.No);
        }

        public void ViewChanged(string newView)
        {
        }
        // End IMainTool implementation

        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
        {
            RefreshAll();
        }

        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e)
        {
            ApplyAll();
        }

        private void BTN_SaveToFlash_Click(object sender, RoutedEventArgs e)
        {
            // With edits not yet applied, the user must confirm first; a false result from the
            // dialog stops the save.
            if (IsDataChanged() && ModalDialogHandler.Instance.Show(ToolStr, CommonStrings.NotSavedToFlash, PCSuiteControls.EDialogTheme.Default, Local.OK, Local.Cancel) == false)
                return;

            // Stays disabled until _SaveSOM raises ServiceEndedEvent or ErrorEvent.
            EnableConnectedControl(false);
            _SaveSOM.SendMessage("A", "Save");
        }

        private void EnableConnectedControl(bool isEnabled)
        {
            // Uses Dispatcher.Invoke so the method works from the send callbacks' threads as well
            // as the UI thread.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => IsEnabled = isEnabled));
        }

        // IApplyOrRefreshData implementation
        public void ApplyAll()
        {
            IOsParams p = new IOsParams();
            // Controls are read on the UI thread, and the send runs after Invoke returns.
            // BiDirConfig comes from the inputs box only, which works because SyncBiDirConfig
            // keeps both boxes equal.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                p.BiDirConfig = _Inputs.SITB_BiDirConfig.Value;
                _Inputs.FillParamsForApplyAll(p);
                _Outputs.FillParamsForApplyAll(p);
            } ));
            // The reply goes to SentIOsParams, which clears the modified marks only on success.
            _SendIOsParams.Send(p.GetAssignemts("A"));
        }

        public void RefreshAll()
        {
            RefreshIOsParams(false);
        }
        // End interface implementation

        public static readonly List<string> BiDirHWInfos = new List<string>
        {
            "J1E, pins 7,8", "J1E, pins 3,6", "J1E, pins 4,3", "J1F, pins 7,8",
            "J1F, pins 3,6", "J1F, pins 4,3", "J1G, pins 7,8", "J1G, pins 3,6",
            "J1G, pins 4,3", "J1H, pins 7,8", "J1H, pins 3,6", "J1H, pins 4,3"
        };
    }
}
