/*
 * A WPF panel that edits one position filter: a checkbox for the on/off mnemonic, a combo for the
 * filter type stored at index 1 of the definition array, and numeric boxes for that type's
 * parameters at indices 2 and up. Choosing a type rebuilds the parameter boxes from
 * FilterCommon.FiltersDefs. Uploading happens in two stages: the type is read first and the combo
 * is set from it, and only then are the rebuilt boxes read. _IsUploading stays set throughout, so
 * those programmatic changes are not marked as user edits. Downloads and snapshots list the same
 * mnemonics, and the Bode button charts the current values.
 */
using SyvaZo;
using SyvaZo.Services;
using Charter;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace MotionLib
{
    /// <summary>
    /// Interaction logic for PosFilter.xaml
    /// </summary>
    public partial class PosFilter : StyledUserControl, ISnapshotPage
    {
        #region Const & Members

        /// <summary>
        /// Array mnemonic used instead of a CNC-group name when the panel is built for the vector
        /// filter.
        /// </summary>
        public const string VecPosFDef = "VecPosFDef";

        /// <summary>
        /// The four fixed header labels from the XAML. AddParameter indexes this list, so a filter
        /// type may define at most four parameters.
        /// </summary>
        private readonly List<TextBlock> _ParamLabels;

        /// <summary>
        /// Placeholder entry whose box holds 0. Each array slot past the current filter's
        /// parameters is sent on its own entry over this box.
        /// </summary>
        private readonly MsgToControlArgs _DummyArgs;
        private readonly bool _IsForVector;
        private char   _CNCGroup = 'A';
        /// <summary>
        /// True from StartUploading until the uploader finishes or the type request fails. While it
        /// is set, OnDataChanged ignores events caused by filling in controls.
        /// </summary>
        private bool _IsUploading;
        private string _Axis;

        /// <summary>
        /// Parameter boxes and their download entries, kept in matching order. Both are rebuilt
        /// together on every type change, so index i in one list matches index i in the other and
        /// array slot 2+i.
        /// </summary>
        private readonly List<SmartTextBox>      _Parameters     = new List<SmartTextBox>();
        private readonly List<MsgToControlArgs>  _ParamsArgs     = new List<MsgToControlArgs>();

        private readonly APISendWrapper          _TypeSOM            = new APISendWrapper(true);
        private readonly DataControlsUL          _Uploader           = new DataControlsUL();
        private readonly Thickness               _ParamMargin        = new Thickness(5, 0, 0, 0);
        public bool DataChanged { get; set; }
        #endregion

        #region Properties

        /// <summary>
        /// Outer setting of the CNC group. Causes the tooltip changeto reflect the parameter
        /// </summary>
        internal char CNCGroup
        {
            get { return _CNCGroup; }
            // Changing the group also redirects PosFDef and PosFOn, which read this field each
            // time they are used.
            set
            {
                _CNCGroup            = value;
                CBOX_Type.ToolTip   = string.Format("CNC{0}PosFDef[1];", value);
            }
        }


        private string PosFDef
        {
            // For example, group 'B' gives CNCBPosFDef. The vector panel always uses VecPosFDef
            // regardless of group.
            get { return _IsForVector ? VecPosFDef : string.Format("CNC{0}PosFDef", CNCGroup); }
        }


        private string PosFOn
        {
            get { return _IsForVector ? "VecPosFOn" : string.Format("CNC{0}PosFOn", CNCGroup); }
        }


        /// <summary>
        /// Tooltip naming one array element; offset 3 in group A gives "CNCAPosFDef[3];".
        /// </summary>
        private string PosFDefTT(int offset)
        {
            return string.Format("{0}[{1}];", PosFDef, offset);
        }

        #endregion

        #region Interface

        public PosFilter(bool isForVector)
        {
            InitializeComponent();

            _IsForVector = isForVector;
            if (_IsForVector)
            {
                TBLOCK_Label.Text = QualaTix.Local.VectorPosFilter_Label;
            }

            // A fresh zero box that is never added to the visual tree.
            _DummyArgs = new MsgToControlArgs("", new SmartIntTextBox { Value = 0 });

            _ParamLabels = new List<TextBlock> { TBLOCK_Param_1_Label, TBLOCK_Param_2_Label, TBLOCK_Param_3_Label, TBLOCK_Param_4_Label };
            // The reply to the type request in StartUploading drives the rest of the upload. The
            // error and done handlers both clear the upload flag so later edits are tracked again.
            _TypeSOM.ServiceEndedEvent              += ContinueUploading;

            _TypeSOM.ErrorEvent                     += delegate { _IsUploading = false; };
            _Uploader.OnDone                        += _ => { _IsUploading = false; };

            CHECKB_UseAndIdx.Checked                += delegate { OnDataChanged(CHECKB_UseAndIdx); };
            CHECKB_UseAndIdx.Unchecked              += delegate { OnDataChanged(CHECKB_UseAndIdx); };

            FilterCommon.InitTypeCombo(CBOX_Type, false);
            CBOX_Type.ToolTip                       = PosFDefTT(1);
            CBOX_Type.SelectionChanged              += CBOX_Type_OnSelectionChanged;
        }

        #endregion

        #region Implementation of ISnapshotPage

        /// <summary>
        /// Only the filter type is requested here. The parameter reads start in ContinueUploading
        /// once the type is known, because the number and kind of boxes depend on it.
        /// </summary>
        public void StartUploading(string axis)
        {
            _Axis = axis;
            _IsUploading = true;
            _TypeSOM.SendMessage(axis, PosFDef + "[1]");
        }

        
        /// <summary>
        /// Returns the on flag, the type, then one entry per parameter slot, and clears the changed
        /// marks, treating the values as sent.
        /// </summary>
        public List<MsgToControlArgs> GetParamsToDownload()
        {
            var result = new List<MsgToControlArgs>{ new MsgToControlArgs(PosFOn, CHECKB_UseAndIdx),
                                                     new MsgToControlArgs(PosFDef + "[1]", CBOX_Type) };

            var msg = CommAPIWrapper.Instance.MessagesContainer.GetDataFromMnemonic(PosFDef);
            // The array has MaxArrayIndex elements with the type at 1, so parameters occupy
            // 2..MaxArrayIndex. For MaxArrayIndex 5 and a two-parameter filter, slots 2 and 3 take
            // the boxes and slots 4 and 5 take the zero placeholder, overwriting old values.
            for (var i = 0; i < msg.MaxArrayIndex - 1; i++)
            {
                var cur = (i < _Parameters.Count) ? _ParamsArgs[i] : new MsgToControlArgs("", _DummyArgs.UiControl);
                // Messages are assigned here because the mnemonic depends on the CNC group at
                // download time, not when the box was created.
                cur.SetMessage(string.Format("{0}[{1}]", PosFDef, 2 + i));
                result.Add(cur);
            }
            ClearChangedStatus();

            return result;
        }

        
        /// <summary>
        /// Snapshots record every array element 1..MaxArrayIndex, whatever the current filter uses.
        /// </summary>
        public void AppendSnapshotParams(SnapshotParams p)
        {
            var result = new List<string>{ PosFOn };

            var msg = CommAPIWrapper.Instance.MessagesContainer.GetDataFromMnemonic(PosFDef);
            for (var i = 1; i <= msg.MaxArrayIndex; i++)
            {
                result.Add(string.Format("{0}[{1}]", PosFDef, i));
            }

            p.AppendParams(result);
        }


        /// <summary>
        /// Builds the chart input: the type index followed by MaxArrayIndex-1 values, with unused
        /// slots as 0. When isScalePercents is set, boxes named "percents" are divided by 100, so
        /// 50 becomes 0.5.
        /// </summary>
        private List<double> GetFiltDefParams(bool isScalePercents)
        {
            var result = new List<double> { CBOX_Type.SelectedIndex };
            var msg = CommAPIWrapper.Instance.MessagesContainer.GetDataFromMnemonic(PosFDef);

            for (var i = 0; i < msg.MaxArrayIndex - 1; i++)
            {
                if (i >= _Parameters.Count)
                    result.Add(0);
                else
                {
                    var val = _Parameters[i].GetDoubleValue();
                    if (isScalePercents && _Parameters[i].Name == "percents")
                    {
                        val /= 100;
                    }
                    result.Add(val);
                }
            }

            return result;
        }
        #endregion

        #region Helper
        private void CBOX_Type_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rebuilds from scratch so that box count, kind and labels always match the chosen
            // type. An index absent from FiltersDefs leaves no parameters.
            SP_Parameters.Children.Clear();
            _Parameters.Clear();
            _ParamsArgs.Clear();

            foreach (var tblock in _ParamLabels)
            {
                tblock.Text = "";
            }

            if (FilterCommon.FiltersDefs.ContainsKey(CBOX_Type.SelectedIndex))
            {
                var def = FilterCommon.FiltersDefs[CBOX_Type.SelectedIndex];
                for (var i = 0; i < def.Params.Count; i++)
                {
                    AddParameter(i, def.Params[i]);
                }
            }
            // During an upload this call is ignored, so a type set from the controller is not
            // marked as edited.
            OnDataChanged(CBOX_Type);
        }

        private void AddParameter(int idx, FilterParam fp)
        {
            _ParamLabels[idx].Text = fp.Label + " " + fp.Units;

            SmartTextBox val;
            // A scale factor selects a decimal box; without one the value is an integer. The
            // factor is passed on to the download entry.
            if (fp.Factor != null)
            {
                val = new SmartDoubleTextBox
                      {
                          IsPosOnly    = fp.IsPosOnly,
                          Width        = 70,
                          Margin       = _ParamMargin
                      };
                val.DataChangedEvent += delegate { OnDataChanged(null); };
            }
            else
            {
                val = new SmartIntTextBox
                      {
                          IsPosOnly    = fp.IsPosOnly,
                          Width        = 70,
                          Margin       = _ParamMargin
                      };
                val.DataChangedEvent += delegate { OnDataChanged(null); };
            }
            val.ToolTip = PosFDefTT(2 + idx);

            // The name tags percent-valued parameters for the scaling in GetFiltDefParams.
            if (fp.Units == "[%]")
            {
                val.Name = "percents";
            }
            SP_Parameters.Children.Add(val);
            _Parameters.Add(val);

            _ParamsArgs.Add(new MsgToControlArgs("", val) { Factor = fp.Factor });
        }

        #region uploading

        private void ContinueUploading(object sender, SyvaZoEventArgs args)
        {
            // A reply that does not parse leaves filterType at 0, which selects the first type.
            int.TryParse(args.MsgReceived, out var filterType);

            // Invoke runs synchronously on the UI thread. Setting SelectedIndex raises
            // SelectionChanged there, which rebuilds _Parameters before the loop below reads it.
            // If the index is unchanged, the existing boxes are kept.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                                                                    {
                                                                        CBOX_Type.SelectedIndex  = filterType;
                                                                        // Black restores the unchanged look, since
                                                                        // OnDataChanged was skipped during the upload.
                                                                        CBOX_Type.Foreground      = Commons.CLR_TextBlack;
                                                                    }));
            var msgs = new List<MsgToControlArgs> {new MsgToControlArgs(PosFOn, CHECKB_UseAndIdx)};
            // Only the current type's slots are read back, together with the on flag.
            for (var i = 0; i < _Parameters.Count; i++)
            {
                _ParamsArgs[i].SetMessage(string.Format("{0}[{1}]", PosFDef, 2 + i));
                msgs.Add(_ParamsArgs[i]);
            }
            _Uploader.StartUploading(msgs, _Axis);
        }
        #endregion

        /// <summary>
        /// The checkbox and combo get a blue mark. Parameter boxes pass null, so for them only the
        /// flag is set.
        /// </summary>
        private void OnDataChanged(Control control)
        {
            if (_IsUploading)
                return;

            if (control is CheckBox)
            {
                control.Background = Commons.CLR_Blue;
            }
            else if (control is ComboBox)
            {
                control.Foreground = Commons.CLR_Blue;
            }
            DataChanged = true;
        }

        /// <summary>
        /// Undoes the marks set by OnDataChanged and by the boxes, and resets the flag. Called
        /// after a download list is built.
        /// </summary>
        private void ClearChangedStatus()
        {
            CHECKB_UseAndIdx.Background  = Brushes.White;
            CBOX_Type.Foreground          = Brushes.Black;

            foreach (var st in _Parameters)
            {
                st.SetNormalForeground();
            }
            DataChanged = false;
        }
        #endregion

        private void BTN_Bode_Click(object sender, RoutedEventArgs e)
        {
            // Percent parameters are scaled to fractions before charting.
            var filterParams = GetFiltDefParams(true);

            // The title is "Vector Position Filter" or, for group A, "CNCA Position Filter".
            ModalFilterChart.ShowFilterChartNoScale($"{(_IsForVector ? "Vector" : $"CNC{CNCGroup}")} Position Filter", filterParams);
        }
    }
}
