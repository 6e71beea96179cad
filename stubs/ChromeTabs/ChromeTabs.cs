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
    /// The project imports this namespace but uses none of its converters; this marker keeps the
    /// namespace in the assembly.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
