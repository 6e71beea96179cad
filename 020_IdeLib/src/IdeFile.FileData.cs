/*
 * Pairs one script file on disk with the Scintilla editor that shows it. The constructor splits
 * the path into directory, name and extension and, unless told not to, builds the editor, find
 * dialog and autocomplete menu and routes every Scintilla event to a handler here. Loading, saving
 * and renaming go through the path properties and clear IsModified, which drives the tab header
 * through PropertyChanged. Typing handlers share _IgnoreTextChange, _Commenting and _PosToDel to
 * tell programmatic edits from typing and to adjust indentation. Hover resolves defines and
 * function parameters and, in a debug session, sends value requests whose replies come back as
 * call tips through three APISendWrapper callbacks that share _TooltipPos and _PMnemonic.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using UPLCompiler;
using UPLCompiler.Preprocess.Results;
using SyvaZo;
using SyvaZo.Services;
using PCSuiteCommons;
using PCSuiteControls;
using ScintillaNET;
using ScintillaNET_FindReplaceDialog;
using AutocompleteMenuNS;
using GeneralComms;
using GeneralServices;
using Console = System.Console;
using Keys = System.Windows.Forms.Keys;
using Line = ScintillaNET.Line;

namespace IdeLib
{
    /// <summary>
    /// Contains:
    /// 1. File path and its components
    /// 2. Scintilla associated with this file
    /// 3. File events and status
    /// </summary>
    public class FileData : INotifyPropertyChanged
    {
        public const string ExtProject = ".puj2";
        /// <summary>
        /// Open/save dialog filter made of label|pattern pairs; the last pair lets any file be
        /// chosen.
        /// </summary>
        public const string BrowseFilter = "Script File (*.pup2)|*.pup2|Header File (*.puh2)|*.puh2|All Files|*.*";
        /// <summary>
        /// Hooks set by the hosting control. Every call site guards with ?. or a null check, so any
        /// of them may stay unassigned.
        /// </summary>
        public Action BP_ModifiedEvent { get; set; }
        public Action FileModifiedEvent { get; set; }
        public Action<Keys> ShortcutPressedEvent { get; set; }
        /// <summary>
        /// Takes a zero-based line index. While it is unassigned, ToggleBP_AtLine never adds a
        /// breakpoint, though removing one still works.
        /// </summary>
        public Func<int,bool> IsCanSetBP_AtLine { get; set; }
        public Action RequestSave { get; set; }
        public Action RequestSaveAll { get; set; }
        public Action RequestNextTab { get; set; }
        public Action RequestPrevTab { get; set; }
        public Action RequestOpenLowLevel { get; set; }
        /// <summary>
        /// Supplies the thread number put into ChooseAxis[n] and ProgArg[n] requests. While it is
        /// null, function parameters are not resolved on hover, and an axis-prefixed word whose
        /// ChooseAxis mnemonic is an array gets no request at all.
        /// </summary>
        public Func<int> GetActiveThreadNum { get; set; }
        /// <summary>
        /// Receives the watched expression followed by ",filename" and the zero-based slot (0 to 2)
        /// of the menu item used.
        /// </summary>
        public Action<string,int> RequestAddToWatch { get; set; }

        public enum LineMarkTypes { Step, CompileErr, RunErr }
        /// <summary>
        /// Only one background marker exists, so MarkLine recolors it from this table each time and
        /// every marked line takes the newest color.
        /// </summary>
        private readonly Dictionary<LineMarkTypes, Color> _MarkTypeToColor = new Dictionary<LineMarkTypes, Color>()
        {
            {LineMarkTypes.Step, Color.Bisque},
            {LineMarkTypes.CompileErr, Color.DarkSalmon},
            {LineMarkTypes.RunErr, Color.Tomato},
        };
        /// <summary>
        /// Zero-based line indexes of lines carrying the breakpoint marker. ToggleBP_AtLine and
        /// ClearAllBreakPoints keep it in step with the markers, recording the index at the moment
        /// of the toggle.
        /// </summary>
        public List<int> BP_HighLevelLines_List { get; } = new List<int>();


        #region File path
        public static string ExtScript => ".pup2";
        public string Ext { get; private set; }
        public string NameNoExt { get; private set; }
        public string Directory { get; }
        public string NameWithExt => NameNoExt + Ext;
        /// <summary>
        /// Lowercased, so two instances for one file whose paths differ only in case give equal
        /// FullPath and ToString values.
        /// </summary>
        public string FullPath => (Directory + "\\" + NameNoExt + Ext).ToLower();
        /// <summary>
        /// Static, so it is shared by every open file. ScintillaOnTextChanged sets it from
        /// whichever editor changed last.
        /// </summary>
        public static bool DisableAutocomplete { get; set; }
        private bool _InDebugSession;
        public bool InDebugSession
        {
            // for dynamic values
            get { return _InDebugSession; }
            set
            {
                // The value is stored before the IsExternal check, so hover still treats external
                // files as debugging even though their menu and colors are left unchanged.
                _InDebugSession = value;
                if (IsExternal)
                    return;
                foreach (MenuItem item in _AddToWatch)
                    item.Enabled = value;
                SetBackColor(value);
            }
        }
        /// <summary>
        /// Set only by ReadFromDisk: true after a normal load, false after a reload that discards
        /// changes.
        /// </summary>
        public bool IsInitialized { get; private set; }
        public bool IsExternal { get; set; }
        /// <summary>
        /// _GetValue fetches a value in one step. _GetPAxis and _GetPValue form a two-step chain:
        /// GotPAxis starts the second request after the first reply arrives.
        /// </summary>
        private readonly GeneralComms.APISendWrapper _GetValue = new APISendWrapper(false);
        private readonly GeneralComms.APISendWrapper _GetPAxis = new GeneralComms.APISendWrapper(false);
        private readonly GeneralComms.APISendWrapper _GetPValue = new GeneralComms.APISendWrapper(false);
        #endregion File path

        /// <summary>
        /// To convert full path to db<:c:\..\file.pup2>
        /// </summary>
        public override string ToString()
        {
            return FullPath;
        }

        /// <summary>
        /// GUI
        /// </summary>
        public Scintilla Scintilla { get; }

        #region File Header
        /// <summary>
        /// The "*" prefix is the same marker as ModKey and is shown while unsaved edits exist.
        /// </summary>
        public string TabHeader => !IsModified ? NameNoExt + Ext : "*" + NameNoExt + Ext;
        /// <summary>
        /// Ext is lowercased by the constructor and by RenameOnDisk, so a .PUH2 file also counts as
        /// a header.
        /// </summary>
        public bool IsHeader => Ext == ".puh2";
        public const string ModKey = "*";
        private bool _IsModified;
        public bool IsModified
        {
            get { return _IsModified; }
            // Raises TabHeader rather than IsModified because the header text is what bindings
            // show. It fires on every assignment, even when the value does not change.
            set
            {
                _IsModified = value;
                OnPropertyChanged("TabHeader");
            }
        }
        #endregion File Header

        #region Status bar
        private int _NumOfSelectedChars;
        /// <summary>
        /// Updated from Scintilla's UpdateUI event as the selection length in positions.
        /// </summary>
        public int NumOfSelectedChars
        {
            get { return _NumOfSelectedChars; }
            set
            {
                _NumOfSelectedChars = value;
                OnPropertyChanged("NumOfSelectedChars");
            }
        }
        private string _Zoom;
        /// <summary>
        /// Text such as "120%", formatted by ScintillaOnZoomChanged.
        /// </summary>
        public string Zoom
        {
            get { return _Zoom; }
            set
            {
                _Zoom = value;
                OnPropertyChanged("Zoom");
            }
        }
        #endregion Status bar

        private readonly FindReplace _FindReplace;
        private readonly AutocompleteMenu _AutocompleteMenu;
        /// <summary>
        /// Cache for SetLineMarginWidth: the margin is resized only when the digit count of the
        /// line total or the zoom differs from these.
        /// </summary>
        private int _MaxLineNumberCharLength;
        private int _PrevZoom;
        /// <summary>
        /// While true, ScintillaOnTextChanged does not flag the file modified. Marker updates set
        /// it so that they are not treated as user edits.
        /// </summary>
        private bool _IgnoreTextChange;
        /// <summary>
        /// Margin indexes and marker numbers are separate numbering spaces, so margin 1 and marker
        /// 1 are unrelated.
        /// </summary>
        private const int _LineNumberMargin = 0;
        private const int _BreakpointMargin = 1;
        private const int _LineBgMarker = 1;
        private const int _BreakpointMarker = 2;
        /// <summary>
        /// Space-separated keyword lists handed to SetKeywords sets 0 and 1, which the C++ lexer
        /// colors as Word and Word2.
        /// </summary>
        private static readonly string _FlowKeywords;
        private static readonly string _FuncKeywords;
        internal static readonly char[] Trim = { ' ', '\t', '\r', '\n' };
        private static readonly char[] _CT = { ' ', '\t' };
        /// <summary>
        /// Set during OnComment and OnUncomment so that ScintillaOnInsertCheck skips auto-indent on
        /// those replacements.
        /// </summary>
        private bool _Commenting;
        /// <summary>
        /// Document position of one tab to delete after the next added character, or -1 for none.
        /// ScintillaOnInsertCheck sets it and ScintillaOnCharAdded consumes it.
        /// </summary>
        private int _PosToDel = -1;
        /// <summary>
        /// Document position under the mouse when the hover began. Every call tip, including those
        /// shown later by the reply callbacks, is anchored here.
        /// </summary>
        private int _TooltipPos;
        private readonly List<MenuItem> _AddToWatch = new List<MenuItem>();
        /// <summary>
        /// Matches a name of at least two characters followed by one or more bracketed integer
        /// indexes, with optional single spaces, e.g. "Buf[3]" or "Tab [ 1 ][2]".
        /// </summary>
        private static readonly Regex _DefvarRx = new Regex("[a-zA-Z]+\\w+ ?(\\[ ?\\d+ ?\\])+", RegexOptions.Compiled);
        /// <summary>
        /// Mnemonic remembered between the ChooseAxis request and its reply, for GotPAxis to send
        /// with the resolved axis.
        /// </summary>
        private string _PMnemonic;
        /// <summary>
        /// Line currently marked by MarkLine, or -1. CheckDefines uses it to test whether execution
        /// is inside the hovered function.
        /// </summary>
        private int _MarkedLine = -1;
        private readonly CanDescriptionBuilder _GetCanDesc = new CanDescriptionBuilder();
        private readonly MnemonicHelper _MH = new MnemonicHelper();
        private const string EventFunc = "Event function";

        /// <summary>
        /// Builds the two keyword strings once for all instances. _FuncKeywords starts as null, and
        /// appending a string to null yields that string.
        /// </summary>
        static FileData()
        {
            var allFlowKeywordsBuilder = new StringBuilder();
            foreach (var kw in Consts.FlowStartKeywords)
                allFlowKeywordsBuilder.Append(kw + " ");
            foreach (var kw in Consts.FlowKeywords)
                allFlowKeywordsBuilder.Append(kw + " ");
            _FlowKeywords = allFlowKeywordsBuilder.ToString().TrimEnd();

            foreach (var kw in Consts.FuncKeywords)
                _FuncKeywords += kw + " ";
            foreach (var kw in Consts.ProgEventKeywords)
                _FuncKeywords += kw + " ";
            foreach (var kw in Consts.RemoteCANKeywords)
                _FuncKeywords += kw + " ";
            _FuncKeywords = _FuncKeywords.TrimEnd();
        }

        /// <summary>
        /// With dontCreateScintilla only the path parts are filled. Scintilla, _FindReplace and
        /// _AutocompleteMenu stay null, so no editor method may be called on such an instance.
        /// </summary>
        public FileData(string file, bool isExternal, bool dontCreateScintilla = false)
        {
            Directory = Path.GetDirectoryName(file);
            NameNoExt = Path.GetFileNameWithoutExtension(file);
            // Only the extension is lowercased; Directory and NameNoExt keep their case, although
            // FullPath lowercases everything.
            Ext = Path.GetExtension(file.ToLower());
            IsExternal = isExternal;
            if (dontCreateScintilla)
                return;

            _GetValue.ServiceEndedEvent += GotHoverValue;
            _GetPAxis.ServiceEndedEvent += GotPAxis;
            _GetPValue.ServiceEndedEvent += GotPValue;

            Scintilla = new Scintilla() { BorderStyle = BorderStyle.None, ScrollWidthTracking = true, ScrollWidth = 1 };
            _FindReplace = new FindReplace(Scintilla);

            // The menu opens after a 100 ms pause once at least two characters of a word are
            // typed, and Tab may accept an item.
            _AutocompleteMenu = new AutocompleteMenu
            {
                TargetControlWrapper = new ScintillaWrapper(Scintilla),
                AllowsTabKey = true,
                AppearInterval = 100,
                ToolTipDuration = 10000,
                MinFragmentLength = 2
            };

            ConfigureScintilla();
        }

        internal void RefreshAutocomplete()
        {
            // Replaces the items with the shared list held by IdeControl, so every file offers the
            // same entries.
            _AutocompleteMenu.SetAutocompleteItems(IdeControl.AutoCompleteItems);
        }

        /// <summary>
        /// On a read failure a dialog is shown and the editor text and flags stay as they were.
        /// </summary>
        internal void ReadFromDisk(bool isDiscardingChanges)
        {
            try
            {
                // Setting Text raises TextChanged, which flags the file modified. That flag is
                // then reset below, so the reset must come after this assignment.
                Scintilla.Text = File.ReadAllText(FullPath);
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show("IDE+", "Failed loading file: " + FullPath + "\nEx: " + e.Message);
                return;
            }
            // Clears undo history so Ctrl+Z cannot bring back the text from before the load.
            Scintilla.EmptyUndoBuffer();
            IsModified = false;
            IsInitialized = !isDiscardingChanges;
            if (Ext == ".cup2")
                Scintilla.ReadOnly = true;
        }

        internal void WriteToDisk()
        {
            try
            {
                File.WriteAllText(FullPath, Scintilla.Text);
                // Reached only after a successful write, so a failed save keeps the modified
                // marker.
                IsModified = false;
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show("IDE+", "Failed saving file: " + FullPath + "\nEx: " + e.Message);
            }
        }

        /// <summary>
        /// newName must include the extension; the file stays in the same directory. The name
        /// fields change only after the move succeeds, so on failure the dialog shows the old path.
        /// </summary>
        internal void RenameOnDisk(string newName)
        {
            try
            {
                File.Move(FullPath, Directory + "\\" + newName);
                NameNoExt = Path.GetFileNameWithoutExtension(newName);
                Ext = Path.GetExtension(newName.ToLower());
                OnPropertyChanged("TabHeader");
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show("IDE+", "Failed renaming file: " + FullPath + "\nEx: " + e.Message);
            }
        }

        internal void ShowFindDlg()
        {
            _FindReplace.ShowFind();
        }

        /// <summary>
        /// Indexes outside the document are ignored. Any earlier mark is removed first, so at most
        /// one line is marked. The caret then moves to the start of the line.
        /// </summary>
        internal void MarkLine(int line, LineMarkTypes type)
        {
            if (line < 0 || line >= Scintilla.Lines.Count)
                return;
            _IgnoreTextChange = true;
            ClearLineMarkInternal();
            _MarkedLine = line;
            Scintilla.Markers[_LineBgMarker].SetBackColor(_MarkTypeToColor[type]);
            Scintilla.Lines[line].MarkerAdd(_LineBgMarker);
            _IgnoreTextChange = false;
            Scintilla.GotoPosition(Scintilla.Lines[line].Position);
        }

        internal void ClearLineMark()
        {
            _IgnoreTextChange = true;
            ClearLineMarkInternal();
            _IgnoreTextChange = false;
        }

        /// <summary>
        /// Removes every breakpoint without raising BP_ModifiedEvent.
        /// </summary>
        internal void ClearAllBreakPoints()
        {
            _IgnoreTextChange = true;
            BP_HighLevelLines_List.Clear();
            foreach (Line line in Scintilla.Lines)
                line.MarkerDelete(_BreakpointMarker);
            _IgnoreTextChange = false;
        }

        internal void ToggleBP_AtCurrentLine()
        {
            ToggleBP_AtLine(Scintilla.Lines[Scintilla.CurrentLine]);
        }

        /// <summary>
        /// Scans every line, because the marked line may have moved since MarkLine recorded it.
        /// </summary>
        private void ClearLineMarkInternal()
        {
            _MarkedLine = -1;
            foreach (Line line in Scintilla.Lines)
                line.MarkerDelete(_LineBgMarker);
        }

        /// <summary>
        /// Returns the nesting depth at the end of the caret line by scanning from the first line
        /// through it. Openers add one and closers subtract one; a case or default adds one that
        /// its break removes. Example: "main" then "\twhile(x)" with the caret on the second line
        /// gives 2.
        /// </summary>
        private int GetNTabsUntilCurrLine()
        {
            int currLine = Scintilla.CurrentLine;
            int n = 0;
            for (int nLine = 0; nLine <= currLine; nLine++)
            {
                string trimmedLine = Scintilla.Lines[nLine].Text.Trim(Trim);
                if (Consts.FlowStartKeywords.Any(d => StartsWithWord(trimmedLine, d)) ||
                    StartsWithWord(trimmedLine, "case") ||
                    trimmedLine == "default" ||
                    StartsWithWord(trimmedLine, "main") ||
                    StartsWithWord(trimmedLine, "task") ||
                    StartsWithWord(trimmedLine, "function"))
                    n++;
                else if (trimmedLine.Equals("end") || trimmedLine.Equals("endofmain") ||
                    trimmedLine.Equals("endoftask") || trimmedLine.Equals("endoffunc") || trimmedLine.Equals("break"))
                    n--;
            }

            return n;
        }

        private static bool StartsWithWord(string line, string word)
        {
            if (!line.StartsWith(word))
                return false;
            if (line.Length == word.Length)
                return true;
            char next = line[word.Length];
            return !(char.IsLetterOrDigit(next) || next == '_');
        }

        /// <summary>
        /// Runs before Scintilla inserts text that ends in a line break. A bare Enter gets one tab
        /// per nesting level appended, so the new line starts indented.
        /// </summary>
        private void ScintillaOnInsertCheck(object o, InsertCheckEventArgs e)
        {
            _PosToDel = -1;
            if (!e.Text.EndsWith("\r\n") || _Commenting)
                return;

            if (e.Text == "\r\n")
            {
                int n = GetNTabsUntilCurrLine();
                for (int i = 0; i < n; i++)
                    e.Text += "\t";
            }

            // The caret line plus the inserted text is searched for a closing keyword preceded by
            // a tab and followed by a line break, in the order end, endofmain, endoftask,
            // endoffunc, else, else if(, break. The tab found is scheduled for deletion,
            // outdenting that keyword one level.
            Line currLine = Scintilla.Lines[Scintilla.CurrentLine];
            string text = currLine.Text + e.Text;
            _PosToDel = text.IndexOf("\tend\r\n", StringComparison.InvariantCulture);
            if (_PosToDel == -1)
                _PosToDel = text.IndexOf("\tendofmain\r\n", StringComparison.InvariantCulture);
            if (_PosToDel == -1)
                _PosToDel = text.IndexOf("\tendoftask\r\n", StringComparison.InvariantCulture);
            if (_PosToDel == -1)
                _PosToDel = text.IndexOf("\tendoffunc\r\n", StringComparison.InvariantCulture);
            if (_PosToDel == -1)
                _PosToDel = text.IndexOf("\telse\r\n", StringComparison.InvariantCulture);
            if (_PosToDel == -1)
                _PosToDel = text.IndexOf("\telse if(", StringComparison.InvariantCulture);
            if (_PosToDel == -1)
                _PosToDel = text.IndexOf("\tbreak\r\n", StringComparison.InvariantCulture);
            // Converts the offset within the line to a document position. Example: line "\t\tend"
            // at position 40 finds "\tend\r\n" at offset 1, so position 41 is deleted and the line
            // becomes "\tend".
            if (_PosToDel != -1)
                _PosToDel += currLine.Position;
        }
        /// <summary>
        /// The deletion lies on the line before the inserted break, so the inserted text does not
        /// shift it. Resetting to -1 ensures it runs once.
        /// </summary>
        private void ScintillaOnCharAdded(object o, CharAddedEventArgs e)
        {
            if (_PosToDel < 0)
                return;
            Scintilla.DeleteRange(_PosToDel, 1);
            _PosToDel = -1;
        }

        /// <summary>
        /// With no selection, only the caret line gets "//" at column 0, ahead of any indentation.
        /// </summary>
        private void OnComment(object o, EventArgs eventArgs)
        {
            _Commenting = true;

            if (Scintilla.SelectedText.Length <= 0)
            {
                Line line = Scintilla.Lines[Scintilla.CurrentLine];
                ReplaceInTarget(line.Position, line.EndPosition, "//" + line.Text);
            }
            else
            {
                int selStart = Scintilla.SelectionStart;
                // Walks back to the line break before the selection start, so the first selected
                // line qualifies even when the selection begins mid-line.
                for (; selStart > 0 && Scintilla.Text[selStart] != '\n'; selStart--)
                    ;
                foreach (Line line in Scintilla.Lines)
                {
                    // Lines are compared by their start, so a selection that ends exactly at the
                    // start of a line still comments that line.
                    if (line.Position > Scintilla.SelectionEnd)
                        break;

                    if (line.Position < selStart)
                        continue;

                    ReplaceInTarget(line.Position, line.EndPosition, "//" + line.Text);
                }
            }

            _Commenting = false;
        }
        /// <summary>
        /// With a selection, only lines lying wholly inside it are handled: a first line starting
        /// before SelectionStart is skipped, and the loop stops at the first line whose end, line
        /// break included, passes SelectionEnd.
        /// </summary>
        private void OnUncomment(object o, EventArgs eventArgs)
        {
            _Commenting = true;

            if (Scintilla.SelectedText.Length <= 0)
            {
                RemoveIfComment(Scintilla.Lines[Scintilla.CurrentLine]);
            }
            else
            {
                int selStart = Scintilla.SelectionStart;
                foreach (Line line in Scintilla.Lines)
                {
                    if (line.Position + line.Text.Length > Scintilla.SelectionEnd)
                        break;

                    if (line.Position < selStart)
                        continue;

                    RemoveIfComment(line);
                }
            }
            _Commenting = false;
        }

        /// <summary>
        /// Removes only the first "//" after leading spaces and tabs and keeps the indentation.
        /// Example: "\t//x = 1" leaves 1 trimmed character, so Remove(1, 2) gives "\tx = 1".
        /// </summary>
        private void RemoveIfComment(Line line)
        {
            string left = line.Text.TrimStart(_CT);
            if (left.StartsWith("//"))
            {
                ReplaceInTarget(line.Position, line.EndPosition, line.Text.Remove(line.Text.Length - left.Length,"//".Length));
            }
        }

        /// <summary>
        /// Replaces the text from start to end in one step; line EndPosition includes the line
        /// break, so callers pass text that keeps it.
        /// </summary>
        private void ReplaceInTarget(int start, int end, string text)
        {
            Scintilla.TargetStart = start;
            Scintilla.TargetEnd = end;
            Scintilla.ReplaceTarget(text);
        }

        /// <summary>
        /// The first character of the hovered word is treated as a prefix; the rest must be
        /// PushParam or PopParam, ignoring case.
        /// </summary>
        private bool CheckPushPopParam(string target)
        {
            string word = target.Substring(1);
            if (!word.Equals("PushParam", StringComparison.InvariantCultureIgnoreCase) &&
                !word.Equals("PopParam", StringComparison.InvariantCultureIgnoreCase))
                return false;

            // The text from the word start to the line end must split on commas into exactly two
            // parts with an integer second part. Example: "XPushParam 2,7" gives 7, which is
            // looked up in the message descriptions for the tooltip.
            var fullPaceTillLineEnd = GetFullWordTillLineEnd();
            string[] chParams = fullPaceTillLineEnd.Split(',');
            if (chParams.Length != 2 || !int.TryParse(chParams[1].Trim(), out int nCh))
                return false;

            var param = _GetCanDesc.GetParameterFromCanDescription(nCh, IdeControl.MessagesContainer);
            Scintilla.CallTipShow(_TooltipPos, "CCC of " + param);
            return true;
        }

        /// <summary>
        /// Reads the mouse position again rather than using the event's position. A -1 result means
        /// the pointer is not close to any character.
        /// </summary>
        private void ScintillaOnDwellStart(object o, DwellEventArgs e)
        {
            var curPos = Control.MousePosition;
            var relativePos = Scintilla.PointToClient(curPos);
            _TooltipPos = Scintilla.CharPositionFromPointClose(relativePos.X, relativePos.Y);
            if (_TooltipPos == -1)
                return;

            string target = Scintilla.GetWordFromPosition(_TooltipPos);
            if (target.Length < 2)
                return;

            // Contains is a substring test on the space-joined lists, so a fragment of a keyword
            // also passes. A tooltip appears only when an autocomplete item has exactly this text.
            if (_FuncKeywords.Contains(target) || _FlowKeywords.Contains(target))
            {
                var item = IdeControl.AutoCompleteItems.FirstOrDefault(d => d.Text == target);
                if (item != null)
                    Scintilla.CallTipShow(_TooltipPos, item.ToolTipText);
                return;
            }

            // Keyword and PushParam/PopParam tips work outside debugging. Everything below needs a
            // live session.
            if (CheckPushPopParam(target))
                return;

            if (!InDebugSession)
                return;

            if (CheckDefinevarArr())
                return;

            // null means stop, because a tooltip was already shown. true means continue with the
            // resolved target. false means use the word as it stands, even when a macro tooltip
            // was just shown.
            var isDefine = CheckDefines(target, out var newTarget, out bool funcParam);
            if (isDefine == null)
                return;
            if (isDefine == true)
                target = newTarget;

            // The first character is the prefix passed as the first argument of each request, and
            // the rest is the mnemonic. Example: "AFoo" gives "A" and "Foo".
            var varName = target.Substring(0, 1);
            var mnemonic = target.Substring(1);
            var mnemonicNonArray = mnemonic;
            // A resolved define may already carry an index. It is removed for the lookup but kept
            // in the mnemonic that is sent.
            if (isDefine == true)
                mnemonicNonArray = _MH.RemoveArrayIndex(mnemonicNonArray);

            var md = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(mnemonicNonArray);
            if (md == null)
            {
                // For a define whose target is not a known mnemonic, the expanded text is shown
                // instead of a value.
                if (isDefine == true)
                    Scintilla.CallTipShow(_TooltipPos, target);
                return;
            }
            if (md.IsCommand)
                return;

            // The index is the text between the first '[' and the first ']' at or after the hover
            // position. It may itself be a define. Example: "Foo[IDX]" with IDX defined as 3
            // requests "Foo[3]". An index that is not an integer shows nothing.
            if (md.IsArray && isDefine == false)
            {
                var text = Scintilla.Text;
                int startIndex = text.IndexOf('[', _TooltipPos);
                int endIndex = text.IndexOf(']', _TooltipPos);
                if (startIndex < 0 || endIndex < startIndex)
                    return;
                var index = Scintilla.Text.Substring(startIndex + 1, endIndex - startIndex - 1);
                CheckDefines(index, out newTarget, out funcParam);
                if (!int.TryParse(newTarget, out int indexAsInt))
                    return;
                mnemonic = mnemonic + "[" + newTarget + "]";
            }

            // For an axis-prefixed name, when ChooseAxis is an array, the axis for the active
            // thread is fetched first and GotPAxis continues the chain. Without an array
            // ChooseAxis the value is requested directly.
            if (SyvaZoMessage.StartsWithPAxis(varName))
            {
                md = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ChooseAxis");
                if (md == null || !md.IsArray)
                {
                    _GetValue.SendMessage(varName, mnemonic);
                    return;
                }
                if (GetActiveThreadNum != null)
                {
                    _PMnemonic = mnemonic;
                    _GetPAxis.SendMessage("A", $"ChooseAxis[{GetActiveThreadNum()}]");
                    return;
                }
            }
            else
                _GetValue.SendMessage(varName, mnemonic);
        }

        /// <summary>
        /// Walks back over letters, digits and underscores to the word start, then forward to the
        /// line end, and returns that span.
        /// </summary>
        private string GetFullWordTillLineEnd()
        {
            string text = Scintilla.Text;
            int start = _TooltipPos;
            int end = _TooltipPos;
            for (; start >= 0 && (char.IsLetterOrDigit(text[start]) || text[start] == '_'); start--);
            for (; end < text.Length && (text[end] != '\r' && text[end] != '\n'); end++);
            return text.Substring(start + 1, end - start - 1);
        }

        /// <summary>
        /// Covers array words such as "Buf[2]" that a definevar maps to another target. When one
        /// matches, the mapped text is sent unchanged and GotHoverValue shows the reply.
        /// </summary>
        private bool CheckDefinevarArr()
        {
            string fullWord = GetFullWord();
            Match match = _DefvarRx.Match(fullWord);
            if (match.Success)
            {
                string arrName = match.Groups[0].Value.Replace(" ", "");
                string targetDefvarArr = IdeControl.CompRes.CheckDefinevarTarget(arrName, NameWithExt);
                if (!string.IsNullOrEmpty(targetDefvarArr))
                {
                    _GetValue.SendMessageAsIs(targetDefvarArr);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Like GetFullWordTillLineEnd, except that the forward walk stops at any character other
        /// than a letter, digit, underscore or bracket. Example: hovering in "Buf[2] = 1" gives
        /// "Buf[2]". When the hovered character is none of these, len is -1 and "" is returned.
        /// </summary>
        private string GetFullWord()
        {
            string text = Scintilla.Text;
            int start = _TooltipPos;
            int end = _TooltipPos;
            for (; start >= 0 && (char.IsLetterOrDigit(text[start]) || text[start] == '_'); start--);
            for (; end < text.Length && (
                char.IsLetterOrDigit(text[end]) || text[end] == '_' || text[end] == '[' || text[end] == ']') &&
                (text[end] != '\r' && text[end] != '\n'); end++);
            int len = end - start - 1;
            return len < 0 ? "" : text.Substring(start + 1, len);
        }
        
        /// <summary>
        /// Tries, in order, a define declared in this file, then a definevar target, then a
        /// parameter of the function containing the hovered line. newTarget starts as the input, so
        /// callers can read it on every path.
        /// </summary>
        private bool? CheckDefines(string target, out string newTarget, out bool funcParam)
        {
            newTarget = target;
            funcParam = false;

            // Names must match exactly; file names are compared ignoring case.
            var dd = IdeControl.CompRes.Defines.Find(d => d.Name == target && d.FileNameLow.Equals(NameWithExt, StringComparison.InvariantCultureIgnoreCase));
            if (dd != null)
            {
                if (dd.Target != null)
                {
                    newTarget = dd.Target;
                    return true;
                }
                // A define without a target is a macro: its lines are joined with "\n" and shown,
                // and false lets the caller carry on.
                string text = "";
                foreach (var line in dd.Macro)
                    text += line + "\n";
                text = text.TrimEnd('\n');
                Scintilla.CallTipShow(_TooltipPos, text);
                return false;
            }

            string targetDefvarArr = IdeControl.CompRes.CheckDefinevarTarget(target, NameWithExt);
            if (!string.IsNullOrEmpty(targetDefvarArr))
            {
                newTarget = targetDefvarArr;
                return true;
            }

            // check for prog args only if active
            if (GetActiveThreadNum != null && CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("ProgArg".ToLower()))
            {
                int nLine = Scintilla.LineFromPosition(_TooltipPos);
                var task = IdeControl.CompRes.Functions.FirstOrDefault(d => d.FuncLines.Contains(nLine));
                if (task != null && task.FuncParamToArg.ContainsKey(target))
                {
                    // The marked line must fall between the function's first and last lines. With
                    // no mark (-1) this test always fails.
                    if (_MarkedLine < task.FuncLines.First() || _MarkedLine > task.FuncLines.Last())
                    {
                        Scintilla.CallTipShow(_TooltipPos, "Program not within function scope..");
                        return null;
                    }
                    int progArgIndex = _MH.GetArrayIndex(task.FuncParamToArg[target]);
                    // Builds "AProgArg[t],i" from the active thread t and the argument index i,
                    // e.g. thread 2 and index 4 give "AProgArg[2],4", which the caller splits into
                    // "A" and "ProgArg[2],4".
                    newTarget = $"A{"ProgArg"}[{GetActiveThreadNum()}],{progArgIndex}";
                    funcParam = true;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Replies may arrive on another thread, so the tooltip is shown through Invoke on the
        /// editor's thread.
        /// </summary>
        private void GotHoverValue(object o, SyvaZoEventArgs e)
        {
            string tt = e.MsgSent + ": " + e.MsgReceived;
            Scintilla.Invoke(new MethodInvoker(() =>
            {
                Scintilla.CallTipShow(_TooltipPos, tt);
            }));
        }

        private void GotPAxis(object sender, SyvaZoEventArgs e)
        {
            if (e.IsError)
            {
                Scintilla.Invoke(new MethodInvoker(() =>
                {
                    Scintilla.CallTipShow(_TooltipPos, "Error getting dynamic value: " + e.MsgReceived);
                }));
                return;
            }

            // The reply is parsed as the axis number and converted to the prefix for the second
            // request, which carries the mnemonic saved in _PMnemonic.
            _GetPValue.SendMessage(NumbersHelper.ToAxisStr(int.Parse(e.MsgReceived)), _PMnemonic);
        }

        private void GotPValue(object o, SyvaZoEventArgs e)
        {
            // The "DYNAMIC:" prefix marks values reached through the axis chain.
            var tt = "DYNAMIC: " + e.MsgSent + ": " + e.MsgReceived;
            Scintilla.Invoke(new MethodInvoker(() =>
            {
                Scintilla.CallTipShow(_TooltipPos, tt);
            }));
        }

        private void ScintillaOnDwellEnd(object sender, DwellEventArgs e)
        {
            if (Scintilla.CallTipActive)
                Scintilla.CallTipCancel();
        }

        /// <summary>
        /// The C++ lexer supplies the coloring. StyleResetDefault and the font come first because
        /// StyleClearAll copies the default style to every style, which would overwrite colors set
        /// before it.
        /// </summary>
        private void ConfigureScintilla()
        {
            Scintilla.Lexer = Lexer.Cpp;
            Scintilla.StyleResetDefault();
            var font = Scintilla.Styles[Style.Default];
            font.Font = "Consolas";
            font.Size = 10;
            Scintilla.StyleClearAll();
            Scintilla.Styles[Style.Cpp.Default].ForeColor = Color.Silver;
            Scintilla.Styles[Style.Cpp.Comment].ForeColor = Color.FromArgb(0, 128, 0); // Green
            Scintilla.Styles[Style.Cpp.CommentLine].ForeColor = Color.FromArgb(0, 128, 0); // Green
            Scintilla.Styles[Style.Cpp.CommentLineDoc].ForeColor = Color.FromArgb(128, 128, 128); // Gray
            Scintilla.Styles[Style.Cpp.Number].ForeColor = Color.Olive;
            Scintilla.Styles[Style.Cpp.Word].ForeColor = Color.Blue;
            Scintilla.Styles[Style.Cpp.Word2].ForeColor = Color.Blue;
            Scintilla.Styles[Style.Cpp.String].ForeColor = Color.FromArgb(163, 21, 21); // Red
            Scintilla.Styles[Style.Cpp.Character].ForeColor = Color.FromArgb(163, 21, 21); // Red
            Scintilla.Styles[Style.Cpp.Verbatim].ForeColor = Color.FromArgb(163, 21, 21); // Red
            Scintilla.Styles[Style.Cpp.StringEol].BackColor = Color.Pink;
            Scintilla.Styles[Style.Cpp.Operator].ForeColor = Color.Purple;
            Scintilla.Styles[Style.Cpp.Preprocessor].ForeColor = Color.Maroon;

            Scintilla.SetKeywords(0, _FlowKeywords);
            Scintilla.SetKeywords(1, _FuncKeywords);

            Scintilla.TextChanged += ScintillaOnTextChanged;
            Scintilla.KeyDown += ScintillaOnKeyDown;
            Scintilla.KeyPress += ScintillaOnKeyPress;
            Scintilla.UpdateUI +=
                delegate (object sender, UpdateUIEventArgs args)
                {
                    NumOfSelectedChars = Scintilla.SelectionEnd - Scintilla.SelectionStart;
                };
            Scintilla.MarginClick += ScintillaOnMarginClick;
            Scintilla.InsertCheck += ScintillaOnInsertCheck;
            Scintilla.CharAdded += ScintillaOnCharAdded;
            Scintilla.ZoomChanged += ScintillaOnZoomChanged;
            Scintilla.DwellStart += ScintillaOnDwellStart;
            Scintilla.DwellEnd += ScintillaOnDwellEnd;
            // Hovering for 300 ms raises DwellStart, which starts the hover pipeline.
            Scintilla.MouseDwellTime = 300;

            var margin = Scintilla.Margins[_LineNumberMargin];
            margin.Type = MarginType.Number;

            // breakpoint margin
            margin = Scintilla.Margins[_BreakpointMargin];
            margin.Width = 16;
            // Sensitive makes clicks in this margin raise MarginClick, which toggles breakpoints.
            margin.Sensitive = true;
            margin.Type = MarginType.Symbol;
            margin.Mask = UInt32.MaxValue; // accept any marker
            margin.Cursor = MarginCursor.Arrow;

            // Breakpoint marker
            var marker = Scintilla.Markers[_BreakpointMarker];
            marker.Symbol = MarkerSymbol.Circle;
            marker.SetBackColor(Color.DarkRed);
            marker.SetForeColor(Color.Black);
            // A Background marker colors the whole line rather than drawing a symbol; MarkLine
            // uses it to highlight lines.
            Scintilla.Markers[_LineBgMarker].Symbol = MarkerSymbol.Background;

            Scintilla.ContextMenu = CreateContextMenu();
        }

        /// <summary>
        /// Sets each style used by the lexer one by one, because StyleClearAll is not run again.
        /// Pink on unterminated strings is replaced by the plain background after the first call.
        /// </summary>
        private void SetBackColor(bool isDebug)
        {
            var backColor = isDebug ? Color.AliceBlue : Color.White;
            Scintilla.Styles[Style.Default].BackColor = backColor;
            Scintilla.Styles[Style.Cpp.Default].BackColor = backColor;
            Scintilla.Styles[Style.Cpp.Identifier].BackColor = backColor;
            Scintilla.Styles[Style.Cpp.Comment].BackColor = backColor;
            Scintilla.Styles[Style.Cpp.CommentLine].BackColor = backColor;
            Scintilla.Styles[Style.Cpp.CommentLineDoc].BackColor = backColor;
            Scintilla.Styles[Style.Cpp.Number].BackColor = backColor;
            Scintilla.Styles[Style.Cpp.Word].BackColor = backColor;
            Scintilla.Styles[Style.Cpp.Word2].BackColor = backColor;
            Scintilla.Styles[Style.Cpp.String].BackColor = backColor;
            Scintilla.Styles[Style.Cpp.Character].BackColor = backColor;
            Scintilla.Styles[Style.Cpp.Verbatim].BackColor = backColor;
            Scintilla.Styles[Style.Cpp.StringEol].BackColor = backColor;
            Scintilla.Styles[Style.Cpp.Operator].BackColor = backColor;
            Scintilla.Styles[Style.Cpp.Preprocessor].BackColor = backColor;
        }

        /// <summary>
        /// Scintilla.Zoom is a point offset; it is shown as 8% per step below zero and 10% per step
        /// above. Example: -2 gives 84%, 3 gives 130%.
        /// </summary>
        private void ScintillaOnZoomChanged(object o, EventArgs eventArgs)
        {
            var basePercentage = 100;
            if (Scintilla.Zoom < 0)
                basePercentage += Scintilla.Zoom * 8;
            else if (Scintilla.Zoom > 0)
                basePercentage += Scintilla.Zoom * 10;
            Zoom = $"{basePercentage}%";
            SetLineMarginWidth();
        }

        private void ScintillaOnTextChanged(object sender, EventArgs e)
        {
            var line = Scintilla.Lines[Scintilla.CurrentLine];
            int commentStart = line.Text.IndexOf("//", StringComparison.InvariantCulture);
            // Autocomplete is turned off when the caret is past a "//" on its line. Example: in "x
            // = 1 // note" with the caret after "note", the flag becomes true.
            DisableAutocomplete = commentStart >= 0 && line.Position + commentStart < Scintilla.CurrentPosition;
            // The margin width is refreshed even for ignored changes; only the modified flag and
            // the event are suppressed.
            SetLineMarginWidth();
            if (_IgnoreTextChange)
                return;
            IsModified = true;
            FileModifiedEvent?.Invoke();
        }

        private void ScintillaOnKeyPress(object sender, KeyPressEventArgs e)
        {
            // Ctrl+letter arrives as a control character, which Scintilla would otherwise insert;
            // marking it handled drops it.
            if (Control.ModifierKeys.HasFlag(Keys.Control) && char.IsControl(e.KeyChar))
                e.Handled = true;
        }

        /// <summary>
        /// Navigation keys that stay allowed with Ctrl and with Ctrl+Shift, for word moves and
        /// selection.
        /// </summary>
        private static readonly HashSet<Keys> _ControlKeys = new HashSet<Keys>
        {
            Keys.Home, Keys.End, Keys.Prior, Keys.Next, Keys.Left, Keys.Right, Keys.Up, Keys.Down
        };

        private void ScintillaOnKeyDown(object s, KeyEventArgs e)
        {
            // Every Shift+Alt combination is swallowed before any other handling.
            if (e.Shift && e.Alt)
            {
                e.SuppressKeyPress = true;
                return;
            }

            // Function keys go to the host, except F9, which toggles a breakpoint here.
            switch (e.KeyCode)
            {
                case Keys.F1:
                case Keys.F2:
                case Keys.F3:
                case Keys.F4:
                case Keys.F5:
                case Keys.F6:
                case Keys.F7:
                case Keys.F8:
                case Keys.F10:
                case Keys.F11:
                case Keys.F12:
                    e.Handled = true;
                    ShortcutPressedEvent?.Invoke(e.KeyCode);
                    return;
                case Keys.F9:
                    e.Handled = true;
                    ToggleBP_AtLine(Scintilla.Lines[Scintilla.CurrentLine]);
                    return;
            }

            // Below this point only Ctrl combinations without Alt are handled.
            if (!e.Control || e.Alt)
                return;

            switch (e.KeyCode)
            {
                case Keys.Tab:
                    e.Handled = true;
                    if (e.Shift)
                        RequestPrevTab?.Invoke();
                    else
                        RequestNextTab?.Invoke();
                    return;
                case Keys.S:
                    e.Handled = true;
                    if (e.Shift)
                        RequestSaveAll?.Invoke();
                    else
                        RequestSave?.Invoke();
                    return;
                case Keys.F:
                    e.Handled = true;
                    ShowFindDlg();
                    return;
                case Keys.K:
                    e.Handled = true;
                    OnComment(null, null);
                    return;
                case Keys.U:
                    e.Handled = true;
                    OnUncomment(null, null);
                    return;
                case Keys.L:
                    e.Handled = true;
                    RequestOpenLowLevel?.Invoke();
                    return;
            }

            var isControlKey = _ControlKeys.Contains(e.KeyCode);

            // prevent non-control with shift
            if (e.Shift && !isControlKey)
            {
                e.Handled = true;
                return;
            }

            // allow control keys and keys used for copy/paste (C,X,V), select all (A) and undo_redo (Z,Y)
            if (isControlKey || (e.KeyCode == Keys.C || e.KeyCode == Keys.X || e.KeyCode == Keys.V || e.KeyCode == Keys.A || e.KeyCode == Keys.Z || e.KeyCode == Keys.Y))
                return;

            // Any Ctrl combination not listed above is marked handled.
            e.Handled = true;
        }

        /// <summary>
        /// Clicks in the line-number margin are ignored.
        /// </summary>
        private void ScintillaOnMarginClick(object s, MarginClickEventArgs e)
        {
            if (e.Margin == _BreakpointMargin)
                ToggleBP_AtLine(Scintilla.Lines[Scintilla.LineFromPosition(e.Position)]);
        }

        /// <summary>
        /// MarkerGet returns a bit mask with bit n set for marker n, so breakpoint marker 2 is bit
        /// value 4.
        /// </summary>
        private void ToggleBP_AtLine(Line line)
        {
            // Toggle
            var markers = line.MarkerGet();
            if ((markers & (1 << _BreakpointMarker)) > 0)
            {
                line.MarkerDelete(_BreakpointMarker);
                BP_HighLevelLines_List.Remove(line.Index);
                BP_ModifiedEvent?.Invoke();
                return;
            }

            // Removal above is always allowed, but adding needs a file that is not external and an
            // IsCanSetBP_AtLine callback that returns true.
            if (IsExternal || IsCanSetBP_AtLine?.Invoke(line.Index) != true)
                return;

            line.MarkerAdd(_BreakpointMarker);
            BP_HighLevelLines_List.Add(line.Index);
            BP_ModifiedEvent?.Invoke();
        }

        private void SetLineMarginWidth()
        {
            // Digit count of the line total, e.g. 950 lines gives 3. The width is recomputed only
            // when this or the zoom changes.
            var maxLineNumberCharLength = Scintilla.Lines.Count.ToString().Length;
            if (maxLineNumberCharLength == _MaxLineNumberCharLength && _PrevZoom == Scintilla.Zoom)
                return;

            // Calculate the width required to display the last line number and include some padding for good measure
            var width = Scintilla.TextWidth(Style.LineNumber, new string('9', maxLineNumberCharLength + 1));
            // For zoom above 1 the width is scaled by 1 + zoom/100, e.g. zoom 5 multiplies it by
            // 1.05.
            if (Scintilla.Zoom > 1)
                width = (int)Math.Round(width * (1 + Scintilla.Zoom / 100.0));

            Scintilla.Margins[_LineNumberMargin].Width = width + 2;
            _MaxLineNumberCharLength = maxLineNumberCharLength;
            _PrevZoom = Scintilla.Zoom;
        }

        private ContextMenu CreateContextMenu()
        {
            var menu = new ContextMenu();

            var mnu = new MenuItem { Text = "Comment line(s) (Ctrl+K)" };
            menu.MenuItems.Add(mnu);
            mnu.Click += OnComment;

            mnu = new MenuItem { Text = "Uncomment line(s) (Ctrl+U)" };
            mnu.Click += OnUncomment;
            menu.MenuItems.Add(mnu);

            menu.MenuItems.Add("-");

            // The watch items start disabled; the InDebugSession setter enables them.
            for (int i = 0; i < IdeControl.NumOfWatchWnds; i++)
            {
                mnu = new MenuItem { Text = $"Add to Watch {i + 1}", Enabled = false };
                // i will be incremented before called, so copy index
                int tmp = i;
                mnu.Click += (s, e) => OnAddToWatch(tmp);
                _AddToWatch.Add(mnu);
                menu.MenuItems.Add(mnu);
            }

            menu.MenuItems.Add("-");

            mnu = new MenuItem { Text = "Insert Snippet..." };
            AddSubItem(mnu, "while");
            AddSubItem(mnu, "for");
            AddSubItem(mnu, "switch");
            AddSubItem(mnu, "if");
            AddSubItem(mnu, "task");
            AddSubItem(mnu, "function");
            AddSubItem(mnu, EventFunc);
            menu.MenuItems.Add(mnu);

            // Built-in function items insert "name()" at the caret instead of a block.
            mnu = new MenuItem { Text = "Insert built-in function..." };
            foreach (var kw in Consts.FuncKeywords)
                AddSubItem(mnu, kw, false);
            menu.MenuItems.Add(mnu);
            return menu;
        }

        private void AddSubItem(MenuItem parent, string snippet, bool isBlock = true)
        {
            var mnu = new MenuItem { Text = isBlock ? $"'{snippet}' block" : snippet };
            mnu.Click += (s, e) => InsertSnippetClicked(snippet);
            parent.MenuItems.Add(mnu);
        }

        /// <summary>
        /// Block snippets (while, for, switch, if) and built-in calls need depth above zero; task
        /// and function definitions need depth zero. Otherwise a dialog names the required scope
        /// and nothing is inserted.
        /// </summary>
        private void InsertSnippetClicked(string snippet)
        {
            int n = GetNTabsUntilCurrLine();
            string chkLevel = "";
            List<string> text = new List<string>();
            string singleText = null;
            switch (snippet)
            {
                case "while":
                    text.Add(snippet + "()");
                    text.Add("end");
                    chkLevel = n > 0 ? "" : "inside";
                    break;

                case "for":
                    text.Add(snippet + "( ; ; )");
                    text.Add("end");
                    chkLevel = n > 0 ? "" : "inside";
                    break;

                case "switch":
                    text.Add(snippet + "()");
                    text.Add("\tcase 1");
                    text.Add("\t\tbreak");
                    text.Add("\tdefault");
                    text.Add("\t\tbreak");
                    text.Add("end");
                    chkLevel = n > 0 ? "" : "inside";
                    break;

                case "if":
                    text.Add(snippet + "()");
                    text.Add("else");
                    text.Add("end");
                    chkLevel = n > 0 ? "" : "inside";
                    break;

                case "task":
                    text.Add("task: MyTask");
                    text.Add("endoftask");
                    chkLevel = n == 0 ? "" : "outside of";
                    break;

                case "function":
                    text.Add("function: Out1 = MyFunc(In1)");
                    text.Add("endoffunc");
                    chkLevel = n == 0 ? "" : "outside of";
                    break;

                case EventFunc:
                    text.Add("function: MyFunc() [Event#<event_number>]");
                    text.Add("endoffunc");
                    chkLevel = n == 0 ? "" : "outside of";
                    break;

                default:
                    singleText = snippet + "()";
                    chkLevel = n > 0 ? "" : "inside";
                    break;
            }

            if (!string.IsNullOrEmpty(chkLevel))
            {
                ModalDialogHandler.Instance.Show("IDE+", $"Snippet allowed only {chkLevel} task/function scope");
                return;
            }
            if (!string.IsNullOrEmpty(singleText))
            {
                Scintilla.InsertText(Scintilla.CurrentPosition, singleText);
                return;
            }

            // Each snippet line gets n tabs and "\n", and the block goes at the end of the caret
            // line, past its line break (a last line without one gets a break first). Example:
            // depth 2 turns "if()", "else", "end" into
            // "\t\tif()\n\t\telse\n\t\tend\n".
            string builtText = "";
            foreach (var line in text)
                builtText += new string('\t', n) + line + "\n";
            var currLine = Scintilla.Lines[Scintilla.CurrentLine];
            if (!currLine.Text.EndsWith("\n"))
                builtText = "\n" + builtText;
            Scintilla.InsertText(currLine.EndPosition, builtText);
        }

        /// <summary>
        /// Uses the caret position, not the hover position, and needs a word of at least two
        /// characters.
        /// </summary>
        private void OnAddToWatch(int watchIndex)
        {
            if (RequestAddToWatch == null)
                return;
            int ch = Scintilla.CurrentPosition;
            string target = Scintilla.GetWordFromPosition(ch);
            if (target.Length < 2)
                return;

            // array?
            string text = Scintilla.Text;
            int arr1 = -1;
            int arr2 = -1;
            int brackets = 0;
            // Scans from the caret to a space or line end. It keeps the first '[' and the ']' that
            // brings nesting back to zero, so "Buf[Idx[1]]" keeps "[Idx[1]]" while "Buf [1]" keeps
            // only "Buf".
            for (; ch < text.Length && text[ch] != ' ' && (text[ch] != '\r' && text[ch] != '\n'); ch++)
            {
                if (text[ch] == '[')
                {
                    brackets++;
                    if (arr1 == -1)
                        arr1 = ch;
                }
                if (text[ch] == ']')
                {
                    brackets--;
                    if (brackets == 0)
                        arr2 = ch;
                }
            }
            if (arr1 > 0 && arr2 > 0)
                target += text.Substring(arr1, arr2 - arr1 + 1);
            // The lowercased file name is appended after a comma.
            RequestAddToWatch(target + "," + NameWithExt.ToLower(), watchIndex);
        }
        #region UI Binding
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion UI Binding
    }
}
