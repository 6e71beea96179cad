/*
 * Holds one block parameter instance: its block type, its name, and a numeric value with display
 * text kept in step. Limits, units, tooltip and format are not stored. Each access looks them up
 * in BlocksDB by BlockType, then Name, so both must name a registered parameter before those
 * properties or the Value setter are used.
 */
using DrawControl.BlocksLibrary;
using QualaTix;
using PCSuiteCommons;
using System;
using System.Xml;
using MindFusion.Diagramming.Wpf;
using System.Diagnostics.CodeAnalysis;
using DrawControl.Blocks;
using SyvaZo;

namespace DrawControl.BlocksLibrary
{
    public partial class ParamData : ICloneable
    {
        public const int NumOfBiQuadParams = 10;
         
        #region Private Fields

        // Store the actual value of the parameter
        private double _Value;

        #endregion

        #region Xml Tags

        private const string XmlBlockType            = "BlockType";
        private const string XmlNameTag              = "Name";
        private const string XmlValueTag             = "Value";

        #endregion

        #region Properties


        public string BlockType { get; set; }

        public string Name { get; set; }

        // Define the public property Value that handles getting and setting _Value
        public double Value
        {
            get => _Value;
            // Every assignment rewrites ValueStr using the format from BlocksDB and marks the data
            // as changed, even when the new value equals the old one.
            set
            {
                _Value = value;
                SetValueStr(Value, Format);
            }
        }

        public virtual string ValueStr { get; set; }

        // All those properties relate to the DB
        public virtual string Tooltip => BlocksDB.Instance.Blocks[BlockType].Params[Name].Tooltip;

        public virtual double MinValue => BlocksDB.Instance.Blocks[BlockType].Params[Name].MinValue;

        public virtual double MaxValue => BlocksDB.Instance.Blocks[BlockType].Params[Name].MaxValue;

        public virtual bool IsAdjustable => BlocksDB.Instance.Blocks[BlockType].Params[Name].IsAdjustable;

        public virtual string Units => BlocksDB.Instance.Blocks[BlockType].Params[Name].Units;

        public virtual bool NewLineAfter => BlocksDB.Instance.Blocks[BlockType].Params[Name].NewLineAfter;

        public virtual string Format => BlocksDB.Instance.Blocks[BlockType].Params[Name].Format;

        #endregion
    }
}
