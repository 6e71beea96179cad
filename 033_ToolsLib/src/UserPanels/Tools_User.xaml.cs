/*
 * A WPF settings page that acts as its own data context. It exposes fixed option lists, command
 * objects that call back into its public methods, and the state of the selected panel entry.
 * Selecting a panel or clicking an entry runs MatrixClicked, which marks that entry and pushes its
 * axis, parameter and index into the parameter selector. MessageChangedEvent writes selector
 * changes back into the entry. Load, Append, ApplyAll and CancelAll move panel data between
 * PanelsHandler and .aup files, and the default data file is the baseline that IsDataChanged
 * compares against. Copy or Cut must run before Paste.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteControls;
using PCSuiteControls.ListManager;
using PCSuiteControls.ParameterSelection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows.Controls;
using ToolsLib.UserPanels.Commands;

namespace ToolsLib.UserPanels
{
    /// <summary>
    /// Interaction logic for Tools_User.xaml
    /// </summary>
    public partial class Tools_User : UserControl, IMainTool, INotifyPropertyChanged
    {

        public static string ToolNameL => MenuIcons.S_ToolsUser;

        /// <summary>
        /// Fixed choices for an entry's type, shared by every instance of the page and kept in the
        /// order listed.
        /// </summary>
        public static List<EntryData.EntryType> EntryTypeItems { get; } = new List<EntryData.EntryType>()
        {
            EntryData.EntryType.Status,
            EntryData.EntryType.Parameter,
            EntryData.EntryType.ParameterSlider,
            EntryData.EntryType.ParameterBit,
            EntryData.EntryType.LedBitCondition,
            EntryData.EntryType.LedValueCondition,
            EntryData.EntryType.ActionCommand,
            EntryData.EntryType.GraphicStatus,
        };


        /// <summary>
        /// The six comparison kinds offered for value conditions.
        /// </summary>
        public static List<EntryData.ConditionType> ValueConditionItems { get; } = new List<EntryData.ConditionType>()
        {
            EntryData.ConditionType.Equal,
            EntryData.ConditionType.NotEqual,
            EntryData.ConditionType.GreaterThan,
            EntryData.ConditionType.SmallerThan,
            EntryData.ConditionType.Within,
            EntryData.ConditionType.Outside,
        };

        public static List<int> BitItems { get; }
        /// <summary>
        /// Runs once before the type is first used and fills BitItems with the 32 values 0 through
        /// 31.
        /// </summary>
        static Tools_User()
        {
            BitItems = new List<int>();
            for (int i = 0; i < 32; i++)
            {
                BitItems.Add(i);
            }
        }

        #region Fields

        /// <summary>
        /// Selector model behind ParamSelectVM; its MessageChangedEvent is the path by which
        /// selector edits reach the current entry.
        /// </summary>
        private readonly ParameterSelectionM _ParamSelectM = new ParameterSelectionM("Selection:", false)
        {
            IsSetModifiedFG = false
        };

        private bool _IsConnected;
        private EntryData _CurrentEntryData;
        private bool _RightPaneEnabled;
        /// <summary>
        /// Index into the selected panel's Entries. It starts at 0 and survives Disconnect, so
        /// Connect can refresh the same entry.
        /// </summary>
        private int _SelectedEntryIndex;

        /// <summary>
        /// Source location recorded by Copy. Paste uses it to skip pasting onto the source and,
        /// after a cut, to find the entry to clear.
        /// </summary>
        private int _CopyFromWindowIdx;
        private int _CopyFromEntryIdx;

        /// <summary>
        /// Single holder reused by every Copy and Cut; Paste copies from it into the target entry.
        /// </summary>
        private readonly EntryData _CopyTempEntry = new EntryData(0);
        private bool _IsCut;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Set true by Copy and Cut, and set false after a paste to a different location, so each
        /// copy pastes once.
        /// </summary>
        public bool CanPaste { get; set; }

        public bool IsConnected
        {
            get => _IsConnected;
            set
            {
                _IsConnected = value;
                OnPropertyChanged("IsConnected");
            }
        }

        /// <summary>
        /// The setter is private; MatrixClicked reassigns the same object to raise PropertyChanged
        /// after disabling an entry.
        /// </summary>
        public EntryData CurrentEntryData
        {
            get => _CurrentEntryData;
            private set
            {
                _CurrentEntryData = value;
                OnPropertyChanged("CurrentEntryData");
            }
        }

        public bool RightPaneEnabled
        {
            get => _RightPaneEnabled;
            set
            {
                _RightPaneEnabled = value;
                OnPropertyChanged("RightPaneEnabled");
            }
        }

        #endregion Properties


        public ParameterSelectionVM ParamSelectVM { get; }


        #region Commands

        public System.Windows.Input.ICommand LoadCommand { get; }
        public System.Windows.Input.ICommand AppendCommand { get; }
        public System.Windows.Input.ICommand SaveAsCommand { get; }

        public System.Windows.Input.ICommand ApplyAllCommand { get; }
        public System.Windows.Input.ICommand CancelAllCommand { get; }

        public System.Windows.Input.ICommand MatrixClickedCommand { get; }

        public System.Windows.Input.ICommand CopyCommand { get; }
        public System.Windows.Input.ICommand CutCommand { get; }
        public System.Windows.Input.ICommand PasteCommand { get; }

        #endregion Commands

        /// <summary>
        /// Same object as PanelsHandler.LMM, which Copy and Paste use directly.
        /// </summary>
        public ListManagerModel PanelsDataManager => PanelsHandler.LMM;

        /// <summary>
        /// The commands are created before InitializeComponent, and DataContext is set to this
        /// page, so XAML bindings resolve against its properties.
        /// </summary>
        public Tools_User()
        {
            ParamSelectVM = new ParameterSelectionVM(_ParamSelectM);

            _ParamSelectM.MessageChangedEvent += MessageChangedEvent;

            LoadCommand = new CommandLoad(this);
            AppendCommand = new CommandAppend(this);
            SaveAsCommand = new CommandSaveAs(this);
            ApplyAllCommand = new CommandApplyAll(this);
            CancelAllCommand = new CommandCancelAll(this);
            MatrixClickedCommand = new CommandMatrixClicked(this);
            CopyCommand = new CommandCopy(this);
            CutCommand = new CommandCut(this);
            PasteCommand = new CommandPaste(this);

            InitializeComponent();

            DataContext = this;

            // Selecting a panel enables the right pane and selects its first entry; clearing the
            // selection only disables the pane.
            PanelsDataManager.SelectedItemChanged += (item) =>
            {
                RightPaneEnabled = item != null;
                if (item != null)
                {
                    MatrixClicked(0);
                }
            };
        }

        /// <summary>
        /// Ignores selector changes when the selector has no parameter data or no entry is current,
        /// as after Disconnect.
        /// </summary>
        private void MessageChangedEvent()
        {
            MessageData msg = _ParamSelectM.ParameterData;
            if (msg == null || _CurrentEntryData == null)
                return;

            _CurrentEntryData.Axis = _ParamSelectM.SelectedAxis;
            _CurrentEntryData.Param = msg.Mnemonic;
            _CurrentEntryData.Index = _ParamSelectM.ArrayIndex;
        }


        #region IMainTool

        public void Connect(string axis)
        {
            IsConnected = true;
            _ParamSelectM.Connect(axis);
            CHECKB_ActiveAxis.Content = "Use Active" + AxisHelper.AxisPostfix;
            CHECKB_UserAxis.Content = "Use User selected" + AxisHelper.AxisPostfix;
            // Uses the last clicked index, so the selector is reloaded with the axis data of the
            // new connection.
            MatrixClicked(_SelectedEntryIndex);//refresh right tab on connect
        }

        public void Disconnect()
        {
            IsConnected = false;
            _ParamSelectM.Disconnect();
            // With the field null, MessageChangedEvent ignores selector changes until
            // MatrixClicked sets an entry again.
            if (_CurrentEntryData != null)
                _CurrentEntryData.IsSelected = false;
            _CurrentEntryData = null;
        }

        /// <summary>
        /// Leaving the page while connected saves to the default file; leaving is never blocked.
        /// </summary>
        public bool IsCanExitPage()
        {
            if (IsConnected)
            {
                ApplyAll();
            }
            return true;
        }

        /// <summary>
        /// Serialises the current panels to a fixed temp file and compares its text with the
        /// default file. Any textual difference counts as a change, and the temp file is rewritten
        /// on every call.
        /// </summary>
        public bool IsDataChanged()
        {
            string tempPath = Path.GetTempPath() + @"tempUserFile.aup";

            PanelsHandler.WriteToXML(tempPath);
            string tempText = File.ReadAllText(tempPath);
            string defText = File.ReadAllText(PanelsHandler.DefaultDataFile);

            return tempText != defText;            
        }

        public bool IsAllowedConnected() => true;
        public bool DoShowCommunicationCombo() => true;
        public bool DoShowGeneralButtons() => true;
        public bool DoShowAxisCombo() => true;
        public void AxisChanged(string axis)
        {
            _ParamSelectM.CurrentAxis = axis;
        }

        public void ViewChanged(string newView)
        { }
        #endregion IMainTool

        public void MatrixClicked(int buttonIdx)
        {
            _SelectedEntryIndex = buttonIdx;

            if (CurrentEntryData != null)
            {
                // Deselects the previous entry even when no panel is selected below.
                CurrentEntryData.IsSelected = false;//previous selection
            }

            // With no panel selected, the index is stored but CurrentEntryData still points at the
            // previous, now deselected entry.
            if (PanelsDataManager.ListSelectedItem == null)
                return;//there is no window


            CurrentEntryData = ((PanelData)PanelsDataManager.ListSelectedItem).Entries[_SelectedEntryIndex];

            CurrentEntryData.IsSelected = true;//new selected entry
            RightPaneEnabled = true;

            string param;
            int index;

            // A mnemonic unknown to the messages container sets the selector to "DoNothing" with
            // index -1 and disables the entry. Reassigning CurrentEntryData then notifies the
            // bindings of that change.
            if (CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(_CurrentEntryData.Param) != null)
            {
                param = _CurrentEntryData.Param;
                index = _CurrentEntryData.Index;
            }
            else
            {
                param = "DoNothing";
                index = -1;

                _CurrentEntryData.IsEnabled = false;
                CurrentEntryData = _CurrentEntryData;
            }

            _ParamSelectM.SetSelection(_CurrentEntryData.Axis, param, index);
        }

        public void ApplyAll()
        {
            // The default file is written first, so the refresh works from the saved data.
            PanelsHandler.WriteToXML(PanelsHandler.DefaultDataFile);
            PanelsHandler.RefreshAllPanels();
        }

        public void CancelAll()
        {
            // Reloading the default file discards every change made since the last write to it.
            ReadFromXMLAndUpdateUI(PanelsHandler.DefaultDataFile);
        }

        public void Load()
        {
            if (ModalDialogHandler.Instance.Show(ToolNameL, "This will overwrite all current panels.\n" +
                                                            "Continue?", EDialogTheme.Black, "Yes", "Cancel") == false)
            {
                return;
            }
            string filePath = BrowseDlgHelper.GetFileOpen("AUP file|*.aup", "UserWindowsFile_Load_StartDirectory");
            if (string.IsNullOrEmpty(filePath))
                return;

            ReadFromXMLAndUpdateUI(filePath);

            // Writing the loaded panels to the default file makes them the new baseline, so
            // CancelAll and IsDataChanged compare against them.
            PanelsHandler.WriteToXML(PanelsHandler.DefaultDataFile);
        }

        /// <summary>
        /// Unlike Load, asks for no confirmation, because existing panels are kept; the result also
        /// becomes the default baseline.
        /// </summary>
        public void Append()
        {
            string filePath = BrowseDlgHelper.GetFileOpen("AUP file|*.aup", "UserWindowsFile_Append_StartDirectory");
            if (string.IsNullOrEmpty(filePath))
                return;

            PanelsHandler.AppendFromXML(filePath);

            PanelsHandler.WriteToXML(PanelsHandler.DefaultDataFile);
        }

        public void SaveAs()
        {
            string filePath = BrowseDlgHelper.GetFileSave("AUP file|*.aup", "UserWindowsFile_SaveAs_StartDirectory");
            if (string.IsNullOrEmpty(filePath))
                return;

            // Writes only the chosen file; the default file and the baseline are untouched.
            PanelsHandler.WriteToXML(filePath);
        }

        public void Copy()
        {
            _CopyFromWindowIdx = PanelsHandler.LMM.ListSelectedIndex;
            _CopyFromEntryIdx = _SelectedEntryIndex;

            _CopyTempEntry.CopyFrom(CurrentEntryData);

            _IsCut = false;
            CanPaste = true;
        }

        /// <summary>
        /// Copy resets _IsCut to false, so the flag must be set after it.
        /// </summary>
        public void Cut()
        {
            Copy();
            _IsCut = true;
        }
        public void Paste()
        {
            //check if paste to same location
            if (_CopyFromWindowIdx == PanelsHandler.LMM.ListSelectedIndex &&
                _CopyFromEntryIdx == _SelectedEntryIndex)
            {
                // Pasting onto the source entry does nothing and leaves CanPaste true.
                return;
            }
            //no more paste
            CanPaste = false;

            CurrentEntryData.CopyFrom(_CopyTempEntry);

            // A cut clears the source by its recorded position. For example, cutting panel 1 entry
            // 3 and pasting into panel 2 entry 0 fills the target from the snapshot and then
            // clears panel 1 entry 3.
            if (_IsCut)
            {
                ((PanelData)((ObservableCollection<object>)PanelsDataManager.ListItems)[_CopyFromWindowIdx]).Entries[_CopyFromEntryIdx].Clear();
            }

            // Reselects the target so the selector shows the pasted axis and parameter.
            MatrixClicked(_SelectedEntryIndex);
        }

        /// <summary>
        /// Every panel is unchecked, then all are closed and cleared before reading, so the file's
        /// panels replace the current ones instead of joining them.
        /// </summary>
        private void ReadFromXMLAndUpdateUI(string file)
        {
            foreach (PanelData windowsData in PanelsDataManager.GetCastedItemsList<PanelData>())
            {
                windowsData.IsPanelChecked = false;
            }

            PanelsHandler.CloseAllAndClearData();

            PanelsHandler.ReadFromXML(file);

            PanelsHandler.RefreshAllPanels();
        }



        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion INotifyPropertyChanged
    }
}
