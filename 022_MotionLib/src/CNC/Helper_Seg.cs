/*
 * Turns CNC trajectory segments into editor objects, XML and user-program text, using one numeric
 * type id from 1 to 21 for each kind of segment. The loader reads each Segment node into a type
 * id, a list of axis letters with their targets, and a list of other parameters. It uses these to
 * build segment objects through CreateSegmentByType. CncXmlToUserProgram reads the same XML layout
 * and passes the lists straight to each type's static GetUserProgFromParams, without creating any
 * objects. Both readers check the device's identity flags and leave out segment types the
 * connected firmware lacks. They report each skipped type as a warning or a status message.
 */
namespace MotionLib.CNC
{
    using SyvaZo.Services;
    using GeneralServices;
    using PCSuiteCommons.CustomControls;
    using PCSuiteControls;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Helper methods (Static) for managing CNC trajectory segments.
    /// </summary>
    internal static class Helper_Seg
    {
        /// <summary>
        /// The XML element name for the type id. WriteSegmentToXml writes it and both readers match
        /// it, so the name must stay the same on both sides or saved files stop loading.
        /// </summary>
        private const string SegmentTypeStr = "SegmentType";

        /// <summary>
        /// The group letter used to build mnemonics in CreateSegmentsFromXml and
        /// AppendContinuityMode. It must be set before those calls, because they read it instead of
        /// taking a group argument. Until it is set it holds the default char '\0'.
        /// </summary>
        public static char Group { get; set; }

        /// <summary>
        /// Dictionary containing old segment types (FW 1.0.x) and their description.
        /// </summary>
        private static readonly Dictionary<int, string> _FW_1_OnlyTypes = new Dictionary<int, string>()
        {
            { 3, "Helix motion" },
            { 10, "Relative/Absolute" },
            { 11, "Tool offset" }
        };

        /// <summary>
        /// Dictionary containing new segment types (FW 3.x.x) and their description.
        /// </summary>
        private static readonly Dictionary<int, string> _FW_3_OnlyTypes = new Dictionary<int, string>()
        {
            { 6, "Corner Params." },
            { 14, "Auto. corner mot." },
            { 15, "Vel. Jump Mode" },
            { 16, "Axes Max Accel." },
            { 17, "Multiple Write" },
            { 18, "Multiple Write/Wait" }
        };

        /// <summary>
        /// A single instance shared by every segment that CreateSegmentByType builds, since each
        /// one gets this same object as its DataContext. A change made through one segment's
        /// context is seen by all of them.
        /// </summary>
        public static Helper_Units SegDT { get; } = new Helper_Units();

        /// <summary>
        /// Gets max allowed axes in motion, based on FW version.
        /// </summary>
        public static int MaxInvolvedAxes
        {
            get
            {
                // The flags are checked from highest to lowest and the first true one wins. If
                // both the 6 and 5 flags are set, the result is 6. If only CNC_Feature_2 is set,
                // the result is 4. If no flag is set, the result is 3.
                if (SyvaZo.CommAPIWrapper.IdentityContainer.CNC_Feature_6_Supported)
                {
                    return 6;
                }
                else if (SyvaZo.CommAPIWrapper.IdentityContainer.CNC_Feature_5_Supported)
                {
                    return 5;
                }
                else if (SyvaZo.CommAPIWrapper.IdentityContainer.CNC_Feature_2_Supported)
                {
                    return 4;
                }
                else
                {
                    return 3;
                }
            }
        }

        /// <summary>
        /// Create a segment containing all precomputed values and it's associated Involved Axis controls.
        /// </summary>
        /// <param name="type">id of the required segment</param>
        /// <returns>segment (derived of ISegment)</returns>
        internal static ISegment CreateSegmentByType(int type)
        {
            // The ids here must match the cases in CncXmlToUserProgram and the keys of the two
            // firmware dictionaries. Adding a segment type means updating all of these together.
            switch (type)
            {
                case 1:
                    {
                        return new Seg_LinearMotion() { DataContext = SegDT };
                    }

                case 2:
                    {
                        return new Seg_Arc() { DataContext = SegDT };
                    }

                case 3:
                    {
                        return new Seg_Helix() { DataContext = SegDT };
                    }

                case 4:
                    {
                        return new Seg_Delay() { DataContext = SegDT };
                    }

                case 5:
                    {
                        return new Seg_VectorParams() { DataContext = SegDT };
                    }

                case 6:
                    {
                        return new Seg_CornerParams() { DataContext = SegDT };
                    }

                case 7:
                    {
                        return new Seg_SetPositions() { DataContext = SegDT };
                    }

                case 8:
                    {
                        return new Seg_DOutPort() { DataContext = SegDT };
                    }

                case 9:
                    {
                        return new Seg_GenData() { DataContext = SegDT };
                    }

                case 10:
                    {
                        return new Seg_RelAbs() { DataContext = SegDT };
                    }

                case 11:
                    {
                        return new Seg_CoordOffset() { DataContext = SegDT };
                    }

                case 12:
                    {
                        return new Seg_Wait() { DataContext = SegDT };
                    }

                case 13:
                    {
                        return new Seg_AssignPositions() { DataContext = SegDT };
                    }

                case 14:
                    {
                        return new Seg_AutoCornerMotion() { DataContext = SegDT };
                    }

                case 15:
                    {
                        return new Seg_SetMaxVelJump() { DataContext = SegDT };
                    }

                case 16:
                    {
                        return new Seg_MaxAxesAccel() { DataContext = SegDT };
                    }

                case 17:
                    {
                        return new Seg_GenDataMulti() { DataContext = SegDT };
                    }

                case 18:
                    {
                        return new Seg_WaitMulti() { DataContext = SegDT };
                    }

                case 19:
                    {
                        return new Seg_PosFilter() { DataContext = SegDT };
                    }

                case 20:
                    {
                        return new Seg_3dArc() { DataContext = SegDT };
                    }

                case 21:
                    {
                        return new Seg_WaitInput() { DataContext = SegDT };
                    }

                default:
                    {
                        // Any id outside 1 to 21 ends up here, including the 0 that a failed
                        // int.TryParse in CreateSegmentsFromXml produces.
                        throw new ArgumentException($"Invalid segment: {type}");
                    }
            }
        }

        /// <summary>
        /// Returns default other params for each segment.
        /// </summary>
        /// <param name="type">segment type id</param>
        /// <returns>default parameters in order</returns>
        internal static List<int> GetDefaultOtherParams(int type)
        {
            // Every branch returns a new list of nine values, so callers can change it freely.
            // GenData, Wait and GenDataMulti set 1 at index 2. WaitMulti also sets 1 at index 7.
            // All other types get nine zeros.
            switch (type)
            {
                case 9:     // GenData
                case 12:    // Wait
                case 17:    // GenDataMulti
                    {
                        return new List<int>() { 0, 0, 1, 0, 0, 0, 0, 0, 0 };
                    }

                case 18:    // WaitMulti
                    {
                        return new List<int>() { 0, 0, 1, 0, 0, 0, 0, 1, 0 };
                    }

                default:
                    {
                        return new List<int>() { 0, 0, 0, 0, 0, 0, 0, 0, 0 };
                    }
            }
        }

        /// <summary>
        /// Clones a segment.
        /// </summary>
        /// <param name="type">segment type id</param>
        /// <param name="involvedAxesControl">new segment's InvolvedAxes control instance</param>
        /// <param name="parameters">the new segment's SmartIntTextBox controls</param>
        /// <returns>new segment as ISegment</returns>
        internal static ISegment CloneSegment(Type type, InvolvedAxes involvedAxesControl, List<SmartIntTextBox> parameters)
        {
            // Axis rows whose SelectedAxis has char code 15 are left out. Letters and targets are
            // added in pairs, so both lists stay the same length and in the same order.
            List<char> selectedAxes = new List<char>();
            List<int> targetPositions = new List<int>();
            foreach (var axis in involvedAxesControl.InvolvedAxesList.Where(d => d.SelectedAxis != 15))
            {
                selectedAxes.Add(axis.SelectedAxis);
                targetPositions.Add(axis.Target);
            }

            // The type must have a public parameterless constructor and implement ISegment, or
            // this line throws. Unlike CreateSegmentByType, this method assigns no DataContext.
            var newSeg = (ISegment)Activator.CreateInstance(type);
            // Parameter values are passed in the order of the text-box list, so that order must
            // match what the target type's InitSegment expects.
            newSeg.InitSegment(selectedAxes, targetPositions, parameters.Select(d => d.Value).ToList());
            return newSeg;
        }

        /// <summary>
        /// Inits segment using provided parameters
        /// </summary>
        /// <param name="involvedAxesControl">InvolvedAxes control in new segment's view</param>
        /// <param name="parameters">segment's SmartxTextBox controls</param>
        /// <param name="handleDataChanged">Action containing reference to new segment's HandleDataChanged method</param>
        /// <param name="selectedAxes">(opt) involved axes selections</param>
        /// <param name="targetPositions">(opt) involved axes target positions</param>
        /// <param name="otherParams">(opt) other segment parameters</param>
        internal static void InitSegment(InvolvedAxes involvedAxesControl, List<SmartIntTextBox> parameters, Action handleDataChanged, List<char> selectedAxes, List<int> targetPositions, List<int> otherParams = null)
        {
            // Axes are set only when both lists are given. A null in either one leaves the axis
            // control as it is.
            if (selectedAxes != null && targetPositions != null)
            {
                involvedAxesControl.InitTargetAxes(selectedAxes, targetPositions, handleDataChanged);
            }

            // A null otherParams leaves every text box untouched.
            if (otherParams == null)
            {
                return;
            }

            // Only the overlapping part is copied. With 9 text boxes and 5 values, the first 5
            // boxes are set and the last 4 keep their values. Extra values beyond the box count
            // are dropped.
            int count = Math.Min(parameters.Count, otherParams.Count);
            for (int i = 0; i < count; i++)
            {
                // For each box, the flag is cleared first and the value is assigned after it.
                parameters[i].IsSetModifiedFG = false;
                parameters[i].Value = otherParams[i];
            }
        }

        /// <summary>
        /// Builds push commands for the device. It starts from the list that GetTypeAndParams
        /// returns and appends one PushParam line for each text box, in list order. With axis 'A',
        /// group 'X' and a value of 5, the appended line is "ACNCXPushParam,5".
        /// </summary>
        internal static List<string> GetParameters(int segmentType, char axis, char group, InvolvedAxes involvedAxesControl, List<SmartIntTextBox> parameters)
        {
            var push = involvedAxesControl.GetTypeAndParams(segmentType, axis, group);
            foreach (var param in parameters)
            {
                push.Add($"{axis}CNC{group}PushParam,{param.Value}");
            }

            return push;
        }

        /// <summary>
        /// Writes segment to XML.
        /// </summary>
        /// <param name="writer">write instance (must be opened in section view mode)</param>
        /// <param name="type">segment type</param>
        /// <param name="involvedAxesControl">the segment's InvolvedAxes control instance</param>
        /// <param name="parameters">the segment's custom parameters</param>
        internal static void WriteSegmentToXml(XmlTextWriterExt writer, int type, InvolvedAxes involvedAxesControl, List<SmartIntTextBox> parameters)
        {
            // The Segment section sits at level 2 and its children at level 3. SegmentType is
            // written first, then the axis nodes, then one node per parameter. The readers put any
            // child that is neither SegmentType nor a one-letter InvolvedAxis_ node into the
            // other-parameter list in document order. So parameter names must not clash with those
            // names, and their order sets the order they are read back in.
            writer.StartSection("Segment", 2);

            writer.WriteNode(SegmentTypeStr, type.ToString(), 3, false);
            involvedAxesControl.WriteToXml(writer);
            foreach (var param in parameters)
            {
                writer.WriteNode(param.Name, param.Value.ToString(), 3, false);
            }

            writer.EndSection(2);
        }

        /// <summary>
        /// Creates ISegment(s) from Xml
        /// </summary>
        /// <param name="root">Xml root node</param>
        /// <param name="reader">Xml Handler instance (must be opened in read mode)</param>
        /// <param name="maxSegments">Max number of segments allowed</param>
        /// <returns>List of ISegments, in order</returns>
        internal static List<ISegment> CreateSegmentsFromXml(string root, XmlHandler reader, int maxSegments = -1)
        {
            // The flags are read once before the loop, so each node sees the same firmware state.
            bool feature_1_supported = SyvaZo.CommAPIWrapper.IdentityContainer.CNC_Feature_1_Supported;
            bool feature_3_supported = SyvaZo.CommAPIWrapper.IdentityContainer.CNC_Feature_3_Supported;
            // Position-filter support is judged by whether the group's PosFOn mnemonic is known to
            // the message container, not by an identity flag. So Group must already be set.
            bool pos_filter_supported = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic($"CNC{Group}PosFOn") != null;
            bool feature_7_supported = SyvaZo.CommAPIWrapper.IdentityContainer.CNC_Feature_7_Supported;
            bool feature_8_supported = SyvaZo.CommAPIWrapper.IdentityContainer.CNC_Feature_8_Supported;

            List<ISegment> retList = new List<ISegment>();
            var nodes = reader.GetXmlNodeByName(root + "/Segment");
            // Each Segment node is handled on its own. One that ends with no segment object adds
            // nothing to the list.
            foreach (XmlNode node in nodes)
            {
                ISegment newSegment = null;
                List<char> axes = new List<char>();
                List<int> values = new List<int>();
                List<int> others = new List<int>();
                foreach (XmlElement child in node)
                {
                    if (child.Name == SegmentTypeStr)
                    {
                        // A type that does not parse becomes 0. It matches no dictionary key or
                        // check and reaches CreateSegmentByType, which throws ArgumentException.
                        int.TryParse(child.InnerText, out int segType);
                        if (!feature_1_supported && _FW_1_OnlyTypes.ContainsKey(segType))
                        {
                            ModalDialogHandler.Instance.AddToHistory("CNC Trajectory", Skip + _FW_1_OnlyTypes[segType], EDialogTheme.Warning);
                            // This continue skips only the SegmentType child. The node's remaining
                            // children are still collected, but newSegment stays null, so the node
                            // is dropped after the loop.
                            continue;
                        }

                        if (!feature_3_supported && _FW_3_OnlyTypes.ContainsKey(segType))
                        {
                            ModalDialogHandler.Instance.AddToHistory("CNC Trajectory", Skip + _FW_3_OnlyTypes[segType], EDialogTheme.Warning);
                            continue;
                        }

                        if (segType == 19 && !pos_filter_supported)
                        {
                            ModalDialogHandler.Instance.AddToHistory("CNC Trajectory", "Skipping unsupported segment: CNC Pos. Filter", EDialogTheme.Warning);
                            continue;
                        }

                        if (segType == 20 && !feature_7_supported)
                        {
                            ModalDialogHandler.Instance.AddToHistory("CNC Trajectory", "Skipping unsupported segment: 3D Arc motion", EDialogTheme.Warning);
                            continue;
                        }

                        if (segType == 21 && !feature_8_supported)
                        {
                            ModalDialogHandler.Instance.AddToHistory("CNC Trajectory", "Skipping unsupported segment: Wait using Input", EDialogTheme.Warning);
                            continue;
                        }

                        // The remaining checks cover types 19, 20 and 21, each tied to its own
                        // feature test.
                        newSegment = CreateSegmentByType(segType);
                    }
                    else if (child.Name.StartsWith("InvolvedAxis_") && child.Name.Length == "InvolvedAxis_".Length + 1)
                    {
                        // The axis letter is the single character after the prefix, so
                        // "InvolvedAxis_B" gives 'B'. A name with a longer suffix fails the length
                        // test and is treated as an other parameter. A target that fails to parse
                        // is stored as 0.
                        axes.Add(child.Name["InvolvedAxis_".Length]);
                        int.TryParse(child.InnerText, out int newVal);
                        values.Add(newVal);
                    }
                    else
                    {
                        // Other parameters keep document order. Any unparsable text becomes 0, so
                        // the count still matches the number of nodes.
                        int.TryParse(child.InnerText, out int newVal);
                        others.Add(newVal);
                    }
                }

                if (newSegment != null)
                {
                    // Type 7 is accepted only while the list is still empty. A type 7 node after
                    // any accepted segment is dropped and reported with a modal dialog instead of
                    // a history entry. Segments skipped earlier do not count, because only
                    // accepted segments are in retList.
                    if (newSegment.SegmentType == 7 && retList.Count > 0)
                    {
                        ModalDialogHandler.Instance.Show("CNC Trajectory", "Set initial pos. segment at non-first position detected!\nSkipping.", EDialogTheme.Warning, "", "");
                        continue;
                    }

                    // The axes and parameters are applied only after every child has been read, so
                    // the order of children inside the node does not matter here.
                    newSegment.InitSegment(axes, values, others);
                    retList.Add(newSegment);
                }

                // The limit is checked after every node, whether or not it added a segment. The
                // default of -1 never equals a count, so there is no limit. With a limit of 3,
                // reading stops right after the third accepted segment, and later nodes are never
                // looked at.
                if (retList.Count == maxSegments)
                {
                    break;
                }
            }

            return retList;
        }

        /// <summary>
        /// Writes three comment lines and then the assignment, using the static Group rather than
        /// an argument. With Group 'X' and contMode 2, the last line is "ACNCXEndSegMod=2".
        /// </summary>
        internal static void AppendContinuityMode(StringBuilder userProg, int contMode)
        {
            userProg.AppendLine("//");
            userProg.AppendLine("// Vector Motion Continuity Mode");
            userProg.AppendLine("//");
            userProg.AppendLine($"ACNC{Group}EndSegMod={contMode}");
        }

        /// <summary>
        /// A shared prefix for the skip messages in both readers, so history entries and status
        /// text use the same wording.
        /// </summary>
        private const string Skip = "Skipping unsupported segment: ";

        /// <summary>
        /// Turns saved XML straight into user-program text without building segment objects, so no
        /// editor controls are needed. Skip and unknown-type notes go into status, each ending with
        /// "; ". When offlineMode is true, both firmware checks here count as supported. Types 19,
        /// 20 and 21 get no feature check in this method.
        /// </summary>
        internal static string CncXmlToUserProgram(string root, XmlHandler reader, char axis, char group, out string status, bool offlineMode)
        {
            status = "";
            StringBuilder stat = new StringBuilder();
            StringBuilder sb = new StringBuilder();

            bool featureSupported1 = offlineMode || SyvaZo.CommAPIWrapper.IdentityContainer.CNC_Feature_1_Supported;
            bool featureSupported3 = offlineMode || SyvaZo.CommAPIWrapper.IdentityContainer.CNC_Feature_3_Supported;

            // The continuity-mode block is written only when the feature-3 check passes, and it
            // always comes before the segment commands. A missing ContinuityMode node, or one that
            // does not parse, gives mode 0.
            if (featureSupported3)
            {
                var contMode = reader.GetXmlNodeByName(root + "/TrajectoryView/ContinuityMode");
                int contModeId = 0;
                if (contMode.Count > 0)
                {
                    int.TryParse(contMode[0].InnerText, out contModeId);
                }

                AppendContinuityMode(sb, contModeId);
            }

            var nodes = reader.GetXmlNodeByName(root + "/Segment");
            foreach (XmlNode node in nodes)
            {
                List<char> axes = new List<char>();
                List<int> values = new List<int>();
                List<int> others = new List<int>();
                // -1 marks a node with nothing to emit. A node with no SegmentType child keeps -1
                // and is skipped without any status message.
                int segType = -1;

                foreach (XmlElement child in node)
                {
                    if (child.Name == SegmentTypeStr)
                    {
                        int.TryParse(child.InnerText, out segType);
                        if (!featureSupported1 && _FW_1_OnlyTypes.ContainsKey(segType))
                        {
                            stat.Append(Skip + _FW_1_OnlyTypes[segType] + "; ");
                            segType = -1;
                            // Unlike CreateSegmentsFromXml, this break stops reading the node's
                            // children entirely. The -1 marker then makes the switch below emit
                            // nothing for the node.
                            break;
                        }

                        if (!featureSupported3 && _FW_3_OnlyTypes.ContainsKey(segType))
                        {
                            stat.Append(Skip + _FW_3_OnlyTypes[segType] + "; ");
                            segType = -1;
                            break;
                        }
                    }
                    else if (child.Name.StartsWith("InvolvedAxis_") && child.Name.Length == "InvolvedAxis_".Length + 1)
                    {
                        axes.Add(child.Name["InvolvedAxis_".Length]);
                        int.TryParse(child.InnerText, out int newVal);
                        values.Add(newVal);
                    }
                    else
                    {
                        // These lists follow the same rules as in CreateSegmentsFromXml. A
                        // one-letter InvolvedAxis_ suffix gives an axis. Everything else, in
                        // document order, becomes an other parameter, with unparsable text stored
                        // as 0.
                        int.TryParse(child.InnerText, out int newVal);
                        others.Add(newVal);
                    }
                }

                // Each case calls the static generator of the matching type with the raw lists. A
                // type that does not parse arrives as 0 and falls to the default case, which
                // reports "(0)".
                switch (segType)
                {
                    case -1:
                        {
                            // missing type / was skipped
                            break;
                        }

                    case 1:
                        {
                            Seg_LinearMotion.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 2:
                        {
                            Seg_Arc.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 3:
                        {
                            Seg_Helix.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 4:
                        {
                            Seg_Delay.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 5:
                        {
                            Seg_VectorParams.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 6:
                        {
                            Seg_CornerParams.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 7:
                        {
                            Seg_SetPositions.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 8:
                        {
                            Seg_DOutPort.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 9:
                        {
                            Seg_GenData.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 10:
                        {
                            Seg_RelAbs.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 11:
                        {
                            Seg_CoordOffset.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 12:
                        {
                            Seg_Wait.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 13:
                        {
                            Seg_AssignPositions.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 14:
                        {
                            Seg_AutoCornerMotion.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 15:
                        {
                            Seg_SetMaxVelJump.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 16:
                        {
                            Seg_MaxAxesAccel.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 17:
                        {
                            Seg_GenDataMulti.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 18:
                        {
                            Seg_WaitMulti.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 19:
                        {
                            Seg_PosFilter.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 20:
                        {
                            Seg_3dArc.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    case 21:
                        {
                            Seg_WaitInput.GetUserProgFromParams(sb, axis, group, axes, values, others);
                            break;
                        }

                    default:
                        {
                            stat.Append($"Unknown segment encountered ({segType})! Skipping; ");
                            break;
                        }
                }
            }

            // status was set to an empty string at the start and gets the collected notes here.
            // When nothing was skipped, it stays empty.
            status = stat.ToString();
            return sb.ToString();
        }

        /// <summary>
        /// Appends the axis header from GetTypeAndParamsFromParams, then one PushParam line per
        /// other parameter, then dummyParams lines of 0, each ending with "\r\n". With otherParams
        /// {3, 4} and dummyParams 1, it adds three lines ending ",3", ",4" and ",0". A dummyParams
        /// of 0 or less adds no padding.
        /// </summary>
        internal static void AppendParams(StringBuilder strinBuilder, int type, char axis, char group, List<char> selectedAxes, List<int> targetPositions, List<int> otherParams, int dummyParams = 0)
        {
            strinBuilder.Append(InvolvedAxes.GetTypeAndParamsFromParams(type, axis, group, selectedAxes, targetPositions));
            foreach (int i in otherParams)
            {
                strinBuilder.Append($"{axis}CNC{group}PushParam,{i}\r\n");
            }

            for (int i = 0; i < dummyParams; i++)
            {
                strinBuilder.Append($"{axis}CNC{group}PushParam,0\r\n");
            }
        }
    }
}
