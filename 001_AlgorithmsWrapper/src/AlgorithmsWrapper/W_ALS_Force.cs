/*
 * Derives from W_Base, handing it a private static W_BaseParams field that this class never sets.
 */
namespace AlgorithmsWrapper
{
    /// <summary>
    /// W_ALS_Force class wrapper
    /// </summary>
    public class W_ALS_Force : W_Base
    {
        private static W_BaseParams CAFR_Params;

        public W_ALS_Force() : base(CAFR_Params) { }
    }
}
