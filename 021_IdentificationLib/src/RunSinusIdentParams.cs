/*
 * Mutable settings shared by reference through a run: the cycle rewrites the table items,
 * PreviousOutputData and DontCalculateAmplitude before each frequency, while the frequency runner
 * reads the rest.
 */
using System.Collections.Generic;

namespace IdentificationLib
{
    public class RunSinusIdentParams
    {
        public string Axis { get; set; }

        public List<string> RecParams { get; set; }

        public bool AdditiveInject { get; set; }

        public bool ForceMode { get; set; }

        public string InjectWhatAmp { get; set; }

        public GeneralSetupData GeneralSetup { get; set; }

        public ProtectionsData Protections { get; set; }

        public AutomationData Automations { get; set; }

        public ExcitationTableData CurrTableItem { get; set; }

        public ExcitationTableData PrevTableItem { get; set; }

        /// <summary>
        /// Null for the first row and whenever no result was stored for the previous row.
        /// </summary>
        public ReadIdentificationOutput PreviousOutputData { get; set; }

        public bool DontCalculateAmplitude { get; set; }

        public LogIdentDebug DebugLog { get; set; }

        public bool NeedLoad { get; set; }

        public bool GantryOn { get;  set; }
    }
}
