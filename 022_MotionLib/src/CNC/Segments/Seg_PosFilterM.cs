/*
 * Models a position-filter segment: an on/off flag, a filter type and up to four integer filter
 * parameters, held in six parameter boxes whose order is fixed. Choosing a filter type looks up
 * its definition in FilterCommon.FiltersDefs, which decides how many parameter rows are visible
 * and what labels and units they show. Editing the type resets the four parameters to zero, except
 * during InitSegment, where a guard flag keeps the restored values. The same six values, either
 * from the boxes or from a raw list, are written out as a commented header followed by the
 * segment's program parameters.
 */
using GeneralComms;
using GeneralServices;
using PCSuiteCommons.CustomControls;
using System.Collections.Generic;
using System.Linq;
using static PCSuiteCommons.CustomControls.SmartTextBoxBase;

namespace MotionLib.CNC.Segments
{
    public class Seg_PosFilterM : SegmentBase, IMotionBlockingSegment
    {
        public const int Type = 19;
        public List<string> FilterTypes { get; }
        /// <summary>
        /// Per-row display state for the four filter parameters; OnTypeChanged fills these lists
        /// and raises a change notice for each, because changing an item does not notify on its
        /// own.
        /// </summary>
        public List<bool> SP_Vis { get; } = new() { true, true, true, true };
        public List<string> SP_P { get; } = new() { "", "", "", "" };
        public List<string> SP_U { get; } = new() { "", "", "", "" };
        public List<bool> SP_UClr { get; } = new() { true, true, true, true };

        private bool _Enabled;
        public bool Enabled
        {
            get => _Enabled;
            set
            {
                SetProperty(ref _Enabled, value);
                // Mirrors the flag into the enable box as 1 or 0, so the emitted program and
                // validation read the box rather than this field.
                _SFTB_PosFiltOn.SetDoubleValue(value ? 1 : 0);
            }
        }

        private int _SelectedFilterIdx;
        public int SelectedFilterIdx
        {
            get => _SelectedFilterIdx;
            set
            {
                SetProperty(ref _SelectedFilterIdx, value);
                // Every change of index, including the one made during initialization, refreshes
                // the parameter rows and rewrites the type box.
                OnTypeChanged();
            }
        }

        /// <summary>
        /// While true, OnTypeChanged keeps the current parameter values instead of zeroing them;
        /// only InitSegment sets it.
        /// </summary>
        private bool _IgnoreChange;


        public SmartFreeTextBoxNoFG SFTB_PosFiltDef2 { get; } = new SmartFreeTextBoxNoFG { Integral64 = true, Name = "SITB_PosFiltDef2" };
        public SmartFreeTextBoxNoFG SFTB_PosFiltDef3 { get; } = new SmartFreeTextBoxNoFG { Integral64 = true, Name = "SITB_PosFiltDef3" };
        public SmartFreeTextBoxNoFG SFTB_PosFiltDef4 { get; } = new SmartFreeTextBoxNoFG { Integral64 = true, Name = "SITB_PosFiltDef4" };
        public SmartFreeTextBoxNoFG SFTB_PosFiltDef5 { get; } = new SmartFreeTextBoxNoFG { Integral64 = true, Name = "SITB_PosFiltDef5" };


        private readonly SmartFreeTextBox _SFTB_PosFiltOn = new() { Integral64 = true, Name = "SITB_PosFiltOn" };
        private readonly SmartFreeTextBox _SFTB_PosFiltDef1 = new() { Integral64 = true, Name = "SITB_PosFiltDef1" };

        public Seg_PosFilterM() : base(Type)
        {
            // The order is fixed: index 0 is the enable flag, 1 is the filter type and 2 to 5 are
            // the four filter parameters. OnTypeChanged and both program writers depend on it.
            _Params = new() { _SFTB_PosFiltOn,
                              _SFTB_PosFiltDef1,
                              SFTB_PosFiltDef2, SFTB_PosFiltDef3, SFTB_PosFiltDef4, SFTB_PosFiltDef5 };
            foreach (SmartFreeTextBox ss in _Params)
                ss.DataChangedEvent += (_) => HandleDataChanged();

            // Filter names in FiltersDefs enumeration order. GetDescription indexes this list with
            // the same SelectedFilterIdx that OnTypeChanged uses as a key into FiltersDefs.
            FilterTypes = FilterCommon.FiltersDefs.Select(d => d.Value.Name).ToList();
            SFTB_PosFiltDef2.SetDoubleValue(0);
            SFTB_PosFiltDef3.SetDoubleValue(0);
            SFTB_PosFiltDef4.SetDoubleValue(0);
            SFTB_PosFiltDef5.SetDoubleValue(0);
        }

        public override void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<long>? otherParams = null)
        {
            base.InitSegment(selectedAxes, targetPositions, otherParams);
            // Reads the flag and filter index back from the parameter boxes after the base
            // initialization, so the bound properties match the stored values.
            Enabled = _SFTB_PosFiltOn.LongValue != 0;
            // The guard is raised around the index assignment so that restoring a saved filter
            // type does not wipe its saved parameters.
            _IgnoreChange = true;
            SelectedFilterIdx = Helper_Seg.ToInt(_SFTB_PosFiltDef1.LongValue);
            _IgnoreChange = false;
        }

        public override string IsSegmentValid()
        {
            // Only the four filter parameters are checked; the enable and type boxes are set from
            // code and are not validated.
            if (!SFTB_PosFiltDef2.IsValid || !SFTB_PosFiltDef3.IsValid || !SFTB_PosFiltDef4.IsValid || !SFTB_PosFiltDef5.IsValid)
            {
                IsValid = false;
                return "Invalid filter parameter";
            }

            IsValid = true;
            return "";
        }

        public override string GetDescription()
        {
            string valid = IsSegmentValid();
            if (valid != "")
                return valid;
            // Gives the filter name and state, for example "X (enabled)", or "NA" when the index
            // falls outside the name list.
            return (SelectedFilterIdx >= 0 && SelectedFilterIdx < FilterTypes.Count ? FilterTypes[SelectedFilterIdx] : "NA") + " (" + (Enabled ? "enabled" : "disabled") + ")";
        }


        public override string GetUserProgramStr(char axis, char group)
        {
            // Values are read by position in _Params, so the header labels follow the fixed order
            // set in the constructor.
            string progAppend = "//\r\n" +
                                "// Push Modify " + SegmentName + "\r\n" +
                                string.Format("// Enabled: {0}\r\n", _Params[0].LongValue) + // Enable
                                string.Format("// Type: {0}\r\n", _Params[1].LongValue) +  // Type
                                string.Format("// Parameter #1: {0}\r\n", _Params[2].LongValue) +  // p0
                                string.Format("// Parameter #2: {0}\r\n", _Params[3].LongValue) +  // p1
                                string.Format("// Parameter #3: {0}\r\n", _Params[4].LongValue) +  // p2
                                string.Format("// Parameter #4: {0}\r\n", _Params[5].LongValue) +  // p3
                                "//\r\n";
            foreach (string param in GetParams(axis, group))
                progAppend += param + "\r\n";

            return progAppend;
        }

        /// <summary>
        /// Static twin of GetUserProgramStr that works from a raw value list in the same order:
        /// enable, type, then four parameters.
        /// </summary>
        public static void GetUserProgFromParams(System.Text.StringBuilder sb, char axis, char group,
            List<char> selectedAxes, List<double> targetPositions, List<long> otherParams)
        {
            sb.Append("//\r\n");
            sb.Append("// Push Modify ").Append(Helper_Seg.SegmentName(Type)).Append("\r\n");
            sb.Append("// Enabled: ").Append(otherParams[0]).Append("\r\n");
            sb.Append("// Type: ").Append(otherParams[1]).Append("\r\n");
            sb.Append("// Parameter #1: ").Append(otherParams[2]).Append("\r\n");
            sb.Append("// Parameter #2: ").Append(otherParams[3]).Append("\r\n");
            sb.Append("// Parameter #3: ").Append(otherParams[4]).Append("\r\n");
            sb.Append("// Parameter #4: ").Append(otherParams[5]).Append("\r\n");
            sb.Append("//\r\n");
            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams);
        }

        private void OnTypeChanged()
        {
            // Stores the new index in the type box before the rows are rebuilt, keeping the box
            // and the selection in step.
            _SFTB_PosFiltDef1.SetDoubleValue(SelectedFilterIdx);

            FilterDef filterDef = FilterCommon.FiltersDefs[SelectedFilterIdx];
            for (int i = 0; i < SP_Vis.Count; i++)
            {
                // A user change of filter type zeroes all four parameters, because values from the
                // old filter have no meaning for the new one.
                if (!_IgnoreChange)
                    _Params[i + 2].SetDoubleValue(0);

                // Rows beyond the filter's parameter count are hidden. Their label and unit text
                // is left unchanged, since it is not shown.
                if (i >= filterDef.Params.Count)
                {
                    SP_Vis[i] = false;
                }
                else
                {
                    SP_Vis[i] = true;
                    SP_P[i] = filterDef.Params[i].Label + ":";
                    // The boxes hold only 64-bit integers, so a frequency parameter is labelled
                    // "[Hz * 100]" and the user enters it in hundredths; its unit-colour flag is
                    // cleared to mark it.
                    bool isFreq = filterDef.Params[i].Units == "[Hz]";
                    SP_U[i] = isFreq ? "[Hz * 100]" : filterDef.Params[i].Units;
                    SP_UClr[i] = !isFreq;
                }
            }
            OnPropertyChanged(nameof(SP_Vis));
            OnPropertyChanged(nameof(SP_P));
            OnPropertyChanged(nameof(SP_U));
            OnPropertyChanged(nameof(SP_UClr));
        }
    }
}
