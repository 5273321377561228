using Power_Firmware_Update.Model;
using System;
using System.Runtime.InteropServices;

namespace Power_Firmware_Update.Invoke
{
    /// <summary>
    /// Class PeripheralDll.
    /// </summary>
    public class PeripheralDll
    {
        /// <summary>
        /// 模块名称
        /// </summary>
        private const string ModuleName = "GvPeripheral.dll";

        /// <summary>
        ///枚举设备
        /// </summary>
        /// <param name="ptr">所有设备</param>
        /// <param name="nCount">The n count.</param>
        /// <returns>返回设备数量.</returns>
        [DllImport(ModuleName, EntryPoint = "GvPerilEnumDevicesA", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GvPerilEnumDevices(IntPtr ptr, ref int nCount);

        //根据VID/PID打开设备
        /// <summary>
        /// Gvs the peril new.
        /// </summary>
        /// <param name="dwVID">The dw vid.</param>
        /// <param name="dwPID">The dw pid.</param>
        /// <param name="uReportId">The u report identifier.</param>
        /// <returns>IntPtr.</returns>
        [DllImport(ModuleName, EntryPoint = "GvPerilNew", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GvPerilNew(uint dwVID, uint dwPID, uint uReportId = 0);

        /// <summary>
        /// 获取设备信息 比如VID/PID
        /// </summary>
        /// <param name="ptr">The PTR.</param>
        /// <param name="deviceInfo">The device information.</param>
        /// <param name="nIndex">Index of the n.</param>
        /// <returns>返回长度</returns>
        [DllImport(ModuleName, EntryPoint = "GvPerilGetInfoA", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GvPerilGetInfo(IntPtr ptr, ref HidDeviceInfo deviceInfo, int nIndex = 0);

        /// <summary>
        /// Gvs the peril get type.
        /// </summary>
        /// <param name="ptr">The PTR.</param>
        /// <returns>DeviceType.</returns>
        [DllImport(ModuleName, EntryPoint = "GvPerilGetType", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern DeviceType GvPerilGetType(IntPtr ptr);
    }
}
