/*
 * Drives the update path end to end against the device named in config.db. Every test connects
 * through ConnectShipped, which deletes the write record afterwards, so Reports sees only what
 * that test sends, cut into OutputReportLen-sized reports. Because all tests delete and reread
 * that one file, they must run one at a time.
 */
using Newtonsoft.Json.Linq;
using Power_Firmware_Update.Api;
using Power_Firmware_Update.Common;
using Power_Firmware_Update.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

// LogUtil's test reads the log that the device tests write too.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Power_Firmware_Update.Tests
{
    /// <summary>
    /// Runs on the stand-ins built from stubs/; they share the record of what the device received.
    /// </summary>
    public class DeviceTests
    {
        private static readonly string sDir = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly string sRecord = Path.Combine(Directory.GetCurrentDirectory(), "HidDriver_writes.bin");

        private static GDeviceInfo ConnectShipped(out JObject oInfoJson)
        {
            // As MainWindow.Flashing reads config.db and connects.
            Assert.True(SqliteUtil.ConnectToDatabase(sDir + "config", out SQLiteConnection conn));
            string strInfo = SqliteUtil.ReadInfo(conn, "config", "info");
            SqliteUtil.CloseDatabase(conn);
            // The info row is JSON whose Info field holds a second JSON document as text, so it is
            // parsed twice.
            oInfoJson = JObject.Parse(JObject.Parse(strInfo)["Info"].ToString());
            String sVpid = oInfoJson["VPID"].ToString();
            // The four hex digits after VID_ and PID_ are taken; "VID_1234&PID_ABCD" gives 0x1234
            // and 0xABCD.
            var vid = Convert.ToUInt32(sVpid.Substring(sVpid.IndexOf("VID_") + 4, 4), 16);
            var pid = Convert.ToUInt32(sVpid.Substring(sVpid.IndexOf("PID_") + 4, 4), 16);
            GDriverInfo driverInfo = new GDriverInfo(vid, pid, 0);
            GDeviceInfo deviceInfo = new GDeviceInfo();
            Assert.True(CoolerApi.Connect((int)vid, (int)pid, ref driverInfo, ref deviceInfo));
            // Cleared after connecting, so the record holds only what the test sends next.
            File.Delete(sRecord);
            return deviceInfo;
        }

        private static List<byte[]> Reports(GDeviceInfo deviceInfo)
        {
            var aBytes = File.ReadAllBytes(sRecord);
            // A length that is not a whole number of reports would mean a partial write.
            Assert.Equal(0, aBytes.Length % deviceInfo.OutputReportLen);
            return aBytes.Chunk(deviceInfo.OutputReportLen).ToList();
        }

        [Fact]
        public void FlashJobUploadsTheShippedImage()
        {
            GDeviceInfo deviceInfo = ConnectShipped(out JObject oInfoJson);
            string sFileName = oInfoJson["Program0"].ToString();
            byte[] aImage = File.ReadAllBytes(sDir + sFileName);
            // Each data report spends two bytes on its 153, 160 header.
            int nPayload = deviceInfo.OutputReportLen - 2;
            // A remainder forces a last data report that is only partly filled.
            Assert.NotEqual(0, aImage.Length % nPayload);

            Assert.True(LcdApi.BenginFlash(deviceInfo, sDir + sFileName, 0));
            Assert.Equal(100, LcdApi.Progress);

            var reports = Reports(deviceInfo);
            // Ceiling division: with 64-byte reports nPayload is 62, and a 1000-byte image needs
            // (1000 + 61) / 62 = 17 data reports, the last carrying 1000 - 16 * 62 = 8 bytes.
            int nData = (aImage.Length + nPayload - 1) / nPayload;
            // One opening report before the data and two closing reports after it.
            Assert.Equal(nData + 3, reports.Count);
            // The length goes out big-endian, most significant byte first.
            byte[] aLength = { (byte)(aImage.Length >> 24), (byte)(aImage.Length >> 16), (byte)(aImage.Length >> 8), (byte)aImage.Length };
            // 153, 162, 1, four length bytes, name length plus one, then the name; only these 8 +
            // name length bytes are compared.
            Assert.Equal(new byte[] { 153, 162, 1 }.Concat(aLength).Concat(new[] { (byte)(sFileName.Length + 1) })
                .Concat(System.Text.Encoding.UTF8.GetBytes(sFileName)), reports[0].Take(8 + sFileName.Length));
            var joined = new List<byte>();
            for (int i = 1; i <= nData; i++)
            {
                Assert.Equal(new byte[] { 153, 160 }, reports[i].Take(2));
                // Only the bytes still owed to the image are taken, so the last report's padding
                // is left out.
                joined.AddRange(reports[i].Skip(2).Take(Math.Min(nPayload, aImage.Length - joined.Count)));
            }
            Assert.Equal(aImage, joined);
            // The first closing report repeats the length after 153, 162, 0 and is zero past those
            // seven bytes.
            Assert.Equal(new byte[] { 153, 162, 0 }.Concat(aLength).Concat(new byte[deviceInfo.OutputReportLen - 7]), reports[nData + 1]);
            Assert.Equal(new byte[] { 153, 161 }.Concat(new byte[deviceInfo.OutputReportLen - 2]), reports[nData + 2]);

            // The device comes back and its version is compared with FWVer, as MainWindow does.
            var lstDeviceLedId = new List<int>();
            Assert.True(LedApi.Init(ref lstDeviceLedId));
            Assert.Equal(0, String.Compare(oInfoJson["FWVer"].ToString(), "F" + LedApi.GetDeviceFWVersion(lstDeviceLedId[0])));
        }

        [Fact]
        public void FlashJobFailsWithoutDeviceOrImage()
        {
            GDriverInfo driverInfo = new GDriverInfo(0x1111, 0x2222, 0);
            GDeviceInfo deviceInfo = new GDeviceInfo();
            Assert.False(CoolerApi.Connect(0x1111, 0x2222, ref driverInfo, ref deviceInfo));

            deviceInfo = ConnectShipped(out _);
            Assert.False(LcdApi.BenginFlash(deviceInfo, sDir + "missing.PKG", 0));
            // With the image absent nothing is written, so the record is never recreated.
            Assert.False(File.Exists(sRecord));
        }

        [Fact]
        public void SetModeSendsOneReport()
        {
            GDeviceInfo deviceInfo = ConnectShipped(out _);
            Assert.True(LcdApi.SetMode(deviceInfo, 2, 5));
            // Arguments 2 and 5 appear as bytes 3 and 5 after the 0x99, 0xE7 header, zero-filled
            // to the report length.
            byte[] aReport = new byte[] { 0x99, 0xE7, 3, 5 }.Concat(new byte[deviceInfo.OutputReportLen - 4]).ToArray();
            Assert.Equal(aReport, Reports(deviceInfo).Single());
            // Sent at address 0.
            byte[] aRead = new byte[aReport.Length];
            int nLength = aRead.Length;
            Assert.True(HidDriverApi.Read(deviceInfo, aRead, ref nLength, 0));
            Assert.Equal(aReport, aRead);
        }

        [Fact]
        public void HidDriverApiReadsBackWhatItWrote()
        {
            GDeviceInfo deviceInfo = ConnectShipped(out _);
            byte[] aWritten = { 1, 2, 3, 4, 5 };
            Assert.True(HidDriverApi.Write(deviceInfo, aWritten, aWritten.Length, 100));
            byte[] aRead = new byte[5];
            int nLength = aRead.Length;
            Assert.True(HidDriverApi.Read(deviceInfo, aRead, ref nLength, 100));
            Assert.Equal(aWritten, aRead);

            // Byte values of i * 7 repeat only every 256 bytes, so a misplaced chunk would show.
            byte[] aBlock = Enumerable.Range(0, 4096).Select(i => (byte)(i * 7)).ToArray();
            Assert.True(HidDriverApi.Write4KByte(deviceInfo, aBlock, 2048));
            aRead = new byte[4096];
            nLength = aRead.Length;
            Assert.True(HidDriverApi.Read(deviceInfo, aRead, ref nLength, 2048));
            Assert.Equal(aBlock, aRead);

            Assert.False(HidDriverApi.Write(new GDeviceInfo(), aWritten, aWritten.Length, 0));
            Assert.False(HidDriverApi.Read(new GDeviceInfo(), aRead, ref nLength, 0));
        }

        [Fact]
        public void LedApiFindsTheDeviceAndItsVersion()
        {
            var lstDeviceLedId = new List<int> { 42 };
            Assert.True(LedApi.Init(ref lstDeviceLedId));
            // Init appends the found device after the existing entry, leaving 42 first.
            Assert.Equal(2, lstDeviceLedId.Count);
            Assert.Equal(42, lstDeviceLedId[0]);
            Assert.Equal("1.9", LedApi.GetDeviceFWVersion(lstDeviceLedId[1]));
            // An id that matches no device reports 0.0.
            Assert.Equal("0.0", LedApi.GetDeviceFWVersion(42));
        }
    }
}
