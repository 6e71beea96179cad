/*
 * Keeps one process-wide record of whether each of twelve scheme axes is in edit or tune mode,
 * along with a data-changed flag and the message and sampling-rate sources used when no controller
 * is connected. Mode changes go through SetMode, which stores the new mode and then notifies the
 * watch windows and the DCModeChanged subscriber. Messages, SamplesPerSecond and
 * InitParameterSelectionM check the connection state on every call and pick either live controller
 * data or the offline fallbacks. The offline message container should be set before editing
 * starts.
 */
using SyvaZo;
using SyvaZo.Services;
using DrawControl.Enums;
using DrawControl.Watch;
using PCSuiteControls.ParameterSelection;
using System;
using System.Collections.Generic;

namespace DrawControl.Modes.General
{
    /// <summary>
    /// Manages DC modes.
    /// </summary>
    internal class DCModeManager
    {
        #region Variables
        /// <summary>
        /// The DC modes container (DC mode per scheme axis).
        /// </summary>
        private readonly List<DCModes> _Modes = new List<DCModes>();

        /// <summary>
        /// Lazy defers creation until Instance is first read and, in its default mode, builds
        /// exactly one instance even when first access is concurrent.
        /// </summary>
        private static readonly Lazy<DCModeManager> _Lazy = new Lazy<DCModeManager>(() => new DCModeManager());
        private bool _DataChanged;
        private ControllerMessagesContainer _OfflineMessages;
        #endregion

        #region Properties
        public Action<DCModes, string> DCModeChanged { get; set; }
        public Action<bool> OnDataChanged { get; set; }
        public static DCModeManager Instance { get { return _Lazy.Value; } }
        /// <summary>
        /// When enabled it won't call OnDataChanged if DataChanged is set.
        /// </summary>
        public bool IgnoreDataChanged { get; set; }
        public bool DataChanged
        {
            get { return _DataChanged; }
            set
            {
                // While IgnoreDataChanged is set, the new value is not stored either, so
                // DataChanged keeps its old value and no callback fires.
                if (IgnoreDataChanged) return;
                _DataChanged = value;
                // Otherwise the callback fires on every set, even when the value is unchanged.
                OnDataChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// If DrawControlWPF is not connected to controller,
        /// we need to specify controller type manually.
        /// </summary>
        public int OfflineControllerType { get; set; }
        public bool SavingCustomSubsystem { get; set; }
        public ControllerMessagesContainer Messages
        {
            get
            {
                // Without a connection this returns the offline container, which is the
                // CommAPIWrapper container captured at construction until
                // SetOfflineMessagesContainer replaces it.
                if (!CommAPIWrapper.Instance.IsConnected)
                    return _OfflineMessages;
                return CommAPIWrapper.MessagesContainer;
            }
        }
        public int SamplesPerSecond
        {
            get
            {
                // Offline, the rate is the default for OfflineControllerType rather than one read
                // from a controller.
                if (!CommAPIWrapper.Instance.IsConnected)
                    return ControllerIdentityContainer.DefaultSamplingRate(OfflineControllerType);
                return CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
            }
        }
        #endregion

        #region Construction

        private DCModeManager()
        {
            _OfflineMessages = CommAPIWrapper.MessagesContainer;
            // There are twelve slots, one per axis index, and all start in Edit. GetMode and
            // SetMode index this list with ToAxisIdx, so they rely on that index falling in 0 to
            // 11.
            for (int ii = 0; ii < 12; ii++)
            {
                _Modes.Add(DCModes.Edit);
            }
        }
        #endregion

        /// <summary>
        /// Sets up offline messages container. Should be set before any edit.
        /// </summary>
        public void SetOfflineMessagesContainer(ControllerMessagesContainer omc)
        {
            _OfflineMessages = omc;
        }

        #region Methods 

        /// <summary>
        /// Gets DC mode of specific scheme axis.
        /// </summary>
        public DCModes GetMode(string schemeAxis)
        {
            return _Modes[SyvaZoAxisHelper.ToAxisIdx(schemeAxis)];
        }

        public bool IsTuneMode(string schemeAxis)
        {
            return GetMode(schemeAxis) == DCModes.Tune;
        }

        public bool IsEditMode(string schemeAxis)
        {
            return GetMode(schemeAxis) == DCModes.Edit;
        }

        /// <summary>
        /// Sets DC mode for specific scheme axis.
        /// </summary>
        public void SetMode(string schemeAxis, DCModes mode)
        {
            // The mode is stored before the notifications, so listeners that call GetMode see the
            // new value.
            _Modes[SyvaZoAxisHelper.ToAxisIdx(schemeAxis)] = mode;
            WatchWindowsDataMngr.Instance.ChangeMode(schemeAxis, mode);
            DCModeChanged?.Invoke(mode, schemeAxis);
        }

        /// <summary>
        /// Sets DC mode to Edit for all tabs.
        /// </summary>
        public void SetAllToEdit()
        {
            // Each axis goes through SetMode, so notifications fire for all twelve axes even when
            // an axis is already in Edit.
            for (int ii = 0; ii < 12; ii++)
            {
                //InTune -> InEdit mode.
                SetMode(SyvaZoAxisHelper.ToAxisStr(ii), DCModes.Edit);
            }
        }

        public List<string> GetTuneSchemes()
        {
            var fx = new List<string>();

            for (int ii = 0; ii < 12; ii++)
            {
                if (_Modes[ii] == DCModes.Tune)
                    fx.Add(SyvaZoAxisHelper.ToAxisStr(ii));
            }
            return fx;
        }


        public void InitParameterSelectionM(ParameterSelectionM psm, string schemeAxis)
        {
            if (CommAPIWrapper.Instance.IsConnected)
            {
                psm.Connect(schemeAxis);
                return;
            }
            // At this point Messages returns the offline container, since the connected case has
            // already returned.
            psm.InitOffline(schemeAxis, Messages);
        }
        #endregion
    }
}
