using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.IO;
using Microsoft.Data.Sqlite;
using MSSDUtils;
using SQLiteDrvUtils;

namespace ConvertUtils
{
    /// <summary>
    /// The settings and the back-office connection that the upgrade runs on, with the query,
    /// transaction and log helpers that it calls.
    /// </summary>
    public static class Utils
    {
        // Folder of MSSBO.INI, and [Config] DB_Type: "2" or "3" is SQL Server, any other value
        // the local SQLite back office.
        public static string IniPath = "";
        public static string BackType = "";
        public const char sMSSSEPACL = cStrings.sMSSSEPACL;

        // The open back office, and the transaction that the queries run in while one is open.
        public static DbConnection BO_Database = null;
        private static DbTransaction oTransaction = null;

        // The SQLite reference database whose index definitions are replayed on SQL Server.
        public static cSQLiteDrv BaseBO_Database = new cSQLiteDrv();

        /// <summary>
        /// Opens BO_Database from MSSBO.INI as BackType says: "2" through the ODBC data source
        /// ODBC_Name, "3" on the SQL Server ODBC_Name, otherwise the file MSS_Database.sdf beside
        /// the INI. Returns false with the message in sErro when it can't.
        /// </summary>
        public static bool BO_Connect(ref string sErro)
        {
            string sIni = IniPath + @"\MSSBO.INI";
            string sServer = cIniFile.sysIniReadValue(sIni, "Config", "ODBC_Name");
            string sDBName = cIniFile.sysIniReadValue(sIni, "Config", "ODBC_DB_Name");
            string sUser = cIniFile.sysIniReadValue(sIni, "Config", "ODBC_User");
            string sPassword = cIniFile.sysIniReadValue(sIni, "Config", "ODBC_Pass");
            sErro = "";
            try
            {
                if (BackType == "2")
                {
                    BO_Database = new OdbcConnection(new OdbcConnectionStringBuilder { Dsn = sServer, ["Database"] = sDBName, ["Uid"] = sUser, ["Pwd"] = sPassword }.ConnectionString);
                }
                else if (BackType == "3")
                {
                    BO_Database = new SqlConnection(new SqlConnectionStringBuilder { DataSource = sServer, InitialCatalog = sDBName, UserID = sUser, Password = sPassword }.ConnectionString);
                }
                else
                {
                    SqliteConnection oSQLite = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Path.Combine(IniPath, "MSS_Database.sdf"), Mode = SqliteOpenMode.ReadWrite }.ToString());
                    // The SQLite statements call ExtractString with the rank counted from 0.
                    oSQLite.CreateFunction("ExtractString", (string sText, long iRank, long iSep) => cStrings.sysExtractString(sText, (int)iRank + 1, (char)iSep));
                    BO_Database = oSQLite;
                }
                BO_Database.Open();
                return true;
            }
            catch (Exception ex)
            {
                sErro = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Opens BaseBO_Database on the local back-office file beside the INI, read-only.
        /// </summary>
        public static bool BaseBO_Connect(ref string sErro)
        {
            sErro = "";
            if (!BaseBO_Database.OpenDatabase(Path.Combine(IniPath, "MSS_Database.sdf")))
                sErro = BaseBO_Database.GetErrorMsg();
            return sErro == "";
        }

        public static void BO_RunQryNoResult(string sSQL, DbConnection oDB, ref string sErro)
        {
            sErro = "";
            try
            {
                using (DbCommand oCommand = BO_Command(oDB, sSQL))
                    oCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                sErro = ex.Message;
            }
        }

        /// <summary>
        /// The rows of the query, each column as it was read; null with the message in sErro when
        /// the query fails.
        /// </summary>
        public static DataTable BO_RunQryWithResult(DbConnection oDB, string sSQL, ref string sErro)
        {
            sErro = "";
            try
            {
                using (DbCommand oCommand = BO_Command(oDB, sSQL))
                using (DbDataReader oReader = oCommand.ExecuteReader())
                {
                    DataTable oTable = new DataTable();
                    for (int i = 0; i < oReader.FieldCount; i++)
                        oTable.Columns.Add(oReader.GetName(i), typeof(object));
                    object[] aValues = new object[oReader.FieldCount];
                    while (oReader.Read())
                    {
                        oReader.GetValues(aValues);
                        oTable.Rows.Add(aValues);
                    }
                    return oTable;
                }
            }
            catch (Exception ex)
            {
                sErro = ex.Message;
                return null;
            }
        }

        private static DbCommand BO_Command(DbConnection oDB, string sSQL)
        {
            DbCommand oCommand = oDB.CreateCommand();
            oCommand.CommandText = sSQL;
            oCommand.Transaction = oTransaction;
            return oCommand;
        }

        // The transaction helpers set sErro only when they fail, so a message already there stays.
        public static void BO_BeginTransaction(DbConnection oDB, ref string sErro)
        {
            try
            {
                oTransaction = oDB.BeginTransaction();
            }
            catch (Exception ex)
            {
                sErro = ex.Message;
            }
        }

        public static void BO_Commit(DbConnection oDB, ref string sErro)
        {
            try
            {
                oTransaction.Commit();
                oTransaction = null;
            }
            catch (Exception ex)
            {
                // The transaction stays for the rollback that follows.
                sErro = ex.Message;
            }
        }

        public static void BO_Rollback(DbConnection oDB, ref string sErro)
        {
            try
            {
                oTransaction.Rollback();
            }
            catch (Exception ex)
            {
                sErro = ex.Message;
            }
            oTransaction = null;
        }

        // Appends a dated line to MSSBO.log beside MSSBO.INI.
        public static void pWriteLogError(string sText)
        {
            File.AppendAllText(Path.Combine(IniPath, "MSSBO.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + sText + Environment.NewLine);
        }
    }
}
