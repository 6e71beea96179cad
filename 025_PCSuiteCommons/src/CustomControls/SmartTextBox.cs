/*
 * Provides text boxes for entering numbers. HexMaskTextBox filters keystrokes so only up to eight
 * hexadecimal digits can be typed. SmartDoubleTextBox and SmartIntTextBox keep a two-way Value
 * dependency property and the shown text in step: edits are parsed into a working field and pushed
 * to Value, and Value changes are formatted back into the text, with guard flags stopping each
 * direction from re-triggering the other. Both also step their value by a percentage.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Globalization;


namespace PCSuiteCommons.CustomControls
{
    public class HexMaskTextBox : TextBox
    {
        /// <summary>
        /// Empty or unparsable text reads as 0, because TryParse leaves the out value at zero. The
        /// setter writes uppercase hex with no leading zeros, so 255 becomes "FF".
        /// </summary>
        public uint Value
        {
            get
            {
                UInt32.TryParse(Text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint Val);
                return Val;
            }
            set => Text = value.ToString("X");
        }

        public HexMaskTextBox()
        {
            // Copy and paste are cancelled and right-button releases are swallowed, so text has to
            // be typed past the key filter rather than pasted in.
            DataObject.AddCopyingHandler(this, delegate (object sender, DataObjectCopyingEventArgs args)
            {
                args.CancelCommand();
            });

            DataObject.AddPastingHandler(this, delegate (object sender, DataObjectPastingEventArgs args)
            {
                args.CancelCommand();
            });

            PreviewMouseRightButtonUp += delegate (object sender, MouseButtonEventArgs args)
            {
                args.Handled = true;
            };

            PreviewKeyDown += OnPreviewKeyDown;

            VerticalContentAlignment = VerticalAlignment.Center;
            Height = 23;
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Back and Delete are let through even when the box is full.
            if (e.Key == Key.Back || e.Key == Key.Delete) return;
            int key = (int)e.Key;
            // While text is selected, the typed digit replaces the selection, so the
            // eight-character limit is not applied.
            if (Text.Length < 8 || SelectedText.Length > 0)
            {
                // 0 - 9 (34 - 43) NumPad (74 - 83) A - F (44 - 49)
                if ((key >= 34 && key <= 43) || (key >= 74 && key <= 83) || (key >= 44 && key <= 49))
                    return;
            }
            // Every other key is marked handled, so the TextBox never receives it.
            e.Handled = true;
        }
    }

    /// <summary>
    /// Same as SmartDoubleTextBox but with IsSetModifiedFG off; the _4 and _6 variants also replace
    /// the two decimal places set by the base constructor.
    /// </summary>
    public class SmartDoubleTextBoxNoFG : SmartDoubleTextBox
    {
        public SmartDoubleTextBoxNoFG()
        {
            IsSetModifiedFG = false;
        }
    }

    public class SmartDoubleTextBoxNoFG_4 : SmartDoubleTextBox
    {
        public SmartDoubleTextBoxNoFG_4()
        {
            IsSetModifiedFG = false;

            DecPlaces = 4;
        }
    }

    public class SmartDoubleTextBoxNoFG_6 : SmartDoubleTextBox
    {
        public SmartDoubleTextBoxNoFG_6()
        {
            IsSetModifiedFG = false;

            DecPlaces = 6;
        }
    }

    public class SmartDoubleTextBox : SmartTextBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(SmartDoubleTextBox),
                new FrameworkPropertyMetadata(0.0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ValuePropertyChanged));

        /// <summary>
        /// An outside change, such as a binding, is routed through the Value setter so the text
        /// gets reformatted; SettingValueFromValue marks the setter's own SetValue call, which ends
        /// the loop. DataChangedEvent fires on each real change unless suppressed.
        /// </summary>
        private static void ValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SmartDoubleTextBox textBox = (SmartDoubleTextBox)d;
            if (!textBox.SettingValueFromValue)
                textBox.Value = (double)e.NewValue;
            if (!textBox.IsSuppressDataChangedEvent)
                textBox.DataChangedEvent?.Invoke(textBox);
        }
        public event Action<SmartDoubleTextBox> ApplyFieldEvent;
        public event Action<SmartDoubleTextBox> CancelFieldEvent;
        public event Action<SmartDoubleTextBox> DataChangedEvent;

        private string _Format;
        private double _ScrollZeroTolerance;
        private int _DecPlaces;
        public int DecPlaces
        {
            get => _DecPlaces;

            set
            {
                // Equals one unit in the last shown decimal place, so two places give 0.01;
                // scrolling uses it as the smallest step.
                _ScrollZeroTolerance = Math.Pow(10.0d, -value);
                _DecPlaces = value;
                _Format = NumbersHelper.GetDoubleFormat(value);
            }
        }

        private bool _SettingInvalidText;
        private bool _SettingTextFromValue;
        public bool SettingValueFromValue { get; private set; } = false;

        /// <summary>
        /// Working value parsed from the text; it can differ from the dependency property while the
        /// text is invalid or only partly typed.
        /// </summary>
        private double _Value;
        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set
            {
                _Value = value;

                // While invalid input is being handled, the typed text is left alone and only the
                // bound value changes.
                if (!_SettingInvalidText)
                {
                    int oldPos = CaretIndex;
                    int oldLength = Text.Length;

                    _SettingTextFromValue = true;
                    Text = NumbersHelper.ToDisplayDoubleStr(_Value, _Format);
                    _SettingTextFromValue = false;

                    // Shifts the caret by the change in length so it keeps its distance from the
                    // end, e.g. caret 2 in "1.5" becomes 3 when the text grows to "1.50".
                    oldPos += Text.Length - oldLength;
                    if (oldPos >= 0)
                        CaretIndex = oldPos;
                }

                SettingValueFromValue = true;
                SetValue(ValueProperty, value);
                SettingValueFromValue = false;
            }
        }

        public SmartDoubleTextBox()
        {
            DecPlaces = 2;
        }

        public override void SetDoubleValue(double value)
        {
            Value = value;
        }

        public override double GetDoubleValue()
        {
            return Value;
        }

        protected override void ApplyField()
        {
            ApplyFieldEvent?.Invoke(this);
        }

        protected override void CancelField()
        {
            CancelFieldEvent?.Invoke(this);
        }

        protected override bool ValidatePaste(string text)
        {
            return NumbersHelper.TryParseDisplayDouble(text, out double result) && (!IsPosOnly || result >= 0.0d);
        }



        protected override void OnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            base.OnTextChanged(sender, textChangedEventArgs);



            bool parsed = NumbersHelper.TryParseDisplayDouble(Text, out _Value);

            // Compared before Value is touched: a change in value raises DataChangedEvent through
            // the property callback, so the call below fires only when the text changed but the
            // number did not.
            var sameVal = Value == _Value;

            // After a validation or parse failure the bound value becomes 0 and the error colour
            // shows, but the text is kept for correcting. Otherwise the text is written back
            // through Value, except while it ends in a point, reads "-0" or has a trailing
            // fractional zero, where reformatting would rewrite what the user is still typing.
            if (!IsValid || !parsed)
            {
                _Value = 0.0d;

                IsValid = false;
                SetErrorForeground();

                _SettingInvalidText = true;

                Value = 0.0d;

                _SettingInvalidText = false;
            }


            else if (!_SettingTextFromValue && !Text.EndsWith(".") && Text != "-0" &&
                (!Text.Contains(".") || !Text.EndsWith("0"))) // when entering a new decimal place value the last char gets set to 0 causing the cursor to jump to the left.
                Value = _Value;

            if (sameVal && !IsSuppressDataChangedEvent)
                DataChangedEvent?.Invoke(this);

            FinishTextChange();
        }

        protected override void OnPreviewKeyDown(object sender, KeyEventArgs k)
        {
            int decimalPoint = Text.IndexOf('.');
            // Any key that produces '.' under the current layout counts. A second point is
            // blocked, and the first returns before the base handler sees it.
            if (ConvertKeyToChar.GetCharFromKey(k.Key) == '.')
            {
                if (decimalPoint != -1) k.Handled = true;
                return;
            }

            if (decimalPoint >= 0)
            {
                int key = (int)k.Key;
                // Digits typed after the point are refused once the fraction holds DecPlaces
                // digits: with 2 places and "3.14", digits after the point are blocked, while
                // digits before it still go in.
                if (SelectionLength == 0 && CaretIndex > decimalPoint && Text.Length - decimalPoint - 1 >= _DecPlaces)
                {
                    // Is Number Key
                    if ((key >= 34 && key <= 43) || (key >= 74 && key <= 83))
                    {
                        k.Handled = true;
                        return;
                    }
                }

            }

            base.OnPreviewKeyDown(sender, k);
        }

        protected override void IncrementByPercent(int percent)
        {
            if (IsStatus || IsReadOnly || !IsValid) return;

            // Near zero a percentage cannot move the value, so it steps by one last-place unit
            // instead, e.g. 0 becomes 0.01.
            if (Math.Abs(_Value) < _ScrollZeroTolerance)
            {
                Value = _Value + _ScrollZeroTolerance;
                return;
            }

            double mult = ((double)percent + 100.0d) / 100.0d;

            // Positive values are multiplied and negative ones divided, so both move up: at 10%, 5
            // becomes 5.5 and -5 becomes about -4.545.
            double newValD = _Value > 0 ? _Value * mult : _Value / mult;

            // A step smaller than one unit would not show, so one unit is added instead: 0.02
            // raised by 1% at two places gives 0.03.
            Value = Math.Abs(_Value - newValD) < _ScrollZeroTolerance ? _Value + _ScrollZeroTolerance : newValD;
        }

        protected override void DecrementByPercent(int percent)
        {
            if (IsStatus || IsReadOnly || !IsValid) return;



            if (Math.Abs(_Value) < _ScrollZeroTolerance)
            {
                // With IsPosOnly the value clamps to 0 rather than going below it.
                Value = IsPosOnly ? 0.0d : _Value - _ScrollZeroTolerance;
                return;
            }

            double mult = ((double)percent + 100.0d) / 100.0d;

            // At 10%, 5 becomes about 4.545 and -5 becomes -5.5, so a positive value shrinks
            // toward zero but never crosses it.
            double newValD = _Value > 0.0d ? _Value / mult : _Value * mult;

            Value = Math.Abs(_Value - newValD) < _ScrollZeroTolerance ? _Value - _ScrollZeroTolerance : newValD;
        }

    }

    /// <summary>
    /// Same as SmartIntTextBox but with IsSetModifiedFG off.
    /// </summary>
    public class SmartIntTextBoxNoFG : SmartIntTextBox
    {
        public SmartIntTextBoxNoFG()
        {
            IsSetModifiedFG = false;
        }
    }

    public class SmartIntTextBox : SmartTextBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(int), typeof(SmartIntTextBox),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ValuePropertyChanged));

        private static void ValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SmartIntTextBox textBox = (SmartIntTextBox)d;
            if (!textBox.SettingValueFromValue)
                textBox.Value = (int)e.NewValue;
            if (!textBox.IsSuppressDataChangedEvent)
                textBox.DataChangedEvent?.Invoke(textBox);
        }
        public event Action<SmartIntTextBox> ApplyFieldEvent;
        public event Action<SmartIntTextBox> CancelFieldEvent;
        public event Action<SmartIntTextBox> DataChangedEvent;

        private bool _SettingInvalidText;
        private bool _SettingTextFromValue;
        public bool SettingValueFromValue { get; private set; } = false;

        private int _Value;
        public int Value
        {
            get => (int)GetValue(ValueProperty);

            set
            {
                _Value = value;

                if (!_SettingInvalidText)
                {
                    _SettingTextFromValue = true;
                    SetDisplayText(NumbersHelper.ToDisplayIntStr(_Value));
                    _SettingTextFromValue = false;
                }

                SettingValueFromValue = true;
                SetValue(ValueProperty, value);
                SettingValueFromValue = false;
            }
        }

        public override void SetDoubleValue(double value)
        {
            // Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
            Value = (int)Math.Round(value);
        }

        public override double GetDoubleValue()
        {
            return Value;
        }

        protected override void ApplyField()
        {
            ApplyFieldEvent?.Invoke(this);
        }
        protected override void CancelField()
        {
            CancelFieldEvent?.Invoke(this);
        }

        protected override bool ValidatePaste(string text)
        {
            return NumbersHelper.TryParseDisplayInt(text, out int result) && (!IsPosOnly || result >= 0);
        }

        protected override void OnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            // A TextChanged raised by the long reformatting below is ignored, so it cannot
            // re-enter this handler.
            if (_SettingInvalidText) return;

            base.OnTextChanged(sender, textChangedEventArgs);

            bool parsed = NumbersHelper.TryParseDisplayInt(Text, out _Value);

            var sameVal = Value == _Value;

            if (!IsValid || !parsed)
            {
                _Value = 0;

                IsValid = false;
                SetErrorForeground();

                _SettingInvalidText = true;

                Value = 0;

                // Text that fails as an int but parses as a long is shown in long format while the
                // bound value stays 0.
                if (NumbersHelper.TryParseDisplayLong(Text, out long longRes))
                    SetDisplayText(NumbersHelper.ToDisplayLongStr(longRes));


                _SettingInvalidText = false;
            }
            else if (!_SettingTextFromValue)
                Value = _Value;

            if (sameVal && !IsSuppressDataChangedEvent)
                DataChangedEvent?.Invoke(this);

            FinishTextChange();
        }
        protected override void IncrementByPercent(int percent)
        {
            if (IsStatus || IsReadOnly || !IsValid) return;


            // Zero steps to 1, because multiplying zero changes nothing.
            if (_Value == 0)
            {
                Value = _Value + 1;
                return;
            }

            // Widening percent to long stops percent + 100 from overflowing.
            double mult = ((long)percent + 100) / 100.0d;

            // Ceiling makes any positive percentage move the value up by at least 1: at 10%, 5
            // gives 6 and -5 gives -4; at 1%, 1 gives 2.
            SetIntValIfInRange(_Value > 0 ? (long)Math.Ceiling(_Value * mult) : (long)Math.Ceiling(_Value / mult));
        }

        protected override void DecrementByPercent(int percent)
        {
            if (IsStatus || IsReadOnly || !IsValid) return;


            // With IsPosOnly a zero falls through and stays 0, since Floor(0 * mult) is 0.
            if (!IsPosOnly && _Value == 0)
            {
                Value = _Value - 1;
                return;
            }

            double mult = ((long)percent + 100) / 100.0d;

            // At 10%, 5 gives 4 and -5 gives -6, and a positive value never drops below 0.
            SetIntValIfInRange(_Value > 0 ? (long)Math.Floor(_Value / mult) : (long)Math.Floor(_Value * mult));
        }

        private void SetIntValIfInRange(long newVal)
        {
            // The range is checked on the long, so an out-of-range result is ignored rather than
            // wrapped by the cast.
            if (newVal >= int.MinValue && newVal <= int.MaxValue)
                Value = (int)newVal;
        }

        private void SetDisplayText(string newText)
        {
            int oldPos = CaretIndex;
            int oldLength = Text.Length;

            Text = newText;

            oldPos += Text.Length - oldLength;
            if (oldPos >= 0)
                CaretIndex = oldPos;

        }

    }
}
