/*
 * Holds the recording panel's check box and force-trigger, start and upload buttons, with no logic
 * beyond loading its markup.
 */
using System.Windows.Controls;

namespace DataRecLib.DataRecControl
{
    /// <summary>
    /// Interaction logic for DataRecordingControlView.xaml
    /// </summary>
    public partial class DataRecordingControlView : UserControl
    {
        public DataRecordingControlView()
        {
            InitializeComponent();
        }
    }
}
