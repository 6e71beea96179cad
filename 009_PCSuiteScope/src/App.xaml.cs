namespace PCSuiteScope
{
    public partial class App : GeneralServices.PCSuiteApplication
    {
    }
}
