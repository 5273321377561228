/*
 * Startup window that copies the files embedded under its resources next to the executable,
 * initializes the LED library and, if LED ids are found, flashes firmware onto a device. Flashing
 * opens config.db and hands the rest to a background thread. That thread reads a JSON config,
 * connects to the device by VID/PID and uploads each listed program file. It then polls every five
 * seconds until the device reconnects and compares its firmware version with FWVer. Status text
 * reaches the UI through the Dispatcher. With "-s" the window is hidden and the process exits when
 * flashing ends or stops on a reported failure.
 */
using Newtonsoft.Json.Linq;
using Power_Firmware_Update.Api;
using Power_Firmware_Update.Common;
using Power_Firmware_Update.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Threading;
using System.Windows;

namespace Power_Firmware_Update
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set by the "-s" argument. While it is true, finish and failure paths call
        /// Environment.Exit(0), because the hidden window offers no Close button.
        /// </summary>
        private static bool _IsSilentInstall = false;
        private static String _FileName = "";
        /// <summary>
        /// Filled by LedApi.Init. Only the first entry is read later, for the version check.
        /// </summary>
        private static List<int> _LedIdList = new List<int>();
        public MainWindow()
        {
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.ResizeMode = ResizeMode.NoResize;
            InitializeComponent();
            // Runs first so that config.db and the native DLLs are written to the base directory
            // before anything calls into them.
            DisposeResource();
            // This check runs before the arguments are read, so with no LED ids the window stays
            // visible even when "-s" was given.
            if (!LedApi.Init(ref MainWindow._LedIdList) || MainWindow._LedIdList.Count == 0)
            {
                this.tb_FWVersion.Text = "Firmware Version:N/A";
                this.tb_Content.Text = "Please connect device and try again!";
                this.btn_Close.Visibility = Visibility.Visible;
                return;
            }
            string[] args = Environment.GetCommandLineArgs();
            // Only the first argument is checked, and it must equal "-s" exactly.
            if ((args.Length > 1) && (args[1] == "-s"))
            {
                this.ShowInTaskbar = false;
                this.Visibility = Visibility.Hidden;
                _IsSilentInstall = true;
            }
            Flashing();
        }

        /// <summary>
        /// Closing is cancelled and the window is minimized instead. Only OnClick_Close ends the
        /// process.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
            e.Cancel = true;
        }
        private void OnClick_Close(object sender, RoutedEventArgs e)
        {
            Environment.Exit(0);
        }

        private void Flashing()
        {
            try
            {
                SQLiteConnection m_dbConnection;
                var sPath = AppDomain.CurrentDomain.BaseDirectory;
                // ConnectToDatabase appends ".db", so this opens the config.db that
                // DisposeResource extracted.
                Boolean bSuccess = SqliteUtil.ConnectToDatabase(sPath + "config", out m_dbConnection);
                if (!bSuccess)
                {
                    LogUtil.Error("MainWindow", "Flashing ConnectToDatabase fail");
                    // Flashing is called from the constructor, so this part still runs on the UI
                    // thread.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.tb_Content.Text = "Flash fail,Connect Database fail!";
                        this.btn_Close.Visibility = Visibility.Visible;
                    }));
                    if (_IsSilentInstall)
                    {
                        Environment.Exit(0);
                    }
                    return;
                }
                // The uploads and the five-second polling run on a separate thread so they do not
                // block the window. The connection is closed on this thread right after the read.
                new Thread(() =>
                {
                    // ReadInfo returns the column value of the last row, or "" for an empty table
                    // or a failed read. An empty result becomes an empty JObject, so the check
                    // below reports failure.
                    string strInfo = SqliteUtil.ReadInfo(m_dbConnection, "config", "info");
                    SqliteUtil.CloseDatabase(m_dbConnection);
                    JObject oJson = strInfo == "" ? new JObject() : JObject.Parse(strInfo);
                    if (oJson.Property("Info") == null || oJson["Info"].ToString() == "")//未获取到json配置文件中info内容
                    {
                        LogUtil.Error("MainWindow", "Flashing JObject.Parse fail");
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.tb_Content.Text = "Flash fail,JObject Parse fail!";
                            this.btn_Close.Visibility = Visibility.Visible;
                        }));
                        if (_IsSilentInstall)
                        {
                            Environment.Exit(0);
                        }
                        return;
                    }
                    // ToString gives the JSON text of "Info", which is parsed again. FWVer,
                    // ProgramCount and VPID must be present, along with Program0 up to
                    // Program(ProgramCount-1).
                    JObject oInfoJson = JObject.Parse(oJson["Info"].ToString());
                    var sFWVersion = oInfoJson["FWVer"].ToString();
                    var nProgramCount = Int32.Parse(oInfoJson["ProgramCount"].ToString());
                    String sVpid = oInfoJson["VPID"].ToString();
                    // Programs are uploaded one after another. With a ProgramCount of 0, nothing
                    // is flashed and the thread goes straight to the final exit check.
                    for(var i=0;i< nProgramCount; i++)
                    {
                        GDeviceInfo grGDevInfo = new GDeviceInfo();

                        // The array holds only the one VPID string, so the loop runs once: it
                        // either connects or reports failure and returns.
                        var aSpliteds = new String[] { sVpid };
                        foreach (var sSpilited in aSpliteds)
                        {
                            // Takes the four hex characters after "VID_" and after "PID_". For
                            // example, "VID_1A2B&PID_3C4D" gives 0x1A2B and 0x3C4D.
                            var vid = Convert.ToUInt32(sSpilited.Substring(sSpilited.IndexOf("VID_") + 4, 4), 16);
                            var pid = Convert.ToUInt32(sSpilited.Substring(sSpilited.IndexOf("PID_") + 4, 4), 16);
                            GDriverInfo driverInfo = new GDriverInfo(vid, pid, 0);
                            GDeviceInfo grGDevInfoTemp = new GDeviceInfo();
                            bSuccess = CoolerApi.Connect((int)vid, (int)pid, ref driverInfo, ref grGDevInfoTemp);
                            if (bSuccess)
                            {
                                grGDevInfo = grGDevInfoTemp;
                                break;
                            }
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                this.tb_FWVersion.Text = "Firmware Version:N/A";
                                this.tb_Content.Text = "Please connect device and try again!";
                                this.btn_Close.Visibility = Visibility.Visible;
                            }));
                            if (_IsSilentInstall)
                            {
                                Environment.Exit(0);
                            }
                            return;
                        }
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.tb_FWVersion.Text = "Firmware Version:" + sFWVersion;
                        }));
                        ThreadSleep.Sleep(10);
                        // The file name comes from the key "Program" plus the index, e.g.
                        // "Program0" on the first pass, and is resolved against the base
                        // directory.
                        MainWindow._FileName = oInfoJson["Program" + i.ToString()].ToString();
                        var filePath = AppDomain.CurrentDomain.BaseDirectory +MainWindow._FileName;
                        // Uploads to the device found by the connect above. A failure shows a
                        // message and ends the thread.
                        bSuccess = LcdApi.BenginFlash(grGDevInfo, filePath, 0);
                        if (!bSuccess)
                        {
                            LogUtil.Error("MainWindow", "Flashing LcdApi.BenginFlash fail");
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                this.tb_Content.Text = "Upload fail,please try again!";
                                this.btn_Close.Visibility = Visibility.Visible;
                            }));
                            if (_IsSilentInstall)
                            {
                                Environment.Exit(0);
                            }
                            return;
                        }
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.tb_Content.Text = "Upload finish and start to be flashed automatically,please wait for a while...";
                        }));
                        // The polling has no limit; it repeats every five seconds until the device
                        // connects again. bFlashSuccess means only that it reconnected, not that
                        // the version check passed.
                        var bFlashSuccess = false;
                        do
                        {
                            ThreadSleep.Sleep(5000);
                            foreach (var sSpilited in aSpliteds)
                            {
                                var vid = Convert.ToUInt32(sSpilited.Substring(sSpilited.IndexOf("VID_") + 4, 4), 16);
                                var pid = Convert.ToUInt32(sSpilited.Substring(sSpilited.IndexOf("PID_") + 4, 4), 16);
                                GDriverInfo driverInfo = new GDriverInfo(vid, pid, 0);
                                GDeviceInfo grGDevInfoTemp = new GDeviceInfo();
                                bSuccess = CoolerApi.Connect((int)vid, (int)pid, ref driverInfo, ref grGDevInfoTemp);
                                if (bSuccess)
                                {
                                    grGDevInfo = grGDevInfoTemp;
                                    bFlashSuccess = true;
                                    // Reads the version from the first LED id and prefixes it with
                                    // "F" so it can be compared with FWVer. String.Compare orders
                                    // the text, not the numbers. A result of 0 or less counts as
                                    // finished: e.g. FWVer "F1.9" against device "F1.9" gives 0.
                                    var sDeviceVersion = "F" + LedApi.GetDeviceFWVersion(MainWindow._LedIdList[0]);
                                    var nComp = String.Compare(sFWVersion, sDeviceVersion);
                                    if (nComp <= 0)
                                    {
                                        this.Dispatcher.Invoke(new Action(() =>
                                        {
                                            this.tb_Content.Text = "Flash finish!";
                                            this.btn_Close.Visibility = Visibility.Visible;
                                        }));
                                    }
                                    else
                                    {
                                        this.Dispatcher.Invoke(new Action(() =>
                                        {
                                            this.tb_Content.Text = "Flash fail,please try again!";
                                            this.btn_Close.Visibility = Visibility.Visible;
                                        }));
                                    }
                                    // Leaves the foreach, and bFlashSuccess then ends the do loop.
                                    // The next program is uploaded even after "Flash fail" was
                                    // shown.
                                    break;
                                }
                            }
                        } while (!bFlashSuccess);
                    }
                    // Reached after every program was processed. Without "-s" the window stays
                    // open and waits for Close.
                    if (_IsSilentInstall)
                    {
                        Environment.Exit(0);
                    }
                }).Start();

            }
            catch (Exception e)
            {
                // Only covers the code before the thread starts. Exceptions thrown on the
                // background thread do not reach this handler.
                LogUtil.Error("MainWindow", "Flashing fail:" + e.Message);
            }
        }

        private void DisposeResource()
        {
            try
            {
                // Each name is looked up as an embedded resource and written under the same name
                // in the base directory. File.Create overwrites any existing file.
                String[] aFiles = {"config.db","GP-AP1200PM_F1.9.PKG","GpLedLib.dll","GvDisplay.dll",
                    "GvIllumLib.dll","GvIntelI2C.dll","GvPeripheral.dll","GvUsbListener.dll","HidDriver.dll",
                    "HoltekDriver.dll","mfc110u.dll","msvcp110.dll","msvcr110.dll","Newtonsoft.Json.dll","SQLite.Interop.dll",
                    "System.Data.SQLite.dll"};
                for(var i=0;i< aFiles.Length;i++)
                {
                    // Because the try wraps the whole loop, an exception on one file skips all the
                    // files after it.
                    var resource = Application.GetResourceStream(new Uri("pack://application:,,,/Power_Firmware_Update;component/resource/" + aFiles[i]));
                    if (resource != null)
                    {
                        using (Stream stream = resource.Stream)
                        using (var fileStream = File.Create(AppDomain.CurrentDomain.BaseDirectory + aFiles[i]))
                        {
                            stream.CopyTo(fileStream);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogUtil.Error("MainWindow", "DisposeResource fail:" + e.Message);
            }
        }
    }
}
