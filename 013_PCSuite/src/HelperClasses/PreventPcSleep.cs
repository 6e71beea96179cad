/*
 * Keeps Windows from sleeping or turning off the display by holding one kernel power request for
 * the whole process. The static constructor creates the request once, from a context with a simple
 * reason string. EnableConstantDisplayAndPower then sets or clears the system-required and
 * display-required flags on that same handle, and CloseHandle releases it. Every Windows call is
 * wrapped so that exceptions are swallowed and callers get no result back.
 */
using System;
using System.Runtime.InteropServices;

namespace PCSuite.HelperClasses
{
    internal static class PreventPcSleep
    {
        /// <summary>
        /// Version 0 and the simple-string flag are the values PowerCreateRequest expects when only
        /// SimpleReasonString is filled in.
        /// </summary>
        private const int POWER_REQUEST_CONTEXT_VERSION = 0;
        private const int POWER_REQUEST_CONTEXT_SIMPLE_STRING = 0x1;
        private const int POWER_REQUEST_CONTEXT_DETAILED_STRING = 0x2;

        /// <summary>
        /// The values start at 0 and count up so they match the native POWER_REQUEST_TYPE numbering
        /// that PowerSetRequest and PowerClearRequest receive.
        /// </summary>
        private enum PowerRequestType
        {
            PowerRequestDisplayRequired = 0,
            PowerRequestSystemRequired,
            PowerRequestAwayModeRequired,
            PowerRequestMaximum
        }

        //type of power request for PowerCreateRequest function
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct POWER_REQUEST_CONTEXT
        {
            // version number of the API
            public uint Version;
            // flags identifying what type of request and what fields are populated.
            public uint Flags;
            // simple string literal, for those requestors too lazy to do the detailed string magic
            [MarshalAs(UnmanagedType.LPWStr)]
            public string SimpleReasonString;
        }

        //defines detailed information when a request is created with PowerCreateRequest
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct POWER_REQUEST_CONTEXT_DETAILED
        {
            // version number of the API
            public uint Version;
            // flags identifying what type of request and what fields are populated.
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

        [DllImport("kernel32.dll")]
        static extern IntPtr PowerCreateRequest(ref POWER_REQUEST_CONTEXT Context);

        [DllImport("kernel32.dll")]
        static extern bool PowerSetRequest(IntPtr PowerRequestHandle, PowerRequestType RequestType);

        [DllImport("kernel32.dll")]
        static extern bool PowerClearRequest(IntPtr PowerRequestHandle, PowerRequestType RequestType);

        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int CloseHandle(IntPtr hObject);


        /// <summary>
        /// Both fields are shared by all calls. If PowerCreateRequest throws, the assignment never
        /// happens and the handle keeps its default IntPtr.Zero.
        /// </summary>
        static POWER_REQUEST_CONTEXT _PowerRequestContext;
        static IntPtr _PowerRequest;

        static PreventPcSleep()
        {
            _PowerRequestContext = new POWER_REQUEST_CONTEXT
            {
                Version = POWER_REQUEST_CONTEXT_VERSION,
                Flags = POWER_REQUEST_CONTEXT_SIMPLE_STRING,
                SimpleReasonString = "PCSuite - connected"
            };

            try
            {
                _PowerRequest = PowerCreateRequest(ref _PowerRequestContext);
            }
            catch (Exception)
            {
                // ignored
            }
        }


        /// <summary>
        /// Passing true sets both requests and false clears both, so the two flags always change
        /// together. The Boolean results of the Windows calls are discarded, so the caller cannot
        /// tell whether a request took effect.
        /// </summary>
        public static void EnableConstantDisplayAndPower(bool enableConstantDisplayAndPower)
        {
            try
            {
                if (enableConstantDisplayAndPower)
                {
                    PowerSetRequest(_PowerRequest, PowerRequestType.PowerRequestSystemRequired);
                    PowerSetRequest(_PowerRequest, PowerRequestType.PowerRequestDisplayRequired);
                }
                else
                {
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
        /// This overload takes no parameters, so the call inside it resolves to the kernel32
        /// CloseHandle import with the handle from the static constructor.
        /// </summary>
        public static void CloseHandle()
        {
            try
            {
                CloseHandle(_PowerRequest);
            }
            catch (Exception)
            {
            }
        }
    }
}
