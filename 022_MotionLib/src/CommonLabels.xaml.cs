/*
 * A WPF label panel whose speed label callers can hide.
 */
using System.Windows;
using System.Windows.Controls;

namespace MotionLib {
	/// <summary>
	/// Interaction logic for CommonLabels.xaml
	/// </summary>
	public partial class CommonLabels : UserControl {
		public CommonLabels() {
			this.InitializeComponent();
		}

        public bool HideSpeed {
            // Collapsed, not Hidden, so the hidden label frees its layout space.
            set { LBL_Speed.Visibility = value ? Visibility.Collapsed : Visibility.Visible; }
        }
    }
}
