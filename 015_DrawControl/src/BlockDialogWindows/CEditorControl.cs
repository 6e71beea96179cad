/*
 * Wraps an AvalonEdit TextEditor as a C code editor whose content mirrors a two-way bindable Text
 * property and never exceeds MaxLength. Editor changes write Text under the _IsInternalUpdate
 * guard and raise the bubbling EditorTextChanged event, while outside changes to Text replace the
 * editor content. The length limit is kept on three paths: typed input is rejected, pasted text is
 * clipped, and text set from code is truncated. Line transformers colour draw variables and
 * preprocessor lines on top of an optional embedded highlighting definition.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ICSharpCode.AvalonEdit.Indentation.CSharp;
using ICSharpCode.AvalonEdit.Rendering;
using PCSuiteCommons;

namespace DrawControl.BlockDialogWindows
{
	/// <summary>
	/// Interaction logic for CEditorControl.xaml
	/// </summary>
	public partial class CEditorControl : StyledUserControl
	{
		#region Dependency Properties
		public string Text
		{
			get => (string)GetValue(TextProperty);
			set => SetValue(TextProperty, value);
		}

		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register(
				nameof(Text),
				typeof(string),
				typeof(CEditorControl),
				new FrameworkPropertyMetadata(
					string.Empty,
					FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
					OnTextDpChanged));

		/// <summary>
		/// Set while the control pushes text itself, so OnTextDpChanged ignores the echo instead of
		/// writing the same text back into the editor.
		/// </summary>
		private bool _IsInternalUpdate;
		/// <summary>
		/// Holds a Text value that arrives before InitializeComponent has created Editor; the
		/// constructor applies it once and clears it.
		/// </summary>
		private string _PendingText;

		private static void OnTextDpChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var ctrl = (CEditorControl)d;
			if (ctrl._IsInternalUpdate) 
				return;

			string newText = e.NewValue as string ?? string.Empty;

			// Editor is null when the property is set before InitializeComponent has run in the
			// constructor.
			if (ctrl.Editor == null)
			{
				ctrl._PendingText = newText;
				return;
			}

			// Setting Editor.Text raises TextChanged, which writes Text again under the guard; any
			// truncation that follows flows back to Text the same way.
			ctrl.Editor.Text = newText;
			ctrl.EnforceMaxLengthAfterSet();
		}

		public int MaxLength
		{
			get => (int)GetValue(MaxLengthProperty);
			set => SetValue(MaxLengthProperty, value);
		}

		public static readonly DependencyProperty MaxLengthProperty =
			DependencyProperty.Register(
				nameof(MaxLength),
				typeof(int),
				typeof(CEditorControl),
				new PropertyMetadata(int.MaxValue, OnMaxLengthChanged));

		private static void OnMaxLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((CEditorControl)d).EnforceMaxLengthAfterSet();
		}

		public bool IsEditorEnabled
		{
			get => (bool)GetValue(IsEditorEnabledProperty);
			set => SetValue(IsEditorEnabledProperty, value);
		}

		public static readonly DependencyProperty IsEditorEnabledProperty =
			DependencyProperty.Register(
				nameof(IsEditorEnabled),
				typeof(bool),
				typeof(CEditorControl),
				new PropertyMetadata(true, OnIsEditorEnabledChanged));

		private static void OnIsEditorEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((CEditorControl)d).ApplyEnabledState();
		}
		#endregion

		#region Public event
		public event RoutedEventHandler EditorTextChanged
		{
			add => AddHandler(EditorTextChangedEvent, value);
			remove => RemoveHandler(EditorTextChangedEvent, value);
		}
		public static readonly RoutedEvent EditorTextChangedEvent =
			EventManager.RegisterRoutedEvent(
				name: nameof(EditorTextChanged),
				routingStrategy: RoutingStrategy.Bubble,
				handlerType: typeof(RoutedEventHandler),
				ownerType: typeof(CEditorControl));
		#endregion

		#region c'tor and API
		public CEditorControl()
		{
			InitializeComponent();
			DataObject.AddPastingHandler(Editor, OnPasting);
			TryLoadCCHighlightingFromResource();

			Editor.TextArea.TextView.LineTransformers.Add(
				new CEditorDrawVarColorizer(Editor, Brushes.DarkOrange));
			Editor.TextArea.TextView.LineTransformers.Add(
				new PreprocessorColorizer(Editor, Brushes.SkyBlue));
			
			
			Editor.TextChanged += (_, __) =>
			{
				// The guard keeps this Text write from replacing the editor content it came from.
				_IsInternalUpdate = true;
				Text = Editor.Text;
				_IsInternalUpdate = false;
				
				RaiseEvent(new RoutedEventArgs(EditorTextChangedEvent));
			};

			// Only typed text passes through this handler; pasting is handled in OnPasting.
			Editor.TextArea.TextEntering += OnTextEnteringEnforceMaxLength;		// pressing keyboard key 

			// The pending text is applied after TextChanged is hooked, so Text also receives any
			// truncation.
			if (_PendingText != null)
			{
				Editor.Text = _PendingText;
				_PendingText = null;
				EnforceMaxLengthAfterSet();
			}

			Editor.Options.IndentationSize = 4;
			Editor.Options.ConvertTabsToSpaces = false;
			// Brace-based automatic indentation uses 4-column indents that stay as tab characters.
			Editor.TextArea.IndentationStrategy =
				new CSharpIndentationStrategy(Editor.Options);
			
			ApplyEnabledState();
		}

		/// <summary>
		/// Null text becomes empty and is cut to MaxLength; isReadOnly true turns IsEditorEnabled
		/// off, which greys the editor.
		/// </summary>
		public void Refresh(string text, bool isReadOnly)
		{
			_IsInternalUpdate = true;
			Editor.Text = text ?? "";
			_IsInternalUpdate = false;

			EnforceMaxLengthAfterSet();

			IsEditorEnabled = !isReadOnly;
		}
		#endregion

		#region Private methods
		private void OnPasting(object sender, DataObjectPastingEventArgs e)
		{
			// Pastes without Unicode text are left to the editor's default handling.
			if (!e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
				return;

			string pasted = e.SourceDataObject.GetData(DataFormats.UnicodeText) as string ?? string.Empty;

			int docLen = Editor.Document.TextLength;
			int selLen = Editor.TextArea.Selection.IsEmpty ? 0 : Editor.TextArea.Selection.Length;
			// The room is the limit minus the text that remains after the selection is replaced.
			// For example, MaxLength 100 with 95 characters and 10 selected gives 15, so a
			// 20-character paste inserts only its first 15.
			int roomForInsert = Math.Max(0, MaxLength - (docLen - selLen));

			if (roomForInsert <= 0)
			{
				e.CancelCommand();
				e.Handled = true;
				return;
			}

			string toInsert = pasted.Length > roomForInsert ? pasted.Substring(0, roomForInsert) : pasted;

			// The insert and caret moves run as one document update; the original paste command is
			// then cancelled so the text is not inserted twice.
			Editor.Document.BeginUpdate();
			try
			{
				if (!Editor.TextArea.Selection.IsEmpty)
				{
					var seg = Editor.TextArea.Selection.SurroundingSegment;
					int newCaret = seg.Offset + toInsert.Length;
					Editor.Document.Replace(seg, toInsert);
					Editor.CaretOffset = newCaret;
					Editor.Select(newCaret, 0);
				}
				else
				{
					int pos = Editor.CaretOffset;
					Editor.Document.Insert(pos, toInsert);
					pos += toInsert.Length;
					Editor.CaretOffset = pos;
					Editor.Select(pos, 0);
				}
			}
			finally
			{
				Editor.Document.EndUpdate();
			}

			e.CancelCommand();
			e.Handled = true;
		}

		private void OnTextEnteringEnforceMaxLength(object sender, TextCompositionEventArgs e)
		{
			if (string.IsNullOrEmpty(e.Text))
				return;

			int currentLen = Editor.Document.TextLength;
			int selLen = Editor.TextArea.Selection.IsEmpty ? 0 : Editor.TextArea.Selection.Length;
			int addLen = e.Text.Length;

			// Selected text counts as freed space. At MaxLength 10 with 10 characters and 2
			// selected, one typed character gives 9 and is accepted; with nothing selected it is
			// swallowed by setting Handled.
			if (currentLen - selLen + addLen > MaxLength)
			{
				e.Handled = true;
			}
		}

		private void EnforceMaxLengthAfterSet()
		{
			if (Editor?.Document == null)
				return;

			// Only text over the limit triggers a change, and the cut keeps the first MaxLength
			// characters.
			if (Editor.Document.TextLength <= MaxLength)
				return;

			_IsInternalUpdate = true;
			Editor.Text = Editor.Text.Substring(0, MaxLength);
			_IsInternalUpdate = false;
		}

		private void ApplyEnabledState()
		{
			if (Editor == null) 
				return;

			Editor.IsReadOnly = !IsEditorEnabled;
			// Read-only mode is shown by a light grey background; the control itself is not
			// disabled.
			Editor.Background = IsEditorEnabled ? Brushes.White : new SolidColorBrush(Color.FromRgb(0xEF, 0xEF, 0xEF));
		}

		private void TryLoadCCHighlightingFromResource()
		{
			try
			{
				var asm = typeof(CEditorControl).Assembly;
				var baseNs = typeof(CEditorControl).Namespace ?? asm.GetName().Name;
				// The definition is read from an embedded resource named after the control's
				// namespace. If it is missing or fails to load, the editor keeps its current
				// highlighting and no error surfaces.
				string resName = baseNs + ".MinimalC.xshd";

				using (var s = asm.GetManifestResourceStream(resName))
				{
					if (s == null) return;
					using (var xr = new XmlTextReader(s))
					{
						var def = HighlightingLoader.Load(xr, HighlightingManager.Instance);
						Editor.SyntaxHighlighting = def;
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Colours a line from its first '#' to the line end when only spaces or tabs come before
		/// it; '   #define X 1' is coloured from index 3, and a '#' after other text is not
		/// coloured.
		/// </summary>
		private sealed class PreprocessorColorizer : DocumentColorizingTransformer
		{
			private readonly System.Windows.Media.Brush _Brush;
			private readonly TextEditor _Editor;

			public PreprocessorColorizer(TextEditor editor, System.Windows.Media.Brush brush = null)
			{
				_Editor = editor;
				_Brush = brush ?? Brushes.SkyBlue;
			}

			protected override void ColorizeLine(DocumentLine line)
			{
				if (_Editor.Document == null) return;

				string t = _Editor.Document.GetText(line);
				int i = 0;
				while (i < t.Length && (t[i] == ' ' || t[i] == '\t')) i++;
				if (i < t.Length && t[i] == '#')
				{
					// The index i is relative to the line text, so line.Offset is added to turn it
					// into a document offset.
					int segStart = line.Offset + i;
					int segEnd = line.EndOffset;
					ChangeLinePart(segStart, segEnd, el => el.TextRunProperties.SetForegroundBrush(_Brush));
				}
			}
		}

		#endregion
	}
}
