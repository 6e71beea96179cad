/*
 * Converts a G-code text file into an XML motion program: Convert writes a CNC root with per-axis
 * selection flags, fixed setup segments built from the configured properties, one or more Segment
 * elements per recognised G/M line, and fixed recording options. Each line loses its comments and
 * whitespace, is matched against a handler table by code key, and is split into letter/number
 * pairs. The chosen handler turns those pairs into typed segments, with values scaled to counts by
 * the resolutions in GAxesMap. State such as the last feed, last end point and previous segment
 * lives in fields reset per conversion, so lines are processed strictly in file order. Any
 * exception is caught in Convert and reported through Error with LastErrorMessage; otherwise
 * Finished gets the handled-line count and the unhandled lines.
 */
using System;
using System.Text;
using System.Xml;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using SyvaZo;
using PCSuiteCommons;

namespace MotionLib.CNC.Converter
{
    /// <summary>
    /// Parser state lives in instance fields that are reset at the start of each Convert call, so
    /// concurrent Convert calls on one instance would share that state.
    /// </summary>
    public class ConvertG_ToXML {

        #region Ctor

        public ConvertG_ToXML() {
            // ParseCurrentLine tries these handlers in list order and takes the first key found
            // whose next character is not a digit. For example, "G1X10" skips every key before
            // "G1" because none of them occurs, and "G10X5" is rejected by "G1" because '0'
            // follows.
            _ParseFuncs = new List<G_Handler> {
                new G_Handler("G01", G1_Linear),
                new G_Handler("G02", p => ParseG2G3(p, true)),
                new G_Handler("G03", p => ParseG2G3(p, false)),
                new G_Handler("G04", G4_Dwell),
                new G_Handler("G00", G0_RapidLinear),
                new G_Handler("G0", G0_RapidLinear),
                new G_Handler("G1", G1_Linear),
                new G_Handler("G2", p => ParseG2G3(p, true)),
                new G_Handler("G3", p => ParseG2G3(p, false)),
                new G_Handler("G4", G4_Dwell),
                new G_Handler("G90", G90_SwitchToAbsMode),
                new G_Handler("G92", G92_WaitForExtruder),
                new G_Handler("M109", M109_SetExtruderTempAndWait),
                new G_Handler("M02", p => M2_30_SetGenDataAndWait(p, 2)),
                new G_Handler("M2", p => M2_30_SetGenDataAndWait(p, 2)),
                new G_Handler("M30", p => M2_30_SetGenDataAndWait(p, 30))
            };
            
            // Registers M101 through M108, all routed to M101_108 with their own number.
            for (int mCode = 101; mCode <= 108; mCode++) {
                // A for-loop variable is shared across iterations, so this per-iteration copy is
                // what makes each lambda pass its own M number rather than the final loop value.
                int code = mCode;
                _ParseFuncs.Add(new G_Handler($"M{code}", p => M101_108(p, code)));
            }
        }

        #endregion Ctor
        #region Public Fields and Properties

        /// <summary>
        /// Receives the number of lines that were handled (line count minus unhandled lines) and
        /// the unhandled-line list; only called when no error message was recorded.
        /// </summary>
        public Action<int, List<string>> Finished { get; set; }

        /// <summary>
        /// Percentage - out
        /// </summary>
        public Action<int> UpdateProgress { get; set; }

        /// <summary>
        /// Raised instead of Finished when any exception, including cancellation, ends Convert; the
        /// reason is in LastErrorMessage.
        /// </summary>
        public Action Error { get; set; }

        /// <summary>
        /// Relative is rejected by WriteAutomaticSegments. Absolute adds a zero-position segment,
        /// and Adaptive requires the first G-code segment to be linear and forces its end speed to
        /// 0.
        /// </summary>
        public MotionMode Mode { get; set; }

        /// <summary>
        /// Multiplier from a G-code F value to counts, applied in GetSpeed before capping at
        /// MaxFeedRate.
        /// </summary>
        public double FeedToCounts { get; set; }

        /// <summary>
        /// Upper bound for every computed feed, the speed used for G0 moves, and the feed assumed
        /// before any F value appears.
        /// </summary>
        public int MaxFeedRate { get; set; }

        public int VectorAccel { get; set; }

        public int VectorDecel { get; set; }

        /// <summary>
        /// First generic-data index written by M101–M108 and M109; M109 also waits on this index
        /// plus 3.
        /// </summary>
        public int M101_8_1stGenDataIdx { get; set; }

        public int StopResumeDOutPortAx { get; set; }

        public int StopResumeDOutPortVl { get; set; }

        public int StopResumeGenDataIdx { get; set; }

        /// <summary>
        /// Index written by G92; the wait trigger is at this index plus 3.
        /// </summary>
        public int G92_1stGenDataIdx { get; set; }

        /// <summary>
        /// Null means: <para/>
        /// [0] - Corner type; 0-point to point, 1-vector to vector (exact), 2-vector to vector (not exact) <para/>
        /// [1] - Corner radius method; 0-Linear acceleration guard, 1-Angle tollerance <para/>
        /// [2] - Corner error radius <para/>
        /// [3] - Corner axis accel <para/>
        /// [4] - Corner min angle <para/>
        /// [5] - Corner axis acceleration limit type; 0-disable, 1-nominal, 2-calc
        /// </summary>
        public int[] CornerParams { get; set; }

        /// <summary>
        /// Null means: <para/>
        /// [0] - E_Mode Generic Data index <para/>
        /// [1] - E_Factor Generic Data index; <para/>
        /// </summary>
        public int[] ExtruderParams { get; set; }

        /// <summary>
        /// G-Code: 100 steps
        /// MotionControl: 200 steps
        /// </summary>
        public double ExtruderResolution { get; set; }

        /// <summary>
        /// Hardcoded by SW (M115E1)
        /// </summary>
        public double ExtruderFeedRate { get; set; }

        /// <summary>
        /// Empty after a successful conversion; otherwise holds the message of the exception that
        /// stopped it.
        /// </summary>
        public string LastErrorMessage { get; private set; }

        /// <summary>
        /// Annoted by original line number
        /// </summary>
        public List<string> UnhandledLines { get; } = new List<string>();

        #endregion Public Fields and Properties
        #region Public Methods

        /// <summary>
        /// Convert G code lines to XML file
        /// </summary>
        /// <param name="readpath">Full G code path</param>
        /// <param name="savepath">Full XML save path</param>
        public void Convert(string readpath, string savepath) {
            // Reset all per-run state so a second Convert on the same instance starts clean.
            LastErrorMessage = "";
            _Percentage = 0;
            _IsCanceled = false;
            UnhandledLines.Clear();
            try {
                // Passing a null encoding lets XmlTextWriter use its default UTF-8 output; the
                // file is created or overwritten at savepath.
                _XmlWriter = new XmlTextWriter(savepath, null) {
                    Formatting = Formatting.Indented,
                    Indentation = 2
                };

                _XmlWriter.WriteStartDocument();
                _XmlWriter.WriteStartElement("CNC");
                WriteElement("Version", 1);

                _XmlWriter.WriteStartElement("CNCView");
                // One MemberAxis element is written per controller axis, checked only when some
                // GAxesMap entry uses that axis letter. FirstOrDefault on the dictionary yields a
                // default pair with a null Value when none matches.
                for (int i = 0; i < CommAPIWrapper.Instance.MaxNumOfAxes; i++) {
                    char axisChar = NumbersHelper.ToAxis(i);
                    _XmlWriter.WriteStartElement($"MemberAxis_{axisChar}");
                    var axisInCsv = GAxesMap.FirstOrDefault(d => d.Value.Axis == axisChar);
                    WriteElement("IsChecked", axisInCsv.Value != null);
                    _XmlWriter.WriteEndElement();
                }
                _XmlWriter.WriteEndElement();

                _XmlWriter.WriteStartElement("TrajectoryView");
                // The automatic setup segments must precede the G-code segments, because
                // WriteG_CodeSegments resets the segment counter that gates corner and adaptive
                // rules.
                WriteAutomaticSegments();
                WriteG_CodeSegments(readpath);
                _XmlWriter.WriteEndElement();

                _XmlWriter.WriteStartElement("EasyDataRecView");
                WriteEasyDataRec();
                _XmlWriter.WriteEndElement();

                _XmlWriter.WriteEndDocument();
            } catch (Exception e) {
                LastErrorMessage = e.Message;
            } finally {
                _XmlWriter?.Close();
                if (!string.IsNullOrEmpty(LastErrorMessage)) {
                    Error?.Invoke();
                } else {
                    // After a full pass _CurrLineIdx equals the line count, so 100 lines with 4
                    // unhandled reports 96.
                    Finished?.Invoke(_CurrLineIdx - UnhandledLines.Count, UnhandledLines);
                }
            }
        }

        public void Cancel() {
            // Only sets a flag; the conversion stops at the next line boundary by throwing, which
            // is reported through Error.
            _IsCanceled = true;
        }

        #endregion Public Methods
        #region Private Static Methods

        /// <summary>
        /// Writes a fixed set of recording options that depend on no configuration; null values
        /// produce empty elements.
        /// </summary>
        private void WriteEasyDataRec() {
            WriteElement("IsAutoStartRec", true);
            WriteElement("IsAutoSetupRec", true);
            WriteElement("IsAutoRecTime", true);
            WriteElement("AutoRecTimeSec", 0);

            WriteElement("PosRefChecked", true);
            WriteElement("DPosRefChecked", false);
            WriteElement("CurrRefChecked", false);
            WriteElement("PosChecked", false);
            WriteElement("VelChecked", false);
            WriteElement("MotorCurrChecked", false);
            WriteElement("IsForAllMembers", true);

            WriteElement("CHECKB_A", false);
            WriteElement("CHECKB_B", false);
            WriteElement("CHECKB_C", false);
            WriteElement("CHECKB_D", false);
            WriteElement("CHECKB_E", false);
            WriteElement("CHECKB_F", false);
            WriteElement("CHECKB_G", false);
            WriteElement("CHECKB_H", false);

            WriteElement("CNCdPosRefChecked", true);
            WriteElement("SegmentIdChecked", false);

            WriteElement("IsDisplay2D", true);

            WriteElement("CBOX_2D_Left", null);
            WriteElement("CBOX_2D_Right", null);

            WriteElement("Display2D_PosRef", true);
            WriteElement("Display2D_Pos", false);
        }

        #endregion Private Static Methods
        #region Private Fields and Properties

        public char[] G_Axes { get; } = new char[] {
            'X', 'Y', 'Z', 'A', 'B', 'C', 'E'
        };

        /// <summary>
        /// Keys are the G-code letters treated as axes; each value gives the XML axis letter,
        /// counts-per-unit resolution and maximum acceleration. It must be assigned before Convert,
        /// and any letter not in it is ignored by the axis writers.
        /// </summary>
        public Dictionary<char, XmlAxis> GAxesMap;

        /// <summary>
        /// The only letter G92 accepts.
        /// </summary>
        public const char EAxis = 'E';

        private XmlTextWriter _XmlWriter;

        /// <summary>
        /// The line being parsed, rewritten in place by PreprocessCurrentLine; GetPairs and the
        /// error messages read it.
        /// </summary>
        private string _CurrentLine;

        /// <summary>
        /// Zero-based index of the current line; messages and unhandled entries add 1.
        /// </summary>
        private int _CurrLineIdx;

        private bool _IsCanceled;

        private int _Percentage;

        /// <summary>
        /// Counts segments closed through EndSegment, which covers G-code segments and auto-corner
        /// segments but not the setup segments from WriteAutomaticSegments.
        /// </summary>
        private int _NumOfSegmentsNoAuto;

        private int _PrevSegmentType;

        /// <summary>
        /// Pairs of the last segment closed by EndSegment; generic-data segments store an empty
        /// list here.
        /// </summary>
        private List<G_Pair> _PrevSegmentPairs;

        /// <summary>
        /// Index of the last line recognised as motion; that line's end speed is forced to 0.
        /// </summary>
        private int _LastMotionLineIdx;

        private double _LastE;

        /// <summary>
        /// Vector velocity
        /// </summary>
        private int _LastFactoredEF;

        /// <summary>
        /// Counts/sec @ 100uSec
        /// </summary>
        private int _LastC;

        /// <summary>
        /// G-Code value for X-Axis
        /// </summary>
        private double _LastX;

        /// <summary>
        /// G-Code value for Y-Axis
        /// </summary>
        private double _LastY;

        /// <summary>
        /// Factored value
        /// </summary>
        private int _LastFactoredF;

        private readonly List<G_Handler> _ParseFuncs;

        /// <summary>
        /// Last X/Y end point in counts, taken from the most recent G0/G1/G2/G3 line that had both
        /// X and Y.
        /// </summary>
        private int _LastXforArc;

        private int _LastYforArc;

        /// <summary>
        /// Resolutions used to produce the counts above, kept so ParseG2G3 can convert them back to
        /// G-code units.
        /// </summary>
        private double _XforArcRes;

        private double _YforArcRes;

        #endregion Private Fields and Properties
        #region Helpers

        private void WriteAutomaticSegments() {
            // Absolute mode starts with a segment of type 7 that writes 0 for every mapped axis;
            // Adaptive writes none.
            switch (Mode) {
                case MotionMode.Relative:
                    throw new Exception($"Unsupported mode: {Mode}");
                case MotionMode.Absolute:
                    WriteStartSegmentElement(7);
                    foreach (KeyValuePair<char, XmlAxis> pair in GAxesMap) {
                        WriteElement(pair.Value.InvolvedAxisStr, 0);
                    }
                    _XmlWriter.WriteEndElement();
                    break;
                case MotionMode.Adaptive:
                    break;
                default:
                    throw new Exception($"Invalid mode: {Mode}");
            }

            // The speed/acceleration segment is always written, even when no corner parameters are
            // set.
            WriteStartSegmentElement(5);
            WriteElement("SITB_SpeedPercent", 100);
            WriteElement("SITB_Accel", VectorAccel);
            WriteElement("SITB_Decel", VectorDecel);
            WriteElement("SITB_Jerk", 0);
            _XmlWriter.WriteEndElement();

            if (CornerParams == null) {
                return;
            }

            WriteStartSegmentElement(6);
            WriteElement("SITB_CornerType", CornerParams[0]);
            WriteElement("CBOX_CornerRadiusMethod", CornerParams[1]);
            WriteElement("SITB_CornerRadiusError", CornerParams[2]);
            WriteElement("SITB_CornerAxisAccel", CornerParams[3]);
            WriteElement("SITB_CornerMinAngle", CornerParams[4]);
            WriteElement("CBOX_AxisAccelLimitType", CornerParams[5]);
            _XmlWriter.WriteEndElement();

            // Limit type 0 disables axis acceleration limits, so no per-axis limit segment is
            // needed.
            if (CornerParams[5] == 0) {
                return;
            }

            WriteStartSegmentElement(16);
            foreach (KeyValuePair<char, XmlAxis> pair in GAxesMap) {
                // Scales acceleration to counts, e.g. MaxAccel 500 with Resolution 1000 gives
                // 500000; Math.Round rounds halves to even.
                int accel = (int) Math.Round(pair.Value.MaxAccel * pair.Value.Resolution);
                WriteElement(pair.Value.InvolvedAxisStr, accel);
            }
            _XmlWriter.WriteEndElement();
        }

        private void WriteG_CodeSegments(string readpath) {
            _NumOfSegmentsNoAuto = 0;
            _PrevSegmentType = 0;
            _PrevSegmentPairs = null;
            // Starting from MaxFeedRate means a G1 with no F before any F value runs at full
            // speed.
            _LastFactoredF = MaxFeedRate;
            _LastMotionLineIdx = 0;
            _LastX = _LastY = _LastE = _LastC = _LastFactoredEF = 0;
            _LastXforArc = _LastYforArc = 0;
            _XforArcRes = _YforArcRes = 0;

            // An empty file yields no iterations, so the progress division below never sees a zero
            // length.
            string[] allLines = File.ReadAllLines(readpath);
            if (ExtruderParams != null) {
                ValidateFirstTwoLinesForSlaveExtruder(allLines);
            }

            GetIndexOfLastMotionLine(allLines);

            for (_CurrLineIdx = 0; _CurrLineIdx < allLines.Length; _CurrLineIdx++) {
                if (_IsCanceled) {
                    throw new Exception("Operation canceled");
                }

                _CurrentLine = allLines[_CurrLineIdx];

                // Integer percent of lines reached; for 3 lines this gives 33, 66, 100, and the
                // callback fires only when the value changes.
                int percentage = (_CurrLineIdx + 1) * 100 / allLines.Length;
                if (percentage != _Percentage) {
                    _Percentage = percentage;
                    UpdateProgress?.Invoke(_Percentage);
                }

                PreprocessCurrentLine();
                if (string.IsNullOrEmpty(_CurrentLine)) {
                    // Blank or comment-only lines are reported as unhandled with their original
                    // text.
                    UnhandledLines.Add($"{_CurrLineIdx + 1} {allLines[_CurrLineIdx]}");
                } else {
                    ParseCurrentLine();
                }
            }
        }

        /// <summary>
        /// Scans from the end for a line holding "G0", "G1", "G2" or "G3" and a mapped axis letter. This is a
        /// substring test, so codes such as "G10" also match, and the letter test is
        /// case-sensitive. If nothing matches the index ends at -1, which no line index equals.
        /// </summary>
        private void GetIndexOfLastMotionLine(string[] allLines) {
            for (_LastMotionLineIdx = allLines.Length - 1; _LastMotionLineIdx >= 0; _LastMotionLineIdx--) {
                string line = allLines[_LastMotionLineIdx];
                if ((line.Contains("G0") || line.Contains("G1") || line.Contains("G2") || line.Contains("G3")) && GAxesMap.Any(pair => line.IndexOf(pair.Key) >= 0)) {
                    return;
                }
            }
        }

        /// <summary>
        /// Requires the first line to be exactly G0 with X, Y and F, and the second G0 with E and
        /// F. It rewrites _CurrentLine, but the main loop reloads each line before parsing, so both
        /// lines are still converted normally.
        /// </summary>
        private void ValidateFirstTwoLinesForSlaveExtruder(string[] allLines) {
            if (allLines.Length < 2) {
                throw new Exception("Invalid number of G code lines");
            }

            _CurrentLine = allLines[0];
            PreprocessCurrentLine();
            int index = _CurrentLine.IndexOf("G0", StringComparison.InvariantCultureIgnoreCase);
            if (index < 0) {
                throw new Exception("First line must be G0");
            }
            // Pairs start just after "G0", so any text before it (such as a line number) is
            // ignored.
            List<G_Pair> pairs = GetPairs(index + 2);
            if (pairs.Count != 3 || pairs.Find(d => d.Cmd == 'X') == null || pairs.Find(d => d.Cmd == 'Y') == null ||
                pairs.Find(d => d.Cmd == 'F') == null) {
                throw new Exception("First line must be G0 X### Y### F###");
            }

            _CurrentLine = allLines[1];
            PreprocessCurrentLine();
            index = _CurrentLine.IndexOf("G0", StringComparison.InvariantCultureIgnoreCase);
            if (index < 0) {
                throw new Exception("Second line must be G0");
            }
            pairs = GetPairs(index + 2);
            if (pairs.Count != 2 || pairs.Find(d => d.Cmd == 'E') == null || pairs.Find(d => d.Cmd == 'F') == null) {
                throw new Exception("Second line must be G0 E### F###");
            }
        }

        /// <summary>
        /// Only the first occurrence of each key is examined, and the search ignores case. Text
        /// before the key is skipped: "N10G1X5" runs G1 with the single pair X5. A line matching no
        /// key is recorded as unhandled.
        /// </summary>
        private void ParseCurrentLine() {
            foreach (G_Handler handler in _ParseFuncs) {
                int index = _CurrentLine.IndexOf(handler.Key, StringComparison.InvariantCultureIgnoreCase);
                if (index < 0) {
                    continue;
                }

                int nextIdx = index + handler.Key.Length;
                if (nextIdx < _CurrentLine.Length && char.IsDigit(_CurrentLine[nextIdx])) {
                    continue;
                }

                List<G_Pair> pairs = GetPairs(nextIdx);
                handler.Handler(pairs);
                return;
            }

            UnhandledLines.Add($"{_CurrLineIdx + 1} {_CurrentLine}");
        }

        /// <summary>
        /// Splits the remainder into letter/number pairs until the line ends. A letter not followed
        /// by a number, as in "G1X", makes G_Pair throw and stops the whole conversion.
        /// </summary>
        private List<G_Pair> GetPairs(int startIdx) {
            List<G_Pair> pairs = new List<G_Pair>();
            while (startIdx < _CurrentLine.Length) {
                G_Pair pair = new G_Pair(_CurrentLine, startIdx);
                pairs.Add(pair);
                startIdx += pair.Length;
            }

            return pairs;
        }

        /// <summary>
        /// Only letters present in GAxesMap become axis elements, so F, I, J, R, P and similar
        /// letters are skipped. X12.5 with resolution 1000 writes 12500.
        /// </summary>
        private void WriteInvolvedAxes(List<G_Pair> pairs) {
            foreach (G_Pair pair in pairs)
            {
                if (GAxesMap.ContainsKey(pair.Cmd)) {
                    XmlAxis axis = GAxesMap[pair.Cmd];
                    int count = (int) Math.Round(pair.Value * axis.Resolution);
                    WriteElement(axis.InvolvedAxisStr, count);
                }
            }
        }

        private void G0_RapidLinear(List<G_Pair> pairs) {
            ParseG0G1(pairs, true);
        }

        private void G1_Linear(List<G_Pair> pairs) {
            ParseG0G1(pairs, false);
        }

        /// <summary>
        /// Order matters: the corner check reads the previous segment before this line changes it,
        /// and the extruder step may consume an E-only line, in which case no motion segment is
        /// written.
        /// </summary>
        private void ParseG0G1(List<G_Pair> pairs, bool isG0) {
            WriteAutoCornerIfNeed(pairs);

            if (!WriteExtruderIfNeed(pairs)) {
                return;
            }

            StartSegment(/*LinearMotion*/1);

            WriteInvolvedAxes(pairs);

            // G0 never calls GetSpeed, so an F on a G0 line does not change the feed later G1
            // lines inherit.
            int speed = isG0 ? MaxFeedRate : GetSpeed(pairs);
            WriteElement("SITB_VecMaxSpeed", speed);

            // End speed is 0 for rapid moves, for the first Adaptive segment and for the last
            // motion line; otherwise the move ends at its own maximum speed.
            if (isG0 || (_NumOfSegmentsNoAuto == 0 && Mode == MotionMode.Adaptive) || _LastMotionLineIdx == _CurrLineIdx) {
                speed = 0;
            }
            WriteElement("SITB_VecEndSpeed", speed);

            EndSegment(/*LinearMotion*/1, pairs);

            SaveFactoredEndPositions(pairs);

            if (ExtruderParams == null) {
                return;
            }

            // Here X/Y are tracked for extrusion ratios even on lines without E, so the next E
            // move measures distance from this point.
            G_Pair pairX = pairs.Find(d => d.Cmd == 'X');
            G_Pair pairY = pairs.Find(d => d.Cmd == 'Y');
            if (pairX != null) {
                //In case it doesn't contain X or Y a whole line, _LastXForArc/_LastYForArc won't be kept updated for this line, good or bad
                _LastX = pairX.Value;
            }

            if (pairY != null) {
                _LastY = pairY.Value;
            }
        }

        /// <summary>
        /// Arcs skip the corner and extruder steps, so _LastX, _LastY and _LastE are not advanced
        /// by them.
        /// </summary>
        private void ParseG2G3(List<G_Pair> pairs, bool isCW) {
            StartSegment(/*ArcMotion*/2);

            WriteInvolvedAxes(pairs);

            G_Pair pairR = pairs.Find(d => d.Cmd == 'R');
            double iRes, jRes;
            if (pairR != null) {
                if (pairR.Value == 0) {
                    throw new Exception($"Arc segment: 'R' coordinate can't be '0'");
                }
                G_Pair pairXX = pairs.Find(dd => dd.Cmd == 'X');
                G_Pair pairYY = pairs.Find(dd => dd.Cmd == 'Y');
                if (pairXX == null || pairYY == null) {
                    throw new Exception($"Arc segment: target point ('X'/'Y') coordinate is missing");
                }
                // The start point comes from the stored counts divided by their resolution. Before
                // any X/Y point is stored both are 0, so the quotients are NaN and the radius
                // check below throws.
                double lastXReal = _LastXforArc / _XforArcRes;
                double lastYReal = _LastYforArc / _YforArcRes;
                double xx = pairXX.Value;
                double yy = pairYY.Value;
                if (Math.Abs(lastXReal - xx) < 0.0000001 && Math.Abs(lastYReal - yy) < 0.0000001) {
                    throw new Exception($"Arc segment: can't have the same 'start' and 'end' positions");
                }

                double centerX, centerY;
                double dist = Math.Sqrt(Math.Pow(xx - lastXReal, 2) + Math.Pow(yy - lastYReal, 2));
                double len = dist / 2;
                // Midpoint-to-center distance over the chord length. Start (0,0), target (6,0), R
                // 5: dist 6, half chord 3, sqrt(25-9)=4, so 4/6. A radius shorter than half the
                // chord gives a negative root and NaN.
                double hSquareRoot = Math.Sqrt(Math.Pow(pairR.Value, 2) - Math.Pow(len, 2)) / dist;
                if (double.IsNaN(hSquareRoot)) {
                    //invalid radius
                    throw new Exception($"Arc segment: radius too short");
                }
                // Clockwise with positive R, or counter-clockwise with negative R, puts the center
                // on one side of the chord. With the example above this gives center (3,-4), i.e.
                // I 3, J -4.
                if ((isCW && pairR.Value > 0) || (!isCW && pairR.Value < 0)) {
                    centerX = ((lastXReal + xx) / 2) + ((yy - lastYReal) * hSquareRoot);
                    centerY = ((lastYReal + yy) / 2) - ((xx - lastXReal) * hSquareRoot);
                } else {
                    centerX = ((lastXReal + xx) / 2) - ((yy - lastYReal) * hSquareRoot);
                    centerY = ((lastYReal + yy) / 2) + ((xx - lastXReal) * hSquareRoot);
                }
                iRes = centerX - lastXReal;
                jRes = centerY - lastYReal;
            } else {
                G_Pair pairI = pairs.Find(d => d.Cmd == 'I');
                G_Pair pairJ = pairs.Find(d => d.Cmd == 'J');
                if (pairI == null || pairJ == null) {
                    throw new Exception($"Arc segment: center offset ('I'/'J') coordinate is missing");
                }
                iRes = pairI.Value;
                jRes = pairJ.Value;
            }
            
            // The center is written in counts as start counts plus the scaled offset, e.g. 5000 +
            // round(2.5 × 1000) = 7500.
            WriteElement("SITB_Center_1", _LastXforArc + (int) Math.Round(iRes * _XforArcRes));
            WriteElement("SITB_Center_2", _LastYforArc + (int) Math.Round(jRes * _YforArcRes));

            WriteElement("SITB_Direction", isCW ? 1 : 0); //CW?

            int speed = GetSpeed(pairs);
            WriteElement("SITB_Speed", speed);
            WriteElement("SITB_EndSpeed", _LastMotionLineIdx == _CurrLineIdx ? 0 : speed);
            WriteElement("SITB_AddCircles", 0);

            EndSegment(/*ArcMotion */2, pairs);

            SaveFactoredEndPositions(pairs);
        }

        /// <summary>
        /// Stores the end point in counts only when both X and Y are present, otherwise the
        /// previous arc start is kept.
        /// </summary>
        private void SaveFactoredEndPositions(List<G_Pair> pairs) {
            G_Pair pairX = pairs.Find(d => d.Cmd == 'X');
            G_Pair pairY = pairs.Find(d => d.Cmd == 'Y');
            if (pairX == null || pairY == null) {
                return;
            }

            _XforArcRes = GAxesMap[pairX.Cmd].Resolution;
            _YforArcRes = GAxesMap[pairY.Cmd].Resolution;

            _LastXforArc = (int) Math.Round(pairX.Value * _XforArcRes);
            _LastYforArc = (int) Math.Round(pairY.Value * _YforArcRes);
        }

        private int GetSpeed(List<G_Pair> pairs) {
            G_Pair pair = pairs.Find(d => d.Cmd == 'F');
            if (pair == null) {
                return _LastFactoredF;
            }
            
            // F1200 with FeedToCounts 50 gives 60000, capped to a MaxFeedRate of 50000; the result
            // becomes the feed for following lines without F.
            double factored = Math.Min(pair.Value * FeedToCounts, MaxFeedRate);
            _LastFactoredF = (int) Math.Round(factored);
            return _LastFactoredF;
        }

        private void G4_Dwell(List<G_Pair> pairs) {
            StartSegment(/*Wait*/4);

            G_Pair pair = pairs.Find(d => d.Cmd == 'P');

            // P is truncated toward zero, so P250.7 waits 250; without P the delay is 0.
            int value = (int) (pair?.Value ?? 0);
            WriteElement("SITB_Delay", value);

            EndSegment(/*Wait*/4, pairs);
        }

        private void M2_30_SetGenDataAndWait(List<G_Pair> pairs, int val) {
            // Any parameter is rejected, so M2/M30 must stand alone on the line.
            if (pairs.Count != 0) {
                throw new Exception($"M{val} with coordinates is not supported; line #{_CurrLineIdx + 1}: {_CurrentLine}");
            }

            StartSegment(/*SetGenericData*/8);
            WriteElement("SITB_SelectedAxis", StopResumeDOutPortAx);
            WriteElement("SITB_Value", StopResumeDOutPortVl);
            EndSegment(/*SetGenericData*/8, pairs);

            // Writes the M number at the stop/resume index, then waits until that same index holds
            // exactly 0.
            WriteWaitGenDataMultiSegment(StopResumeGenDataIdx, val, 0, 0, 0,
                StopResumeGenDataIdx, 2, 0);
        }

        /// <summary>
        /// Parameters are taken in line order regardless of letter and truncated to integers.
        /// Missing ones are 0, and the M number is the fourth value: "M105S200T1" writes 200, 1, 0,
        /// 105.
        /// </summary>
        private void M101_108(List<G_Pair> pairs, int mCode) {
            if (pairs.Count > 3) {
                throw new Exception($"M{mCode} supports up to 3 parameters; line #{_CurrLineIdx + 1}: {_CurrentLine}");
            }

            int[] va = new int[3];
            for (int k = 0; k < pairs.Count; k++) {
                va[k] = (int) pairs[k].Value;
            }

            WriteGenDataMultiSegment(M101_8_1stGenDataIdx, va[0], va[1], va[2], mCode);
        }

        private void M109_SetExtruderTempAndWait(List<G_Pair> pairs) {
            GetS_AndT(pairs, out int s, out int t);

            // T goes first and S second: "M109S210" writes 0, 210, 0, 109, then waits until index
            // +3 holds exactly -1.
            WriteWaitGenDataMultiSegment(M101_8_1stGenDataIdx, t, s, 0, 109, M101_8_1stGenDataIdx + 3, 2, -1);
        }

        /// <summary>
        /// Absolute mode is the only mode handled, so a bare G90 is accepted and writes nothing.
        /// </summary>
        private void G90_SwitchToAbsMode(List<G_Pair> pairs) {
            if (pairs.Count != 0) {
                throw new Exception($"G90 with motion coordinates is not supported; line #{_CurrLineIdx + 1}: {_CurrentLine}");
            }
        }

        private void G92_WaitForExtruder(List<G_Pair> pairs) {
            if (pairs.Count != 1 || pairs[0].Cmd != EAxis) {
                throw new Exception($"G92 supports only {EAxis}; line #{_CurrLineIdx + 1}: {_CurrentLine}");
            }

            // Writes the truncated E value with code 4, then waits until index +3 holds exactly
            // -1.
            WriteWaitGenDataMultiSegment(G92_1stGenDataIdx, (int)pairs[0].Value, 0, 0, 4, G92_1stGenDataIdx + 3, 2, -1);
        }

        /// <summary>
        /// S is required; T is optional and defaults to 0; both are truncated to integers.
        /// </summary>
        private void GetS_AndT(List<G_Pair> pairs, out int s, out int t) {
            G_Pair pairS = pairs.Find(d => d.Cmd == 'S');
            if (pairS == null) {
                throw new Exception($"Missing 'S' in M104/M109; line #{_CurrLineIdx + 1}: {_CurrentLine}");
            }
            G_Pair pairT = pairs.Find(d => d.Cmd == 'T');

            s = (int) pairS.Value;
            t = (int) (pairT?.Value ?? 0);
        }

        private void WriteGenDataSegment(int index, int value) {
            StartSegment(/*SetGenericData*/9);
            WriteElement("SITB_ArrayType", 0);
            WriteElement("SITB_UserParamAxis", 0);
            WriteElement("SITB_Index", index);
            WriteElement("SITB_Value", value);
            // Closing with an empty pair list sets the previous segment to a non-linear type, so
            // no auto corner follows a generic-data segment.
            EndSegment(/*SetGenericData*/9, new List<G_Pair>());
        }

        private void WriteGenDataMultiSegment(int index, int value1, int value2, int value3, int value4) {
            StartSegment(/*SetGenericDataMulti*/17);
            WriteElement("SITB_ArrayType", 0);
            WriteElement("SITB_UserParamAxis", 0);
            WriteElement("SITB_Index", index);
            WriteElement("SITB_Value", value1);
            WriteElement("SITB_Value2", value2);
            WriteElement("SITB_Value3", value3);
            WriteElement("SITB_Value4", value4);
            EndSegment(/*SetGenericDataMulti*/17, new List<G_Pair>());
        }

        private void WriteWaitGenDataMultiSegment(int index, int value1, int value2, int value3, int value4,
            int triggerIndex,  int triggerType, int triggerValue) {
            StartSegment(/*WaitGenericDataMulti*/18);
            WriteElement("SITB_ArrayType", 0);
            WriteElement("SITB_UPAxis", 0);
            WriteElement("SITB_Index", index);
            WriteElement("SITB_Value", value1);
            WriteElement("SITB_Value2", value2);
            WriteElement("SITB_Value3", value3);
            WriteElement("SITB_Value4", value4);
            WriteElement("SITB_TriggerIndex", triggerIndex);
            WriteElement("SITB_TrigType", triggerType); /*0-less than, 1-greater than, 2-exact value, 3-exact float value */
            WriteElement("SITB_TriggerValue", triggerValue);
            EndSegment(/*WaitGenericDataMulti*/18, new List<G_Pair>());
        }

        /// <summary>
        /// Adds a type 14 segment between two linear moves that use exactly the same two mapped
        /// axes in the same order. "G1X1Y1" then "G1X2Y3" qualifies, but "G1Y3X2" does not. In
        /// Adaptive mode the first segment is excluded.
        /// </summary>
        private void WriteAutoCornerIfNeed(List<G_Pair> nextSegmentPairs) {
            if (CornerParams == null) {
                return;
            }

            if (_NumOfSegmentsNoAuto < 1) {
                return;
            }

            if (Mode == MotionMode.Adaptive && _NumOfSegmentsNoAuto < 2) {
                return;
            }

            if (_PrevSegmentType != /*LinearMotion*/1) {
                return;
            }

            List<char> prevAxes = GetAxesFromPairs(_PrevSegmentPairs);
            List<char> nextAxes = GetAxesFromPairs(nextSegmentPairs);

            if (nextAxes.Count != 2 || prevAxes.Count != nextAxes.Count) {
                return;
            }

            for (int k = 0; k < nextAxes.Count; k++) {
                if (nextAxes[k] != prevAxes[k]) {
                    return;
                }
            }

            // Opens without StartSegment's Adaptive check but closes through EndSegment, so it
            // counts as a segment and briefly becomes the previous segment.
            WriteStartSegmentElement(/*DefineCtLinMotion*/14);
            foreach (char axis in nextAxes) {
                WriteElement(GAxesMap[axis].InvolvedAxisStr, 0);
            }
            EndSegment(/*DefineCtLinMotion*/14, new List<G_Pair>());
        }

        /// <summary>
        /// Wait trigger for extruder commands: the second ExtruderParams index plus 3.
        /// </summary>
        private int EModeGenDataIndex => ExtruderParams[1] + 3;

        /// <summary>
        /// Returns false only when the line is a standalone extrusion already written, telling
        /// ParseG0G1 to write no motion segment. Mode values 1, 2 and 3 written here match PtpMode,
        /// SlaveMode and ExitSlaveMode.
        /// </summary>
        private bool WriteExtruderIfNeed(List<G_Pair> nextSegmentPairs) {
            if (ExtruderParams == null) {
                return true;
            }

            G_Pair pairE = nextSegmentPairs.Find(d => d.Cmd == 'E');
            if (pairE == null) {
                // A move without E after slave moves writes mode 3 and clears the rate, so the
                // next E move with X/Y re-enters slave mode.
                if (_LastC != 0) {
                    WriteGenDataSegment(EModeGenDataIndex, 3);
                    _LastC = 0;
                }
                return true;
            }

            G_Pair pairX = nextSegmentPairs.Find(d => d.Cmd == 'X');
            G_Pair pairY = nextSegmentPairs.Find(d => d.Cmd == 'Y');
            if (pairX == null || pairY == null) {
                G_Pair pairF = nextSegmentPairs.Find(d => d.Cmd == 'F');
                // E2.5 with ExtruderResolution 200 sends 500 counts; F300 with ExtruderFeedRate
                // 0.5 sends 150, and without F the previous extruder feed is reused.
                _LastFactoredEF = pairF == null ? _LastFactoredEF : (int) Math.Round(pairF.Value * ExtruderFeedRate);

                _LastE = pairE.Value;
                int count = (int) Math.Round(pairE.Value * ExtruderResolution);
                WriteWaitGenDataMultiSegment(ExtruderParams[1], count, _LastFactoredEF, 0,
                    1, EModeGenDataIndex, 2, -1);
                return false;
            }

            double c1 = Math.Pow(pairE.Value - _LastE, 2);
            double c2 = Math.Pow(pairX.Value - _LastX, 2);
            double c3 = Math.Pow(pairY.Value - _LastY, 2);

            // Entering slave mode writes mode 2 and waits for acknowledgement before the first
            // rate.
            if (_LastC == 0) {
                WriteWaitGenDataMultiSegment(ExtruderParams[1], 0, 0, 0, 2, EModeGenDataIndex, 2, -1);
            }

            // Ratio of E change to the 3D path length, times 100000. dX 3, dY 6, dE 2 gives 2/7 ×
            // 100000, rounded to 28571. A ratio that rounds to 0 makes the next E move enter slave
            // mode again.
            _LastC = (int) Math.Round(((pairE.Value - _LastE) / Math.Sqrt(c2 + c3 + c1)) * 100000);
            WriteGenDataSegment(ExtruderParams[0], _LastC);

            _LastX = pairX.Value;
            _LastY = pairY.Value;
            _LastE = pairE.Value;

            return true;
        }

        private void StartSegment(int segmentType) {
            // Only G-code handlers come through here; setup and auto-corner segments bypass this
            // rule.
            if (Mode == MotionMode.Adaptive && _NumOfSegmentsNoAuto == 0 && segmentType != 1) {
                throw new Exception("In 'Adaptive' mode, first segment must be 'Linear Motion'");
            }

            WriteStartSegmentElement(segmentType);
        }

        private void WriteStartSegmentElement(int segmentType) {
            _XmlWriter.WriteStartElement("Segment");
            WriteElement("SegmentType", segmentType);
        }

        /// <summary>
        /// Every counted segment passes through here, which keeps _PrevSegmentType and
        /// _PrevSegmentPairs matching the last closed segment for the corner check.
        /// </summary>
        private void EndSegment(int segmentType, List<G_Pair> pairs) {
            _NumOfSegmentsNoAuto++;
            _PrevSegmentType = segmentType;
            _PrevSegmentPairs = pairs;

            _XmlWriter.WriteEndElement();
        }

        private List<char> GetAxesFromPairs(List<G_Pair> pairs) {
            List<char> axes = new List<char>();
            foreach (G_Pair pair in pairs)
            {
                if (GAxesMap.ContainsKey(pair.Cmd)) {
                    axes.Add(pair.Cmd);
                }
            }

            return axes;
        }

        /// <summary>
        /// A null value produces an empty element; booleans are written as "True" or "False".
        /// </summary>
        private void WriteElement(string name, object value) {
            _XmlWriter.WriteStartElement(name);

            if (value != null) {
                _XmlWriter.WriteValue(value.ToString());
            }

            _XmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Comments are cut before whitespace is removed, so "G1 X 10 ;go" becomes "G1X10".
        /// </summary>
        private void PreprocessCurrentLine() {
            RemoveCommentFromCurrLine();

            _CurrentLine = _CurrentLine.Replace(" ", "");
            _CurrentLine = _CurrentLine.Replace("\t", "");
        }

        /// <summary>
        /// A ';' truncates the rest of the line; otherwise only the first "(...)" is removed, e.g.
        /// "G1(move)X5" becomes "G1X5".
        /// </summary>
        private void RemoveCommentFromCurrLine() {
            int index = _CurrentLine.IndexOf(';');
            if (index >= 0) {
                _CurrentLine = _CurrentLine.Substring(0, index);
                return;
            }

            int indexBegin = _CurrentLine.IndexOf('(');
            int indexEnd = _CurrentLine.IndexOf(')');
            if (indexBegin >= 0 && indexEnd > indexBegin) {
                _CurrentLine = _CurrentLine.Remove(indexBegin, indexEnd - indexBegin + 1);
            }
        }

        #endregion Helpers

        private class G_Pair
        {
            public char Cmd { get; }

            public double Value { get; }

            public int Length { get; }

            /// <summary>
            /// Reads one letter, then consecutive '-', '.' and digit characters. "X-12.5" gives Cmd
            /// 'X', Value -12.5 and Length 6, the count GetPairs advances by.
            /// </summary>
            public G_Pair(string line, int idx) {
                Cmd = line[idx++];

                StringBuilder str = new StringBuilder();
                while (idx < line.Length && (line[idx] == '-' || 
                    line[idx] == '.' || (line[idx] >= '0' && line[idx] <= '9'))) {
                    str.Append(line[idx]);
                    idx++;
                }

                // Parsing is culture-invariant, so '.' is always the decimal separator; an empty
                // or malformed number throws.
                if (!double.TryParse(str.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double val)) {
                    throw new ArgumentException($"Incompatible G code line:\n'{line}'");
                }

                Value = val;
                Length = str.Length + 1;
            }
        }

        private class G_Handler {
            public string Key { get; }

            public Action<List<G_Pair>> Handler { get; }

            public G_Handler(string key, Action<List<G_Pair>> handler) {
                Key = key;
                Handler = handler;
            }
        }

        public class XmlAxis {
            public char Axis { get; }

            public double Resolution { get; }

            public double MaxAccel { get; }

            /// <summary>
            /// The XML element name for this axis, e.g. "InvolvedAxis_X" for 'X'.
            /// </summary>
            public string InvolvedAxisStr => $"InvolvedAxis_{Axis}";

            public XmlAxis(char axis, double resolution, double maxAccel) {
                Axis = axis;
                Resolution = resolution;
                MaxAccel = maxAccel;
            }
        }

        /// <summary>
        /// Relative causes WriteAutomaticSegments to throw; Absolute and Adaptive are the modes
        /// converted.
        /// </summary>
        public enum MotionMode {
            Relative,
            Absolute,
            Adaptive
        }

        #region Constants

        /// <summary>
        /// Parameter #1
        /// </summary>
        private const int PtpMode = 1;

        /// <summary>
        /// Parameter #1
        /// </summary>
        private const int SlaveMode = 2;

        /// <summary>
        /// Parameter #1
        /// </summary>
        private const int ExitSlaveMode = 3;

        #endregion Constants
    }
}
