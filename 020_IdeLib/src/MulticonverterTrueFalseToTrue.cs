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
            // Both values are cast directly, so a non-bool input throws.
            return (bool)values[0] && !(bool)values[1];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
