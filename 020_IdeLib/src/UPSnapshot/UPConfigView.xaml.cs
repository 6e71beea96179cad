/*
 * Edits, reads and writes the four parameter sources that one user program thread records on a
 * fault. RefreshAll sends one read per slot through _Uploader, and DoneUploading turns each reply
 * into a checkbox state and a selector value. ApplyAll builds one write per slot from that same
 * state and sends it through _Downloader. Both paths index the controller array as
 * (TargetThreadNum - 1) * 4 + slot, so slot order and thread number agree in both directions.
 * SnapConfigHandler holds the selection state that the XAML binds to and that save and load use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using Microsoft.Win32;
using PCSuiteControls;
using PCSuiteControls.ParameterSelection;

namespace IdeLib.UPSnapshot
{
    public partial class UPConfigView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Receives the error text when a download ends with a non-empty state; with no handler
        /// set, the text is dropped.
        /// </summary>
        public Action<string> OnError { get; set; }
        
        private string _Axis;
        public string Axis
        {
            get { return _Axis; }
            // Forwards the axis to SnapConfigHandler so the handler and the command prefix used
            // here name the same axis.
            set { _Axis = value; SnapConfigHandler.Axis = value; }
        }

        /// <summary>
        /// Treated as 1-based: thread 1 maps to ProgSnapSrc[1..4], thread 2 to ProgSnapSrc[5..8].
        /// </summary>
        public int TargetThreadNum { get; set; }

        private const string ParamsEnableSettingsStr = "UPFault_Config_Param_Enable";
        private const int NumOfParamSelection = 4;

        public SnapshotConfigHandler SnapConfigHandler { get; } = new SnapshotConfigHandler(NumOfParamSelection);

        private readonly BulkSender _Uploader = new BulkSender(true) { SuppressErrorMessage = true };
        private readonly BulkSender _Downloader = new BulkSender(true) { SuppressErrorMessage = true };
        private readonly CanDescriptionBuilder _CDB = new CanDescriptionBuilder();
        private readonly MnemonicHelper _MH = new MnemonicHelper();

        private const string BrowseLoadDir = "UserProgramFaultSnapshot_BrowseConfigLoad";
        private const string Filter = "User Program Fault Snapshot config files|*.upfsc";
        private const string ConfigStr = "FaultSnapshotConfiguration";

        public UPConfigView()
        {
            // Makes this control the binding source, so the XAML paths that start at
            // SnapConfigHandler resolve.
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
            StartUploading();
        }

        private void StartUploading()
        {
            var commands = new List<string>();
            for (int i = 1; i <= NumOfParamSelection; i++)
            {
                // For thread 2 this yields ProgSnapSrc[5] through [8], prefixed by the axis.
                // Replies come back in this order, so results[i] in DoneUploading belongs to slot
                // i.
                commands.Add(String.Format("{0}ProgSnapSrc[{1}]", Axis, (TargetThreadNum - 1) * NumOfParamSelection + i));
            }
            _Uploader.Send(commands);
        }

        private void DoneUploading(List<SyvaZoEventArgs> results, String state)
        {            
            for (int i = 0; i < results.Count; i++)
            {
                int tmp;
                // A reply of 0 means the slot is off, and any other number is a CAN code that is
                // translated back to a parameter selection. A reply that isn't numeric also clears
                // the slot.
                if (Int32.TryParse(results[i].MsgReceived, out tmp))
                {
                    SnapConfigHandler.IsParamsSelectionsEnable[i] = (tmp != 0);
                    if (tmp != 0)
                    {
                        var translatedMnemonic = _CDB.GetParameterFromCanDescription(tmp, CommAPIWrapper.MessagesContainer);
                        string axis = null, mnemonic = null;
                        int index = 0;
                        _MH.SplitMessage(translatedMnemonic, out axis, out mnemonic, out index);
                        // SplitMessage can report -1 for a mnemonic without an index; the selector
                        // then receives 0.
                        if(index == -1) index = 0;
                          
                        // Changes the selector on the UI thread, whatever thread raises OnDone.
                        // Invoke waits for the change, so the captured i is still the current
                        // slot.
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>  
                        SnapConfigHandler.ParamsSelectionsVM[i].ParameterSelectionM.SetSelection(axis, mnemonic.Remove(0,1), index)));
                    }
                }
                else
                {
                    SnapConfigHandler.IsParamsSelectionsEnable[i] = false;
                }
            }
            // Marks the shown configuration as matching the controller. Raising the change for
            // SnapConfigHandler makes the indexed checkbox bindings re-read the flags set above.
            SnapConfigHandler.SetSrcNotModified();
            OnPropertyChanged("SnapConfigHandler");
            OnPropertyChanged("SnapConfigHandler");
        }

        private List<String> CreateCommands()
        {
            var commands = new List<String>();
            // Disabled slots are written as 0, which DoneUploading reads back as unchecked, so a
            // write followed by a refresh shows the same state.
            for (int i = 0; i < SnapConfigHandler.ParamsSelectionsM.Count; i++)
            {
                String tmpCommand;
                if (SnapConfigHandler.IsParamsSelectionsEnable[i])
                {
                    tmpCommand = String.Format("{0}ProgSnapSrc[{1}]={2}",
                    Axis, (TargetThreadNum - 1) * NumOfParamSelection + i + 1, SnapConfigHandler.ParamsSelectionsVM[i].ParameterSelectionM.GetCAN_Message());
                }
                else
                {
                    tmpCommand = String.Format("{0}ProgSnapSrc[{1}]=0",
                    Axis, (TargetThreadNum - 1) * NumOfParamSelection + i + 1);
                }
                commands.Add(tmpCommand);
            }
            return commands;
        }

        private void StartDownloading()
        {
            var commands = CreateCommands();
            _Downloader.Send(commands);
        }

        private void DoneDownloading(List<SyvaZoEventArgs> results, String state)
        {
            // Only an empty state counts as success, and only then is the configuration marked as
            // matching the controller.
            if (string.IsNullOrEmpty(state)) SnapConfigHandler.SetSrcNotModified();
            else OnError?.Invoke("Error downloading snapshot parameters: " + state);
        }

        private void CB_ParamSelect_Click(object sender, RoutedEventArgs e)
        {
            // Persists all checkbox states under one fixed settings key each time any of the four
            // boxes is clicked.
            SnapConfigHandler.SaveIsParamSelectionEnable(ParamsEnableSettingsStr);
        }

        public void SaveConfig()
        {
            SnapConfigHandler.SaveConfig(Filter, ConfigStr);
        }

        public void LoadConfig()
        {
            // Sends the loaded configuration to the controller at once, so loading also overwrites
            // what the controller holds for this thread.
            SnapConfigHandler.LoadConfig(Filter, BrowseLoadDir, ConfigStr);
            ApplyAll();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(String propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
