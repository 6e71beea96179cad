/*
 * Downloads a remote FPGA file to a remote unit reached through a controller connection, and shows
 * the file's and the unit's version data side by side. A Download click checks the connection and
 * password, connects, reads the unit's actual data, asks for confirmation, then hands off to
 * _HandleUserProgAndMotors, whose CheckDone and MotorsTurnedOff events lead on to
 * StartDownloadingFPGA. The controller connection is dropped while _DlFPGA runs, and its status,
 * progress and end events update the UI. When the download ends, the controller is reconnected so
 * the reported version can be compared with the file's. Each path that ends a started attempt goes
 * through FinalizeProcess, which restores the controls and clears InProgress.
 */
using SyvaZo;
using SyvaZo.Extensions;
using SyvaZo.Services;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using SyvaZo.Shared;
using QualaTix;
using StatusesLib;

namespace PCSuite.HelperClasses
{
	/// <summary>
	/// Interaction logic for RemoteFPGA.xaml
	/// </summary>
	public partial class RemoteFPGA : UserControl
	{
		/// <summary>
		/// Checks for motors and user program threads that are on and turns them off on request;
		/// its CheckDone and MotorsTurnedOff events continue the download sequence.
		/// </summary>
		private readonly HandleUserProgAndMotors _HandleUserProgAndMotors = new HandleUserProgAndMotors();
		private readonly SyvaZoDownloadFPGARemote _DlFPGA = new SyvaZoDownloadFPGARemote();
		private DateTime _StartTime;
		/// <summary>
		/// Parsed from the selected .rpd file by ReadFpgaFileInfo and set to null when parsing
		/// fails, which keeps Download disabled; it also carries the port and force flag into the
		/// download.
		/// </summary>
		private SyvaZoRemoteFpgaInfo _FpgaInfo;
		private readonly RecentBrowseHandler _RBH;
		private const string LastConnectionIndex = "LastRemoteFPGAConnectionIndex";
		private const string CantStr = "Can't proceed with Remote FPGA Download:\n";
		/// <summary>
		/// Captured when the download starts and reused by OnProcessEnded to reconnect for
		/// validation.
		/// </summary>
		private ConnectionData _ConnData;

		/// <summary>
		/// True from the confirmed start of a download until FinalizeProcess runs.
		/// </summary>
		public bool InProgress { get; private set; }

		private static string ToolNameL => MenuIcons.S_ManageFPGA;


		//**************************************************
		public RemoteFPGA() 
		{
			InitializeComponent();
			SP_Actuals.Visibility = SP_Progress.Visibility = Visibility.Collapsed;
			_HandleUserProgAndMotors.CheckDone += MotorsOnCheckDone;
			_HandleUserProgAndMotors.MotorsTurnedOff += MotorsTurnedOff;
			_DlFPGA.OnStatus += OnStatus;
			_DlFPGA.OnProgress += OnProgress;
			_DlFPGA.OnProcessEnded += OnProcessEnded;
			// Rebuilds the connection list whenever the shared list changes.
			ConnHandlerList.Instance.ConnectionsListChangedEvent += InitCommunicationComboBox;
			InitCommunicationComboBox();
			// Enter in the password box acts as a Download click, but only while the button is
			// enabled.
			TBOX_Password.PreviewKeyDown += (sender, args) =>
			{
				if (args.Key == Key.Return && BTN_Download.IsEnabled)
					BTN_Download_Click(null, null);
			};
			_RBH = new RecentBrowseHandler(CBOX_RecentBrowse, "RemoteFPGA_Browse_Recent_");
			_RBH.ReadAndUpdateRecentBrowseItems();
			// Each change of the chosen file parses it again and refreshes the file column and the
			// Download state.
			CBOX_RecentBrowse.SelectionChanged += (s, e) => RefreshFPGAVersion();
			RefreshFPGAVersion();
			// Fills 12 axis entries; the selected index later becomes the port letter through
			// NumbersHelper.ToAxis.
			for (int iA = 0; iA < 12; iA++)
			{
				CBOX_Axis.Items.Add(PCSuiteCommons.NumbersHelper.ToAxis(iA));
			}
			CBOX_Axis.SelectedIndex = 0;
		}


		//**************************************************
		private void InitCommunicationComboBox()
		{
			// Entry 0 of this combo is a placeholder, because code below maps index n to
			// ConnectionsDataList[n - 1]; the last saved index is restored, falling back to 0.
			CBOX_SelectConnection.ItemsSource = ConnHandlerList.Instance.GetConnectionsComboList();
			CBOX_SelectConnection.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(LastConnectionIndex, 0);
		}

		//**************************************************
		private void BTN_Browse_Click(object sender, RoutedEventArgs e)
		{
			var path = BrowseDlgHelper.GetFileOpen("Remote FPGA data file|*.rpd", "RemoteFPGA_Browse_StartDirectory");
			// A cancelled dialog gives an empty path, which changes nothing; otherwise the path is
			// added to the recent list and saved.
			if (!string.IsNullOrEmpty(path))
			{
				_RBH.UpdateRecentBrowseItemsListAndComboBox(path);
				_RBH.SaveRecentBrowseItems();
			}
		}

		//**************************************************
		private void BTN_Download_Click(object sender, RoutedEventArgs e)
		{
			if (!MainWindowHelper.CheckSyvaZoServerProposeRun(ToolNameL))
				return;
			try
			{
				// Index 0 is the placeholder entry; for example, index 3 maps to
				// ConnectionsDataList[2] below.
				if (CBOX_SelectConnection.SelectedIndex == 0)
					throw new Exception("Please select a connection");
				if (string.IsNullOrEmpty(TBOX_Password.Text))
					throw new Exception("Please enter password");
				if (!PasswordChecker.IsValid(TBOX_Password.Text))
					throw new Exception("Incorrect password");
				var conData = ConnHandlerList.Instance.ConnectionsDataList[CBOX_SelectConnection.SelectedIndex - 1];
				if (!ControllerIdentityContainer.IsCiMasterExt(conData.ControllerType))
					throw new Exception("Remote FPGA download is only supported for AGM400 and AGM800");
				// A boot-mode connection and any other non-Success result both stop here with a
				// message.
				var res = CommAPIWrapper.Instance.Connect(conData, false);
				if (res == ConnectResult.ConnectedInBootMode)
					throw new Exception("Remote FPGA download not supported in BOOT mode");
				if (res != ConnectResult.Success)
					throw new Exception($"Open connection failed: {res}");
				// Throws on any controller error or when the remote unit can't be connected, and
				// the general catch shows that message.
				ReadActuals();
				// A plain ArgumentException marks a user cancel, so the filtered catch below ends
				// quietly through FinalizeProcess(null).
				if (!ModalDialogHandler.Instance.Show(ToolNameL, $"Port '{GetPort()}': Are you sure you wish to replace the existing Remote FPGA?", default(EDialogTheme), "Yes", "No"))
					throw new ArgumentException();
				// The whole control stays disabled while motors are checked; StartDownloadingFPGA
				// enables it again with only the parameters and the button locked.
				IsEnabled = false;
				InProgress = true;
				// The sequence continues in MotorsOnCheckDone when CheckDone is raised.
				_HandleUserProgAndMotors.StartCheck(false);
			}
			catch (ArgumentException ex) when (ex.GetType() == typeof(ArgumentException))
			{
				FinalizeProcess(null);
			}
			catch (Exception ex)
			{
				FinalizeProcess(ex.Message);
			}
		}

		//**************************************************
		private void ReadActuals()
		{
			// CiStatus[1] is judged by CiCommons.IsRemoteConnected; if the remote is not
			// connected, CiConnect is sent once and the status is read again after 300 ms, and a
			// second failure aborts.
			char port = GetPort();
			SyvaZoEventArgs msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage($"{port}CiStatus[1]"));
			CheckErr(msg);
			if (!CiCommons.IsRemoteConnected(int.Parse(msg.MsgReceived)))
			{
				msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage($"{port}CiConnect"));
				CheckErr(msg);
				Thread.Sleep(300);
				msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage($"{port}CiStatus[1]"));
				CheckErr(msg);
				if (!CiCommons.IsRemoteConnected(int.Parse(msg.MsgReceived)))
					throw new Exception("Failed connecting to Remote Unit.\nCan't proceed with Remote FPGA Download:\n\n" +
					                      "Please make sure the Remote Unit is properly configured and operational at the 'Config/Ci' page.");
			}
			msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage($"{port}CiDeviceType"));
			CheckErr(msg);
			// The device type value is split into type and subtype, which index the CiTypes and
			// TypeToSubTypes name tables.
			CiCommons.GetTypeSubType(int.Parse(msg.MsgReceived), out int type, out int subType);
			VER_Actual.LBL_RemoteT.Content = CiCommons.CiTypes[type];
			VER_Actual.LBL_RemoteST.Content = CiCommons.TypeToSubTypes[type][subType];
			VER_Actual.LBL_FPGAVersion.Content = ReadVersion();
			VER_Actual.LBL_RemoteVar.Content = "NA";
			// Identity indices 20 to 22 are read only when the controller's CiIdentity array
			// reaches index 22; otherwise those fields show 'NA (Old FW)'.
			if (CommAPIWrapper.Instance.MessagesContainer.GetDataFromMnemonic("CiIdentity").MaxArrayIndex >= 22)
			{
				msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage($"{port}CiIdentity[20]"));
				CheckErr(msg);
				// A reply of 0 shows as NA, and any other value, such as 3, shows as 'rev 3'.
				VER_Actual.LBL_RemoteCommVer.Content = msg.MsgReceived == "0" ? "NA" : "rev " + msg.MsgReceived;
				msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage($"{port}CiIdentity[21]"));
				CheckErr(msg);
				VER_Actual.LBL_RemoteAmpVer.Content = msg.MsgReceived == "0" ? "NA" : "rev " + msg.MsgReceived;
				msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage($"{port}CiIdentity[22]"));
				CheckErr(msg);
				int fpgaSizeIdx = int.Parse(msg.MsgReceived);
				VER_Actual.LBL_FPGASize.Content = fpgaSizeIdx switch
				{
					0    => "NA",
					1    => "4K",
					2    => "8K",
					_    => $"Unknown ({fpgaSizeIdx})"
				};
			}
			else
			{
				VER_Actual.LBL_RemoteCommVer.Content = "NA (Old FW)";
				VER_Actual.LBL_RemoteAmpVer.Content = "NA (Old FW)";
				VER_Actual.LBL_FPGASize.Content = "NA (Old FW)";
			}
			SP_Actuals.Visibility = Visibility.Visible;
		}

		//**************************************************
		private string ReadVersion()
		{
			// Reads CiIdentity[4]. Any value other than 4444 is shown in thousandths, so 2105
			// gives '2.105' in current-culture formatting; at 4444 the text is built instead from
			// indices 15 to 19 by ControllerIdentityContainer.BuildVersionString.
			var port = GetPort();
			var msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage($"{port}CiIdentity[4]"));
			CheckErr(msg);
			var fpgaVer = int.Parse(msg.MsgReceived);
			if (fpgaVer != 4444)
				return (fpgaVer / 1000.0).ToString("F3");
			var vals = new List<int>();
			for (var niV = 15; niV <= 19; niV++)
			{
				msg = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage($"{port}CiIdentity[{niV}]"));
				CheckErr(msg);
				vals.Add(int.Parse(msg.MsgReceived));
			}
			return ControllerIdentityContainer.BuildVersionString(vals.ToArray());
		}

		//**************************************************
		private void CheckErr(SyvaZoEventArgs msg)
		{
			// Turns an error reply into an exception carrying the interpreted description, so each
			// caller needs only one catch for controller errors.
			if (msg.IsError)
				throw (new Exception(ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(msg)));
		}

		//**************************************************
		private void MotorsOnCheckDone(string err, List<int> activeThreads, List<char> axesOn)
		{
			// A failed status query aborts, with the error text appended to the common prefix.
			if (!string.IsNullOrEmpty(err))
			{
				FinalizeProcess(CantStr + "Failed getting Motors ON status:\n" + err);
				return;
			}
			// An empty description means nothing is running, so the download starts right away.
			var descStr = _HandleUserProgAndMotors.GetDescriptionString(activeThreads, axesOn);
			if (string.IsNullOrEmpty(descStr))
			{
				StartDownloadingFPGA();
				return;
			}
			descStr += "\nTurn everything off?";
			// Yes turns everything off and continues in MotorsTurnedOff, while Cancel aborts with
			// a message.
			if (ModalDialogHandler.Instance.Show(ToolNameL, descStr, default(EDialogTheme), "Yes", "Cancel"))
				_HandleUserProgAndMotors.StartTurnOff(activeThreads, axesOn);
			else
				FinalizeProcess(CantStr + "Some motors and/or user program threads are ON");
		}

		//**************************************************
		private void MotorsTurnedOff(string err)
		{
			if (string.IsNullOrEmpty(err))
				StartDownloadingFPGA();
			else
				FinalizeProcess(CantStr + $"Failed turning motors off:\n" + err);
		}

		//**************************************************
		private void StartDownloadingFPGA()
		{
			// UI reads and writes go through the dispatcher because this runs from the
			// motor-handler events. The port and force flag are copied into _FpgaInfo before the
			// download uses it.
			Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
			{
				BTN_Download.IsEnabled = SP_Params.IsEnabled = false;
				IsEnabled = true;
				_ConnData = ConnHandlerList.Instance.ConnectionsDataList[CBOX_SelectConnection.SelectedIndex  - 1];
				TBLOCK_Status.Text = "Starting process...";
				PBAR_DownloadProgress.Value = 0;
				SP_Progress.Visibility = PBAR_DownloadProgress.Visibility = Visibility.Visible;
				_FpgaInfo.Port = CBOX_Axis.SelectedIndex;
				_FpgaInfo.AllowForce = CHECKB_Force.IsChecked == true;
			}));
			// The shared wrapper is disconnected before the download gets it, and the download is
			// timed from here for the success message.
			CommAPIWrapper.Instance.Disconnect();
			_StartTime = DateTime.Now;
			_DlFPGA.StartDownloading(CommAPIWrapper.Instance, _ConnData, _FpgaInfo);
		}

		//**************************************************
		private void OnStatus(string status)
		{
			// The status text is set through the dispatcher before any control is touched.
			Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
			{
				TBLOCK_Status.Text = status;
			}));
		}

		//**************************************************
		private void OnProgress(int p)
		{
			Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
			{
				PBAR_DownloadProgress.Value = p;
			}));
		}

		//**************************************************
		private void OnProcessEnded(string result)
		{
			// An empty ret means success, shown with the download time by FinalizeProcess; a
			// non-empty ret is shown as the message.
			var ret = "";
			if (!string.IsNullOrEmpty(result))
				ret = $"Error downloading Remote FPGA:\n{result}";
			else
			{
				// After a successful download the controller is reconnected so the unit's version
				// can be read back.
				ConnectResult res = CommAPIWrapper.Instance.Connect(_ConnData, false);
				if (res != ConnectResult.Success)
					ret = "Download ended successfully\n" +
					      "Failed reconnecting to controller for validation.\n" +
					      $"Error: {res}\n\n" +
					      "Please contact Cynevex for support if unable to connect to the controller manually.";
				else
				{
					try
					{
						var ver = ReadVersion();
						// This is a plain string comparison, so the ReadVersion text must be
						// formatted exactly like the file's FPGAVersion.ToString().
						if (ver != _FpgaInfo.FPGAVersion.ToString())
							ret = "Download ended successfully\n" +
							      $"Reported Remote FPGA version ({ver}) doesn't match the Remote FPGA file version ({_FpgaInfo.FPGAVersion})\n\n" +
							      "Please check FPGA package integrity, or contact Cynevex for support.";
					}
					catch (Exception ex)
					{
						ret = "Download ended successfully\n" +
						      $"Failed validating Remote FPGA version: {ex.Message}\n\n" +
						      "Please contact Cynevex for support.";
					}
				}
			}
			FinalizeProcess(ret);
		}

		//**************************************************
		private void FinalizeProcess(string result)
		{
			// Every case disconnects and restores the controls first. A null result then ends
			// quietly, an empty one reports success with the elapsed time, and anything else is
			// shown as an error.
			CommAPIWrapper.Instance.Disconnect();
			Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
			{
				IsEnabled = SP_Params.IsEnabled = BTN_Download.IsEnabled = true;
				SP_Progress.Visibility = SP_Actuals.Visibility = Visibility.Collapsed;
				CHECKB_Force.IsChecked = false;
			}));
			InProgress = false;
			if (result == null)
				return;
			// For example, 12.345 s since _StartTime is shown as 12.35.
			if (result.Length == 0)
				ModalDialogHandler.Instance.Force(ToolNameL,
				                                  $"Download ended successfully\n" +
				                                  $"Download time: {(DateTime.Now - _StartTime).TotalSeconds:F02}",
				                                  EDialogTheme.Success);
			else
				ModalDialogHandler.Instance.Force(ToolNameL, result);
		}

		//**************************************************
		private void RefreshFPGAVersion()
		{
			var read = ReadFpgaFileInfo();
			// Runs after the read, so a failed parse, which nulls _FpgaInfo, disables Download.
			SetDownloadBtnEnabled();
			VER_File.LBL_FPGAVersion.Content = !read ? "Fail VER file" : _FpgaInfo.FPGAVersion.ToString();
			VER_File.LBL_FPGASize.Content = !read ? "Fail VER file" : _FpgaInfo.FPGASize;
			// A type or subtype outside the name tables shows as BAD! with the raw value instead
			// of throwing; for example, UnitType -1 gives "BAD! '-1'".
			VER_File.LBL_RemoteT.Content = 
				!read 
					? "Fail VER file" 
					: _FpgaInfo.UnitType < 0 || _FpgaInfo.UnitType >= CiCommons.CiTypes.Count 
						? $"BAD! '{_FpgaInfo.UnitType}'" 
						: CiCommons.CiTypes[_FpgaInfo.UnitType];
			VER_File.LBL_RemoteST.Content = 
				!read 
					? "Fail VER file" 
					: !CiCommons.TypeToSubTypes.ContainsKey(_FpgaInfo.UnitType) 
						? $"BAD! '{_FpgaInfo.UnitType}'" 
						: !CiCommons.TypeToSubTypes[_FpgaInfo.UnitType].ContainsKey(_FpgaInfo.UnitSubType) 
							? $"BAD! '{_FpgaInfo.UnitSubType}'" 
							: CiCommons.TypeToSubTypes[_FpgaInfo.UnitType][_FpgaInfo.UnitSubType];
			VER_File.LBL_RemoteVar.Content = !read ? "Fail VER file" : _FpgaInfo.VariantStr;
			VER_File.LBL_RemoteAmpVer.Content = !read ? "Fail VER file" : _FpgaInfo.AmpVersionStr;
			VER_File.LBL_RemoteCommVer.Content = !read ? "Fail VER file" : _FpgaInfo.CommVersionStr;
		}

		//**************************************************
		private bool ReadFpgaFileInfo()
		{
			// With no selected file, _FpgaInfo keeps its previous value and false is returned; a
			// file that fails to parse shows the error and clears _FpgaInfo.
			if (!(CBOX_RecentBrowse.SelectedItem is string fName))
				return false;
			try
			{
				_FpgaInfo = new SyvaZoRemoteFpgaInfo(fName);
				return true;
			}
			catch (Exception ex)
			{
				ModalDialogHandler.Instance.Force(ToolNameL, ex.Message);
				_FpgaInfo = null;
				return false;
			}
		}

		private void CBOX_SelectConnection_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			SetDownloadBtnEnabled();
			// Only real connection entries are saved, so the placeholder is never restored as the
			// default.
			if (CBOX_SelectConnection.SelectedIndex > 0)
				SettingsHandler.Instance.SetSettingsData(LastConnectionIndex, CBOX_SelectConnection.SelectedIndex.ToString(CultureInfo.InvariantCulture));
		}

		private char GetPort()
		{
			var port = 'A';
			// Read through the dispatcher so ReadActuals and ReadVersion can use it from any
			// thread; the port is the axis letter for the selected index.
			Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
			{
				port = PCSuiteCommons.NumbersHelper.ToAxis(CBOX_Axis.SelectedIndex);
			}));
			return port;
		}

		private void SetDownloadBtnEnabled()
		{
			// Download needs a real connection, a selected file and a successfully parsed file.
			BTN_Download.IsEnabled = CBOX_SelectConnection.SelectedIndex > 0 && CBOX_RecentBrowse.SelectedIndex >= 0 && _FpgaInfo != null;
		}
	}
}
