/*
 * A number box with no fixed number of decimals. With Integral64 it holds a 64-bit integer
 * (LongValue, with Value as its double); otherwise a double shown with as many decimals as it
 * needs. Like the other smart boxes it shows invalid text in the error colour and reads as 0.
 * The NoFG variant never shows the modified colour.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace PCSuiteCommons.CustomControls
{
    public class SmartFreeTextBoxNoFG : SmartFreeTextBox
    {
        public SmartFreeTextBoxNoFG()
        {
            IsSetModifiedFG = false;
        }
    }

    public class SmartFreeTextBox : SmartTextBox
    {
        private const string FreeFormat = "#,0.###############";

        public event Action<SmartTextBoxBase> ApplyFieldEvent;
        public event Action<SmartTextBoxBase> CancelFieldEvent;
        public event Action<SmartTextBoxBase> DataChangedEvent;

        /// <summary>
        /// The box holds a 64-bit integer instead of a double.
        /// </summary>
        public bool Integral64 { get; set; }

        public double Value { get; private set; }

        public long LongValue { get; private set; }

        private bool _SettingText;

        /// <summary>
        /// True for a finite number that a 64-bit integer can hold (2^63 itself is out).
        /// </summary>
        public static bool ValidValue(double value)
        {
            return !double.IsNaN(value) && value >= long.MinValue && value < -(double)long.MinValue;
        }

        public override void SetDoubleValue(double value)
        {
            _SettingText = true;
            if (Integral64)
                Text = NumbersHelper.ToDisplayLongStr((long)Math.Round(value));
            else
                Text = NumbersHelper.ToDisplayDoubleStr(value, FreeFormat);
            _SettingText = false;
            Parse();
            FinishTextChange();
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
            return TryParse(text, out double d, out _) && (!IsPosOnly || d >= 0.0d);
        }

        private bool TryParse(string text, out double value, out long longValue)
        {
            longValue = 0;
            value = 0.0d;
            if (Integral64)
            {
                if (!NumbersHelper.TryParseDisplayLong(text, out longValue)) return false;
                value = longValue;
                return true;
            }

            if (!NumbersHelper.TryParseDisplayDouble(text, out value)) return false;
            longValue = (long)Math.Round(value);
            return true;
        }

        private void Parse()
        {
            double oldVal = Value;
            if (TryParse(Text, out double d, out long l) && (!IsPosOnly || d >= 0.0d))
            {
                IsValid = true;
                Value = d;
                LongValue = l;
            }
            else
            {
                Value = 0.0d;
                LongValue = 0;
                IsValid = false;
                SetErrorForeground();
            }

            if (!IsSuppressDataChangedEvent && (oldVal != Value || !_SettingText))
                DataChangedEvent?.Invoke(this);
        }

        protected override void OnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            if (_SettingText) return;
            base.OnTextChanged(sender, textChangedEventArgs);
            Parse();
            FinishTextChange();
        }

        protected override void OnPreviewKeyDown(object sender, KeyEventArgs k)
        {
            // A single decimal point is allowed unless the box holds an integer.
            if (!Integral64 && ConvertKeyToChar.GetCharFromKey(k.Key) == '.')
            {
                if (Text.Contains('.')) k.Handled = true;
                return;
            }

            base.OnPreviewKeyDown(sender, k);
        }

        protected override void IncrementByPercent(int percent)
        {
            if (IsStatus || IsReadOnly || !IsValid) return;
            double step = Integral64 ? 1.0d : 0.0d;
            double newVal = Value + Math.Max(Math.Abs(Value) * percent / 100.0d, step);
            if (Value == 0.0d && !Integral64) newVal = 1.0d;
            SetDoubleValue(newVal);
        }

        protected override void DecrementByPercent(int percent)
        {
            if (IsStatus || IsReadOnly || !IsValid) return;
            double step = Integral64 ? 1.0d : 0.0d;
            double newVal = Value - Math.Max(Math.Abs(Value) * percent / 100.0d, step);
            if (Value == 0.0d && !Integral64) newVal = -1.0d;
            if (IsPosOnly && newVal < 0.0d) newVal = 0.0d;
            SetDoubleValue(newVal);
        }
    }
}
