/*
 * Lists the outcomes of a connection attempt: Success, then failure reasons covering server state,
 * RS-232, CAN, Ethernet, the simulator, firmware and controller checks.
 */
namespace SyvaZo.Shared
{
    public enum ConnectResult
    {
        /// <summary>
        /// Members take implicit values counting up from zero, so Success is 0, and inserting a
        /// member renumbers every later one.
        /// </summary>
        Success,
        SyvaZoServerNotRunning,
        CorruptAboutFile,
        InvalidConnectionData,
        AlreadyConnected,
        RequiredConnectionUnavailable,
        FailIOOperation,
        FailSocketConnect,
        FailOpenCommHandler,
        FailRS232ClearBuffer,
        FailControllerInBootMode,
        FailControllerType,
        FailRS232CableType,
        FailCANDelay,
        FailIdentity,
        FailAboutData,
        InvalidControllerType,
        CANLibMissing,
        FwInfoMismatch,
        NoEthernetInterfaces,
        EthernetInterfaceDisconnected,
        EthernetInterfaceMismatch,
        EthernetInterfaceAbnormal,
        FailFwInfo,
        FailMacAddress,
        FailUserProgInfo,
        SimNotEnabled,
        SimOnlyOneSupported,
        EthernetFailARP,
        InvalidCANBaud,
        OpenChannelTimeout,
        InvalidAboutReply,
        SyvaZoServerFailedToOpenProperly,
    }
}
