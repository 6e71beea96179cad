/*
 * Stand-in for the Kvaser CANlib .NET wrapper (canlibCLSNET.Canlib), which no package registry
 * serves. It holds only the members that ZalmeVan's CanBusWrapper calls, and it reports that this
 * machine has no CAN channel: the channel count is zero, opening any channel gives
 * canERR_NOTFOUND, and every call on a handle that was never opened gives canERR_INVHANDLE.
 */
namespace canlibCLSNET
{
    public static class Canlib
    {
        public enum canStatus
        {
            canOK = 0,
            canERR_NOMSG = -2,
            canERR_NOTFOUND = -3,
            canERR_INVHANDLE = -10
        }

        public const int canOPEN_ACCEPT_VIRTUAL = 0x0020;
        public const int canDRIVER_NORMAL = 4;
        public const int canIOCTL_GET_EVENTHANDLE = 14;
        public const int canIOCTL_SET_LOCAL_TXECHO = 32;

        public static void canInitializeLibrary()
        {
        }

        public static canStatus canGetNumberOfChannels(out int channelCount)
        {
            channelCount = 0;
            return canStatus.canOK;
        }

        /// <summary>Returns a handle (0 or more) or a negative status: no channel exists here.</summary>
        public static int canOpenChannel(int channel, int flags)
        {
            return (int)canStatus.canERR_NOTFOUND;
        }

        public static canStatus canSetBusParams(int handle, int freq, int tseg1, int tseg2, int sjw, int noSamp, int syncmode) => canStatus.canERR_INVHANDLE;

        public static canStatus canIoCtl(int handle, int func, out int value)
        {
            value = 0;
            return canStatus.canERR_INVHANDLE;
        }

        public static canStatus canIoCtl(int handle, int func, ref object value) => canStatus.canERR_INVHANDLE;

        public static canStatus canSetBusOutputControl(int handle, int drivertype) => canStatus.canERR_INVHANDLE;

        public static canStatus canBusOn(int handle) => canStatus.canERR_INVHANDLE;

        public static canStatus canBusOff(int handle) => canStatus.canERR_INVHANDLE;

        public static canStatus canWrite(int handle, int id, byte[] msg, int dlc, int flag) => canStatus.canERR_INVHANDLE;

        public static canStatus canRead(int handle, out int id, byte[] msg, out int dlc, out int flag, out long time)
        {
            id = 0;
            dlc = 0;
            flag = 0;
            time = 0;
            return canStatus.canERR_INVHANDLE;
        }

        public static canStatus canFlushReceiveQueue(int handle) => canStatus.canERR_INVHANDLE;

        public static canStatus canFlushTransmitQueue(int handle) => canStatus.canERR_INVHANDLE;

        public static canStatus canClose(int handle) => canStatus.canERR_INVHANDLE;

        public static canStatus canGetErrorText(canStatus err, out string text)
        {
            switch (err)
            {
                case canStatus.canOK: text = "No error"; break;
                case canStatus.canERR_NOMSG: text = "No messages available"; break;
                case canStatus.canERR_NOTFOUND: text = "Specified CAN channel not found (no CAN interface on this machine)"; break;
                case canStatus.canERR_INVHANDLE: text = "Handle is invalid"; break;
                default: text = "Unknown error (" + (int)err + ")"; break;
            }
            return canStatus.canOK;
        }
    }
}
