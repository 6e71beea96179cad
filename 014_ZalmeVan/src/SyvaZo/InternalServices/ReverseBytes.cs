/*
 * Extension methods that reverse the byte order of 32-bit and 16-bit integers: each takes the
 * value's bytes from BitConverter, copies them last-to-first into a new array and reads that array
 * back as the same type.
 */
using System;

namespace SyvaZo.InternalServices
{
    // Utility class to help convert in and out of byte arrays, 16 and 32 bit words
    internal static class ReverseBytes
    {
        public static int ReverseBytesInt32(this int value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            byte[] reverse = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                // Index i takes byte Length-1-i, so 0x01020304 comes back as 0x04030201.
                reverse[i] = bytes[bytes.Length - (i + 1)];
            }

            return BitConverter.ToInt32(reverse, 0);
        }

        public static short ReverseBytesInt16(this short value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            byte[] reverse = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                reverse[i] = bytes[bytes.Length - (i + 1)];
            }

            return BitConverter.ToInt16(reverse, 0);
        }
    }
}
