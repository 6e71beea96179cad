/*
 * Static helpers of the segment models: the table of segment types (TypeToData), the push-command
 * lines that carry a segment to the controller, parameter validation against the controller's
 * limits, and the XML file of a trajectory (segments from XML, XML straight to a user program).
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using MotionLib.CNC.Axes;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;

namespace MotionLib.CNC.Segments
{
    /// <summary>
    /// Its only state is Group, which every mnemonic lookup and push line built here embeds, so
    /// Group must hold the CNC group letter before the type table's enabled checks, validation or
    /// ToLongPushParam are used.
    /// </summary>
    public static class Helper_Seg
    {
        /// <summary>
        /// Name of the child element whose text gives a segment node's type id.
        /// </summary>
        private const string SegmentTypeStr = "SegmentType";
        /// <summary>
        /// Prefix of the skip messages written to the dialog history and to the conversion status.
        /// </summary>
        private const string Skip = "Skipping unsupported segment: ";

        /// <summary>
        /// Example: with Group 'A', NeedPosFilt looks up "CNCAPosFOn" and CNC{Group}EventGap
        /// becomes "CNCAEventGap".
        /// </summary>
        public static char Group { get; set; }

        public const string GenDataStr = "GenData";
        public const string UserParamStr = "UserParam";

        /// <summary>
        /// Evaluated on each access, so it always follows the wrapper's current identity.
        /// </summary>
        private static ControllerIdentityContainer Identity => CommAPIWrapper.IdentityContainer;
        /// <summary>
        /// When MessagesContainer is null the ?. yields null and this returns false, so every
        /// mnemonic-gated type and feature counts as unsupported.
        /// </summary>
        private static bool HasMnemonic(string mnemonic) => CommAPIWrapper.MessagesContainer?.GetDataFromMnemonic(mnemonic) != null;

        /// <summary>
        /// Every segment type by its controller id, in menu order.
        /// </summary>
        internal static Dictionary<int, SegmentData> TypeToData { get; } = new Dictionary<int, SegmentData>()
        {
            { Seg_LinearMotionM.Type, new SegmentData("Linear motion", "Linear motion", typeof(Seg_LinearMotionM), () => true, "Seg_LinearMotionT", "") },
            { Seg_ArcM.Type, new SegmentData("Arc motion", "Arc motion", typeof(Seg_ArcM), () => true, "Seg_ArcT", "", 2) },
            { Seg_HelixM.Type, new SegmentData("Helix motion", "Helix motion", typeof(Seg_HelixM), () => Identity.CNC_Feature_1_Supported, "Seg_HelixT", "", 3) },
            { Seg_DelayM.Type, new SegmentData("Delay", "Delay", typeof(Seg_DelayM), () => true, "Seg_DelayT", "", 0) },
            { Seg_VectorParamsM.Type, new SegmentData("Vector params.", "Vector params.", typeof(Seg_VectorParamsM), () => true, "Seg_VectorParamsT", "", 0) },
            { Seg_CornerParamsM.Type, new SegmentData("Corner params.", "Corner params.", typeof(Seg_CornerParamsM), () => Identity.CNC_Feature_3_Supported, "Seg_CornerParamsT", "", 0) },
            { Seg_SetPositionsM.Type, new SegmentData("Set initial pos.", "Set initial pos.", typeof(Seg_SetPositionsM), () => true, "Seg_SetPositionsT", "") },
            { Seg_DOutPortM.Type, new SegmentData("Digital output", "Digital output", typeof(Seg_DOutPortM), () => true, "Seg_DOutPortT", "", 0) },
            { Seg_GenDataM.Type, new SegmentData("Write data", "Write data", typeof(Seg_GenDataM), () => true, "Seg_GenDataT", "", 0) },
            { Seg_RelAbsM.Type, new SegmentData("Relative/Absolute", "Relative/Absolute", typeof(Seg_RelAbsM), () => Identity.CNC_Feature_1_Supported, "Seg_RelAbsT", "", 0) },
            { Seg_CoordOffsetM.Type, new SegmentData("Tool offset", "Tool offset", typeof(Seg_CoordOffsetM), () => Identity.CNC_Feature_1_Supported, "Seg_CoordOffsetT", "") },
            { Seg_WaitM.Type, new SegmentData("Wait", "Wait", typeof(Seg_WaitM), () => true, "Seg_WaitT", "", 0) },
            { Seg_AssignPositionsM.Type, new SegmentData("Assign positions", "Assign positions", typeof(Seg_AssignPositionsM), () => true, "Seg_AssignPositionsT", "") },
            { Seg_AutoCornerMotionM.Type, new SegmentData("Auto. corner mot.", "Auto. corner motion", typeof(Seg_AutoCornerMotionM), () => Identity.CNC_Feature_3_Supported, "Seg_AutoCornerMotionT", "") },
            { Seg_SetMaxVelJumpM.Type, new SegmentData("Vel. Jump Mode", "Vel. jump mode", typeof(Seg_SetMaxVelJumpM), () => Identity.CNC_Feature_3_Supported, "Seg_SetMaxVelJumpT", "", 0) },
            { Seg_MaxAxesAccelM.Type, new SegmentData("Axes Max Accel.", "Axes max accel.", typeof(Seg_MaxAxesAccelM), () => Identity.CNC_Feature_3_Supported, "Seg_MaxAxesAccelT", "") },
            { Seg_GenDataMultiM.Type, new SegmentData("Multiple Write", "Multiple write", typeof(Seg_GenDataMultiM), () => Identity.CNC_Feature_3_Supported, "Seg_GenDataMultiT", "", 0) },
            { Seg_WaitMultiM.Type, new SegmentData("Multiple Write/Wait", "Multiple write/wait", typeof(Seg_WaitMultiM), () => Identity.CNC_Feature_3_Supported, "Seg_WaitMultiT", "", 0) },
            { Seg_PosFilterM.Type, new SegmentData("CNC Pos. Filter", "CNC pos. filter", typeof(Seg_PosFilterM), () => NeedPosFilt, "Seg_PosFilterT", "", 0) },
            { Seg_3dArcM.Type, new SegmentData("3D Arc motion", "3D arc motion", typeof(Seg_3dArcM), () => Identity.CNC_Feature_7_Supported, "Seg_3dArcT", "", 3) },
            { Seg_WaitInputM.Type, new SegmentData("Wait using Input", "Wait using input", typeof(Seg_WaitInputM), () => Identity.CNC_Feature_8_Supported, "Seg_WaitInputT", "", 0) },
            { Seg_SpatEventsSetupM.Type, new SegmentData("Spatial events setup", "Spatial events setup", typeof(Seg_SpatEventsSetupM), () => HasMnemonic($"CNC{Group}EventGap"), "Seg_SpatEventsSetupT", "", 0) },
            { Seg_SpatEventsM.Type, new SegmentData("Spatial events", "Spatial events", typeof(Seg_SpatEventsM), () => HasMnemonic($"CNC{Group}EventGap"), "Seg_SpatEventsT", "", 0) },
            { Seg_SpatEventsTableM.Type, new SegmentData("Spatial events table", "Spatial events table", typeof(Seg_SpatEventsTableM), () => HasMnemonic($"CNC{Group}EventTableBeg"), "Seg_SpatEventsTableT", "", 0) },
            { Seg_SpatEventsGapM.Type, new SegmentData("Spatial events gap", "Spatial events gap", typeof(Seg_SpatEventsGapM), () => HasMnemonic($"CNC{Group}EventGap"), "Seg_SpatEventsGapT", "", 0) },
        };

        /// <summary>
        /// Max allowed axes in one motion segment, by the controller's CNC features.
        /// </summary>
        public static int MaxInvolvedAxes
        {
            get
            {
                // The highest feature is tested first; a controller with features 2 and 5 gets 5.
                if (Identity.CNC_Feature_6_Supported)
                    return 6;
                if (Identity.CNC_Feature_5_Supported)
                    return 5;
                if (Identity.CNC_Feature_2_Supported)
                    return 4;
                // With none of features 2, 5 or 6, motions are limited to 3 axes.
                return 3;
            }
        }

        /// <summary>
        /// The controller holds a position filter for the CNC group.
        /// </summary>
        public static bool NeedPosFilt => HasMnemonic($"CNC{Group}PosFOn");

        /// <summary>
        /// The controller takes 64-bit segment parameters (PushLParam).
        /// </summary>
        public static bool LongPushParam => HasMnemonic($"CNC{Group}PushLParam");

        /// <summary>
        /// Unknown ids still get a readable name; type 99 gives "Segment 99".
        /// </summary>
        public static string SegmentName(int type) => TypeToData.TryGetValue(type, out SegmentData data) ? data.Name : $"Segment {type}";

        /// <summary>
        /// Unknown ids need no dummy parameters.
        /// </summary>
        public static int NDummies(int type) => TypeToData.TryGetValue(type, out SegmentData data) ? data.NumOfDummies : 0;

        /// <summary>
        /// Clamps instead of wrapping: 3000000000 gives 2147483647, where a plain cast would give a
        /// negative number.
        /// </summary>
        public static int ToInt(long value) => (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, value));

        /// <summary>
        /// Example: axis 'A', group 'B', type 3 gives "ACNCBPushType,3".
        /// </summary>
        public static string CNCPushType(char axis, char group, int segType) => $"{axis}CNC{group}PushType,{segType}";

        public static string CNCPushParam(char axis, char group, long value) => $"{axis}CNC{group}PushParam,{value}";

        /// <summary>
        /// Math.Round rounds midpoints to even, so 2.5 is pushed as 2 and 3.5 as 4.
        /// </summary>
        public static string CNCPushParam(char axis, char group, double value) => CNCPushParam(axis, group, (long)Math.Round(value));

        /// <summary>
        /// Turns the PushParam lines that were appended from startIndex on into PushLParam lines,
        /// where the controller takes 64-bit parameters.
        /// </summary>
        public static void ToLongPushParam(StringBuilder sb, int startIndex)
        {
            // Nothing changes when the controller lacks PushLParam or no text lies at or after
            // startIndex.
            if (!LongPushParam || startIndex >= sb.Length)
                return;

            // Only the range from startIndex to the end is rewritten, so lines before it keep
            // PushParam; with Group 'A', "XCNCAPushParam,5" becomes "XCNCAPushLParam,5".
            sb.Replace($"CNC{Group}PushParam,", $"CNC{Group}PushLParam,", startIndex, sb.Length - startIndex);
        }

        /// <summary>
        /// The controller's entry of the general-data array or of the user-parameter array.
        /// </summary>
        public static MessageData GetGD_or_UP(bool genDataSelected) =>
            CommAPIWrapper.MessagesContainer?.GetDataFromMnemonic(genDataSelected ? GenDataStr : UserParamStr);

        /// <summary>
        /// Throws ArgumentException, with the display name, when the box holds no number or a
        /// value outside the controller's limits of CNC{Group}{mnemonic}.
        /// </summary>
        public static void ValidateParameter(string mnemonic, SmartFreeTextBox box, string displayName)
        {
            // Checked first, so the range test below never reads LongValue from a box that holds
            // no number.
            if (!box.IsValid)
                throw new ArgumentException($"{displayName} is invalid");

            MessageData md = CommAPIWrapper.MessagesContainer?.GetDataFromMnemonic($"CNC{Group}{mnemonic}");
            // The bounds are inclusive, and with no such mnemonic only the IsValid check applies.
            if (md != null && (box.LongValue < md.MinValueLong || box.LongValue > md.MaxValueLong))
                throw new ArgumentException($"{displayName} must be in range [{md.MinValueStr}, {md.MaxValueStr}]");
        }

        /// <summary>
        /// Always nine values; unknown types get all zeros.
        /// </summary>
        public static List<long> DefaultOtherParams(int type)
        {
            switch (type)
            {
                case Seg_GenDataM.Type:
                case Seg_WaitM.Type:
                case Seg_GenDataMultiM.Type:
                    // These three types get 1 at index 2.
                    return new List<long>() { 0, 0, 1, 0, 0, 0, 0, 0, 0 };
                case Seg_WaitMultiM.Type:
                    // Like the list above, with a further 1 at index 7.
                    return new List<long>() { 0, 0, 1, 0, 0, 0, 0, 1, 0 };
                default:
                    return new List<long>() { 0, 0, 0, 0, 0, 0, 0, 0, 0 };
            }
        }

        /// <summary>
        /// Example: Group 'A' and mode 2 give a three-line comment header followed by
        /// "ACNCAEndSegMod=2".
        /// </summary>
        public static void AppendContinuityMode(StringBuilder userProg, int contMode)
        {
            userProg.AppendLine("//");
            userProg.AppendLine("// Vector Motion Continuity Mode");
            userProg.AppendLine("//");
            userProg.AppendLine($"ACNC{Group}EndSegMod={contMode}");
        }

        /// <summary>
        /// Line order is the segment's parameter order: type and axis targets from AxesModel, then
        /// each other value, then dummyParams zero lines as padding.
        /// </summary>
        public static void AppendParams(StringBuilder sb, int type, char axis, char group, List<char> selectedAxes,
            List<double> targetPositions, List<long> otherParams, int dummyParams = 0)
        {
            sb.Append(AxesModel.GetTypeAndParamsFromParams(type, axis, group, selectedAxes, targetPositions));
            foreach (long value in otherParams)
                sb.Append(CNCPushParam(axis, group, value) + "\r\n");

            for (int i = 0; i < dummyParams; i++)
                sb.Append(CNCPushParam(axis, group, 0L) + "\r\n");
        }

        /// <summary>
        /// Reads one segment node: its type, its InvolvedAxis_X targets and the other values in order.
        /// </summary>
        private static int ReadSegmentNode(XmlNode node, List<char> axes, List<double> targets, List<long> others)
        {
            // Stays -1 when the node has no SegmentType element; unparsable text makes TryParse
            // set it to 0.
            int segType = -1;
            foreach (XmlNode child in node.ChildNodes)
            {
                // Text, whitespace and comment nodes carry no value and are skipped.
                if (!(child is XmlElement))
                    continue;

                // A repeated SegmentType element overwrites the earlier one.
                if (child.Name == SegmentTypeStr)
                    int.TryParse(child.InnerText, out segType);
                else if (child.Name.StartsWith("InvolvedAxis_") && child.Name.Length == "InvolvedAxis_".Length + 1)
                {
                    // Axes and targets grow together, so an axis letter and its target share an
                    // index.
                    axes.Add(child.Name["InvolvedAxis_".Length]);
                    // Invariant culture makes "1.5" parse the same on any locale; a failed parse
                    // still adds 0, keeping the lists aligned.
                    double.TryParse(child.InnerText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double target);
                    targets.Add(target);
                }
                else
                {
                    // Every other element becomes one value in document order, with 0 for
                    // non-numeric text, so the order of child elements sets the parameter order.
                    long.TryParse(child.InnerText, out long value);
                    others.Add(value);
                }
            }

            return segType;
        }

        /// <summary>
        /// Creates the segments of a trajectory file, skipping those the controller does not support.
        /// </summary>
        public static List<ISegment> CreateSegmentsFromXml(string root, XmlHandler reader, int maxSegments = -1)
        {
            List<ISegment> retList = new List<ISegment>();
            foreach (XmlNode node in reader.GetXmlNodeByName(root + "/Segment"))
            {
                List<char> axes = new List<char>();
                List<double> targets = new List<double>();
                List<long> others = new List<long>();
                int segType = ReadSegmentNode(node, axes, targets, others);

                // Unknown types are dropped without a history entry.
                if (!TypeToData.TryGetValue(segType, out SegmentData data))
                    continue;

                // Support is decided per controller by the table's check, and each type it rejects
                // is logged.
                if (!data.IsEnabled())
                {
                    ModalDialogHandler.Instance.AddToHistory("CNC Trajectory", Skip + data.Name);
                    continue;
                }

                // retList counts only kept segments, so Set initial pos. is accepted after skipped
                // segments but dropped after any kept one.
                if (segType == Seg_SetPositionsM.Type && retList.Count > 0)
                {
                    ModalDialogHandler.Instance.AddToHistory("CNC Trajectory", "Set initial pos. segment at non-first position detected! Skipping.");
                    continue;
                }

                ISegment segment = data.CreateInstance();
                // Each segment is built from the same three lists that ReadSegmentNode filled for
                // its node.
                segment.InitSegment(axes, targets, others);
                retList.Add(segment);

                // Checked after each add, so -1 or 0 never stops the loop; maxSegments 5 stops
                // after the fifth kept segment.
                if (retList.Count == maxSegments)
                    break;
            }

            return retList;
        }

        /// <summary>
        /// Writes the user program of a trajectory file without building its segments. Skipped
        /// segments are listed in status.
        /// </summary>
        public static StringBuilder CncXmlToUserProgram(string root, XmlHandler reader, char axis, char group, out string status, bool offlineMode)
        {
            StringBuilder stat = new StringBuilder();
            StringBuilder sb = new StringBuilder();

            // The continuity header is written when offline or when the controller has feature 3.
            if (offlineMode || Identity.CNC_Feature_3_Supported)
            {
                var contMode = reader.GetXmlNodeByName(root + "/TrajectoryView/ContinuityMode");
                int contModeId = 0;
                // A missing ContinuityMode element, or unparsable text, gives mode 0.
                if (contMode.Count > 0)
                    int.TryParse(contMode[0].InnerText, out contModeId);

                AppendContinuityMode(sb, contModeId);
            }

            foreach (XmlNode node in reader.GetXmlNodeByName(root + "/Segment"))
            {
                List<char> axes = new List<char>();
                List<double> targets = new List<double>();
                List<long> others = new List<long>();
                int segType = ReadSegmentNode(node, axes, targets, others);

                // Unlike CreateSegmentsFromXml, unknown types are reported in the status.
                if (!TypeToData.TryGetValue(segType, out SegmentData data))
                {
                    stat.Append($"Unknown segment encountered ({segType})! Skipping; ");
                    continue;
                }

                // Offline, every known type is written whatever the controller supports; there is
                // no position check on Set initial pos. and no segment limit.
                if (!offlineMode && !data.IsEnabled())
                {
                    stat.Append(Skip + data.Name + "; ");
                    continue;
                }

                // The type's own writer appends its lines for this segment, using the lists that
                // ReadSegmentNode filled.
                data.GetUserProgFromParams(sb, axis, group, axes, targets, others);
            }

            // Empty when nothing was skipped; otherwise each entry ends with "; ".
            status = stat.ToString();
            return sb;
        }
    }
}
