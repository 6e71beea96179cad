/*
 * Carries the suggested motor and load models as lists of FactorBase items.
 */
using DesignIdentCommon.ModelComponents;
using PCSuiteControls;
using System.Collections.Generic;

namespace DesignIdentCommon.ViewModels
{
    public class ModelSuggestResult
    {
        public List<FactorBase> Motor { get; set; }
        public List<FactorBase> Load { get; set; }
    }
}
