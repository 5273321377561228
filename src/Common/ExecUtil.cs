using System;
using System.Diagnostics;
using System.IO;

namespace Power_Firmware_Update.Common
{
    /// <summary>
    /// Class ExecUtil.
    /// </summary>
    public class ExecUtil
    {
        /// <summary>
        /// Actions the specified s application path.
        /// </summary>
        /// <param name="sAppPath">The s application path.</param>
        /// <param name="sParameters">The s parameters.</param>
        /// <param name="bCreateNoWindow">if set to <c>true</c> [b create no window].</param>
        /// <param name="bUseShellExecute">if set to <c>true</c> [b use shell execute].</param>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        public static bool Action(String sAppPath, String sParameters,
                    bool bCreateNoWindow = false, bool bUseShellExecute = false)
        {
            // Blocks until the process exits. True means only that it started and exited; the exit
            // code is not read.
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = bCreateNoWindow,//不显示dos命令行窗口
                    UseShellExecute = bUseShellExecute,//是否指定操作系统外壳进程启动程序
                    FileName = sAppPath
                };
                //重定向输入 输出流
                if (bUseShellExecute)
                {
                    // Redirection works only with UseShellExecute false. With shell execute,
                    // Process.Start throws if it is set.
                    startInfo.RedirectStandardOutput = false;
                    startInfo.RedirectStandardError = false;
                }
                else
                {
                    startInfo.RedirectStandardOutput = true;
                    startInfo.RedirectStandardError = true;
                }
                if (!string.IsNullOrEmpty(sParameters))
                {
                    startInfo.Arguments = sParameters;
                }
                // Verb is used only when UseShellExecute is true; with the default false, "runas"
                // has no effect.
                startInfo.Verb = "runas";
                Process p = Process.Start(startInfo);
                if (!bUseShellExecute)
                {
                    p.BeginOutputReadLine();
                    p.BeginErrorReadLine();
                }
                p.WaitForExit();
                p.Close();
                return true;
            }
            catch (Exception e)
            {
                LogUtil.Error("ExecUtil", "Action fail:" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Actions the with no wait.
        /// </summary>
        /// <param name="sAppPath">The s application path.</param>
        /// <param name="sParameters">The s parameters.</param>
        /// <param name="bCreateNoWindow">if set to <c>true</c> [b create no window].</param>
        /// <param name="bUseShellExecute">if set to <c>true</c> [b use shell execute].</param>
        public static void ActionWithNoWait(String sAppPath, String sParameters,
                    bool bCreateNoWindow = false, bool bUseShellExecute = false)
        {
            // Returns as soon as the process has started. It is not waited for; its output is read
            // and dropped, and it is closed when it exits. A failure is only logged.
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = bCreateNoWindow,//不显示dos命令行窗口
                    UseShellExecute = bUseShellExecute,//是否指定操作系统外壳进程启动程序
                    FileName = sAppPath
                };
                //重定向输入 输出流
                if (bUseShellExecute)
                {
                    startInfo.RedirectStandardOutput = false;
                    startInfo.RedirectStandardError = false;
                }
                else
                {
                    startInfo.RedirectStandardOutput = true;
                    startInfo.RedirectStandardError = true;
                }
                if (!string.IsNullOrEmpty(sParameters))
                {
                    startInfo.Arguments = sParameters;
                }
                startInfo.Verb = "runas";
                Process p = Process.Start(startInfo);
                if (!bUseShellExecute)
                {
                    p.BeginOutputReadLine();
                    p.BeginErrorReadLine();
                }
                p.EnableRaisingEvents = true;
                p.Exited += (sender, args) => p.Close();
            }
            catch (Exception e)
            {
                LogUtil.Error("ExecUtil", "ActionWithNoNeedWait fail:" + e.Message);
            }
        }

        /// <summary>
        /// Kills the name of the process by.
        /// </summary>
        /// <param name="processName">Name of the process.</param>
        public static void KillProcessByName(String processName)
        {
            // Compared exactly with ProcessName, which carries no ".exe" extension. Every match is
            // closed and killed. A match that cannot be killed is silently skipped.
            try
            {
                Process[] myproc = Process.GetProcesses();
                foreach (Process item in myproc)
                {
                    if (item.ProcessName == processName)
                    {
                        try
                        {
                            item.CloseMainWindow();
                            item.Kill();
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Actions the with return.
        /// </summary>
        /// <param name="sAppPath">The s application path.</param>
        /// <param name="sParameters">The s parameters.</param>
        /// <param name="bCreateNoWindow">if set to <c>true</c> [b create no window].</param>
        /// <param name="bUseShellExecute">if set to <c>true</c> [b use shell execute].</param>
        /// <returns>System.String.</returns>
        public static string ActionWithReturn(String sAppPath, String sParameters,
                    bool bCreateNoWindow = false, bool bUseShellExecute = false)
        {
            // Returns stdout only when it is non-empty and stderr is empty, "" otherwise, and null
            // if starting or reading throws. Requires UseShellExecute false, since StandardOutput
            // throws otherwise.
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = bCreateNoWindow,//不显示dos命令行窗口
                    UseShellExecute = bUseShellExecute,//是否指定操作系统外壳进程启动程序
                    FileName = sAppPath
                };
                //重定向输入 输出流
                if (bUseShellExecute)
                {
                    startInfo.RedirectStandardOutput = false;
                    startInfo.RedirectStandardError = false;
                }
                else
                {
                    startInfo.RedirectStandardOutput = true;
                    startInfo.RedirectStandardError = true;
                }
                if (!string.IsNullOrEmpty(sParameters))
                {
                    startInfo.Arguments = sParameters;
                }
                startInfo.Verb = "runas";
                Process p = Process.Start(startInfo);
                StreamReader oReader = p.StandardOutput;
                StreamReader oError = p.StandardError;
                // Both streams are read while the process runs; this polls once a second until exit.
                var tResult = oReader.ReadToEndAsync();
                var tError = oError.ReadToEndAsync();
                while (!p.HasExited)
                {
                    System.Threading.Thread.Sleep(1000);
                }
                var sResult = tResult.Result;
                var sError = tError.Result;
                p.Close();
                return (!String.IsNullOrEmpty(sResult) && String.IsNullOrEmpty(sError)) ? sResult : "";
            }
            catch (Exception e)
            {
                LogUtil.Error("ExecUtil", "ActionWithReturn fail:" + e.Message);
                return null;
            }
        }
    }
}
