/*
 * Mnemonics the tools name in code.
 */
namespace SyvaZo.DownloadHelpers
{
    public static class Mnemonics
    {
        public const string AInPort = "AInPort";
        public const string DInPort = "DInPort";
        public const string Accel = "Accel";
        public const string Decel = "Decel";
    }
}
