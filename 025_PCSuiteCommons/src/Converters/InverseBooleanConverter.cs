/*
 * Binding converter that turns true into false and back, for the shared style dictionary.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PCSuiteCommons.Converters
{
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }
}
