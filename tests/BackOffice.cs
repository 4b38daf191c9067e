using System;
using System.Data;
using System.IO;
using ConvertUtils;
using Microsoft.Data.Sqlite;
using MSSDUtils;
using Xunit;

// Utils holds the settings and the connection in static fields, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarreTor.Tests
{
    /// <summary>
    /// A folder with MSSBO.INI and a small local back office, MSS_Database.sdf, holding the MS*
    /// tables with only the columns that the upgrade reads or writes.
    /// </summary>
    static class BackOffice
    {
        const string sSchema = @"
            CREATE TABLE MSTPD (TPDCOD, TPDDSC, TPDDAD, TPDTSF, TPDACL, TPDEDV, TPDTIP, TPDTER INT);
            CREATE TABLE MSTER (TERPAR, TERVAL, TERACL, TERST3, TERTER INT, TERDSC, TERGRP, TERST1, TERST2);
            CREATE TABLE MSUSR (USRUSR, USRACL, USRVND);
            CREATE TABLE MSDCC (DCCTPD, DCCST3);
            CREATE TABLE MSVIS (VISACL, VISDTI, VISHRI, VISDTF, VISHRF);
            CREATE TABLE MSOBJ (OBJDTI, OBJDTF, OBJDSC, OBJVOB, OBJVAT, OBJACL, OBJST3, OBJTER INT);
            CREATE TABLE MSOBF (OBFDTI, OBFDTF, OBFFAM, OBFVOB, OBFVAT, OBFACL, OBFST3, OBFTER INT);
            CREATE TABLE MSOLR (OLRCOD, OLRDSC, OLRSQL, OLRODB, OLRUSR, OLRPWD, OLRTIP, OLRACL, OLRST3, OLRTER INT);
            CREATE TABLE MSTLC (TLCNUM INT, TLCDSC, TLCCDX);
            CREATE TABLE BOMSGRU (GRUGRU);
            INSERT INTO MSTPD VALUES ('ENC', 'Nota de Encomenda', 'S', '', char(7) || 'X' || char(7) || 'Y', 'N', 'A', 1),
                                     ('ORC', 'Orçamento', 'S', 'DC', '', 'N', 'P', 1),
                                     ('VD', 'Venda', 'S', 'DC', '', 'N', 'R', 0);
            INSERT INTO MSTER VALUES ('MSTPD ' || char(7) || 'FT' || char(7) || 'IVI', 'S', '', '', 1, '', '', '', ''),
                                     ('DASH_ODBC', 'SRV1', '', '', 1, '', '', '', ''),
                                     ('DASH_USR', 'u1', '', '', 1, '', '', '', ''),
                                     ('LANG', 'PT', '', '', 2, '', '', '', '');
            INSERT INTO MSUSR VALUES ('ana', '', 'V1');
            INSERT INTO MSVIS VALUES ('AG1' || char(7) || 'x', '20260101', '0900', '20260101', '1000');
            INSERT INTO MSOBJ VALUES ('20260101', '20261231', 'Ano', 10, 0, 'V1' || char(7) || 'x', '', 1),
                                     ('20260101', '20261231', 'Ano', 20, 0, 'V2', '', 1);
            INSERT INTO MSOBF VALUES ('20260101', '20261231', 'F1', 5, 0, '', '', 1);
            INSERT INTO MSOLR VALUES ('OLR1', 'Stock', 'SELECT 1', 'ODB1', 'u', 'p', '1', '', '', 1);
            INSERT INTO MSTLC VALUES (5, 'Lista C', 'C');";

        /// <summary>A new folder whose INI has this DB_Type, and the back office beside it.</summary>
        public static string Create(string sDBType = "1", string sExtraSQL = "")
        {
            string sFolder = Path.Combine(Path.GetTempPath(), "garretor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sFolder);
            File.WriteAllText(Path.Combine(sFolder, "MSSBO.INI"), "[Config]\r\nDB_Type=" + sDBType + "\r\n[Company]\r\nName=O'Neil Lda\r\n");
            using (SqliteConnection oDB = new SqliteConnection("Data Source=" + Path.Combine(sFolder, "MSS_Database.sdf") + ";Pooling=False"))
            {
                oDB.Open();
                SqliteCommand oCommand = oDB.CreateCommand();
                oCommand.CommandText = sSchema + sExtraSQL;
                oCommand.ExecuteNonQuery();
            }
            return sFolder;
        }

        /// <summary>
        /// What the start window does: IniPath, BackType from the INI, the back office opened, and its
        /// stored version read (0 when BOMSCFG is missing).
        /// </summary>
        public static int Start(string sFolder)
        {
            string sErro = "";
            Utils.IniPath = sFolder;
            Utils.BackType = cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Config", "DB_Type");
            Assert.True(Utils.BO_Connect(ref sErro), sErro);
            return cConversions.sysStringToInt(Value("SELECT CFGVAL FROM BOMSCFG WHERE CFGPAR = 'DATABASEVERSION'"));
        }

        /// <summary>The first column of the first row, "" when there is none.</summary>
        public static string Value(string sSQL)
        {
            string sErro = "";
            DataTable oDT = Utils.BO_RunQryWithResult(Utils.BO_Database, sSQL, ref sErro);
            return oDT != null && oDT.Rows.Count > 0 ? oDT.Rows[0][0].ToString() : "";
        }

        public static string[] Fields(string sSQL)
        {
            return Value(sSQL).Split(cStrings.sMSSSEPACL);
        }
    }
}
