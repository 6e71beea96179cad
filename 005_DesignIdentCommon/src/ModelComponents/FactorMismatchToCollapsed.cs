/*
 * Converts a bound factor to Visible only when its Type equals the FactorType passed as the
 * converter parameter, so an element can be shown for one block type only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DesignIdentCommon.ViewModels;
using System.Numerics;
using PCSuiteCommons;

namespace DesignIdentCommon.ModelComponents
{
    public class FactorMismatchToCollapsed : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null bound value collapses the element. The converter parameter must be a
            // FactorType value for the cast to succeed.
            if (value == null) return Visibility.Collapsed;
            FactorBase fb = value as FactorBase;
            FactorType ft = (FactorType)parameter;
            return fb.Type == ft ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way conversion is provided; converting back throws.
            throw new NotSupportedException();
        }
    }
}
