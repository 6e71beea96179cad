// Stand-in for Steema TeeChart (WinForms): the namespace of series functions. A stand-in: the
// project only imports the namespace, so it holds the base type alone.
namespace Steema.TeeChart.Functions
{
    public abstract class Function
    {
    }
}
