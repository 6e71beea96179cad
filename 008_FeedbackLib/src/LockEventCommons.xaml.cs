/*
 * Shared control with the source and LockEventMode combo boxes that LockEventSrc binds to;
 * LabelWidth gives both labels one width.
 */
using System.Windows;
using PCSuiteCommons;

namespace FeedbackLib
{
    /// <summary>
    /// Interaction logic for LockEventCommons.xaml
    /// </summary>
    public partial class LockEventCommons : StyledUserControl
    {
        public int LabelWidth
        {
            set
            {
                LBL_1.Width =
                    LBL_2.Width = value;
            }
        }

        public LockEventCommons()
        {
            InitializeComponent();
        }
    }
}
