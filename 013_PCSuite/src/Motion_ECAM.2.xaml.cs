/*
 * Hosts the ECAM editor page as a UserControl that passes connection, axis, apply/refresh and
 * change-tracking requests to a single ECAM_Main instance, and builds its snapshot list from the
 * ECAMTableNum mnemonic. A tab bar switches the main area between that editor and its ECAM_Graph,
 * and the chosen tab is saved under the "ECAM_SubTool" setting. The editor starts disabled and is
 * enabled only when Connect finds the ECAMTableNum mnemonic. The recording viewer comes from
 * outside and can be swapped for the _FloatingDataRecUsed control.
 */
using SyvaZo;
using SyvaZo.Services;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib.ECAM;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Motion_ECAM.xaml
    /// </summary>
    public partial class Motion_ECAM : UserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
	{
		private const string _ECAMGraphStr = "ECAM Graph";

		private readonly ECAM_Main _ECAM_Main = new();
		private GraphicViewerControl _GraphicViewerControl;
		private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new();
		private string _Axis;

		public Motion_ECAM()
		{
			InitializeComponent();
			TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;
			TAB_Buttons.AddButton("ECAM");
			TAB_Buttons.AddButton(_ECAMGraphStr);

			// When no tab was saved, "ECAM" is used as the default selection.
			string SelectedButton = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("ECAM_SubTool", "ECAM");
			TAB_Buttons.ClickButton(SelectedButton);
			EnableConnectedControl(false);
		}

		public void Connect(string axis)
		{
			// The key is upper-cased to ECAMTABLENUM before the lookup; without that key Connect
			// returns early, leaving _Axis unchanged and the editor disabled.
			if (!CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey("ECAMTableNum".ToUpper()))
				return;

			_Axis = axis;
			_ECAM_Main.Connect(_Axis);
			EnableConnectedControl(true);
		}

		public void Disconnect()
		{
			// The editor is disabled even if Connect had returned early.
			_ECAM_Main.Disconnect();
			this.EnableConnectedControl(false);
		}

		public bool IsCanExitPage()
		{
			// With no unsaved changes the page may close without a dialog; otherwise the dialog's
			// result decides.
			return !IsDataChanged() || ModalDialogHandler.Instance.Show("ECAM", "Are you sure you wish to lose your changes?", EDialogTheme.BLUE, "Yes", "No");
		}

		public bool IsDataChanged()
		{
			return _ECAM_Main.IsDataChanged;
		}

		public bool IsAllowedConnected()
		{
			return true;
		}

		public bool DoShowCommunicationCombo()
		{
			return true;
		}

		public bool DoShowGeneralButtons()
		{
			return true;
		}

		public bool DoShowAxisCombo()
		{
			return true;
		}

		public void AxisChanged(string axis)
		{
			// Only updates the axis on the editor; it neither reconnects nor changes the enabled
			// state.
			_ECAM_Main.Axis = axis;
		}

		public void ViewChanged(string newView)
		{
		}

		public void SetGraphicControl(object graphicViewerControl)
		{
			// The cast throws InvalidCastException if any other type is passed.
			_GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
			CC_DataRec.Content = _GraphicViewerControl;
		}

		public bool IsGraphicControlEnabledInCurrentView()
		{
			return true;
		}

		public void ForfeitGraphicControl(bool doForfeit)
		{
			// Passing false restores the stored viewer, which is null if SetGraphicControl has not
			// run yet.
			CC_DataRec.Content = doForfeit ? _FloatingDataRecUsed : _GraphicViewerControl;
		}

		public void ApplyAll()
		{
			_ECAM_Main.ApplyAll();
		}

		public void RefreshAll()
		{
			_ECAM_Main.RefreshAll();
		}

		public void SetStatusControl(object statusControl)
		{
			this.StatusContainer.Content = statusControl;
		}

		public void AppendSnapshotParams(SnapshotParams p)
		{
			MessageData m = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ECAMTableNum");
			// An unknown mnemonic adds nothing at all, not even the table-number entry.
			if (m == null)
				return;

			p.AppendParams(new List<string>() { "ECAMTableNum" });

			// Tables run from 1 to MaxValue inclusive; for example, MaxValue 4 appends commands
			// for tables 1, 2, 3 and 4, while a MaxValue below 1 leaves only the ECAMTableNum
			// entry.
			for (int TableNum = 1; TableNum <= m.MaxValue; TableNum++)
			{
				p.AppendParams(ECAM_Master.GetSnapshotCommands(TableNum));
			}
		}

		private void EnableConnectedControl(bool isEnabled)
		{
			// Runs on the editor's Dispatcher so callers on other threads can toggle it; Invoke
			// blocks until the change is made. Only the editor is disabled, so the tab bar stays
			// usable.
			_ECAM_Main.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
			{
				_ECAM_Main.IsEnabled = isEnabled;
			}));
		}

		private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
		{
			// Any other message leaves the content unchanged, but it is still saved as the
			// selected tab.
			if (e.Message == "ECAM")
				CC_Main.Content = _ECAM_Main;
			else if (e.Message == _ECAMGraphStr)
				CC_Main.Content = _ECAM_Main.ECAM_Graph;

			SettingsHandler.Instance.SetSettingsData("ECAM_SubTool", e.Message);
		}
	}
}
