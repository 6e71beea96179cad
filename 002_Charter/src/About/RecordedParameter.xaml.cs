/*
 * Displays one recorded parameter's header as a row: its index, mnemonic, CAN code and units, with
 * a placeholder when the mnemonic is empty.
 */
using System.Windows.Controls;

namespace Charter.About
{
    /// <summary>
    /// Interaction logic for RecordedParameter.xaml
    /// </summary>
    public partial class RecordedParameter : UserControl
    {
        public RecordedParameter(int paramIndex, RecParamHeader rph)
        {
            InitializeComponent();

            LBL_Index.Content = paramIndex;
            TBOX_Parameter.Text = string.IsNullOrEmpty(rph.Mnemonic) ? "NA (old rec. file)" : rph.Mnemonic;
            TBOX_CAN_Code.Text = rph.ComplexCAN.ToString();
            TBOX_UserUnits.Text = rph.UserUnits.ToString();

            // A ComplexCAN of 0 collapses the row, so it takes no layout space.
            if (rph.ComplexCAN == 0)
                this.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
