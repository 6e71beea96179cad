/*
 * Value converters that turn a bool binding into a Visibility or a height for XAML; the window
 * declares three of them as resources, and all work one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace SyvaZoServer
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        
    }

    /// <summary>
    /// Casts the value straight to bool, so a null or non-bool value throws; true shows the
    /// element, false collapses it and frees its space.
    /// </summary>
    public class FalseToCollapsed: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool) value ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Same as FalseToCollapsed, but false hides the element while keeping its space.
    /// </summary>
    public class FalseToHidden: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool) value ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// True gives 150.0, the height the window's debug row starts with, and false gives 0.0.
    /// </summary>
    public class TrueToMinHeight : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool) value ? 150.0 : 0.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Inverse of FalseToCollapsed: true collapses, false shows.
    /// </summary>
    public class TrueToCollapsed : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
