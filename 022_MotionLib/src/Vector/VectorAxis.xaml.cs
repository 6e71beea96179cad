/*
 * One axis row of a vector move: it shows or hides its inputs according to support, arc mode and
 * the prime flag, validates the value the move needs, and builds that axis's parameter entries.
 * IsMember counts the row only when the axis is supported and its checkbox is checked.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GeneralComms;
using MotionLib.CNC;
using PCSuiteCommons.CustomControls;

namespace MotionLib.Vector
{
    public partial class VectorAxis
    {
        public bool IsSupported { get; private set; }
        public bool IsMember => IsSupported && CTRL_Axis.IsChecked;

        #region Constructor

        public VectorAxis()
        {
            InitializeComponent();
            TBLOCK_Prime.Visibility = Visibility.Hidden;
        }

        #endregion Constructor

        #region Public

        public void SetIsSupported(bool isSupported)
        {
            IsSupported = isSupported;
            // Collapsed removes an unsupported row from the layout entirely.
            Visibility = isSupported ? Visibility.Visible : Visibility.Collapsed;
        }

        public void SetIsArc(bool isArc)
        {
            SITB_Center.Visibility = isArc ? Visibility.Visible : Visibility.Collapsed;
        }

        public void SetIsPrime(bool isPrime)
        {
            // Hidden rather than Collapsed, so the marker keeps its space and toggling it doesn't
            // shift the row.
            TBLOCK_Prime.Visibility = isPrime ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Throws ArgumentException naming the axis; an arc checks only the center value and a line
        /// only the target.
        /// </summary>
        public void IsDataValid(bool isArk)
        {
            var axisStr = $"{CTRL_Axis.AxisChar} axis";
            if (!isArk && !SITB_Target.IsValid)
                throw new System.ArgumentException($"Invalid {axisStr} Target value");

            if (isArk && !SITB_Center.IsValid)
                throw new System.ArgumentException($"Invalid {axisStr} Arc Center value");
        }

        /// <summary>
        /// Refresh lists both center and target, so both boxes are uploaded whatever the mode.
        /// Apply always sends AbsTrgt first, then either the arc center or a RelTrgt of 0 from the
        /// dummy box, which is download-only.
        /// </summary>
        public List<MsgToControlArgs> GetParams(bool isRefresh, bool isArc)
        {
            var axisStr = CTRL_Axis.AxisChar.ToString();
            var res = new List<MsgToControlArgs>();
            if (isRefresh)
            {
                res.Add( new MsgToControlArgs("VecArcCenter", SITB_Center, axisStr));
                res.Add( new MsgToControlArgs("AbsTrgt",      SITB_Target, axisStr));
            }
            else
            {
                res.Add( new MsgToControlArgs("AbsTrgt", SITB_Target, axisStr));
                if (isArc)
                    res.Add( new MsgToControlArgs("VecArcCenter", SITB_Center, axisStr));
                else
                    res.Add( new MsgToControlArgs("RelTrgt", _RelTrgtDummy, axisStr) { DontUpload = true } );
            }
            return res;
        }
        #endregion Public

        #region Private
        /// <summary>
        /// Its value of 0 backs the RelTrgt entry of a straight move.
        /// </summary>
        private readonly SmartIntTextBox _RelTrgtDummy = new SmartIntTextBox { Value = 0 };
        #endregion Private
    }
}
