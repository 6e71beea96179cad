/*
 * Yields true only when the first bound value is true and the second is false, for one-way
 * multi-bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IdeLib
{
    internal class MultiConverterTrueFalseToTrue : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-bool input, such as an unset value during binding, yields false.
            return values[0] is bool && (bool)values[0] && values[1] is bool && !(bool)values[1];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
