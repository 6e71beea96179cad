/*
 * When the window loads, fills two read-only boxes with the device program's task names and global
 * variables from the shared communication wrapper, one "key : value" line each. A box whose
 * collection is empty is collapsed.
 */
using SyvaZo;
using SyvaZo.Services;
using System.Windows;

namespace TerminalControls
{
    public partial class HelpWnd
    {
        public HelpWnd()
        {
            InitializeComponent();
            Loaded += HelpWnd_Loaded;
        }

        private void HelpWnd_Loaded(object sender, RoutedEventArgs e)
        {
            var userProg = CommAPIWrapper.Instance.UserProgAdapter;

            TBOX_Tasks.Visibility = userProg.TaskNames.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            TBOX_Vars.Visibility = userProg.GlobalVars.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

            var tasksStr = "";
            foreach (var kvp in userProg.TaskNames)
                tasksStr += string.Format("{0} : {1}\n", kvp.Key, kvp.Value);

            var varsStr = "";
            foreach (var kvp in userProg.GlobalVars)
                varsStr += kvp.Key + " : " + kvp.Value + "\n";

            // Trims the last line's trailing newline so no blank line shows at the bottom.
            TBOX_Tasks.Text = tasksStr.TrimEnd('\n');
            TBOX_Vars.Text = varsStr.TrimEnd('\n');
        }
    }
}
