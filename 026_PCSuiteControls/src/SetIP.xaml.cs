/*
 * Edits an IPv4 address as four SmartIntTextBox fields, one per octet, each exposed as an int
 * property.
 */
using System.Windows.Controls;

namespace PCSuiteControls
{
    public partial class SetIP : UserControl
    {
        public int IP1 { get => SITB_IP_1.Value; set => SITB_IP_1.Value = value; }
        public int IP2 { get => SITB_IP_2.Value; set => SITB_IP_2.Value = value; }
        public int IP3 { get => SITB_IP_3.Value; set => SITB_IP_3.Value = value; }
        public int IP4 { get => SITB_IP_4.Value; set => SITB_IP_4.Value = value; }
        /// <summary>
        /// True only when all four fields report valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return SITB_IP_1.IsValid && SITB_IP_2.IsValid && SITB_IP_3.IsValid && SITB_IP_4.IsValid;
            }
        }
        /// <summary>
        /// Write-only; it passes the same flag to IsSetModifiedFG on all four fields.
        /// </summary>
        public bool SetModifiedBG { set
                                    { 
                                        SITB_IP_1.IsSetModifiedFG = value;
                                        SITB_IP_2.IsSetModifiedFG = value;
                                        SITB_IP_3.IsSetModifiedFG = value;
                                        SITB_IP_4.IsSetModifiedFG = value;
                                    }
        }
        public SetIP()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Calls SetNormalForeground on each field, so all four are reset together.
        /// </summary>
        public void SetNoramlFG()
        {
            SITB_IP_1.SetNormalForeground();
            SITB_IP_2.SetNormalForeground();
            SITB_IP_3.SetNormalForeground();
            SITB_IP_4.SetNormalForeground();
        }

    }
}
