using Power_Firmware_Update.Model;
using System;
using System.Runtime.InteropServices;

namespace Power_Firmware_Update.Invoke
{
    /// <summary>
    /// Class HidDriver.
    /// </summary>
    public class HidDriver
    {
        /// <summary>
        /// 模块名称
        /// </summary>
        private const string ModuleName = "HidDriver.dll";

        //搜索设备(根据vid,pid)，返回数量
        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <param name="gDriverInfo">The g driver information.</param>
        /// <returns>System.Int32.</returns>
        [DllImport(ModuleName, EntryPoint = "GvHidCount", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetCount(GDriverInfo gDriverInfo);

        //搜索设备
        /// <summary>
        /// Searches the specified g driver information.
        /// </summary>
        /// <param name="gDriverInfo">The g driver information.</param>
        /// <param name="DeviceInfo">The device information.</param>
        /// <param name="nCount">The n count.</param>
        /// <returns>System.Int32.</returns>
        [DllImport(ModuleName, EntryPoint = "GvHidSearch", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Search(GDriverInfo gDriverInfo, IntPtr DeviceInfo, ref int nCount);

        //向设备写入数据
        /// <summary>
        /// Writes the byte.
        /// </summary>
        /// <param name="hDevice">The h device.</param>
        /// <param name="Buffer">The buffer.</param>
        /// <param name="nLength">Length of the n.</param>
        /// <param name="nAddress">The n address.</param>
        /// <returns>System.Int32.</returns>
        [DllImport(ModuleName, EntryPoint = "GvHidWriteByte", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WriteByte(IntPtr hDevice, Byte[] Buffer, int nLength, int nAddress);

        //从设备读取数据
        /// <summary>
        /// Reads the byte.
        /// </summary>
        /// <param name="hDevice">The h device.</param>
        /// <param name="Buffer">The buffer.</param>
        /// <param name="nLength">Length of the n.</param>
        /// <param name="nAddress">The n address.</param>
        /// <param name="isMCU">if set to <c>true</c> [is MCU].</param>
        /// <returns>System.Int32.</returns>
        [DllImport(ModuleName, EntryPoint = "GvHidReadByte", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ReadByte(IntPtr hDevice, Byte[] Buffer, ref int nLength, int nAddress, bool isMCU = false);

        //烧录
        /// <summary>
        /// Writes the 4 k byte.
        /// </summary>
        /// <param name="hDevice">The h device.</param>
        /// <param name="Buffer">The buffer.</param>
        /// <param name="nAddress">The n address.</param>
        /// <returns>System.Int32.</returns>
        [DllImport(ModuleName, EntryPoint = "GvHidWrite4KByte", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Write4KByte(IntPtr hDevice, Byte[] Buffer, int nAddress);

        //*******************VGA************************
        //HOLTEK设备发送命令
        /// <summary>
        /// Holteks the send data.
        /// </summary>
        /// <param name="hDevice">The h device.</param>
        /// <param name="Buffer">The buffer.</param>
        /// <param name="nLength">Length of the n.</param>
        /// <returns>System.Int32.</returns>
        [DllImport(ModuleName, EntryPoint = "GvHidSendCommand", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int HoltekSendData(IntPtr hDevice, Byte[] Buffer, int nLength);

        //HOLTEK设备发送数据(如果需要回读数据，需要先发送命令再接收)
        /// <summary>
        /// Holteks the recv data.
        /// </summary>
        /// <param name="hDevice">The h device.</param>
        /// <param name="Buffer">The buffer.</param>
        /// <param name="nLength">Length of the n.</param>
        /// <param name="szData">The sz data.</param>
        /// <param name="nDataLength">Length of the n data.</param>
        /// <returns>System.Int32.</returns>
        [DllImport(ModuleName, EntryPoint = "GvHidRecvData", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int HoltekRecvData(IntPtr hDevice, Byte[] Buffer, int nLength, byte[] szData, int nDataLength);
    }
}
