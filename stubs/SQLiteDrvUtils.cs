// Stand-in for the maker's SQLiteDrvUtils driver, which can't be had here: a small driver over
// Microsoft.Data.Sqlite with only the members that this program calls.
using System;
using System.Data;
using Microsoft.Data.Sqlite;

namespace SQLiteDrvUtils
{
    public class cSQLiteDrv
    {
        private SqliteConnection oConnection = null;
        private string sLastError = "";

        public bool bConnected
        {
            get { return oConnection != null; }
        }

        // Opens the database file read-only; false, with the error kept, when it can't.
        public bool OpenDatabase(string sFile)
        {
            try
            {
                SqliteConnection oNew = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = sFile, Mode = SqliteOpenMode.ReadOnly }.ToString());
                oNew.Open();
                oConnection = oNew;
                return true;
            }
            catch (Exception ex)
            {
                sLastError = ex.Message;
                return false;
            }
        }

        // Runs the query into oTable; false, with the error kept, when it fails.
        public bool ExecuteQuery(string sSQL, ref DataTable oTable)
        {
            try
            {
                using (SqliteCommand oCommand = new SqliteCommand(sSQL, oConnection))
                using (SqliteDataReader oReader = oCommand.ExecuteReader())
                {
                    oTable = new DataTable();
                    oTable.Load(oReader);
                }
                return true;
            }
            catch (Exception ex)
            {
                sLastError = ex.Message;
                return false;
            }
        }

        public void CloseDatabase()
        {
            if (oConnection != null)
                oConnection.Dispose();
            oConnection = null;
        }

        public string GetErrorMsg()
        {
            return sLastError;
        }
    }
}
