/*
 * Keeps the machine and its display awake through a Windows power request object. The static
 * constructor creates one request, tagged with a reason string, the first time the class is used.
 * EnableConstantDisplayAndPower then sets or clears both the system-required and display-required
 * types on that shared handle, and CloseHandle releases it. Every native call is wrapped so that
 * exceptions are swallowed and power behaviour is simply left as it was.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;

namespace PCSuite.HelperClasses
{
    /// <summary>
    /// Used to override Windows power management settings and avoid power saving modes that would impact PCSuite's functionality
    /// </summary>
    internal static class PreventPcSleep
    {
        private static POWER_REQUEST_CONTEXT _PowerRequestContext;
        /// <summary>
        /// Single handle shared by every call; it stays IntPtr.Zero if creation throws.
        /// </summary>
        private static IntPtr _PowerRequest;

        static PreventPcSleep()
        {
            // Version 0 with the simple-string flag makes the OS read SimpleReasonString as the
            // reason shown when active power requests are listed.
            _PowerRequestContext.Version = POWER_REQUEST_CONTEXT_VERSION;
            _PowerRequestContext.Flags = POWER_REQUEST_CONTEXT_SIMPLE_STRING;
            _PowerRequestContext.SimpleReasonString = "PCSuite - connected";
            try
            {
                // An exception here, such as a missing entry point on Windows versions without
                // this API, is ignored and leaves the handle at zero.
                _PowerRequest = PowerCreateRequest(ref _PowerRequestContext);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Sets the state of display and power setting override.
        /// </summary>
        /// <param name="enableConstantDisplayAndPower">Sets display and power setting override Enabled\Disabled.</param>
        public static void EnableConstantDisplayAndPower(bool enableConstantDisplayAndPower)
        {
            try
            {
                if (enableConstantDisplayAndPower)
                {
                    // Both types are set together, so the system does not sleep and the display
                    // does not turn off while the override is on.
                    PowerSetRequest(_PowerRequest, PowerRequestType.PowerRequestSystemRequired);
                    PowerSetRequest(_PowerRequest, PowerRequestType.PowerRequestDisplayRequired);
                }
                else
                {
                    // Each clear undoes the matching set of the same type above, so set and clear
                    // calls should be paired.
                    PowerClearRequest(_PowerRequest, PowerRequestType.PowerRequestSystemRequired);
                    PowerClearRequest(_PowerRequest, PowerRequestType.PowerRequestDisplayRequired);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Call this after the last EnableConstantDisplayAndPower call; the handle is never
        /// recreated once closed.
        /// </summary>
        public static void CloseHandle()
        {
            try
            {
                // Overload resolution picks the native CloseHandle(IntPtr) below, not this
                // parameterless method.
                CloseHandle(_PowerRequest);
            }
            catch(Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// The sequential Unicode layout matches the native context; the reason string is
        /// marshalled as a pointer to UTF-16 text.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct POWER_REQUEST_CONTEXT
        {
            public uint Version;
            public uint Flags;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string SimpleReasonString;
        }

        /// <summary>
        /// Layout for the detailed-string form of the context, which goes with the 0x2 flag.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct POWER_REQUEST_CONTEXT_DETAILED
        {
            public uint Version;
            public uint Flags;
            public PowerRequestContextDetailedInformation DetailedInformation;
        }

        public struct PowerRequestContextDetailedInformation
        {
            public IntPtr LocalizedReasonModule;
            public uint LocalizedReasonId;
            public uint ReasonStringCount;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string[] ReasonStrings;
        }

        /// <summary>
        /// The values follow the native enum order (display 0, system 1, away mode 2), so the
        /// number passed to the API selects the intended type.
        /// </summary>
        private enum PowerRequestType
        {
            PowerRequestDisplayRequired = 0,
            PowerRequestSystemRequired,
            PowerRequestAwayModeRequired,
            PowerRequestMaximum
        }

        const uint POWER_REQUEST_CONTEXT_VERSION = 0;
        const uint POWER_REQUEST_CONTEXT_SIMPLE_STRING = 0x1;
        const uint POWER_REQUEST_CONTEXT_DETAILED_STRING = 0x2;

        /// <summary>
        /// Returns the request handle that the set and clear calls take.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern IntPtr PowerCreateRequest(ref POWER_REQUEST_CONTEXT Context);

        [DllImport("kernel32.dll")]
        static extern bool PowerSetRequest(IntPtr PowerRequestHandle, PowerRequestType RequestType);

        [DllImport("kernel32.dll")]
        static extern bool PowerClearRequest(IntPtr PowerRequestHandle, PowerRequestType RequestType);

        /// <summary>
        /// Returns nonzero on success; SetLastError lets Marshal.GetLastWin32Error report the cause
        /// of a failure.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto, ExactSpelling = true)]
        internal static extern Int32 CloseHandle(IntPtr hObject);
    }
}
