/*
 * Lists the possible outcomes of a connection attempt: Success is zero, and every failure has its
 * own explicit number.
 */
namespace SyvaZo.Shared
{
    public enum ConnectResult
    {
        /// <summary>
        /// Every member has an explicit value, so adding new members at the end leaves the existing
        /// numbers unchanged.
        /// </summary>
        Success = 0,
        SyvaZoServerNotRunning = 1,
        CorruptAboutFile = 2,
        InvalidConnectionData = 3,
        AlreadyConnected = 4,
        /// <summary>
        /// ValidateConnectionAvailable uses this for an unlisted serial port, an unknown channel
        /// type, a failed interface lookup and a failed ping.
        /// </summary>
        RequiredConnectionUnavailable = 5,
        FailIOOperation = 6,
        FailSocketConnect = 7,
        FailOpenCommHandler = 8,
        FailRS232ClearBuffer = 9,
        FailControllerInBootMode = 10,
        FailControllerType = 11,
        FailRS232CableType = 12,
        FailCANDelay = 13,
        FailIdentity = 14,
        FailAboutData = 15,
        InvalidControllerType = 16,
        CANLibMissing = 17,
        FwInfoMismatch = 18,
        /// <summary>
        /// These three Ethernet results come from ValidateEthernetConnected, in the order it checks
        /// for them.
        /// </summary>
        NoEthernetInterfaces = 19,
        EthernetInterfaceDisconnected = 20,
        EthernetInterfaceMismatch = 21,
        EthernetInterfaceAbnormal = 22,
        FailFwInfo = 23,
        FailMacAddress = 24,
        FailUserProgInfo = 25,
        SimNotEnabled = 26,
        SimOnlyOneSupported = 27,
        EthernetFailARP = 28,
        InvalidCANBaud = 29,
        OpenChannelTimeout = 30,
        InvalidAboutReply = 31,
        SyvaZoServerFailedToOpenProperly = 32,
        ChannelInExclusiveCommsMode = 33,
        DuplicateUserUnit = 34,
        AACS_SocketConnectTimeout = 35,
        AACS_SocketConnectFail = 36,
        AACS_SocketConnectException = 37,
        AACS_FileMissing = 38,
        AACS_ProcessStartFail = 39,
        AACS_ProcessStartException = 40,
        AACS_ResolveWrongOS = 41,
        AACS_ResolvePCSuiteDirMissing = 42,
        AACS_ResolveFileMissing = 43,
        FailIdentityIndex = 44,
        FailIdentityParsing = 45,
        FailAboutIdentityIndex = 46,
    }
}
