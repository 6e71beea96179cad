/*
 * Collects motion parameters and start/end positions for an axis, turns them into controller
 * commands, validates them and estimates how long a move takes. Connect must run before
 * GetCommands, because it fills the smooth combo, builds SmoothArgs and decides whether the jerk
 * fields apply. Disconnect stores the positions under the same caller key. Methods that read
 * controls from another thread go through Dispatcher.Invoke, which blocks until the UI thread has
 * run the lambda, so the captured result is set before it is returned.
 */
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using MotionLib.Jerk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using SyvaZo;

namespace TuningLib
{
    /// <summary>
    /// Interaction logic for MotionView.xaml
    /// </summary>
    public partial class MotionView
    {
        /// <summary>
        /// True only when the controller reports a JerkInAcc mnemonic whose data is not an integer.
        /// It gates the jerk panel and the jerk entries in GetCommands and TryValidate.
        /// </summary>
        private bool _JerkSup;

        public string Axis { get { return CTRL_ToFrom.Axis; } set { CTRL_ToFrom.Axis = value; } }
        public Int64 PosFrom { get { return CTRL_ToFrom.PosFrom; } set { CTRL_ToFrom.PosFrom = value; } }
        public Int64 PosTo { get { return CTRL_ToFrom.PosTo; } set { CTRL_ToFrom.PosTo = value; } }
        public bool WithRptWait { get { return SP_RptWait.Visibility == Visibility.Visible; } set { SP_RptWait.Visibility = value ? Visibility.Visible : Visibility.Collapsed; } }

        public MsgToControlArgs SmoothArgs { get; private set; }

        public MotionView()
        {
            InitializeComponent();
        }

        public void Connect(string who)
        {
            CTRL_ToFrom.Load(who);

            JerkHandler.InitSmoothCombo(CBOX_Smooth, true);
            SmoothArgs = new MsgToControlArgs(JerkHandler.GetSmoothMessage(), CBOX_Smooth);

            // When the mnemonic is absent, the null-conditional yields null and null == false is
            // false, so jerk stays unsupported and hidden.
            _JerkSup = (CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("JerkInAcc")?.IsInt == false);
            SP_Jerk.Visibility = _JerkSup ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Pairs each mnemonic with the control that holds its value. Jerk entries are added only
        /// when supported and RptWait only while its panel is visible, so the list matches what the
        /// user can see.
        /// </summary>
        public List<MsgToControlArgs> GetCommands()
        {
            List<MsgToControlArgs> res = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("Accel", SFTB_Accel),
                new MsgToControlArgs("Decel", SFTB_Decel),
                SmoothArgs,
                new MsgToControlArgs("AccelFact", SITB_AccelFactor),
                new MsgToControlArgs("Speed", SFTB_Speed),
            };

            if (_JerkSup)
            {
                res.Add(new MsgToControlArgs("JerkMode", CHECKB_JerkMode));
                res.Add(new MsgToControlArgs("JerkInAcc", SFTB_JerkInAcc));
                res.Add(new MsgToControlArgs("JerkInDec", SFTB_JerkInDec));
            }

            if (WithRptWait)
            {
                res.Add(new MsgToControlArgs("RptWait", SITB_RptWait));
            }

            return res;
        }

        public List<string> GetApplyCommands(string axis)
        {
            List<string> res = new List<string>();
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // For an axis "X", the accel entry becomes "XAccel=" followed by the control's
                // download value.
                res = GetCommands().Select(d => axis + d.Message + "=" + d.GetDownloadValue()).ToList();
            }));

            return res;
        }

        /// <summary>
        /// Throws an ArgumentException with a localized message at the first failing check, so the
        /// order of the checks decides which error the user sees. Rejecting zero accel, decel and
        /// speed also keeps the divisions in MotionTimeMsec off zero.
        /// </summary>
        public void TryValidate(bool allowZeroRange)
        {
            if (!SFTB_Accel.IsValid || SFTB_Accel.Value == 0) { throw new ArgumentException(Local.Error_Accel); }
            if (!SFTB_Decel.IsValid || SFTB_Decel.Value == 0) { throw new ArgumentException(Local.Error_Decel); }
            if (SITB_AccelFactor.Value == 0) { throw new ArgumentException(Local.Error_AccelFact); }
            if (!SFTB_Speed.IsValid || SFTB_Speed.Value == 0) { throw new ArgumentException(Local.Error_Speed); }
            if (WithRptWait && !SITB_RptWait.IsValid) { throw new ArgumentException(Local.Error_ReptWait); }
            if (!CTRL_ToFrom.IsValid(allowZeroRange)) { throw new ArgumentException(Local.Error_FromToPosition); }
            if (_JerkSup && !SFTB_JerkInAcc.IsValid) { throw new ArgumentException(Local.Error_JerkInAccel); }
            if (_JerkSup && !SFTB_JerkInDec.IsValid) { throw new ArgumentException(Local.Error_JerkInDecel); }
        }

        public double MotionTimeMs()
        {
            return MotionTimeMsec(PosFrom, PosTo);
        }

        public double MotionTimeMsec(Int64 posFrom, Int64 posTo)
        {
            double mtms = 0;
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                mtms = MotionTimeMsec(posFrom, posTo, SFTB_Speed.LongValue, SFTB_Accel.Value, SFTB_Decel.Value, SITB_AccelFactor.Value, CBOX_Smooth.SelectedIndex);
            }));
            return mtms;
        }

        public void Disconnect(string who)
        {
            CTRL_ToFrom.SaveAndClear(who);
        }

        /// <summary>
        /// Estimates a trapezoidal move. Each ramp lasts speed divided by the scaled rate, plus
        /// 2^smooth sample periods. Cruise covers whatever distance is left after both ramps, and
        /// the three times are summed and converted to milliseconds.
        /// </summary>
        private static double MotionTimeMsec(Int64 posFrom, Int64 posTo, long speed, double accel, double decel, Int32 accFact, Int32 smooth)
        {
            double samp = 1.0 / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
            // With a 1000 Hz loop, speed 1000, accel and decel 10000, factor 1 and smooth 0, each
            // ramp takes 0.1 + 0.001 = 0.101 s and covers 0.5 × 10000 × 0.101² ≈ 51.0.
            double accTime = (speed / (accel * accFact)) + (Math.Pow(2, smooth) * samp);
            double decTime = (speed / (decel * accFact)) + (Math.Pow(2, smooth) * samp);
            double accDist = 0.5 * accel * accTime * accTime;
            double decDist = 0.5 * decel * decTime * decTime;
            // For a distance of 1000, cruise lasts (1000 − 102.01) / 1000 ≈ 0.898 s, about 1100 ms
            // in total. For distances up to 102.01 this term clamps to zero and the result stays
            // near 202 ms.
            double tstise = Math.Max(0, Math.Abs(posFrom - posTo) - accDist - decDist) / speed; // abs for when measuring in opposite direction

            return (accTime + tstise + decTime) * 1000;
        }
    }
}
