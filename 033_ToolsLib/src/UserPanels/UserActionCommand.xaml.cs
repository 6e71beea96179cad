/*
 * Hosts one button and reports each of its clicks by invoking the Clicked delegate with this
 * control as the argument.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ToolsLib.UserPanels
{
    public partial class UserActionCommand : UserControl
    {
        public Action<UserActionCommand> Clicked;
        public UserActionCommand()
        {
            InitializeComponent();

            BTN_Action.Click += (sender, args) =>
            {
                Clicked?.Invoke(this);
            };
        }
    }
}
