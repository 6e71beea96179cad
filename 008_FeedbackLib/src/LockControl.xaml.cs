/*
 * Shows and edits the feedback lock settings of one axis in a WPF control. Connect fills the list
 * of values to read and the status polling set. Assigning Axis then builds the lock source choices
 * and starts the upload. The choices come from local identity data, or on a master from a bulk
 * read of the remote unit handled in GotMasterStuff. When the upload ends, the signed LockSrc
 * value is split into a polarity choice and a source index; ApplyAll joins them back and writes
 * LockSrc and LockEn. Hidden text boxes carry values that have no direct control on screen.
 */
namespace FeedbackLib
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Threading;

    using SyvaZo;
    using SyvaZo.Services;

    using PCSuiteCommons;
    using PCSuiteCommons.CustomControls;

    using PCSuiteControls;

    using GeneralComms;
    using GeneralServices;

    using QualaTix;
    using StatusesLib;

    using static PCSuiteControls.ModalDialogHandler;


    public partial class LockControl : UserControl
    {

        #region Internal members

        /// <summary>
        /// Title shown on the error dialog raised when reading the remote unit fails.
        /// </summary>
        public static string ToolStr => "Feedback Lock";

        /// <summary>
        /// Setting the axis starts a full refresh: on a master the lock source list is built only
        /// after the remote reply arrives in GotMasterStuff, otherwise it is built at once and the
        /// upload follows directly.
        /// </summary>
        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                _StatusHandler.Axis = value;

                // Hidden on every axis change because both list-building paths may show it again
                // for older firmware.
                TBLOCK_LockSrc.Visibility = Visibility.Collapsed;

                // get if master and remote connected, if so, get answers from getter, otherwise, continue as usual
                if (CommAPIWrapper.IdentityContainer.IsCiMaster)
                {
                    // GotMasterStuff reads the replies by position: 0 connection status, 1 device
                    // type, 2 to 4 the three version parts.
                    List<string> getter = new List<string>
                    {
                        value + "CiStatus[1]",
                        value + "CiDeviceType",
                        value + "CiIdentity[15]",
                        value + "CiIdentity[16]",
                        value + "CiIdentity[17]"
                    };

                    _GetMasterStuff.Send(getter);
                }
                else
                {
                    InitLockSrcController();
                    StartUploadingData();
                }
            }
        }
        #endregion


        #region Events

        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        #endregion


        #region Members

        private string _Axis;

        /// <summary>
        /// Polls the status values passed in Connect, such as the counter and lock position, for
        /// the current axis.
        /// </summary>
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");

        private readonly DataControlsUL _Uploader = new DataControlsUL();

        /// <summary>
        /// Values read by RefreshAll and shared with snapshots; empty until Connect fills it.
        /// </summary>
        private readonly List<MsgToControlArgs> _UploadCommands = new List<MsgToControlArgs>();

        private readonly DataControlsDL _Downloader = new DataControlsDL();

        private readonly APISendWrapper _ZeroCounterSom = new APISendWrapper(true);

        /// <summary>
        /// Bulk reader for the remote unit's status and identity; its result goes to
        /// GotMasterStuff.
        /// </summary>
        private readonly BulkSender _GetMasterStuff = new BulkSender(true);

        /// <summary>
        /// Temporary text boxes for use with uploading and downloading data.
        /// These TextBoxes are not part of the Visual Tree
        /// </summary>
        private readonly TextBox _LockEnTB = new TextBox();
        private readonly TextBox _EventOnTB = new TextBox();
        /// <summary>
        /// Holds the signed LockSrc value; the sign maps to CBOX_LockSignalPolarity and the
        /// magnitude to the CBOX_LockSource index.
        /// </summary>
        private readonly SmartIntTextBox _LockSrcSITB = new SmartIntTextBox();

        /// <summary>
        /// Remote controller version from which input labels are shifted by two in GotMasterStuff.
        /// </summary>
        private readonly Version _NewMasterFPGAVer = new Version(4, 0, 0);
        /// <summary>
        /// Local FPGA version from which LockSrc values above 32 get their own list entries.
        /// </summary>
        private readonly int[] _NewControllerFPGAVer = { 2, 3, 0 };

        #endregion


        #region Ctor & component initialization

        public LockControl()
        {
            InitializeComponent();

            CTRL_DiscNote.Visibility = Visibility.Collapsed;

            TBLOCK_LockSrc.Visibility = Visibility.Collapsed;

            // A non-empty string from the uploader is an error text: it is passed on through
            // ErrorEvent and the combo boxes are not updated.
            _Uploader.OnDone += str =>
            {
                if (!string.IsNullOrEmpty(str))
                {
                    ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs(str));
                    return;
                }

                UploadEndedEventHandler(this, new SimpleEvent_EventArgs());
            };
            _Downloader.OnDone += DownloadEndedEventHandler;
            _GetMasterStuff.OnDone += GotMasterStuff;

            // Any text other than "0", including empty text, shows as Enabled.
            _LockEnTB.TextChanged += (s, e) => TBOX_LockEn.Text = _LockEnTB.Text == "0" ?
                    "Disabled" :
                    "Enabled";

            _EventOnTB.TextChanged += (s, e) => TBOX_EventOn.Text = _EventOnTB.Text == "0" ?
                    "Disabled" :
                    "Enabled";
        }

        #endregion


        #region Public methods

        public void AppendSnapshotParams(SnapshotParams p)
        {
            // Before Connect the list is empty, so no lock values are added.
            p.AppendParams(_UploadCommands);
        }

        public void Connect(string axis)
        {
            // Poulate lists of data transporters
            _UploadCommands.Clear();
            _UploadCommands.Add(new MsgToControlArgs("LockEn", CBOX_EnablePosLock));
            // LockSrc is read into a hidden box, not a combo box, since one signed value drives
            // both the polarity and source selections.
            _UploadCommands.Add(new MsgToControlArgs("LockSrc", _LockSrcSITB));

            List<MsgToControlArgs> extraData = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("LockEn", _LockEnTB),
                new MsgToControlArgs("LockCntr", TBOX_LockCounter),
                new MsgToControlArgs("LockVal", TBOX_LockPosition)
            };

            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                // EventOn not supported, so add nothing to extra data go
                SP_EventOn.Visibility = Visibility.Collapsed;
            }
            else
            {
                SP_EventOn.Visibility = Visibility.Visible;
                extraData.Add(new MsgToControlArgs("EventOn", _EventOnTB));
            }

            _StatusHandler.Connect(axis, extraData);
            // Assigned last, because the setter starts the upload, which needs the command list
            // and status handler set up above.
            Axis = axis;
        }

        public void Disconnect()
        {
            _StatusHandler.Disconnect(true);

            foreach (MsgToControlArgs arg in _UploadCommands)
            {
                arg.ClearControl();
            }

            TBOX_LockEn.Text = "";
            TBOX_EventOn.Text = "";
            CBOX_LockSignalPolarity.SelectedIndex = -1;
            CBOX_LockSource.SelectedIndex = -1;

            // Reset so a disconnected control does not report pending edits.
            IsDataChanged = false;
        }

        public void RefreshAll()
        {
            StartUploadingData();
        }

        public void ApplyAll()
        {
            StartDownloading();
        }

        #endregion


        #region Private methods

        private void StartUploadingData()
        {
            _Uploader.StartUploading(_UploadCommands, Axis);
        }

        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            // Runs the selection code on the control's dispatcher thread, since the combo boxes
            // are UI objects and this handler is reached from the uploader's callback.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // Example: a LockSrc of -5 selects polarity 1 and source index 5; a value of 0
                // selects polarity 0.
                CBOX_LockSignalPolarity.SelectedIndex = _LockSrcSITB.Value >= 0 ? 0 : 1;

                int index = Math.Abs(_LockSrcSITB.Value);
                // An index past the list end, or one that lands on a collapsed placeholder,
                // selects the last item, the disabled unknown entry.
                if (index >= CBOX_LockSource.Items.Count ||
                    (((ComboBoxItem)CBOX_LockSource.Items[index]).Visibility != Visibility.Visible))
                {
                    CBOX_LockSource.SelectedIndex = CBOX_LockSource.Items.Count - 1;
                }
                else
                {
                    CBOX_LockSource.SelectedIndex = index;
                }
            }));

            // Done after the selections above, so any blue colouring or changed flag set by
            // CBOX_SelectionChanged while they were applied is reset.
            ClearChangedStatus();
            IsDataChanged = false;
            UploadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }


        private void StartDownloading()
        {
            // Inverse of the upload split: polarity 1 with source 5 gives -5; source 0 gives 0
            // whatever the polarity.
            _LockSrcSITB.Value = CBOX_LockSignalPolarity.SelectedIndex == 0 ?
                CBOX_LockSource.SelectedIndex :
                -CBOX_LockSource.SelectedIndex;

            List<MsgToControlArgs> dllOrderedList = new List<MsgToControlArgs>();

            // need to send Src first (to automatically verify if value is valid)
            if (CBOX_EnablePosLock.SelectedIndex == 0)
            {
                // With enable choice index 0 LockEn is written before LockSrc; any other choice
                // reverses the order.
                dllOrderedList.Add(new MsgToControlArgs("LockEn", CBOX_EnablePosLock));
                dllOrderedList.Add(new MsgToControlArgs("LockSrc", _LockSrcSITB));
            }
            else
            {
                dllOrderedList.Add(new MsgToControlArgs("LockSrc", _LockSrcSITB));
                dllOrderedList.Add(new MsgToControlArgs("LockEn", CBOX_EnablePosLock));
            }

            // Only LockEn and LockSrc are written; the status values are only read.
            _Downloader.StartDownloading(dllOrderedList, Axis, false);
        }

        private void DownloadEndedEventHandler(string err)
        {
            // On error the changed marks are kept, so the user's edits stay visible.
            if (!string.IsNullOrEmpty(err))
            {
                ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs(err));
                return;
            }

            ClearChangedStatus();

            IsDataChanged = false;
            DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }
        #endregion


        #region Event Handlers

        private void BTN_ZeroCounter_OnClick(object sender, RoutedEventArgs e)
        {
            // Writes the counter reset straight to the device; the new count appears through
            // status polling, not through an upload.
            _ZeroCounterSom.SendMessage(Axis, "LockCntr=0");
        }
        #endregion


        // helpers
        private void InitLockSrcController()
        {
            // Builds a list whose item index equals the LockSrc value. Example with 2 axes and a
            // DInMode MaxArrayIndex of 8: index 0 and 1 to 8 are discrete inputs, 9 to 30 are 22
            // collapsed placeholders, 31 is axis B and 32 is axis A, then the unknown entry.
            int numOfAxes = CommAPIWrapper.IdentityContainer.NumOfServoAxes;
            List<ComboBoxItem> cb_items = new List<ComboBoxItem>();

            // in controller, there is the same number of axis index, must be at bottom
            for (int i = 0; i < numOfAxes; i++)
            {
                cb_items.Insert(0, new ComboBoxItem { Content = string.Format("{0} - {1} axis index", 32 - i, (char)((int)'A' + i)) });
            }

            // according to controller FPGA, there's 8 or more DIns, at top as collapsed; the total number of inputs MUST be 32
            int maxDInNum = CommAPIWrapper.MessagesContainer.MnemonicToData["DInMode".ToUpper()].MaxArrayIndex;
            // Caps the inputs so that inputs plus axis entries fit into values 1 to 32.
            if ((maxDInNum + numOfAxes) > 32)
            {
                maxDInNum = 32 - numOfAxes;
            }

            int collapsedDInNum = 32 - maxDInNum - numOfAxes;
            for (int i = 0; i < collapsedDInNum; i++)
            {
                cb_items.Insert(0, new ComboBoxItem { Visibility = Visibility.Collapsed });
            }

            for (int i = maxDInNum; i > 0; i--)
            {
                cb_items.Insert(0, new ComboBoxItem { Content = string.Format("{0} - Discrete input {1}", i, i) });
            }
            cb_items.Insert(0, new ComboBoxItem { Content = "0 - Discrete input 1" });

            // Values above 32 are handled only when ProductType is 11 and LockSrc allows them;
            // they are listed with FPGA version 2.3.0 or later, otherwise the TBLOCK_LockSrc note
            // is shown.
            if (CommAPIWrapper.IdentityContainer.ProductType == 11)
            {
                int maxLockSrc = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("LockSrc").MaxValue;
                if (maxLockSrc > 32)
                {
                    if (CommAPIWrapper.IdentityContainer.IsFPGAVersionEqualOrGreater(_NewControllerFPGAVer))
                    {
                        for (int i = 1; i <= maxLockSrc - 32; i++)
                        {
                            // Example: with maxDInNum 8, value 33 is labelled discrete input 9.
                            cb_items.Add(new ComboBoxItem { Content = string.Format("{0} - Discrete input {1}", 32 + i, maxDInNum + i) });
                        }
                    }
                    else
                    {
                        TBLOCK_LockSrc.Visibility = Visibility.Visible;
                    }
                }
            }

            // Must stay last: the upload handler selects the last item for any value without a
            // visible entry.
            cb_items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr, IsEnabled = false });

            CBOX_LockSource.ItemsSource = cb_items;
        }

        private void GotMasterStuff(List<SyvaZoEventArgs> results, string state)
        {
            // A non-empty state is an error text; the user sees it in a dialog and no upload is
            // started.
            if (!string.IsNullOrEmpty(state))
            {
                ModalDialogHandler.Instance.Show(ToolStr, "Error reading Remote Unit state: " + state, EDialogTheme.Blue, "", "");
                ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs());
                return;
            }

            // int.Parse throws if the reply is not a whole number.
            bool remConn = CiCommons.IsRemoteConnected(int.Parse(results[0].MsgReceived));
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // With the remote disconnected, the note replaces the main panel and the refresh
                // ends with ErrorEvent.
                CTRL_DiscNote.Visibility = remConn ? Visibility.Collapsed : Visibility.Visible;
                SP_Main.Visibility = remConn ? Visibility.Visible : Visibility.Collapsed;
            }));

            if (!remConn)
            {
                ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs());
                return;
            }

            // remote devType/subDevType: 1/336 = controller
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                int offset = 0;

                CiCommons.GetTypeSubType(int.Parse(results[1].MsgReceived), out int devType, out int subDevType);
                if (devType == 1 && subDevType == 336)
                {
                    // controller version
                    if (new Version(results[2].MsgReceived + "." + results[3].MsgReceived + "." + results[4].MsgReceived) >= _NewMasterFPGAVer)
                    {
                        // Shifts every input label by two, so value 0 reads Input 3.
                        offset = 2;
                    }
                    else
                    {
                        TBLOCK_LockSrc.Visibility = Visibility.Visible;
                    }
                }

                // Fixed list of 18 items: values 0 to 14 as inputs, 15 and 16 as index signals,
                // then the unknown entry at index 17.
                List<ComboBoxItem> cb_items = new List<ComboBoxItem>();
                cb_items.Add(new ComboBoxItem { Content = string.Format("0 - Input {0}", 1 + offset) });
                for (int i = 1; i <= 14; i++)
                {
                    cb_items.Add(new ComboBoxItem { Content = string.Format("{0} - Input {1}", i, i + offset) });
                }
                cb_items.Add(new ComboBoxItem { Content = string.Format("15 - Auxiliary Index") });
                cb_items.Add(new ComboBoxItem { Content = string.Format("16 - Main Index") });
                cb_items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr, IsEnabled = false });

                CBOX_LockSource.ItemsSource = cb_items;
            }));

            // local device init and uploading
            StartUploadingData();
        }


        private void ClearChangedStatus()
        {
            // Black marks the values as matching the device; CBOX_SelectionChanged turns them blue
            // on edits.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CBOX_LockSignalPolarity.Foreground = PCSuiteCommons.Commons.CLR_TextBlack;
                CBOX_LockSource.Foreground = PCSuiteCommons.Commons.CLR_TextBlack;
            }));
        }

        // any of the 3 combobox event can call this
        private void CBOX_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((Control)sender).Foreground = PCSuiteCommons.Commons.CLR_Blue;
            // Cleared again by a finished upload, a finished download or Disconnect.
            IsDataChanged = true;
        }

        /// <summary>
        /// True after a combo box selection change until the next finished upload or download, or
        /// Disconnect.
        /// </summary>
        public bool IsDataChanged { get; private set; }
    }
}
