using System;

namespace Power_Firmware_Update.Model
{
    /// <summary>
    /// Result of the GpLedLib calls.
    /// </summary>
    public enum GvLedReturn : UInt32
    {
        GvLED_NO_ERROR = 0,
    };
}
