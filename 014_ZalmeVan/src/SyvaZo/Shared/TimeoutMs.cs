/*
 * Holds command timeouts in milliseconds: Default is 2 s, and slower operations get longer values,
 * such as 120 s for flash save and load.
 */
namespace SyvaZo.Shared
{
    public static class TimeoutMs
    {
        public const int Default = 2000;
        /// <summary>
        /// Written as seconds times 1000, so 120 * 1000 gives 120000 ms.
        /// </summary>
        public const int SaveToFlash = 120 * 1000;
        public const int LoadFromFlash = 120 * 1000;
        public const int MotorOn = 20 * 1000;
        public const int EventCorrect = 10 * 1000;        
        public const int ProgErase = 3 * 1000;
        public const int DownloadUPBin = 10 * 1000;
        public const int SaveUser = 3 * 1000;
        public const int EPPCalc = 5 * 1000;
        public const int EraseFlash = 22 * 1000;
        public const int Reset = 10001;
        public const int ResetMAS02 = 10002;
        public const int FirmwareDownload = 6000;
        public const int ContinuousMessage = 20000; //since this is a streaming function, this is to prevent host from stopping the stream
        public const int AfterResetWait = 3000;//to prevent CAN message loss, wait for some time after Reset command is executed       
        public const int AfterResetWaitMAS02 = 10000;//wait before sending any query to MAS02        
        public const int DownloadFPGA = 60000;
    }
}
