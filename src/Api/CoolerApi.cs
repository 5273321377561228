using Power_Firmware_Update.Common;
using Power_Firmware_Update.Model;
using System;

namespace Power_Firmware_Update.Api
{
    public class CoolerApi
    {
        /// <summary>
        /// Hands the first device found for the driver info back in deviceInfo; false when there
        /// is none.
        /// </summary>
        public static bool Connect(int nVid, int nPid, ref GDriverInfo driverInfo, ref GDeviceInfo deviceInfo)
        {
            GDeviceInfo[] gInfoLs = HidDriverApi.GetDeviceList(driverInfo);
            if (gInfoLs == null)
            {
                LogUtil.Error("CoolerApi", "Connect no device vid:" + nVid.ToString("X4") + " pid:" + nPid.ToString("X4"));
                return false;
            }
            deviceInfo = gInfoLs[0];
            return true;
        }

        /// <summary>
        /// Writes one output report at address 0: the buffer's first OutputReportLen bytes,
        /// zero-padded when the buffer is shorter.
        /// </summary>
        public static bool Send(GDeviceInfo deviceInfo, byte[] Buffer)
        {
            try
            {
                byte[] report = new byte[deviceInfo.OutputReportLen];
                Array.Copy(Buffer, report, Math.Min(Buffer.Length, report.Length));
                return HidDriverApi.Write(deviceInfo, report, report.Length, 0);
            }
            catch (Exception ex)
            {
                LogUtil.Error("CoolerApi", "Send fail:" + ex.Message);
                return false;
            }
        }
    }
}
