/*
 * The spline buffer page's shared state, bound by the page and its SplineBufferView: the axes
 * with their member and prime flags, whether the active axis runs the buffer (MotionStat with
 * motion mode 18, as the page starts it), and whether any member has an algorithm to disable.
 * Start and ChangeAxis arm one refresh: when the next status cycle ends, the members saved for
 * the active axis are set, the active axis becomes the prime (it holds the buffer's times), and
 * OnRefreshEnded is raised once, without the per-axis callbacks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SyvaZo.Services;
using GeneralServices;
using StatusesLib;

namespace MotionLib.SplineBuffer
{
    public class SplineStatus : INotifyPropertyChanged
    {
        /// <summary>
        /// Prefix of the settings key under which the page saves the members, per active axis.
        /// </summary>
        public const string MemberAxesByAxis = "SplineBuffMemberAxes_";
        private const int BufferMotionMode = 18;

        #region Properties

        public Action OnRefreshEnded { get; set; }

        private List<SplineAxis> _SplineAxes = new List<SplineAxis>();
        public List<SplineAxis> SplineAxes
        {
            get { return _SplineAxes; }
            set { _SplineAxes = value; OnPropertyChanged(nameof(SplineAxes)); }
        }

        /// <summary>
        /// The prime axis's letter, or the active axis's before the first refresh.
        /// </summary>
        public char PrimeAxis => SplineAxes.FirstOrDefault(d => d.IsPrime)?.Axis ?? (string.IsNullOrEmpty(_Axis) ? ' ' : _Axis.ToAxisChar());

        private bool _AnyAxisBadCmd;
        public bool AnyAxisBadCmd
        {
            get { return _AnyAxisBadCmd; }
            set { _AnyAxisBadCmd = value; OnPropertyChanged(nameof(AnyAxisBadCmd)); }
        }

        private bool _InBuffMotion;
        public bool InBuffMotion
        {
            get { return _InBuffMotion; }
            set { _InBuffMotion = value; OnPropertyChanged(nameof(InBuffMotion)); }
        }

        #endregion

        private readonly StatusHandlerSimple _StatusHandler = new StatusHandlerSimple(false, true);
        private string _Axis;
        private bool _Started;
        /// <summary>
        /// Set by Start and ChangeAxis, cleared by the status cycle that ends their refresh.
        /// </summary>
        private bool _Refreshing;

        public SplineStatus()
        {
            _StatusHandler.OnCycle += CycleEnded;
        }

        public void Start(string axis)
        {
            _Started = true;
            ChangeAxis(axis);
        }

        public void Stop()
        {
            _Started = false;
            _Refreshing = false;
            _StatusHandler.Stop();
            InBuffMotion = false;
        }

        public void ChangeAxis(string axis)
        {
            _Axis = axis;
            _Refreshing = true;
            if (!_Started)
                return;

            _StatusHandler.Stop();
            _StatusHandler.Start((uint)(StatusUpdateRate.GetRefreshRateByKey(StatusUpdateRate.EmbeddedStatuses) * 1000),
                new List<string> { $"{axis}MotionStat", $"{axis}MotionMode" });
        }

        /// <summary>
        /// Replies come as MotionStat, then MotionMode; a failed cycle still ends a refresh.
        /// </summary>
        internal void CycleEnded(List<SyvaZoEventArgs> results, string error)
        {
            if (string.IsNullOrEmpty(error) && results.Count == 2 &&
                int.TryParse(results[0].MsgReceived, out int motionStat) && int.TryParse(results[1].MsgReceived, out int motionMode))
                InBuffMotion = motionStat != 0 && motionMode == BufferMotionMode;

            if (!_Refreshing)
                return;
            _Refreshing = false;

            // Saved as one flag per axis, e.g. "True,False,True"; a missing or bad entry is no member.
            string saved = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(MemberAxesByAxis + _Axis, "");
            string[] flags = saved.Split(',');
            for (int i = 0; i < SplineAxes.Count; i++)
            {
                SplineAxes[i].SetIsMember(i < flags.Length && bool.TryParse(flags[i], out bool isMember) && isMember);
                SplineAxes[i].IsPrime = SplineAxes[i].Axis == _Axis.ToAxisChar();
            }
            OnPropertyChanged(nameof(PrimeAxis));

            OnRefreshEnded?.Invoke();
        }

        #region INPC

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INPC
    }
}
