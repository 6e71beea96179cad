/*
 * Hosts a filter editor for either the position or the velocity loop of one axis and exposes it as
 * a snapshot page. The constructor forwards the manager's events and builds five Bode chart
 * buttons. Connect stores the axis and reads the size of the controller's filter-on message,
 * capping it at five. It then enables the matching buttons and hands that count to the manager.
 * RefreshAll and ApplyAll upload or download through the manager using that stored Axis, so
 * Connect must run first. Disconnect zeroes the count and clears the changed flag.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using SyvaZo;
using SyvaZo.Services;
using Charter;
using GeneralComms;
using GeneralServices;
using PCSuiteControls;

namespace TuningLib.PIV
{
    /// <summary>
    /// Displays N position / velocity loop filters readback, filter definition and Bode chart button
    /// </summary>
    public partial class PosVelFilters : UserControl, ISnapshotPage
    {
        #region fields

        private readonly FiltersManager _FiltersManager;    // Manages filters transactions for a single axis
        /// <summary>
        /// Filled by InitBodeButtons in the constructor; Connect enables button i only while i is
        /// below the filter count.
        /// </summary>
        private readonly List<Button> _BodeButtons = new List<Button>();

        private readonly string _TypeStr;       // Used for unified messages of velocity / position

        #endregion

        #region Constructor

        public PosVelFilters(bool isPosition)
        {
            InitializeComponent();

            _TypeStr = FilterCommon.CategoryStr(isPosition);

            _FiltersManager = new FiltersManager(isPosition);
            // Errors keep the manager's sender, while the upload and download end events are
            // re-raised with this control as sender.
            _FiltersManager.ErrorEvent += delegate(object s, SimpleEvent_EventArgs e) { ErrorEvent?.Invoke(s, e); };
            _FiltersManager.UploadEndedEvent += delegate(object s, SimpleEvent_EventArgs e) { UploadEndedEvent?.Invoke(this, e); };
            _FiltersManager.DownloadEndedEvent += delegate(object s, SimpleEvent_EventArgs e) { DownloadEndedEvent?.Invoke(this, e); };
            // The manager is itself placed in the content control, so its editing UI appears
            // inside this page.
            CC_Filters.Content = _FiltersManager;

            // Each Bode button calls ShowFilterChart; until Connect runs, the buttons have no link
            // to the controller's filter count.
            FilterCommon.InitBodeButtons(5, 50.0, _BodeButtons, SP_Bode, ShowFilterChart);
        }

        #endregion

        #region ISnapshotPage

        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        public string Axis { get; set; }

        public bool IsDataChanged
        {
            get
            {
                return _FiltersManager.IsDataChanged;
            }
        }

        public void Connect(string axis)
        {
            Axis = axis;
            // Stays 0 when the controller does not know the filter-on mnemonic, which disables
            // every Bode button and leaves the manager with no filters.
            int newNumOfFilters = 0;

            var msgName = Filter.GetFiltOnMessage(_FiltersManager.IsPosition).ToUpper();
            if (CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey(msgName))
            {
                newNumOfFilters = CommAPIWrapper.MessagesContainer.MnemonicToData[msgName].MaxArrayIndex;
            }

            const int MAX_SUPPORTED_FILTERS = 5;
            // Example: a controller reporting 8 filters triggers the dialog, and the count becomes
            // 5, enabling all five buttons.
            if (newNumOfFilters > MAX_SUPPORTED_FILTERS)
            {
                ModalDialogHandler.Instance.Force(_TypeStr + " Filters", string.Format("Controller reported {0} {1} filters.\nUp to {2} filters is supported.\nSetting to {3} filters.\n\n{4}",
                    newNumOfFilters, _TypeStr, MAX_SUPPORTED_FILTERS, MAX_SUPPORTED_FILTERS, "Please contact Cynevex for support"));
                newNumOfFilters = MAX_SUPPORTED_FILTERS;
            }

            for (int i = 0; i < _BodeButtons.Count; i++)
            {
                _BodeButtons[i].IsEnabled = i < newNumOfFilters;
            }

            // Set after the buttons are updated; the capped value is the one the manager works
            // with.
            _FiltersManager.NumOfFilters = newNumOfFilters;
        }

        public void Disconnect()
        {
            _FiltersManager.NumOfFilters = 0;
            _FiltersManager.IsDataChanged = false;
        }

        public void RefreshAll()
        {
            _FiltersManager.StartUploading(Axis);
        }

        public void ApplyAll()
        {
            _FiltersManager.StartDownloading(Axis);
        }

        /// <summary>
        /// Lists every filter-on and filter-definition entry, 1-based, for the snapshot; for
        /// example, a MaxArrayIndex of 3 yields NAME[1], NAME[2] and NAME[3]. Unlike Connect, these
        /// loops are not capped at five.
        /// </summary>
        public void AppendSnapshotParams(SnapshotParams p)
        {
            List<string> parameters = new List<string>();

            // filters on
            string filtOnMsgName = Filter.GetFiltOnMessage(_FiltersManager.IsPosition);
            MessageData filtOnMsg = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(filtOnMsgName);

            for (int filterIdx = 1; filterIdx <= filtOnMsg.MaxArrayIndex; filterIdx++)
            {
                parameters.Add(string.Format("{0}[{1}]", filtOnMsgName, filterIdx));
            }

            // filter defin
            string filtDefMsgName = Filter.GetFiltDefMessage(_FiltersManager.IsPosition);
            MessageData filtDefMsg = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(filtDefMsgName);

            for (int filterIdx = 1; filterIdx <= filtDefMsg.MaxArrayIndex; filterIdx++)
            {
                parameters.Add(string.Format("{0}[{1}]", filtDefMsgName, filterIdx));
            }

            p.AppendParams(parameters);
        }

        #endregion

        #region Handling Events

        private void ShowFilterChart(int filterIdx)
        {
            var values = _FiltersManager.GetFiltDefParams(filterIdx, true);
            // filterIdx is zero-based, so the title shows it plus one; button 0 shows as Filter
            // #1.
            ModalFilterChart.ShowFilterChartNoScale(string.Format("{0} Filter #{1}", _TypeStr, filterIdx + 1), values);
        }

        #endregion
    }
}
