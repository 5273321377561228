using System;

namespace Power_Firmware_Update.Common
{
    /// <summary>
    /// Class ByteUtil.
    /// </summary>
    public class ByteUtil
    {
        /// <summary>
        /// Lows the byte.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>System.Byte.</returns>
        public static byte LowByte(ulong x)
        {
            // The four helpers take bits 0–7, 8–15, 16–23 and 24–31. For 0x12345678 they return
            // 0x78, 0x56, 0x34 and 0x12.
            return (Byte)(x & 0xFF);
        }

        /// <summary>
        /// Middles the byte.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>System.Byte.</returns>
        public static byte MiddByte(ulong x)
        {
            return (Byte)((x >> 8) & 0xFF);
        }

        /// <summary>
        /// Highs the byte.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>System.Byte.</returns>
        public static byte HighByte(ulong x)
        {
            return (Byte)((x >> 16) & 0xFF);
        }

        /// <summary>
        /// Tops the byte.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>System.Byte.</returns>
        public static byte TopByte(ulong x)
        {
            // Bits above 31 are ignored.
            return (Byte)((x >> 24) & 0xFF);
        }
    }
}
