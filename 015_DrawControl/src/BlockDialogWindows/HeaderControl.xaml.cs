/*
 * Dialog header control that shows a library name, a slash and a type name. Both are string
 * dependency properties defaulting to empty, so they can be bound from XAML and show nothing until
 * set.
 */
using PCSuiteCommons;
using System.Windows;
using System.Windows.Controls;

namespace DrawControl.BlockDialogWindows
{
    public partial class HeaderControl : StyledUserControl
    {
        public static readonly DependencyProperty TypeProperty = DependencyProperty.Register(nameof(Type), typeof(string), typeof(HeaderControl), new PropertyMetadata(""));
        public string Type { get { return (string)GetValue(TypeProperty); } set { SetValue(TypeProperty, value); } }

        public static readonly DependencyProperty LibraryNameProperty = DependencyProperty.Register(nameof(LibraryName), typeof(string), typeof(HeaderControl), new PropertyMetadata(""));
        public string LibraryName { get { return (string)GetValue(LibraryNameProperty); } set { SetValue(LibraryNameProperty, value); } }

        public HeaderControl()
        {
            InitializeComponent();
        }
    }
}
