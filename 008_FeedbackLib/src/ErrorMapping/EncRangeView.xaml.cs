/*
 * Shows one encoder row: a label and an integer box for the range start.
 */
using System.Windows.Controls;

namespace FeedbackLib.ErrorMapping
{
    /// <summary>
    /// Interaction logic for EncRangeView.xaml
    /// </summary>
    public partial class EncRangeView : UserControl
    {
        /// <summary>
        /// Write-only; EncName and RangeTT push text straight into the label and the box tooltip,
        /// while IsRangeValid reads the box's IsValid.
        /// </summary>
        public string EncName { set { LBL_Name.Content = value; } }
        public string RangeTT { set { SITB_Enc_RangeFrom.ToolTip = value; } }
        public bool IsRangeValid { get { return SITB_Enc_RangeFrom.IsValid; } }
        public EncRangeView()
        {
            InitializeComponent();
        }
    }
}
