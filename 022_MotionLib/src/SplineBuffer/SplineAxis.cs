/*
 * Holds one axis's membership and bad-command state for a spline buffer and notifies bindings on
 * every change. Setting IsMember directly calls back to the owner, while SetIsMember updates the
 * value without that callback, so the owner can set members from code without re-entering its own
 * handler. Setting a tooltip string marks the axis bad, and clearing membership clears the bad
 * flag.
 */
using PCSuiteCommons;
using System;
using System.ComponentModel;

namespace MotionLib.SplineBuffer
{
    public class SplineAxis : INotifyPropertyChanged
    {
        #region Properties
        public char Axis { get; }

        private bool _IsPrime;
        public bool IsPrime
        {
            get { return _IsPrime; }
            set { _IsPrime = value; OnPropertyChanged(nameof(IsPrime)); }
        }

        private bool _IsMember;
        public bool IsMember
        {
            get { return _IsMember; }
            set
            {
                _IsMember = value;
                OnPropertyChanged(nameof(IsMember));
                // A non-member is never left flagged as bad.
                if (!value) IsBadCmd = false;
                // The owner callback is skipped while SetIsMember is running.
                if (!_Ignore) OnUsedChanged?.Invoke();
            }
        }

        private bool _IsBadCmd;
        public bool IsBadCmd
        {
            get { return _IsBadCmd; }
            set { _IsBadCmd = value; OnPropertyChanged(nameof(IsBadCmd)); }
        }

        private string _BadCmdTT;
        public string BadCmdTT
        {
            get { return _BadCmdTT; }
            // Non-null text marks a bad command and null clears it; setting IsMember to false
            // clears IsBadCmd but leaves BadCmdTT as it was.
            set { _BadCmdTT = value; OnPropertyChanged(nameof(BadCmdTT)); IsBadCmd = value != null; }
        }
        #endregion Properties

        private readonly Action OnUsedChanged;
        private bool _Ignore;

        public SplineAxis(int axisIdx, Action onUsedChanged)
        {
            Axis = NumbersHelper.ToAxis(axisIdx);

            OnUsedChanged = onUsedChanged;
        }

        public void SetIsMember(bool isMember)
        {
            // _Ignore is raised around the assignment so OnUsedChanged is not invoked; property
            // change notifications still fire.
            _Ignore = true;
            IsMember = isMember;
            _Ignore = false;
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
