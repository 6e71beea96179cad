// Stand-in for the ScintillaNET_FindReplaceDialog add-on: a small find window that selects the next
// match (case-insensitive, wrapping) in its Scintilla. A stand-in written for this project.
using System;
using System.Drawing;
using System.Windows.Forms;
using ScintillaNET;

namespace ScintillaNET_FindReplaceDialog
{
    public class FindReplace
    {
        private readonly Scintilla _Scintilla;
        private Form _Window;
        private TextBox _What;

        public FindReplace(Scintilla scintilla)
        {
            _Scintilla = scintilla;
        }

        /// <summary>
        /// The add-on's dialog also offers replacing and match-case, whole-word and
        /// regular-expression options; this window has only a search box and a Find Next button.
        /// </summary>
        public void ShowFind()
        {
            if (_Window == null || _Window.IsDisposed)
            {
                _What = new TextBox { Location = new Point(8, 10), Width = 220 };
                var next = new Button { Text = "Find Next", Location = new Point(236, 8), Width = 80 };
                next.Click += (s, e) => FindNext();
                _Window = new Form
                {
                    Text = "Find", ClientSize = new Size(324, 40), FormBorderStyle = FormBorderStyle.FixedToolWindow,
                    StartPosition = FormStartPosition.CenterParent, AcceptButton = next, ShowInTaskbar = false
                };
                _Window.Controls.Add(_What);
                _Window.Controls.Add(next);
            }
            if (_Scintilla.SelectionLength > 0) _What.Text = _Scintilla.SelectedText;
            _Window.Show(_Scintilla.FindForm());
            _What.Focus();
        }

        private void FindNext()
        {
            string what = _What.Text;
            if (what.Length == 0) return;
            string text = _Scintilla.Text;
            int from = Math.Min(text.Length, _Scintilla.SelectionStart + _Scintilla.SelectionLength);
            int at = text.IndexOf(what, from, StringComparison.InvariantCultureIgnoreCase);
            if (at < 0) at = text.IndexOf(what, StringComparison.InvariantCultureIgnoreCase);
            if (at < 0) return;
            _Scintilla.Select(at, what.Length);
            _Scintilla.ScrollToCaret();
        }
    }
}
