using System;
using System.Runtime.CompilerServices;

namespace Power_Firmware_Update.Model
{
    /// <summary>
    /// Gv_HID_DRIVER_INFO
    /// </summary>
    /// 
    public struct GDriverInfo
    {
        /// <summary>
        /// Field order and uint widths make up the layout handed by value to the native HidDriver
        /// calls. Reordering the fields or changing their types changes what the native side reads.
        /// </summary>
        public uint uVID;
        public uint uPID;
        /// <summary>
        /// MainWindow always passes 0 here.
        /// </summary>
        public uint uReportId;//USB read/write report ID

        /// <summary>
        /// Initializes a new instance of the <see cref="GDriverInfo"/> struct.
        /// </summary>
        /// <param name="vId">Vendor identification.</param>
        /// <param name="pId">Product identification.</param>
        /// <param name="reportId">The report identifier.</param>
        public GDriverInfo(uint vId, uint pId, uint reportId)
        {
            uVID = vId;
            uPID = pId;
            uReportId = reportId;
        }
    };
    /// <summary>
    /// Class Led.
    /// </summary>
    class Led
    {
        /// <summary>
        /// Enum LedType
        /// </summary>
        public enum LedType
        {
            /// <summary>
            /// The VGA
            /// </summary>
            VGA = 1,
            /// <summary>
            /// The keyboard
            /// </summary>
            KEYBOARD = 2,
            /// <summary>
            /// The mouse
            /// </summary>
            MOUSE = 4,
            /// <summary>
            /// The cooler
            /// </summary>
            COOLER = 8,
            /// <summary>
            /// The power
            /// </summary>
            POWER = 16,
            /// <summary>
            /// The periphery
            /// </summary>
            PERIPHERY = 32
        }
    }
}
