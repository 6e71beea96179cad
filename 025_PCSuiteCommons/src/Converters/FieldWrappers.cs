/*
 * Wraps a text input field that holds a double or an int, keeping the raw text, the parsed number
 * and a validity flag in step. Assigning ValueStr parses the text, raises DataChanged and throws
 * on bad input. SetValueStrNoThrowNoDataChanged parses silently and, on failure, blanks the field
 * through ClearField. The double wrapper can require a strictly positive value, while the int
 * wrapper checks an inclusive range and ignores commas.
 */
using System;

namespace PCSuiteCommons.Converters
{
    public class DoubleFieldWrapper
    {
        private readonly string _propName;
        /// <summary>
        /// When true, zero and negative numbers are rejected along with unparseable text.
        /// </summary>
        private readonly bool _isPos;

        public Action DataChanged;

        public DoubleFieldWrapper(string propName, bool isPos=false)
        {
            _propName = propName;
            _isPos = isPos;
        }

        public bool IsValid { get; private set; } = false;
        private double _Value;
        public double Value => _Value;

        private string _ValueStr = null;
        public string ValueStr
        {
            get => _ValueStr;
            set
            {
                _ValueStr = value;
                // Without a culture argument, double.TryParse reads the text using the current
                // culture.
                if (!double.TryParse(value, out _Value) || (_isPos && _Value <= 0))
                {
                    // Covers the _isPos case, where parsing succeeded but the number was rejected.
                    _Value = 0;
                    IsValid = false;
                    // Listeners are notified before the exception, so they already see IsValid as
                    // false when the assignment fails.
                    DataChanged?.Invoke();
                    if (value != "Not supported")
                    {
                        throw new Exception($"bad {_propName} value");
                    }
                }
                IsValid = true;
                DataChanged?.Invoke();
            }
        }
        /// <summary>
        /// Stores the text as given when it parses, and otherwise blanks the field; it never raises
        /// DataChanged or throws.
        /// </summary>
        public void SetValueStrNoThrowNoDataChanged(string val)
        {
            _ValueStr = val;
            if (!double.TryParse(val, out _Value) || (_isPos && _Value <= 0))
            {
                ClearField();
                return;
            }

            IsValid = true;
        }

        public void ClearField() {
            _ValueStr = "";
            _Value = 0;
            IsValid = false;
        }
    }

    public class IntFieldWrapper
    {
        private readonly string _propName;
        private readonly int _minVal;
        private readonly int _maxVal;

        /// <summary>
        /// A one-shot switch: the next failed parse through ValueStr skips the throw and turns the
        /// switch off, while successful parses leave it set.
        /// </summary>
        public bool SetOneTimeDontThrow { private get; set; } = false;

        public Action DataChanged;

        public IntFieldWrapper(string propName, int minVal=int.MinValue, int maxVal=int.MaxValue)
        {
            _propName = propName;
            _minVal = minVal;
            _maxVal = maxVal;
        }

        public bool IsValid { get; private set; } = false;


        private int _Value;
        public int Value => _Value;

        private string _ValueStr = "";
        public string ValueStr
        {
            // Non-empty text is returned as NumbersHelper's rendering of _Value rather than the
            // typed text, and empty text stays empty.
            get => _ValueStr != "" ? NumbersHelper.ToDisplayIntStr(_Value) : _ValueStr;
            set
            {
                _ValueStr = value;
                // Commas are stripped first, so "1,234" parses to 1234. The bounds are inclusive,
                // so with minVal 1 the text "0" fails.
                if (!int.TryParse(value.Replace(",", ""), out _Value) || _Value < _minVal || _Value > _maxVal)
                {
                    _Value = 0;
                    IsValid = false;
                    DataChanged?.Invoke();
                    if (value == "Not supported")
                    {
                        SetOneTimeDontThrow = true;
                    }

                    if (SetOneTimeDontThrow)
                    {
                        SetOneTimeDontThrow = false;
                    }
                    else
                    {
                        throw new Exception($"bad {_propName} value");
                    }
                }
                IsValid = true;
                DataChanged?.Invoke();
            }

        }

        public void SetValueStrNoThrowNoDataChanged(string val)
        {
            _ValueStr = val;
            if (!int.TryParse(val.Replace(",", ""), out _Value) || _Value < _minVal || _Value > _maxVal)
            {
                ClearField();
                return;
            }

            IsValid = true;
        }

        public void ClearField()
        {
            _ValueStr = "";
            _Value = 0;
            IsValid = false;
        }
    }
}
