// Stand-in for the ChromeTabs WPF library: a TabControl whose tabs are ChromeTabItems and which
// runs CloseTabCommand for the selected item on Ctrl+F4. A stand-in written for this project.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ChromeTabs
{
    public class ChromeTabControl : TabControl
    {
        public static readonly DependencyProperty CloseTabCommandProperty =
            DependencyProperty.Register(nameof(CloseTabCommand), typeof(ICommand), typeof(ChromeTabControl));

        public ICommand CloseTabCommand
        {
            get => (ICommand)GetValue(CloseTabCommandProperty);
            set => SetValue(CloseTabCommandProperty, value);
        }

        protected override DependencyObject GetContainerForItemOverride() => new ChromeTabItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is ChromeTabItem;

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.F4 && Keyboard.Modifiers == ModifierKeys.Control && SelectedItem != null
                && CloseTabCommand?.CanExecute(SelectedItem) == true)
            {
                CloseTabCommand.Execute(SelectedItem);
                e.Handled = true;
            }
        }
    }

    public class ChromeTabItem : TabItem
    {
    }
}

namespace ChromeTabs.Converters
{
    /// <summary>
    /// The converters namespace holds only this one; the project imports the namespace alone.
    /// </summary>
    public class TabWidthConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) => value;

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) => value;
    }
}
