/*
 * Returns the design and identification screen titles, read from MenuIcons strings.
 */
using QualaTix;

namespace DesignIdentCommon
{
    public static class DI_Str
    {
        public static string DesignStrL => MenuIcons.S_TuneDesign;
        public static string IdentStrL => MenuIcons.S_TuneIden;
    }
}
