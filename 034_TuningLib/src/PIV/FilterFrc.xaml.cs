/*
 * A single force-reference filter made of an enable checkbox and a frequency box, implementing the
 * IFilter calls used by the filter screen. _Params binds both controls to controller parameter
 * names taken from FilterType, so the same list drives both download and upload; the frequency
 * entry carries a scale of 100 with F2 formatting. While an upload runs, change events are
 * suppressed so that values filled from the controller are not marked as edits. UploadEndedEvent
 * fires when the upload reports done.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;

namespace TuningLib.PIV {
    public partial class FilterFrc : IFilter {
        public Action DataChangedEvent { get; set; }
        public Action ApplyRequestedEvent { get; set; }

        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// Always 0. It selects the parameter names from FilterType and appears as "Filter #1" in
        /// validation messages.
        /// </summary>
        public int FilterIndex => 0;
        public bool IsUsed => CHECKB_ForceRefFOn.IsChecked.GetValueOrDefault();

        public string TypeName => "Force reference";

        private readonly FilterType _FilterType;
        private readonly DataControlsUL _GetFilterParams = new();
        private readonly List<MsgToControlArgs> _Params;
        private bool _IsUploading;
        private string _Axis;
        
        private const int FreqScale = 100;

        public FilterFrc() {
            InitializeComponent();

            _FilterType = new FilterType(FilterTypes.Force_Ref);
            CHECKB_ForceRefFOn.ToolTip = _FilterType.FiltOn(FilterIndex) + ";";
            SDTB_ForceRefFilt.ToolTip = _FilterType.FiltDef(FilterIndex) + ";";

            CHECKB_ForceRefFOn.Checked += (s, e) => InvokeDataChangedEvent(CHECKB_ForceRefFOn);
            CHECKB_ForceRefFOn.Unchecked += (s, e) => InvokeDataChangedEvent(CHECKB_ForceRefFOn);
            SDTB_ForceRefFilt.DataChangedEvent += _ => InvokeDataChangedEvent(null);
            SDTB_ForceRefFilt.ApplyFieldEvent += _ => ApplyRequestedEvent?.Invoke();

            _GetFilterParams.OnDone += _ => {
                _IsUploading = false;
                UploadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
            };

            _Params = new List<MsgToControlArgs> {
                new(_FilterType.FiltOn(FilterIndex), CHECKB_ForceRefFOn),
                new(_FilterType.FiltDef(FilterIndex), SDTB_ForceRefFilt) {
                    Factor = new MsgToControlArgs.ScalingFactor(FreqScale, "F2")
                },
            };
        }

        /// <summary>
        /// Returns an empty string when valid; only an enabled filter with invalid frequency text
        /// gives a message.
        /// </summary>
        public string IsFilterValid() {
            if (IsUsed && !SDTB_ForceRefFilt.IsValid) {
                return $"Filter #{FilterIndex + 1}: {SDTB_ForceRefFilt.Text}";
            }
            return "";
        }

        public List<MsgToControlArgs> GetParamsToDownload() {
            return _Params;
        }

        /// <summary>
        /// Always NaN for this filter.
        /// </summary>
        public double GetFiltFreqIfLPF2AndEnabled() => double.NaN;

        public string GetParamsString() {
            return $"{(IsUsed ? "used" : "not used")}, {TypeName}, Freq. Hz";
        }
        
        /// <summary>
        /// Returns null when the filter is enabled but its input is invalid, and five zeros when it
        /// is disabled.
        /// </summary>
        public List<double> GetForCalculation() {
            if (IsUsed) {
                if (!SDTB_ForceRefFilt.IsValid) {
                    return null;
                }
                return GetFiltDefParams(false);
            }
            return new List<double> { 0, 0, 0, 0, 0 };
        }

        public void StartUploading(string axis) {
            _Axis = axis;
            _IsUploading = true;
            _GetFilterParams.StartUploading(_Params, _Axis);
        }

        public List<double> GetFiltDefParams(bool dummy) {
            List<double> paramsList = new() {
                IsUsed ? 1 : 0,
                SDTB_ForceRefFilt.Value,
            };

            // Pads the list to five entries, so an enabled filter at 250 Hz gives [1, 250, 0, 0,
            // 0].
            for (int i = paramsList.Count; i < 5; i++) {
                paramsList.Add(0);
            }

            return paramsList;
        }

        public void SetByFiltDef(bool isEnabled, List<double> filtDefParams) {
            CHECKB_ForceRefFOn.IsChecked = isEnabled;
            SDTB_ForceRefFilt.Value = filtDefParams[0];
        }

        public List<string> Serialize() {
            // IsChecked is a nullable bool, written as "True" or "False" and read back by
            // Deserialize with a case-insensitive comparison.
            return new() { CHECKB_ForceRefFOn.IsChecked.ToString(), SDTB_ForceRefFilt.Value.ToString() };
        }

        public void Deserialize(List<string> data) {
            // Fewer than two entries resets the filter to disabled at 0. An unparsable frequency
            // also becomes 0, because TryParse sets its output to zero on failure.
            if (data.Count < 2) {
                CHECKB_ForceRefFOn.IsChecked = false;
                SDTB_ForceRefFilt.Value = 0;
                return;
            }
            CHECKB_ForceRefFOn.IsChecked = string.Equals(data[0], bool.TrueString, StringComparison.CurrentCultureIgnoreCase);
            double.TryParse(data[1], out double d);
            SDTB_ForceRefFilt.Value = d;
        }

        public void ClearFilter() {
            CHECKB_ForceRefFOn.IsChecked = false;
            SDTB_ForceRefFilt.ClearSTB();
            ClearChangedStatus();
        }

        public void ClearChangedStatus() {
            CHECKB_ForceRefFOn.Background = Brushes.White;
            SDTB_ForceRefFilt.SetNormalForeground();
        }

        /// <summary>
        /// Only a CheckBox or ComboBox is recolored. The frequency box passes null, so it raises
        /// the event without any coloring here. ClearChangedStatus undoes the blue marking.
        /// </summary>
        private void InvokeDataChangedEvent(Control control) {
            if (_IsUploading) {
                return;
            }
            if (control is CheckBox) {
                control.Background = Commons.CLR_Blue;
            } else if (control is ComboBox) {
                control.Foreground = Commons.CLR_Blue;
            }
            DataChangedEvent?.Invoke();
        }
    }
}
