/*
 * Search choices: match by text or by block type, each with narrower scopes.
 */
namespace DrawControl.Enums
{
    public enum FindOptions
    {
        Text,
        BlockType,
    }

    public enum FindTextOptions
    {
        All,
        BlockName,
        Comment,
    }

    public enum FindTypeOptions
    {
        All,
        BuiltIn,
        UserDefined,
    }
}
