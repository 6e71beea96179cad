/*
 * A homing user control that only tracks whether the user has edited it: the four parameter boxes
 * and the combo box selection handler all set IsDataChanged to true, and nothing in the control
 * sets it back to false.
 */
using System.Windows;
using System.Windows.Controls;

using MotionLib;
using PCSuiteCommons.CustomControls;

namespace ToolsLib.Homing
{
    /// <summary>
    /// Interaction logic for HomingBuiltIn.xaml
    /// </summary>
    public partial class HomingBuiltIn : UserControl
    {
        /// <summary>
        /// Only this class can write it, so once it turns true after the first edit it stays true
        /// for the life of the control.
        /// </summary>
        public bool IsDataChanged { get; private set; }

        public HomingBuiltIn()
        {
            InitializeComponent();

            // Subscribed after InitializeComponent because the boxes exist only from then on; the
            // box argument is ignored, so a change in any one of them counts the same.
            SITB_Param_1.DataChangedEvent += (box) => { IsDataChanged = true; };
            SITB_Param_2.DataChangedEvent += (box) => { IsDataChanged = true; };
            SITB_Param_3.DataChangedEvent += (box) => { IsDataChanged = true; };
            SITB_Param_4.DataChangedEvent += (box) => { IsDataChanged = true; };
        }

        public void RefreshAll()
        {

        }
        public void ApplyAll()
        {

        }

        
        public string Axis
        {
            get;
            set;
        }

        private void StartHoming()
        {
            
        }

        
        private void CBOX_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsDataChanged = true;
        }
    }
}
