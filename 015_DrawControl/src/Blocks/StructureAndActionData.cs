/*
 * Parses one block definition at a time from a library text file and registers it in the shared
 * BlocksDB under its type name. ReadFromBlocksLibrary reads a fixed sequence: tagged header lines,
 * the port list, tooltip and help text, colour, parameters, #define renames, and then three C step
 * functions. Each small helper consumes exactly one line per tag and advances the caller's line
 * counter. Values shared by every block of a type go into a BlockDataRO entry, while per-instance
 * values go into SData and AData. The entry is added to BlocksDB before parsing finishes and is
 * removed again if any step throws, so a half-read block does not stay registered.
 */
namespace DrawControl.Blocks
{
    using DrawControl.Interfaces;
    using MindFusion.Diagramming.Wpf;
    using QualaTix;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Media;

    /// <summary>
    /// Represents the common and normal data for a block.
    /// This class is used to manage the structure and actions of a block, including its type, icon, shape, ports, and parameters.
    /// </summary>
    public class StructureAndActionData
    {
        // Constants for block data parsing
        const string BlockDefinitionStartMarker = "*** Block Header ***";
        /// <summary>
        /// Header tags, listed in the order ReadFromBlocksLibrary reads them. Each must begin its
        /// own line after trimming, and its value is the rest of that line, trimmed.
        /// </summary>
        const string BlockTypeTag = "#Type:";
        const string BlockIconTag = "#Icon:";
        const string BlockIsPopularTag = "#IsPopular:";
        const string BlockShapeTag = "#Shape:";
        const string BlockWidthTag = "#Width:";
        const string BlockHeightTag = "#Height:";
        const string BlockCategoryTag = "#Category:";
        const string BlockNameTag = "#Name:";
        const string BlockNumInTag = "#NumIn:";
        const string BlockNumOutTag = "#NumOut:";
        /// <summary>
        /// Tooltip and help text span several lines: a start-tag line, any number of text lines,
        /// then an end-tag line.
        /// </summary>
        const string BlockTooltipStartTag = "#Tooltip:";
        const string BlockTooltipEndTag = "#EndOfTooltip";
        const string BlockHelpTextStartTag = "#HelpText:";
        const string BlockHelpTextEndTag = "#EndOfHelpText";
        const string BlockColorTag = "#Color:";
        const string BlockIsAutoCodeTag = "#IsAutoCode:";

        /// <summary>
        /// ReadShape accepts shape numbers from 1 up to this value, inclusive.
        /// </summary>
        const int MaxShapesNumAvailable = 10; // Maximum number of shapes available

        // Properties for structure data
        public StructureData SData { get; set; } = new StructureData();
        /// <summary>
        /// Like SData above, AData starts as an empty object so the parameterless constructor can
        /// hand it to ReadFromBlocksLibrary, which fills both in place.
        /// </summary>
        public ActionData AData { get; set; } = new ActionData();

        // Marks for function validation
        private readonly string _IdleFunctionEndMark = "} // end of IdleRunStep";
        private readonly string _RunFunctionEndMark = "} // end of RunStep";
        private readonly string _StateUpdateFunctionEndMark = "} // end of StateUpdateStep";

        /// <summary>
        /// Empty instance, meant to be filled by ReadFromBlocksLibrary.
        /// </summary>
        public StructureAndActionData()
        {
        }
        // Constructor to initialize the structure and action data from an existing block
        public StructureAndActionData(IActionDataHolder block)
        {
            // The block must also implement IStructureDataHolder, or the cast throws
            // InvalidCastException. Both parts are copied into new objects rather than shared with
            // the block.
            SData = new StructureData(((IStructureDataHolder)block).SData);
            AData = new ActionData(block.AData);
        }

        // Constructor to initialize with specific common and normal data
        public StructureAndActionData(StructureData commonData, ActionData normalData)
        {
            // Copies are taken, so later edits to this object do not reach commonData or
            // normalData.
            SData = new StructureData(commonData);
            AData = new ActionData(normalData);
        }

        /// <summary>
        /// Reads block data from the blocks library file and populates the respective properties.
        /// </summary>
        /// <param name="reader">The StreamReader to read data from.</param>
        /// <param name="lineNum">The current line number for error tracking.</param>
        /// <param name="fileName">The name of the file being read.</param>
        /// <param name="isUserDefined">Indicates if the block is user-defined.</param>
        /// <returns>True if the block was successfully read, false if it already exists.</returns>
        public bool ReadFromBlocksLibrary(StreamReader reader, ref int lineNum, string fileName,
                                          bool isUserDefined)
        {
            BlockDataRO blockDataRO = new();
            try
            {
                // The marker line is compared after trimming. End of stream also fails here,
                // because null never equals the marker.
                if (reader.ReadLine()?.Trim() != BlockDefinitionStartMarker)
                {
                    throw new InvalidDataException(Local.Format(Local.DesignMain_InvalidBlockDefinitionFormat,
                                                                BlockDefinitionStartMarker, lineNum + 1));
                }
                ++lineNum;

                // The type line comes right after the marker, and its value doubles as the key in
                // BlocksDB.
                string type = ReadStringAttributeValue(reader, BlockTypeTag, ref lineNum);

                // If the block already exists in the library, skip reading it.
                if (BlocksDB.Instance.Blocks.ContainsKey(type) || BuiltInBlocksFactory.HardCodedBlocksTypes.Contains(type))
                {
                    return false;
                }

                SData.Type = type;
                AData.Type = type;

                // Registered before the remaining fields are read; the catch below removes it
                // again if parsing fails.
                BlocksDB.Instance.Blocks.Add(SData.Type, blockDataRO);

                blockDataRO.LibraryName = fileName;
                // Each call consumes the next line and throws if it does not start with the
                // expected tag, so the header lines must appear exactly in this order.
                blockDataRO.IconFileName = ReadStringAttributeValue(reader, BlockIconTag, ref lineNum);
                blockDataRO.IsPopular = ReadBoolAttributeValue(reader, BlockIsPopularTag, ref lineNum);
                blockDataRO.ShapeID = ReadShape(reader, ref lineNum);
                blockDataRO.Width = ReadIntAttributeValue(reader, BlockWidthTag, ref lineNum);
                blockDataRO.Height = ReadIntAttributeValue(reader, BlockHeightTag, ref lineNum);
                blockDataRO.Category = ReadStringAttributeValue(reader, BlockCategoryTag, ref lineNum);
                blockDataRO.IsUserDefined = isUserDefined;

                SData.Name = ReadStringAttributeValue(reader, BlockNameTag, ref lineNum);
                // The name read from the file is also kept as DefaultName.
                SData.DefaultName = SData.Name;

                // Reads #NumIn and #NumOut, then the per-port lines; see
                // ReadPortsFromBlocksLibrary.
                ReadPortsFromBlocksLibrary(reader, blockDataRO, ref lineNum);

                blockDataRO.Tooltip = ReadStringAttributeValueBetweenTags(reader, BlockTooltipStartTag,
                                                                        BlockTooltipEndTag, ref lineNum);

                // Help text lines are kept untrimmed so indentation survives. Its start and end
                // tag lines must then match exactly, with no surrounding whitespace.
                blockDataRO.HelpText = ReadStringAttributeValueBetweenTags(reader, BlockHelpTextStartTag,
                                                                        BlockHelpTextEndTag, ref lineNum,
                                                                        false);

                SData.Color = ReadColor(reader, ref lineNum);

                // ParamsData parses the parameter section itself, continuing from the current
                // reader position and line number.
                AData.ParamsData.ReadFromBlocksLibrary(reader, blockDataRO, ref lineNum, SData.Type);

                blockDataRO.IsAutoCode = ReadBoolAttributeValue(reader, BlockIsAutoCodeTag, ref lineNum);

                // Runs after the parameter section because each new name is checked against the
                // parameter names read there.
                ReadReplacements(reader, blockDataRO, ref lineNum);

                // A freshly read block starts with its actual port counts equal to the library
                // defaults.
                SData.ActualInputPortsNum = blockDataRO.InputPortsNum;
                SData.ActualOutputPortsNum = blockDataRO.OutputPortsNum;
                ValidateBlockFunctions(reader, blockDataRO, ref lineNum);

                return true;
            }
            catch (Exception ex)
            {
                // Removes only the entry this call registered; a type that already existed
                // returned false above, before anything was added.
                if (BlocksDB.Instance.Blocks.ContainsKey(SData.Type))
                {
                    BlocksDB.Instance.Blocks.Remove(SData.Type);
                }

                throw ex;
            }
        }

        /// <summary>
        /// Reads replacement definitions from the blocks library and populates the respective properties.
        /// </summary>
        /// <param name="reader">The StreamReader to read data from.</param>
        /// <param name="blockDataRO">The read-only block data object.</param>
        /// <param name="lineNum">The current line number for error tracking.</param>
        private void ReadReplacements(StreamReader reader, BlockDataRO blockDataRO, ref int lineNum)
        {
            // The names are collected once, before the loop; no #define may reuse any of them.
            List<string> parametersNames = AData.ParamsData.GetParametersNames();
            List<string> inputsNames = AData.GetInputNames();
            List<string> outputsNames = AData.GetOutputNames();
            string? line;
            while ((line = reader.ReadLine()) != null)
            {
                ++lineNum;

                // The first line that isn't a "#define" must be the end marker
                if (!line.StartsWith("#define"))
                {
                    ValidateEndMarker(reader, ref lineNum, line);
                    break;
                }

                // Splitting on runs of spaces and tabs turns "#define  a\tb" into ["#define", "a",
                // "b"]; exactly three tokens are required.
                string[] values = line.Split(new char[] { ' ', '\t' },
                                             StringSplitOptions.RemoveEmptyEntries);

                if (values.Length != 3)
                {
                    throw new InvalidDataException(Local.Format(Local.DesignMain_InvalidVariableNameFormat, lineNum));
                }

                // values[1], the name being introduced, may not start with an underscore.
                if (values[1].StartsWith("_"))
                {
                    throw new InvalidDataException(Local.Format(Local.DesignMain_InvalidVariableNameStart, lineNum));
                }
                else if (blockDataRO.VarNewNameToOriginalName.ContainsKey(values[1]) ||
                         parametersNames.Contains(values[1]) ||
                         inputsNames.Contains(values[1]) ||
                         outputsNames.Contains(values[1]))
                {
                    throw new InvalidDataException(Local.Format(Local.DesignMain_VariableDefinedTwice,
                                                                values[2], lineNum));
                }
                // The key is values[1] and the value is values[2], so "#define a b" maps "a" to
                // "b".
                blockDataRO.VarNewNameToOriginalName.Add(values[1], values[2]);
            }
        }

        /// <summary>
        /// Reads the shape value from the block definition and ensures it's within the valid range.
        /// </summary>
        private int ReadShape(StreamReader reader, ref int lineNum)
        {
            // 0, negative values and anything above MaxShapesNumAvailable throw; 1 through 10 are
            // returned unchanged.
            int shape = ReadIntAttributeValue(reader, BlockShapeTag, ref lineNum);
            if (shape > MaxShapesNumAvailable || shape <= 0)
            {
                throw new InvalidDataException(Local.Format(Local.DesignMain_InvalidBlockShape, lineNum));
            }
            return shape;
        }

        private Color ReadColor(StreamReader reader, ref int lineNum)
        {
            // The colour must be '#' followed by exactly six hex digits, with no alpha part.
            string colorStr = ReadStringAttributeValue(reader, BlockColorTag, ref lineNum);
            if (!System.Text.RegularExpressions.Regex.IsMatch(colorStr, @"^#[0-9A-Fa-f]{6}$"))
            {
                throw new InvalidDataException(Local.Format(Local.DesignMain_InvalidColorFormat, lineNum));
            }

            // Each pair of hex digits becomes one channel: "#1A2B3C" gives r = 26, g = 43, b = 60.
            // The result is always fully opaque.
            byte r = Convert.ToByte(colorStr.Substring(1, 2), 16);
            byte g = Convert.ToByte(colorStr.Substring(3, 2), 16);
            byte b = Convert.ToByte(colorStr.Substring(5, 2), 16);

            return Color.FromRgb(r, g, b);
        }

        private void ValidateBlockFunctions(StreamReader reader, BlockDataRO blockDataRO, ref int lineNum)
        {
            // Start lines are built from the block type, so a type X requires the line "void
            // X_IdleRunStep(void)".
            string idleRunStepFuncStartTag = $"void {SData.Type}_IdleRunStep(void)";
            string runStepFuncStartTag = $"void {SData.Type}_RunStep(void)";
            string stateUpdateStepFuncStartTag = $"void {SData.Type}_StateUpdateStep(void)";

            StringBuilder defaultCCode = new();
            StringBuilder idleRunStepCCodeBuilder = new();
            StringBuilder runStepCCodeBuilder = new();
            StringBuilder stateUpdateStepCCodeBuilder = new();
            // The functions must come in the order IdleRunStep, RunStep, StateUpdateStep.
            // DefaultCCode is rebuilt from the start line, the verbatim body, the end mark and a
            // blank line for each function.
            defaultCCode.AppendLine(idleRunStepFuncStartTag);
            FindFunctionStartTag(reader, idleRunStepFuncStartTag, ref lineNum);
            FindFunctionEndTag(reader, _IdleFunctionEndMark, ref lineNum, idleRunStepCCodeBuilder);
            defaultCCode.Append(idleRunStepCCodeBuilder.ToString());
            defaultCCode.AppendLine(_IdleFunctionEndMark);
            defaultCCode.AppendLine();
            defaultCCode.AppendLine(runStepFuncStartTag);
            FindFunctionStartTag(reader, runStepFuncStartTag, ref lineNum);
            FindFunctionEndTag(reader, _RunFunctionEndMark, ref lineNum, runStepCCodeBuilder);
            defaultCCode.Append(runStepCCodeBuilder.ToString());
            defaultCCode.AppendLine(_RunFunctionEndMark);
            defaultCCode.AppendLine();
            defaultCCode.AppendLine(stateUpdateStepFuncStartTag);
            FindFunctionStartTag(reader, stateUpdateStepFuncStartTag, ref lineNum);
            FindFunctionEndTag(reader, _StateUpdateFunctionEndMark, ref lineNum, stateUpdateStepCCodeBuilder);
            defaultCCode.Append(stateUpdateStepCCodeBuilder.ToString());
            defaultCCode.AppendLine(_StateUpdateFunctionEndMark);
            defaultCCode.AppendLine();
            // Stored on the shared library entry, so every block of this type gets the same
            // default code.
            blockDataRO.DefaultCCode = defaultCCode.ToString();
        }

        /// <summary>
        /// Skips empty and whitespace-only lines until a trimmed line equals startTag. Any other
        /// line throws, including the start tag followed by code on the same line.
        /// </summary>
        private void FindFunctionStartTag(StreamReader reader, string startTag, ref int lineNum)
        {
            string? line;
            while ((line = reader.ReadLine()) != null)
            {
                ++lineNum;

                // Check if the line starts with the startTag but not for the functions that have the code in the same line
                if (line.Trim() == startTag)
                {
                    return;
                }
                // if the line isn't empty (contains code except the Start tag)
                else if ((!string.IsNullOrEmpty(line)) && (!string.IsNullOrWhiteSpace(line)))
                {
                    throw new InvalidDataException(Local.Format(Local.DesignMain_MissingOrIncorrectFunctionStartTag,
                                                                lineNum));
                }
            }
            // If the stream ends without the start tag, the error reports the line after the last
            // one read.
            ++lineNum;
            throw new InvalidDataException(Local.Format(Local.DesignMain_MissingOrIncorrectFunctionStartTag,
                                                        lineNum));
        }

        /// <summary>
        /// Appends each body line unchanged, plus a line break, until a line equals endTag after
        /// trimming; the end line itself is not appended.
        /// </summary>
        private void FindFunctionEndTag(StreamReader reader, string endTag, ref int lineNum, StringBuilder cCodeBuilder)
        {
            string? line;
            while ((line = reader.ReadLine()) != null)
            {
                ++lineNum;
                if (line.Trim() == endTag)
                {
                    break;
                }

                cCodeBuilder.AppendLine(line);
            }
            // line is null only when the loop ran out of input without seeing endTag.
            if (line == null)
            {
                ++lineNum;
                throw new InvalidDataException(Local.Format(Local.DesignMain_MissingOrIncorrectFunctionEndTag,
                                                            lineNum - 1));
            }
        }

        // Reads input and output port details from the blocks library file
        private void ReadPortsFromBlocksLibrary(StreamReader reader, BlockDataRO blockDataRO, ref int lineNum)
        {
            // Input ports initialization
            blockDataRO.InputPortsNum = ReadIntAttributeValue(reader, BlockNumInTag, ref lineNum);
            // Zero ports are allowed; only negative counts are rejected.
            if (blockDataRO.InputPortsNum < 0)
            {
                throw new InvalidDataException(Local.Format(Local.DesignMain_InvalidBlockDefinitionFormat,
                                                            lineNum - 1));
            }

            // Output ports initialization
            blockDataRO.OutputPortsNum = ReadIntAttributeValue(reader, BlockNumOutTag, ref lineNum);
            if (blockDataRO.OutputPortsNum < 0)
            {
                throw new InvalidDataException(Local.Format(Local.DesignMain_InvalidBlockDefinitionFormat,
                                                            lineNum - 1));
            }

            // Port lines are numbered from 1, inputs first. For NumIn 2 the expected lines are
            // #In1Name, #In1IsDirect, #In2Name, #In2IsDirect, followed by one #OutNName line per
            // output.
            for (int i = 1; i <= blockDataRO.InputPortsNum; i++)
            {
                InputPortDataRO portData = new();
                portData.Name = ReadStringAttributeValue(reader, $"#In{i}Name:", ref lineNum);
                portData.IsDirect = ReadBoolAttributeValue(reader, $"#In{i}IsDirect:", ref lineNum);

                blockDataRO.InputsPortsData.Add(portData);
            }

            for (int i = 1; i <= blockDataRO.OutputPortsNum; i++)
            {
                OutputPortDataRO portData = new();
                portData.Name = ReadStringAttributeValue(reader, $"#Out{i}Name:", ref lineNum);
                blockDataRO.OutputsPortsData.Add(portData);
            }
        }

        /// <summary>
        /// Reads the start-tag line, then collects lines until one equals endTag, and returns them
        /// joined with line breaks. lineNum advances for the start line, each text line and the end
        /// line.
        /// </summary>
        public static string ReadStringAttributeValueBetweenTags(StreamReader reader, string startTag,
                                                                 string endTag, ref int lineNum,
                                                                 bool toTrim = true)
        {
            string? line = "";
            // With toTrim, each line is trimmed before it is compared and stored, and the joined
            // result is trimmed once more; without it, lines are kept as read.
            if (toTrim)
            {
                line = reader.ReadLine()?.Trim();
            }
            else
            {
                line = reader.ReadLine();
            }
            ++lineNum;

            if (line != startTag)
            {
                throw new InvalidDataException(Local.Format(Local.DesignMain_ExpectedTagButFound,
                                                            startTag, line, lineNum));
            }

            StringBuilder commentsBuilder = new();
            if (toTrim)
            {
                line = reader.ReadLine()?.Trim();
            }
            else
            {
                line = reader.ReadLine();
            }
            // The loop also stops at end of stream.
            while (line != null && line != endTag)
            {
                ++lineNum;
                commentsBuilder.AppendLine(line);
                if (toTrim)
                {
                    line = reader.ReadLine()?.Trim();
                }
                else
                {
                    line = reader.ReadLine();
                }
            }
            ++lineNum;

            if (toTrim)
            {
                return commentsBuilder.ToString().Trim();
            }

            return commentsBuilder.ToString();
        }

        // Reads string attribute values from the block definition
        public static string ReadStringAttributeValue(StreamReader reader, string attributeTag,
                                                      ref int lineNum)
        {
            // Works on one line: "  #Width: 4 " is trimmed, checked to start with "#Width:", and
            // the " 4" after the tag is trimmed to "4".
            string? attributeTagAndValue = reader.ReadLine()?.Trim();
            // Counted even when the stream has ended, so the error message points at the line that
            // was expected.
            ++lineNum;

            // The tag match is case-sensitive, and any text may follow the tag on the same line.
            if (attributeTagAndValue == null ||
                !attributeTagAndValue.StartsWith(attributeTag))
            {
                throw new InvalidDataException(Local.Format(Local.DesignMain_InvalidBlockDefinitionFormat,
                                                            lineNum));
            }
            return attributeTagAndValue.Substring(attributeTag.Length).Trim();
        }

        // Reads boolean attribute values from the block definition
        public static bool ReadBoolAttributeValue(StreamReader reader, string attributeTag,
                                                  ref int lineNum)
        {
            // Only "yes" or "no", in any letter case, are accepted; anything else, including
            // "true", throws.
            string boolStr = ReadStringAttributeValue(reader, attributeTag, ref lineNum);
            if (boolStr.ToLower() == "yes")
            {
                return true;
            }
            else if (boolStr.ToLower() == "no")
            {
                return false;
            }
            throw new InvalidDataException(Local.Format(Local.DesignMain_InvalidBooleanFormat,
                                                        attributeTag, lineNum));
        }

        // Reads integer attribute values from the block definition
        public static int ReadIntAttributeValue(StreamReader reader, string attributeTag,
                                                ref int lineNum)
        {
            int num;
            // Parsed with int.TryParse under the current culture; an empty value or one outside
            // the Int32 range throws with the tag name.
            if (!int.TryParse(ReadStringAttributeValue(reader, attributeTag, ref lineNum),
                              out num))
            {
                throw new InvalidDataException(Local.Format(Local.DesignMain_InvalidIntegerFormat,
                                                            attributeTag, lineNum));
            }
            return num;
        }

        // Reads double attribute values from the block definition
        public static double ReadDoubleAttributeValue(StreamReader reader, string attributeTag,
                                                      ref int lineNum)
        {
            double num;
            // double.TryParse uses the current culture, so the expected decimal separator depends
            // on the machine's settings.
            if (!double.TryParse(ReadStringAttributeValue(reader, attributeTag, ref lineNum),
                            out num))
            {
                throw new InvalidDataException(Local.Format(Local.DesignMain_InvalidDoubleFormat,
                                                            attributeTag, lineNum));
            }
            return num;
        }

        // Validates if the end marker for block data is present
        private void ValidateEndMarker(StreamReader reader, ref int lineNum, string? line)
        {
            if (line != "*/")
            {
                throw new InvalidDataException(Local.Format(Local.DesignMain_InvalidBlockDefinitionFormat,
                                                            lineNum - 1));
            }
        }
    }
}
