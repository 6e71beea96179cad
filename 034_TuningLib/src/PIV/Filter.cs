/*
 * A WPF control for one filter slot: an enable check box, a type combo box and up to four
 * parameter boxes, rebuilt from FilterCommon.FiltersDefs each time the type changes. Each slot
 * maps to device entries: the on flag at FilterIndex+1, and five consecutive definition entries
 * from 5*FilterIndex+1, which are the type and then four parameters. Uploading has two stages:
 * StartUploading reads the type through _TypeSOM, then ContinueUploading selects that type, which
 * rebuilds the parameter boxes, and reads the on flag and parameters through _Uploader.
 * _IsUploading stops programmatic writes from counting as user edits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using Smart = PCSuiteCommons.CustomControls;

namespace TuningLib.PIV
{
    /// <summary>
    /// one filter control + interaction
    /// </summary>
    public partial class Filter
    {
        /// <summary>
        /// Definition entries per filter: one type entry plus four parameter entries.
        /// </summary>
        public const int FiltDefCount = 5;
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent ErrorEvent;
        public Action DataChangedEvent;
        public Action ApplyRequestedEvent;

        public bool IsPosition { get; }
        public int FilterIndex { get; }
        /// <summary>
        /// A null (indeterminate) check state counts as not used.
        /// </summary>
        public bool IsUsed => CHECKB_UseAndIdx.IsChecked == true;
        public string TypeName => (CBOX_Type.SelectedItem as ComboBoxItem)?.Content.ToString();
        /// <summary>
        /// AddParameter indexes this list by parameter position, so a type can show at most four
        /// parameters.
        /// </summary>
        private readonly List<TextBlock> _ParamLabels;
        /// <summary>
        /// Reads only the type entry; its completion drives ContinueUploading.
        /// </summary>
        private readonly APISendWrapper _TypeSOM = new APISendWrapper(true);
        private readonly DataControlsUL _Uploader = new DataControlsUL();
        private readonly List<Smart.SmartTextBox> _Parameters = new List<Smart.SmartTextBox>();
        /// <summary>
        /// Kept parallel to _Parameters, so index i of each list is the same parameter; each entry
        /// also carries that parameter's Factor.
        /// </summary>
        private readonly List<MsgToControlArgs> _ParamsArgs = new List<MsgToControlArgs>();
        /// <summary>
        /// A placeholder box holding 0, used for parameter slots the current type doesn't use.
        /// </summary>
        private readonly MsgToControlArgs _DummyArgs;
        private readonly Thickness _ParamMargin = new Thickness(10, 0, 0, 0);
        private bool _IsUploading;
        private string _Axis; // current filter only
        public static string GetFiltOnMessage(bool isPos) => isPos ? "PosFiltOn" : "VelFiltOn";
        public static string GetFiltDefMessage(bool isPos) => isPos ? "PosFiltDef" : "VelFiltDef";
        private int TypeIdx => CBOX_Type.SelectedIndex;

        /// <summary>
        /// The mnemonics of this filter's kind, e.g. PosFiltOn and PosFiltDef.
        /// </summary>
        private readonly string _FiltOnName, _FiltDefName;

        public Filter(bool isPosition, int index) : this(isPosition ? FilterTypes.Pos : FilterTypes.Vel, index) { }

        public Filter(FilterTypes type, int index)
        {
            InitializeComponent();
            var filterType = new FilterType(type);
            IsPosition = type == FilterTypes.Pos;
            _FiltOnName = filterType.FiltOnName;
            _FiltDefName = filterType.FiltDefName;
            FilterIndex = index;
            CHECKB_UseAndIdx.Content = index + 1;
            // Offset 1 addresses the type entry; for a position filter at index 2 this reads
            // "PosFiltDef[11];" (5*2+1).
            CBOX_Type.ToolTip = FiltDefTT(1);
            _DummyArgs = new MsgToControlArgs("", new Smart.SmartIntTextBox() { Value = 0 });
            _ParamLabels = new List<TextBlock> {TBLOCK_Param_1_Label, TBLOCK_Param_2_Label, TBLOCK_Param_3_Label, TBLOCK_Param_4_Label};
            // Both check states report a change, so toggling in either direction marks the box
            // blue.
            CHECKB_UseAndIdx.Checked += (sender, args) => InvokeDataChangedEvent(CHECKB_UseAndIdx);
            CHECKB_UseAndIdx.Unchecked += (sender, args) => InvokeDataChangedEvent(CHECKB_UseAndIdx);
            _TypeSOM.ServiceEndedEvent += ContinueUploading;
            _TypeSOM.ErrorEvent += (sender, args) =>
            {
                // The flag is cleared on error as well as on completion; otherwise later edits
                // would never raise DataChangedEvent.
                _IsUploading = false; 
                ErrorEvent?.Invoke(sender, args);
            };
            _Uploader.OnDone += _ =>
            {
                _IsUploading = false; 
                UploadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
            };
            // Any selection change raised while the combo is filled is ignored by
            // InvokeDataChangedEvent, so setup doesn't look like a user edit.
            _IsUploading = true;
            FilterCommon.InitTypeCombo(CBOX_Type);
            _IsUploading = false;
        }

        private string FiltDefTT(int offset)
        {
            // Example: for index 1 and offset 3, the result is "VelFiltDef[8];" for a velocity
            // filter.
            return $"{_FiltDefName}[{FiltDefCount*FilterIndex + offset}];";
        }

        /// <summary>
        /// returns empty string if filter is valid or not used. Otherwise returns err. msg listing invalid parameters
        /// </summary>
        public string IsFilterValid()
        {
            // Type index 0 means no filter type, so there is nothing to check.
            if (!IsUsed || TypeIdx == 0) 
                return "";
            var pointsToFix = $"Filter #{FilterIndex + 1}:";
            var startStr = pointsToFix;
            for (var i = 0; i < _Parameters.Count; ++i)
                if (!_Parameters[i].IsValid)
                    pointsToFix += " " + _ParamLabels[i].Text + ",";
            return pointsToFix == startStr ? "" : pointsToFix.TrimEnd(',');
        }

        public List<MsgToControlArgs> GetParamsToDownload()
        {
            var list = new List<MsgToControlArgs>();
            var filtDef = _FiltDefName;
            // The on flag array has one entry per filter and uses 1-based indexes.
            list.Add(new MsgToControlArgs($"{_FiltOnName}[{FilterIndex + 1}]", CHECKB_UseAndIdx));
            list.Add(new MsgToControlArgs($"{filtDef}[{FilterIndex * 5 + 1}]", CBOX_Type));
            for (var i = 0; i < 4; ++i)
            {
                // Each unused slot gets its own args on the placeholder box. The list always
                // holds 6 entries: on flag, type and four parameters.
                var args = i < _Parameters.Count ? _ParamsArgs[i] : new MsgToControlArgs("", _DummyArgs.UiControl);
                // SetMessage changes the stored _ParamsArgs entries in place; for filter 0 the
                // parameters go to [2] through [5].
                args.SetMessage($"{filtDef}[{FilterIndex * 5 + 2 + i}]");
                list.Add(args);
            }
            return list;
        }

        public void StartUploading(string axis) // uploads separately
        {
            _Axis = axis;
            // The flag stays set until _Uploader finishes or _TypeSOM reports an error.
            _IsUploading = true;
            _TypeSOM.SendMessage(axis, $"{_FiltDefName}[{FilterIndex * 5 + 1}]");
        }

        public List<double> GetFiltDefParams(bool isScalePercents)
        {
            // Always returns five values: the type index, then four parameters, with unused slots
            // filled with 0.
            var lst = new List<double> { TypeIdx };
            for (var i = 0; i < 4; ++i)
            {
                if (i < _Parameters.Count)
                {
                    var val = _Parameters[i].GetDoubleValue();
                    // Boxes named "percents" (units "[%]") are scaled, so 50 becomes 0.5.
                    if (isScalePercents && _Parameters[i].Name == "percents") val /= 100;
                    lst.Add(val);
                }
                else 
                    lst.Add(0);
            }
            return lst;
        }

        public void SetByFiltDef(bool isEnabled, List<double> filtDefParams)
        {
            CHECKB_UseAndIdx.IsChecked = isEnabled;
            // Setting the type rebuilds the parameter boxes first, so the loop below fills the new
            // type's boxes.
            CBOX_Type.SelectedIndex = (int) filtDefParams[0];
            for (var i = 0; i < Math.Min(_Parameters.Count, filtDefParams.Count - 1); ++i)
            {
                var val = filtDefParams[i + 1];
                // This is the inverse of the percent scaling: 0.5 from the definition shows as 50.
                if (_Parameters[i].Name == "percents") val *= 100;
                _Parameters[i].SetDoubleValue(val);
            }
        }

        public List<string> Serialize()
        {
            // Layout: check state, type index, then one invariant-culture number for each current
            // parameter box.
            var list = new List<string> { CHECKB_UseAndIdx.IsChecked.ToString(), TypeIdx.ToString() };
            list.AddRange(_Parameters.Select(stb => stb.GetDoubleValue().ToString(CultureInfo.InvariantCulture)));
            return list;
        }

        public void Deserialize(List<string> data)
        {
            // Too little data resets the slot to unused with no type.
            if (data.Count < 2)
            {
                CHECKB_UseAndIdx.IsChecked = false;
                CBOX_Type.SelectedIndex = 0;
                return;
            }
            CHECKB_UseAndIdx.IsChecked = string.Equals(data[0], bool.TrueString, StringComparison.CurrentCultureIgnoreCase);
            // A type that doesn't parse leaves typeIdx at 0, so no type is selected.
            int.TryParse(data[1], out var typeIdx);
            CBOX_Type.SelectedIndex = typeIdx;
            // Extra values are ignored, and missing values leave the rebuilt boxes as they are.
            for (var i = 0; i < Math.Min(_Parameters.Count, data.Count - 2); ++i)
                if (!double.TryParse(data[2 + i], NumberStyles.Float, CultureInfo.InvariantCulture, out var dbl)) _Parameters[i].Text = "";
                else _Parameters[i].SetDoubleValue(dbl);
        }

        public double GetFiltFreqIfLPF2AndEnabled()
        {
            if (CHECKB_UseAndIdx.IsChecked != true || TypeIdx != 2) 
                return double.NaN;
            if (!IsUsed || TypeIdx != 2) return double.NaN;
            // For type 2 (lpf2), the first parameter is the cutoff frequency.
            return _Parameters[0].GetDoubleValue();
        }

        public void ClearFilter()
        {
            CHECKB_UseAndIdx.IsChecked = false;
            CBOX_Type.SelectedIndex = 0;
            foreach (var stb in _Parameters) stb.Text = "";
            // Clearing the controls raises change events that colour them, so the colours are
            // reset afterwards.
            ClearChangedStatus();
        }

        public void ClearChangedStatus()
        {
            CHECKB_UseAndIdx.Background = Brushes.White;
            CBOX_Type.Foreground = Brushes.Black;
            foreach (var stb in _Parameters) stb.SetNormalForeground();
        }

        public List<double> GetForCalculation()
        {
            // Returns five zeros for a slot that is inactive or has no valid type, null when any
            // parameter is invalid, and scaled definition values otherwise.
            if (!IsUsed || TypeIdx == 0 || TypeIdx >= CBOX_Type.Items.Count)
                return new List<double> { 0, 0, 0, 0, 0 };
            if (_Parameters.Any(d => !d.IsValid))
                return null;
            return GetFiltDefParams(true);
        }

        public string GetParamsString()
        {
            // The labels after the type follow the four parameter slots in order.
            var str = $"[{(IsUsed ? "used" : "not used")}, {TypeName}";

            switch (TypeIdx)
            {
                case 0: //none    
                    return str;
                case 1: //lpf1    
                    return str + ", Cutoff Freq Hz, reserved, reserved, reserved";
                case 2: //lpf2    
                    return str + ", Cutoff Freq Hz, damping, reserved, reserved";
                case 3: //lead    
                    return str + ", Cutoff Freq Hz, damping, zero, reserved";
                case 4: //gem    
                    return str + ", zero, Cutoff Freq Hz, reserved, reserved";
                case 5: //pad    
                    return str + ", zero1, zero2, Cutoff Freq1 Hz, Cutoff Freq2 Hz";
                case 6: //vlpf    
                    return str + ", Cutoff Freq Hz, phase, reserved, reserved";
                case 7: //phaselag    
                    return str + ", Cutoff Freq1 Hz, phase1, Cutoff Freq2 Hz, phase2";
                case 8: //notch    
                    return str + ", Center Freq Hz, Notch depth dB, reserved, reserved";
                case 9: //early    
                    return str + ", zero, damping, Cutoff Freq Hz, damping";
                default:
                    return str + ", unknown";
            }
        }

        private void ContinueUploading(object sender, SyvaZoEventArgs args) // upload param after type
        {
            // If the reply doesn't parse, filterType stays 0.
            int.TryParse(args.MsgReceived, out var filterType);
            // of course, here it is possible to invoke only the param's item, but allow GUI refresh anyway:
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                CBOX_Type.SelectedIndex = filterType;
                CBOX_Type.Foreground = Commons.CLR_TextBlack;
            }));
            var list = new List<MsgToControlArgs>
            {
                new MsgToControlArgs($"{_FiltOnName}[{FilterIndex + 1}]", CHECKB_UseAndIdx)
            };
            for (var i = 0; i < _Parameters.Count; ++i)
            {
                _ParamsArgs[i].SetMessage($"{_FiltDefName}[{FilterIndex * 5 + 2 + i}]");
                list.Add(_ParamsArgs[i]);
            }
            // _Uploader's OnDone clears _IsUploading and raises UploadEndedEvent.
            _Uploader.StartUploading(list, _Axis);
        }

        private void CBOX_Type_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SP_Parameters.Children.Clear();
            _Parameters.Clear();
            _ParamsArgs.Clear();
            foreach (var tb in _ParamLabels) tb.Text = "";
            // A type missing from FiltersDefs leaves the slot with no parameter boxes.
            if (FilterCommon.FiltersDefs.ContainsKey(CBOX_Type.SelectedIndex))
            {
                var filtDef = FilterCommon.FiltersDefs[CBOX_Type.SelectedIndex];
                for (var i = 0; i < filtDef.Params.Count; ++i)
                    AddParameter(i, filtDef.Params[i]);
            }
            InvokeDataChangedEvent(CBOX_Type);
        }

        private void AddParameter(int idx, FilterParam fp)
        {
            _ParamLabels[idx].Text = fp.Label + " " + fp.Units;
            Smart.SmartTextBox cntrl;

            // The Factor is also stored on the message args, so the uploader and downloader can
            // apply it.
            if (fp.Factor != null) // usually means double, with factor shown on the label
            {
                var stb = new Smart.SmartDoubleTextBox
                {
                    IsPosOnly = fp.IsPosOnly,
                    Width = 80,
                    Margin = _ParamMargin
                };
                stb.DataChangedEvent += box => InvokeDataChangedEvent();
                stb.ApplyFieldEvent +=  box => ApplyRequestedEvent?.Invoke();
                cntrl = stb;
            }
            else // usually means int or hex
            {
                var stb = new Smart.SmartIntTextBox
                {
                    IsPosOnly = fp.IsPosOnly,
                    Width = 80,
                    Margin = _ParamMargin
                };
                stb.DataChangedEvent += box => InvokeDataChangedEvent();
                stb.ApplyFieldEvent += box => ApplyRequestedEvent?.Invoke();
                cntrl = stb;
            }

            // The tooltip shows the definition entry this box maps to; the first parameter is at
            // offset 2.
            cntrl.ToolTip = FiltDefTT(idx + 2);
            // The name marks the box for percent scaling in GetFiltDefParams and SetByFiltDef.
            if (fp.Units == "[%]") cntrl.Name = "percents";
            SP_Parameters.Children.Add(cntrl);
            _Parameters.Add(cntrl);
            _ParamsArgs.Add(new MsgToControlArgs("", cntrl) { Factor = fp.Factor });
        }

        private void InvokeDataChangedEvent(Control control = null)
        {
            if (_IsUploading) return;
            // The blue colour marks a changed control until ClearChangedStatus sets it back.
            if (control is CheckBox)
                control.Background = Commons.CLR_Blue;
            else if (control is ComboBox)
                control.Foreground = Commons.CLR_Blue;
            DataChangedEvent?.Invoke();
        }
    }
}
