/*
 * Covers the number helpers. They turn numbers into display text with thousands separators and
 * back, cut values to a number of significant digits, map axis indexes to letters and reinterpret
 * raw bits as floating point. Also covers the field wrappers that check text typed for a value.
 * The wrappers keep an IsValid state, throw on rejected text unless told not to, and take the text
 * Not supported as the value 0.
 */
using System;
using PCSuiteCommons;
using PCSuiteCommons.Converters;
using Xunit;

namespace Tests.PCSuiteCommons
{
    public class NumbersHelperTests
    {
        [Fact]
        public void DisplayStringsRoundTripWithThousandsSeparators()
        {
            Assert.Equal("-1,234,567", NumbersHelper.ToDisplayIntStr(-1234567));
            Assert.True(NumbersHelper.TryParseDisplayInt("-1,234,567", out int i));
            Assert.Equal(-1234567, i);

            Assert.Equal("9,876,543,210", NumbersHelper.ToDisplayLongStr(9876543210L));
            Assert.True(NumbersHelper.TryParseDisplayLong("9,876,543,210", out long l));
            Assert.Equal(9876543210L, l);

            string d = NumbersHelper.ToDisplayDoubleStr(12345.678, NumbersHelper.GetDoubleFormat(2));
            // GetDoubleFormat(2) keeps two decimals, so 12345.678 rounds to 12,345.68 and parses
            // back to within ten decimal places.
            Assert.Equal("12,345.68", d);
            Assert.True(NumbersHelper.TryParseDisplayDouble(d, out double dv));
            Assert.Equal(12345.68, dv, 10);
        }

        [Fact]
        public void ParsingRejectsWhatIsNoNumberOfThatKind()
        {
            Assert.False(NumbersHelper.TryParseDisplayInt("", out _));
            // Int parsing refuses a decimal point rather than rounding.
            Assert.False(NumbersHelper.TryParseDisplayInt("1.5", out _));
            // Beyond the int range the text is still a valid long.
            Assert.False(NumbersHelper.TryParseDisplayInt("3,000,000,000", out _));
            Assert.True(NumbersHelper.TryParseDisplayLong("3,000,000,000", out _));
            Assert.False(NumbersHelper.TryParseDisplayDouble("abc", out _));
        }

        [Fact]
        public void HumanDisplayKeepsSignificantDigits()
        {
            // ToHumanDisplay keeps six significant digits without separators, giving 3.14159 and
            // 1234.57. The _4 and _3 forms keep four and three digits, and the _NC form drops the
            // separator.
            Assert.Equal("3.14159", NumbersHelper.ToHumanDisplay(Math.PI));
            Assert.Equal("1234.57", NumbersHelper.ToHumanDisplay(1234.5678));
            Assert.Equal("1,235", NumbersHelper.ToHumanDisplay_4(1234.5678));
            Assert.Equal("1235", NumbersHelper.ToHumanDisplay_4_NC(1234.5678));
            Assert.Equal("0.125", NumbersHelper.ToHumanDisplay_3(0.125));
            // Very small values switch to exponent notation, and zero prints as a bare 0.
            Assert.Equal("1.5E-5", NumbersHelper.ToHumanDisplay(0.000015));
            Assert.Equal("0", NumbersHelper.ToHumanDisplay(0.0));
        }

        [Fact]
        public void AxisLettersStartAtA()
        {
            Assert.Equal('A', NumbersHelper.ToAxis(0));
            Assert.Equal("D", NumbersHelper.ToAxisStr(3));
            Assert.Equal(3, NumbersHelper.ToAxisIdx('D'));
            // Letter lookup also accepts lower case.
            Assert.Equal(2, NumbersHelper.ToAxisIdx("c"));
        }

        [Fact]
        public void RawBitsReadAsFloatingPoint()
        {
            // The bits are reinterpreted, not converted. 0x3F800000 read as a float is 1.0, and
            // the double round trip gives back -2.5 unchanged.
            Assert.Equal(1.0f, NumbersHelper.IntToFloat(0x3F800000));
            Assert.Equal(-2.5d, NumbersHelper.LongToDouble(BitConverter.DoubleToInt64Bits(-2.5d)));
        }
    }

    public class FieldWrapperTests
    {
        [Fact]
        public void DoubleFieldRejectsBadTextButAcceptsNotSupported()
        {
            // isPos: true makes the field accept only values above zero.
            var field = new DoubleFieldWrapper("Gain", isPos: true);
            int changes = 0;
            field.DataChanged = () => changes++;

            field.ValueStr = "2.5";
            Assert.True(field.IsValid);
            Assert.Equal(2.5, field.Value);

            // Rejected text throws a plain Exception and leaves the field invalid.
            Assert.Throws<Exception>(() => field.ValueStr = "abc");
            Assert.False(field.IsValid);
            // A positive-only field refuses zero.
            Assert.Throws<Exception>(() => field.ValueStr = "0");

            field.ValueStr = "Not supported";
            Assert.Equal(0, field.Value);
            // At least four DataChanged calls are expected from the four assignments, two of which
            // threw.
            Assert.True(changes >= 4);
        }

        [Fact]
        public void IntFieldReadsDisplayTextAndThrowsForBadTextUnlessToldNotTo()
        {
            // The field takes 0 to 10000 and shows its value with thousands separators.
            var field = new IntFieldWrapper("Count", 0, 10000);

            field.ValueStr = "1,234";
            Assert.True(field.IsValid);
            Assert.Equal(1234, field.Value);
            Assert.Equal("1,234", field.ValueStr);

            Assert.Throws<Exception>(() => field.ValueStr = "20000");
            Assert.Throws<Exception>(() => field.ValueStr = "abc");
            Assert.False(field.IsValid);

            field.ValueStr = "Not supported";
            Assert.Equal(0, field.Value);

            // The flag lets one bad value through, and only one.
            field.SetOneTimeDontThrow = true;
            field.ValueStr = "abc";
            // The flag is cleared by the assignment it excused, so the same text throws the second
            // time.
            Assert.Throws<Exception>(() => field.ValueStr = "abc");
        }

        [Fact]
        public void SetWithoutThrowClearsAnInvalidField()
        {
            var field = new IntFieldWrapper("Count", 0, 10);
            field.SetValueStrNoThrowNoDataChanged("7");
            Assert.True(field.IsValid);
            field.SetValueStrNoThrowNoDataChanged("11");
            Assert.False(field.IsValid);
            // Out-of-range text does not throw here; it marks the field invalid and empties its
            // text.
            Assert.Equal("", field.ValueStr);
        }
    }
}
