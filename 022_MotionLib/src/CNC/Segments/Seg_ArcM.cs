/*
 * Models a two-axis arc segment whose extra-circle parameter exists only when the controller
 * reports CNC_Feature_1_Supported. Two prebuilt parameter lists differ only by a trailing
 * extra-circles box, and AddCirclesSup swaps _Params between them, so every index-based reader
 * must check the same flag. All six boxes report edits through HandleDataChanged, whichever list
 * is active. Validation sets IsValid false on each failure and true only at the end.
 * GetUserProgramStr and the static GetUserProgFromParams write the same commented layout, the
 * first from the live boxes and the second from stored lists.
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
    public class Seg_ArcM : SegmentBase, IMotionSegment
    {
        /// <summary>
        /// Passed to the base constructor and to Helper_Seg for the segment name and dummy count.
        /// </summary>
        public const int Type = 2;
        public Func<TrajectoryData> RequestTrajectory { get; set; }

        public SmartFreeTextBoxNoFG SFTB_Center_1 { get; } = new SmartFreeTextBoxNoFG { Name = "SITB_Center_1", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_Center_2 { get; } = new SmartFreeTextBoxNoFG { Name = "SITB_Center_2", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_Speed { get; } = new SmartFreeTextBoxNoFG { Name = "SITB_Speed", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_EndSpeed { get; } = new SmartFreeTextBoxNoFG { Name = "SITB_EndSpeed", Integral64 = true };
        public SmartFreeTextBoxNoFG SFTB_AddCircles { get; } = new SmartFreeTextBoxNoFG { Name = "SITB_AddCircles", Integral64 = true };

        /// <summary>
        /// Defaults to counterclockwise; InitSegment replaces it with the loaded direction.
        /// </summary>
        private bool _DirCW = false;
        private bool _AddCirclesSup = false;
        /// <summary>
        /// Holds 1 for CW and 0 for CCW and is written through DirCW.
        /// </summary>
        private readonly SmartFreeTextBox _SFTB_Direction = new SmartFreeTextBox { Name = "SITB_Direction", Integral64 = true };
        /// <summary>
        /// Five-item list without the extra-circles box, used when the feature flag is off.
        /// </summary>
        private readonly List<SmartFreeTextBox> _ParamsNoAddCircles;
        /// <summary>
        /// Same order as the shorter list, with SFTB_AddCircles added at index 5.
        /// </summary>
        private readonly List<SmartFreeTextBox> _ParamsWithAddCircles;

        public Seg_ArcM() : base(Type)
        {
            AxesM.UnitsVisible = true;

            _ParamsNoAddCircles = new List<SmartFreeTextBox>
            {
                SFTB_Center_1,
                SFTB_Center_2,
                _SFTB_Direction,
                SFTB_Speed,
                SFTB_EndSpeed
            };
            _ParamsWithAddCircles = new List<SmartFreeTextBox>
            {
                SFTB_Center_1,
                SFTB_Center_2,
                _SFTB_Direction,
                SFTB_Speed,
                SFTB_EndSpeed,
                SFTB_AddCircles
            };
            // Reads the feature flag at construction, so _Params is set before anything loads or
            // validates.
            AddCirclesSup = CommAPIWrapper.Features_01.CNC_Feature_1_Supported;

            // Subscribes through the longer list, so the extra-circles box reports edits even
            // while it is not in _Params.
            foreach (SmartFreeTextBox _Ctrl in _ParamsWithAddCircles)
                _Ctrl.DataChangedEvent += (SmartTextBoxBase _) => { HandleDataChanged(); };
        }

        public long StartSpeed => SFTB_Speed.LongValue;
        public long EndSpeed => SFTB_EndSpeed.LongValue;
        public string InvolvedAxesLetters => AxesM.GetInvolvedAxesString();
        public List<double> GetTargets() => AxesM.GetTargets();

        /// <summary>
        /// Propiedad que actualiza _Params al cambiar su valor.
        /// </summary>
        public bool AddCirclesSup
        {
            get => _AddCirclesSup;
            set
            {
                SetProperty(ref _AddCirclesSup, value);
                // With false, _Params holds five entries, so no reader may use index 5.
                _Params = AddCirclesSup ? _ParamsWithAddCircles : _ParamsNoAddCircles;
            }
        }
        public bool DirCW
        {
            get => _DirCW;
            set
            {
                SetProperty(ref _DirCW, value);
                // Keeps the direction parameter equal to the flag.
                _SFTB_Direction.SetDoubleValue(value ? 1 : 0);
            }
        }

        public override void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<long> otherParams = null)
        {
            // The flag is read again at load time so that the base call fills the list matching
            // the current controller.
            AddCirclesSup = CommAPIWrapper.Features_01.CNC_Feature_1_Supported;
            // The dialog only informs; loading continues after it is shown.
            if (!AddCirclesSup && otherParams != null && otherParams.Count > 5)
                ModalDialogHandler.Instance.Show("CNC Trajectory",
                    Local.Seg_3dArc_AdditionalCyclesNotSupported);

            base.InitSegment(selectedAxes, targetPositions, otherParams);
            // Any nonzero loaded direction counts as CW.
            DirCW = _SFTB_Direction.LongValue != 0;
        }

        public override string GetDescription()
        {
            string _ErrMsg = IsSegmentValid();
            if (!string.IsNullOrEmpty(_ErrMsg))
                return _ErrMsg;

            string _StrAdditionalCircles = "";
            // The prefix appears only when the feature is on and the count is positive, for
            // example "+2 cycles and ".
            if (AddCirclesSup && SFTB_AddCircles.LongValue > 0)
                _StrAdditionalCircles = $"+{SFTB_AddCircles.LongValue} cycles and ";

            return _StrAdditionalCircles + AxesM.GetDescription() + ", " + (_SFTB_Direction.LongValue == 0 ? "CCW" : "CW");
        }

        public override string IsSegmentValid()
        {
            string errMsg = AxesM.AreInvolvedAxesValid(MinInvolvedAxes, MaxInvolvedAxes, MemberAxes, false);
            if (!string.IsNullOrEmpty(errMsg))
            {
                IsValid = false;
                return errMsg;
            }

            if (!SFTB_Center_1.IsValid || !SFTB_Center_2.IsValid)
            {
                IsValid = false;
                return Local.Seg_3dArc_CenterInvalid;
            }

            if (!SFTB_Speed.IsValid || !SFTB_EndSpeed.IsValid)
            {
                IsValid = false;
                return Local.Seg_3dArc_SpeedInvalid;
            }

            var speedProp = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("Speed");
            if (speedProp != null) // Si no se cumple la condición, pasamos al siguiente bloque de código
            {
                // Either speed above the controller maximum fails, for example a start speed of
                // 1500 against a maximum of 1000.
                if (SFTB_Speed.LongValue > speedProp.MaxValue ||
               SFTB_EndSpeed.LongValue > speedProp.MaxValue)
                {
                    IsValid = false;
                    return Local.Format(Local.Seg_3dArc_SpeedExceedsMax, speedProp.MaxValueStr);
                }
            }

            // The extra-circles box is checked only when it is part of the parameters.
            if (AddCirclesSup && !SFTB_AddCircles.IsValid)
            {
                IsValid = false;
                return Local.Seg_3dArc_InvalidAdditionalCircles;
            }

            TrajectoryData _Traj = RequestTrajectory?.Invoke();

            // The segment passes itself, with its speeds, axis letters and targets available
            // through IMotionSegment, plus a trajectory that may be null.
            string _ErrorMsg = Helper_MotionSeg.IsMotionSegmentsContinuityValid(this, _Traj);
            if (!string.IsNullOrEmpty(_ErrorMsg))
            {
                IsValid = false;
                return _ErrorMsg;
            }

            IsValid = true;
            return "";
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            string m_Code = "//\r\n" +
                "// Push " + SegmentName + AxesM.GetUserProgramStr("Go to");

            // Letters of the selected axes in order; letters[0] and letters[1] label the two
            // center values.
            List<char> letters = AxesM.InvolvedAxesList
                .Where(d => d.SelectedAxis != AxisModel.NoneAxis)
                .Select(d => d.SelectedAxis)
                .ToList();

            m_Code += $"// Center: {letters[0]}={_Params[0].LongValue}, {letters[1]}={_Params[1].LongValue}\r\n" +
                      $"// Direction: {_Params[2].LongValue} ({(_Params[2].LongValue == 0 ? "CCW" : "CW")})\r\n" +
                      $"// Velocity: {_Params[3].LongValue}\r\n" +
                      $"// End Velocity: {_Params[4].LongValue}\r\n";

            // Index 5 exists only in the longer list, so this line depends on the same flag that
            // chose _Params.
            if (AddCirclesSup)
                m_Code += $"// Additional circles: {_Params[5].LongValue}\r\n";

            m_Code += $"// Dummy x {Helper_Seg.NDummies(Type)}: 0\r\n//\r\n";

            List<string> _Params2 = GetParams(axis, group);
            foreach (string _Item in _Params2)
                m_Code += _Item + "\r\n";
            return m_Code;
        }

        public static void GetUserProgFromParams(StringBuilder sb, char axis, char group,
            List<char> selectedAxes, List<double> targetPositions, List<long> otherParams)
        {
            sb.Append($"//\r\n// Push {Helper_Seg.SegmentName(Type)}{AxesModel.GetUserProgramStrFromParams("Go to", selectedAxes, targetPositions)}");
            sb.Append($"// Center: {selectedAxes[0]}={otherParams[0]}, {selectedAxes[1]}={otherParams[1]}\r\n");
            sb.Append($"// Direction: {otherParams[2]} ({(otherParams[2] == 0 ? "CCW" : "CW")})\r\n");
            sb.Append($"// Velocity: {otherParams[3]}\r\n");
            sb.Append($"// End Velocity: {otherParams[4]}\r\n");

            // The static form reads the controller flag directly, so otherParams needs a sixth
            // value whenever the feature is on.
            if (CommAPIWrapper.Features_01.CNC_Feature_1_Supported)
                sb.Append($"// Additional circles: {otherParams[5]}\r\n");

            sb.Append($"// Dummy x {Helper_Seg.NDummies(Type)}: 0\r\n//\r\n");
            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams, Helper_Seg.NDummies(Type));
        }
    }
}
