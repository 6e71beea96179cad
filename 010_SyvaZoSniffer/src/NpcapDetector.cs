/*
 * Reports whether the Npcap capture driver is present on Windows. It looks for the Npcap registry
 * key under HKLM, in either the native or the WOW6432Node location, and if that fails, for
 * wpcap.dll under the system folder. IsNpcapInstalled combines these checks, GetNpcapVersion reads
 * a version string from the same key, and GetStatusMessage turns both into display text. On other
 * platforms the methods report not installed or unsupported. All registry and file errors are
 * swallowed and treated as not found.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace SyvaZoSniffer
{
    /// <summary>
    /// Detects whether Npcap is installed on the system.
    /// Checks both registry and wpcap.dll as a fallback.
    /// </summary>
    internal static class NpcapDetector
    {
        /// <summary>
        /// Registry key path for Npcap on 64-bit Windows.
        /// </summary>
        private const string NpcapRegistryPath = @"SOFTWARE\Npcap";

        /// <summary>
        /// Registry key path for Npcap on 32-bit Windows or Npcap installed in WOW64.
        /// </summary>
        private const string NpcapRegistryPath32 = @"SOFTWARE\WOW6432Node\Npcap";

        /// <summary>
        /// WPcap DLL name used as a fallback detection method.
        /// </summary>
        private const string WpcapDllName = "wpcap.dll";

        /// <summary>
        /// Determines if Npcap is installed by checking the Windows registry and wpcap.dll.
        /// </summary>
        /// <returns>True if Npcap is detected; otherwise, false.</returns>
        public static bool IsNpcapInstalled()
        {
            // Returns before any registry or file access, because those APIs are used here only on
            // Windows.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return false;
            }

            // Try registry check first
            if (CheckRegistry())
            {
                return true;
            }

            // Fallback to wpcap.dll check
            return CheckWpcapDll();
        }

        /// <summary>
        /// Gets the Npcap version from the registry if it is installed.
        /// </summary>
        /// <returns>The Npcap version string, or null if not found or error occurs.</returns>
        public static string GetNpcapVersion()
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return null;
            }

            // The ?? opens only one key. When the native key exists, the WOW6432Node key is never
            // read for a version, even if it holds one.
            try
            {
                // Check 64-bit registry first, then WOW6432Node (32-bit on 64-bit Windows)
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(NpcapRegistryPath) ??
                       Registry.LocalMachine.OpenSubKey(NpcapRegistryPath32))
                {
                    if (key != null)
                    {
                        // Version is stored in the default value (empty string name)
                        string version = key.GetValue("") as string;
                        if (!string.IsNullOrEmpty(version))
                        {
                            return version;
                        }

                        // Some installations use "Version" value
                        version = key.GetValue("Version") as string;
                        // Tried only when the default value is missing or empty.
                        if (!string.IsNullOrEmpty(version))
                        {
                            return version;
                        }
                    }
                }
            }
            catch
            {
                // Registry access failed - return null
            }

            // Check if DLL exists but registry doesn't have version - return placeholder
            if (IsNpcapInstalled())
            {
                // "Unknown" marks installed with no readable version. This happens when the key
                // lacks both values or only the DLL was found. GetStatusMessage compares against
                // this exact string.
                return "Unknown";
            }

            return null;
        }

        /// <summary>
        /// Returns a human-readable status message describing the Npcap installation state.
        /// </summary>
        /// <returns>A status message such as "Npcap installed" or "Unavailable (Npcap not installed)".</returns>
        public static string GetStatusMessage()
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return "Unavailable (not supported on this platform)";
            }

            // When installed, GetNpcapVersion is called next and may run IsNpcapInstalled a second
            // time. Its "Unknown" result becomes plain "Npcap installed", and a real version
            // becomes, for example, "Npcap 1.2".
            if (IsNpcapInstalled())
            {
                string version = GetNpcapVersion();
                if (version != null && version != "Unknown")
                {
                    return $"Npcap {version}";
                }
                return "Npcap installed";
            }

            return "Unavailable (Npcap not installed)";
        }

        /// <summary>
        /// Checks if Npcap is registered in the Windows registry.
        /// </summary>
        private static bool CheckRegistry()
        {
            // Only the presence of a key counts. Its values are not examined.
            try
            {
                // Check 64-bit registry
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(NpcapRegistryPath))
                {
                    if (key != null)
                    {
                        return true;
                    }
                }

                // Check WOW6432Node for 32-bit Npcap on 64-bit Windows
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(NpcapRegistryPath32))
                {
                    if (key != null)
                    {
                        return true;
                    }
                }
            }
            catch
            {
                // Registry access failed - return false
            }

            // Also reached when registry access throws, so a permission error reads as "not
            // registered" and IsNpcapInstalled falls through to the DLL check.
            return false;
        }

        /// <summary>
        /// Checks if wpcap.dll exists in the system directory.
        /// This is a fallback detection method if registry check fails.
        /// </summary>
        private static bool CheckWpcapDll()
        {
            try
            {
                // Resolves to the Windows system directory, for example C:\Windows\System32.
                string systemDir = Environment.GetFolderPath(Environment.SpecialFolder.System);
                // Looks first in the Npcap subfolder of the system directory, then directly in the
                // system directory.
                string wpcapPath = System.IO.Path.Combine(systemDir, "Npcap", WpcapDllName);

                if (System.IO.File.Exists(wpcapPath))
                {
                    return true;
                }

                // Also check System32 directly (some installations put it there)
                string system32Path = System.IO.Path.Combine(systemDir, WpcapDllName);
                if (System.IO.File.Exists(system32Path))
                {
                    return true;
                }
            }
            catch
            {
                // File access failed - return false
            }

            // Also reached when a path or file call throws.
            return false;
        }
    }
}
