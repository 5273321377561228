using Power_Firmware_Update.Model;
using System;
using System.Runtime.InteropServices;

namespace Power_Firmware_Update.Invoke
{
    /// <summary>
    /// Class LedDll.
    /// </summary>
    public class LedDll
    {
        /// <summary>
        /// 模块名称
        /// </summary>
        private const string ModuleName = "GpLedLib.dll";

        /// <summary>
        /// Gvs the led initial2.
        /// </summary>
        /// <param name="iDeviceCount">The i device count.</param>
        /// <param name="iDeviceIdArray">The i device identifier array.</param>
        /// <param name="iInitType">Type of the i initialize.</param>
        /// <param name="iK7InitLater">The i k7 initialize later.</param>
        /// <returns>GvLedReturn.</returns>
        [DllImport(ModuleName, EntryPoint = "dllexp_GvLedInitial2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern GvLedReturn GvLedInitial2(ref int iDeviceCount, int[] iDeviceIdArray, int iInitType, int iK7InitLater);

        /// <summary>
        /// Gvs the led get device fw version.
        /// </summary>
        /// <param name="nDeviceLedId">The n device led identifier.</param>
        /// <param name="iMajorVersion">Major version of the i.</param>
        /// <param name="iMinorVersion">Minor version of the i.</param>
        /// <returns>GvLedReturn.</returns>
        [DllImport(ModuleName, EntryPoint = "dllexp_GvLedGetDeviceFWVersion", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern GvLedReturn GvLedGetDeviceFWVersion(int nDeviceLedId, ref int iMajorVersion, ref int iMinorVersion);
    }
}
