/*
 * Binds a set of drive parameters for one axis to controls on this page and moves them to and from
 * the device through one DataControlsSync instance. RefreshAll starts an upload that fills the
 * controls, and the upload-ended handler then spreads the ControlMode integer over three bit
 * checkboxes. ApplyAll first reads the device's current ControlMode, merges the checkbox bits into
 * it, and only then starts the download of every parameter. The _IsCanExitTool flag is shared by
 * all of these paths: edits clear it, finished transfers and Disconnect set it, and IsDataChanged
 * returns its inverse. Connect must run before RefreshAll or ApplyAll, because it sets Axis and
 * hands the command lists to DataControlsSync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using GeneralServices;
using GeneralComms;
using SyvaZo.Services;
using SyvaZo;

namespace ConfigurationLib
{
    /// <summary>
    /// interaction logic for Config_Special.xaml.
    /// </summary>
    public partial class Config_Special : UserControl, IConfiguration, ISnapshotPage
    {
        /// <summary>
        /// Mnemonic-to-control bindings passed to DataControlsSync. The same list is appended to
        /// snapshots, so anything added here is also saved in snapshots.
        /// </summary>
        private readonly List<MsgToControlArgs> _Commands;
        /// <summary>
        /// The three ControlMode bit checkboxes have no parameter of their own. They are listed so
        /// they are passed to InitCommands as controls to clear, and so their modified colour can
        /// be reset after each transfer.
        /// </summary>
        private readonly List<MsgToControlArgs> _CommandsToClear;
        private readonly DataControlsSync _DataControlsSync;
        /// <summary>
        /// Kept in its own field so Connect can hide it and skip its transfers when the device does
        /// not know this mnemonic.
        /// </summary>
        private readonly MsgToControlArgs _PdSubType;
        /// <summary>
        /// Created in code, this box holds the raw ControlMode integer that the bit checkboxes are
        /// read from and merged into.
        /// </summary>
        private readonly SmartIntTextBox _SITB_ControlMode = new SmartIntTextBox();
        /// <summary>
        /// Used only by ApplyAll to read ControlMode before writing. Its ServiceEndedEvent
        /// continues the apply in GotControlMode.
        /// </summary>
        private readonly APISendWrapper _GetControlMode = new APISendWrapper(true);

        public Config_Special()
        {
            InitializeComponent();
            // Whenever DataControlsSync invokes this callback, the page starts reporting unsaved
            // changes.
            _DataControlsSync = new DataControlsSync("Special", () => { _IsCanExitTool = false; });
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += ErrorEventHandler;
            _GetControlMode.ErrorEvent += ErrorEventHandler;
            _GetControlMode.ServiceEndedEvent += GotControlMode;
            SITB_UserMode.ToolTip = "Enter 0 if you didn't get a special user mode from Cynevex";
            _PdSubType = new MsgToControlArgs("PDSubType", CBOX_PDSubType);
            _Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("TorqCompMode", CBOX_TorqCompMode) { ComboBoxStartIndex = -1 },
                new MsgToControlArgs("TorqCompFix[1]", TBOX_TorqCompFix_1),
                new MsgToControlArgs("TorqCompFix[2]", TBOX_TorqCompFix_2),
                new MsgToControlArgs("TorqCompFix[3]", TBOX_TorqCompFix_3),
                new MsgToControlArgs("TorqCompFix[4]", TBOX_TorqCompFix_4),
                new MsgToControlArgs("TorqCompFix[5]", TBOX_TorqCompFix_5),
                new MsgToControlArgs("CurrLimMode", CBOX_CurrLimMode),
                new MsgToControlArgs("CurrLimRev", SITB_CurrLimRev),
                new MsgToControlArgs("CurrLimFwd", SITB_CurrLimFwd),
                new MsgToControlArgs("UserMode", SITB_UserMode),
                new MsgToControlArgs("FrictionComp", SITB_FrictionComp),
                new MsgToControlArgs("CurrDir", CBOX_CurrDir),
                _PdSubType,
                new MsgToControlArgs("PDEncFilt", SITB_PDEncFilt),
                new MsgToControlArgs("PDEncDir", CBOX_PDEncDir),
                new MsgToControlArgs("PDFact", SITB_PDFact),
                new MsgToControlArgs("PDFactDen", SITB_PDFactDen),
                new MsgToControlArgs("PDUsrUnits", SITB_PDUsrUnits),
                new MsgToControlArgs("ControlMode", _SITB_ControlMode),
                new MsgToControlArgs("HallsAngle[1]", SITB_HallsAngle_1),
                new MsgToControlArgs("HallsAngle[2]", SITB_HallsAngle_2),
                new MsgToControlArgs("HallsAngle[3]", SITB_HallsAngle_3),
                new MsgToControlArgs("HallsAngle[4]", SITB_HallsAngle_4),
                new MsgToControlArgs("HallsAngle[5]", SITB_HallsAngle_5),
                new MsgToControlArgs("HallsAngle[6]", SITB_HallsAngle_6),
            };
            _CommandsToClear = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("", CHECKB_ControlMode_bit0),
                new MsgToControlArgs("", CHECKB_ControlMode_bit1),
                new MsgToControlArgs("", CHECKB_ControlMode_bit2)
            };
            // The PD warning stays hidden until RefreshAll checks the axis.
            TBLOCK_AviodPD.Visibility = Visibility.Collapsed;
            CHECKB_PD.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("ConfigSpecial_ShowPD", false);
            CHECKB_Hall.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("ConfigSpecial_ShowHall", false);
        }

        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        public void Connect(string axis)
        {
            Axis = axis;
            // The mnemonic is lowercased before the lookup, so "PDSubType" is searched for as
            // "pdsubtype" in the lowercase set.
            bool pdsubtypeExists = CommAPIWrapper.Instance.MessagesContainer.AllMnemonicsHashLow.Contains(_PdSubType.Message.ToLower());
            SP_PDSubType.Visibility = pdsubtypeExists ? Visibility.Visible : Visibility.Collapsed;
            // An absent mnemonic is excluded from both upload and download, as well as being
            // hidden.
            _PdSubType.DontUpload = _PdSubType.DontDownload = !pdsubtypeExists;
            // This runs after the DontUpload and DontDownload flags are set, so the flags are in
            // place before InitCommands receives the command list.
            _DataControlsSync.InitCommands(_Commands, _CommandsToClear);
        }

        public void Disconnect()
        {
            _DataControlsSync.ClearControls();
            TBLOCK_AviodPD.Visibility = Visibility.Collapsed;
            // Resetting the flag stops a disconnected page from reporting unsaved changes.
            _IsCanExitTool = true;
        }

        public bool IsDataChanged()
        {
            return !_IsCanExitTool;
        }

        public void RefreshAll()
        {
            TBLOCK_AviodPD.Visibility = GeneralServices.CommonStrings.IsPD_Warning(Axis) ? Visibility.Visible : Visibility.Collapsed;
            _DataControlsSync.StartUploading(Axis);
        }

        public void ApplyAll()
        {
            // Only ControlMode is read here. The full download starts in GotControlMode once the
            // reply arrives.
            _GetControlMode.SendMessage(Axis, "ControlMode");
        }

        public string Axis { get; set; }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(_Commands);
        }

        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            // Dispatcher.Invoke is synchronous, so the checkboxes are updated on the UI thread
            // before the colour reset and the event below run.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action) delegate
            {
                // For example, a value of 5 (binary 101) checks bit0 and bit2 and leaves bit1
                // unchecked.
                CHECKB_ControlMode_bit0.IsChecked = _SITB_ControlMode.Value.IsBitSet(0);
                CHECKB_ControlMode_bit1.IsChecked = _SITB_ControlMode.Value.IsBitSet(1);
                CHECKB_ControlMode_bit2.IsChecked = _SITB_ControlMode.Value.IsBitSet(2);
            });
            // Resetting the colours makes the bit checkboxes show as unmodified after the upload.
            foreach (MsgToControlArgs c in _CommandsToClear)
                c.SetControlColorNotModified();
            _IsCanExitTool = true;
            if (UploadEndedEvent != null)
                UploadEndedEvent(sender, e);
        }

        private void GotControlMode(object sender, SyvaZoEventArgs e)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action) delegate
            {
                // Only bits 0 to 2 are replaced; the other bits keep the device's values. For
                // example, a reply of 12 (1100) with only bit0 checked gives 1001, which is 9. A
                // non-numeric reply makes int.Parse throw.
                _SITB_ControlMode.Value = int.Parse(e.MsgReceived)
                                          .SetBit(0, CHECKB_ControlMode_bit0.IsChecked == true)
                    .SetBit(1, CHECKB_ControlMode_bit1.IsChecked == true)
                    .SetBit(2, CHECKB_ControlMode_bit2.IsChecked == true);
            });
            // The download starts after Invoke has returned, so the merged ControlMode value is
            // already in the box when it is sent.
            _DataControlsSync.StartDownloading(Axis,true);
        }

        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            foreach (MsgToControlArgs c in _CommandsToClear)
                c.SetControlColorNotModified();
            // A finished download means the device matches the page, so there is nothing unsaved.
            _IsCanExitTool = true;
            if (DownloadEndedEvent != null)
                DownloadEndedEvent(sender, e);
        }

        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            if (ErrorEvent != null) ErrorEvent(sender, e);
        }

        private void CHECKB_PD_OnClick(object sender, RoutedEventArgs e)
        {
            // Stores the PD display choice, which the constructor reads back on the next load.
            SettingsHandler.Instance.SetSettingsData("ConfigSpecial_ShowPD", (CHECKB_PD.IsChecked == true).ToString());

        }

        private void CHECKB_Hall_OnClick(object sender, RoutedEventArgs e)
        {
            SettingsHandler.Instance.SetSettingsData("ConfigSpecial_ShowHall", (CHECKB_Hall.IsChecked == true).ToString());
        }

        private void CHECK_AvoidCurrentControl_Checked(object sender, RoutedEventArgs e)
        {
            // Checking this box forces bit 1 of ControlMode on. The click path then marks the page
            // as modified.
            CHECKB_ControlMode_bit1.IsChecked = true;

            CHECKB_OnClick(sender, e);
        }

        private void CHECKB_OnClick(object sender, RoutedEventArgs e)
        {
            ((Control)sender).Background = Commons.CLR_Blue;
            _IsCanExitTool = false;
        }
        /// <summary>
        /// True means there are no unsaved edits. It starts true, and Disconnect,
        /// UploadEndedEventHandler and DownloadEndedEventHandler set it back to true.
        /// </summary>
        private bool _IsCanExitTool = true;
    }
}
