/*
 * Editing model for a state block's code. It adds entry, during and exit flags to EditFuncModel
 * and fills all of them from a code container in one call.
 */
using DrawControl.Blocks;

namespace DrawControl.BlockDialogWindows.SpecialAreas
{
    public class StateBlockEditCodeModel : EditFuncModel
    {
        private bool _OnEntry;
        private bool _OnDuring;
        private bool _OnExit;

        public bool OnEntry
        {
            get { return _OnEntry; }
            set
            {
                _OnEntry = value;
                OnPropertyChanged(nameof(OnEntry));
            }
        }

        public bool OnDuring
        {
            get { return _OnDuring; }
            set
            {
                _OnDuring = value;
                OnPropertyChanged(nameof(OnDuring));
            }
        }

        public bool OnExit
        {
            get { return _OnExit; }
            set
            {
                _OnExit = value;
                OnPropertyChanged(nameof(OnExit));
            }
        }

        public void SetData(StateBlockCodeContainer codeContainer)
        {
            // A null container leaves every value as it was. Expression is assigned last, and
            // doing so also refreshes the character counter.
            if (codeContainer == null) { return; }

            OnEntry = codeContainer.OnEntry;
            OnDuring = codeContainer.OnDuring;
            OnExit = codeContainer.OnExit;
            Expression = codeContainer.Code;
        }
    }
}
