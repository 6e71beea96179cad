/*
 * Declares the handler type for the end of a single-frequency run.
 */
using SyvaZo.Services;
using GeneralComms.TuningCommons;
using GeneralServices;
using QualaTix;
using PCSuiteControls;
using IdentificationLib.BasicIdent;

namespace IdentificationLib
{
    public delegate void SingleFrequencyRunEndEvent(object sender, SingleFrequencyRunEndEvent_Args e);
}
