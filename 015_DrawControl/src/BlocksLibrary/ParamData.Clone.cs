/*
 * Copies field by field. Value goes through its setter, which rebuilds ValueStr from BlocksDB; the
 * copied ValueStr then overwrites that result.
 */
namespace DrawControl.BlocksLibrary
{
    public partial class ParamData
    {
        public ParamData()
        {
        }

        public ParamData(ParamData other)
        {
            BlockType = other.BlockType;
            Name   = other.Name;
            Value  = other.Value;
            ValueStr = other.ValueStr;
        }

        public virtual object Clone()
        {
            return new ParamData(this);
        }
    }
}
