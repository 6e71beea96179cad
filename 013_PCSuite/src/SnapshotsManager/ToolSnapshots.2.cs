/*
 * Tracks one tool's parameter snapshots per axis, along with the tool's default parameter list.
 * SetAxis finds or creates the AxisSnapshots for an axis and exposes it through AxisSnaps.
 * SetDefaultParams asks a snapshot page to fill a SnapshotParams and joins its parameters into
 * DefaultParams. It also sorts each parameter, by mnemonic, into the motor-on or in-motion lists
 * and sets the filter-calculation flag. Setters raise PropertyChanged so bound views refresh.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using GeneralComms;

namespace PCSuite.SnapshotsManager
{
	public class ToolSnapshots : INotifyPropertyChanged
	{
		private readonly Dictionary<string, AxisSnapshots> _AxesSnapshots = new Dictionary<string, AxisSnapshots>();

		private string _ToolName;
		private string _DefaultParams;
		private AxisSnapshots _AxisSnaps;

		/// <summary>
		/// Mnemonics that set RequireCalcFilt; they are matched case-insensitively against each
		/// parameter's mnemonic.
		/// </summary>
		private static readonly List<string> _CalcFiltParams = new List<string> {"PosFiltOn", "PosFiltDef", "VelFiltOn", "VelFiltDef"};

		public string ToolName
		{
			get { return _ToolName; }
			private set
			{
				_ToolName = value;
				OnPropertyChanged("ToolName");
			}
		}

		public string DefaultParams
		{
			get { return _DefaultParams; }
			set
			{
				_DefaultParams = value;
				OnPropertyChanged("DefaultParams");
			}
		}

		public AxisSnapshots AxisSnaps
		{
			get { return _AxisSnaps; }
			set
			{
				_AxisSnaps = value;
				OnPropertyChanged("AxisSnaps");
			}
		}

		public bool RequireCalcFilt { get; private set; }
		/// <summary>
		/// Reflects only the lists filled by the most recent SetDefaultParams call.
		/// </summary>
		public bool RequireCheck => MotorOnParams.Count > 0 || InMotionParams.Count > 0;
		public List<string> MotorOnParams { get; } = new List<string>();
		public List<string> InMotionParams { get; } = new List<string>();

		public ToolSnapshots(string toolName)
		{
			ToolName = toolName;
		}

		public void SetAxis(string axis)
		{
			// An axis gets its snapshots on first use, and later calls return the same instance,
			// so snapshots survive switching between axes.
			if (!_AxesSnapshots.ContainsKey(axis))
				_AxesSnapshots.Add(axis, new AxisSnapshots());

			AxisSnaps = _AxesSnapshots[axis];
		}

		public void SetDefaultParams(ISnapshotPage isp)
		{
			SnapshotParams sp = new SnapshotParams();
			isp.AppendSnapshotParams(sp);
			StringBuilder defaultParamsSb = new StringBuilder();

			// Reset first so the flag and lists describe only this call's parameters.
			RequireCalcFilt = false;
			MotorOnParams.Clear();
			InMotionParams.Clear();

			foreach (string param in sp.Parameters)
			{
				defaultParamsSb.Append(param).Append('\n');

				// Strips an index suffix, e.g. "VelFiltOn[2]" gives "VelFiltOn"; because the test
				// is index > 0, a string starting with '[' is kept whole.
				int index = param.IndexOf('[');
				string mnemonic = index > 0 ? param.Substring(0, index) : param;

				// Once true, the flag stays true for the rest of the loop.
				if (RequireCalcFilt == false)
					RequireCalcFilt = _CalcFiltParams.Find(d => d.Equals(mnemonic, System.StringComparison.CurrentCultureIgnoreCase)) != null;

				SyvaZo.Services.MessageData mdata = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(mnemonic);
				// When mdata is null both tests compare null with false and fail, so unknown
				// mnemonics land in neither list; a parameter barred with the motor on goes only
				// to MotorOnParams, even if it is also barred in motion.
				if (mdata?.OKMotorOn == false)
					MotorOnParams.Add(param);
				else if (mdata?.OKInMotion == false)
					InMotionParams.Add(param);
			}

			// Every parameter was followed by '\n', so the final one is trimmed: "A\nB\n" becomes
			// "A\nB".
			DefaultParams = defaultParamsSb.ToString().TrimEnd('\n');
		}

		/// <summary>
		/// Empties each axis's snapshots but keeps the dictionary entries, so the current AxisSnaps
		/// object stays in use.
		/// </summary>
		public void Clear()
		{
			foreach (KeyValuePair<string, AxisSnapshots> kvp in _AxesSnapshots)
				kvp.Value.Clear();
		}

		public event PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
