using System;
using System.Runtime.InteropServices;

namespace Power_Firmware_Update.Model
{
    /// <summary>
    /// Filled by GvPerilGetInfo with the VID/PID of the device.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct HidDeviceInfo
    {
        public UInt32 uVID;
        public UInt32 uPID;
    };
}
