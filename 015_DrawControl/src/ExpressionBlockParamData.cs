/*
 * Parameter metadata for expression blocks: any adjustable float between -1e300 and 1e300, with no
 * tooltip or units. The constructors hand the copy and XML cases to ParamData.
 */
using System.Xml;
using DrawControl.BlocksLibrary;

namespace DrawControl;

public class ExpressionBlockParamData : ParamData
{
    public override string Tooltip => null;

    public override double MinValue => -1e300;

    public override double MaxValue => 1e300;

    public override bool IsAdjustable => true;

    public override string Units => "";

    public override bool NewLineAfter => false;

    public override string Format => "Float";

    #region Constructors

    public ExpressionBlockParamData() : base()
    {
        // Formats the current base Value with the Float format so that the value's string form is
        // filled in from the start.
        SetValueStr(Value, Format);
    }

    public ExpressionBlockParamData(ExpressionBlockParamData other)
        : base(other)
    {
    }

    public override object Clone()
    {
        return new ExpressionBlockParamData(this);
    }

    public ExpressionBlockParamData(XmlElement xmlElement) : base(xmlElement, "CExpression")
    {
    }

    #endregion
}
