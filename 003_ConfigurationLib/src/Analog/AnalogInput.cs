/*
 * Builds one row per analog input of the connected controller and binds each row's boxes to the
 * indexed AIn parameters through one DataControlsSync. Connect sizes the rows from the AInPort
 * message description and initialises the sync. RefreshAll uploads, and UploadEndedEventHandler
 * then sets each mode combo from the AInMode that was read. ApplyAll writes the combo back into
 * AInMode before downloading. IsDataChanged is set by the sync's change callback and cleared after
 * each upload, download or disconnect; the sync's events are re-raised with this control as the
 * sender.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using StatusesLib;

namespace ConfigurationLib.Analog
{
    /// <summary>
    /// The analog-input parameters, by name, as the pages and tools address them.
    /// </summary>
    public enum EConfiguration { AInPort, AInMode, AInFilt, AInOffset, AInDB, AInGain, AInMuteRange }

    /// <summary>
    /// The analog inputs half of the analog I/O pages, counterpart of AnalogOutput: one
    /// AnalogInputItem row per input of the controller, read and written through one
    /// DataControlsSync.
    /// </summary>
    public class AnalogInput : UserControl, ISnapshotPage
    {
        /// <summary>
        /// Used as the Factor of the AInFilt and AInGain commands built in Connect.
        /// </summary>
        public static readonly MsgToControlArgs.ScalingFactor AInFiltFactor = new MsgToControlArgs.ScalingFactor(1000, "0.###");
        public static readonly MsgToControlArgs.ScalingFactor AInGainFactor = new MsgToControlArgs.ScalingFactor(1000, "0.###");

        private const string AInStr = "Analog Inputs";

        public event SimpleEvent ConnectEnded;
        public event SimpleEvent SetAxisEnded;
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        public bool IsDataChanged { get; private set; }

        private string _Axis;
        public string Axis
        {
            get => _Axis;
            // Setting Axis raises SetAxisEnded; Connect writes the field directly, so connecting
            // does not raise it.
            set
            {
                _Axis = value;
                SetAxisEnded?.Invoke(this, new SimpleEvent_EventArgs());
            }
        }

        private readonly StackPanel _Rows = new StackPanel();
        private readonly List<AnalogInputItem> _Items = new List<AnalogInputItem>();
        private readonly DataControlsSync _DataControlsSync;

        public AnalogInput()
        {
            Content = _Rows;
            // The callback marks the page as changed until the next upload, download or disconnect
            // clears the flag.
            _DataControlsSync = new DataControlsSync(AInStr, () => { IsDataChanged = true; });
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += (sender, args) =>
            {
                IsDataChanged = false;
                DownloadEndedEvent?.Invoke(this, args);
            };
            _DataControlsSync.ErrorEvent += (sender, args) => ErrorEvent?.Invoke(this, args);
        }

        public void Connect(string axis)
        {
            _Axis = axis;
            var portData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(EConfiguration.AInPort.ToString());
            // As for the outputs: no message means no inputs, a scalar one input, an array up to
            // its highest index.
            var numOfInputs = portData != null ? portData.IsArray ? portData.MaxArrayIndex : 1 : 0;
            // AInMuteRange is bound only when the controller describes that message, and each row
            // is built with or without its mute box to match.
            var muteSupported = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(EConfiguration.AInMuteRange.ToString()) != null;

            // Rows and items are rebuilt on each Connect, so a controller with a different input
            // count gets a fresh set.
            _Rows.Children.Clear();
            _Items.Clear();
            var commands = new List<MsgToControlArgs>();
            // Rows and parameter indices are 1-based, so with MaxArrayIndex 4 the commands run
            // from AInMode[1] to AInMode[4].
            for (var i = 1; i <= numOfInputs; i++)
            {
                var item = new AnalogInputItem(muteSupported);
                item.LBL_ItemIndex.Content = i.ToString();
                _Items.Add(item);
                _Rows.Children.Add(item);

                commands.Add(new MsgToControlArgs($"{EConfiguration.AInMode}[{i}]", item.AInModeTB));
                commands.Add(new MsgToControlArgs($"{EConfiguration.AInFilt}[{i}]", item.SDTB_FirstOrderFilter) { Factor = AInFiltFactor });
                commands.Add(new MsgToControlArgs($"{EConfiguration.AInOffset}[{i}]", item.SITB_Offset));
                commands.Add(new MsgToControlArgs($"{EConfiguration.AInDB}[{i}]", item.SITB_Deadband));
                commands.Add(new MsgToControlArgs($"{EConfiguration.AInGain}[{i}]", item.SDTB_AInGain) { Factor = AInGainFactor });
                if (muteSupported)
                    commands.Add(new MsgToControlArgs($"{EConfiguration.AInMuteRange}[{i}]", item.SITB_AInMuteRange));
                // AInPort is bound with DontDownload, so it fills the row's text box on upload but
                // is left out of ApplyAll's writes.
                commands.Add(new MsgToControlArgs($"{EConfiguration.AInPort}[{i}]", item.TBOX_AnalogInput) { DontDownload = true });
            }
            _DataControlsSync.InitCommands(commands);

            ConnectEnded?.Invoke(this, new SimpleEvent_EventArgs());
        }

        public void Disconnect()
        {
            _DataControlsSync.ClearControls();
            IsDataChanged = false;
        }

        public void RefreshAll()
        {
            _DataControlsSync.StartUploading(Axis);
        }

        public void ApplyAll()
        {
            // Dispatcher.Invoke runs the merge on the UI thread and waits for it, so the boxes
            // hold the merged modes before the download starts.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                // The mode keeps the axes bits read from the controller; the combo sets the mode.
                foreach (var item in _Items)
                {
                    // Rows with no selection, or whose mode text is not an integer, are written as
                    // they were read.
                    if (item.CBOX_AInMode.SelectedIndex < 0 || !int.TryParse(item.AInModeTB.Text, out var both))
                        continue;
                    // The upper 16 bits read from the controller are kept and the low 16 bits
                    // become the combo index: text 196610 (0x30002) with index 5 becomes 196613
                    // (0x30005).
                    item.AInModeTB.Text = ((both & ~0xffff) | item.CBOX_AInMode.SelectedIndex).ToString();
                }
            }));
            _DataControlsSync.StartDownloading(Axis, false);
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            // The snapshot lists mode, filter, offset, deadband and gain for each row;
            // AInMuteRange and AInPort are not included.
            var names = new List<string>();
            for (var i = 1; i <= _Items.Count; i++)
                foreach (var param in new[] { EConfiguration.AInMode, EConfiguration.AInFilt, EConfiguration.AInOffset, EConfiguration.AInDB, EConfiguration.AInGain })
                    names.Add($"{param}[{i}]");
            p.AppendParams(names);
        }

        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            // This runs on the UI thread because it touches the combos; a row whose mode text is
            // not an integer keeps its current selection.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                foreach (var item in _Items)
                {
                    if (!int.TryParse(item.AInModeTB.Text, out _))
                        continue;
                    AInPortStatus.ParseAInMode(item.AInModeTB.Text, out var mode, out _);
                    // The last combo entry is the disabled "unknown" item.
                    item.CBOX_AInMode.SelectedIndex = mode < item.CBOX_AInMode.Items.Count - 1 ? mode : item.CBOX_AInMode.Items.Count - 1;
                }
            }));
            // The flag is cleared after the combos are filled, so a freshly read page counts as
            // unchanged.
            IsDataChanged = false;
            UploadEndedEvent?.Invoke(this, e);
        }
    }
}
