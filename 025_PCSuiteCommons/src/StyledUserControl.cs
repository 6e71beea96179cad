/*
 * Root class of the suite's user controls; like StyledWindow it makes sure the shared style
 * dictionaries are in reach before the control loads its XAML.
 */
using System.Windows.Controls;

namespace PCSuiteCommons
{
    public class StyledUserControl : UserControl
    {
        public StyledUserControl()
        {
            SharedStyles.MergeInto(this);
        }
    }
}
