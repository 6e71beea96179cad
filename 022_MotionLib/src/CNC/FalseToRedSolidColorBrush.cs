/*
 * Converts a boolean into a text brush for one-way bindings. False gives the dark red colour and
 * true the black text colour. ConvertBack always throws NotSupportedException.
 */
using System;
using System.Windows;
using System.Windows.Data;
using PCSuiteCommons;

namespace MotionLib.CNC
{
    public class FalseToRedSolidColorBrush : IValueConverter
    {
        public object Convert(object value, 
                            Type targetType,
                            object parameter, 
                            System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed bool, because the cast throws on null or on any other
            // type.
            return (bool)value == false ? Commons.CLR_RedDark : Commons.CLR_TextBlack;
        }

        public object ConvertBack(object value, 
                                Type targetType,
                                object parameter,
                                System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
