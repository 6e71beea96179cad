/*
 * Keeps one shared registry of block types, keyed by type name, with each entry holding display,
 * port, parameter and code settings. BlocksDB.Instance creates the registry on first use with
 * Blocks empty, and entries are added through the dictionary itself. GetBlocksType lists names
 * filtered by IsUserDefined. The remaining classes only carry data, with defaults for any value
 * that is not set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using DrawControl.Enums;

namespace DrawControl
{
    /// <summary>
    /// Singleton BlocksDB.
    /// Contains information about parameters of each block type.
    /// </summary>
    public class BlocksDB
    {
        /// <summary>
        /// Lazy in its default mode builds the instance once, even on concurrent first access. The
        /// private constructor leaves Instance as the only way to get it.
        /// </summary>
        private static readonly Lazy<BlocksDB> _Lazy = new (() => new BlocksDB());
        public static BlocksDB Instance => _Lazy.Value;
        /// <summary>
        /// Uses the default string comparer, so type names are case-sensitive.
        /// </summary>
        public Dictionary<string, BlockDataRO> Blocks { get; } = new ();

        private BlocksDB()
        {
        }

        /// <summary>
        /// Names come back in dictionary enumeration order. An option other than the three handled,
        /// or no matching entry, gives an empty list.
        /// </summary>
        public List<string> GetBlocksType(FindTypeOptions typeOption)
        {
            List<string> blockNames = new();

            foreach (string blockName in Blocks.Keys)
            {
                switch (typeOption)
                {
                    case FindTypeOptions.All:
                        blockNames.Add(blockName);
                        break;

                    case FindTypeOptions.BuiltIn:
                        if (!Blocks[blockName].IsUserDefined)
                        {
                            blockNames.Add(blockName);
                        }

                        break;

                    case FindTypeOptions.UserDefined:
                        if (Blocks[blockName].IsUserDefined)
                        {
                            blockNames.Add(blockName);
                        }

                        break;
                }
            }

            return blockNames;
        }
    }

    /// <summary>
    /// Single action block data (with all parameters).
    /// </summary>
    public class BlockDataRO
    {
        /// <summary>
        /// By default an entry describes a built-in 1×1 block of shape 1 with no ports and no
        /// parameters. Params cannot be replaced, only filled.
        /// </summary>
        public string Category { get; set; } = "";
        public string IconFileName { get; set; } = "";
        public string Tooltip { get; set; } = "";
        public string HelpText { get; set; } = "";
        public int ShapeID { get; set; } = 1;
        public int Width { get; set; } = 1;
        public int Height { get; set; } = 1;

        public bool IsPopular { get; set; } = false;

        /// <summary>
        /// Specifies whether the text under the block (name of the block) is inside
        /// the block if no icon is specified.
        /// </summary>
        public bool TextInsideIfNoIcon { get; set; } = true;

        /// <summary>
        /// These counts are stored separately from the InputsPortsData and OutputsPortsData lists,
        /// and nothing here keeps the counts and lists equal.
        /// </summary>
        public int InputPortsNum { get; set; } = 0;
        public int OutputPortsNum { get; set; } = 0;
        public string LibraryName { get; set; } = "built-in block";
        public Dictionary<string, ParamDataRO> Params { get; } = new ();
        public bool IsAutoCode { get; set; } = false;
        public string DefaultCCode { get; set; } = "";
        public List<InputPortDataRO> InputsPortsData { get; set; } = new List<InputPortDataRO>();
        public List<OutputPortDataRO> OutputsPortsData { get; set; } = new List<OutputPortDataRO>();
        public bool IsDummyBlock { get; set; } = false;
        public bool CCodeCanChange { get; set; } = false;
        public bool SupportSmartNaming { get; set; } = true;
        public bool SupportOutputValuesDisplay { get; set; } = true;
        public bool IsUserDefined { get; set; } = false;
        public bool ParametersIsOfTypeExpression { get; set; } = false;
        /// <summary>
        /// Maps each new variable name to its original name. The map is empty until filled.
        /// </summary>
        public Dictionary<string, string> VarNewNameToOriginalName { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// Single param data.
    /// </summary>
    public class ParamDataRO
    {
        /// <summary>
        /// These constants hold the format strings "Int" and "Float". Format and the other string
        /// properties of this class have no default and stay null until set.
        /// </summary>
        public const string IntFormatStr = "Int";
        public const string FloatFormatStr = "Float";

        public string Tooltip { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public bool IsAdjustable { get; set; }
        public string Units { get; set; }
        public bool NewLineAfter { get; set; }
        public string Format { get; set; }
    }

    public class PortDataRO
    {
        /// <summary>
        /// Name has no default, so it is null until assigned.
        /// </summary>
        public string Name { get; set; }
    }

    public class InputPortDataRO : PortDataRO
    {
        /// <summary>
        /// Input variable is passed directly without creating a copy.
        /// </summary>
        public bool IsDirect { get; set; }
    }

    /// <summary>
    /// Adds no members to PortDataRO. Its separate type keeps output port lists distinct from input
    /// port lists in BlockDataRO.
    /// </summary>
    public class OutputPortDataRO : PortDataRO
    {
    }
}
