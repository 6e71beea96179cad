using System.Windows.Controls;
using GeneralServices.Interfaces;

namespace PCSuite
{
	/// <summary>
	/// Description for HowTo.
	/// </summary>
    public partial class HowTo : UserControl, IMainTool
	{
		/// <summary>
		/// HowTo constructor.
		/// </summary>
        public HowTo()
		{
			// Connect, Disconnect, AxisChanged and ViewChanged stay empty because no content here
			// depends on the axis or the link.
			InitializeComponent();
		}
		
        /// <summary>
        /// Connect Method
        /// </summary>
        public void Connect(string axis)
        {
        }
        /// <summary>
        /// Disconnect Method.
        /// </summary>
        public void Disconnect()
        {
        }
        /// <summary>
        /// IsCanExitPage Method.
        /// </summary>
        public bool IsCanExitPage()
        {
            // No edits can be lost on this page, so the host may always switch away from it.
            return true;
        }
        /// <summary>
        /// IsDataChanged Method.
        /// </summary>
        public bool IsDataChanged()
        {
            // The page holds no editable settings, so the host never needs to prompt for saving.
            return false;
        }
        /// <summary>
        /// IsAllowedConnected Method.
        /// </summary>
        public bool IsAllowedConnected()
        {
            // The help text needs no controller, so an open connection is not a reason to leave.
            return true;
        }
        /// <summary>
        /// DoShowCommunicationCombo Method.
        /// </summary>
        public bool DoShowCommunicationCombo()
        {
            // Communication, axis and general buttons stay visible while help is shown.
            return true;
        }
        /// <summary>
        /// DoShowGeneralButtons Method.
        /// </summary>
        public bool DoShowGeneralButtons()
        {
            return true;
        }
        /// <summary>
        /// DoShowAxisCombo Method.
        /// </summary>
        public bool DoShowAxisCombo()
        {
            return true;
        }
        /// <summary>
        /// AxisChanged Method.
        /// </summary>
        public void AxisChanged(string axis)
        {
        }
        /// <summary>
        /// ViewChanged Method.
        /// </summary>
        public void ViewChanged(string newView)
        {
        }
	}
}
