/*
 * A user control that exposes comment text as a dependency property that binds two-way by default,
 * so a parent binding receives edits without stating a mode. The inner text box updates the
 * property on every keystroke, and the default is an empty string.
 */
using PCSuiteCommons;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DrawControl.BlockDialogWindows
{
    /// <summary>
    /// Interaction logic for userCommentsControl.xaml
    /// </summary>
    public partial class UserCommentsControl : StyledUserControl
    {
        public string UserComments
        {
            get { return (string)GetValue(UserCommentsProperty); }
            set { SetValue(UserCommentsProperty, value); }
        }

        public static readonly DependencyProperty UserCommentsProperty =
            DependencyProperty.Register("UserComments", typeof(string), typeof(UserCommentsControl),
            new FrameworkPropertyMetadata(String.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public UserCommentsControl()
        {
            InitializeComponent();
        }
    }
}
