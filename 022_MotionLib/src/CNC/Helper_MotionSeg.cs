/*
 * Checks whether a motion segment fits its neighbours in a trajectory. It returns an empty string
 * when the segment fits, or the first error text it finds. The check finds the nearest earlier
 * motion segment and the next one, skipping invariant and blocking segments. It then tests speed
 * continuity, compares an estimated travel time with one control-loop sample, and applies corner,
 * axis and first-motion rules, in that order. Each time estimator returns NaN when a neighbour is
 * missing or the target counts differ. The line and arc estimators measure the path from the
 * previous segment's targets to the current targets and divide it by the previous segment's end
 * speed.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using Microsoft.Win32;
using System;
using MotionLib.CNC.Segments;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Controls;
using static PCSuiteCommons.Commons;
using static PCSuiteCommons.CustomControls.SmartIntTextBox;
using Control = System.Windows.Controls.Control;
using MenuItem = System.Windows.Controls.MenuItem;

namespace MotionLib.CNC
{
    internal static class Helper_MotionSeg 
    {
        /// <summary>
        /// Lifts negative Atan2 angles into [0, 2π) and adds whole extra turns.
        /// </summary>
        const double TWO_PI = (2 * Math.PI);

        //returns "" or an error
        internal static string IsMotionSegmentsContinuityValid(IMotionSegment current, TrajectoryData trajectoryData)
        {
            // With no trajectory there are no neighbours to compare, so the segment counts as
            // valid.
            if (trajectoryData == null) { return ""; }

            // This is checked before any neighbour lookup, so it applies even to a segment with no
            // neighbours.
            if (current.EndSpeed > current.StartSpeed) { return "'End speed' must not exceed 'Speed'"; }

            
            var segs = trajectoryData.Segments;

            //search in iternals
            IMotionSegment prev = null;
            // Walks backward from index SegmentIndex - 2, while the forward loop below starts at
            // SegmentIndex, so neither loop visits slot SegmentIndex - 1. The first segment that
            // is neither invariant nor blocking ends the search; if that segment is not an
            // IMotionSegment, prev stays null.
            for (int i = current.SegmentIndex - 2; i >= 0; i--)
            {
                ISegment seg = segs[i];
                if (!(seg is IMotionInvariantSegment) && !(seg is IMotionBlockingSegment))
                {
                    prev = seg as IMotionSegment;
                    break;
                }
            }

            IMotionSegment next = null;
            Seg_VectorParamsM overSpeedSegment = null;
            // Walks forward to the next motion segment. Each Seg_VectorParamsM met on the way
            // overwrites overSpeedSegment, so the last one before the next motion rescales the end
            // speed handed to it.
            for (int i = current.SegmentIndex; i < segs.Count; i++)
            {
                ISegment seg = segs[i];
                if (seg is Seg_VectorParamsM) { overSpeedSegment= seg as Seg_VectorParamsM; }

                if (! (seg is IMotionInvariantSegment)) 
                {
                    //TJ merge
                    if (current is Seg_LinearMotionM && seg is Seg_AutoCornerMotionM)
                    {
                        continue;
                    }

                    // Any blocking segment between this one and the next motion forces a stop, so
                    // the first one found fails the check unless EndSpeed is 0.
                    if (seg is IMotionBlockingSegment)
                    {
                        if(current.EndSpeed != 0)
                        {
                            return $"Seg. {seg.SegmentIndex} is motion blocking. Needs End Speed 0";
                        }
                    }
                    else
                    {
                        next = seg as IMotionSegment;
                        break;
                    }
                }
            }
            if (next != null)
            {
                var endSpeed = (int)current.EndSpeed;
                // Example: EndSpeed 1000 with a 120 percent speed override gives round(1200.0) =
                // 1200, which must not exceed next.StartSpeed.
                if(overSpeedSegment != null)
                {
                    endSpeed = (int)Math.Round(endSpeed * overSpeedSegment.SFTB_SpeedPercent.LongValue / 100.0);
                }
                if (endSpeed > next.StartSpeed) { return "'End' must be <= next Motion seg. 'Speed'"; }
            }



            // NaN means there is no estimate, either because there is no previous motion, the
            // target counts differ, or the type has no estimator here; NaN skips the length test.
            double motionTime = double.NaN;
            if (current is Seg_LinearMotionM)
            {
                motionTime = CalcLinearSegMotionTime(prev, current);
            }
            else if (current is Seg_ArcM)
            {
                motionTime = CalcArcSegMotionTime(prev, current);
            }
            else if (current is Seg_3dArcM)
            {
                motionTime = Calc3dArcSegMotionTime(prev, current);
            }
            else if (current is Seg_HelixM)
            {
                motionTime = CalcHelixSegMotionTime(prev, current);
            }

            // One control-loop period; at a sample rate of 16000 it is 62.5e-6, and a segment
            // estimated to finish within it is rejected.
            var sampletime = 1.0 / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
            if (!double.IsNaN(motionTime) && motionTime <= sampletime) 
            {
                return "Motion segment is too short";
            }

            // *** type-specific verifications ***
            if (current is Seg_AutoCornerMotionM)
            {
                // A corner with no previous or next motion fails, because null is not a
                // Seg_LinearMotionM.
                if (!(prev is Seg_LinearMotionM && next is Seg_LinearMotionM))
                {
                    return "Must be between Linear motion segments";
                }
            }

            // With no following motion this is the last motion of the trajectory, which must stop;
            // once that holds, no later rule applies.
            if (next == null)
            {
                if (current.EndSpeed != 0)
                {
                    return "Last motion segment, needs End Speed 0";
                }

                return "";
            }

            // Ordinary motions may change axis sets, but a corner and the line on either side must
            // use the same axes. In standard error mode, the motion before an axis change must
            // also end at rest.
            if(current.InvolvedAxesLetters != next.InvolvedAxesLetters)
            {
                if(current is Seg_AutoCornerMotionM)
                {
                    return "Corner axes must match motion axes";
                }
                if (next is Seg_AutoCornerMotionM)
                {
                    return "Motion axes must match corner axes";
                }

                if (trajectoryData.IsStandardErrMode && current.EndSpeed != 0)
                {
                    return "End of " + current.InvolvedAxesLetters + " motions, needs End Speed 0";
                }
            }

            // A trajectory that begins with a drill-frame parameter segment skips the first-motion
            // rules.
            if (segs[0].SegmentType == (int)SegmentType.TRAJ_ST_DRILL_FRAME_PARAMS)
            {
                return "";
            } 

            // The remaining rules apply only when current is the first motion segment in the list.
            // That segment must be a rapid point-to-point move, and the next motion segment after
            // it must not be an auto corner.
            var firstMotionSeg = segs.FirstOrDefault(d => d is IMotionSegment);
            if (firstMotionSeg != current) { return "";  }
            int firstMotion = -1;
            for (int i = 0; i < segs.Count; i++)
            {
                if (segs[i] is IMotionSegment seg2)
                {
                    if (seg2.SegmentType != (int)SegmentType.TRAJ_ST_PTP_RAPID_MOTION)
                    {
                        return "This segment type can't be first motion";
                    }
                    firstMotion = i;
                    break;
                }
            }
            for (int i = firstMotion + 1; i < segs.Count; i++)
            {
                if (segs[i] is IMotionSegment seg2)
                {
                    if (seg2.SegmentType == (int)SegmentType.TRAJ_ST_AUTO_CORNER)
                    {
                        return "Need at least 2 Linear motion before corner";
                    }
                    break;
                }
            }
            return "";
        }








        /// <summary>
        /// Estimates the time it would take to execute the linear segment at the current speed.
        /// The calculation is based on old values, meaning that the time would be too high
        /// </summary>
        static double CalcLinearSegMotionTime(IMotionSegment prev, IMotionSegment current)
        {
            // Example: previous targets (0, 0) and current targets (3, 4) give a distance of 5;
            // with prev.EndSpeed 100 the estimate is 0.05.
            if(prev == null || current == null) { return double.NaN; }
            var tlist = prev.GetTargets();
            var clist = current.GetTargets();
            // Targets are compared axis by axis, so differing counts leave no estimate.
            if(clist.Count != tlist.Count) { return double.NaN; }

            double sum = 0;
            for (int i = 0; i < clist.Count; i++)
            {
                sum += Math.Pow(clist[i] - tlist[i], 2);
            }
            sum = Math.Sqrt(sum);
            return sum / prev.EndSpeed;
        }


        /// <summary>
        /// Estimates the time it would take to execute the Arc segment at the current speed.
        /// The calculation is based on old values, meaning that the time would be too high
        /// </summary>
        static double CalcArcSegMotionTime(IMotionSegment prev, IMotionSegment current)
        {
            if (prev == null || current == null) { return double.NaN; }
            var clist = current.GetTargets();
            var tlist = prev.GetTargets();
            if (clist.Count != tlist.Count) { return double.NaN; }

            var seg = current as Seg_ArcM;

            bool isCcw = !seg.DirCW;
            int turns = (int)seg.SFTB_AddCircles.LongValue;
            // Only the first two targets are used, so the arc lies in the plane of the first two
            // axes around the centre (SFTB_Center_1, SFTB_Center_2).
            var sx = tlist[0];
            var sy = tlist[1];
            var ex = clist[0];
            var ey = clist[1];

            // calc the angle of the 2 dots
            var cx = seg.SFTB_Center_1.LongValue;
            var cy = seg.SFTB_Center_2.LongValue;

            double xx = ex - cx;
            double yy = ey - cy;
            // The radius is the distance from the centre to the end point.
            var r = Math.Sqrt((xx * xx) + (yy * yy));

            // Both angles are brought into [0, 2π), and then the end angle is lifted so it is
            // never below the start angle. Equal angles mean a full circle when travel is
            // counter-clockwise.
            var tAngle = Math.Atan2(sy - cy, sx - cx);
            if (tAngle < 0)
            {
                tAngle += TWO_PI;
            }

            var tAngle2 = Math.Atan2(ey - cy, ex - cx);
            if (tAngle2 < 0)
            {
                tAngle2 += TWO_PI;
            }

            if (tAngle2 < tAngle)
            {
                tAngle2 += TWO_PI;
            }
            else if (tAngle2 == tAngle)
            {
                if (isCcw)
                {
                    tAngle2 += TWO_PI; // add full circle
                }
            }
            // Counter-clockwise travel is the swept angle, clockwise travel is its complement to a
            // full turn, and each extra turn adds 2π. Example: start angle 0, end angle π/2, r 10
            // and no extra turns give 5π ≈ 15.7 counter-clockwise and 15π ≈ 47.1 clockwise.
            double sum;
            if (isCcw)
            {
                sum = (tAngle2 - tAngle + (TWO_PI * turns)) * r;

            }
            else
            {
                sum = ((TWO_PI - (tAngle2 - tAngle)) + (TWO_PI * turns)) * r;
            }
            return sum / prev.EndSpeed;
        }



        /// <summary>
        /// Estimates the time it would take to execute the Arc segment at the current speed.
        /// The calculation is based on old values, meaning that the time would be too high
        /// </summary>
        static double Calc3dArcSegMotionTime(IMotionSegment prev, IMotionSegment current)
        {
            if (prev == null || current == null) { return double.NaN; }
            var clist = current.GetTargets();
            var tlist = prev.GetTargets();
            if (clist.Count != tlist.Count) { return double.NaN; }

            var seg = current as Seg_3dArcM;

            bool isCcw = !seg.CW_Selected;
            int turns = (int)seg.SFTB_AddCircles.LongValue;
            var sx = tlist[0];
            var sy = tlist[1];
            var sz = tlist[2];
            var ex = clist[0];
            var ey = clist[1];
            var ez = clist[2];
            var cx = seg.SFTB_Center_1.LongValue;
            var cy = seg.SFTB_Center_2.LongValue;
            var cz = seg.SFTB_Center_3.LongValue;


            // Vectors from the centre to the start point (a) and the end point (b); bLength serves
            // as the radius.
            double xa = sx - cx;
            double ya = sy - cy;
            double za = sz - cz;
            var aLength = Math.Sqrt((xa * xa) + (ya * ya) + (za * za));

            double xb = ex - cx;
            double yb = ey - cy;
            double zb = ez - cz;
            var bLength = Math.Sqrt((xb * xb) + (yb * yb) + (zb * zb));

            // Acos of the normalised dot product gives the angle between the two vectors in [0, π]
            // with no sense of direction, so the direction flag chooses between that angle and 2π
            // minus it. Example: perpendicular vectors with radius 10 give 5π counter-clockwise
            // and 15π clockwise.
            var tAngle = Math.Acos( ((xa*xb) + (ya*yb) + (za*zb)) /(aLength*bLength));
            if (tAngle < 0)
            {
                tAngle += TWO_PI;
            }

            double sum;
            if (isCcw)
            {
                sum = (tAngle + (TWO_PI * turns)) * bLength;

            }
            else
            {
                sum = ((TWO_PI - tAngle) + (TWO_PI * turns)) * bLength;
            }
            return sum / prev.EndSpeed;
        }





        static double CalcHelixSegMotionTime(IMotionSegment prev, IMotionSegment current)
        {
            if (prev == null || current == null) { return double.NaN; }
            var clist = current.GetTargets();
            var tlist = prev.GetTargets();
            var axesCount = tlist.Count;
            if (clist.Count != tlist.Count) { return double.NaN; }

            return double.NaN;
        }
       
       
        
        
        
    }
}
