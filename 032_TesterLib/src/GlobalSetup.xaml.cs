/*
 * Holds the test-wide settings that the panel binds to through its own DataContext: selected axes,
 * motion timing, the motor-off flag, the parameters file and the golden reference plants. Changing
 * GoldResponseIdx refreshes the golden section through SetGoldUI, and DataChanged gathers dirty
 * flags from this class, BrowseFileM, every axis and RefPlant. ValidateAndReadParamsFile checks
 * the choices before a run, and ReadFromXML and WriteToXML keep the same nodes under
 * Tester/GlobalSetup. ParamsBackupRestore sends parameter lists through two bulk senders,
 * publishes progress as bindable properties and reports each result as a message string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using SyvaZo.Services;
using GeneralServices;
using LanguageRes = QualaTix.MenuIcons;
using PCSuiteCommons;
using TesterLib.Models;

namespace TesterLib
{
	/// <summary>
	/// Interaction logic for GlobalSetup.xaml
	/// </summary>
	public partial class GlobalSetup : UserControl, INotifyPropertyChanged
	{
		public const string TesterStr = "Tester";
		/// <summary>The controller parameters that turn a motor on/off and set its motion mode.</summary>
		public const string MotorOnParAssignment = "MotorOn";
		public const string MotionModeParAssignment = "MotionMode";
		/// <summary>
		/// InitAxesList always builds exactly this many axis models, for indexes 0 to 7, and
		/// ReadFromXML reads that many saved axis nodes in order.
		/// </summary>
		public const int MaxNumOfAxes = 8;

		public static string ToolNameL => LanguageRes.S_ToolsTest;

		#region DependencyProps

		#region Param Props

		#region Reset flag
		private bool _DataChanged;
		/// <summary>
		/// The getter is true if any of the four sources is dirty. Setting false clears every child
		/// flag as well, but setting true only sets the local flag.
		/// </summary>
		public bool DataChanged {
			get {
				if (_DataChanged || BrowseFileM.DataChanged ||
					GlobalAxes.Any(d => d.DataChanged) || RefPlant.DataChanged) {
					return true;
				}
				return false;
			}
			set {
				_DataChanged = value;
				if (!value) {
					BrowseFileM.DataChanged = false;
					foreach (var a in GlobalAxes) {
						a.DataChanged = false;
					}
					RefPlant.DataChanged = false;
				}
			}
		}
		#endregion

		#region Ident golden Data
		/// <summary>
		/// These match the ComboBox SelectedIndex: 0 is None, 1 is Single reference and 2 is
		/// Envelope.
		/// </summary>
		public bool IsGoldenEnvelope => GoldResponseIdx == 2;
		public bool GoldenUsed => GoldResponseIdx > 0;
		#endregion

		#region Test globals
		public List<AxisModel> GlobalAxes { get; } = new List<AxisModel>();

		/// <summary>
		/// A new list is built on every call, so callers get a snapshot of the checked axes.
		/// </summary>
		public List<AxisModel> CheckedAxes => GlobalAxes.Where(d => d.IsChecked).ToList();

		private int _PTPTimeoutMsec;

		/// <summary>
		/// These setters mark DataChanged and raise PropertyChanged even when the value is the
		/// same, so loading or resetting also counts as a change.
		/// </summary>
		public int PTPTimeoutMsec {
			get => _PTPTimeoutMsec;
			set {
				DataChanged = true;
				_PTPTimeoutMsec = value;
				OnPropertyChanged("PTPTimeoutMsec");
			}
		}

		private int _WaitAfterPTPMsec;

		public int WaitAfterPTPMsec {
			get => _WaitAfterPTPMsec;
			set {
				DataChanged = true;
				_WaitAfterPTPMsec = value;
				OnPropertyChanged("WaitAfterPTPMsec");
			}
		}

		private bool _TurnMotorsOffAtEnd;

		public bool TurnMotorsOffAtEnd {
			get => _TurnMotorsOffAtEnd;
			set {
				DataChanged = true;
				_TurnMotorsOffAtEnd = value;
				OnPropertyChanged("TurnMotorsOffAtEnd");
			}
		}

		#endregion

		#region Params File

		public BrowseFileModel BrowseFileM { get; } = new BrowseFileModel();

		#endregion

		#region AFR
		public RefPlantModel RefPlant { get; } = new RefPlantModel(TesterStr, "TesterGraphParent");
		
		private int _GoldResponseIdx;
		/// <summary>
		/// The setter calls SetGoldUI, which uses named XAML elements, so it must not run before
		/// InitializeComponent.
		/// </summary>
		public int GoldResponseIdx {
			get => _GoldResponseIdx;
			set {
				DataChanged = true;
				_GoldResponseIdx = value;
				OnPropertyChanged(nameof(GoldResponseIdx));
				SetGoldUI();
			}
		}
		#endregion

		#endregion

		#endregion
		readonly Action<AxisModel> _CheckedChanged;

		/// <summary>
		/// _CheckedChanged is stored first because InitAxesList hands it to every axis. The axis
		/// list is filled before InitializeComponent so the first binding sees it, and
		/// ClearGoldRefSetup comes after so SetGoldUI finds its elements.
		/// </summary>
		public GlobalSetup(Action<AxisModel> checkedChanged)
		{
			_CheckedChanged = checkedChanged;

			InitAxesList();

			InitializeComponent();
			DataContext = this;
			ClearGoldRefSetup();
		}

		/// <summary>
		/// Throws an ArgumentException for the first failed check, in this order: no axes,
		/// unsupported axes, invalid axis parameters, parameters file, zero timeout, then the
		/// golden reference for Ident tests only.
		/// </summary>
		public void ValidateAndReadParamsFile(TestDescriptionBase description)
		{
			List<AxisModel> checkedAxes = CheckedAxes;
			if (checkedAxes.Count == 0) {
				throw new ArgumentException("No axes selected for tests");
			}
			// An axis is unsupported when its index is at or beyond the controller's axis count.
			// With 4 axes, indexes 4 to 7 are rejected.
			List<AxisModel> unsuported = checkedAxes
				.Where(a => a.Axis.ToAxisIdx() >= IdentityContainer.NumberOfAxes)
				.ToList();
			if (unsuported.Count == 1) {
				throw new ArgumentException(
					$"The following axis is unsupported by connected controller: '{unsuported[0].Axis}'");
			}
			if (unsuported.Count > 1) {
				// Each axis is quoted and followed by a comma, and the last comma is trimmed, so
				// two axes give 'a','b'.
				string axes = unsuported.Aggregate("",
					(c, n) => $"{c}'{n.Axis}',").TrimEnd(',');
				throw new ArgumentException("The following axes are unsupported by connected controller: " + axes);
			}
			// The loop throws on the first invalid axis, so only that one is reported.
			foreach (AxisModel model in checkedAxes.Where(model => !model.IsValid)) {
				throw new ArgumentException($"Invalid '{model.Axis}' axis parameters");
			}
			BrowseFileM.ReadParametersIfNeed();
			if (PTPTimeoutMsec == 0) {
				throw new ArgumentException("'Motion timeout' can't be 0");
			}
			if (description.XmlTag != "Ident" || GoldResponseIdx == 0) {
				return;
			}
			if (string.IsNullOrEmpty(RefPlant.AFRFile)) {
				throw new ArgumentException("Golden response reference file not selected");
			}
			if (GoldResponseIdx == 1 && RefPlant.PlantIdx == -1) {
				throw new ArgumentException("Golden response reference plant not selected");
			}
			// An envelope needs two selected, different plants. For example, PlantIdx 3 with
			// PlantTwoIdx 3 is rejected, as is either one at -1.
			if (GoldResponseIdx == 2 && 
				(RefPlant.PlantIdx == -1 || RefPlant.PlantTwoIdx == -1 || 
				 RefPlant.PlantIdx == RefPlant.PlantTwoIdx)) {
				throw new ArgumentException("Invalid Golden response reference plants");
			}
		}

		/// <summary>
		/// For tests other than Ident, the golden panel is collapsed and the mode is forced to
		/// None, which also sets DataChanged.
		/// </summary>
		public void SetTestType(TestDescriptionBase description)
		{
			bool isIdent = description.XmlTag == "Ident";
			SP_IdentGolden.Visibility = isIdent ? Visibility.Visible : Visibility.Collapsed;
			if (!isIdent) {
				GoldResponseIdx = 0;
			}
		}

		#region Global funcs

		/// <summary>
		/// Every setter used here marks DataChanged true, so a reset panel reads as changed.
		/// </summary>
		public void Reset()
		{
			InitAxesList();
			PTPTimeoutMsec = 0;
			WaitAfterPTPMsec = 0;
			TurnMotorsOffAtEnd = false;
			BrowseFileM.ParamsFileUsed = false;
			BrowseFileM.ParamsFile = "";
			ClearGoldRefSetup();
		}

		/// <summary>
		/// -1 stands for no plant selected, which is the value the validation checks for.
		/// </summary>
		private void ClearGoldRefSetup()
		{
			GoldResponseIdx = 0;
			RefPlant.ReadAndSetAfrFile("", -1, -1);
		}

		private void InitAxesList()
		{
			// The list is refilled in place because the property is get-only. A List raises no
			// change events of its own, and raising GlobalAxes again hands the ItemsControl the
			// same list, which rebuilds nothing; its view is refreshed so the rows show the new
			// models (otherwise typing after New would edit the dropped ones).
			GlobalAxes.Clear();
			for (var i = 0; i < MaxNumOfAxes; i++) {
				GlobalAxes.Add(new AxisModel(i.ToAxis(), _CheckedChanged));
			}
			System.Windows.Data.CollectionViewSource.GetDefaultView(GlobalAxes).Refresh();
			OnPropertyChanged(nameof(GlobalAxes));
		}

		#endregion

		#region File save functions

		/// <summary>
		/// int.Parse and bool.Parse throw on a missing or malformed node. GoldResponseIdx is the
		/// exception: when its node is absent, the golden setup is cleared and the plant nodes are
		/// not read.
		/// </summary>
		public void ReadFromXML(XmlHandler r)
		{
			const string baseStr = "Tester/" + nameof(GlobalSetup);
			PTPTimeoutMsec = int.Parse(r.ReadTextNode(baseStr + "/" + nameof(PTPTimeoutMsec)));
			WaitAfterPTPMsec = int.Parse(r.ReadTextNode(baseStr + "/" + nameof(WaitAfterPTPMsec)));
			TurnMotorsOffAtEnd = bool.Parse(r.ReadTextNode(baseStr + "/" + nameof(TurnMotorsOffAtEnd)));
			BrowseFileM.ParamsFileUsed = bool.Parse(r.ReadTextNode(baseStr + "/" + nameof(BrowseFileM.ParamsFileUsed)));
			BrowseFileM.ParamsFile = r.ReadTextNode(baseStr + "/" + nameof(BrowseFileM.ParamsFile));

			System.Xml.XmlNodeList axes = r.GetXmlNodeByName(baseStr + "/" + nameof(GlobalAxes) + "/" + nameof(AxisModel));
			// This runs over all GlobalAxes, so the file needs at least that many AxisModel nodes,
			// matched to axes by position.
			for (int i = 0; i < GlobalAxes.Count; i++) {
				GlobalAxes[i].ReadFromXML(axes[i]);
			}

			string goldIdxStr = r.ReadTextNode(baseStr + "/" + nameof(GoldResponseIdx));
			if (goldIdxStr == null) {
				ClearGoldRefSetup();
				return;
			}
			// Setting the index first runs SetGoldUI, so UsePlantTwo is set before the reference
			// file is read.
			GoldResponseIdx = int.Parse(goldIdxStr);

			string afrFile = r.ReadTextNode(baseStr + "/" + nameof(RefPlant.AFRFile));
			int plantIdx = int.Parse(r.ReadTextNode(baseStr + "/" + nameof(RefPlant.PlantIdx)));
			int plantTwoIdx = int.Parse(r.ReadTextNode(baseStr + "/" + nameof(RefPlant.PlantTwoIdx)));
			RefPlant.ReadAndSetAfrFile(afrFile, plantIdx, plantTwoIdx);
		}

		/// <summary>
		/// Top-level values are written at indent 2 and axis entries at 3. EndSection(2) closes the
		/// axes section at the same level it was opened.
		/// </summary>
		public void WriteToXML(XmlTextWriterExt writer)
		{
			const int ind = 2;
			writer.WriteNode(nameof(PTPTimeoutMsec), PTPTimeoutMsec.ToString(), ind, false);
			writer.WriteNode(nameof(WaitAfterPTPMsec), WaitAfterPTPMsec.ToString(), ind, false);
			writer.WriteNode(nameof(TurnMotorsOffAtEnd), TurnMotorsOffAtEnd.ToString(), ind, false);
			BrowseFileM.WriteToXML(writer, ind);

			writer.StartSection(nameof(GlobalAxes), ind);
			const int subInd = ind + 1;
			foreach (var a in GlobalAxes) {
				a.WriteToXML(writer, subInd, false);
			}
			writer.EndSection(2);
			// The golden fields are written even when the mode is None, so ReadFromXML finds every
			// node it parses after the index.
			writer.WriteNode(nameof(GoldResponseIdx), GoldResponseIdx.ToString(), ind, false);
			writer.WriteNode(nameof(RefPlant.AFRFile), RefPlant.AFRFile, ind, false);
			writer.WriteNode(nameof(RefPlant.PlantIdx), RefPlant.PlantIdx.ToString(), ind, false);
			writer.WriteNode(nameof(RefPlant.PlantTwoIdx), RefPlant.PlantTwoIdx.ToString(), ind, false);
		}

		#endregion

		/// <summary>
		/// Mode 1 hides the second-plant row and note, mode 2 shows them, and any other value hides
		/// the browse button and the file panel. Hidden keeps layout space, whereas the Collapsed
		/// state in SetTestType does not.
		/// </summary>
		private void SetGoldUI()
		{
			switch (GoldResponseIdx) {
				case 1:
					BTN_BrowseGold.Visibility = Visibility.Visible;
					TBLOCK_GoldenNote.Text = "Identification file must contain at least 1 plant";
					SP_GoldenFile.Visibility = Visibility.Visible;
					LBL_GoldenLow.Content = "Select plant:";
					SP_GoldenHigh.Visibility = Visibility.Hidden;
					TBLOCK_2RefNote.Visibility = Visibility.Hidden;
					RefPlant.UsePlantTwo = false;
					break;
				case 2:
					BTN_BrowseGold.Visibility = Visibility.Visible;
					TBLOCK_GoldenNote.Text = "Identification file must contain at least 2 plants";
					SP_GoldenFile.Visibility = Visibility.Visible;
					LBL_GoldenLow.Content = "Ref 1:";
					SP_GoldenHigh.Visibility = Visibility.Visible;
					TBLOCK_2RefNote.Visibility = Visibility.Visible;
					RefPlant.UsePlantTwo = true;
					break;
				default:
					BTN_BrowseGold.Visibility = Visibility.Hidden;
					TBLOCK_GoldenNote.Text = "";
					SP_GoldenFile.Visibility = Visibility.Hidden;
					RefPlant.UsePlantTwo = false;
					break;
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}

	/// <summary>
	/// Runs parameter backup and restore through separate bulk senders and exposes InProgress,
	/// Procedure, NumOfParams and CurrentParam for binding. The done callbacks receive an empty
	/// string on success or an error message.
	/// </summary>
	public class ParamsBackupRestore : INotifyPropertyChanged
	{
		private bool _InProgress;
		private string _Procedure;
		private int _NumOfParams;
		private int _CurrentParam;

		public bool InProgress {
			get => _InProgress;
			set {
				_InProgress = value;
				OnPropertyChanged("InProgress");
			}
		}

		public string Procedure {
			get => _Procedure;
			set {
				_Procedure = value;
				OnPropertyChanged("Procedure");
			}
		}

		public int NumOfParams {
			get => _NumOfParams;
			set {
				_NumOfParams = value;
				OnPropertyChanged("NumOfParams");
			}
		}

		public int CurrentParam {
			get => _CurrentParam;
			set {
				_CurrentParam = value;
				OnPropertyChanged("CurrentParam");
			}
		}

		internal Action<string> OnDoneBackup { get; set; }
		internal Action<string> OnDoneRestore { get; set; }

		/// <summary>
		/// With two senders, each one's progress and done handlers are wired once in the
		/// constructor, and each done handler knows which operation finished.
		/// </summary>
		private readonly GeneralComms.BulkSender _Backup = new GeneralComms.BulkSender(true) {
			SuppressErrorMessage = true
		};

		private readonly GeneralComms.BulkSender _Restore = new GeneralComms.BulkSender(true) {
			SuppressErrorMessage = true
		};

		private string _BackupFile;

		internal ParamsBackupRestore()
		{
			_Backup.OnProgress += p => {
				CurrentParam = p;
			};
			_Restore.OnProgress += p => {
				CurrentParam = p;
			};

			_Backup.OnDone += DoneBackup;
			// Clears InProgress and passes the sender's state string straight to OnDoneRestore.
			_Restore.OnDone += (r, s) => {
				InProgress = false;
				OnDoneRestore(s);
			};
		}

		/// <summary>
		/// The file name is stored because the file is only written later, in DoneBackup, after the
		/// sender reports all results.
		/// </summary>
		internal void Backup(string file, List<string> parameters)
		{
			_BackupFile = file;
			Procedure = "Backing up Parameters";
			CurrentParam = 0;
			NumOfParams = parameters.Count;
			InProgress = true;
			_Backup.Send(parameters);
		}

		/// <summary>
		/// If the file read fails, nothing is sent and the exception message goes to OnDoneRestore.
		/// </summary>
		internal void Restore(string file)
		{
			try {
				List<string> parameters = new ParametersFileReader().ReadAllParameters(file, "A", true, null);
				Procedure = "Restoring Parameters";
				CurrentParam = 0;
				NumOfParams = parameters.Count;
				InProgress = true;
				_Restore.Send(parameters);
			} catch (Exception exc) {
				OnDoneRestore?.Invoke(exc.Message);
			}
		}

		/// <summary>
		/// A non-empty state is treated as a failure. Otherwise each result adds its sent message
		/// as the parameter key with the reply parsed as an int. For example, a reply of "1200" is
		/// stored as 1200, while a non-numeric reply throws and is reported.
		/// </summary>
		private void DoneBackup(List<SyvaZoEventArgs> results, string state)
		{
			// InProgress is cleared before any step that can fail, so progress ends even when an
			// error is reported.
			InProgress = false;
			try {
				if (!string.IsNullOrEmpty(state)) {
					throw new Exception(state);
				}
				var pFile = new ParametersFileWriter("Tester Parameters Backup", _BackupFile, null);
				for (int i = 0; i < results.Count; i++) {
					pFile.AddParameter(results[i].MsgSent, int.Parse(results[i].MsgReceived));
				}
				// WriteFile returns error text, and an empty or null result means success.
				string err = pFile.WriteFile(false, null, null);
				if (!string.IsNullOrEmpty(err)) {
					throw new Exception(err);
				}
				OnDoneBackup?.Invoke("");
			} catch (Exception exc) {
				OnDoneBackup?.Invoke(exc.Message);
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
