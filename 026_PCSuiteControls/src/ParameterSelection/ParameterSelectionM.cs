/*
 * Holds the state behind a parameter selection: the axis, the controller parameter and its array
 * index. It turns that state into a validity flag, a coloured summary text, and a message string
 * or CAN value. Connect builds the axis list and loads the parameter catalogue into MessageListM.
 * Picking a parameter there calls back MessageSelectionChangedEvent, which resets the array data.
 * Every change of axis or array index runs InvokeMessageChangedEvent, which revalidates, refreshes
 * SourceText and raises MessageChangedEvent. The _IgnoreChange flag mutes that path while Connect,
 * Disconnect and SetSelection set several values in a row, so intermediate states are neither
 * validated nor reported.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls.ControllerMessageList;

namespace PCSuiteControls.ParameterSelection
{
    public class ParameterSelectionM : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region const
        public const string Src = "Selection:";
        #endregion
        #region local properties
        /// <summary>
        /// Raised after every revalidation that is not muted, whether the result is valid or not;
        /// hosts then read IsValid, GetMessage or GetCAN_Message.
        /// </summary>
        public System.Action     MessageChangedEvent      { get; set; }
        public bool        IsValid                  { get; private set; }
        public string      SelectedAxis 
        { 
            get 
            {
                // Falls back to "A" when the list is missing or the index is negative, as after
                // Disconnect sets -1. With the active entry chosen it returns CurrentAxis,
                // otherwise the list text. With "?Active" at position 0, position 1 yields the
                // first real axis.
                return AxesList != null && SelectedAxisIndex >= 0 ? (IsActiveSelected ? CurrentAxis : AxesList[SelectedAxisIndex]) : "A"; 
            }
        }
        /// <summary>
        /// The summary shows "?" for the active entry, while GetMessage and GetCAN_Message still
        /// use the real CurrentAxis.
        /// </summary>
        public string DisplayAxis { get { return IsActiveSelected ? "?" : SelectedAxis; } }
        public bool IsActiveSelected { get { return _IsWithActive && SelectedAxisIndex == 0; } }
        public string      CurrentAxis              { private get; set; }
        public MessageData ParameterData            { get; private set; }
        #endregion

        #region properties
        List<string> _AxesList;
        public List<string> AxesList
        {
            get { return _AxesList; }
            set
            {
                this._AxesList = value;
                OnPropertyChanged("AxesList");
            }
        }
        int _SelectedAxisIndex;
		/// <summary>
        /// For index > 1, the first index is zero as the selected SelectedAxisIndex refer also to the active axis
		/// </summary>
        public int SelectedAxisIndex
        {
            get { return _SelectedAxisIndex; }
            set
            {
                this._SelectedAxisIndex = value;
                OnPropertyChanged("SelectedAxisIndex");
                InvokeMessageChangedEvent();
            }
        }
        string _AxisWord;
        public string AxisWord
        {
            get { return _AxisWord; }
            set
            {
                this._AxisWord = value;
                OnPropertyChanged("AxisWord");
            }
        }
        /// <summary>
        /// A list of controller group and its message data
        /// </summary>
        public ControllerMessageListM MessageListM { get; } = new ControllerMessageListM();

        string _ArrayIndexRange;
        public string ArrayIndexRange
        {
            get { return _ArrayIndexRange; }
            private set
            {
                this._ArrayIndexRange = value;
                OnPropertyChanged("ArrayIndexRange");
            }
        }
        int _ArrayIndex;
        public int    ArrayIndex
        {
            get { return _ArrayIndex; }
            set
            {
                this._ArrayIndex = value;
                OnPropertyChanged("ArrayIndex");
                InvokeMessageChangedEvent();
            }
        }
        List<ComboBoxItem> _ArrayIndexes;
        public List<ComboBoxItem> ArrayIndexes
        {
            get { return _ArrayIndexes; }
            set
            {
                this._ArrayIndexes = value;
                OnPropertyChanged("ArrayIndexes");
            }
        }
        bool _IsArray;
        /// <summary>        /// Read by ParametersMaster to update idx combos etc.        /// </summary>
        public bool IsArray
        {
            get { return _IsArray; }
            private set
            {
                this._IsArray = value;
                OnPropertyChanged("IsArray");
            }
        }
        string _SourceStr;
        public string SourceStr
        {
            get { return _SourceStr; }
            set
            {
                this._SourceStr = value;
                OnPropertyChanged("SourceStr");
            }
        }
        string _SourceText;
        public string SourceText
        {
            get { return _SourceText; }
            set
            {
                this._SourceText = value;
                OnPropertyChanged("SourceText");
            }
        }
        SolidColorBrush _SourceTextFG;
        public SolidColorBrush SourceTextFG
        {
            get { return _SourceTextFG; }
            set
            {
                this._SourceTextFG = value;
                OnPropertyChanged("SourceTextFG");
            }
        }
        string _SourceTooltip;
        public string SourceTooltip
        {
            get { return _SourceTooltip; }
            set
            {
                this._SourceTooltip = value;
                OnPropertyChanged("SourceTooltip");
            }
        }
        /// <summary>
        /// When true, a newly validated selection is drawn blue as modified until SetNotModified
        /// turns it black; when false, it is drawn black at once.
        /// </summary>
        public bool    IsSetModifiedFG          { private get; set; } = true;
        /// <summary>
        /// Set once in the constructor. When true, the axis list starts with an extra "?Active"
        /// entry, which shifts every real axis up by one position.
        /// </summary>
        readonly bool  _IsWithActive;
        /// <summary>
        /// Set once in the constructor. When true, a valid summary ends with the parameter's
        /// limits, for example "APos (-100 .. 100)".
        /// </summary>
        readonly bool  _IsShowLimits;
        #endregion

        public ParameterSelectionM(string sourceStr = Src, bool isWithActive = false, bool isShowLimits = false)
        {
            MessageListM.MessageSelectionChangedEvent += MessageSelectionChangedEvent;
            _IsWithActive = isWithActive;
            _IsShowLimits = isShowLimits;
            SourceStr = sourceStr;
        }
        /// <summary>        /// Called by the UI once to pass the axis.        /// </summary>
        /// <param name="axis"></param>
        public void Connect(string axis)
        {
            Init(axis, CommAPIWrapper.MessagesContainer, CommAPIWrapper.IdentityContainer.NumberOfAxes);
        }

        /// <summary>
        /// Like Connect, with no controller: the parameters come from an offline catalogue and the
        /// axes run from A up to the given axis.
        /// </summary>
        public void InitOffline(string axis, ControllerMessagesContainer messages)
        {
            Init(axis, messages, string.IsNullOrEmpty(axis) ? 1 : NumbersHelper.ToAxisIdx(axis) + 1);
        }

        private void Init(string axis, ControllerMessagesContainer messages, int numberOfAxes)
        {
            CurrentAxis = axis;
            AxisWord    = AxisHelper.AxisPostfixUpper;
            // The catalogue is refreshed before the axis list is built, so MessageListM holds the
            // controller's current parameters.
            MessageListM.RefreshControllerData(messages);

            // Example: with the active entry and NumberOfAxes 4, the list has five entries, with
            // "?Active" first.
            List<string> list = new List<string>();
            if (_IsWithActive) { list.Add("?Active"); }
            for (int a = 0; a < numberOfAxes; a++) list.Add(NumbersHelper.ToAxisStr(a));
            AxesList = list;

            // Muted so that choosing the default position does not validate or raise
            // MessageChangedEvent before any parameter is picked.
            _IgnoreChange = true;
            SelectedAxisIndex = 0;
            _IgnoreChange = false;
        }
        bool _IgnoreChange = false;
        public void Disconnect()
        {
            _IgnoreChange = true;
            MessageListM.ClearLists();
            // Index -1 makes SelectedAxis fall back to "A"; the change is muted so clearing
            // produces no "Invalid" summary and no event.
            SelectedAxisIndex = -1;
            SourceText = "";
            _IgnoreChange = false;
        }
        /// <summary>
        /// Must be called after Connect, as the lists are build in connect
        /// </summary>
        public void SetSelection(string axis, string mnemonic, int index = 0)
        {
            if (AxesList == null) return;
            int selIdx; // selected axis index zeros aside
            // "?" selects the active entry at position 0 and is excluded from the one-position
            // shift that follows.
            if (axis == "?")
            {
                selIdx = 0;
            }
            else if (string.IsNullOrEmpty(axis))
            {
                selIdx = 0;
            }
            else
            {
                // Example: with the active entry, an axis whose ToAxisIdx result is 2 ends at
                // position 3 after the shift. A position outside the list falls back to the first
                // real axis.
                selIdx = NumbersHelper.ToAxisIdx(axis);
            }
            // adjust if with active
            if (_IsWithActive && axis != "?") selIdx++; // if with active
            // validate
            if (selIdx < 0 || selIdx > AxesList.Count - 1) selIdx = _IsWithActive ? 1 : 0;
            // set mnemonic
            _IgnoreChange = true;        // ignore while updating lists
            // Muted so the array reset caused by a new parameter and the axis change are not
            // validated one by one.
            MessageListM.SetSelectionByMnemonic(mnemonic);
            // set index
            SelectedAxisIndex = selIdx;
            // Unmuting before the array index is set lets that final assignment run the single
            // validation and MessageChangedEvent. An index of 0 or less becomes 0, which an array
            // parameter rejects as out of range.
            _IgnoreChange = false;
            // set array idx
            ArrayIndex = index > 0 ? index : 0;
        }

        public int GetCAN_Message()
        {
            // Returns 0 when the selection is invalid or no parameter is chosen; otherwise
            // MessageData computes the value from the resolved axis and the array index.
            return IsValid && ParameterData != null ? ParameterData.GetCanMessage(SelectedAxis, ArrayIndex) : 0;
        }
        public string GetMessage()
        {
            // Example: axis s, mnemonic m and an array parameter at index 3 give s + m + "[3]".
            // Non-array parameters get no brackets, and an invalid selection gives an empty
            // string.
            return IsValid && ParameterData != null ? SelectedAxis + ParameterData.Mnemonic + (ParameterData.IsArray ? $"[{ArrayIndex}]" : "") : "";
        }
        
        public void SetToInvalid()
        {
            // Clears the parameter lists and marks the selection invalid without raising
            // MessageChangedEvent.
            MessageListM.ClearLists();
            SetInvalid("parameter");
        }
        public void SetNotModified()
        {
            // Only a valid selection is reset to black, so an invalid one keeps its dark red.
            if (IsValid) SourceTextFG = Commons.CLR_TextBlack;
        }
        private void MessageSelectionChangedEvent(MessageData data)
        {
            // ParameterData is stored before IsArray and ArrayIndex change, so the validation
            // triggered by ArrayIndex below already checks the new parameter.
            ParameterData = data;
            // Cleared on every call, so a parameter without ExtendedInfo leaves no stale index
            // list behind.
            ArrayIndexes = null;
            if (data != null && data.IsArray)
            {
                IsArray = true;
                // Example: MaxArrayIndex 3 gives "(1 - 3)".
                ArrayIndexRange = $"(1 - {data.MaxArrayIndex})";
                if (data.ExtendedInfo != null)
                {
                    // The collapsed first item fills position 0, so combo position i matches array
                    // index i for 1 to MaxArrayIndex.
                    List<ComboBoxItem> indexedStrList = new List<ComboBoxItem>{ new ComboBoxItem { Visibility = System.Windows.Visibility.Collapsed }};
                    for (int i = 1; i <= data.MaxArrayIndex; i++)
                    {
                        var pdesc = data.ExtendedInfo.Indexes.ContainsKey(i) ? data.ExtendedInfo.Indexes[i].IndexDesc : null;
                        // Each item reads "i - " plus Get(true) of the index description, or "no
                        // description" when that index has no entry; Get(false) becomes the
                        // tooltip.
                        indexedStrList.Add(new ComboBoxItem {  Content = $"{i} - { (pdesc?.Get(true) ?? "no description")}", ToolTip = pdesc?.Get(false) });
                    }
                    ArrayIndexes = indexedStrList;
                }
                // IsArray is already true here, so the revalidation this triggers, unless muted,
                // checks 1 against the 1-based range.
                ArrayIndex = 1;   // should be here as the combo won't reset the axis correctly if we set the axis when property = 0
            }
            else
            {
                IsArray = false;
                ArrayIndexRange = "";
                // Non-array parameters use index 0, which validation never checks because IsArray
                // is false.
                ArrayIndex = 0;
            }
        }
        private void InvokeMessageChangedEvent()
        {
            // Skips validation and the event entirely while a batch update is in progress.
            if (_IgnoreChange) return;

            if (ParameterData == null)
            {
                SetInvalid("parameter");
            }
            else
            {
                // Array indexes are 1-based: with MaxArrayIndex 8, an index of 0 or 9 gives
                // "Invalid array index".
                if (IsArray && (ArrayIndex < 1 || ArrayIndex > ParameterData.MaxArrayIndex))
                {
                    SetInvalid("array index");
                }
                else
                {
                    IsValid = true;
                }
            }
            // An invalid result keeps the text SetInvalid wrote. Only a valid one rebuilds the
            // summary, for example "?" plus the mnemonic plus "[2]" for the active axis.
            if (IsValid)
            {
                SourceText = DisplayAxis + ParameterData.Mnemonic + (IsArray ? $"[{ArrayIndex}]" : "") +
                             (_IsShowLimits ? $" ({ParameterData.MinValueStr} .. {ParameterData.MaxValueStr})" : "");
                SourceTextFG = IsSetModifiedFG ? Commons.CLR_Blue : Commons.CLR_TextBlack;
            }
            MessageChangedEvent?.Invoke();
        }
        private void SetInvalid(string what)
        {
            IsValid = false;
            SourceText = "Invalid " + what;
            SourceTextFG = Commons.CLR_RedDark;
        }
    }

}
