/*
 * Holds a fitted model, its error and type, two feedforward values and an error code that starts
 * at -666. AutoModel_V2InParams.IsValid writes that code when the plant count is out of range.
 */
namespace AlgorithmsWrapper
{
    using System.IO.MemoryMappedFiles;

    // AutoModel_V2OutParams
    public class AutoModel_V2OutParams
    {
        public Model_CLR Model;
        public double SSE;
        public double ModelType;
        public double AccFFW;
        public double VelFFW;
        public double ErrCode = -666;

        public AutoModel_V2OutParams()
        {
            this.Model = new Model_CLR();
        }
    }
}
