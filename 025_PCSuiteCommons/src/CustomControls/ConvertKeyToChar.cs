/*
 * Turns a WPF Key into the character it would type under the current keyboard layout and modifier
 * state. It maps the key to a Win32 virtual key and then to a scan code, and asks user32 to
 * translate these against a snapshot of the keyboard state, returning null unless exactly one
 * character results.
 */
using System.Text;
using System.Windows.Input;
using System.Runtime.InteropServices;

namespace PCSuiteCommons.CustomControls
{
    internal static class ConvertKeyToChar
    {
        public enum MapType : uint
        {
            MAPVK_VK_TO_VSC = 0x0,
            MAPVK_VSC_TO_VK = 0x1,
            MAPVK_VK_TO_CHAR = 0x2,
            MAPVK_VSC_TO_VK_EX = 0x3,
        }

        /// <summary>
        /// Translates (maps) a virtual-key code into a scan code or character value, or translates a scan code into a virtual-key code.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern uint MapVirtualKey(uint uCode, MapType uMapType);

        /// <summary>
        /// The ToUnicode function translates the specified virtual-key code and keyboard state to the corresponding Unicode character or characters.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int ToUnicode(uint wVirtKey,
            uint wScanCode, byte[] lpKeyState,
            [Out, MarshalAs(UnmanagedType.LPWStr, SizeConst = 64)]
        StringBuilder pwszBuff, int cchBuff, uint wFlags);

        [DllImport("user32.dll")]
        public static extern bool GetKeyboardState(byte[] lpKeyState);


        public static char? GetCharFromKey(Key key)
        {
            int virtualKey = KeyInterop.VirtualKeyFromKey(key);
            byte[] keyboardState = new byte[256];
            // The snapshot includes Shift and Caps Lock, so the same key can yield different
            // characters; the return value of GetKeyboardState is not checked.
            GetKeyboardState(keyboardState);

            uint scanCode = MapVirtualKey((uint)virtualKey, MapType.MAPVK_VK_TO_VSC);
            StringBuilder result = new StringBuilder(2);

            // ToUnicode returns how many characters it wrote; zero, a negative dead-key result or
            // two or more characters all give null.
            if (ToUnicode((uint)virtualKey, scanCode, keyboardState, result, result.Capacity, 0) == 1)
            {
                return result[0];
            }
            else
            {
                return null;
            }
        }
    }

}
