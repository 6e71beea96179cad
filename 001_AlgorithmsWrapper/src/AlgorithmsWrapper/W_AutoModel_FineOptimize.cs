/*
 * Derives from W_Base, supplying a private static W_BaseParams field that no code in this class
 * assigns, so it holds its default value.
 */
namespace AlgorithmsWrapper
{
    /// <summary>
    /// W_AutoModel_FineOptimize class wrapper
    /// </summary>
    public class W_AutoModel_FineOptimize : W_Base
    {
        private static W_BaseParams Base_Params;

        public W_AutoModel_FineOptimize() : base(Base_Params) { }
    }
}
