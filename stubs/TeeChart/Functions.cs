// Stand-in for Steema TeeChart (WinForms): the namespace of series functions. A stand-in: the
// project imports the namespace but uses none of its functions.
namespace Steema.TeeChart.Functions
{
    /// <summary>
    /// Keeps the namespace in the assembly.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
