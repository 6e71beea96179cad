/*
 * Edits the virtual encoder settings of one axis, or shows a not-available panel when the axis has
 * no VEncSrc parameter. The source is picked through a parameter selection model and stored as a
 * CAN description number in a text box kept off screen, which DataControlsSync transfers with the
 * other entries. An upload turns that number back into a selection, while downloads and snapshots
 * first move VEncOn to the front or back of the command list according to its combo box. When the
 * parameter is unsupported, RefreshAll and ApplyAll raise their ended events at once so that
 * listeners still get them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;
using GeneralComms;
using GeneralServices;
using DataRecLib;
using DataRecLib.Models;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using PCSuiteControls.ParameterSelection;

namespace ConfigurationLib
{
    public partial class Config_VirtualEnc : IConfiguration, ISnapshotPage
    {
        private readonly DataControlsSync _DataControlsSync;
        /// <summary>
        /// Carries the numeric VEncSrc value; it is set from the selection model and read back
        /// after an upload, and is never shown itself.
        /// </summary>
        private readonly SmartIntTextBox _SITB_VEncSrc = new SmartIntTextBox();

        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        private readonly ParameterSelectionM _ParamSelectM = new ParameterSelectionM("VEnc src.:", false);
        /// <summary>
        /// These entries are kept as fields so SetCmdsOrder can move VEncOn and the type handler
        /// can toggle DontDownload on the delay entry.
        /// </summary>
        private readonly MsgToControlArgs _VEncOnArgs;
        private readonly MsgToControlArgs _VEncDelayArgs;
        private List<MsgToControlArgs> _Commands;
        private bool _IsCanExitTool = true;
        /// <summary>
        /// Set by Connect; RefreshAll, ApplyAll and AppendSnapshotParams all check it before
        /// touching the command list.
        /// </summary>
        private bool _Supported;

        public Config_VirtualEnc()
        {
            InitializeComponent();
            CTRL_ParamSelectV.DataContext = new ParameterSelectionVM(_ParamSelectM);
            _ParamSelectM.MessageChangedEvent += MessageChangedEventHandler;

            _DataControlsSync = new DataControlsSync(MenuIcons.S_Config_VENC, () => { _IsCanExitTool = false; });
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += ErrorEventHandler;

            _VEncOnArgs = new MsgToControlArgs("VEncOn", CBOX_VEncOn, null);
            _VEncDelayArgs = new MsgToControlArgs("VEncDelay", SITB_VEncDelay, null);
            // Besides hiding the panel, index 1 sets DontDownload on the delay entry, and any
            // other index clears it again.
            CBOX_VEncType.SelectionChanged += (s, e) => //E-Stop mode hides delay..
            {
                bool isEStop = CBOX_VEncType.SelectedIndex == 1;
                SP_Delay.Visibility = isEStop ? Visibility.Collapsed : Visibility.Visible;
                _VEncDelayArgs.DontDownload = isEStop;
            };

            // Stays hidden until Connect finds VEncFactDen on the axis.
            SITB_VEncFactDen.Visibility = Visibility.Collapsed;
        }

        public string Axis { get; set; }

        public void Connect(string axis)
        {
            Axis = axis;
            // Support depends only on whether the VEncSrc mnemonic is known; when it is not, the
            // command list is never built.
            _Supported = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("VEncSrc") != null;
            if (!_Supported)
            {
                SP_Main.Visibility = Visibility.Collapsed;
                CTRL_NA.Visibility = Visibility.Visible;
                return;
            }

            // VEncOn starts first here, but SetCmdsOrder moves it before every download and
            // snapshot.
            _Commands = new List<MsgToControlArgs>
            {
                _VEncOnArgs,
                new MsgToControlArgs("VEncSrc", _SITB_VEncSrc, null),
                new MsgToControlArgs("VEncType", CBOX_VEncType, null) {ComboBoxDefaultIndex = 1}, //show as E-Stop, but don't overwrite (download) unless user applies, even if E-Stop might by default, as is in some firmwares
                _VEncDelayArgs,
                new MsgToControlArgs("VEncFact", SITB_VEncFact, null)
            };
            // With VEncFactDen both terms of the ratio are synced; without it only VEncFact is
            // sent and a text block takes the denominator's place.
            if (CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("VEncFactDen") != null) //new
            {
                _Commands.Add(new MsgToControlArgs("VEncFactDen", SITB_VEncFactDen, null));
                SITB_VEncFactDen.Visibility = Visibility.Visible;
                TBLOCK_NoDen.Visibility = Visibility.Collapsed;
                SITB_VEncFact.ToolTip = "Nominator of virtual encoder ratio. Ratio is VEncFact / VEncFactDen.\nExample: VEncFact = 1024, VEncFactDen = 45367, delta of 45367 on input will generate 1024 pulses on output.\nA value of 0 default to rate of 1";
            }
            else //old
            {
                SITB_VEncFactDen.Visibility = Visibility.Collapsed;
                TBLOCK_NoDen.Visibility = Visibility.Visible;
                SITB_VEncFact.ToolTip = "Virtual encoder input and output ratio.\nE.g: VEncFact = 1024, 65536 input pulses will output 1024 pulses.\nValue of 0 defaults to 1:1 ratio";
            }

            SP_Main.Visibility = Visibility.Visible;
            CTRL_NA.Visibility = Visibility.Collapsed;
            _ParamSelectM.Connect(axis);
            _DataControlsSync.InitCommands(_Commands);
        }

        public void Disconnect()
        {
            // _Supported and the panels are left as they are; the next Connect recomputes them.
            _ParamSelectM.Disconnect();
            _DataControlsSync.ClearControls();
            _IsCanExitTool = true;
        }

        public bool IsDataChanged()
        {
            return !_IsCanExitTool;
        }

        public void RefreshAll()
        {
            // When unsupported, the ended event is raised straight away with empty args instead of
            // uploading.
            if (_Supported)
            {
                _DataControlsSync.StartUploading(Axis);
                return;
            }
            UploadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }

        public void ApplyAll()
        {
            if (!_Supported)
            {
                DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
                return;
            }

            // An invalid source stops the apply before any write: the user sees a dialog,
            // ErrorEvent fires, and DownloadEndedEvent is not raised.
            if (!_ParamSelectM.IsValid)
            {
                ModalDialogHandler.Instance.Show("Virtual Encoder", "Invalid 'VEnc Source'");
                ErrorEventHandler(this, new SimpleEvent_EventArgs("Invalid 'VEnc Source'"));
                return;
            }

            SetCmdsOrder(); //VEncOn. VEnable must be after write to _VEncSrc. SetCmdsOrder before download/upload and Snapshot
            _DataControlsSync.StartDownloading(Axis);
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            if (!_Supported)
                return;
            // Reordering here as well keeps the snapshot order the same as the download order.
            SetCmdsOrder();
            p.AppendParams(_Commands);
        }

        private void SetCmdsOrder() //VEncOn. VEnable must be after write to _VEncSrc. SetCmdsOrder before download/upload and Snapshot
        {
            // Removing first keeps VEncOn from appearing twice after repeated calls. Index 0 puts
            // it first, before VEncSrc is written, and index 1 appends it so it is written last;
            // any other index, such as -1 with nothing selected, leaves it out of the list.
            _Commands.Remove(_VEncOnArgs); //May have been reordered
            if (CBOX_VEncOn.SelectedIndex == 0)
                _Commands.Insert(0, _VEncOnArgs);
            else if (CBOX_VEncOn.SelectedIndex == 1)
                _Commands.Add(_VEncOnArgs);
        }

        private void MessageChangedEventHandler()
        {
            // Reset to 0 first, so an invalid selection leaves 0 as the source value rather than
            // the previous one.
            _SITB_VEncSrc.Value = 0;
            if (!_ParamSelectM.IsValid)
                return;

            var tempData = new ParameterData
            {
                ParameterFullData = _ParamSelectM.ParameterData,
                ParameterAxis = _ParamSelectM.SelectedAxis,
                ParameterIndex = _ParamSelectM.ArrayIndex
            };
            // The selected parameter, its axis and its array index are packed into one CAN
            // description number, which is what VEncSrc holds.
            _SITB_VEncSrc.Value = ParameterCanDescriptionHandler.CanDescriptionFromParameterData(tempData);
        }

        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(() =>
            {
                // Reverse of MessageChangedEventHandler: a value with no matching parameter yields
                // null and marks the selection invalid.
                var tempData = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(_SITB_VEncSrc.Value);
                if (tempData == null)
                    _ParamSelectM.SetToInvalid();
                else
                {
                    _ParamSelectM.SetSelection(tempData.ParameterAxis, tempData.ParameterFullData.Mnemonic, tempData.ParameterIndex);
                    // Marked not modified because this selection came from the device, not from
                    // the user.
                    _ParamSelectM.SetNotModified();
                }

                // The hidden box's tooltip is copied to the selection control, where the user can
                // see it.
                _ParamSelectM.SourceTooltip = _SITB_VEncSrc.ToolTip.ToString();
            }));

            // Invoke waits for the UI update, so the selection is restored before the flag is set;
            // the event passes new empty args, not the received ones.
            _IsCanExitTool = true;
            UploadEndedEvent?.Invoke(sender, new SimpleEvent_EventArgs());
        }

        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _IsCanExitTool = true;
            // The selection model is not in _Commands, so its modified state is cleared here by
            // hand.
            _ParamSelectM.SetNotModified();
            DownloadEndedEvent?.Invoke(sender, new SimpleEvent_EventArgs());
        }

        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            ErrorEvent?.Invoke(sender, e);
        }
    }
}
