using System;
using System.Data.SQLite;

namespace Power_Firmware_Update.Common
{
    /// <summary>
    /// Table and column names are joined straight into the SQL text, so they must be plain
    /// identifiers supplied by the program. Only FillTable's value is bound as a parameter.
    /// </summary>
    public class SqliteUtil
    {
        /// <summary>
        /// Creates the new database.
        /// </summary>
        /// <param name="sDataBaseName">Name of the s data base.</param>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        public static bool CreateNewDatabase(string sDataBaseName)
        {
            try
            {
                // ".db" is appended, e.g. "config" becomes config.db.
                SQLiteConnection.CreateFile(sDataBaseName + ".db");
            }
            catch (Exception e)
            {
                LogUtil.Error("SqliteUtil", "CreateNewDatabase fail:" + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Connects to database.
        /// </summary>
        /// <param name="sDataBaseName">Name of the s data base.</param>
        /// <param name="m_dbConnection">The m database connection.</param>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        public static bool ConnectToDatabase(string sDataBaseName, out SQLiteConnection m_dbConnection)
        {
            try
            {

                // A relative Data Source resolves against the current directory, which is why
                // MainWindow passes a path under BaseDirectory. Version=3 selects the SQLite 3
                // format.
                m_dbConnection = new SQLiteConnection("Data Source=" + sDataBaseName + ".db;Version=3;");
                m_dbConnection.Open();

            }
            catch (Exception e)
            {
                LogUtil.Error("SqliteUtil", "ConnectToDatabase fail:" + e.Message);
                // On failure the out value is null, so callers must check the returned bool before
                // using it.
                m_dbConnection = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Closes the database.
        /// </summary>
        /// <param name="m_dbConnection">The m database connection.</param>
        public static void CloseDatabase(SQLiteConnection m_dbConnection)
        {
            try
            {
                // A null connection throws here; the exception is caught and only logged.
                m_dbConnection.Close();
            }
            catch (Exception e)
            {
                LogUtil.Error("SqliteUtil", "CloseDatabase fail:" + e.Message);
            }
        }

        /// <summary>
        /// Creates the table.
        /// </summary>
        /// <param name="m_dbConnection">The m database connection.</param>
        /// <param name="sTableName">Name of the s table.</param>
        /// <param name="sColumnInfo">The s column information.</param>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        public static bool CreateTable(SQLiteConnection m_dbConnection, string sTableName, string sColumnInfo)
        {
            try
            {
                // "if not exists" makes a repeated call with the same name a successful no-op.
                string sql = "create table if not exists " + sTableName + " (" + sColumnInfo + ")";
                SQLiteCommand command = new SQLiteCommand(sql, m_dbConnection);
                command.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                LogUtil.Error("SqliteUtil", "CreateTable fail:" + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills the table.
        /// </summary>
        /// <param name="m_dbConnection">The m database connection.</param>
        /// <param name="sTableName">Name of the s table.</param>
        /// <param name="sColumnName">Name of the s column.</param>
        /// <param name="sInfoText">The s information text.</param>
        public static void FillTable(SQLiteConnection m_dbConnection, string sTableName, string sColumnName, string sInfoText)
        {
            try
            {
                // Inserts one row per call. Failures are only logged and the caller gets no
                // result.
                string sql = "insert into " + sTableName + " (" + sColumnName + ") values (@info)";
                var command = new SQLiteCommand(sql, m_dbConnection);
                command.Parameters.AddWithValue("@info", sInfoText);
                command.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                LogUtil.Error("SqliteUtil", "FillTable fail:" + e.Message);
            }
        }

        /// <summary>
        /// Reads the information.
        /// </summary>
        /// <param name="m_dbConnection">The m database connection.</param>
        /// <param name="sTableName">Name of the s table.</param>
        /// <param name="sColumnName">Name of the s column.</param>
        /// <returns>String.</returns>
        public static string ReadInfo(SQLiteConnection m_dbConnection, string sTableName, string sColumnName)
        {
            try
            {
                // Reads every row but keeps only the last row's column. No rows, a missing column
                // or any error all give "".
                string sql = "select * from " + sTableName;
                using (SQLiteCommand cmd = new SQLiteCommand(sql, m_dbConnection))
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    string strInfo = "";
                    while (reader.Read())
                    {
                        strInfo = reader[sColumnName].ToString();
                    }
                    return strInfo;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error("SqliteUtil", "ReadInfo fail:" + e.Message);
                return "";
            }
        }
    }
}
