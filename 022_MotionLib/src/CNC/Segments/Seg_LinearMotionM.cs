/*
 * Models a straight move of the involved axes to their targets at a vector speed, ending at a
 * given end speed. Validation checks the axes, both speeds, the controller Speed limit and
 * continuity with the previous trajectory, in that order, stopping at the first failure. The
 * program-text methods emit a "Go to" block from the axes, then the two speeds, then the parameter
 * lines.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SyvaZo;
using SyvaZo.Services;
using MotionLib.CNC.Axes;
using MotionLib.CNC.Trajectory;
using PCSuiteCommons.CustomControls;
using static MotionLib.CNC.Segments.Helper_Seg;
using static MotionLib.CNC.Helper_MotionSeg;

namespace MotionLib.CNC.Segments
{
    public class Seg_LinearMotionM : SegmentBase, IMotionSegment
    {
        public const int Type = 1;
        public Func<TrajectoryData> RequestTrajectory { get; set; }

        public long StartSpeed => SFTB_VecMaxSpeed.LongValue;
        public long EndSpeed => SFTB_VecEndSpeed.LongValue;
        public string InvolvedAxesLetters => AxesM.GetInvolvedAxesString();
        public List<double> GetTargets() => AxesM.GetTargets();

        public SmartFreeTextBoxNoFG SFTB_VecMaxSpeed { get; } = new SmartFreeTextBoxNoFG() { Name = "SITB_VecMaxSpeed", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_VecEndSpeed { get; } = new SmartFreeTextBoxNoFG() { Name = "SITB_VecEndSpeed", Integral64 = true };

        public Seg_LinearMotionM() : base(Type)
        {
            // Writes into the shared per-type entry in Helper_Seg.TypeToData, so each construction
            // sets the description for the whole type, filled with MaxInvolvedAxes.
            Helper_Seg.TypeToData[Type].Description =
                QualaTix.Local.Format(QualaTix.Local.CNC_LinearSegmentDescription, MaxInvolvedAxes);

            AxesM.UnitsVisible = true;

            // Index 0 is the vector speed and index 1 the end speed; GetUserProgramStr and the
            // static method read the values at these positions.
            _Params = new List<SmartFreeTextBox>
            {
                SFTB_VecMaxSpeed, //0
                SFTB_VecEndSpeed //1
            };

            foreach (SmartFreeTextBox par in _Params)
            {
                par.DataChangedEvent += _ => HandleDataChanged();
            }
        }

        public override string IsSegmentValid()
        {
            string valid;

            valid = AxesM.AreInvolvedAxesValid(MinInvolvedAxes, MaxInvolvedAxes, MemberAxes, false);
            if (valid != "")
            {
                IsValid = false;
                return valid;
            }

            if (!SFTB_VecMaxSpeed.IsValid || !SFTB_VecEndSpeed.IsValid)
            {
                IsValid = false;
                return QualaTix.Local.Seg_3dArc_SpeedInvalid;
            }

            // Only the upper bound of the controller Speed entry is applied; a missing entry skips
            // the check.
            MessageData md = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("Speed");
            if(md != null)
            {
                if (SFTB_VecMaxSpeed.LongValue > md.MaxValue || SFTB_VecEndSpeed.LongValue > md.MaxValue)
                {
                    IsValid = false;
                    return QualaTix.Local.Format(QualaTix.Local.Seg_3dArc_SpeedExceedsMax, md.MaxValueStr);
                }
            }


            // Null when RequestTrajectory is unset; the result goes to the continuity check.
            TrajectoryData lastTrajectory = RequestTrajectory?.Invoke();
            string continuityValid = IsMotionSegmentsContinuityValid(this, lastTrajectory);
            if (continuityValid != "")
            {
                IsValid = false;
                return continuityValid;
            }

            IsValid = true;
            return "";
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            // The header and target block come first, then both speeds, then a closing blank
            // comment before the parameter lines.
            string str = "//\r\n// Push " + SegmentName + AxesM.GetUserProgramStr("Go to");
            str += string.Format("// Velocity: {0}\r\n// End Velocity: {1}\r\n//\r\n", _Params[0].LongValue, _Params[1].LongValue);

            foreach (var param in GetParams(axis, group))
            {
                str += param + "\r\n";
            }

            return str;
        }

        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group, List<char> selectedAxes,
            List<double> targetPositions, List<long> otherParams)
        {
            // Builds the same lines from stored lists: targetPositions for the "Go to" block, and
            // otherParams[0] and [1] for the speeds.
            sb.Append("//\r\n// Push " + Helper_Seg.SegmentName(Seg_LinearMotionM.Type)
                + AxesModel.GetUserProgramStrFromParams("Go to", selectedAxes, targetPositions));

            sb.Append(string.Format("// Velocity: {0}\r\n", otherParams[0]));
            sb.Append(string.Format("// End Velocity: {0}\r\n//\r\n", otherParams[1]));

            Helper_Seg.AppendParams(sb, Seg_LinearMotionM.Type, axis, group, selectedAxes, targetPositions, otherParams);
        }
    }
}
