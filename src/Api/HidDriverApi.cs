/*
 * Wraps the native HID driver so callers get managed values. GetDeviceList counts devices, lets
 * the driver fill an unmanaged block with device records and copies each record into a GDeviceInfo
 * array. The write and read methods pass such a record's ptrDevice to the driver. Every wrapper
 * logs a nonzero native status or an exception and returns false or null instead of throwing.
 */
using Power_Firmware_Update.Common;
using Power_Firmware_Update.Invoke;
using Power_Firmware_Update.Model;
using System;
using System.Runtime.InteropServices;

namespace Power_Firmware_Update.Api
{
    public class HidDriverApi
    {
        public static GDeviceInfo[] GetDeviceList(GDriverInfo gDriverInfo)
        {
            try
            {
                int devCount = HidDriver.GetCount(gDriverInfo);

                // Zero devices gives null rather than an empty array, the same value returned on
                // an exception, so callers must null-check.
                if (devCount == 0)
                {
                    return null;
                }
                GDeviceInfo[] gInfoLs = new GDeviceInfo[devCount];

                int sizeOfInfo = Marshal.SizeOf(typeof(GDeviceInfo));

                // The block holds one slot more than the counted devices; in a 64-bit process the
                // struct is 16 bytes (8-byte pointer, two 2-byte lengths, padding), so 3 devices
                // allocate 64 bytes.
                IntPtr pInfo = Marshal.AllocHGlobal(sizeOfInfo * (devCount + 1));

                // Search receives devCount by ref, and the copy loop below uses the count it
                // leaves there.
                HidDriver.Search(gDriverInfo, pInfo, ref devCount);

                for (var i = 0; i < devCount; i++)
                {
                    // Record i starts i * sizeOfInfo bytes into the block; with 16-byte records,
                    // record 2 starts at byte 32.
                    IntPtr pPoint = (IntPtr)((long)pInfo + i * sizeOfInfo);
                    gInfoLs[i] = (GDeviceInfo)Marshal.PtrToStructure(pPoint, typeof(GDeviceInfo));
                }
                // gInfoLs holds managed copies of the records, so the unmanaged block can be
                // released before returning.
                Marshal.FreeHGlobal(pInfo);

                return gInfoLs;
            }
            catch (Exception ex)
            {
                LogUtil.Error("HidDriverApi", "GetDeviceList fail:" + ex.Message);
                return null;
            }
        }

        public static bool Write(GDeviceInfo deviceInfo, byte[] Buffer, int nLength, int nAddress)
        {
            try
            {
                // A nonzero status from WriteByte means failure; only zero counts as success.
                if (HidDriver.WriteByte(deviceInfo.ptrDevice, Buffer, nLength, nAddress) != 0)
                {
                    LogUtil.Error("HidDriverApi", "Write WriteByte fail");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LogUtil.Error("HidDriverApi", "Write fail:" + ex.Message);
                return false;
            }
        }

        public static bool Write4KByte(GDeviceInfo deviceInfo, byte[] Buffer, int nAddress)
        {
            try
            {
                if (HidDriver.Write4KByte(deviceInfo.ptrDevice, Buffer, nAddress) != 0)
                {
                    LogUtil.Error("HidDriverApi", "Write4KByte Write4KByte fail");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LogUtil.Error("HidDriverApi", "Write4KByte fail:" + ex.Message);
                return false;
            }
        }

        public static bool Read(GDeviceInfo deviceInfo, byte[] Buffer, ref int nLength, int nAddress)
        {
            try
            {
                // nLength goes to the driver by ref, so after a successful call it holds whatever
                // length the driver wrote back.
                if (HidDriver.ReadByte(deviceInfo.ptrDevice, Buffer, ref nLength, nAddress, false) != 0)
                {
                    LogUtil.Error("HidDriverApi", "Read ReadByte fail");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LogUtil.Error("HidDriverApi", "Read fail:" + ex.Message);
                return false;
            }
        }
    }
}
