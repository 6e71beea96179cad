/*
 * Read-only help text box control; HelpText is a string dependency property defaulting to empty,
 * so dialogs can bind their help text into it.
 */
using PCSuiteCommons;
using System.Windows;
using System.Windows.Controls;

namespace DrawControl.BlockDialogWindows
{
    public partial class HelpTextControl : StyledUserControl
    {
        public static readonly DependencyProperty HelpTextProperty = DependencyProperty.Register(nameof(HelpText), typeof(string), typeof(HelpTextControl), new PropertyMetadata(""));
        public string HelpText { get { return (string)GetValue(HelpTextProperty); } set { SetValue(HelpTextProperty, value); } }

        public HelpTextControl()
        {
            InitializeComponent();
        }
    }
}
