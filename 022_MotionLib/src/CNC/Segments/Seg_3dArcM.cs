/*
 * Models a three-axis arc segment. Its ten integer parameters sit in _Params in a fixed order:
 * three center coordinates, three additional-point coordinates, direction, start speed, end speed
 * and extra circles. An edit in any of these boxes calls HandleDataChanged, and CW_Selected keeps
 * the hidden direction box in step with a boolean. IsSegmentValid checks the axes, the boxes, the
 * controller's speed limit and continuity with the trajectory from RequestTrajectory.
 * GetDescription shows any error from that check in place of a description. GetUserProgramStr
 * writes commented text from the live boxes, while the static GetUserProgFromParams writes the
 * same layout from stored lists, so both depend on that parameter order.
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
using PCSuiteControls;
using QualaTix;

namespace MotionLib.CNC.Segments
{
    public class Seg_3dArcM : SegmentBase, IMotionSegment
    {
        /// <summary>
        /// Passed to the base constructor and to Helper_Seg to look up the segment name and the
        /// dummy count written into program text.
        /// </summary>
        public const int Type = 20;
        /// <summary>
        /// Set by the owner of the segment; when it is left unset, validation hands a null
        /// trajectory to the continuity check.
        /// </summary>
        public Func<TrajectoryData> RequestTrajectory { get; set; }

        /// <summary>
        /// Center coordinates, one box per involved axis in the order of the selected axis letters;
        /// Integral64 lets the values be read as long.
        /// </summary>
        public SmartFreeTextBoxNoFG SFTB_Center_1 { get; } = new SmartFreeTextBoxNoFG { Name = "SITB_Center_1", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_Center_2 { get; } = new SmartFreeTextBoxNoFG { Name = "SITB_Center_2", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_Center_3 { get; } = new SmartFreeTextBoxNoFG { Name = "SITB_Center_3", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_Additional_1 { get; } = new SmartFreeTextBoxNoFG { Name = "SITB_Additional_1", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_Additional_2 { get; } = new SmartFreeTextBoxNoFG { Name = "SITB_Additional_2", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_Additional_3 { get; } = new SmartFreeTextBoxNoFG { Name = "SITB_Additional_3", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_Speed { get; } = new SmartFreeTextBoxNoFG { Name = "SITB_Speed", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_EndSpeed { get; } = new SmartFreeTextBoxNoFG { Name = "SITB_EndSpeed", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_AddCircles { get; } = new SmartFreeTextBoxNoFG { Name = "SITB_AddCircles", Integral64 = true };

        /// <summary>
        /// Defaults to clockwise, but InitSegment overwrites it from the loaded direction value.
        /// </summary>
        private bool _CW_Selected = true;
        /// <summary>
        /// Holds 1 for CW and 0 for CCW; it sits in _Params with the other values but is only
        /// changed through CW_Selected.
        /// </summary>
        private readonly SmartFreeTextBox _SFTB_Direction = new SmartFreeTextBox { Name = "SITB_Direction", Integral64 = true };

        public Seg_3dArcM() : base(Type)
        {
            // The list order fixes the indices 0 to 9 used by GetUserProgramStr and expected of
            // otherParams in GetUserProgFromParams, so reordering it changes the program text.
            _Params = new List<SmartFreeTextBox>
            {
                SFTB_Center_1,
                SFTB_Center_2,
                SFTB_Center_3,
                SFTB_Additional_1,
                SFTB_Additional_2,
                SFTB_Additional_3,
                _SFTB_Direction,
                SFTB_Speed,
                SFTB_EndSpeed,
                SFTB_AddCircles
            };

            // Every box, the direction box included, reports edits through HandleDataChanged; the
            // lambda ignores its argument.
            foreach (SmartFreeTextBox _Ctrl in _Params)
                _Ctrl.DataChangedEvent += _ => { HandleDataChanged(); };
        }

        public long StartSpeed => SFTB_Speed.LongValue;
        public long EndSpeed => SFTB_EndSpeed.LongValue;
        public string InvolvedAxesLetters => AxesM.GetInvolvedAxesString();
        public List<double> GetTargets() => AxesM.GetTargets();

        public bool CW_Selected
        {
            get => _CW_Selected;
            set
            {
                // Writing the box as well as the field keeps the stored direction parameter equal
                // to the flag.
                SetProperty(ref _CW_Selected, value);
                _SFTB_Direction.SetDoubleValue(value ? 1 : 0);
            }
        }

        public override void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<long> otherParams = null)
        {
            // The base call loads the boxes first, so the flag can then be taken from the loaded
            // direction; any nonzero value, such as 2, counts as CW.
            base.InitSegment(selectedAxes, targetPositions, otherParams);
            CW_Selected = _SFTB_Direction.LongValue != 0;
        }

        public override string GetDescription()
        {
            // Validation runs first, so an invalid segment shows its error text in place of a
            // description.
            string _ErrMsg = IsSegmentValid();
            if (!string.IsNullOrEmpty(_ErrMsg))
                return _ErrMsg;

            string _StrAdditionalCircles = "";
            // A count of 3 adds the prefix "+3 cycles and "; zero or a negative count adds
            // nothing.
            if (SFTB_AddCircles.LongValue > 0)
                _StrAdditionalCircles = $"+{SFTB_AddCircles.LongValue} cycles and ";

            return _StrAdditionalCircles + AxesM.GetDescription() + ", " + (_SFTB_Direction.LongValue == 0 ? "CCW" : "CW");
        }

        public override string IsSegmentValid()
        {
            // Cleared first so that every early return leaves the segment invalid; only reaching
            // the end sets it true.
            IsValid = false;

            // The number of selected axes must lie between the minimum and maximum involved axes;
            // any error text is returned unchanged.
            string errMsg = AxesM.AreInvolvedAxesValid(MinInvolvedAxes, MaxInvolvedAxes, MemberAxes, false);
            if (!string.IsNullOrEmpty(errMsg))
                return errMsg;

            if (!SFTB_Center_1.IsValid || !SFTB_Center_2.IsValid || !SFTB_Center_3.IsValid)
                return Local.Seg_3dArc_CenterInvalid;

            if (!SFTB_Additional_1.IsValid || !SFTB_Additional_2.IsValid || !SFTB_Additional_3.IsValid)
                return Local.Seg_3dArc_AdditionalInvalid;

            if (!SFTB_Speed.IsValid || !SFTB_EndSpeed.IsValid)
                return Local.Seg_3dArc_SpeedInvalid;

            // If looking up the Speed limit throws, the limit check is skipped and validation
            // continues.
            try
            {
                MessageData speedProp = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("Speed");
                // Both speeds are compared with the controller's maximum for Speed; with a maximum
                // of 1000, an end speed of 1200 fails even when the start speed is 500.
                if (SFTB_Speed.LongValue > speedProp.MaxValue || SFTB_EndSpeed.LongValue > speedProp.MaxValue)
                    return Local.Format(Local.Seg_3dArc_SpeedExceedsMax, speedProp.MaxValueStr);
            }
            catch
            {
            }

            if (!SFTB_AddCircles.IsValid)
                return Local.Seg_3dArc_InvalidAdditionalCircles;

            TrajectoryData _Traj = RequestTrajectory?.Invoke();

            // Receives this segment, whose speeds, axis letters and targets are exposed through
            // IMotionSegment, together with a trajectory that may be null.
            string _ErrorMsg = Helper_MotionSeg.IsMotionSegmentsContinuityValid(this, _Traj);
            if (!string.IsNullOrEmpty(_ErrorMsg))
                return _ErrorMsg;

            IsValid = true;
            return "";
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            string m_Code = "//\r\n" +
                "// Push " + SegmentName + AxesM.GetUserProgramStr("Go to");

            // Letters of the involved axes with unselected slots removed, so letters[0] to
            // letters[2] name the first three selected axes in order.
            List<char> letters = AxesM.InvolvedAxesList
                .Where(d => d.SelectedAxis != AxisModel.NoneAxis)
                .Select(d => d.SelectedAxis)
                .ToList();

            m_Code += $"// Center: {letters[0]}={_Params[0].LongValue}, {letters[1]}={_Params[1].LongValue}, {letters[2]}={_Params[2].LongValue}\r\n" +
                      $"// Additional: {letters[0]}={_Params[3].LongValue}, {letters[1]}={_Params[4].LongValue}, {letters[2]}={_Params[5].LongValue}\r\n" +
                      $"// Direction: {_Params[6].LongValue} ({(_Params[6].LongValue == 0 ? "CCW" : "CW")})\r\n" +
                      $"// Velocity: {_Params[7].LongValue}\r\n" +
                      $"// End Velocity: {_Params[8].LongValue}\r\n" +
                      $"// Additional circles: {_Params[9].LongValue}\r\n" +
                      $"// Dummy x {Helper_Seg.NDummies(Type)}: 0\r\n//\r\n";

            List<string> _Params2 = GetParams(axis, group);
            foreach (string _Item in _Params2)
                m_Code += _Item + "\r\n";
            return m_Code;
        }

        /// <summary>
        /// Static form for stored segments: selectedAxes supplies the letters, and otherParams must
        /// follow the ten-item order of the constructor's list.
        /// </summary>
        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group,
            List<char> selectedAxes, List<double> targetPositions, List<long> otherParams)
        {
            sb.Append($"//\r\n// Push {Helper_Seg.SegmentName(Type)}{AxesModel.GetUserProgramStrFromParams("Go to", selectedAxes, targetPositions)}");
            sb.Append($"// Center: {selectedAxes[0]}={otherParams[0]}, {selectedAxes[1]}={otherParams[1]}, {selectedAxes[2]}={otherParams[2]}\r\n");
            sb.Append($"// Additional: {selectedAxes[0]}={otherParams[3]}, {selectedAxes[1]}={otherParams[4]}, {selectedAxes[2]}={otherParams[5]}\r\n");
            sb.Append($"// Direction: {otherParams[6]} ({(otherParams[6] == 0 ? "CCW" : "CW")})\r\n");
            sb.Append($"// Velocity: {otherParams[7]}\r\n");
            sb.Append($"// End Velocity: {otherParams[8]}\r\n");
            sb.Append($"// Additional circles: {otherParams[9]}\r\n");
            sb.Append($"// Dummy x {Helper_Seg.NDummies(Type)}: 0\r\n//\r\n");
            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams, Helper_Seg.NDummies(Type));
        }
    }
}
