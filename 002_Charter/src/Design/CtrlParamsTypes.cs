/*
 * Controller parameter design types, numbered explicitly from 0 to 2.
 */
namespace Charter.Design
{
    public enum CtrlParamsTypes
    {
        PIV = 0,
        Gantry = 1,
        Force = 2
    }

}
