/*
 * Yields true only when all three bound booleans are false. The converter works one way.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TuningLib.UPMode
{
  public class MultiConverterFalseFalseToTrue : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // Any of the three values that is not a bool throws here.
      return !((bool)values[0]) && !((bool)values[1]) && !((bool)values[2]);
    }
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
