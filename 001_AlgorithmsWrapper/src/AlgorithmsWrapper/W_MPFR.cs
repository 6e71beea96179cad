/*
 * Derives from W_Base, passing a static W_BaseParams field that this class never assigns, so it
 * keeps its default value.
 */
namespace AlgorithmsWrapper
{
    /// <summary>
    /// W_MPFR class wrapper
    /// </summary>
    public class W_MPFR : W_Base
    {
        private static W_BaseParams MPFR_Params;

        public W_MPFR() : base(MPFR_Params) { }
    }
}
