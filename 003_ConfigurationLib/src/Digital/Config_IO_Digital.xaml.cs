/*
 * Hosts the discrete input and output pages behind two tab buttons and chains their work so each
 * operation runs in a fixed order: output page first, then input page, then the shared BiDirConfig
 * value. Connect, upload and download each pass from one page to the next through completion
 * events, with UI work marshalled through the Dispatcher. The BiDirConfig box on each page mirrors
 * the other, and _UpdatingBiDirConfig stops the copying from bouncing back and forth. Errors from
 * either page or from the BiDirConfig sender are re-raised as this control's ErrorEvent.
 */
namespace ConfigurationLib.Digital
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using GeneralComms;
    using GeneralServices;
    using PCSuiteCommons.CustomControls;
    using SyvaZo.Services;

    using CharterLib;
    using static SyvaZo.CommAPIWrapper;

    public partial class Config_IO_Digital : UserControl, IConfiguration
    {
        private readonly DigitalOutput _DOut = new DigitalOutput();
        private readonly DigitalInput _DIn = new DigitalInput();
        /// <summary>
        /// One sender does both the read ("BiDirConfig") and the write ("BiDirConfig=val"), and
        /// GotBiDirConfig tells the two replies apart by the '=' in the sent message.
        /// </summary>
        private readonly APISendWrapper _BiDirConfigSender = new APISendWrapper(true);

        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        private const string DigitalIO_LastTabStr = "DigitalIO_LastTab";

        public Config_IO_Digital()
        {
            InitializeComponent();

            _BiDirConfigSender.ServiceEndedEvent += new EventHandler<SyvaZoEventArgs>(GotBiDirConfig);
            _BiDirConfigSender.ErrorEvent += new SimpleEvent((sender, args) => ErrorEvent?.Invoke(this, args));
            // Connect chain: the output page connects first, then the input page connects to the
            // same axis, and its completion starts a full upload through RefreshAll.
            _DOut.ConnectEnded += new SimpleEvent((sender, args) =>
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    _DIn.Connect(Axis);
                }))
            );

            _DIn.ConnectEnded += new SimpleEvent((sender, args) =>
                RefreshAll()
            );

            // An axis change follows the same order as connect: output page, then input page, then
            // RefreshAll.
            _DOut.SetAxisEnded += new SimpleEvent((sender, args) =>
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    _DIn.Axis = Axis;
                }))
            );
            _DIn.SetAxisEnded += new SimpleEvent((sender, args) =>
                RefreshAll()
            );

            // Upload chain: output page refresh, then input page refresh, then the BiDirConfig
            // read, which ends in UploadEnded.
            _DOut.UploadEndedEvent += new SimpleEvent((sender, args) => 
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    _DIn.RefreshAll();
                }))
            );
            _DIn.UploadEndedEvent += new SimpleEvent((sender, args) => 
                GetBiDirConfig()
            );
            // A refresh requested by either page re-reads only BiDirConfig.
            _DOut.Refresh += new Action(GetBiDirConfig);
            _DIn.Refresh += new Action(GetBiDirConfig);

            // Download chain: output page apply, then input page apply, then the BiDirConfig
            // write.
            _DOut.DownloadEndedEvent += new SimpleEvent((sender, args) =>
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        _DIn.ApplyAll();
                    }))
            );
            _DIn.DownloadEndedEvent += new SimpleEvent((sender, args) =>
                SetBiDirConfig()
            );
            
            _DOut.ErrorEvent += new SimpleEvent((sender, args) => ErrorEvent?.Invoke(this, args));
            _DIn.ErrorEvent += new SimpleEvent((sender, args) => ErrorEvent?.Invoke(this, args));

            // Editing BiDirConfig on one page copies the value into the other page's box.
            _DOut.BiDirConfigChanged += new Action<int>((val) =>
                SyncBiDirConfig(_DIn.SITB_BiDirConfig, val));
            _DIn.BiDirConfigChanged += new Action<int>((val) =>
                SyncBiDirConfig(_DOut.SITB_BiDirConfig, val));

            _DOut.SITB_BiDirConfig.ToolTip = "BiDirConfig; Bit-wise mask aggregating the Input and Output modes";
            _DIn.SITB_BiDirConfig.ToolTip = "BiDirConfig; Bit-wise mask aggregating the Input and Output modes";

            BTN_Info.ForceHideInfo();
            TAB_Buttons.ButtonClickedEvent += new SimpleEvent(TAB_Buttons_Clicked);
            TAB_Buttons.AddButton("Discrete Inputs");
            TAB_Buttons.AddButton("Discrete Outputs");

            // Opens the tab saved under DigitalIO_LastTabStr, or "Discrete Inputs" if that setting
            // can't be read.
            TAB_Buttons.ClickButton(
                SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(DigitalIO_LastTabStr, "Discrete Inputs")
            );
        }

        private string _Axis;
        /// <summary>
        /// Only the output page is connected here; the input page follows when the output page
        /// raises ConnectEnded.
        /// </summary>
        public void Connect(string axis)
        {
            _Axis = axis;
            _DOut.Connect(axis);
        }

        public void Disconnect()
        {
            // The flag is set while both boxes are cleared, so a change raised by clearing one box
            // isn't copied into the other.
            _UpdatingBiDirConfig = true;
            _DOut.SITB_BiDirConfig.ClearSTB();
            _DIn.SITB_BiDirConfig.ClearSTB();
            _UpdatingBiDirConfig = false;

            _DOut.Disconnect();
            _DIn.Disconnect();
        }

        public bool IsDataChanged() => _DOut.IsDataChanged || _DIn.IsDataChanged;

        // The same discrete I/O parameters as the current discrete I/O page.
        public void AppendSnapshotParams(SnapshotParams p) => p.AppendParams(Discrete.IOsParams.GetParams(""));

        public void RefreshAll()
        {
            _DOut.RefreshAll();
        }

        public void ApplyAll()
        {
            _DOut.ApplyAll();
        }

        public string Axis
        {
            get { return _Axis; }
            // Only the output page gets the new axis directly; the input page receives it when the
            // output page raises SetAxisEnded.
            set 
            { 
                _Axis = value;
                _DOut.Axis = value;
            }
        }

        /// <summary>
        /// Names other than the two tab labels are ignored.
        /// </summary>
        public void SetSubTool(string subTool)
        {
            switch (subTool)
            {
                case "Discrete Inputs":
                    TAB_Buttons.ClickButton("Discrete Inputs");
                    break;

                case "Discrete Outputs":
                    TAB_Buttons.ClickButton("Discrete Outputs");
                    break;
            }
        }

        private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            // Saves the chosen tab so the next construction reopens it.
            SettingsHandler.Instance.SetSettingsData(
                DigitalIO_LastTabStr, e.Message);

            switch (e.Message)
            {
                case "Discrete Inputs":
                    CC_IO.Content = _DIn;
                    _DIn.SITB_DInLog.Focus();
                    break;

                case "Discrete Outputs":
                    CC_IO.Content = _DOut;
                    _DOut.SITB_DOutLog.Focus();
                    break;
            }
        }

        private void GetBiDirConfig()
        {
            // With no bidirectional I/Os no request is sent, and the upload ends at once.
            if (_DIn.NumOfBidirIOs > 0)
            {
                _BiDirConfigSender.SendMessage(Axis, "BiDirConfig");
            }
            else
            {
                UploadEnded();
            }
        }

        private void SetBiDirConfig()
        {
            if (_DIn.NumOfBidirIOs > 0)
            {
                // The value is read through the Dispatcher so the text box is accessed on its UI
                // thread, e.g. 5 is sent as "BiDirConfig=5".
                int val = 0;

                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        val = _DOut.SITB_BiDirConfig.Value;
                    }));
                _BiDirConfigSender.SendMessage(Axis, $"{"BiDirConfig"}={val}");
            }
            else
            {
                DownloadEndedEvent?.Invoke(this, 
                    new SimpleEvent_EventArgs());
            }
        }

        private void GotBiDirConfig(object sender, SyvaZoEventArgs e)
        {
            int val;
            // An unparsable read reply ends the upload with an error below.
            bool parsed = int.TryParse(e.MsgReceived, out val);

            // A write reply ignores the parsed value: the combos are set from each box's current
            // value, the boxes lose their edited look, and the download ends.
            if (e.MsgSent.Contains("="))
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        _DOut.SetBiDirCombosAcordingToNumber(_DOut.SITB_BiDirConfig.Value, true);
                        _DOut.SITB_BiDirConfig.SetNormalForeground();

                        _DIn.SetBiDirCombosAcordingToNumber(_DIn.SITB_BiDirConfig.Value, true);
                        _DIn.SITB_BiDirConfig.SetNormalForeground();
                    }));

                DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
            }
            else
            {
                // An unparsable read reply raises an error and skips UploadEnded, so
                // UploadEndedEvent is not raised.
                if (!parsed)
                {
                    ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs());
                    return;
                }

                // Suppresses mirroring while both boxes are set to the same value read from the
                // device.
                _UpdatingBiDirConfig = true;

                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    _DOut.SetBiDirCombosAcordingToNumber(val, true);
                    _DOut.SITB_BiDirConfig.Value = val;
                    _DOut.SITB_BiDirConfig.SetNormalForeground();

                    _DIn.SetBiDirCombosAcordingToNumber(val, true);
                    _DIn.SITB_BiDirConfig.Value = val;
                    _DIn.SITB_BiDirConfig.SetNormalForeground();
                }));

                _UpdatingBiDirConfig = false;

                UploadEnded();
            }
        }

        /// <summary>
        /// Clears both pages' changed flags, so values just read from the device don't count as
        /// unsaved edits in IsDataChanged.
        /// </summary>
        private void UploadEnded()
        {
            _DIn.IsDataChanged = false;
            _DOut.IsDataChanged = false;
            UploadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
        }

        private bool _UpdatingBiDirConfig = false;
        /// <summary>
        /// Setting other.Value can make the other page raise BiDirConfigChanged in turn; the flag
        /// turns that nested call into a no-op, so the copy runs only once.
        /// </summary>
        private void SyncBiDirConfig(SmartIntTextBox other, int val)
        {
            if (_UpdatingBiDirConfig)
                return;

            _UpdatingBiDirConfig = true;
            other.Value = val;
            _UpdatingBiDirConfig = false;
        }
    }
}
