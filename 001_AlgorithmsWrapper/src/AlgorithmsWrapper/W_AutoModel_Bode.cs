/*
 * Derives from W_Base, passing a private static W_BaseParams field that is never assigned here, so
 * it keeps its default value.
 */
namespace AlgorithmsWrapper
{
    /// <summary>
    /// W_AutoModel_Bode class wrapper
    /// </summary>
    public class W_AutoModel_Bode : W_Base
    {
        private static W_BaseParams Base_Params;

        public W_AutoModel_Bode() : base(Base_Params) { }

        public unsafe bool AutoModelBode(AutoModel_BodeInOutParams inOutParams)
        {
            Model m = ToUnmanaged(inOutParams.Model);
            inOutParams.ErrCode = AlgorithmsEngines.ModelEngine.ModelBode(&m, inOutParams.PlantMinFreq, inOutParams.PlantMaxFreq,
                inOutParams.Freq, inOutParams.Mag_dB, inOutParams.Phase_deg);
            return inOutParams.ErrCode == 0;
        }
    }
}
