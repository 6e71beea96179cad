/*
 * Declares the handler signature for notice that one frequency's run has ended.
 */
using SyvaZo;
using DataRecLib;
using PCSuiteCommons;
using System.Windows.Forms;

namespace IdentificationLib
{
    public delegate void SingleFrequencyRuningEndEvent(object sender, SingleFrequencyRuningEndEvent_Args e);
}
