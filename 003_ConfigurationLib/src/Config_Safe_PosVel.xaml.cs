/*
 * Edits the position/velocity protection parameters of one axis and keeps the encoder-disconnect
 * bits of ProtectMask in step with one or two checkboxes. Connect builds the command list that
 * DataControlsSync uploads and downloads, and that snapshots copy. ProtectMask is in that list
 * through a text box that is never placed on screen. An upload decodes the mask bits into the
 * checkboxes. Apply first reads ProtectMask from the axis, merges the checkbox bits into that
 * value, and only then downloads the whole list, while one flag, cleared by edits and set again
 * when a transfer ends, drives IsDataChanged.
 */
using SyvaZo;
using SyvaZo.Services;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ConfigurationLib
{
    public partial class Config_Safe_PosVel: IConfiguration, ISnapshotPage
    {
        /// <summary>
        /// Built by Connect, so AppendSnapshotParams needs Connect to have run first.
        /// </summary>
        private List<MsgToControlArgs> _Commands;
        private readonly DataControlsSync _DataControlsSync;
        /// <summary>
        /// Reads ProtectMask on its own before a download; its reply is handled in
        /// GetEncoderMaskSOM_OnServiceEndedEvent, which then starts the real download.
        /// </summary>
        private readonly APISendWrapper _GetEncoderMaskSOM = new APISendWrapper(true);
        /// <summary>
        /// Holds the raw ProtectMask value for DataControlsSync; it is created in code and never
        /// added to the layout, so the user changes the mask only through the checkboxes.
        /// </summary>
        private readonly SmartIntTextBox _SITB_ProtectMask = new SmartIntTextBox();
        /// <summary>
        /// Set by Connect: true means bits 2 and 3 are shown and written separately, false means
        /// the main checkbox drives both bits together.
        /// </summary>
        private bool _IsAuxMaskSupported = false;
        /// <summary>
        /// True when nothing is pending; cleared by the DataControlsSync callback and by checkbox
        /// clicks, set again after a finished upload, a finished download or Disconnect.
        /// </summary>
        private bool _IsCanExitTool = true;
        /// <summary>
        /// 12 is binary 1100, i.e. bits 2 and 3 set; it is used only when the aux checkbox is
        /// hidden.
        /// </summary>
        private const int _EncoderMask = 12; //encoder feedback(main|aux) is bit_2|bit_3. Encoder mask is enabled for both
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        public Config_Safe_PosVel()
        {
            InitializeComponent();
            // The callback given here clears _IsCanExitTool whenever DataControlsSync invokes it,
            // which is how edits in the synced controls reach IsDataChanged.
            _DataControlsSync = new DataControlsSync("Pos/Vel protections", () => { _IsCanExitTool = false; });
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += ErrorEventHandler;

            // The read-back service and the sync object report failures through the same handler,
            // so a failed ProtectMask read also surfaces as this page's ErrorEvent.
            _GetEncoderMaskSOM.ServiceEndedEvent += GetEncoderMaskSOM_OnServiceEndedEvent;
            _GetEncoderMaskSOM.ErrorEvent += ErrorEventHandler;
        }

        public void Connect(string axis)
        {
            Axis = axis;
            // Either condition enables separate main and aux masking; otherwise the aux checkbox
            // is collapsed and the main one stands for both bits.
            if ((CommAPIWrapper.IdentityContainer.IsCiMaster || (((CommAPIWrapper.IdentityContainer.FirmwareVersion >= 4444) && (CommAPIWrapper.IdentityContainer.FPGAVersion >= 4444)))))
            {
                //Targeting POEM and CAN1+CAN2, and FW supports CAN1+CAN2 for Centauri
                _IsAuxMaskSupported = true;
                CHECKB_MaskAuxEncDisconnected.Visibility = Visibility.Visible;
                CHECKB_MaskMainEncDisconnected.ToolTip = "ProtectMask[bit_2]; Mask (bypass) the disconnected encoder protection for the main encoder";
                CHECKB_MaskAuxEncDisconnected.ToolTip = "ProtectMask[bit_3]; Mask (bypass) the disconnected encoder protection for the auxiliary encoder. Unused if the product does not include auxiliary encoder port";
            }
            else
            {
                _IsAuxMaskSupported = false;
                CHECKB_MaskAuxEncDisconnected.Visibility = Visibility.Collapsed;
                CHECKB_MaskMainEncDisconnected.ToolTip = "ProtectMask[bit_2,3]; Enables to mask some built in HW protections, as may be needed for a given application";
            }

            // The checkboxes are not in this list, so they are synced by hand from the mask in the
            // upload and service handlers.
            _Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("MaxVel", SITB_MaxVel, null),
                new MsgToControlArgs("MaxAcc", SITB_MaxAcc, null),
                new MsgToControlArgs("RevPLim", SITB_RevPLim, null),
                new MsgToControlArgs("FwdPLim", SITB_FwdPLim, null),
                new MsgToControlArgs("MaxPosErr", SITB_MaxPosErr, null),
                new MsgToControlArgs("MaxVelErr", SITB_MaxVelErr, null),
                new MsgToControlArgs("StuckCurr", SITB_StuckCurr, null),
                new MsgToControlArgs("StuckVel", SITB_StuckVel, null),
                new MsgToControlArgs("StuckTime", SITB_StuckTime, null),
                new MsgToControlArgs("ProtectMask", _SITB_ProtectMask, null)
            };

            //MaxErrOL available from some specific firmwares. Existence of the parameters is being checked
            bool maxErrOLExists = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("MaxPosErrOL".ToLower());
            // The mnemonic set holds lower-case names, so the lookup key is lowered too; when the
            // pair is absent its panel is hidden and both entries stay out of downloads and
            // snapshots.
            SP_MaxErrOL.Visibility = maxErrOLExists ? Visibility.Visible : Visibility.Collapsed;
            if (maxErrOLExists)
            {
                _Commands.Add(new MsgToControlArgs("MaxPosErrOL", SITB_MaxPosErrOL, null));
                _Commands.Add(new MsgToControlArgs("MaxVelErrOL", SITB_MaxVelErrOL, null));
            }

            // Called after the optional entries are added, so the sync object is initialised with
            // the full list.
            _DataControlsSync.InitCommands(_Commands);

            //Set little help text for maximum velocity
            string velLim = NumbersHelper.ToDisplayIntStr(CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("Speed").MaxValue);
            // The limit quoted for absolute and sin/cos encoders is the MaxValue that the
            // connected axis reports for the Speed parameter, formatted for display; the
            // incremental limit is fixed text.
            TBLOCK_VelNote.Text =
                "This parameter should be set according to the application needs.\nThe maximal allowed value depends on the encoder type and the product being used.\nThe exact range can be found in each product’s manual." +
                "\n\nTypical range values:\nIncremental encoders: Up to 60,000,000 [counts/sec].\nAbsolute encoders: Up to " + velLim + " [counts/sec].\nSin/Cos encoders: Up to " + velLim + " [counts/sec].\n(Limited by the maximal sin/cos input frequency set by the user)";
        }

        public void Disconnect()
        {
            // Clears the synced values and, below, the checkboxes and the pending-change flag, so
            // the next Connect starts from a clean page.
            _DataControlsSync.ClearControls();
            CHECKB_MaskMainEncDisconnected.IsChecked = false;
            CHECKB_MaskAuxEncDisconnected.IsChecked = false; //Always re-set these checkboxes, so when tool is reconnected there will be no false negative.
            _IsCanExitTool = true;
        }

        public bool IsDataChanged()
        {
            // Inverted flag: true means an edit was made since the last completed transfer.
            return !_IsCanExitTool;
        }

        public string Axis { get; set; }

        public void RefreshAll()
        {
            // The result arrives in UploadEndedEventHandler, which also refreshes the checkboxes
            // from the mask.
            _DataControlsSync.StartUploading(Axis);
        }

        public void ApplyAll()
        {
            // Apply does not download here: reading the current ProtectMask first keeps the
            // device's other bits, and the download starts from the service-ended handler.
            _GetEncoderMaskSOM.SendMessage(Axis, "ProtectMask");
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            // Snapshots take the hidden mask box as it stands, so checkbox edits not yet applied
            // are not merged into it.
            p.AppendParams(_Commands);
        }

        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            // Invoke runs the checkbox update on the UI thread and waits for it, so it finishes
            // before the flag is set and UploadEndedEvent is raised.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                //For POEM there are two checkboxes - supported by older firmware. For Centauri, the second checkbox appears with proper FW version.
                if (_IsAuxMaskSupported)
                {
                    CHECKB_MaskMainEncDisconnected.IsChecked = (_SITB_ProtectMask.Value & 0x04) > 0; //bit 2
                    CHECKB_MaskAuxEncDisconnected.IsChecked = (_SITB_ProtectMask.Value & 0x08) > 0;  //bit 3
                }
                else
                {
                    // Both bits must be set: a mask of 12 checks the box, while 4 alone leaves it
                    // unchecked because 4 & 12 = 4, not 12.
                    CHECKB_MaskMainEncDisconnected.IsChecked = ((_SITB_ProtectMask.Value & _EncoderMask) == _EncoderMask); //bit 2,3
                }
                // The checkboxes are outside DataControlsSync, so their modified colour is reset
                // here by hand.
                Services.SetControlColorNotModified(CHECKB_MaskMainEncDisconnected);
                Services.SetControlColorNotModified(CHECKB_MaskAuxEncDisconnected);
            }));
            _IsCanExitTool = true;
            UploadEndedEvent?.Invoke(sender, e);
        }

        private void GetEncoderMaskSOM_OnServiceEndedEvent(object sender, SyvaZoEventArgs e)
        {
            //If we download all parameters from the Copley API, there is a risk of changing the value of ProtectMask. just keep the current value of bit2 or bit3 and update the '_SITB_ProtectMask'
            //Get signals should be called BEFORE get params of the API

            //Get Value from MsgReceived
            int.TryParse(e.MsgReceived, out int selectedProtection);

            //Set value to _SITB_ProtectMask
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // If the reply does not parse, TryParse leaves selectedProtection at 0, so only
                // the checkbox bits end up in the mask.
                if (_IsAuxMaskSupported)
                {
                    // Example: reply 5 (binary 0101), main checked, aux unchecked gives 5 | 4 = 5,
                    // then 5 & ~8 = 5; with aux checked as well the result is 13.
                    selectedProtection = CHECKB_MaskMainEncDisconnected.IsChecked == true ? selectedProtection | 0x04 : selectedProtection & ~0x04;
                    selectedProtection = CHECKB_MaskAuxEncDisconnected.IsChecked == true ? selectedProtection | 0x08 : selectedProtection & ~0x08;
                    _SITB_ProtectMask.Value = selectedProtection;
                }
                else
                {
                    // One checkbox sets or clears bits 2 and 3 together: reply 5 with the box
                    // checked gives 5 | 12 = 13, and unchecked gives 5 & ~12 = 1.
                    _SITB_ProtectMask.Value = CHECKB_MaskMainEncDisconnected.IsChecked == true ? selectedProtection | _EncoderMask : selectedProtection & ~_EncoderMask;
                }
            }));

            // Runs after the synchronous Invoke, so the download sends the merged mask.
            _DataControlsSync.StartDownloading(Axis);
        }

        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            Services.SetControlColorNotModified(CHECKB_MaskMainEncDisconnected); //Not part of _Commands, so needs explicit reset
            Services.SetControlColorNotModified(CHECKB_MaskAuxEncDisconnected);  //Not part of _Commands, so needs explicit reset

            // The pending-change state is cleared only once the download has completed.
            _IsCanExitTool = true;

            DownloadEndedEvent?.Invoke(sender, e);
        }

        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            ErrorEvent?.Invoke(sender, e);
        }

        private void MaskMain_OnClick(object sender, RoutedEventArgs e)
        {
            // Blue marks the checkbox as edited until the next upload or download resets its
            // colour; clearing the flag makes IsDataChanged report the edit.
            CHECKB_MaskMainEncDisconnected.Background = Commons.CLR_Blue;
            _IsCanExitTool = false;
        }

        private void MaskAux_OnClick(object sender, RoutedEventArgs e)
        {
            // Same handling as the main checkbox; it can fire only while the aux checkbox is
            // visible.
            CHECKB_MaskAuxEncDisconnected.Background = Commons.CLR_Blue;
            _IsCanExitTool = false;
        }
    }
}
