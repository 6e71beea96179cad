// Stand-in for the AutocompleteMenu add-on for ScintillaNET (namespace AutocompleteMenuNS): after
// typing pauses, the items that accept the word before the caret are offered in a drop-down; the
// chosen one replaces the word. A stand-in written for this project.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ScintillaNET;

namespace AutocompleteMenuNS
{
    public enum CompareResult { Hidden, Visible, VisibleAndSelected }

    public class AutocompleteItem
    {
        public AutocompleteItem(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
        public int ImageIndex { get; set; } = -1;
        public string ToolTipText { get; set; }
        public string ToolTipTitle { get; set; }

        public virtual CompareResult Compare(string fragmentText)
        {
            if (Text.StartsWith(fragmentText, StringComparison.InvariantCultureIgnoreCase))
                return fragmentText.Length == Text.Length ? CompareResult.VisibleAndSelected : CompareResult.Visible;
            return CompareResult.Hidden;
        }

        public virtual string GetTextForReplace() => Text;

        public override string ToString() => Text;
    }

    /// <summary>
    /// The editor an AutocompleteMenu works on.
    /// </summary>
    public interface ITextBoxWrapper
    {
        Control TargetControl { get; }
    }

    public class ScintillaWrapper : ITextBoxWrapper
    {
        public ScintillaWrapper(Scintilla target)
        {
            Target = target;
        }

        public Scintilla Target { get; }
        public Control TargetControl => Target;
    }

    public class AutocompleteMenu
    {
        private readonly Timer _Timer = new Timer();
        private readonly ContextMenuStrip _Menu = new ContextMenuStrip { ShowItemToolTips = true };
        private List<AutocompleteItem> _Items = new List<AutocompleteItem>();
        private ScintillaWrapper _Wrapper;

        public AutocompleteMenu()
        {
            _Timer.Tick += (s, e) => { _Timer.Stop(); ShowMenu(); };
        }

        /// <summary>
        /// AllowsTabKey and ToolTipDuration are stored but never read, so Tab picks no item; the
        /// add-on lets Tab choose the selected item when AllowsTabKey is set.
        /// </summary>
        public bool AllowsTabKey { get; set; }
        public int ToolTipDuration { get; set; } = 3000;
        public int MinFragmentLength { get; set; } = 2;

        public int AppearInterval
        {
            get => _Timer.Interval;
            set => _Timer.Interval = Math.Max(1, value);
        }

        public ITextBoxWrapper TargetControlWrapper
        {
            get => _Wrapper;
            set
            {
                if (_Wrapper != null) _Wrapper.Target.KeyPress -= OnKeyPress;
                // Any wrapper other than ScintillaWrapper becomes null, so the menu then listens
                // to no editor, whereas the add-on also works with its other editor wrappers.
                _Wrapper = value as ScintillaWrapper;
                if (_Wrapper != null) _Wrapper.Target.KeyPress += OnKeyPress;
            }
        }

        public void SetAutocompleteItems(IEnumerable<AutocompleteItem> items) => _Items = items.ToList();

        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            _Timer.Stop();
            if (char.IsLetterOrDigit(e.KeyChar) || e.KeyChar == '_') _Timer.Start();
        }

        private int FragmentStart(Scintilla s)
        {
            int start = s.SelectionStart;
            while (start > 0 && (char.IsLetterOrDigit(s.Text[start - 1]) || s.Text[start - 1] == '_')) start--;
            return start;
        }

        private void ShowMenu()
        {
            Scintilla s = _Wrapper?.Target;
            if (s == null || s.SelectionLength > 0) return;
            int start = FragmentStart(s);
            string fragment = s.Text.Substring(start, s.SelectionStart - start);
            if (fragment.Length < MinFragmentLength) return;
            var shown = _Items.Select(i => (Item: i, Result: i.Compare(fragment))).Where(r => r.Result != CompareResult.Hidden)
                .OrderByDescending(r => r.Result == CompareResult.VisibleAndSelected).ToList();
            if (shown.Count == 0) return;
            _Menu.Items.Clear();
            foreach (var r in shown.Take(50))
            {
                var mi = new ToolStripMenuItem(r.Item.Text) { ToolTipText = string.Join("\n", new[] { r.Item.ToolTipTitle, r.Item.ToolTipText }.Where(t => !string.IsNullOrEmpty(t))) };
                AutocompleteItem item = r.Item;
                mi.Click += (o, e) =>
                {
                    int from = FragmentStart(s);
                    s.Select(from, s.SelectionStart - from);
                    s.SelectedText = item.GetTextForReplace();
                };
                _Menu.Items.Add(mi);
            }
            Point p = s.GetPositionFromCharIndex(Math.Max(0, s.SelectionStart - 1));
            _Menu.Show(s, new Point(p.X, p.Y + s.Font.Height));
        }
    }
}
