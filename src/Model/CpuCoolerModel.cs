/*
 * Defines the device-category enum and GDeviceInfo, the sequential struct that HidDriverApi copies
 * from native memory with PtrToStructure. Its field order and types must match the native record.
 */
using System;
using System.Runtime.InteropServices;

namespace Power_Firmware_Update.Model
{
    public enum DeviceType
    {
        DEVICE_TYPE_KEYBOARD      = 0,
        DEVICE_TYPE_MOUSE         = 1,
        DEVICE_TYPE_HEADSET       = 2,
        DEVICE_TYPE_POWER         = 3,
        DEVICE_TYPE_CHASSIS       = 4,
        DEVICE_TYPE_GAMEBOX       = 5,
        DEVICE_TYPE_MOUSEPAD      = 6,
        DEVICE_TYPE_CPUCOOLER     = 7,
    };
    
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct GDeviceInfo
    {
        public IntPtr ptrDevice;        //!< Pointer of device
        public UInt16 InputReportLen; //!< Input report length
        /// <summary>
        /// LcdApi subtracts 2 from this length to size each data chunk.
        /// </summary>
        public UInt16 OutputReportLen;//!< Output report length
    };

}
