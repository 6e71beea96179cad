/*
 * Holds one design's time-response results as flat auto-properties in step-response,
 * point-to-point and constant-velocity groups, with each value paired with a Brush property used
 * to display it. The class has no logic of its own: callers fill in both the values and the
 * brushes. Three shared static brushes give a default, a good and a bad colour that callers can
 * assign to the paired brush properties.
 */
using PCSuiteCommons;
using System.Windows.Media;

namespace DesignLib
{
    public class TimeResponseParams
    {
        /// <summary>
        /// These fields are static readonly, so all instances share the same three brush objects
        /// and the fields cannot be reassigned after type initialization.
        /// </summary>
        public static readonly Brush DefaultColor = Brushes.Black;
        public static readonly Brush GoodColor = Commons.CLR_GreenDark;
        public static readonly Brush BadColor = Commons.CLR_Orange;

        public string       DesignName                  { get; set; }

        public double       StepRiseTime                { get; set; }
        /// <summary>
        /// Each FG property starts null, because nothing in this class assigns it, not even
        /// DefaultColor.
        /// </summary>
        public Brush        StepRiseTimeFG              { get; set; }

        public double       StepOvershoot               { get; set; }
        public Brush        StepOvershootFG             { get; set; }

        /// <summary>
        /// Position errors and currents are int, while times and overshoots are double, so a caller
        /// holding a double must convert it explicitly.
        /// </summary>
        public int          StepMaxPosErr               { get; set; }
        public Brush        StepMaxPosErrFG             { get; set; }

        public double       StepEstCLBW                 { get; set; }
        public Brush        StepEstCLBWFG               { get; set; }

        public int          StepSteadyStatePosErr       { get; set; }
        public Brush        StepSteadyStatePosErrFG     { get; set; }


        /// <summary>
        /// This group repeats the step group's overshoot and position-error figures and adds
        /// settling time, overall motion time, and peak and RMS current.
        /// </summary>
        public double       PtpSettlingTime             { get; set; }
        public Brush        PtpSettlingTimeFG           { get; set; }

        public double       PtpOveralMotionTime         { get; set; }
        public Brush        PtpOveralMotionTimeFG       { get; set; }

        public double       PtpOvershoot                { get; set; }
        public Brush        PtpOvershootFG              { get; set; }

        public int          PtpMaxPosErr                { get; set; }
        public Brush        PtpMaxPosErrFG              { get; set; }

        public int          PtpPeakCurrReq              { get; set; }
        public Brush        PtpPeakCurrReqFG            { get; set; }

        public int          PtpRmsCurrReq               { get; set; }
        public Brush        PtpRmsCurrReqFG             { get; set; }

        public int          PtpSteadyStatePosErr        { get; set; }
        public Brush        PtpSteadyStatePosErrFG      { get; set; }


        /// <summary>
        /// The constant-velocity figures carry no prefix, unlike the Step and Ptp groups.
        /// </summary>
        public double       TimeToConstVel              { get; set; }
        public Brush        TimeToConstVelFG            { get; set; }

        public double       DistToConstVel              { get; set; }
        public Brush        DistToConstVelFG            { get; set; }

        public double       SpeedTolerance              { get; set; }
        public Brush        SpeedToleranceFG            { get; set; }

        public double       SpeedAcRms                  { get; set; }
        public Brush        SpeedAcRmsFG                { get; set; }

        public double       ConstVelOvershoot           { get; set; }
        public Brush        ConstVelOvershootFG         { get; set; }
    }
}
