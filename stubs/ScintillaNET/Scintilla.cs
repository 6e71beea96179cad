// Stand-in for the ScintillaNET editor control: a multi-line WinForms TextBox that holds the text,
// lines, selection, target range, styles, margins and markers the project reads and writes, and
// raises the editor events it can observe. A stand-in written for this project: there is no native
// lexer, so styles only set the font and colours of the whole text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ScintillaNET
{
    public enum Lexer { Null, Cpp }
    public enum MarginType { Symbol, Number }
    public enum MarginCursor { Arrow, ReverseArrow }
    public enum MarkerSymbol { Circle, RoundRect, Arrow, SmallRect, ShortArrow, Empty, Background }

    public class Style
    {
        public const int Default = 32;
        public const int LineNumber = 33;

        public static class Cpp
        {
            public const int Default = 0, Comment = 1, CommentLine = 2, CommentLineDoc = 3, Number = 4, Word = 5, String = 6,
                Character = 7, Uuid = 8, Preprocessor = 9, Operator = 10, Identifier = 11, StringEol = 12, Verbatim = 13, Word2 = 16;
        }

        public string Font = "Consolas";
        public int Size = 10;
        public Color ForeColor = Color.Black;
        public Color BackColor = Color.White;

        internal void CopyFrom(Style s)
        {
            Font = s.Font;
            Size = s.Size;
            ForeColor = s.ForeColor;
            BackColor = s.BackColor;
        }
    }

    public class Margin
    {
        public MarginType Type = MarginType.Symbol;
        public int Width;
        public bool Sensitive;
        public uint Mask;
        public MarginCursor Cursor = MarginCursor.ReverseArrow;
    }

    public class Marker
    {
        public MarkerSymbol Symbol = MarkerSymbol.Circle;
        public Color BackColor { get; private set; } = Color.White;
        public Color ForeColor { get; private set; } = Color.Black;

        public void SetBackColor(Color c) => BackColor = c;
        public void SetForeColor(Color c) => ForeColor = c;
    }

    /// <summary>
    /// One line of the text; Text includes its line break.
    /// </summary>
    public class Line
    {
        private readonly Scintilla _Owner;

        internal Line(Scintilla owner, int index, int position, string text)
        {
            _Owner = owner;
            Index = index;
            Position = position;
            Text = text;
        }

        public int Index { get; }
        public int Position { get; }
        public string Text { get; }
        public int EndPosition => Position + Text.Length;

        public uint MarkerGet() => _Owner.LineMarkers.TryGetValue(Index, out uint m) ? m : 0;

        public void MarkerAdd(int marker) => _Owner.LineMarkers[Index] = MarkerGet() | (1u << marker);

        public void MarkerDelete(int marker)
        {
            if (marker < 0) _Owner.LineMarkers.Remove(Index);
            else _Owner.LineMarkers[Index] = MarkerGet() & ~(1u << marker);
        }
    }

    public class LineCollection : IEnumerable<Line>
    {
        private readonly Scintilla _Owner;

        internal LineCollection(Scintilla owner)
        {
            _Owner = owner;
        }

        private List<Line> All()
        {
            var lines = new List<Line>();
            string text = _Owner.Text;
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] != '\n') continue;
                lines.Add(new Line(_Owner, lines.Count, start, text.Substring(start, i + 1 - start)));
                start = i + 1;
            }
            lines.Add(new Line(_Owner, lines.Count, start, text.Substring(start)));
            return lines;
        }

        public int Count => All().Count;
        public Line this[int index] => All()[index];
        public IEnumerator<Line> GetEnumerator() => All().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class IndexedCollection<T> where T : new()
    {
        private readonly Dictionary<int, T> _Items = new Dictionary<int, T>();

        public T this[int index]
        {
            get
            {
                if (!_Items.TryGetValue(index, out T item)) _Items[index] = item = new T();
                return item;
            }
        }

        internal IEnumerable<KeyValuePair<int, T>> Items => _Items;
    }

    public class UpdateUIEventArgs : EventArgs
    {
    }

    public class MarginClickEventArgs : EventArgs
    {
        public MarginClickEventArgs(int margin, int position)
        {
            Margin = margin;
            Position = position;
        }

        public int Margin { get; }
        public int Position { get; }
    }

    public class InsertCheckEventArgs : EventArgs
    {
        public InsertCheckEventArgs(int position, string text)
        {
            Position = position;
            Text = text;
        }

        public int Position { get; }
        /// <summary>
        /// The text about to be inserted; a handler may change it.
        /// </summary>
        public string Text { get; set; }
    }

    public class CharAddedEventArgs : EventArgs
    {
        public CharAddedEventArgs(int ch)
        {
            Char = ch;
        }

        public int Char { get; }
    }

    public class DwellEventArgs : EventArgs
    {
        public DwellEventArgs(int position, int x, int y)
        {
            Position = position;
            X = x;
            Y = y;
        }

        public int Position { get; }
        public int X { get; }
        public int Y { get; }
    }

    public class Scintilla : TextBox
    {
        internal readonly Dictionary<int, uint> LineMarkers = new Dictionary<int, uint>();
        private readonly Dictionary<int, string> _Keywords = new Dictionary<int, string>();
        private readonly ToolTip _CallTip = new ToolTip();
        /// <summary>
        /// The timer starts at the WinForms default of 100 ms, so dwell events come without
        /// MouseDwellTime being set, whereas ScintillaNET sends none until a dwell time is set.
        /// </summary>
        private readonly Timer _DwellTimer = new Timer();
        private Point _MousePos;
        private bool _Dwelling;
        private int _Zoom;
        private char? _TypedChar;

        /// <summary>
        /// Raised here only after a key or mouse button is released, whereas ScintillaNET raises it
        /// whenever the text, styling, selection or scroll position changes, including changes made
        /// from code.
        /// </summary>
        public event EventHandler<UpdateUIEventArgs> UpdateUI;
        /// <summary>
        /// Never raised in this stub, where no margin is drawn; ScintillaNET raises it when a
        /// margin marked Sensitive is clicked.
        /// </summary>
        public event EventHandler<MarginClickEventArgs> MarginClick;
        /// <summary>
        /// Raised here only for the Enter key, unlike ScintillaNET, which raises it before every
        /// insertion, whether typed, pasted or made from code.
        /// </summary>
        public event EventHandler<InsertCheckEventArgs> InsertCheck;
        public event EventHandler<CharAddedEventArgs> CharAdded;
        public event EventHandler<EventArgs> ZoomChanged;
        public event EventHandler<DwellEventArgs> DwellStart;
        public event EventHandler<DwellEventArgs> DwellEnd;

        public Scintilla()
        {
            Multiline = true;
            AcceptsTab = true;
            AcceptsReturn = true;
            WordWrap = false;
            ScrollBars = ScrollBars.Both;
            Lines = new LineCollection(this);
            _DwellTimer.Tick += (s, e) =>
            {
                _DwellTimer.Stop();
                _Dwelling = true;
                DwellStart?.Invoke(this, new DwellEventArgs(CharPositionFromPointClose(_MousePos.X, _MousePos.Y), _MousePos.X, _MousePos.Y));
            };
        }

        public new LineCollection Lines { get; }
        public IndexedCollection<Style> Styles { get; } = new IndexedCollection<Style>();
        public IndexedCollection<Margin> Margins { get; } = new IndexedCollection<Margin>();
        public IndexedCollection<Marker> Markers { get; } = new IndexedCollection<Marker>();
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Lexer Lexer { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ScrollWidthTracking { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ScrollWidth { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TargetStart { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TargetEnd { get; set; }
        public bool CallTipActive { get; private set; }

        /// <summary>
        /// Milliseconds the mouse must rest before DwellStart.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MouseDwellTime
        {
            get => _DwellTimer.Interval;
            set => _DwellTimer.Interval = Math.Max(1, value);
        }

        /// <summary>
        /// Points added to every font size.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Zoom
        {
            get => _Zoom;
            set
            {
                if (_Zoom == value) return;
                _Zoom = value;
                ApplyDefaultStyle();
                ZoomChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int SelectionEnd => SelectionStart + SelectionLength;
        /// <summary>
        /// Always the start of the selection here, because a TextBox does not say which end holds
        /// the caret; in ScintillaNET it is the caret, which is the end of a selection made
        /// forwards.
        /// </summary>
        public int CurrentPosition => SelectionStart;
        public int CurrentLine => LineFromPosition(SelectionStart);

        public int LineFromPosition(int position) => Text.Take(Math.Max(0, Math.Min(position, Text.Length))).Count(c => c == '\n');

        /// <summary>
        /// The lists are stored but nothing reads them, so no keyword is coloured, unlike
        /// ScintillaNET, where the lexer styles the listed words.
        /// </summary>
        public void SetKeywords(int set, string keywords) => _Keywords[set] = keywords;

        public void StyleResetDefault() => Styles[Style.Default].CopyFrom(new Style());

        /// <summary>
        /// Copies the default style to every style in use and applies it to the text.
        /// </summary>
        public void StyleClearAll()
        {
            // Only styles already fetched through Styles get the default; a style first read later
            // starts as a new Style, whereas ScintillaNET resets every style to the default.
            foreach (var kv in Styles.Items.Where(kv => kv.Key != Style.Default)) kv.Value.CopyFrom(Styles[Style.Default]);
            ApplyDefaultStyle();
        }

        private void ApplyDefaultStyle()
        {
            Style s = Styles[Style.Default];
            Font = new Font(s.Font, Math.Max(2, s.Size + _Zoom));
            ForeColor = s.ForeColor;
            BackColor = s.BackColor;
        }

        public int TextWidth(int style, string text)
        {
            Style s = Styles[style];
            using (var f = new Font(s.Font, Math.Max(2, s.Size + _Zoom)))
                return TextRenderer.MeasureText(text, f).Width;
        }

        public void InsertText(int position, string text)
        {
            // Selecting and then replacing leaves the caret after the new text; ScintillaNET's
            // InsertText, DeleteRange and ReplaceTarget change the text without moving the
            // selection onto it.
            Select(position < 0 ? SelectionStart : position, 0);
            SelectedText = text;
        }

        public void DeleteRange(int position, int length)
        {
            Select(position, length);
            SelectedText = "";
        }

        public int ReplaceTarget(string text)
        {
            Select(TargetStart, TargetEnd - TargetStart);
            SelectedText = text ?? "";
            TargetEnd = TargetStart + (text ?? "").Length;
            return (text ?? "").Length;
        }

        public void GotoPosition(int position)
        {
            Select(position, 0);
            ScrollToCaret();
        }

        public void EmptyUndoBuffer() => ClearUndo();

        /// <summary>
        /// The text box keeps one undo step, and undoing it again redoes it.
        /// </summary>
        public void Redo()
        {
            if (CanUndo) Undo();
        }

        public string GetWordFromPosition(int position)
        {
            string t = Text;
            if (position < 0 || position > t.Length) return "";
            int s = position, e = position;
            while (s > 0 && IsWordChar(t[s - 1])) s--;
            while (e < t.Length && IsWordChar(t[e])) e++;
            return t.Substring(s, e - s);
        }

        private static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_';

        /// <summary>
        /// The character at a client point, or -1 when none is within a line height of it.
        /// </summary>
        public int CharPositionFromPointClose(int x, int y)
        {
            if (Text.Length == 0) return -1;
            int pos = GetCharIndexFromPosition(new Point(x, y));
            Point p = GetPositionFromCharIndex(pos);
            return Math.Abs(p.X - x) <= Font.Height && Math.Abs(p.Y - y) <= Font.Height ? pos : -1;
        }

        public void CallTipShow(int position, string definition)
        {
            Point p = GetPositionFromCharIndex(Math.Max(0, Math.Min(position, Math.Max(0, Text.Length - 1))));
            _CallTip.Show(definition, this, p.X, p.Y + Font.Height);
            CallTipActive = true;
        }

        public void CallTipCancel()
        {
            _CallTip.Hide(this);
            CallTipActive = false;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r' && !ReadOnly)
            {
                // Enter: the inserted text may be changed by InsertCheck handlers.
                var args = new InsertCheckEventArgs(SelectionStart, "\r\n");
                InsertCheck?.Invoke(this, args);
                SelectedText = args.Text;
                e.Handled = true;
                CharAdded?.Invoke(this, new CharAddedEventArgs('\n'));
                return;
            }
            base.OnKeyPress(e);
            if (!e.Handled && !char.IsControl(e.KeyChar) && !ReadOnly)
                _TypedChar = e.KeyChar;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (_TypedChar is char c)
            {
                _TypedChar = null;
                CharAdded?.Invoke(this, new CharAddedEventArgs(c));
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            UpdateUI?.Invoke(this, new UpdateUIEventArgs());
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);
            UpdateUI?.Invoke(this, new UpdateUIEventArgs());
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Location == _MousePos) return;
            _MousePos = e.Location;
            if (_Dwelling)
            {
                _Dwelling = false;
                DwellEnd?.Invoke(this, new DwellEventArgs(-1, e.X, e.Y));
            }
            _DwellTimer.Stop();
            _DwellTimer.Start();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (ModifierKeys.HasFlag(Keys.Control)) Zoom += Math.Sign(e.Delta);
            else base.OnMouseWheel(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _DwellTimer.Dispose();
                _CallTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
