/*
 * Turns a ConnectResult code into a readable message. For each known code, Interpret picks a
 * category, a fixed explanation and sometimes a tip. GetInterp then builds "category: code name
 * (code number) - explanation." and appends "(tip)." when asked, using ErrTypeToStr for the
 * category words. Success is the one code returned outside that format, and codes not listed fall
 * to the default as a system error.
 */
using System;

namespace SyvaZo.Shared
{
    /// <summary>
    /// The method is an extension on ConnectResult, so callers can write result.Interpret(true).
    /// </summary>
    public static class ConnectResultInterpreter
    {
        /// <summary>
        /// Tips are appended only for codes that pass one and only when provideSyvaZoTip is true;
        /// other codes ignore the flag.
        /// </summary>
        public static string Interpret(this ConnectResult cr, bool provideSyvaZoTip)
        {
            // Example: AlreadyConnected with provideSyvaZoTip true yields "API usage error:
            // AlreadyConnected (n) - 'CommAPI.Connect' method was invoked while already connected.
            // (Disconnect first)." where n is the code's integer value. With false it ends after
            // "connected.".
            switch (cr)
            {
                // Success comes back as plain text with no category, name or number.
                case ConnectResult.Success:
                    return "Operation successful";

                //API errors
                case ConnectResult.InvalidConnectionData:
                    return GetInterp(ErrTypes.Api, cr, "Invalid connection data object was passed to 'CommAPI.Connect' method");
                
                case ConnectResult.AlreadyConnected:
                    return GetInterp(ErrTypes.Api, cr, "'CommAPI.Connect' method was invoked while already connected", "Disconnect first", provideSyvaZoTip);

                //System errors
                case ConnectResult.FailIOOperation:
                    return GetInterp(ErrTypes.System, cr, "IO read/write failure. Make sure no application files are locked/used");

                case ConnectResult.FailSocketConnect:
                    return GetInterp(ErrTypes.System, cr, "Failed initializing loopback communications socket");

                case ConnectResult.CANLibMissing:
                    return GetInterp(ErrTypes.System, cr, "'canlibCLSNET.dll' CAN library is missing. Try reinstalling PCSuite and/or Kvaser CAN Lib drivers");

                case ConnectResult.NoEthernetInterfaces:
                    return GetInterp(ErrTypes.System, cr, "No Ethernet interfaces detected");

                case ConnectResult.EthernetInterfaceDisconnected:
                    return GetInterp(ErrTypes.System, cr, "Ethernet cable not connected");

                case ConnectResult.EthernetInterfaceAbnormal:
                    return GetInterp(ErrTypes.System, cr, "Failed detecting Ethernet interfaces");

                //Communications errors
                case ConnectResult.EthernetFailARP:
                    return GetInterp(ErrTypes.Comms, cr, "Failed sending an ARP request to the controller IP");

                case ConnectResult.EthernetInterfaceMismatch:
                    return GetInterp(ErrTypes.Comms, cr, "Ethernet ipv4 subnet doesn't match the controller IP address defined in 'ConnectionData' object");

                case ConnectResult.RequiredConnectionUnavailable:
                    return GetInterp(ErrTypes.Comms, cr, "The connection channel specified in 'ConnectionData' is unavailable. Check communications hardware setup");

                case ConnectResult.FailRS232ClearBuffer:
                    return GetInterp(ErrTypes.Comms, cr, "Failed clearing RS-232 buffer. Usually indicated faulty connection");

                case ConnectResult.SimNotEnabled:
                    return GetInterp(ErrTypes.Comms, cr, "'Simulation' mode isn't enabled in SyvaZoServer");

                case ConnectResult.SimOnlyOneSupported:
                    return GetInterp(ErrTypes.Comms, cr, "DEPRECATED!!! Only one 'Simulation' channel is supported");

                case ConnectResult.OpenChannelTimeout:
                    return GetInterp(ErrTypes.Comms, cr, "Timed out sending the 'Open' command to SyvaZoServer");

                case ConnectResult.FailOpenCommHandler:
                    return GetInterp(ErrTypes.Comms, cr, "General error sending the 'Open' command to SyvaZoServer. See SyvaZoServer log for details");

                //Specific connection state errors ***
                case ConnectResult.SyvaZoServerNotRunning:
                    // This code, AlreadyConnected, CorruptAboutFile and FwInfoMismatch are the
                    // four that pass a tip, and each passes a non-empty one, so an empty "()"
                    // never appears.
                    return GetInterp(ErrTypes.Connect, cr, "SyvaZoServer is not running", "It's possible to call 'CommAPI.StartSyvaZoServer' method to restart it", provideSyvaZoTip);

                case ConnectResult.CorruptAboutFile:
                    return GetInterp(ErrTypes.Connect, cr, "Problem with reading/parsing the controller 'About' data", "It's possible to try call the 'CommAPI.Connect' method with 'forceAboutData = true'", provideSyvaZoTip);

                case ConnectResult.FailControllerInBootMode:
                    return GetInterp(ErrTypes.Connect, cr, "The controller is in BOOT mode. Firmware must be downloaded for proper connection");

                case ConnectResult.FailControllerType:
                    return GetInterp(ErrTypes.Connect, cr, "Error reading Controller Type ('AIdentity[1]')");

                case ConnectResult.FailRS232CableType:
                    return GetInterp(ErrTypes.Connect, cr, "Error reading RS-232 Cable Type ('AIdentity[22]')");

                case ConnectResult.FailCANDelay:
                    return GetInterp(ErrTypes.Connect, cr, "Error setting 'ACANDelay' (for CAN bus connection)");

                case ConnectResult.FailIdentity:
                    return GetInterp(ErrTypes.Connect, cr, "Timeout reading controller 'Identity' data");

                case ConnectResult.FailAboutData:
                    return GetInterp(ErrTypes.Connect, cr, "Timeout reading or failed parsing controller 'About' data");

                //     CommIds only
                case ConnectResult.InvalidControllerType:
                    return GetInterp(ErrTypes.Connect, cr, "Connected controller doesn't match the controller type defined in 'ConnectionData' object");

                case ConnectResult.FwInfoMismatch:
                    return GetInterp(ErrTypes.Connect, cr, "Indicates a mismatch between local and controller FwInfo data", "It's possible to try call the 'CommAPI.Connect' method with 'forceAboutData = true'", provideSyvaZoTip);

                case ConnectResult.FailFwInfo:
                    return GetInterp(ErrTypes.Connect, cr, "Timeout reading controller 'FwInfo' data");

                case ConnectResult.FailMacAddress:
                    return GetInterp(ErrTypes.Connect, cr, "Timeout reading controller 'MACAddress' data");

                case ConnectResult.FailUserProgInfo:
                    return GetInterp(ErrTypes.Connect, cr, "Timeout reading controller 'ProgInfo' data");

                case ConnectResult.InvalidCANBaud:
                    return GetInterp(ErrTypes.Connect, cr, "Invalid CAN bus baud rate");

                case ConnectResult.InvalidAboutReply:
                    return GetInterp(ErrTypes.Connect, cr, "Controller 'About' reply is in incorrect format");

                case ConnectResult.SyvaZoServerFailedToOpenProperly:
                    return GetInterp(ErrTypes.Connect, cr, "SyvaZoServer is currently not running. It is likely that the Server listening between SyvaZo and SyvaZoServer is not functioning properly. Most likely being occupied by another application. " +
                                                           "Please make sure only one instance is running, and no 3'rd party app, i.e. Firewall, Anti-virus, Anydesk, ToDesk, TeamViewer, is locking the local host Socket.");
                default:
                    // Any value without a case, including a number with no enum name, is reported
                    // as a system error; the enum then formats as its bare number.
                    return GetInterp(ErrTypes.System, cr, "Unresolved code");
            }
        }
        
        /// <summary>
        /// The category only selects the leading words produced by ErrTypeToStr.
        /// </summary>
        private enum ErrTypes
        {
            Api,
            System,
            Comms,
            Connect
        }

        /// <summary>
        /// The code is printed twice: {1} is its enum name and {2} its integer value. When
        /// provideTip is false the tip is dropped even if one is given, and the text ends with a
        /// single period.
        /// </summary>
        private static string GetInterp(ErrTypes et, ConnectResult cr, string interp, string tip = "", bool provideTip = false)
        {
            return string.Format("{0}: {1} ({2}) - {3}{4}", ErrTypeToStr(et), cr, (int)cr, interp, provideTip ? ". (" + tip +")." : ".");
        }

        private static string ErrTypeToStr(ErrTypes et)
        {
            switch (et)
            {
                case ErrTypes.Api:
                    return "API usage error";

                case ErrTypes.System:
                    return "System error";

                case ErrTypes.Comms:
                    return "Communication error";

                case ErrTypes.Connect:
                    return "Connection error";

                default:
                    // Only reached for a value cast outside the four named categories; Interpret
                    // never passes such a value.
                    return string.Format("Unknown ({0})", et);
            }
        }

    }
}
