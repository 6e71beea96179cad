/*
 * Gives named timeouts, in milliseconds, for controller operations.
 */
namespace SyvaZo.Shared
{
    public static class TimeoutMs 
    {
        /// <summary>
        /// Two seconds; the longest values are the flash save and load at two minutes each.
        /// </summary>
        public const int Default = 2 * 1000;
        public const int SaveToFlash = 120000;
        public const int LoadFromFlash = 120000;
        public const int MotorOn = 20000;
        public const int EventCorrect = 10000;
        public const int ProgErase = 3000;

        public const int DownloadUPBin = 10000;
        public const int SaveUser = 3 * 1000;
        public const int EPPCalc = 5 * 1000;
        public const int EraseFlash = 22000;

        public const int Reset = 10001;
        public const int ResetMAS02 = 10002;
        public const int FirmwareDownload = 6000;
        /// <summary>
        /// Works out to 20000 ms, the same as MotorOn.
        /// </summary>
        public const int ContinuousMessage = 2 * 10000;

        /// <summary>
        /// Three seconds, against eight seconds for the MAS02 variant.
        /// </summary>
        public const int AfterResetWait = 3 * 1000;
        public const int AfterResetWaitMAS02 = 8 * 1000;

        public const int DownloadFPGA = 60000;
    }
}
