/*
 * Turns a ConnectResult code into one line of readable text for the user. Interpret picks a
 * category and a fixed message for each code, plus an optional hint for a few codes, and passes
 * them to GetInterp to build the text. ErrTypeToStr supplies the category label from the nested
 * ErrTypes enum. Everything is static and holds no state, so calls need no set-up or order.
 * Interpret is an extension method, so callers can write result.Interpret() or
 * result.Interpret(true).
 */
using System;
using System.Linq;

namespace SyvaZo.Shared
{
    /// <summary>
    /// For proper and friendly user-side tips, convert all API errors.
    /// </summary>
    public static class ConnectResultInterpreter
    {
        /// <summary>
        /// Get the specific connection error reason:
        /// The code codes are self-explanatory.
        /// </summary>
        public static string Interpret(this ConnectResult cr, bool provideSyvaZoTip = false)
        {
            // Every case returns at once, so the order of cases has no effect, and a code listed
            // twice would not compile. A ConnectResult member with no case of its own falls to the
            // default branch.
            switch (cr)
            {
                case ConnectResult.Success:
                    // Success is the only result returned without the "category: name (number) - "
                    // prefix and without the closing period.
                    return "Operation successful";

                // Deprecated
                case ConnectResult.EthernetInterfaceAbnormal:
                    // The three codes in this group use ErrTypes.Deprecated. ErrTypeToStr has no
                    // case for it, so their text begins "Unknown (Deprecated): ".
                    return GetInterp(ErrTypes.Deprecated, cr, "DEPRECATED!!! Failed detecting Ethernet interfaces");
                case ConnectResult.SimOnlyOneSupported:
                    return GetInterp(ErrTypes.Deprecated, cr, "DEPRECATED!!! Only one 'Simulation' channel is supported");
                case ConnectResult.FailRS232CableType:
                    return GetInterp(ErrTypes.Deprecated, cr, "DEPRECATED!!! Timeout reading RS-232 Cable Type ('AIdentity[22]')");

                // API usage
                case ConnectResult.InvalidConnectionData:
                    return GetInterp(ErrTypes.Api, cr, "Invalid connection data object was passed to 'CommAPI.Connect' method");
                case ConnectResult.AlreadyConnected:
                    // This is one of four codes that pass a hint, and the hint appears only when
                    // the caller sets provideSyvaZoTip. With the hint the text ends "...while
                    // already connected. (Disconnect first)." and without it "...while already
                    // connected.".
                    return GetInterp(ErrTypes.Api, cr, "'CommAPI.Connect' method was invoked while already connected", "Disconnect first", provideSyvaZoTip);

                // System errors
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
                case ConnectResult.DuplicateUserUnit:
                    return GetInterp(ErrTypes.System, cr, "Duplicated UserUnits definitions. This indicates a FW error, please contact Cynevex support");

                // Communications errors
                case ConnectResult.EthernetFailARP:
                    return GetInterp(ErrTypes.Comms, cr, "Failed sending an ARP request to the controller IP");
                case ConnectResult.EthernetInterfaceMismatch:
                    return GetInterp(ErrTypes.Comms, cr, "No Ethernet adapter ipv4 subnet matches the controller IP address defined in 'ConnectionData' object");
                case ConnectResult.RequiredConnectionUnavailable:
                    return GetInterp(ErrTypes.Comms, cr, "The connection channel specified in 'ConnectionData' is unavailable. Check communications hardware setup");
                case ConnectResult.FailRS232ClearBuffer:
                    return GetInterp(ErrTypes.Comms, cr, "Failed clearing RS-232 buffer. Usually indicated faulty connection");
                case ConnectResult.SimNotEnabled:
                    return GetInterp(ErrTypes.Comms, cr, "'Simulation' mode isn't enabled in SyvaZoServer");
                case ConnectResult.OpenChannelTimeout:
                    return GetInterp(ErrTypes.Comms, cr, "Timed out sending the 'Open' command to SyvaZoServer");
                case ConnectResult.FailOpenCommHandler:
                    return GetInterp(ErrTypes.Comms, cr, "General error sending the 'Open' command to SyvaZoServer. See SyvaZoServer log for details");

                // Connection errors
                case ConnectResult.CorruptAboutFile:
                    // This hint text is shared with FwInfoMismatch below. Both point the caller to
                    // forceAboutData on CommAPI.Connect, and it is shown only when
                    // provideSyvaZoTip is true.
                    return GetInterp(ErrTypes.Connect, cr, "Problem with reading/parsing the controller 'About' data", "It's possible to try call the 'CommAPI.Connect' method with 'forceAboutData = true'", provideSyvaZoTip);
                case ConnectResult.FailControllerInBootMode:
                    return GetInterp(ErrTypes.Connect, cr, "The controller is in BOOT mode. Firmware must be downloaded for proper connection");
                case ConnectResult.FailControllerType:
                    return GetInterp(ErrTypes.Connect, cr, "Timeout reading Controller Type ('AIdentity[1]')");
                case ConnectResult.FailCANDelay:
                    return GetInterp(ErrTypes.Connect, cr, "Error (or timeout) setting 'ACANDelay' (for CAN bus connection)");
                case ConnectResult.FailIdentity:
                    return GetInterp(ErrTypes.Connect, cr, "Timeout reading controller 'Identity' data");
                case ConnectResult.FailAboutData:
                    return GetInterp(ErrTypes.Connect, cr, "Timeout reading or failed parsing controller 'About' data");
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
                case ConnectResult.ChannelInExclusiveCommsMode:
                    return GetInterp(ErrTypes.Connect, cr, "The required HW communications channel is in 'exclusive comms. mode'. Make sure other SyvaZo client has finished the exclusive operation prior to connecting");
                case ConnectResult.FailIdentityIndex:
                    return GetInterp(ErrTypes.Connect, cr, "Error response for 'Identity[xxx]' index during Identity read");
                case ConnectResult.FailIdentityParsing:
                    return GetInterp(ErrTypes.Connect, cr, "Error parsing 'Identity[xxx]' result during Identity read");
                case ConnectResult.FailAboutIdentityIndex:
                    return GetInterp(ErrTypes.Connect, cr, "Error parsing 'Identity[xxx]' result during About read");

                // SyvaZoServer errors
                case ConnectResult.SyvaZoServerNotRunning:
                    // This is the last of the four hinted codes. Every other code passes no tip,
                    // so provideSyvaZoTip has no effect on them.
                    return GetInterp(ErrTypes.AACS, cr, "SyvaZoServer is not running", "Call 'CommAPI.StartSyvaZoServer' method to start it", provideSyvaZoTip);
                case ConnectResult.SyvaZoServerFailedToOpenProperly:
                    return GetInterp(ErrTypes.AACS, cr, "SyvaZoServer is currently not running. It is likely that the local host communications between SyvaZo and SyvaZoServer is not functioning properly. Most likely being occupied by another application. Please make sure only one instance is running, and no 3'rd party app, i.e. Firewall, Anti-virus, Anydesk, ToDesk, TeamViewer, is locking the local host Socket.");
                case ConnectResult.AACS_SocketConnectTimeout:
                    return GetInterp(ErrTypes.AACS, cr, "Timed-out while connecting to SyvaZoServer process socket");
                case ConnectResult.AACS_SocketConnectFail:
                    return GetInterp(ErrTypes.AACS, cr, "Failed connecting to SyvaZoServer process socket");
                case ConnectResult.AACS_SocketConnectException:
                    return GetInterp(ErrTypes.AACS, cr, "Exception when trying to connect to SyvaZoServer process socket");
                case ConnectResult.AACS_FileMissing:
                    return GetInterp(ErrTypes.AACS, cr, "Specified SyvaZoServer application file is missing");
                case ConnectResult.AACS_ProcessStartFail:
                    return GetInterp(ErrTypes.AACS, cr, "Failed process.Start() call");
                case ConnectResult.AACS_ProcessStartException:
                    return GetInterp(ErrTypes.AACS, cr, "Exception while starting SyvaZoServer process");
                case ConnectResult.AACS_ResolveWrongOS:
                    return GetInterp(ErrTypes.AACS, cr, "Auto-locating SyvaZoServer is not supported on non-Windows platforms. Please specify the full file path at StartSyvaZoServer() function call");
                case ConnectResult.AACS_ResolvePCSuiteDirMissing:
                    return GetInterp(ErrTypes.AACS, cr, "Failed resolving PCSuite installation directory. Please make sure PCSuite is installed");
                case ConnectResult.AACS_ResolveFileMissing:
                    return GetInterp(ErrTypes.AACS, cr, "SyvaZoServer is missing from PCSuite installation directory. Please reinstall PCSuite");

                // Unknown
                default:
                    // Any value without its own case lands here as a system error, including an
                    // integer cast to ConnectResult that matches no member. Enum formatting prints
                    // such a value as its number, so 999 gives "System error: 999 (999) -
                    // Unresolved code.".
                    return GetInterp(ErrTypes.System, cr, "Unresolved code");
            }
        }

        /// <summary>
        /// Builds "&lt;category&gt;: &lt;code name&gt; (&lt;code number&gt;) - &lt;message&gt;",
        /// followed by either "." or ". (&lt;tip&gt;).". Both name and number appear because {1}
        /// formats the enum member name and {2} its integer cast.
        /// </summary>
        private static string GetInterp(ErrTypes et, ConnectResult cr, string interp, string tip = "", bool provideTip = false)
        {
            // When provideTip is true the tip is wrapped as it is, so an empty tip would give ".
            // ().". In Interpret, every call that forwards provideSyvaZoTip also passes a
            // non-empty tip.
            return String.Format("{0}: {1} ({2}) - {3}{4}", ErrTypeToStr(et), cr, (int)cr, interp, provideTip ? ". (" + tip + ")." : ".");
        }

        /// <summary>
        /// Maps a category to the label that starts every message except the one for Success.
        /// </summary>
        private static string ErrTypeToStr(ErrTypes et)
        {
            switch (et)
            {
                case ErrTypes.Api: return "API usage error";
                case ErrTypes.System: return "System error";
                case ErrTypes.Comms: return "Communication error";
                case ErrTypes.Connect: return "Connection error";
                case ErrTypes.AACS: return "SyvaZoServer error";
                default:
                    // Reached only for ErrTypes.Deprecated, the one member with no case, which
                    // prints "Unknown (Deprecated)".
                    return String.Format("Unknown ({0})", et);
            }
        }

        /// <summary>
        /// The members only select a label, and their numeric values are never shown or stored, so
        /// reordering them changes no output.
        /// </summary>
        enum ErrTypes
        {
            Api,
            System,
            Comms,
            Connect,
            AACS,
            Deprecated
        }
    }
}
