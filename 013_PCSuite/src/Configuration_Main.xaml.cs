/*
 * Shows one configuration tool at a time and lets the user step through an ordered list of named
 * tools with Prev and Next buttons. Apply and refresh requests go to the current tool after the
 * tool area and button panel are disabled, and the end and error handlers enable them again.
 * Apply-and-next sets a flag that the download-ended handler reads to raise
 * InternalToolChangedEvent with the next tool's name. A shared graphic viewer is shown in the
 * data-recording area unless it is forfeited, and then a floating placeholder text is shown
 * instead. SetTool has to run before the other calls, because they use mCurrentTool without a null
 * check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Threading;
using ConfigurationLib;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteControls;
using Action = System.Action;

namespace PCSuite
{
	/// <summary>
	/// Interaction logic for Configuration_Main.xaml
	/// </summary>
	public partial class Configuration : UserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, ISnapshotPage
	{
		private GraphicViewerControl mGVC;
		private readonly Dictionary<string, IConfiguration> mConfigurationNameToTool = new Dictionary<string, IConfiguration>();
		/// <summary>
		/// Order of this list decides the Prev/Next sequence; mCurrentToolIndex is a position in
		/// it.
		/// </summary>
		private readonly List<string> mConfigurationToolsName = new List<string>();
		private int mCurrentToolIndex;
		private IConfiguration mCurrentTool;
		/// <summary>
		/// Set by ApplyAll and read when a download ends to decide whether to move on to the next
		/// tool.
		/// </summary>
		private bool mIsNextAfterApply;
		private readonly FloatingDataRecUsedText mFloatingDataRecUsed = new FloatingDataRecUsedText();

		public event SimpleEvent InternalToolChangedEvent;

		public Configuration()
		{
			InitializeComponent();
			// Controls stay disabled until a refresh or apply finishes and an end handler enables
			// them.
			SetControlEnabled(false);
		}

		public void SetTool(string name, string localName)
		{
			// An unknown name is ignored, so the current tool and the buttons stay as they were.
			if (!mConfigurationNameToTool.ContainsKey(name)) return;
			LBL_PageName.Content = localName;
			mCurrentTool = mConfigurationNameToTool[name];
			CC_Main.Content = mCurrentTool;
			SetGVC();

			// With three tools, index 0 disables Prev only and index 2 disables Next only, while
			// index 1 enables both.
			this.mCurrentToolIndex = mConfigurationToolsName.IndexOf(name);
			this.BTN_Prev.IsEnabled = this.mCurrentToolIndex != 0;
			this.BTN_Next.IsEnabled = this.mCurrentToolIndex != mConfigurationToolsName.Count - 1;
		}

		public void Connect(string axis)
		{
			mCurrentTool.Connect(axis);
			// DiscreteIOs and AnalogIOs tools only connect here; the others also get the axis set
			// and a refresh.
			if (IsNeedExplicitRefresh()) AxisChanged(axis);
		}
		public void Disconnect()
		{
			mCurrentTool.Disconnect();
			SetControlEnabled(false);
		}
		public bool IsCanExitPage()
		{
			// Returns the user's answer, so true means leave and drop the changes.
			if (IsDataChanged())
				return ModalDialogHandler.Instance.Show(LBL_PageName.Content as string, "Are you sure you wish to lose your changes?", EDialogTheme.ETT_Default, "Yes", "No");
			return true;
		}
		public bool IsDataChanged()
		{
			return mCurrentTool.IsDataChanged();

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
			mCurrentTool.Axis = axis;
			SetControlEnabled(false);

			if (IsNeedExplicitRefresh())
				mCurrentTool.RefreshAll();
		}
		public void ViewChanged(string newView)
		{
		}
		public void SetGraphicControl(object graphicViewerControl)
		{
			// Stored so it can be shown again after a forfeit and handed to later tools.
			mGVC = (GraphicViewerControl)graphicViewerControl;
			SetGVC();
		}
		public bool IsGraphicControlEnabledInCurrentView()
		{
			return true;
		}
		public void ForfeitGraphicControl(bool doForfeit)
		{
			if (doForfeit)
			{
				// Viewer is shown elsewhere, so the floating placeholder takes its place.
				CC_DataRec.Content = mFloatingDataRecUsed;
				return;
			}
			
			SetGVC();
			
		}

		public void ApplyAll()
		{
			ApplyAll(false);
		}

		public void RefreshAll()
		{
			BTN_RefreshAll_Click(null, null);
		}

		public void AppendSnapshotParams(SnapshotParams p)
		{
			((ISnapshotPage)mCurrentTool).AppendSnapshotParams(p);
		}

		public Action<string> RequestAxisChange { get; set; }

		public Action OpenFloatingFuncs { get; set; }

		private void SetGVC()
		{
			CC_DataRec.Content = mGVC;

			// Only a Config_Feedback tool gets the viewer reference; other tools just have it
			// shown beside them.
			var controller = CC_Main.Content as Config_Feedback;

			if (controller != null)
				controller.GVC = mGVC;
		}

		private bool IsNeedExplicitRefresh()
		{
			return !(mCurrentTool is ConfigurationLib.Discrete.DiscreteIOs) && !(mCurrentTool is ConfigurationLib.Analog.AnalogIOs);
		}

		private void BTN_RefreshAll_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			SetControlEnabled(false);
			mCurrentTool.RefreshAll();
		}

		private void BTN_ApplyAll_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			ApplyAll(false);
		}

		private void ApplyAll(bool isNextAfterDone)
		{
			this.mIsNextAfterApply = isNextAfterDone;
			SetControlEnabled(false);
			mCurrentTool.ApplyAll();
		}

		private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
		{
			SetControlEnabled(true);
		}

		private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
		{
			SetControlEnabled(true);
		}
		private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
		{
			SetControlEnabled(true);

			// Flag is checked on the dispatcher thread, after the controls have been enabled
			// again.
			this.Dispatcher.Invoke(
				DispatcherPriority.Normal,
				new Action(
					() =>
						{
							// On the last tool, index plus one is out of range and
							// InvokeToolChanged ignores it.
							if (mIsNextAfterApply)
								InvokeToolChanged(mCurrentToolIndex + 1);
						}
				));
		}

		private void BTN_Prev_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			InvokeToolChanged(this.mCurrentToolIndex - 1);
		}

		private void BTN_Next_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			InvokeToolChanged(this.mCurrentToolIndex + 1);
		}

		private void BTN_ApplyAndNext_OnClick(object sender, System.Windows.RoutedEventArgs e)
		{
			ApplyAll(true);
		}

		private void InvokeToolChanged(int toolIdx)
		{
			// With four tools, index -1 or 4 is ignored, so Prev on the first tool does nothing.
			if (toolIdx < 0 || toolIdx >= this.mConfigurationToolsName.Count)
				return;

			if (this.InternalToolChangedEvent != null)
				this.InternalToolChangedEvent(this, new SimpleEvent_EventArgs(this.mConfigurationToolsName[toolIdx]));
		}

		private void SetControlEnabled(bool isEnabled)
		{
			// Invoke runs the change on the UI thread and waits for it, so comms-thread handlers
			// can call this.
			this.Dispatcher.Invoke(
				DispatcherPriority.Normal,
				new Action(
					() =>
					{
						this.CC_Main.IsEnabled = isEnabled;
						this.DP_Buttons.IsEnabled = isEnabled;
					}
				));
		}
	}
}
