/*
 * Product type IDs the tools compare the controller's identity ProductType with, beside the ones
 * ProductTypes names.
 */
namespace SyvaZo.Services
{
    public static class EProductType
    {
        public const int S_P_CAT = 16;
        public const int P = 17;
    }

    public static class ProductType
    {
        public const int CD4_16E1 = 18;
        public const int CDI_E1 = 19;
        public const int FORMA = 20;
        public const int Draw = 21;
    }
}
