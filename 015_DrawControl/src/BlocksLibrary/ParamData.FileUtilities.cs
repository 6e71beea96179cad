/*
 * Reads one parameter definition from a library file. The block's shared description goes into a
 * BlockDataRO entry, while this object keeps the name and the default value. SetValueStr turns a
 * value into its display text.
 */
using DrawControl.Blocks;
using QualaTix;
using PCSuiteCommons;
using System.IO;
using DrawControl.Modes.General;

namespace DrawControl.BlocksLibrary
{
    public partial class ParamData
    {
        public void ReadFromBlocksLibrary(StreamReader reader, BlockDataRO blockDataRO, int paramIndex, ref int lineNum)
        {
            var paramDataObj = new ParamDataRO();
            // Construct the expected marker based on param index
            string nameMarker        = "#Par" + paramIndex + "Name:";
            string UnitsMarker       = "#Par" + paramIndex + "Units:";
            string TooltipStartMarker = "#Par" + paramIndex + "Tooltip";
            // Markers embed the 1-based index, so paramIndex 2 gives "#Par2Name:", and its tooltip
            // lies between "#Par2Tooltip" and "#EndPar2Tooltip".
            string TooltipEndMarker   = "#EndPar" + paramIndex + "Tooltip";
            string ValueMarker       = "#Par" + paramIndex + "Value:";
            string AdjustableMarker  = "#Par" + paramIndex + "Adjustable:";
            string MinValueMarker    = "#Par" + paramIndex + "Min:";
            string MaxValueMarker    = "#Par" + paramIndex + "Max:";
            string NewLineAfterMarker = "#Par" + paramIndex + "NewLineAfter:";
            string FormatMarker      = "#Par" + paramIndex + "Format:";

            // Read "Name"
            Name = StructureAndActionData.ReadStringAttributeValue(reader, nameMarker, ref lineNum);
            // All attributes come from the one shared reader, so the file must list them in the
            // order of these calls: Name, Units, NewLineAfter, Tooltip, Value, Adjustable, Min,
            // Max, Format.
            paramDataObj.Units = StructureAndActionData.ReadStringAttributeValue(reader, UnitsMarker, ref lineNum);
            paramDataObj.NewLineAfter = StructureAndActionData.ReadBoolAttributeValue(reader, NewLineAfterMarker, ref lineNum);
            paramDataObj.Tooltip = StructureAndActionData.ReadStringAttributeValueBetweenTags(reader, TooltipStartMarker, TooltipEndMarker, ref lineNum, true);
            // Written to the field rather than through Value. The setter would look up Format in
            // BlocksDB, but the format is only read further down and is passed to SetValueStr
            // explicitly.
            _Value = StructureAndActionData.ReadDoubleAttributeValue(reader, ValueMarker, ref lineNum);
            paramDataObj.IsAdjustable = StructureAndActionData.ReadBoolAttributeValue(reader, AdjustableMarker, ref lineNum);
            paramDataObj.MinValue = StructureAndActionData.ReadDoubleAttributeValue(reader, MinValueMarker, ref lineNum);
            paramDataObj.MaxValue = StructureAndActionData.ReadDoubleAttributeValue(reader, MaxValueMarker, ref lineNum);
            paramDataObj.Format = StructureAndActionData.ReadStringAttributeValue(reader, FormatMarker, ref lineNum);

            // This runs before the format check, so an invalid format still sets ValueStr and
            // DataChanged before the throw below.
            SetValueStr(_Value, paramDataObj.Format);

            // Only the exact, case-sensitive strings "Int" and "Float" are accepted.
            if (paramDataObj.Format != "Int" && paramDataObj.Format != "Float")
                throw new InvalidDataException(Local.Format(Local.ParamData_InvalidBlockDefinitionFormat, lineNum));

            blockDataRO.Params.Add(Name, paramDataObj);
        }

        protected void SetValueStr(double val, string format)
        {
            // "Int" casts to int, which truncates toward zero, so 3.7 is shown as 3 and -2.5 as
            // -2. Every other format uses the human-readable display of the double.
            ValueStr = format == "Int" ? NumbersHelper.ToDisplayIntStr((int)val) : NumbersHelper.ToHumanDisplay(val);
            // Set on every call, including while a library file or saved XML is being read.
            DCModeManager.Instance.DataChanged = true;
        }
    }
}
