/*
 * Hosts the three encoder range rows and checks or resets them together.
 */
using System;
using System.Windows.Controls;


namespace FeedbackLib.ErrorMapping
{
    /// <summary>
    /// Interaction logic for EncodersRangeView.xaml
    /// </summary>
    public partial class EncodersRangeView : UserControl
    {
        public EncodersRangeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks the rows in use in order and throws ArgumentException for the first invalid one;
        /// for example nEnc 2 checks only rows 1 and 2, and 0 or less checks none.
        /// </summary>
        public void TryValidate(int nEnc)
        {
            if ((nEnc > 0) && !Enc_1_V.IsRangeValid)
                throw new ArgumentException("Invalid 1'st encoder range");
            if ((nEnc > 1) && !Enc_2_V.IsRangeValid)
                throw new ArgumentException("Invalid 2'nd encoder range");
            if ((nEnc > 2) && !Enc_3_V.IsRangeValid)
                throw new ArgumentException("Invalid 3'rd encoder range");
        }
        /// <summary>
        /// Resets all three range boxes through SetNormalForeground, whatever the number of
        /// encoders in use.
        /// </summary>
        public void ClearRangeChanged()
        {
            Enc_1_V.SITB_Enc_RangeFrom.SetNormalForeground();
            Enc_2_V.SITB_Enc_RangeFrom.SetNormalForeground();
            Enc_3_V.SITB_Enc_RangeFrom.SetNormalForeground();
        }
    }
}
