/*
 * Holds two WPF controls: a trigger summary panel that only builds its layout, and a fault
 * snapshot settings panel. The settings panel binds four enable flags and four parameter pickers
 * to one SnapshotConfigHandler. It reads the drive's ConFltSnapSrc entries through one bulk sender
 * and writes them through another. Read results are turned from CAN ids back into axis, mnemonic
 * and index on the UI thread. Both completed transfers mark the sources as not modified, and
 * Connect should run first so commands carry the axis prefix.
 */
using GeneralServices;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PCSuiteControls;

namespace DataRecLib
{
    public partial class TriggersSummary : UserControl
    {
        public TriggersSummary()
        {
            InitializeComponent();
        }
    }

    public partial class FaultConfigView : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        public Action<string> OnError { get; set; }
        private string _Axis;
        private const string ParamsEnableSettingsStr = "Fault_Config_Param_Enable";
        /// <summary>
        /// Sizes the handler's lists, while the XAML binds exactly indices 0 to 3, so changing this
        /// needs matching rows there.
        /// </summary>
        private const int NumOfParamSelection = 4;

        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                // Keeps the handler's axis equal to the one used to prefix the commands built
                // here.
                SnapConfigHandler.Axis = _Axis;
            }
        }
        public SnapshotConfigHandler SnapConfigHandler { get; } = new SnapshotConfigHandler(NumOfParamSelection);

        private readonly SyvaZo.Services.CanDescriptionBuilder _CDB = new SyvaZo.Services.CanDescriptionBuilder();
        private readonly MnemonicHelper _MH = new MnemonicHelper();

        public FaultConfigView()
        {
            // Setting the view as its own DataContext lets XAML paths such as
            // SnapConfigHandler.IsParamsSelectionsEnable[0] resolve.
            DataContext = this;
            _Uploader.OnDone += DoneUploading;
            _Downloader.OnDone += DoneDownloading;

            InitializeComponent();
        }

        public void Connect(string axis)
        {
            SnapConfigHandler.Connect(axis);
            Axis = axis;
        }
        public void Disconnect()
        {
            SnapConfigHandler.Disconnect();
        }
        public void ApplyAll()
        {
            StartDownloading();
        }
        public void RefreshAll()
        {
            // The enable flags come from the stored setting first; when the upload finishes,
            // DoneUploading overwrites them from the drive's values.
            SnapConfigHandler.LoadIsParamSelectionEnable(ParamsEnableSettingsStr);
            StartUploading();
        }

        #region Sending/Receiving Parameters
        private readonly GeneralComms.BulkSender _Uploader = new GeneralComms.BulkSender(true) { SuppressErrorMessage = true };
        private void StartUploading()
        {
            var commands = new List<string>();
            // Drive indices are 1-based, so with Axis "A" and Count 4 this sends AConFltSnapSrc[1]
            // through AConFltSnapSrc[4].
            for (int i = 1; i <= SnapConfigHandler.ParamsSelectionsM.Count; i++)
            {
                commands.Add(string.Format("{0}ConFltSnapSrc[{1}]", Axis, i));
            }
            _Uploader.Send(commands);
        }
        private void DoneUploading(List<SyvaZo.Services.SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                OnError?.Invoke("Error uploading snapshot parameters: " + state);
                return;
            }
            for (int i = 0; i < results.Count; i++)
            {
                // Result i answers command i, that is drive index i+1; 0 means no source and any
                // other value is a CAN id to look up.
                int paramID = int.Parse(results[i].MsgReceived);

                SnapConfigHandler.IsParamsSelectionsEnable[i] = paramID != 0;
                if (paramID != 0)
                {
                    var param_str = SyvaZo.Services.CanDescriptionBuilder.GetParameterFromCanDescription(paramID, SyvaZo.CommAPIWrapper.MessagesContainer);
                    _MH.SplitMessage(param_str, out string axis, out string mnemonic, out int index);
                    // A returned index of -1 is mapped to 0, so SetSelection always gets a
                    // non-negative index.
                    if (index == -1) { index = 0; }
                    // Invoke blocks until the UI thread runs the lambda, so the captured loop
                    // variable i still holds the current row.
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        SnapConfigHandler.ParamsSelectionsVM[i].ParameterSelectionM.SetSelection(axis, mnemonic, index);
                    }));
                }
                else
                {
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        // In case of None selected, use this mnemonic 
                        SnapConfigHandler.ParamsSelectionsVM[i].ParameterSelectionM.SetSelection("A", "PosRef", 0);
                    }));
                }
            }
            // Runs only after every result is applied, then raises change notifications so bound
            // controls refresh.
            SnapConfigHandler.SetSrcNotModified();
            OnPropertyChanged(nameof(SnapConfigHandler));
            OnPropertyChanged(nameof(SnapConfigHandler.IsParamsSelectionsEnable));
            OnPropertyChanged(nameof(SnapConfigHandler.ParamsSelectionsVM));
        }

        private List<string> CreateCommands()
        {
            var commands = new List<string>();
            for (int i = 0; i < SnapConfigHandler.ParamsSelectionsM.Count; i++)
            {
                string command;
                if (SnapConfigHandler.IsParamsSelectionsEnable[i])
                {
                    // Enabled rows write the picker's CAN message; disabled rows write 0, the same
                    // value that reads back as disabled.
                    command = string.Format("{0}ConFltSnapSrc[{1}]={2}", Axis, (i + 1), SnapConfigHandler.ParamsSelectionsVM[i].ParameterSelectionM.GetCAN_Message());
                }
                else
                {
                    command = string.Format("{0}ConFltSnapSrc[{1}]=0", Axis, (i + 1));
                }
                commands.Add(command);
            }
            return commands;
        }
        private readonly GeneralComms.BulkSender _Downloader = new GeneralComms.BulkSender(true) { SuppressErrorMessage = true };
        private void StartDownloading()
        {
            _Downloader.Send(CreateCommands());
        }
        private void DoneDownloading(List<SyvaZo.Services.SyvaZoEventArgs> results, string state)
        {
            // An empty or null state means the download succeeded; anything else is passed to
            // OnError with its text.
            if (string.IsNullOrEmpty(state))
            {
                SnapConfigHandler.SetSrcNotModified();
            }
            else
            {
                OnError?.Invoke("Error downloading snapshot parameters: " + state);
            }
        }
        #endregion

        private const string Filter = "Fault Snapshot config files|*.fsc";
        private const string ConfigStr = "FaultSnapshotConfiguration";
        public void SaveConfig()
        {
            SnapConfigHandler.SaveConfig(Filter, ConfigStr);
        }
        private const string BrowseLoadDir = "FaultSnapshot_BrowseConfigLoad";
        public void LoadConfig()
        {
            SnapConfigHandler.LoadConfig(Filter, BrowseLoadDir, ConfigStr);
            // Loading a file writes the loaded selections to the drive at once.
            ApplyAll();
        }

        private void CB_ParamSelect_Click(object sender, RoutedEventArgs e)
        {
            // Every checkbox click stores all enable flags under the same setting name that
            // RefreshAll reads back.
            SnapConfigHandler.SaveIsParamSelectionEnable(ParamsEnableSettingsStr);
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
