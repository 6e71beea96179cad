/*
 * Highlights draw-variable tokens in each rendered line of the C editor: an underscore, one of the
 * four names from ExpressionAnalysisHelper, then a positive number. Match positions are relative
 * to the line text and are shifted by the line's document offset before ChangeLinePart recolours
 * them.
 */
using System;
using System.Text.RegularExpressions;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Rendering;
using System.Windows.Media;

namespace DrawControl.BlockDialogWindows
{
    internal sealed class CEditorDrawVarColorizer : DocumentColorizingTransformer
    {
        private readonly TextEditor _Editor;
        private readonly Brush _Brush;

        public CEditorDrawVarColorizer(TextEditor editor, Brush brush = null)
        {
            _Editor = editor;
            _Brush = brush ?? Brushes.Red;
        }

        protected override void ColorizeLine(ICSharpCode.AvalonEdit.Document.DocumentLine line)
        {
            if (_Editor.Document == null) 
                return;

            string text = _Editor.Document.GetText(line);

            foreach (Match m in Rx.Matches(text))
            {
                int start = line.Offset + m.Index;
                int end = start + m.Length;

                ChangeLinePart(start, end, el =>
                    el.TextRunProperties.SetForegroundBrush(_Brush));
            }
        }

        /// <summary>
        /// The word boundaries reject tokens joined to other word characters, such as a letter
        /// before the underscore or after the number. The number must start with 1 to 9, so
        /// suffixes like 0 or 05 never match.
        /// </summary>
        private static readonly Regex Rx = new Regex(
            @"\b_(?:" + ExpressionAnalysisHelper.InputStr + "|" + ExpressionAnalysisHelper.OutputStr + "|" + ExpressionAnalysisHelper.ParamStr + "|" + ExpressionAnalysisHelper.MemoryStr + @")([1-9]\d*)\b",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);
    }
}
