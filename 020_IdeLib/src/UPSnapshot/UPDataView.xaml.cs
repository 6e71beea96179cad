/*
 * Holds and shows one thread's last captured snapshot. SetNewSnapshot takes the 15 replies from
 * the parent's read in a fixed order: ten ProgSnapVal values, then four ProgSnapSrc codes, then
 * the axis Time. It copies the values, turns the source codes into parameter names, works out the
 * wall-clock fault time and replaces the error code at value index 8 with its description. It then
 * raises change events. The parent sets IsSnapshotHappend and IsNewSnapshotAvailable, and the
 * refresh button passes the request back through OnRefreshSnapshot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteControls;
using PCSuiteControls.ParameterSelection;
using PCSuiteCommons.CustomControls;

namespace IdeLib.UPSnapshot
{
    public partial class UPDataView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The owning control sets this to its own snapshot read; the refresh button only invokes
        /// it.
        /// </summary>
        public Action OnRefreshSnapshot { get; set; }

        public int TargetThreadNum { get; set; }

        private bool _IsSnapshotHappend;
        public bool IsSnapshotHappend
        {
            get { return _IsSnapshotHappend; }
            set { _IsSnapshotHappend = value; OnPropertyChanged("IsSnapshotHappend"); }
        }

        private bool _IsNewSnapshotAvailable;
        public bool IsNewSnapshotAvailable
        {
            get { return _IsNewSnapshotAvailable; }
            set
            {
                _IsNewSnapshotAvailable = value;
                OnPropertyChanged("IsNewSnapshotAvailable");
            }
        }

        private bool _IsConnected;
        public bool IsConnected
        {
            get { return _IsConnected; }
            set { _IsConnected = value; OnPropertyChanged("IsConnected"); }
        }

        public string Axis { get; set; }
        public int StackDepth { get; set; } = CommAPIWrapper.IdentityContainer.UP_DepthOfNumStack;

        private readonly CanDescriptionBuilder _CDB = new CanDescriptionBuilder();

        public string SnapshotTime { get; set; } = "";
        public List<string> SnapshotValues { get; } = new List<string>();
        public List<string> SnapshotUserParameters { get; } = new List<string>();
        public List<Boolean> SnapshotUserParamValueIsValid { get; } = new List<Boolean>();

        private const int ProgSnapValMaxIndexPerThread = 10;
        private const int ProgSnapSrcMaxIndexPerThread = 4;
        /// <summary>
        /// Index 9 is the last value of the thread's block. The parent polls that value, and -1
        /// there means nothing was captured.
        /// </summary>
        private const int SnapValIsSnapshotValidIndex = ProgSnapValMaxIndexPerThread - 1;
        /// <summary>
        /// Position 14 is the axis Time reply, which comes right after the ten values and the four
        /// sources.
        /// </summary>
        private const int SnapshotValuesTimeParamIndex = ProgSnapValMaxIndexPerThread + ProgSnapSrcMaxIndexPerThread;
        private const int SnapshotValuesProgErrorParamIndex = ProgSnapValMaxIndexPerThread - 2;
        public UPDataView()
        {
            // Fills the lists to a fixed size here, so SetNewSnapshot can assign by index and the
            // SnapshotValues[8] binding has an item from the start.
            for (int i = 1; i <= ProgSnapValMaxIndexPerThread; i++)
            {
                SnapshotValues.Add("");
            }
            for (int i = 1; i <= ProgSnapSrcMaxIndexPerThread; i++)
            {
                SnapshotUserParameters.Add("");
                SnapshotUserParamValueIsValid.Add(false);
            }
            InitializeComponent();
        }

        public void SetNewSnapshot(List<SyvaZoEventArgs> results)
        {
            // Needs at least 15 results; a shorter list throws when it is indexed.
            for (int i = 0; i < ProgSnapValMaxIndexPerThread; i++) SnapshotValues[i] = results[i].MsgReceived;
            int index = 0;
            for (int i = ProgSnapValMaxIndexPerThread; i < SnapshotValuesTimeParamIndex; i++)
            {
                int tmp;
                // A source code that doesn't parse leaves the previous name and validity flag in
                // place; a code of 0 shows as undefined.
                if (Int32.TryParse(results[i].MsgReceived, out tmp))
                {
                    SnapshotUserParamValueIsValid[index] = (tmp != 0);
                    SnapshotUserParameters[index] = (tmp == 0) ? "undefined" : _CDB.GetParameterFromCanDescription(Int32.Parse(results[i].MsgReceived), CommAPIWrapper.MessagesContainer);
                }
                index++;
            }
            SetSnapshotTime(results[SnapshotValuesTimeParamIndex].MsgReceived, results[SnapValIsSnapshotValidIndex].MsgReceived);
            SetSnapshotProgError(results[SnapshotValuesProgErrorParamIndex].MsgReceived);

            // The lists are plain List objects, so the bindings read the new entries only when a
            // change is raised for the whole property.
            OnPropertyChanged("SnapshotTime");
            OnPropertyChanged("SnapshotValues");
            OnPropertyChanged("SnapshotUserParameters");
            OnPropertyChanged("SnapshotUserParamValueIsValid");
        }

        private void SetSnapshotProgError(String progErrorVal)
        {
            int tmpProgErrorVal;
            if (Int32.TryParse(progErrorVal, out tmpProgErrorVal))
            {
                // Replaces the raw error code copied into index 8 with its text. A code that isn't
                // numeric stays as received, and TB_ProgErrorValue still shows the raw code.
                SnapshotValues[SnapshotValuesProgErrorParamIndex] = ControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(tmpProgErrorVal);
            }

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => TB_ProgErrorValue.Text = progErrorVal));
        }

        public void Connect(string axis)
        {
            IsConnected = true;
            Axis = axis;
        }

        public void Disconnect()
        {
            IsConnected = false;
        }

        private void SetSnapshotTime(String timeParameter, String faultTimeInSec)
        {
            // Both replies are seconds on the controller clock, and their difference is how long
            // ago the fault happened, counted back from the PC's current time. Example: a Time of
            // 1000 and a fault time of 940 give now minus 60 s. Input that isn't numeric makes
            // Int32.Parse throw.
            TimeSpan t1 = new TimeSpan(0, 0, Int32.Parse(timeParameter));
            TimeSpan t2 = new TimeSpan(0, 0, Int32.Parse(faultTimeInSec));
            SnapshotTime = ((DateTime.Now) - (t1 - t2)).ToString();           
        }

        private void Button_RefreshSnapshotClick(object sender, RoutedEventArgs e)
        {
            OnRefreshSnapshot?.Invoke();
            // Hides the button once the refresh is requested; the parent shows it again when it
            // polls a different snapshot value.
            IsNewSnapshotAvailable = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(String propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
