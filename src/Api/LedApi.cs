/*
 * Wraps LedDll for power devices. Init asks the DLL for the LED ids of POWER-type devices and
 * appends them to the caller's list. GetDeviceFWVersion reads one id's firmware version and
 * returns it as "major.minor". Failures are logged and returned as false or "0.0" instead of being
 * thrown.
 */
using Power_Firmware_Update.Common;
using Power_Firmware_Update.Invoke;
using Power_Firmware_Update.Model;
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;


namespace Power_Firmware_Update.Api
{
    class LedApi
    {
        /// <summary>
        /// On .NET Framework this lets the catch block below receive corrupted-state exceptions,
        /// such as access violations raised inside the native call.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public static bool Init(ref List<int> lstDeviceLedId)
        {
            try
            {
                int num = 0;
                // The native call fills this fixed 100-slot array and sets num to the number of
                // valid entries.
                int[] deviceLedId = new int[100];

                GvLedReturn ret = LedDll.GvLedInitial2(ref num, deviceLedId, (int)Led.LedType.POWER, 1);
                if (ret != GvLedReturn.GvLED_NO_ERROR)
                {
                    LogUtil.Error("LedApi", "Init GvLedInitial2 fail");
                    return false;
                }
                for (int i = 0; i < num; i++)
                {
                    // Ids are appended, not replaced, so calling Init twice with the same list
                    // adds each id again.
                    lstDeviceLedId.Add(deviceLedId[i]);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogUtil.Error("LedApi", "Init fail:" + ex.Message);
                return false;
            }
        }

        public static string GetDeviceFWVersion(int deviceLedId)
        {
            try
            {
                int majorVer = 0; int minorVer = 0;
                GvLedReturn ret = LedDll.GvLedGetDeviceFWVersion(deviceLedId, ref majorVer, ref minorVer);
                if (ret != GvLedReturn.GvLED_NO_ERROR)
                {
                    LogUtil.Error("ucPower.DeviceApi", "GetDeviceFWVersion GvLedGetDeviceFWVersion fail");
                    // "0.0" is also the failure value, so a device that really reports version 0.0
                    // looks the same as a failed call.
                    return "0.0";
                }
                // Major 1 and minor 5 give "1.5"; minor 10 gives "1.10", with no padding.
                return majorVer.ToString() + "." + minorVer.ToString();
            }
            catch (Exception ex)
            {
                LogUtil.Error("ucPower.DeviceApi", "GetDeviceFWVersion fail ledId:" + deviceLedId + " error:" + ex.Message);
                return "0.0";
            }
        }
    }
}
