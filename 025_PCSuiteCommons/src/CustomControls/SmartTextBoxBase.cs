/*
 * The base of the smart number boxes. It keeps the validity flag and the three foreground states
 * (normal, modified by the user and not yet applied, error), filters keystrokes to number input,
 * applies on Enter and cancels on Escape, steps the value by a percentage with the arrow keys
 * (and the mouse wheel where allowed), and refuses a paste that the derived box cannot parse.
 * SmartTextBox is the same base under the name the number boxes derive from.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PCSuiteCommons.CustomControls
{
    public abstract class SmartTextBoxBase : TextBox
    {
        /// <summary>
        /// False while the text cannot be read as a number (an empty new box included); the bound
        /// value is then 0.
        /// </summary>
        public bool IsValid { get; protected set; }

        /// <summary>
        /// Negative values are refused on paste and the minus key is blocked.
        /// </summary>
        public bool IsPosOnly { get; set; }

        /// <summary>
        /// A status box only shows what the controller reports: it is never stepped and never
        /// shows the modified colour.
        /// </summary>
        public bool IsStatus { get; set; }

        /// <summary>
        /// When true, every change of the text shows the modified colour until the caller calls
        /// SetNormalForeground (usually after the value was applied).
        /// </summary>
        public bool IsSetModifiedFG { get; set; } = true;

        public bool IsSuppressDataChangedEvent { get; set; }

        public bool IsAllowWheel { get; set; }

        /// <summary>
        /// The controller parameter or setting that this box shows.
        /// </summary>
        public string ParamName { get; set; }

        protected SmartTextBoxBase()
        {
            TextChanged += OnTextChanged;
            PreviewKeyDown += OnPreviewKeyDown;
            DataObject.AddPastingHandler(this, OnPasting);
            SetNormalForeground();
        }

        public abstract void SetDoubleValue(double value);

        public abstract double GetDoubleValue();

        protected abstract void ApplyField();

        protected abstract void CancelField();

        protected abstract bool ValidatePaste(string text);

        protected abstract void IncrementByPercent(int percent);

        protected abstract void DecrementByPercent(int percent);

        public void SetNormalForeground() => Foreground = Commons.CLR_TextBlack;

        public void SetModifiedForeground() => Foreground = Commons.CLR_TextBlue;

        public void SetErrorForeground() => Foreground = Commons.CLR_RedDark;

        /// <summary>
        /// Shows a text that is no number (such as an error reply) in the error colour; the box is
        /// then invalid.
        /// </summary>
        public void SetErrorText(string text)
        {
            Text = text;
            IsValid = false;
            SetErrorForeground();
        }

        /// <summary>
        /// Empties the box without raising DataChangedEvent; the box is then invalid but shown in
        /// the normal colour, as a field that has no value yet.
        /// </summary>
        public void ClearSTB()
        {
            bool suppress = IsSuppressDataChangedEvent;
            IsSuppressDataChangedEvent = true;
            Text = "";
            IsSuppressDataChangedEvent = suppress;
            IsValid = false;
            SetNormalForeground();
        }

        /// <summary>
        /// Runs first in each derived handler: a new text starts out valid, and the derived box
        /// marks it invalid when it cannot parse it.
        /// </summary>
        protected virtual void OnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            IsValid = true;
        }

        /// <summary>
        /// Runs last in each derived handler: a valid text gets the modified or normal colour; an
        /// invalid one keeps the error colour.
        /// </summary>
        protected void FinishTextChange()
        {
            if (!IsValid) return;
            if (IsSetModifiedFG && !IsStatus)
                SetModifiedForeground();
            else
                SetNormalForeground();
        }

        protected virtual void OnPreviewKeyDown(object sender, KeyEventArgs k)
        {
            int percent = (Keyboard.Modifiers & ModifierKeys.Shift) != 0 ? 10 : 1;

            switch (k.Key)
            {
                case Key.Enter:
                    if (!IsReadOnly) ApplyField();
                    k.Handled = true;
                    return;
                case Key.Escape:
                    if (!IsReadOnly) CancelField();
                    k.Handled = true;
                    return;
                case Key.Up:
                    IncrementByPercent(percent);
                    k.Handled = true;
                    return;
                case Key.Down:
                    DecrementByPercent(percent);
                    k.Handled = true;
                    return;
            }

            // Shortcuts (Ctrl, Alt) pass; a paste is checked by OnPasting.
            if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Alt)) != 0) return;

            // Keys that type no character (navigation, Back, Delete, Tab, F-keys) pass; of the
            // characters only digits and, unless IsPosOnly, the minus sign go in.
            char? c = ConvertKeyToChar.GetCharFromKey(k.Key);
            if (c == null || char.IsControl(c.Value) || char.IsDigit(c.Value) || (c == '-' && !IsPosOnly))
                return;

            k.Handled = true;
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (IsAllowWheel && IsKeyboardFocused)
            {
                if (e.Delta > 0)
                    IncrementByPercent(1);
                else
                    DecrementByPercent(1);
                e.Handled = true;
            }
            base.OnMouseWheel(e);
        }

        private void OnPasting(object sender, DataObjectPastingEventArgs args)
        {
            string text = args.DataObject.GetData(typeof(string)) as string;
            if (IsReadOnly || text == null || !ValidatePaste(text))
                args.CancelCommand();
        }
    }

    /// <summary>
    /// The base that the number boxes derive from; all of its behaviour is SmartTextBoxBase's.
    /// </summary>
    public abstract class SmartTextBox : SmartTextBoxBase
    {
    }
}
