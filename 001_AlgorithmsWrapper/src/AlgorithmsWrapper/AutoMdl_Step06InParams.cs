/*
 * Adds one value, MinFreq, to the step 3 inputs for the sixth auto-model step.
 */
namespace AlgorithmsWrapper
{
    public class AutoMdl_Step06InParams : AutoMdl_Step03InParams
    {
        public double MinFreq;
    }

}
