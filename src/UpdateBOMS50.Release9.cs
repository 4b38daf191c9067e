/*
 * Upgrades the back-office database schema to version 9 through a chain of SQL statements run with
 * ConvertUtils.Utils.BO_RunQryNoResult and BO_RunQryWithResult. It creates the BOMYTTET and MSVID
 * tables with unique indexes, copies each technician code from BOERPMSUSR into that user's ACL
 * string in MSUSR, and for BackType "2" or "3" recreates the CLIZON column of MSCLI and STMSCLI as
 * VARCHAR(60). Each helper reports failure through the shared sErro string, which is checked after
 * every call and turned into an exception. The version number is written only after every earlier
 * step has succeeded.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace GarreTor
{
    partial class UpdateBOMS50
    {
        /// <summary>
        /// Returns true when every step succeeds. On failure it returns false, leaves the message
        /// in sErro and logs it.
        /// </summary>
        private static bool Release9(ref string sErro)
        {
            bool Success = false;
            string sqlStr = "";
            // Cleared first so that a leftover value from the caller is not read as a failure by
            // the first check.
            sErro = "";
            try
            {
                // Only BackType "2" and "3" get an extra ROWID column, written in T-SQL IDENTITY
                // form, that numbers rows from 1 upward. The other branch builds the same table
                // without it.
                if ((ConvertUtils.Utils.BackType == "2") || (ConvertUtils.Utils.BackType == "3")) {
                    sqlStr = "CREATE TABLE BOMYTTET (TETPAR VARCHAR(60), TETVAL VARCHAR(4000)" +
                                    ", TETACL VARCHAR(4000), TETST3 VARCHAR(1)" + 
                                    ", ROWID BIGINT NOT NULL IDENTITY (1, 1))";
                } else {
                    sqlStr = "CREATE TABLE BOMYTTET (TETPAR VARCHAR(60), TETVAL VARCHAR(4000)" +
                                    ", TETACL VARCHAR(4000), TETST3 VARCHAR(1))";
                }
                ConvertUtils.Utils.BO_RunQryNoResult(sqlStr, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "") { throw new Exception(sErro); }
                // A unique index on TETPAR, so a second row with the same TETPAR value is
                // rejected.
                sqlStr = "CREATE UNIQUE INDEX TET1 ON BOMYTTET (TETPAR)";
                ConvertUtils.Utils.BO_RunQryNoResult(sqlStr, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "") { throw new Exception(sErro); }
                if ((ConvertUtils.Utils.BackType == "2") || (ConvertUtils.Utils.BackType == "3")) {
                    sqlStr = "CREATE TABLE MSVID (VIDDTI VARCHAR(16), VIDHRI VARCHAR(12), VIDEXR VARCHAR(60)" +
                                    ", VIDTPD VARCHAR(20), VIDSER VARCHAR(20), VIDNDC BIGINT, VIDLI1 BIGINT, VIDLI2 BIGINT" +
                                    ", VIDDTA VARCHAR(16), VIDHOR VARCHAR(12), VIDDT1 VARCHAR(2000), VIDDT2 VARCHAR(2000), VIDDT3 VARCHAR(2000)" +
                                    ", VIDDT4 VARCHAR(2000), VIDDT5 VARCHAR(2000), VIDGP1 VARCHAR(60), VIDGP2 VARCHAR(60), VIDGP3 VARCHAR(60)" +
                                    ", VIDGPT VARCHAR(1), VIDGTS VARCHAR(28), VIDACL VARCHAR(4000), VIDST3 VARCHAR(1), VIDTER INT" +
                                    ", ROWID BIGINT NOT NULL IDENTITY (1, 1))";
                } else {
                    sqlStr = "CREATE TABLE MSVID (VIDDTI VARCHAR(16), VIDHRI VARCHAR(12), VIDEXR VARCHAR(60)" +
                                    ", VIDTPD VARCHAR(20), VIDSER VARCHAR(20), VIDNDC BIGINT, VIDLI1 BIGINT, VIDLI2 BIGINT" +
                                    ", VIDDTA VARCHAR(16), VIDHOR VARCHAR(12), VIDDT1 VARCHAR(2000), VIDDT2 VARCHAR(2000), VIDDT3 VARCHAR(2000)" +
                                    ", VIDDT4 VARCHAR(2000), VIDDT5 VARCHAR(2000), VIDGP1 VARCHAR(60), VIDGP2 VARCHAR(60), VIDGP3 VARCHAR(60)" +
                                    ", VIDGPT VARCHAR(1), VIDGTS VARCHAR(28), VIDACL VARCHAR(4000), VIDST3 VARCHAR(1), VIDTER INT)";
                }
                ConvertUtils.Utils.BO_RunQryNoResult(sqlStr, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "") { throw new Exception(sErro); }
                // The uniqueness key spans nine columns. Two rows may share eight of them as long
                // as at least one differs.
                sqlStr = "CREATE UNIQUE INDEX VID1 ON MSVID (VIDDTI, VIDHRI, VIDEXR, VIDTPD, VIDSER, VIDNDC, VIDLI1, VIDLI2, VIDTER)";
                ConvertUtils.Utils.BO_RunQryNoResult(sqlStr, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "") { throw new Exception(sErro); }
                // Picks only users with a non-empty USRTecnico. Column 0 is the user code and
                // column 1 is the technician value used below.
                sqlStr = "SELECT USRUSR, USRTecnico FROM BOERPMSUSR WHERE USRTecnico <> '' ORDER BY USRUSR";
                DataTable tb = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, sqlStr, ref sErro);
                if (sErro != "") { throw new Exception(sErro); }
                string sTecnico, sAcl;
                foreach(DataRow row in tb.Select()) {
                    sTecnico = row[1].ToString();
                    sqlStr = "SELECT USRACL FROM MSUSR WHERE USRUSR = " + MSSDUtils.cStrings.sysQuotedStr(row[0].ToString());
                    DataTable tbu = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, sqlStr, ref sErro);
                    if (sErro != "") { throw new Exception(sErro); }
                    // Users found in BOERPMSUSR but absent from MSUSR are skipped without error.
                    if ((tbu != null) && (tbu.Rows.Count > 0) ) {
                        sAcl = tbu.Rows[0][0].ToString();
                        // Passes position 17 and the ACL separator to sysSetString to place the
                        // technician value into the existing ACL string. The result is then
                        // written back for the same user.
                        sAcl = MSSDUtils.cStrings.sysSetString(sAcl, 17, ConvertUtils.Utils.sMSSSEPACL.ToString(), sTecnico);
                        sqlStr = "UPDATE MSUSR SET USRACL = " + MSSDUtils.cStrings.sysQuotedStr(sAcl) + " WHERE USRUSR = " + MSSDUtils.cStrings.sysQuotedStr(row[0].ToString());
                        ConvertUtils.Utils.BO_RunQryNoResult(sqlStr, ConvertUtils.Utils.BO_Database, ref sErro);
                        if (sErro != "") { throw new Exception(sErro); }
                    }
                }
                // Changes the column type while keeping its data. The order is add new column,
                // copy values, drop old column, rename new column. Dropping before copying would
                // lose the existing values.
                if ((ConvertUtils.Utils.BackType == "2") || (ConvertUtils.Utils.BackType == "3")) {
                    sqlStr = "ALTER TABLE MSCLI ADD CLIZON_NEW VARCHAR(60)";
                    ConvertUtils.Utils.BO_RunQryNoResult(sqlStr, ConvertUtils.Utils.BO_Database, ref sErro);
                    if (sErro != "") { throw new Exception(sErro); }
                    sqlStr = "UPDATE MSCLI SET CLIZON_NEW = CLIZON";
                    ConvertUtils.Utils.BO_RunQryNoResult(sqlStr, ConvertUtils.Utils.BO_Database, ref sErro);
                    if (sErro != "") { throw new Exception(sErro); }
                    sqlStr = "ALTER TABLE MSCLI DROP COLUMN CLIZON";
                    ConvertUtils.Utils.BO_RunQryNoResult(sqlStr, ConvertUtils.Utils.BO_Database, ref sErro);
                    if (sErro != "") { throw new Exception(sErro); }
                    // sp_rename is a SQL Server procedure, so this step only runs inside the
                    // BackType "2"/"3" branch.
                    sqlStr = "EXEC sp_rename 'MSCLI.CLIZON_NEW', 'CLIZON', 'COLUMN'";
                    ConvertUtils.Utils.BO_RunQryNoResult(sqlStr, ConvertUtils.Utils.BO_Database, ref sErro);
                    if (sErro != "") { throw new Exception(sErro); }
                    sqlStr = "ALTER TABLE STMSCLI ADD CLIZON_NEW VARCHAR(60)";
                    ConvertUtils.Utils.BO_RunQryNoResult(sqlStr, ConvertUtils.Utils.BO_Database, ref sErro);
                    if (sErro != "") { throw new Exception(sErro); }
                    sqlStr = "UPDATE STMSCLI SET CLIZON_NEW = CLIZON";
                    ConvertUtils.Utils.BO_RunQryNoResult(sqlStr, ConvertUtils.Utils.BO_Database, ref sErro);
                    if (sErro != "") { throw new Exception(sErro); }
                    sqlStr = "ALTER TABLE STMSCLI DROP COLUMN CLIZON";
                    ConvertUtils.Utils.BO_RunQryNoResult(sqlStr, ConvertUtils.Utils.BO_Database, ref sErro);
                    if (sErro != "") { throw new Exception(sErro); }
                    sqlStr = "EXEC sp_rename 'STMSCLI.CLIZON_NEW', 'CLIZON', 'COLUMN'";
                    ConvertUtils.Utils.BO_RunQryNoResult(sqlStr, ConvertUtils.Utils.BO_Database, ref sErro);
                    if (sErro != "") { throw new Exception(sErro); }
                }
                // Runs last, so the stored version becomes '9' only when every earlier statement
                // has succeeded.
                sqlStr = "UPDATE BOMSCFG SET CFGVAL = '9' WHERE CFGPAR = 'DATABASEVERSION'";
                ConvertUtils.Utils.BO_RunQryNoResult(sqlStr, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "") { throw new Exception(sErro); }
                Success = true;
            }
            catch (Exception ex)
            {
                sErro = ex.Message;
                // An exception can carry an empty message. A fixed text is used then, so on
                // failure the caller always receives a non-empty sErro.
                if (sErro == "")
                {
                    sErro = "Erro desconhecido a atualizar a base de dados do backoffice";
                }
                ConvertUtils.Utils.pWriteLogError(sErro);
            }
            return Success;
        }
    }
}
