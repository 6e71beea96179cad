/*
 * Derives from W_Base, passing a private static W_BaseParams field this class never assigns.
 */
namespace AlgorithmsWrapper
{
    /// <summary>
    /// W_AutoModel_V2 class wrapper
    /// </summary>
    public class W_AutoModel_V2 : W_Base
    {
        private static W_BaseParams Base_Params;

        public W_AutoModel_V2() : base(Base_Params) { }
    }
}
