/*
 * WPF value converters for the scope panel. Two of them compare a bound ScopeModes value with the
 * ScopeModes passed as the converter parameter, to drive a checked state or a visibility. The
 * other two turn a ScopeStates value into status text and a brush color. Only the mode-to-checked
 * converter writes a value back to its source.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;
using System.Windows.Media;

namespace DataRecLib.Scope.Models
{
    /// <summary>
    /// Returns true only when both the bound value and the converter parameter are ScopeModes and
    /// are equal. A parameter given as a plain string therefore always yields false.
    /// </summary>
    public class ScopeModeToTrue : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ScopeModes)
            {
                var mode = (ScopeModes)value;

                if (parameter is ScopeModes)
                {
                    var param = (ScopeModes)parameter;
                    return mode == param;
                }
            }
            return false;
        }

        /// <summary>
        /// Only a checked control writes its parameter back. Unchecking returns Binding.DoNothing,
        /// so several radio-style controls bound to one mode property change it only when one of
        /// them is selected.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool isChecked && isChecked && parameter is ScopeModes)
            {
                return (ScopeModes)parameter;
            }
            else return Binding.DoNothing;
        }
    }

    /// <summary>
    /// Non-matching modes, and values or parameters that are not ScopeModes, give Collapsed, so
    /// those parts of the UI take no layout space.
    /// </summary>
    public class ScopeModeToVisible : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ScopeModes)
            {
                var mode = (ScopeModes)value;

                if (parameter is ScopeModes)
                {
                    var param = (ScopeModes)parameter;
                    return mode == param? Visibility.Visible: Visibility.Collapsed;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// A value that is not a ScopeStates, or a state not listed below, is shown as "Unresolved: "
    /// followed by the value.
    /// </summary>
    public class ScopeStateToString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ScopeStates state;

            if (value is ScopeStates) state = (ScopeStates)value;
            else
                return $"Unresolved: {value}";

            switch (state)
            {
            case ScopeStates.Off:
                return "Off, not logging";

            case ScopeStates.Buffering:
                return "Buffering";

            case ScopeStates.WaitingForTrigger:
                return "Waiting For Trigger";

            case ScopeStates.Triggered:
                return "Triggered, recording";

            case ScopeStates.GatherFuture:
                return "Gathering 'Future' data";

            case ScopeStates.StoppedOnTrigger:
                return "Stopped on trigger";

            case ScopeStates.StoppedOnRequest:
                return "Stopped on trigger (forced)";

            case ScopeStates.StoppedForce:
                return "Force-stopped";

            case ScopeStates.FifoFull:
                return "FIFO full!";

            default:
                return $"Unresolved: {value}";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// The colors group the states: gray for off or stopped on a trigger, green before a trigger,
    /// royal blue while recording after a trigger, yellow when stopped by request or force, and red
    /// for a full FIFO, an unknown state or a value that is not a state. A new brush is created on
    /// every call.
    /// </summary>
    public class ScopeStateToColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ScopeStates state;

            if (value is ScopeStates) state = (ScopeStates)value;
            else
                return new SolidColorBrush(Colors.Red);

            switch (state)
            {
            case ScopeStates.Off:
                return new SolidColorBrush(Colors.Gray);

            case ScopeStates.Buffering:
                return new SolidColorBrush(Colors.Green);

            case ScopeStates.WaitingForTrigger:
                return new SolidColorBrush(Colors.Green);

            case ScopeStates.Triggered:
                return new SolidColorBrush(Colors.RoyalBlue);

            case ScopeStates.GatherFuture:
                return new SolidColorBrush(Colors.RoyalBlue);

            case ScopeStates.StoppedOnTrigger:
                return new SolidColorBrush(Colors.Gray);

            case ScopeStates.StoppedOnRequest:
                return new SolidColorBrush(Colors.Yellow);

            case ScopeStates.StoppedForce:
                return new SolidColorBrush(Colors.Yellow);

            case ScopeStates.FifoFull:
                return new SolidColorBrush(Colors.Red);

            default:
                return new SolidColorBrush(Colors.Red);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
