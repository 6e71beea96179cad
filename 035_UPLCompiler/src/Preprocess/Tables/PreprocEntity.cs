/*
 * Lists the kinds of entity that the preprocessor's tables distinguish.
 */
namespace UPLCompiler.Preprocess.Tables
{
    enum PreprocEntity
    {
        Task,
        Function,
        Definevar,
        Define,
        Label,
        DefineUserParam
    }
}
