using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using CharterLib;
using GeneralServices;
using PCSuiteControls.ParameterSelection;

namespace DataRecLib.Models
{
    /// <summary>
    /// One recorder trigger: the parameter it watches (TriggerParameterSelectionM), its type (the
    /// RecTrigTyp code, see Charter.About.TriggerType), its value and range maximum and the mask
    /// applied to integer parameters (-1 keeps every bit).
    /// </summary>
    public class TriggerM : INotifyPropertyChanged
    {
        private const int TT_None = 0;
        private const int TT_FirstRangeType = 9;

        private int _TrgrType;
        private double _TrgrValue;
        private double _TrgrValueMax;
        private int _TrgrMask = -1;
        private int _SuggestTriggerIndex;
        private bool _HideAdvancedTriggerBtn;

        public event PropertyChangedEventHandler PropertyChanged;

        public int TriggerID { get; }
        public string Axis { get; set; } = "A";
        public ParameterSelectionM TriggerParameterSelectionM { get; } = new ParameterSelectionM("Trigger:", true);
        public ICommand SuggestTriggerCommand { get; set; }

        public int TrgrType
        {
            get => _TrgrType;
            set { _TrgrType = value; OnPropertyChanged(nameof(TrgrType)); OnPropertyChanged(nameof(IsRangeType)); }
        }

        public double TrgrValue
        {
            get => _TrgrValue;
            set { _TrgrValue = value; OnPropertyChanged(nameof(TrgrValue)); }
        }

        public double TrgrValueMax
        {
            get => _TrgrValueMax;
            set { _TrgrValueMax = value; OnPropertyChanged(nameof(TrgrValueMax)); }
        }

        public int TrgrMask
        {
            get => _TrgrMask;
            set { _TrgrMask = value; OnPropertyChanged(nameof(TrgrMask)); }
        }

        /// <summary>
        /// The range types (inside, outside, into and out of range) use TrgrValueMax too.
        /// </summary>
        public bool IsRangeType => TrgrType >= TT_FirstRangeType;

        /// <summary>
        /// The controller takes whole numbers.
        /// </summary>
        public int ScaledTrgrValue => (int)Math.Round(TrgrValue);
        public int ScaledTrgrValueMax => (int)Math.Round(TrgrValueMax);

        public int SuggestTriggerIndex
        {
            get => _SuggestTriggerIndex;
            set { _SuggestTriggerIndex = value; OnPropertyChanged(nameof(SuggestTriggerIndex)); }
        }

        public bool HideAdvancedTriggerBtn
        {
            get => _HideAdvancedTriggerBtn;
            set { _HideAdvancedTriggerBtn = value; OnPropertyChanged(nameof(HideAdvancedTriggerBtn)); }
        }

        public TriggerM(GeneralDataM generalDataM, int triggerID)
        {
            TriggerID = triggerID;
        }

        public void Connect(string axis)
        {
            Axis = axis;
            TriggerParameterSelectionM.Connect(axis);
        }

        public void Disconnect()
        {
            TriggerParameterSelectionM.Disconnect();
        }

        /// <summary>
        /// No trigger, watching PosRef of the current axis with every bit.
        /// </summary>
        public void LoadDefaults()
        {
            TriggerParameterSelectionM.SetSelection(Axis, "PosRef");
            TrgrType = TT_None;
            TrgrValue = 0;
            TrgrValueMax = 0;
            TrgrMask = -1;
        }

        public void RefreshMUI_Used()
        {
            OnPropertyChanged(null);
        }

        /// <summary>
        /// The full name of the watched parameter, e.g. "APosRef" or "AVel[3]".
        /// </summary>
        public string GetTriggerFullParam() => TriggerParameterSelectionM.GetMessage();

        public TriggerParamsValues GetValues() =>
            new TriggerParamsValues(TrgrType, GetTriggerFullParam(), ScaledTrgrValue, TrgrMask, ScaledTrgrValueMax);

        /// <summary>
        /// Takes a trigger as read from the controller or from a file.
        /// </summary>
        public void SetTrigger(TriggerParams triggerParams)
        {
            var values = triggerParams.TrigValsContainer;
            if (MnemonicHelper.SplitMessage(values.RecTrigSrc, out var axis, out var mnemonic, out var index))
                TriggerParameterSelectionM.SetSelection(axis, mnemonic, index);
            TrgrType = values.RecTrigTyp;
            TrgrValue = values.RecTrigVal;
            TrgrValueMax = values.RecTrigValMax;
            TrgrMask = values.RecTrigMask;
        }

        public void SetTrigger(string axis, string mnemonic, int index)
        {
            TriggerParameterSelectionM.SetSelection(axis, mnemonic, index);
        }

        /// <summary>
        /// A mask of -1 leaves the current mask.
        /// </summary>
        public void SetSuggestValues(string mnemonic, int trgrType, int mask, int value)
        {
            TriggerParameterSelectionM.SetSelection(Axis, mnemonic);
            TrgrType = trgrType;
            if (mask != -1)
                TrgrMask = mask;
            TrgrValue = value;
        }

        /// <summary>
        /// The built-in templates trigger once on a PosRef change of the current axis (the
        /// Positions template later sets the level from the sampled PosRef); the other triggers
        /// are off.
        /// </summary>
        public void ApplyBuiltInTemplate(int mainSelectedIdx)
        {
            LoadDefaults();
            if (TriggerID == 1)
                TrgrType = mainSelectedIdx == 0 ? 3 : 8;
        }

        /// <summary>
        /// E.g. "APosRef Greater than 100".
        /// </summary>
        public string CreateTriggerDescription()
        {
            var text = $"{GetTriggerFullParam()} {Charter.About.TriggerType.GetTriggerTypeStr(TrgrType)}";
            if (TrgrType != TT_None)
                text += " " + TrgrValue.ToString(CultureInfo.InvariantCulture);
            if (IsRangeType)
                text += " .. " + TrgrValueMax.ToString(CultureInfo.InvariantCulture);
            if (TrgrMask != -1)
                text += $" (mask 0x{TrgrMask:X})";
            return text;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
