/*
 * Code-behind for the custom-object panel; it only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SyvaZo;
using GeneralServices;

namespace MotionLib.EtherCAT
{
    public partial class CustomObj
    {
        public CustomObj()
        {
            InitializeComponent();
        }
    }
}
