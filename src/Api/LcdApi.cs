/*
 * Sends an LCD image file to a device as a series of HID reports through CoolerApi.Send, and sets
 * a start mode. BenginFlash reads the whole file into memory and sends a header report with the
 * length and file name. It then streams the bytes in chunks sized to the device's output report,
 * sends a closing length report and ends with a final command. Progress lives in one static field
 * that another thread can poll, so flashes running at the same time overwrite each other's value.
 */
using Power_Firmware_Update.Common;
using Power_Firmware_Update.Model;
using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;

namespace Power_Firmware_Update.Api
{
    /// <summary>
    /// Lcd固件更新API
    /// </summary>
    public class LcdApi
    {
        /// <summary>
        /// Percent from 0 to 100, reset at the start of BenginFlash, raised during the chunk loop
        /// and set to 100 after the closing report.
        /// </summary>
        private static double dProgress = 0;
        public static double Progress { get { return dProgress; } }

        /// <summary>
        /// 设置启动模式
        /// </summary>
        public static bool SetMode(GDeviceInfo deviceInfo, int nMode, int nParam = 0)
        {
            try
            {
                // Nine-byte report: bytes 0–1 are 0x99 and 0xE7, byte 2 is the mode plus one, and
                // byte 3 is the low 8 bits of nParam; nMode 0 sends 1.
                byte[] Buffer = new byte[] { 0x99, 0xE7, (byte)(nMode + 1), (byte)nParam, 0x00, 0x00, 0x00, 0x00, 0x00 };
                bool bRet = CoolerApi.Send(deviceInfo, Buffer);
                if (!bRet)
                {
                    LogUtil.Error("LcdApi", "SetMode Send fail");
                    return false;
                }
                return bRet;
            }
            catch (Exception ex)
            {
                LogUtil.Error("LcdApi", "SetMode fail:" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 开始配置
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public static bool BenginFlash(GDeviceInfo deviceInfo, string sImagePath, int nMode)
        {
            dProgress = 0;
            try
            {
                byte[] sBuffer = null;
                // Only the reader's BaseStream is used, so the file is copied as raw bytes in
                // 512-byte blocks with no text decoding.
                using (StreamReader sr = new StreamReader(sImagePath))
                {
                    using (var ms = new MemoryStream())
                    {
                        byte[] buffer = new byte[512];
                        int bytesRead = 0;
                        while ((bytesRead = sr.BaseStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            ms.Write(buffer, 0, bytesRead);
                        }
                        sBuffer = ms.ToArray();
                    }
                }
                if (sBuffer == null)
                {
                    return false;
                }

                ulong nLenth = (ulong)sBuffer.Length;

                // Header report: bytes 0–1 are 153 and 162, byte 2 is 1, bytes 3–6 are the four
                // length bytes from ByteUtil, and the name follows from byte 8.
                byte[] Buffer = new byte[10240];
                byte[] Type = new byte[] { 153, 162, 1,
                            ByteUtil.TopByte(nLenth), ByteUtil.HighByte(nLenth), ByteUtil.MiddByte(nLenth), ByteUtil.LowByte(nLenth),0x00,0x00,0x00 };
                Array.Copy(Type, Buffer, Type.Length);

                string sFileName = Path.GetFileName(sImagePath);
                byte[] fileName = Encoding.UTF8.GetBytes(sFileName);
                // Overwrites the zero that Type placed at index 7 with the name's byte count plus
                // one; "fw.bin" is 6 UTF-8 bytes, so byte 7 becomes 7.
                Buffer[7] = (byte)(fileName.Length + 1);
                Array.Copy(fileName, 0, Buffer, 8, fileName.Length);

                if (!CoolerApi.Send(deviceInfo, Buffer))
                {
                    return false;
                }
                Thread.Sleep(10);
                // A fresh zeroed buffer for data reports; bytes 0–1 stay 153 and 160 for every
                // chunk, and file data is copied from byte 2.
                Buffer = new byte[10240];
                Buffer[0] = 153;
                Buffer[1] = 160;
                // Each chunk is the output report length minus the two command bytes; with
                // OutputReportLen 65 a chunk is 63, so a 200-byte file sends 3 full chunks (189
                // bytes) and an 11-byte tail.
                ulong nChunkLen = deviceInfo.OutputReportLen - 2ul;
                for (ulong i = 0; i < nLenth / nChunkLen; i++)
                {
                    Array.Copy(sBuffer, (int)(i * nChunkLen), Buffer, 2, (int)nChunkLen);
                    if (!CoolerApi.Send(deviceInfo, Buffer))
                    {
                        return false;
                    }
                    Thread.Sleep(1);
                    // Full chunks cover 90 percent; with 3 chunks progress goes 0, 30, 60, then
                    // jumps to 100 after the closing report.
                    dProgress = i * 100.0 / (nLenth / nChunkLen) * 0.9;
                }
                if (nLenth % nChunkLen > 0)
                {
                    // The tail starts right after the last full chunk, 189 bytes in for the
                    // example above, and copies the remaining 11 bytes.
                    Array.Copy(sBuffer, (int)(nLenth / nChunkLen * nChunkLen), Buffer, 2, (int)(nLenth % nChunkLen));
                    if (!CoolerApi.Send(deviceInfo, Buffer))
                    {
                        return false;
                    }
                    Thread.Sleep(1);
                }

                // The closing report repeats the header layout with byte 2 set to 0 and no file
                // name, and is sent as a 10-byte array.
                Type = new byte[] { 153, 162, 0,
                        ByteUtil.TopByte(nLenth), ByteUtil.HighByte(nLenth), ByteUtil.MiddByte(nLenth), ByteUtil.LowByte(nLenth),0x00,0x00,0x00 };
                if (!CoolerApi.Send(deviceInfo, Type))
                {
                    return false;
                }
                Thread.Sleep(10);
                dProgress = 100;
                // The final command is 153, 161 with zero payload; true is returned only if every
                // send before it succeeded.
                Type = new byte[] { 153, 161, 0,0x00,0x00,0x00,0x00,0x00,0x00,0x00 };
                if (!CoolerApi.Send(deviceInfo, Type))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                LogUtil.Error("LcdApi", "BenginFlash fail:" + ex.Message);
                return false;
            }
        }
    }
}
