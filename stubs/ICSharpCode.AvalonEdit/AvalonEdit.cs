// Stand-in for the AvalonEdit text editor (assembly ICSharpCode.AvalonEdit), written for this
// project from its callers: TextEditor is a WPF control that edits a TextDocument through a plain
// TextBox. Line transformers and highlighting definitions are kept but not rendered; indentation
// strategies are held, not applied.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Indentation;
using ICSharpCode.AvalonEdit.Rendering;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]

namespace ICSharpCode.AvalonEdit
{
    public class TextEditorOptions
    {
        public int IndentationSize { get; set; } = 4;
        public bool ConvertTabsToSpaces { get; set; }
    }

    public class TextEditor : ContentControl
    {
        /// <summary>
        /// Editing, caret and selection all live in this plain TextBox, unlike AvalonEdit, which
        /// draws the text itself through its TextArea and TextView; highlighting, colorizers and
        /// indentation therefore never show here.
        /// </summary>
        private readonly TextBox _Box = new TextBox { AcceptsReturn = true, AcceptsTab = true, FontFamily = new FontFamily("Consolas"),
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        private bool _Syncing;

        public TextEditor()
        {
            Document = new TextDocument();
            TextArea = new TextArea(this);
            Content = _Box;
            _Box.TextChanged += (s, e) =>
            {
                if (_Syncing) return;
                _Syncing = true;
                Document.Text = _Box.Text;
                _Syncing = false;
            };
            _Box.PreviewTextInput += (s, e) => TextArea.RaiseTextEntering(e);
            _Box.SetBinding(TextBox.BackgroundProperty, new System.Windows.Data.Binding(nameof(Background)) { Source = this });
        }

        private TextDocument _Document;
        public TextDocument Document
        {
            get => _Document;
            set
            {
                if (_Document != null) _Document.Changed -= OnDocumentChanged;
                _Document = value ?? new TextDocument();
                _Document.Changed += OnDocumentChanged;
                OnDocumentChanged(this, EventArgs.Empty);
            }
        }

        private void OnDocumentChanged(object sender, EventArgs e)
        {
            if (!_Syncing)
            {
                _Syncing = true;
                int caret = Math.Min(_Box.CaretIndex, _Document.TextLength);
                _Box.Text = _Document.Text;
                _Box.CaretIndex = caret;
                _Syncing = false;
            }
            TextChanged?.Invoke(this, EventArgs.Empty);
        }

        public TextArea TextArea { get; }
        public TextEditorOptions Options { get; } = new TextEditorOptions();
        public IHighlightingDefinition SyntaxHighlighting { get; set; }
        public event EventHandler TextChanged;

        public string Text
        {
            get => Document.Text;
            set => Document.Text = value ?? string.Empty;
        }

        public bool IsReadOnly
        {
            get => _Box.IsReadOnly;
            set => _Box.IsReadOnly = value;
        }

        public int CaretOffset
        {
            get => Math.Min(_Box.CaretIndex, Document.TextLength);
            set => _Box.CaretIndex = Math.Max(0, Math.Min(value, Document.TextLength));
        }

        public void Select(int start, int length) => _Box.Select(start, length);

        internal int SelectionStart => _Box.SelectionStart;
        internal int SelectionLength => _Box.SelectionLength;
    }
}

namespace ICSharpCode.AvalonEdit.Document
{
    public interface ISegment
    {
        int Offset { get; }
        int Length { get; }
        int EndOffset { get; }
    }

    public class TextSegment : ISegment
    {
        public TextSegment(int offset, int length) { Offset = offset; Length = length; }
        public int Offset { get; }
        public int Length { get; }
        public int EndOffset => Offset + Length;
    }

    public sealed class DocumentLine : TextSegment
    {
        public DocumentLine(int offset, int length) : base(offset, length) { }
    }

    public class TextDocument
    {
        private string _Text = string.Empty;
        private int _UpdateDepth;
        private bool _ChangedInUpdate;

        public event EventHandler Changed;

        public string Text
        {
            get => _Text;
            set { _Text = value ?? string.Empty; OnChanged(); }
        }

        public int TextLength => _Text.Length;

        public string GetText(ISegment segment) => GetText(segment.Offset, segment.Length);
        public string GetText(int offset, int length) => _Text.Substring(offset, length);

        public void Insert(int offset, string text) => Replace(offset, 0, text);
        public void Replace(ISegment segment, string text) => Replace(segment.Offset, segment.Length, text);
        public void Replace(int offset, int length, string text)
        {
            _Text = _Text.Substring(0, offset) + (text ?? string.Empty) + _Text.Substring(offset + length);
            OnChanged();
        }

        public void BeginUpdate() => _UpdateDepth++;

        public void EndUpdate()
        {
            // A call without a matching BeginUpdate is not checked here and takes the depth below
            // zero, where AvalonEdit throws InvalidOperationException.
            if (--_UpdateDepth == 0 && _ChangedInUpdate)
            {
                _ChangedInUpdate = false;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnChanged()
        {
            // Inside a BeginUpdate block the change is only marked and Changed fires once at the
            // outermost EndUpdate, whereas AvalonEdit raises Changed for every change and delays
            // only TextChanged.
            if (_UpdateDepth > 0) _ChangedInUpdate = true;
            else Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace ICSharpCode.AvalonEdit.Editing
{
    public class Selection
    {
        private readonly TextEditor _Editor;
        internal Selection(TextEditor editor) { _Editor = editor; }
        public bool IsEmpty => _Editor.SelectionLength == 0;
        public int Length => _Editor.SelectionLength;
        public ISegment SurroundingSegment => IsEmpty ? null : new TextSegment(_Editor.SelectionStart, _Editor.SelectionLength);
    }

    public class TextArea
    {
        internal TextArea(TextEditor editor)
        {
            Selection = new Selection(editor);
            TextView = new TextView(editor.Document);
        }

        public Selection Selection { get; }
        public TextView TextView { get; }
        /// <summary>
        /// Held only: nothing here calls the strategy, while AvalonEdit's TextArea uses it to
        /// indent new lines.
        /// </summary>
        public IIndentationStrategy IndentationStrategy { get; set; }
        public event TextCompositionEventHandler TextEntering;

        internal void RaiseTextEntering(TextCompositionEventArgs e) => TextEntering?.Invoke(this, e);
    }
}

namespace ICSharpCode.AvalonEdit.Rendering
{
    public interface IVisualLineTransformer { }

    public class TextView
    {
        internal TextView(TextDocument document) { }
        /// <summary>
        /// Transformers added here are never run, and the constructor ignores its document;
        /// AvalonEdit applies them to each line it draws.
        /// </summary>
        public IList<IVisualLineTransformer> LineTransformers { get; } = new ObservableCollection<IVisualLineTransformer>();
    }

    public class VisualLineElementTextRunProperties
    {
        public Brush ForegroundBrush { get; private set; }
        public void SetForegroundBrush(Brush brush) => ForegroundBrush = brush;
    }

    public class VisualLineElement
    {
        public VisualLineElement(int startOffset, int endOffset) { StartOffset = startOffset; EndOffset = endOffset; }
        public int StartOffset { get; }
        public int EndOffset { get; }
        public VisualLineElementTextRunProperties TextRunProperties { get; } = new VisualLineElementTextRunProperties();
    }

    /// <summary>Colours parts of lines; the stand-in keeps the colours on the elements it hands out.</summary>
    public abstract class DocumentColorizingTransformer : IVisualLineTransformer
    {
        protected abstract void ColorizeLine(DocumentLine line);

        protected void ChangeLinePart(int startOffset, int endOffset, Action<VisualLineElement> action)
        {
            // The action gets a new element that nothing keeps, so its colours show nowhere, and
            // nothing here calls ColorizeLine; AvalonEdit applies the action to the line's drawn
            // elements in that range.
            action(new VisualLineElement(startOffset, endOffset));
        }
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    public class HighlightingManager
    {
        public static HighlightingManager Instance { get; } = new HighlightingManager();
        private readonly Dictionary<string, IHighlightingDefinition> _Definitions = new Dictionary<string, IHighlightingDefinition>();
        public void RegisterHighlighting(IHighlightingDefinition definition) => _Definitions[definition.Name] = definition;
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    /// <summary>A loaded .xshd definition: its name and its rules' XML, kept as read.</summary>
    public class XshdDefinition : IHighlightingDefinition
    {
        public string Name { get; set; }
        public XmlElement Root { get; set; }
    }

    public static class HighlightingLoader
    {
        public static IHighlightingDefinition Load(XmlReader reader, HighlightingManager manager)
        {
            var doc = new XmlDocument();
            doc.Load(reader);
            if (doc.DocumentElement == null || doc.DocumentElement.LocalName != "SyntaxDefinition")
                throw new XmlException("Not a highlighting definition");
            // The rules stay raw XML, not compiled into colours as AvalonEdit's loader does, and
            // only this stub registers the result with the manager.
            var def = new XshdDefinition { Name = doc.DocumentElement.GetAttribute("name"), Root = doc.DocumentElement };
            if (manager != null && !string.IsNullOrEmpty(def.Name))
                manager.RegisterHighlighting(def);
            return def;
        }
    }
}

namespace ICSharpCode.AvalonEdit.Indentation
{
    public interface IIndentationStrategy { }
}

namespace ICSharpCode.AvalonEdit.Indentation.CSharp
{
    public class CSharpIndentationStrategy : IIndentationStrategy
    {
        public CSharpIndentationStrategy(TextEditorOptions options) { Options = options; }
        public TextEditorOptions Options { get; }
    }
}
