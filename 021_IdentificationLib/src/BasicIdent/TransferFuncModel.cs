/*
 * Holds which signal an identification measures: this axis's position, a chosen other axis's
 * position, or this axis's motor current, stored as an index into TransferFunction. The axis list
 * is built from the controller's axis count or replaced by a custom list, and choosing the
 * free-axis function shows the axis selector. GetAxisAndMessage turns the choice into the axis and
 * signal keyword to use. IsDefaultTransfer, GetTransferDescription and GetDefForReport describe
 * the choice for reports. Changing the index or the axis sets DataChanged.
 */
using SyvaZo;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace IdentificationLib.BasicIdent
{
    /// <summary>
    /// View model to manage ident tranfer function data
    /// </summary>
    public class TransferFuncModel : INotifyPropertyChanged
    {
        private int _TransferFuncIdx;
        private Visibility _TransferAxisVisibility;
        private List<string> _TransferFuncAxes;
        private string _TransferFuncAxis;

        /// <summary>
        /// During ident is runing data should be freezed
        /// Try to disable ui during ident run
        /// </summary>
        public bool DataChanged { get; set; }

        public int TransferFuncIdx
        {
            get => _TransferFuncIdx;
            set
            {
                DataChanged = true;
                _TransferFuncIdx = value;
                // The axis selector is shown only for the free-axis function; every other choice
                // collapses it.
                TransferAxisVisibility = (value == (int)TransferFunction.PosOfFreeAxis)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
                OnPropertyChanged(nameof(TransferFuncIdx));
            }
        }

        public Visibility TransferAxisVisibility
        {
            get => _TransferAxisVisibility;
            set
            {
                _TransferAxisVisibility = value;
                OnPropertyChanged(nameof(TransferAxisVisibility));
            }
        }

        // available axes collection for combobox
        public List<string> TransferFuncAxes
        {
            get => _TransferFuncAxes;
            set
            {
                _TransferFuncAxes = value;
                OnPropertyChanged(nameof(TransferFuncAxes));
            }
        }

        /// <summary>
        /// Current chosen axis
        /// </summary>
        public string TransferFuncAxis
        {
            get => _TransferFuncAxis;
            set
            {
                DataChanged = true;
                _TransferFuncAxis = value;
                OnPropertyChanged(nameof(TransferFuncAxis));
            }
        }

        /// <summary>
        /// Invalid only when the free-axis function is chosen with no axis selected, as happens
        /// after SetCustomAxes drops the previous selection.
        /// </summary>
        public bool IsValid => TransferFuncIdx != (int)TransferFunction.PosOfFreeAxis || TransferFuncAxis != null;

        /// <summary>
        /// Messages to user, depend on chosen messages and axis selection
        /// </summary>
        public string TFunc1 => "Position of this axis (?Pos)";

        public string TFunc2 => "Position of another axis";
        public string TFunc3 => "Motor current of this axis (?MotorCurr)";



        public TransferFuncModel()
        {
            // Fills the axis list from CommAPIWrapper's MaxNumOfAxes and selects "A".
            SetAvailableAxes(CommAPIWrapper.Instance.MaxNumOfAxes);
        }

        // copy constructor
        public TransferFuncModel(TransferFuncModel other)
        {
            TransferFuncIdx = other.TransferFuncIdx;
            // A new list is made so the copy does not share the List instance with the original;
            // these setters also set DataChanged.
            TransferFuncAxes = new List<string>(other.TransferFuncAxes);
            TransferFuncAxis = other.TransferFuncAxis;
        }


        /// <summary>
        /// Called while new controller is connected, adjust for number of axes
        /// </summary>
        /// <param name="nAxes"></param>
        public void SetAxes(int nAxes)
        {
            SetAvailableAxes(nAxes);
        }


        /// <summary>
        /// Custom mode logic
        /// Set count and selected axis for custom axes
        /// </summary>
        /// <param name="axes"></param>
        public void SetCustomAxes(List<string> axes)
        {
            // The old selection is kept only if the new list contains it; otherwise it becomes
            // null, which makes IsValid false in free-axis mode.
            var selected = TransferFuncAxis;
            TransferFuncAxes = axes;
            // if contains leave on selection otherwise clear selection
            TransferFuncAxis = TransferFuncAxes.Contains(selected) ? selected : null;
        }

        /// <summary>
        /// Get axis and filter command by function
        /// </summary>
        /// <param name="currAxis"></param>
        /// <param name="axis"></param>
        /// <param name="msg"></param>
        public void GetAxisAndMessage(string currAxis, out string axis, out string msg)
        {
            // Defaults to the current axis and "POS". Free-axis mode returns the selected axis
            // with "POS". ControlSignal keeps the current axis with "MOTORCURR", e.g. currAxis "B"
            // gives ("B", "MOTORCURR"). Any other index keeps the defaults.
            axis = currAxis;
            msg = "POS";
            if (TransferFuncIdx == (int)TransferFunction.PosOfFreeAxis)
            {
                axis = TransferFuncAxis;
                return;
            }
            if (TransferFuncIdx == (int)TransferFunction.ControlSignal)
                msg = "MOTORCURR";
        }

        /// <summary>
        /// For reports
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        public bool IsDefaultTransfer(string axis)
        {
            // True for CurrentPos on any axis, or for free-axis mode when the given axis is the
            // selected one; ControlSignal is never the default.
            return TransferFuncIdx == (int)TransferFunction.CurrentPos
                   || (TransferFuncIdx == (int)TransferFunction.PosOfFreeAxis
                       && axis == TransferFuncAxis);
        }

        public string GetTransferDescription(string axis)
        {
            switch (TransferFuncIdx)
            {
                case (int)TransferFunction.CurrentPos:
                    // Every "?" in the template becomes the axis, e.g. axis "B" gives "Position of
                    // this axis (BPos)".
                    return TFunc1.Replace("?", axis);
                case (int)TransferFunction.PosOfFreeAxis:
                    // Uses the selected axis rather than the argument, e.g. "Position of another
                    // axis: C".
                    return TFunc2 + ": " + TransferFuncAxis;
                case (int)TransferFunction.ControlSignal:
                    return TFunc3.Replace("?", axis);
                default:
                    // An unlisted index shows its number, e.g. "Unknown (7)".
                    return $"Unknown ({TransferFuncIdx})";
            }
        }

        public List<List<object>> GetDefForReport(string axis)
        {
            var param = GetTransferDescription(axis);
            // One report row of two cells: the label and the description.
            return new List<List<object>>()
            {
                new List<object>() {"Transfer function to:", param}
            };
        }

        private void SetAvailableAxes(int nAxes)
        {
            var axes = new List<string>();
            for (int i = 0; i < nAxes; i++)
                axes.Add(NumbersHelper.ToAxisStr(i));

            TransferFuncAxes = axes;
            // The selection is always reset to "A", whether or not the new list contains it, and
            // DataChanged is set.
            TransferFuncAxis = "A";
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
