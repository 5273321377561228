/*
 * Blocks the calling thread for at least the given number of milliseconds, timed by a Stopwatch.
 * If Thread.Sleep wakes early, the loop sleeps again for whatever time remains. An input of zero
 * or less returns at once.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace Power_Firmware_Update.Common
{
    public class ThreadSleep
    {
        /// <summary>
        /// Sleeps the specified milliseconds.
        /// </summary>
        /// <param name="milliseconds">The milliseconds.</param>
        public static void Sleep(int milliseconds)
        {
            try
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();
                while (sw.ElapsedMilliseconds < milliseconds)
                {
                    // Clamped at zero because the elapsed time can pass the target between the
                    // loop test and this line.
                    int timeout = milliseconds - (int)sw.ElapsedMilliseconds;
                    Thread.Sleep(timeout >= 0 ? timeout : 0);
                }

                sw.Stop();
            }
            catch (Exception e)
            {
                LogUtil.Error("ucVga.SleepUtil", "Sleep fail:" + e.Message);
            }
        }
    }
}
