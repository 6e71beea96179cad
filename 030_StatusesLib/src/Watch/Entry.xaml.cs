/*
 * Implements one row of a watch list: a SourceTBox where a symbol is typed, a text block with the
 * resolved query (axis letter plus mnemonic), and a ValueTBox that shows the value and lets
 * editable parameters be written. A source edit flows from SourceTBox.OnChanged into
 * OnSourceChanged. That method resolves a WatchModel through the supplied lookup delegate, updates
 * TargetName, TargetParam and WatchM, rebuilds the value box in SetWatchModelData and calls
 * OnWatchChanged. A right-click on either box reports the entry through OnSelectMe. ValueTBox
 * parses and sends value edits through its own APISendWrapper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using System.Windows.Input;
using System.Windows.Controls;
using GeneralServices;

namespace StatusesLib.Watch
{
    public partial class Entry : UserControl
    {
        public const Char WatchID_Sep   = ',';

        #region Properties

        private string _Axis;

        private Func<String,WatchModel> GetWatchModelByName;
        private Action<Entry>           OnSelectMe;
        private Action                  OnWatchChanged;
        private bool                    _DisableValueEdit;

        private WatchModel WatchM { get; set; }

        private String TargetName  { get; set; }
        private String TargetParam { get; set; }

        public bool IsEmpty { get { return WatchM == null; } }
        public string WatchName { get {
            if (!IsEmpty) { return WatchM.WatchName; }
            else          { return ""; } } }

        public String WatchID {
            get
            {
                if (!IsEmpty) {
                    // Array watches use the array target name, others the watch name, joined by
                    // WatchID_Sep to the scope's PuhFile; an empty entry yields "".
                    return (WatchM.IsArray ? TargetName : WatchM.WatchName) + WatchID_Sep + WatchM.Scope.PuhFile;
                }
                else {
                    return ""; }
            } }


        internal bool FromDefine  { get { return !IsEmpty && WatchM.FromDefine;  } }
        internal bool MultiScope  { get { return !IsEmpty && WatchM.MultiScope; } }

        internal string Axis { 
            get { return _Axis; } 
            set {
                _Axis = value;

                // Until SetWatchModelData has built a value box, or after it left none, only _Axis
                // changes.
                ValueTBox tb = CC_Value.Content as ValueTBox;
                if (tb == null) { return; }

                tb.Axis = value;

                // When the watch has no explicit axis, the query text's first character is the
                // default axis and gets replaced, e.g. query "AX" with value "B" becomes "BX";
                // exactly one character is replaced.
                if (tb.WatchArg.Axis == null && TBLOCK_Query.Text.Length > 0)
                {
                    TBLOCK_Query.Text = value + TBLOCK_Query.Text.Remove(0, 1);
                }
            } }

        #endregion Properties

        private readonly GeneralServices.MnemonicHelper _MH = new GeneralServices.MnemonicHelper();

        #region Constructor

        internal Entry( string axis, bool disableSourceEdit, bool disableValueEdit, bool collapseSource, Func<String,WatchModel> getWatchModelByName, Action<Entry> onSelectMe, Action onWatchChanged )
        {
            Init( axis, disableSourceEdit, disableValueEdit, collapseSource, getWatchModelByName, onSelectMe, onWatchChanged );
            SetWatchModelData();
        }

        internal Entry( WatchModel wm, string axis, bool disableSourceEdit, bool disableValueEdit, bool collapseSource, Func<String,WatchModel> getWatchModelByName, Action<Entry> onSelectMe, Action onWatchesChanged )
        {
            // A watch from several scopes always has its source locked, whatever disableSourceEdit
            // says.
            Init( axis, disableSourceEdit || wm.MultiScope, disableValueEdit, collapseSource, getWatchModelByName, onSelectMe, onWatchesChanged );

            WatchM   = wm;
            TB_Source.Text = wm.WatchName;

            TargetName = wm.WatchName;
            TargetParam = wm.Scope.TargetParam;

            SetWatchModelData();
        }

        internal Entry( WatchModel wm, string array, string axis, bool disableSourceEdit, bool disableValueEdit, Func<String,WatchModel> getWatchModelByName, Action<Entry> onSelectMe, Action onWatchesChanged )
        {
            Init( axis, disableSourceEdit || wm.MultiScope, disableValueEdit, false, getWatchModelByName, onSelectMe, onWatchesChanged );

            WatchM   = wm;
            TB_Source.Text = array;

            TargetName = array;
            // For an array the parameter is looked up by the array text in the watch's scope
            // instead of using the scope's single TargetParam.
            TargetParam = wm.Scope.FindTarget( array );

            SetWatchModelData();
        }

        #endregion Constructor

        #region Is Same Watch

        internal bool IsSameWatch( WatchModel other )
        {
            // Two empty entries match; otherwise the comparison is WatchModel.Equals, so an empty
            // entry never matches a non-null model.
            if (WatchM == null && other == null) { return true; }
            return ((WatchM != null && WatchM.Equals( other ))); 
        }

        internal bool IsSameWatchArray( WatchModel other, string array )
        {
            return IsSameWatch( other ) && TargetName == array;
        }

        #endregion Is Same Watch

        internal bool IsSupported( List<WatchModel> defines )
        {
            // Finds a define with the same watch name and checks that it equals this entry's
            // model. For an empty entry the name compared is null, so when no define has a null
            // name, found is null and the result is true.
            WatchModel found = defines.FirstOrDefault( d => d.WatchName == WatchM?.WatchName );
            return IsSameWatch( found );
        }

        #region Get Arg

        internal GeneralComms.MsgToControlArgs GetArg()
        {
            ValueTBox tb = CC_Value.Content as ValueTBox;
            return tb?.WatchArg;
        }

        #endregion Get Arg

        #region Init

        void Init( string axis, bool disableSourceEdit, bool disableValueEdit, bool collapseSource, Func<String,WatchModel> getWatchModelByName, Action<Entry> onSelectMe, Action onWatchChanged )
        {
            GetWatchModelByName = getWatchModelByName;
            OnSelectMe          = onSelectMe;
            OnWatchChanged      = onWatchChanged;
            _Axis               = axis;
            _DisableValueEdit   = disableValueEdit;

            InitializeComponent();

            // The edit hint appears only when the source can be edited; the right-click hint
            // always applies.
            TB_Source.ToolTip       = (disableSourceEdit ? "" : "Double-click to edit;\n") + "Right-click to reposition or remove;";
            TB_Source.DisableEdit   = disableSourceEdit;
            TB_Source.OnChanged     += OnSourceChanged;

            TB_Source.PreviewMouseRightButtonUp += SelectMe;

            if (collapseSource) { TBLOCK_FN.Visibility = System.Windows.Visibility.Collapsed; }
        }

        #endregion Init

        #region Source Changed

        private void OnSourceChanged( String newTargetName )
        {
            // Re-entering the current name does nothing, so OnWatchChanged fires only when the
            // text differs.
            if (TargetName == newTargetName) { return; }

            var newName   = newTargetName;
            var newParam  = newTargetName;
            WatchModel wm = null;

            // An empty name leaves wm null and newParam empty, so SetWatchModelData blanks the
            // texts and leaves no value box.
            if (!String.IsNullOrEmpty( newName ))
            {
                wm = GetWatchModelByName(newName);

                // An unknown name still gets a WatchModel built from the typed name, so the entry
                // keeps that text.
                if (wm == null) { wm = new WatchModel(newName, newName, false); }
                else if (wm.Ambiguous)
                {
                    // An ambiguous symbol is rejected: the user is told to choose from the
                    // combo-box and the previous model, name and parameter are restored, though
                    // OnWatchChanged still runs below.
                    PCSuiteControls.ModalDialogHandler.Instance.Show( "Watch", 
                        "The symbol '" + newName + "' is defined in multiple scopes.\nPlease select the desired item/scope from the combo-box" );

                    wm        = WatchM;
                    newName   = TargetName;
                    newParam  = TargetParam;
                }
                else if (wm.IsArray) { newParam = wm.Scope.FindTarget(newName); }
                else                 { newParam = wm.Scope.TargetParam;         }
            }

            TargetName  = newName;
            TargetParam = newParam;
            WatchM      = wm;
            SetWatchModelData();
            OnWatchChanged();
        }

        private void SetWatchModelData()
        {
            // The old value box is always discarded; a new one is built only when there is a
            // target parameter.
            CC_Value.Content = null;

            if (String.IsNullOrEmpty( TargetParam ))
            {
                TBLOCK_Query.Text = "";
                TBLOCK_FN.Text    = "";
                TBLOCK_FN.ToolTip = null;
                return;
            }

            // TargetParam holds the axis as its first character and the mnemonic after it; "?"
            // means no axis, so the query shows the entry's axis or, failing that, "A".
            var axis     = TargetParam.Substring(0, 1);
            var mnemonic = TargetParam.Remove(0, 1);

            var qaxis    = axis == "?" ? null : axis;
            // The message lookup uses the upper-case mnemonic without its array index, while the
            // query text and WatchArg get the mnemonic as stored.
            var msg      = _MH.RemoveArrayIndex(mnemonic).ToUpper();

            String toolTip = "Unrecognized keyword";
            bool   canEdit = false;

            SyvaZo.Services.MessageData msgData = SyvaZo.CommAPIWrapper.Instance.MessagesContainer.GetDataFromMnemonic(msg);
            if (msgData != null)
            {
                // Editing requires value edit enabled for the entry and a known message that is
                // neither a command nor read-only; an unrecognized keyword stays read-only.
                canEdit = !_DisableValueEdit && !msgData.IsCommand && !msgData.ReadOnly;
                toolTip = canEdit ? "Double-click to edit value" : "Parameter is read-only (or invalid)";
            }

            TBLOCK_Query.Text = (qaxis ?? _Axis ?? "A") + mnemonic;
            TBLOCK_FN.Text    = WatchM.Source;
            TBLOCK_FN.ToolTip = WatchM.SourceTT;

            ValueTBox tb = new ValueTBox { IsEditable = canEdit, ToolTip = toolTip};
            tb.PreviewMouseRightButtonUp += SelectMe;

            // A null qaxis leaves the axis unset, which the Axis setter checks before rewriting
            // the query text; DontUpload is cleared here after the constructor set it.
            tb.WatchArg.SetAxis(qaxis);
            tb.WatchArg.SetMessage(mnemonic);
            tb.WatchArg.DontUpload = false;

            CC_Value.Content = tb;
        }

        #endregion Source Changed

        #region Select Me

        private void SelectMe( object o, MouseButtonEventArgs e )
        {
            OnSelectMe( this );
        }

        #endregion Select Me
    }

    public class SourceTBox : TextBox
    {
        internal Action<string> OnChanged { get; set; }
        internal bool DisableEdit { get; set; }

        private string _PrevWatch;
        private bool _IsCanceled;

        public SourceTBox()
        {
            IsReadOnly             =  true;
            MouseDoubleClick       += OnMouseDoubleClick;
            LostFocus              += OnLostFocus;
            KeyDown                += OnKeyDown;
        }

        #region Set Watch

        internal void SetWatch( String watch )
        {
            IsReadOnly  = false;
            Text        = watch;
            IsReadOnly  = true;
        }

        #endregion Set Watch

        #region Edit

        private void OnMouseDoubleClick( object sender, MouseButtonEventArgs args )
        {
            if (DisableEdit) { return; }

            // Stays true unless Return is pressed, so Escape or leaving the box restores the text
            // saved in _PrevWatch.
            _IsCanceled = true;
            _PrevWatch  = Text;

            IsReadOnly  = false;
            Focus();
            CaretIndex  = Text.Length;
        }

        private void OnLostFocus( object sender, System.Windows.RoutedEventArgs args )
        {
            // Runs only while an edit is open; this guard also turns the direct call from
            // OnKeyDown into a no-op if LostFocus already closed the edit.
            if (IsReadOnly) { return; }

            if (_IsCanceled) { Text = _PrevWatch; }

            IsReadOnly  = true;

            if (Text      != _PrevWatch)
            {
                // A text starting with a P axis is refused: an error is shown and the source is
                // cleared, and the empty text still reaches OnChanged, which empties the entry.
                if (SyvaZo.Services.SyvaZoMessage.StartsWithPAxis( Text ))
                {
                    EntriesList.ShowPAxisErr();
                    Text = "";
                }

                OnChanged?.Invoke(Text);
            }
        }

        private void OnKeyDown( object sender, KeyEventArgs args )
        {
            if (args.Key != Key.Escape && args.Key != Key.Return) { return; }

            if (args.Key == Key.Return) { _IsCanceled = false; }

            Keyboard.ClearFocus();
            // Closes the edit at once; Return has already marked it as not canceled, Escape leaves
            // it canceled.
            OnLostFocus(null, null);
        }

        #endregion Edit
    }

    public class ValueTBox : TextBox
    {
        #region Properties
        public String Axis { get; set; }
        public bool IsEditable { get; set; }

        public GeneralComms.MsgToControlArgs WatchArg { get; }

        #endregion Properties

        private bool _IsCanceled;

        public ValueTBox()
        {
            _Apply.ServiceEndedEvent += ApplyOnServiceEndedEvent;

            IsReadOnly             = true;
            MouseDoubleClick       += OnMouseDoubleClick;
            LostFocus              += OnLostFocus;
            KeyDown                += OnKeyDown;

            WatchArg               = new GeneralComms.MsgToControlArgs( "", this ) { DontUpload = true, WatchStatus = true };
        }

        #region Edit

        private void OnMouseDoubleClick( object sender, MouseButtonEventArgs args )
        {
            // Set before the IsEditable check, so a double-click always arms cancel; only Return
            // in OnKeyDown clears it.
            _IsCanceled = true;

            if (!IsEditable) { return; }

            // DontUpload stays true while typing, until a cancel or ApplyOnServiceEndedEvent
            // clears it.
            WatchArg.DontUpload = true;
            IsReadOnly          = false;
            Focus();
            CaretIndex          = Text.Length;
        }

        /// <summary>
        /// Field initializers run before the constructor body, so _Apply exists when the
        /// constructor subscribes to its ServiceEndedEvent.
        /// </summary>
        private readonly GeneralComms.APISendWrapper _Apply = new GeneralComms.APISendWrapper(false);
        private void OnLostFocus( object sender, System.Windows.RoutedEventArgs args )
        {
            if (IsReadOnly) { return; }

            IsReadOnly = true;

            if (_IsCanceled)
            {
                WatchArg.DontUpload = false;
                return;
            }

            int val;
            // Only text that TryParseDisplayInt accepts is sent, as the text from
            // WatchArg.GetMessage followed by "=" and the parsed value; other text is only logged
            // to the dialog history.
            if (PCSuiteCommons.NumbersHelper.TryParseDisplayInt( Text, out val))
            {
                String msg = WatchArg.GetMessage(Axis, true);
                _Apply.SendMessageAsIs(msg + "=" + val);
            }
            else
            {
                PCSuiteControls.ModalDialogHandler.Instance.AddToHistory( "Watch", "Illegal value assigned: '" + Text +"'" );
            }
        }

        private void OnKeyDown( object sender, KeyEventArgs args )
        {
            if (args.Key != Key.Escape && args.Key != Key.Return) { return; }

            if (args.Key == Key.Return) { _IsCanceled = false; }

            Keyboard.ClearFocus();
            OnLostFocus( null, null );
        }

        private void ApplyOnServiceEndedEvent( object sender, SyvaZo.Services.SyvaZoEventArgs args )
        {
            // When the send ends, an error reply is logged and DontUpload is cleared whether or
            // not it failed.
            if (args.IsError) { PCSuiteControls.ModalDialogHandler.Instance.AddToHistory( "Watch", "Illegal value: " + args.MsgReceived );}
            WatchArg.DontUpload = false;
        }

        #endregion Edit
    }
}
