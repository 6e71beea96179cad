/*
 * Models a helical move: an arc in the plane of the first two involved axes combined with linear
 * travel on the third. The move is given by an arc centre, a direction, a pitch, a vector speed
 * and an end speed. The direction is kept both as the DirCW flag and as a 0/1 value in a private
 * text box, so it is stored and emitted with the other parameters. IsSegmentValid checks the axes,
 * centre, pitch and speeds, then the controller Speed limit, then continuity with the trajectory
 * supplied by RequestTrajectory. The instance and static program-text methods produce the same
 * comment layout followed by the parameter lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public class Seg_HelixM : SegmentBase, IMotionSegment
    {
        public const int Type = 3;

        /// <summary>
        /// Backing field for DirCW; the setter mirrors it into _SFTB_Direction.
        /// </summary>
        private bool _DirCW;

        /// <summary>
        /// Supplies the trajectory up to this segment for the continuity check. When it is unset,
        /// null is passed to that check.
        /// </summary>
        public Func<TrajectoryData> RequestTrajectory { get; set; }

        /// <summary>
        /// The vector speed and end speed are exposed for the continuity check between motion
        /// segments.
        /// </summary>
        public long StartSpeed => SFTB_VecMaxSpeed.LongValue;
        public long EndSpeed => SFTB_VecEndSpeed.LongValue;
        public string InvolvedAxesLetters => AxesM.GetInvolvedAxesString();
        public List<double> GetTargets() => AxesM.GetTargets();

        /// <summary>
        /// Setting the flag writes 1 for CW or 0 for CCW into the direction box, and both the
        /// description and the program text read that box.
        /// </summary>
        public bool DirCW
        {
            get { return _DirCW; }
            set
            {
                SetProperty(ref _DirCW, value);
                _SFTB_Direction.SetDoubleValue(value ? 1 : 0);
            }
        }

        public SmartFreeTextBoxNoFG SFTB_Center_1 { get; } = new SmartFreeTextBoxNoFG() { Name = "SITB_Center_1", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_Center_2 { get; } = new SmartFreeTextBoxNoFG() { Name = "SITB_Center_2", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_VecMaxSpeed { get; } = new SmartFreeTextBoxNoFG() { Name = "SITB_VecMaxSpeed", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_VecEndSpeed { get; } = new SmartFreeTextBoxNoFG() { Name = "SITB_VecEndSpeed", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_Pitch { get; } = new SmartFreeTextBoxNoFG() { Name = "SITB_Pitch", Integral64 = true };
        /// <summary>
        /// This box is private and is changed only through DirCW, so the flag and the stored value
        /// stay together.
        /// </summary>
        private readonly SmartFreeTextBox _SFTB_Direction = new SmartFreeTextBox() { Name = "SITB_Direction", Integral64 = true };

        public Seg_HelixM() : base(Type)
        {
            // Positions are fixed: 0 and 1 are the centre, 2 the direction, 3 the pitch, 4 the
            // speed and 5 the end speed. GetUserProgramStr indexes _Params by these positions, and
            // the static method reads otherParams the same way.
            _Params = new List<SmartFreeTextBox>
            {
                SFTB_Center_1,
                SFTB_Center_2,
                _SFTB_Direction,
                SFTB_Pitch,
                SFTB_VecMaxSpeed,
                SFTB_VecEndSpeed
            };

            foreach (SmartFreeTextBox par in _Params)
            {
                par.DataChangedEvent += _ => HandleDataChanged();
            }
        }

        public override void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<long> otherParams = null)
        {
            base.InitSegment(selectedAxes, targetPositions, otherParams);

            // Syncs the flag from the restored direction value. Any nonzero value counts as CW,
            // and the setter then rewrites it as 1, so a stored 5 becomes 1.
            DirCW = _SFTB_Direction.LongValue != 0;
        }

        public override string GetDescription()
        {
            string valid = IsSegmentValid();
            if (valid != "") return valid;

            // The axes description is split on commas and must give exactly three parts: the two
            // arc axes first, then the linear axis.
            string[] arr = AxesM.GetDescription().Split(CncView.CommaTrimmer,
                StringSplitOptions.RemoveEmptyEntries);

            if (arr.Length != 3)
                return "Invalid axes..";

            return "ARC: " + arr[0] + ", " + arr[1]
                + ", " + (_SFTB_Direction.LongValue == 0 ? "CCW" : "CW")
                + "; Linear: " + arr[2];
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

            if (!SFTB_Center_1.IsValid || !SFTB_Center_2.IsValid)
            {
                IsValid = false;
                return QualaTix.Local.Seg_3dArc_CenterInvalid;
            }

            // A pitch of zero is rejected as well as an unparsable one.
            if (!SFTB_Pitch.IsValid || SFTB_Pitch.LongValue == 0)
            {
                IsValid = false;
                return QualaTix.Local.Seg_3dArc_PitchInvalid;
            }

            if (!SFTB_VecMaxSpeed.IsValid || !SFTB_VecEndSpeed.IsValid)
            {
                IsValid = false;
                return QualaTix.Local.Seg_3dArc_SpeedInvalid;
            }

            // Only the upper bound of the controller's Speed entry is applied, to both speeds; if
            // the entry is missing, the check is skipped.
            MessageData md = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("Speed");
            if(md != null)
            {
                if (SFTB_VecMaxSpeed.LongValue > md.MaxValue || SFTB_VecEndSpeed.LongValue > md.MaxValue)
                {
                    IsValid = false;
                    return QualaTix.Local.Format(QualaTix.Local.Seg_3dArc_SpeedExceedsMax, md.MaxValueStr);
                }
            }

            TrajectoryData lastTrajectory = RequestTrajectory?.Invoke();
            // Runs last, so field errors are reported before any continuity error.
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
            string str = "//\r\n// Push " + SegmentName + AxesM.GetUserProgramStr("");

            // The first two parts label the arc and the third labels the linear axis, as in
            // GetDescription.
            string[] arr = AxesM.GetDescription().Split(CncView.CommaTrimmer,
                StringSplitOptions.RemoveEmptyEntries);

            str += "// ARC: " + arr[0] + ", " + arr[1] + "\r\n"
                + "// Linear: " + arr[2] + "\r\n"
                + string.Format("// Direction of ARC: {0} ({1})\r\n", _Params[2].LongValue,
                _Params[2].LongValue == 0 ? "CCW" : "CW");

            // Entries whose SelectedAxis is 15 are dropped, and the first two remaining letters
            // label the centre coordinates.
            List<char> axes = AxesM.InvolvedAxesList.Where(d => d.SelectedAxis != AxisModel.NoneAxis).Select(d => d.SelectedAxis).ToList();

            str += string.Format("// Center: {0}={1}, {2}={3}\r\n",
                axes[0], _Params[0].LongValue,
                axes[1], _Params[1].LongValue)
                + string.Format("// Pitch: {0}\r\n", _Params[3].LongValue)
                + string.Format("// Velocity: {0}\r\n", _Params[4].LongValue)
                + string.Format("// End Velocity: {0}\r\n//\r\n", _Params[5].LongValue);

            foreach (var param in GetParams(axis, group))
            {
                str += param + "\r\n";
            }

            return str;
        }

        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group, List<char> selectedAxes,
            List<double> targetPositions, List<long> otherParams)
        {
            // Stored lists follow the same layout: selectedAxes[0] and [1] are the arc axes and
            // [2] the linear axis, and otherParams is in _Params order. The arc line shows target
            // positions, while the centre line shows otherParams[0] and [1].
            sb.Append("//\r\n// Push " + Helper_Seg.SegmentName(Seg_HelixM.Type)
                + AxesModel.GetUserProgramStrFromParams("", selectedAxes, targetPositions));

            sb.Append(string.Format("// ARC: {0}={1}, {2}={3}\r\n", selectedAxes[0], targetPositions[0], selectedAxes[1], targetPositions[1]));

            sb.Append(string.Format("// Linear: {0}={1}\r\n", selectedAxes[2], targetPositions[2]));
            sb.Append(string.Format("// Direction of ARC: {0} ({1})\r\n", otherParams[2], otherParams[2] == 0 ? "CCW" : "CW"));
            sb.Append(string.Format("// Center: {0}={1}, {2}={3}\r\n", selectedAxes[0], otherParams[0], selectedAxes[1], otherParams[1]));
            sb.Append(string.Format("// Pitch: {0}\r\n", otherParams[3]));
            sb.Append(string.Format("// Velocity: {0}\r\n", otherParams[4]));
            sb.Append(string.Format("// End Velocity: {0}\r\n//\r\n", otherParams[5]));

            Helper_Seg.AppendParams(sb, Seg_HelixM.Type, axis, group, selectedAxes, targetPositions, otherParams);
        }
    }
}
