/*
 * Groups measured plants, frequency limits, a starting model, and seed, iteration and cost-ratio
 * settings with fields for a resulting model and squared error. The constructor makes the plant
 * list and both models empty and non-null. ErrCode here is a double starting at -666.
 */
namespace AlgorithmsWrapper
{
    using System.Collections.Generic;
    using System.IO.MemoryMappedFiles;

    /// <summary>
    /// AutoModel 
    /// </summary>
    public class AutoModel_FineOptimizeInOutParams
    {
        public List<CLI_Plant> Plants;
        public double MinFreq;
        public double MaxFreq;
        public Model_CLR Model;
        public double Seed;
        public double NumIter;
        public double Gain2PhaseCostRatio;
        public bool AutoFitDelayFlag;
        public Model_CLR ModelOut;
        public double SSEOut;
        public double ErrCode = -666;

        public AutoModel_FineOptimizeInOutParams()
        {
            Plants = new List<CLI_Plant>();
            this.Model = new Model_CLR();
            this.ModelOut = new Model_CLR();
        }
    }
}
