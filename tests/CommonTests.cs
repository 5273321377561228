/*
 * Exercises the Common helpers against the real file system and shell: the SQLite config store,
 * process launching through ExecUtil and the log file. Each test builds unique temporary names, so
 * repeated runs do not collide.
 */
using Power_Firmware_Update.Common;
using System;
using System.Data.SQLite;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Power_Firmware_Update.Tests
{
    public class CommonTests
    {
        [Fact]
        public void ConfigDatabaseGivesTheLastRowAndEmptyOnErrors()
        {
            // The database file ends up as sPath plus ".db", which is the name deleted at the end.
            var sPath = Path.Combine(Path.GetTempPath(), "pfu_" + Guid.NewGuid().ToString("N"));
            Assert.True(SqliteUtil.CreateNewDatabase(sPath));
            Assert.True(SqliteUtil.ConnectToDatabase(sPath, out SQLiteConnection conn));
            Assert.True(SqliteUtil.CreateTable(conn, "config", "info text"));
            SqliteUtil.FillTable(conn, "config", "info", "first");
            SqliteUtil.FillTable(conn, "config", "info", "second");
            // Two rows were inserted and ReadInfo must hand back the later one; a table that does
            // not exist gives an empty string rather than an exception.
            Assert.Equal("second", SqliteUtil.ReadInfo(conn, "config", "info"));
            Assert.Equal("", SqliteUtil.ReadInfo(conn, "missing", "info"));
            SqliteUtil.CloseDatabase(conn);
            File.Delete(sPath + ".db");

            // The directory under sPath does not exist, so connecting fails and conn is left null.
            Assert.False(SqliteUtil.ConnectToDatabase(Path.Combine(sPath, "no", "config"), out conn));
            Assert.Null(conn);
        }

        [Fact]
        public void ExecUtilRunsAProgramAndFailsOnAMissingOne()
        {
            // The result is the program's standard output, trailing newline included.
            Assert.Equal("hello\n", ExecUtil.ActionWithReturn("echo", "hello"));
            Assert.False(ExecUtil.Action("pfu-no-such-program", ""));
        }

        [Fact]
        public async Task ExecUtilDoesNotHangOnOutputLargerThanThePipe()
        {
            var sDone = Path.Combine(Path.GetTempPath(), "pfu_" + Guid.NewGuid().ToString("N"));
            // Each printf writes 200000 zeros, first to stdout and then to stderr; touch runs only
            // after both, so the file shows the shell got through all of its output.
            var sChatty = "-c \"printf '%0200000d' 0; printf '%0200000d' 0 >&2; touch " + sDone + "\"";
            var waitLimit = TimeSpan.FromSeconds(10);
            Assert.True(await Task.Run(() => ExecUtil.Action("sh", sChatty)).WaitAsync(waitLimit));
            File.Delete(sDone);

            ExecUtil.ActionWithNoWait("sh", sChatty);
            // Up to 100 polls of 100 ms, the same 10 seconds allowed above.
            for (int i = 0; i < 100 && !File.Exists(sDone); i++)
            {
                await Task.Delay(100);
            }
            Assert.True(File.Exists(sDone));
            File.Delete(sDone);

            var sReturn = await Task.Run(() => ExecUtil.ActionWithReturn("sh", "-c \"printf '%0200000d' 0\"")).WaitAsync(waitLimit);
            Assert.Equal(200000, sReturn.Length);
        }

        [Fact]
        public void LogUtilLeavesItsLine()
        {
            var sMessage = "message " + Guid.NewGuid();
            LogUtil.Error("CommonTests", sMessage);
            Assert.Contains("[CommonTests] " + sMessage, File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "log.txt"));
        }
    }
}
