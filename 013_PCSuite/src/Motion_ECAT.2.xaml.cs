/*
 * Hosts three switchable sub-views (an operation-mode view and two PDO views) behind tab buttons,
 * remembering the last chosen tab in settings and restoring it when constructed. Mode changes
 * reported by the status control are passed to the operation-mode view. Connect enables the page,
 * refreshes both PDO views and stores the axis, while Disconnect disables it and notifies the
 * status control and operation-mode view. A shared graphic viewer sits in the recording area and
 * is swapped for placeholder text when given up.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using DataRecLib;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib.EtherCAT;
using PCSuiteControls;

namespace PCSuite
{
	/// <summary>
	/// Interaction logic for Motion_ECAT.xaml
	/// </summary>
	public partial class Motion_ECAT : UserControl, IMainTool, IRecordingTool, IPageWithStatus
	{
		GraphicViewerControl _GraphicViewerControl;
		String _Axis;
		readonly OperMode _OperMode;
		readonly PDO _RxPDO;
		readonly PDO _TxPDO;
		const String OperModeStr = "Operation Mode";
		const String RxPdoStr = "Rx PDO’s map. objects";
		const String TxPdoStr = "Tx PDO’s map. objects";
		const String LastTab = "ECAT_SubTool";

		readonly FloatingDataRecUsedText _FloatingDataRecUsed;

		public Motion_ECAT()
		{
			_OperMode = new OperMode();
			// The two PDO views differ only by this flag; the Rx view gets true.
			_RxPDO = new PDO(true);
			_TxPDO = new PDO(false);
			_FloatingDataRecUsed = new FloatingDataRecUsedText();
			InitializeComponent();
			CTRL_Statuses.OnOperModeChanged += _OperMode.SetOperationMode;
			CTRL_Statuses.OnOperModeDispChanged += _OperMode.SetOperationModeDsiplay;
			TAB_Buttons.AddButton(OperModeStr);
			TAB_Buttons.AddButton(RxPdoStr);
			TAB_Buttons.AddButton(TxPdoStr);
			TAB_Buttons.ButtonClickedEvent += TabClicked;
			// Runs after TabClicked is subscribed, so the restored tab sets the content; a failed
			// read falls back to the operation-mode tab.
			TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastTab, OperModeStr));
			BTN_Refresh.Click += (s, e) =>
			{
				_RxPDO.Refresh();
				_TxPDO.Refresh();
			};
			// Disabled until Connect is called.
			IsEnabled = false;
		}

		#region IMainTool members

		public void Connect(string axis)
		{
			IsEnabled = true;
			CTRL_Statuses.Connect();
			_RxPDO.Refresh();
			_TxPDO.Refresh();
			AxisChanged(axis);
		}

		public void Disconnect()
		{
			IsEnabled = false;
			CTRL_Statuses.Disconnect();
			_OperMode.Disconnect();
		}

		public bool IsCanExitPage()
		{
			// IsDataChanged returns false, so the dialog is never reached and exit is always
			// allowed.
			return !IsDataChanged()
				   || ModalDialogHandler.Instance.Show(OperMode.ToolStr, "Are you sure you wish to lose your changes?", EDialogTheme.Message_Box_OK_Theme, "Yes", "No");
		}

		public bool IsDataChanged() => false;

		public bool IsAllowedConnected() => true;

		public bool DoShowCommunicationCombo() => true;

		public bool DoShowGeneralButtons() => true;

		public bool DoShowAxisCombo() => true;

		public void AxisChanged(string axis)
		{
			_Axis = axis;
		}

		public void ViewChanged(string newView)
		{

		}
		#endregion

		#region IRecordingTool members

		public void SetGraphicControl(object graphicViewerControl)
		{
			// A non-GraphicViewerControl argument makes this cast throw.
			_GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
			CC_DataRec.Content = _GraphicViewerControl;
		}

		public bool IsGraphicControlEnabledInCurrentView() => true;

		public void ForfeitGraphicControl(bool doForfeit)
		{
			// Restoring shows whatever SetGraphicControl stored, which is null if it was never
			// called.
			if (doForfeit)
				CC_DataRec.Content = _FloatingDataRecUsed;
			else
				CC_DataRec.Content = _GraphicViewerControl;
		}

		#endregion

		#region IPageWithStatus members

		public void SetStatusControl(object statusControl)
		{
			StatusContainer.Content = statusControl;
		}

		#endregion

		#region Subtools selection handling

		private void TabClicked(object sender, SimpleEvent_EventArgs e)
		{
			// Saved before switching, so the initial ClickButton also rewrites the setting.
			SettingsHandler.Instance.SetSettingsData(LastTab, e.Message);
			switch (e.Message)
			{
				case RxPdoStr:
					CC_Main.Content = _RxPDO;
					BTN_Refresh.Visibility = Visibility.Visible;
					break;
				case TxPdoStr:
					CC_Main.Content = _TxPDO;
					BTN_Refresh.Visibility = Visibility.Visible;
					break;
				// Catches the operation-mode tab and any unrecognised message; only the PDO views
				// use the refresh button.
				default:
					CC_Main.Content = _OperMode;
					BTN_Refresh.Visibility = Visibility.Collapsed;
					break;
			}
		}
		#endregion
	}
}
