using System;
using System.IO;

namespace Power_Firmware_Update.Common
{
    /// <summary>
    /// Class LogUtil.
    /// </summary>
    public class LogUtil
    {
        /// <summary>
        /// Appends one timestamped line to log.txt in the application folder. It never throws.
        /// </summary>
        /// <param name="sModule">The s module.</param>
        /// <param name="sMessage">The s message.</param>
        public static void Error(String sModule, String sMessage)
        {
            try
            {
                File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + "log.txt",
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + sModule + "] " + sMessage + Environment.NewLine);
            }
            catch
            {
            }
        }
    }
}
