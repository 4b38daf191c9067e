/*
 * Upgrade steps for the backoffice database, run through Utils helpers that execute SQL on
 * BO_Database and report failure by setting a ref error string. Every step checks that string
 * after each statement and turns a non-empty value into an exception, so the first failing
 * statement stops the method, the message is logged by Utils.pWriteLogError and the method returns
 * false. Release8 adds and fills a client column, recreates the split triggers through
 * Release7_CheckIntegrity(8) on backends of type "2" or "3", writes per-terminal visit document
 * lists into MSTER and then sets the stored version to 8. Release7_InsertDefaults seeds the action
 * and menu tables. Release7_NormalizeIntFields also reads index definitions from a second
 * connection, BaseBO_Database, which it opens and closes itself.
 */
using System;
using System.Linq;
using ConvertUtils;
using System.Data;
using SQLiteDrvUtils;
using MSSDUtils;

namespace GarreTor
{
    partial class UpdateBOMS50
    {
        /// <summary>
        /// Runs three passes over the columns. The first widens int and smallint to BIGINT except
        /// names ending in TER. The second narrows bigint columns ending in TER to INT. The third
        /// turns ntext into VARCHAR(MAX). Each pass drops, alters and then recreates the indexes,
        /// and each altered column keeps its NULL or NOT NULL.
        /// </summary>
        public static Boolean Release7_NormalizeIntFields()
        {
            // Stays false unless all three passes reach the end of the try block.
            Boolean bRetVal = false;
            string sQuery = "", sErro = "";
            // oResTable holds the candidate columns of the current pass, oTmpResTable holds the
            // primary key lookup for one table, and oIndexTable, filled by ref, holds the index
            // names and CREATE statements that mention the column.
            System.Data.DataTable oResTable = null;
            System.Data.DataTable oTmpResTable = null;
            System.Data.DataTable oIndexTable = null;
            try
            {
                // Turns is_nullable into 1 or 0 so that each ALTER below can state the column's
                // current nullability explicitly.
                sQuery = "SELECT c.table_name, c.column_name, "
                       + "CASE WHEN c.is_nullable = 'YES' THEN 1 ELSE 0 END AS is_nullable "
                       + "FROM INFORMATION_SCHEMA.COLUMNS c WHERE "
                       + "c.data_type in ('int', 'smallint') and right(COLUMN_NAME, 3) <> 'TER'";
                // Column metadata comes from BO_Database, and the connection used for index
                // definitions is opened only after this query succeeds.
                oResTable = Utils.BO_RunQryWithResult(Utils.BO_Database, sQuery, ref sErro);
                if (sErro != "") { throw new Exception(sErro); }
                // Opens BaseBO_Database, the source of the sqlite_master index rows read below. It
                // is closed at the end of the try block or in the catch.
                if (!Utils.BaseBO_Connect(ref sErro)) { throw new Exception(sErro); }
                sQuery = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES";
                // The table list is not kept. Only a non-empty error from this query stops the
                // method.
                Utils.BO_RunQryWithResult(Utils.BO_Database, sQuery, ref sErro);
                if (sErro != "") { throw new Exception(sErro); }

                foreach (System.Data.DataRow oRow in oResTable.Rows)
                {
                    // Columns are read by position: 0 is the table, 1 the column and 2 the
                    // nullable flag.
                    string sTable = oRow[0].ToString();
                    string sField = oRow[1].ToString();
                    // Example: a nullable column gives 1 here and the ALTER below ends in NULL.
                    // Any other value gives NOT NULL.
                    int iNullable = cConversions.sysStringToInt(oRow[2].ToString());

                    // Reads the name of the table's primary key constraint, if it has one.
                    oTmpResTable = Utils.BO_RunQryWithResult(Utils.BO_Database,
                        "select name from sys.key_constraints WHERE  type = 'PK' AND parent_object_id = Object_id("
                        + cStrings.sysQuotedStr(sTable) + ")", ref sErro);
                    if (sErro != "") { throw new Exception(sErro); }

                    // Only tables with no primary key are altered. A table that has one keeps its
                    // columns unchanged in this pass.
                    if (oTmpResTable != null && oTmpResTable.Rows.Count <= 0)
                    {
                        // The LIKE pattern is a plain substring match on the index SQL. For field
                        // COD, an index whose text contains CLICOD is picked up too, and it is
                        // dropped and rebuilt along with the rest.
                        if (!Utils.BaseBO_Database.ExecuteQuery("select name, sql from sqlite_master where type = 'index' and tbl_name = "
                            + cStrings.sysQuotedStr(sTable) + " and sql like " + cStrings.sysQuotedStr("%" + sField + "%"), ref oIndexTable))
                        { throw new Exception(Utils.BaseBO_Database.GetErrorMsg()); }

                        foreach (System.Data.DataRow oInnerRow in oIndexTable.Rows)
                        {
                            // The IF EXISTS guard turns the drop into a no-op when the named index
                            // is not on the table in BO_Database, so a name found only in
                            // sqlite_master raises no error.
                            sQuery = "IF EXISTS(SELECT * FROM sys.indexes WHERE name= "
                                   + cStrings.sysQuotedStr(oInnerRow[0].ToString()) + " AND object_id = OBJECT_ID(" + cStrings.sysQuotedStr(sTable)
                                   + ")) BEGIN DROP INDEX[" + oInnerRow[0].ToString() + "] ON " + sTable + " END";
                            // Indexes on the column are dropped before the ALTER because SQL
                            // Server rejects ALTER COLUMN on a column that an index depends on.
                            Utils.BO_RunQryNoResult(sQuery, Utils.BO_Database, ref sErro);
                            if (sErro != "") { throw new Exception(sErro + " - " + sQuery); }
                        }

                        // Example: table T, column QTY and flag 1 give ALTER TABLE T ALTER COLUMN
                        // QTY BIGINT NULL.
                        Utils.BO_RunQryNoResult("ALTER TABLE " + sTable + " ALTER COLUMN " + sField + " BIGINT" + (iNullable == 1 ? " NULL" : " NOT NULL"), Utils.BO_Database, ref sErro);
                        if (sErro != "") { throw new Exception(sErro); }

                        // Replays each stored CREATE statement unchanged, restoring the dropped
                        // indexes in the same order.
                        foreach (System.Data.DataRow oInnerRow in oIndexTable.Rows)
                        {
                            Utils.BO_RunQryNoResult(oInnerRow[1].ToString(), Utils.BO_Database, ref sErro);
                            if (sErro != "") { throw new Exception(sErro); }
                        }
                        // Empties the index table shared across iterations once this column is
                        // done.
                        oIndexTable.Rows.Clear();
                    }
                    oTmpResTable.Rows.Clear();
                }

                // Aditional fields

                sQuery = "SELECT c.table_name, c.column_name, "
                       + "CASE WHEN c.is_nullable = 'YES' THEN 1 ELSE 0 END AS is_nullable "
                       + "FROM INFORMATION_SCHEMA.COLUMNS c WHERE "
                       + "c.data_type = 'bigint' and right(COLUMN_NAME, 3) = 'TER'";
                // Pass two runs the same per-column steps on bigint columns whose names end in
                // TER, and it narrows them to INT.
                oResTable = Utils.BO_RunQryWithResult(Utils.BO_Database, sQuery, ref sErro);
                if (sErro != "") { throw new Exception(sErro + " - " + sQuery); }

                foreach (System.Data.DataRow oRow in oResTable.Rows)
                {
                    string sTable = oRow[0].ToString();
                    string sField = oRow[1].ToString();
                    int iNullable = cConversions.sysStringToInt(oRow[2].ToString());

                    oTmpResTable = Utils.BO_RunQryWithResult(Utils.BO_Database,
                        "select name from sys.key_constraints WHERE  type = 'PK' AND parent_object_id = Object_id("
                        + cStrings.sysQuotedStr(sTable) + ")", ref sErro);
                    if (sErro != "") { throw new Exception(sErro); }

                    if (oTmpResTable != null && oTmpResTable.Rows.Count <= 0)
                    {
                        if (!Utils.BaseBO_Database.ExecuteQuery("select name, sql from sqlite_master where type = 'index' and tbl_name = "
                            + cStrings.sysQuotedStr(sTable) + " and sql like " + cStrings.sysQuotedStr("%" + sField + "%"), ref oIndexTable))
                        { throw new Exception(Utils.BaseBO_Database.GetErrorMsg()); }

                        foreach (System.Data.DataRow oInnerRow in oIndexTable.Rows)
                        {
                            sQuery = "IF EXISTS(SELECT * FROM sys.indexes WHERE name= "
                                   + cStrings.sysQuotedStr(oInnerRow[0].ToString()) + " AND object_id = OBJECT_ID(" + cStrings.sysQuotedStr(sTable)
                                   + ")) BEGIN DROP INDEX[" + oInnerRow[0].ToString() + "] ON " + sTable + " END";
                            Utils.BO_RunQryNoResult(sQuery, Utils.BO_Database, ref sErro);
                            if (sErro != "") { throw new Exception(sErro + " - " + sQuery); }
                        }
                        // Narrowing to INT fails in SQL Server when a stored value is outside the
                        // int range. That error ends the whole method through the check below.
                        Utils.BO_RunQryNoResult("ALTER TABLE " + sTable + " ALTER COLUMN " + sField + " INT" + (iNullable == 1 ? " NULL" : " NOT NULL"), Utils.BO_Database, ref sErro);
                        if (sErro != "") { throw new Exception(sErro); }

                        foreach (System.Data.DataRow oInnerRow in oIndexTable.Rows)
                        {
                            Utils.BO_RunQryNoResult(oInnerRow[1].ToString(), Utils.BO_Database, ref sErro);
                            if (sErro != "") { throw new Exception(sErro); }
                        }
                        oIndexTable.Rows.Clear();
                    }
                    oTmpResTable.Rows.Clear();
                }


                // All the ntext to text
                sQuery = "SELECT c.table_name, c.column_name, "
                       + "CASE WHEN c.is_nullable = 'YES' THEN 1 ELSE 0 END AS is_nullable "
                       + "FROM INFORMATION_SCHEMA.COLUMNS c WHERE "
                       + "c.data_type = 'ntext'";
                // Pass three runs the same per-column steps on every ntext column.
                oResTable = Utils.BO_RunQryWithResult(Utils.BO_Database, sQuery, ref sErro);
                if (sErro != "") { throw new Exception(sErro); }

                foreach (System.Data.DataRow oRow in oResTable.Rows)
                {
                    string sTable = oRow[0].ToString();
                    string sField = oRow[1].ToString();
                    int iNullable = cConversions.sysStringToInt(oRow[2].ToString());

                    oTmpResTable = Utils.BO_RunQryWithResult(Utils.BO_Database,
                        "select name from sys.key_constraints WHERE  type = 'PK' AND parent_object_id = Object_id("
                        + cStrings.sysQuotedStr(sTable) + ")", ref sErro);
                    if (sErro != "") { throw new Exception(sErro); }

                    if (oTmpResTable != null && oTmpResTable.Rows.Count <= 0)
                    {
                        if (!Utils.BaseBO_Database.ExecuteQuery("select name, sql from sqlite_master where type = 'index' and tbl_name = "
                            + cStrings.sysQuotedStr(sTable) + " and sql like " + cStrings.sysQuotedStr("%" + sField + "%"), ref oIndexTable))
                        { throw new Exception(Utils.BaseBO_Database.GetErrorMsg()); }

                        foreach (System.Data.DataRow oInnerRow in oIndexTable.Rows)
                        {
                            sQuery = "IF EXISTS(SELECT * FROM sys.indexes WHERE name= "
                                   + cStrings.sysQuotedStr(oInnerRow[0].ToString()) + " AND object_id = OBJECT_ID(" + cStrings.sysQuotedStr(sTable)
                                   + ")) BEGIN DROP INDEX[" + oInnerRow[0].ToString() + "] ON " + sTable + " END";
                            Utils.BO_RunQryNoResult(sQuery, Utils.BO_Database, ref sErro);
                            if (sErro != "") { throw new Exception(sErro + " - " + sQuery); }
                        }

                        // Unlike ntext, VARCHAR(MAX) stores non-Unicode text.
                        Utils.BO_RunQryNoResult("ALTER TABLE " + sTable + " ALTER COLUMN " + sField + " VARCHAR(MAX)" + (iNullable == 1 ? " NULL" : " NOT NULL"), Utils.BO_Database, ref sErro);
                        if (sErro != "") { throw new Exception(sErro); }

                        foreach (System.Data.DataRow oInnerRow in oIndexTable.Rows)
                        {
                            Utils.BO_RunQryNoResult(oInnerRow[1].ToString(), Utils.BO_Database, ref sErro);
                            if (sErro != "") { throw new Exception(sErro); }
                        }
                        oIndexTable.Rows.Clear();
                    }
                    oTmpResTable.Rows.Clear();
                }

                // Closed here on success. On failure the catch closes it while it is still
                // connected.
                Utils.BaseBO_Database.CloseDatabase();
                bRetVal = true;

            }
            catch (Exception ex)
            {
                // Checks bConnected because the failure may have come before BaseBO_Connect
                // succeeded.
                if (Utils.BaseBO_Database.bConnected) { Utils.BaseBO_Database.CloseDatabase(); }
                sErro = ex.Message;
                // An exception with an empty message is replaced by a fixed text, so the log entry
                // is never blank.
                if (sErro == "") { sErro = "Erro desconhecido a normalizar a base de dados do backoffice"; }
                Utils.pWriteLogError(sErro);
            }

            // False whenever any statement in any of the three passes failed.
            return bRetVal;
        }

        /// <summary>
        /// Recreates the insert/update triggers that split the packed ACL columns of STMSDCC,
        /// STMSDCL and STMSRCC into separate columns. The STMSCLI trigger is added only when
        /// iRelease is 8, and any other value creates just the first three. Returns true when every
        /// statement succeeded; otherwise it logs the error and returns false.
        /// </summary>
        public static Boolean Release7_CheckIntegrity(int iRelease)
        {
            string sErro = "";
            Boolean bRetVal = false;
            try
            {
                // Create Trigger to split new fields from DCC
                Utils.BO_RunQryNoResult("IF EXISTS (SELECT * FROM sys.objects" +
                    " WHERE name = 'DCCACL_Split' AND type = 'TR') BEGIN DROP TRIGGER DCCACL_Split END", Utils.BO_Database, ref sErro);
                // The create below runs only after the old trigger is gone, since CREATE TRIGGER
                // fails when the name is already taken.
                if (sErro != "") { throw new Exception(sErro); }

                // After each insert or update, writes dbo.ExtractString(DCCACL, 27, 7) and
                // (DCCACL, 38, 7) into DCCACL_27 and DCCACL_38 for the rows in Inserted, matched
                // on DCCEXR, DCCTPD, DCCSER and DCCNDC. Each column suffix is the position passed
                // to ExtractString.
                Utils.BO_RunQryNoResult("CREATE TRIGGER DCCACL_Split ON STMSDCC AFTER INSERT, UPDATE AS" +
                    " BEGIN SET NOCOUNT ON; Update STMSDCC Set STMSDCC.DCCACL_27 = dbo.ExtractString(Inserted.DCCACL, 27, 7)," +
                    " STMSDCC.DCCACL_38 = dbo.ExtractString(Inserted.DCCACL, 38, 7) FROM Inserted Where" +
                    " STMSDCC.DCCEXR = Inserted.DCCEXR And STMSDCC.DCCTPD = Inserted.DCCTPD And" +
                    " STMSDCC.DCCSER = Inserted.DCCSER And STMSDCC.DCCNDC = Inserted.DCCNDC END", Utils.BO_Database, ref sErro);
                if (sErro != "") { throw new Exception(sErro); }

                // Create Trigger to split new fields from DCL
                Utils.BO_RunQryNoResult("IF EXISTS (SELECT * FROM sys.objects" +
                    " WHERE name = 'DCLACL_Split' AND type = 'TR') BEGIN DROP TRIGGER DCLACL_Split END", Utils.BO_Database, ref sErro);
                if (sErro != "") { throw new Exception(sErro); }

                // An empty extracted piece becomes NULL through NULLIF, then 0 through ISNULL,
                // before the cast to decimal(15,6). For example, '' stores 0 and '12.5' stores
                // 12.500000. The match also includes DCLLIN, so each line row is updated from its
                // own inserted row.
                Utils.BO_RunQryNoResult("CREATE TRIGGER DCLACL_Split ON STMSDCL AFTER INSERT, UPDATE AS" +
                    " BEGIN SET NOCOUNT ON; Update STMSDCL Set STMSDCL.DCLACL_33 =" +
                    " CAST(ISNULL(NULLIF(dbo.ExtractString(Inserted.DCLACL, 33, 7), ''), 0) AS decimal(15,6))," +
                    " STMSDCL.DCLACL_34 = CAST(ISNULL(NULLIF(dbo.ExtractString(Inserted.DCLACL, 34, 7), ''), 0) AS decimal(15,6)) FROM Inserted Where" +
                    " STMSDCL.DCLEXR = Inserted.DCLEXR And STMSDCL.DCLTPD = Inserted.DCLTPD And STMSDCL.DCLSER = Inserted.DCLSER And" +
                    " STMSDCL.DCLNDC = Inserted.DCLNDC And STMSDCL.DCLLIN = Inserted.DCLLIN END", Utils.BO_Database, ref sErro);
                if (sErro != "") { throw new Exception(sErro); }

                // Create Trigger to split new fields from RCC
                Utils.BO_RunQryNoResult("IF EXISTS (SELECT * FROM sys.objects" +
                    " WHERE name = 'RCCACL_Split' AND type = 'TR') BEGIN DROP TRIGGER RCCACL_Split END", Utils.BO_Database, ref sErro);
                if (sErro != "") { throw new Exception(sErro); }

                // Only one piece, position 9, is split out of RCCACL.
                Utils.BO_RunQryNoResult("CREATE TRIGGER RCCACL_Split ON STMSRCC AFTER INSERT, UPDATE AS" +
                    " BEGIN SET NOCOUNT ON; Update STMSRCC Set STMSRCC.RCCACL_9 = dbo.ExtractString(Inserted.RCCACL, 9, 7) FROM Inserted Where" +
                    " STMSRCC.RCCEXR = Inserted.RCCEXR And STMSRCC.RCCTPD = Inserted.RCCTPD And STMSRCC.RCCSER = Inserted.RCCSER And" +
                    " STMSRCC.RCCNDC = Inserted.RCCNDC END", Utils.BO_Database, ref sErro);
                if (sErro != "") { throw new Exception(sErro); }

                // Create Trigger to split new fields from CLI      -> Release 8
                if (iRelease == 8)
                {
                    // Reached only for release 8, the release whose upgrade adds CLIACL_10 to
                    // STMSCLI.
                    Utils.BO_RunQryNoResult("IF EXISTS (SELECT * FROM sys.objects" +
                        " WHERE name = 'CLIACL_Split' AND type = 'TR') BEGIN DROP TRIGGER CLIACL_Split END", Utils.BO_Database, ref sErro);
                    if (sErro != "") { throw new Exception(sErro); }

                    // STMSCLI rows are matched on CLICOD alone.
                    Utils.BO_RunQryNoResult("CREATE TRIGGER CLIACL_Split ON STMSCLI AFTER INSERT, UPDATE AS" +
                        " BEGIN SET NOCOUNT ON; Update STMSCLI Set STMSCLI.CLIACL_10 = dbo.ExtractString(Inserted.CLIACL, 10, 7) FROM Inserted Where" +
                        " STMSCLI.CLICOD = Inserted.CLICOD END", Utils.BO_Database, ref sErro);
                    if (sErro != "") { throw new Exception(sErro); }
                }
                // Set only after every trigger statement has succeeded, including the release 8
                // pair when it runs.
                bRetVal = true;

            }
            catch (Exception ex)
            {
                sErro = ex.Message;
                if (sErro == "") { sErro = "Erro desconhecido a verificar a estrutura da base de dados do backoffice"; }
                Utils.pWriteLogError(sErro);

            }

            return bRetVal;
        }

        /// <summary>
        /// Seeds BOMSACA with five actions and BOMSACE with 54 menu entries, using one multi-row
        /// INSERT for each table. The second insert runs only if the first succeeded. Because each
        /// insert is a single statement, a failing row leaves none of that statement's rows
        /// inserted; the error is then logged and the method returns false.
        /// </summary>
        public static Boolean Release7_InsertDefaults()
        {
            string sErro = "";
            Boolean bRetVal = false;
            try
            {
                // BOMSACA
                Utils.BO_RunQryNoResult("INSERT INTO BOMSACA(ACAACA, ACANOM, ACAOBS, ACADFT) VALUES" +
                    "(1, 'CREATE', 'Create action in application', 's')," +
                    "(2, 'READ', 'Read action in application', 's')," +
                    "(3, 'UPDATE', 'Update action in application', 's')," +
                    "(4, 'DELETE', 'Delete action in application', 's')," +
                    "(5, 'PRINT', 'Print action in application', 's')", Utils.BO_Database, ref sErro);
                if (sErro != "") { throw new Exception(sErro); }

                // BOMSACE
                Utils.BO_RunQryNoResult("INSERT INTO BOMSACE " +
                    "(ACEFUN, ACENOM, ACEOBS, ACEPOS, ACEPRT, ACEDFT) VALUES " +
                    " (1,   'Terminais e sincronizações',   'Modulo Terminais e Sincronizações',        1, 0, 's')" +
                    ",(2,   'Estado dos terminais',         'Submodulo Estado dos Terminais',           2, 1, 'n')" +
                    ",(3,   'Histórico de sincronizações',  'Submodulo Histórico de Sincronizações',    3, 1, 's')" +
                    ",(4,   'Gestão de Utilizadores',       'Modulo Gestão de utilizadores',            5, 0, 's')" +
                    ",(5,   'Utilizadores',                 'Submodulo Utilizadores',                   1, 4, 's')" +
                    ",(6,   'Grupos de utilizadores',       'Submodulo Grupos de utilizadores',         2, 4, 's')" +
                    ",(7,   'Documentos',                   'Submodulo Consulta de documentos',         1, 46, 's')" +
                    ",(8,   'Visitas',                      'Submodulo Modulo Visitas',                 1, 14, 'n')" +
                    ",(9,   'Templates de visita',          'Submodulo Templates de visita',            1, 14, 's')" +
                    ",(10,  'Consulta de questionários',    'Submodulo Consulta de visitas',            5, 38, 's')" +
                    ",(11,  'Despesas pessoais',            'Submodulo Definição de despesas pessoais', 2, 14, 's')" +
                    ",(12,  'Consultas Online',             'Submodulo Consultas online',               3, 14, 's')" +
                    ",(13,  'Área Comercial',               'Modulo Área Comercial (My Team Module)',   3, 0, 's')" +
                    ",(14,  'Manutenção',                   'Modulo Manutenção',                        6, 0, 's')" +
                    ",(15,  'Utilitários',                  'Modulo Utilitários',                       4, 0, 's')" +
                    ",(16,  'Desbloqueios',                 'Submodulo Desbloqueio de documentos',      2, 15, 's')" +
                    ",(17,  'Consulta de logs',             'Submodulo Consulta de logs',               3, 15, 's')" +
                    ",(18,  'Consulta de desbloqueios',     'Submodulo Consulta de logs de desbloqueio', 4, 15, 's')" +
                    ",(19,  'Despesas pessoais',            'Submodulo Consulta de despesas pessoais',  3, 46, 's')" +
                    ",(20,  'Depósitos bancários',          'Submodulo Consulta de despesas pessoais',  2, 46, 's')" +
                    ",(21,  'Vendas',                       'My Team Module',                           1, 49, 's')" +
                    ",(22,  'Influências',                  'Submodulo Modulo Influências Negativas (My Team Module)', 2, 13, 's')" +
                    ",(23,  'Comercial',                    'Submodulo Influência Negativa por Comercial (My Team Module)', 1, 22, 's')" +
                    ",(24,  'Cliente',                      'Submodulo Influência Negativa por Cliente (My Team Module)', 2, 22, 's')" +
                    ",(25,  'Artigo',                       'Submodulo Influência Negativa por Artigo (My Team Module)', 3, 22, 's')" +
                    ",(26,  'Família',                      'Submodulo Influência Negativa por Familia (My Team Module)', 4, 22, 's')" +
                    ",(27,  'Vendas',                       'Submodulo Modulo Vendas (My Team Module)', 3, 13, 's')" +
                    ",(28,  'Vendas Anuais',                'Submodulo Vendas Anuais (My Team Module)', 1, 27, 's')" +
                    ",(29,  'Cliente',                      'Submodulo Vendas por cliente (My Team Module)', 2, 27, 's')" +
                    ",(30,  'Comercial / Artigo',           'Submodulo Vendas Comercial / Artigo (My Team Module)', 3, 27, 's')" +
                    ",(31,  'Artigo / Comercial',           'Submodulo Vendas Artigo / Comercial (My Team Module)', 4, 27, 's')" +
                    ",(32,  'Comercial / Família',          'Submodulo Vendas Comercial / Familia (My Team Module)', 5, 27, 's')" +
                    ",(33,  'Família / Comercial',          'Submodulo Vendas Familia / Comercial (My Team Module)', 6, 27, 's')" +
                    ",(34,  'Clientes sem comprar',         'Submodulo Clientes sem comprar ha x dias (My Team Module)', 7, 27, 's')" +
                    ",(35,  'Objetivos',                    'Submodulo Modulo Objetivos (My Team Module)', 4, 13, 's')" +
                    ",(36,  'Objetivos / Vendas',           'Submodulo Objetivos VS Vendas (My Team Module)', 1, 35, 's')" +
                    ",(37,  'Comercial',                    'Submodulo Objetivos por comercial (My Team Module)', 2, 35, 's')" +
                    ",(38,  'Visitas',                      'Submodulo Modulo Visitas (My Team Module)', 5, 13, 's')" +
                    ",(39,  'Timeline',                     'Submodulo Timeline de visitas (My Team Module)', 1, 38, 's')" +
                    ",(40,  'Diárias por comercial',        'Submodulo Visitas diárias por comercial (My Team Module)', 2, 38, 's')" +
                    ",(41,  'Diárias por cliente',          'Submodulo Visitas diárias por cliente (My Team Module)', 3, 38, 's')" +
                    ",(42,  'Clientes sem visitas',         'Submodulo Cliente sem visitas ha x dias (My Team Module)', 4, 38, 's')" +
                    ",(43,  'Saldos conta corrente',        'Submodulo Modulo Saldos conta corrente (My Team Module)', 6, 13, 's')" +
                    ",(44,  'Saldos',                       'Submodulo Saldos (My Team Module)', 1, 43, 's')" +
                    ",(45,  'Saldos por intervalo',         'Submodulo Saldos por intervalo (My Team Module)', 2, 43, 's')" +
                    ",(46,  'Consultas',                    'Modulo de Consultas', 2, 0, 's')" +
                    ",(47,  'Dashboard Dev',                'Dashboard Dev', 8, 0, 'n')" +
                    ",(48,  'Objetivos',                    'Submodulo Definição de objetivos (My Team Module)', 3, 35, 's')" +
                    ",(49,  'Resumo',                       'Submodulo Modulo Resumos (My Team Module)', 1, 13, 's')" +
                    ",(50,  'Visitas',                      'My Team Module', 2, 49, 's')" +
                    ",(51,  'Resumo Técnico',               'Submodulo Resumo Técnico', 1, 1, 's')" +
                    ",(52,  'Agenda comercial',             'Submodulo Agenda comercial  (AMy Team Module)', 7, 13, 's')" +
                    ",(53,  'My MSS',                       'Modulo My MSS (My MSS Module)', 3, 0, 's')" +
                    ",(54,  'Encomendas',                   'Submodulo My MSS (My MSS Module)', 1, 53, 's')"
                    , Utils.BO_Database, ref sErro);

                // The rows just inserted link each entry through ACEPRT to the ACEFUN of its
                // parent, with 0 on rows described as modules. For example, 23 points at 22, which
                // points at 13, a top-level row. A parent may appear later in the list, as 7
                // points at 46.
                if (sErro != "") { throw new Exception(sErro); }

                bRetVal = true;

            }
            catch (Exception ex)
            {
                sErro = ex.Message;
                // Same fallback text that Release7_CheckIntegrity logs.
                if (sErro == "") { sErro = "Erro desconhecido a verificar a estrutura da base de dados do backoffice"; }
                Utils.pWriteLogError(sErro);

            }

            return bRetVal;
        }

        /// <summary>
        /// Upgrades the database to version 8 and returns true on success. On failure sErro
        /// receives the message, which is also logged. sErro is cleared on entry so that a caller's
        /// old value is not read as a new error.
        /// </summary>
        private static Boolean Release8(ref string sErro)
        {
            Boolean bRetVal = false;

            string sQuery = "";
            sErro = "";
            try
            {
                // Add fields -------

                sQuery = "ALTER TABLE STMSCLI ADD CLIACL_10 VARCHAR(120)";
                // The column is added for every backend type. The backfill, the trigger rebuild
                // and the type fix below run only for types "2" and "3".
                Utils.BO_RunQryNoResult(sQuery, Utils.BO_Database, ref sErro);
                if (sErro != "") { throw new Exception(sErro); }

                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    // Fills the new column from existing rows, because the trigger only covers
                    // rows inserted or updated later.
                    sQuery = "UPDATE STMSCLI SET CLIACL_10 = dbo.ExtractString(CLIACL, 10, 7)";
                    Utils.BO_RunQryNoResult(sQuery, Utils.BO_Database, ref sErro);
                    if (sErro != "") { throw new Exception(sErro); }
                }

                // Recreate triggers ------

                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    // Release7_CheckIntegrity logs its own error and returns only a flag, so a
                    // fixed message is thrown here.
                    if (!Release7_CheckIntegrity(8)) { throw new Exception("Erro a verificar os triggers das tabelas ST"); }
                }

                // Fix backoffice type ------

                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    // Replaces DBPTIP 3 with the backend type minus one on the row with DBPNUM 1.
                    // For example, BackType "3" writes '2' and BackType "2" writes '1'.
                    sQuery = "UPDATE MSDBP SET DBPTIP = '" + (cConversions.sysStringToInt(Utils.BackType) - 1).ToString()
                        + "' WHERE DBPTIP = 3 AND DBPNUM = 1";
                    Utils.BO_RunQryNoResult(sQuery, Utils.BO_Database, ref sErro);
                    if (sErro != "") { throw new Exception(sErro); }
                }

                // Update visits parameters ------
                sQuery = "SELECT TPDTER, TPDCOD FROM MSTPD WHERE TPDTIP IN ('A','P','R') AND TPDEDV <> 'S' ORDER BY TPDTER";
                // The loop below relies on ORDER BY TPDTER, because it writes a terminal's list
                // when the terminal number changes. Without it, one terminal's codes would be
                // split into several writes, each replacing the one before.
                System.Data.DataTable oTables = Utils.BO_RunQryWithResult(Utils.BO_Database, sQuery, ref sErro);
                if (sErro != "") { throw new Exception(sErro); }

                // iTer starts at 0, so the first row with a non-zero terminal opens a group
                // without writing anything.
                int iTer = 0;
                string sTypes = "";
                foreach (System.Data.DataRow oRow in oTables.Rows)
                {
                    // A new terminal number closes the previous group. That group's list is
                    // written only when the previous terminal is above 0 and the list is not
                    // empty, so nothing is written under terminal 0. Each terminal's list then
                    // starts empty.
                    if (iTer != cConversions.sysStringToInt(oRow["TPDTER"].ToString()))
                    {
                        if (iTer > 0 && sTypes != "")
                        {
                            // Types "2" and "3" replace the parameter row with a delete followed
                            // by a plain insert. Other backends use the single Insert Or Replace
                            // statement of SQLite syntax.
                            if (Utils.BackType == "2" || Utils.BackType == "3")
                            {
                                sQuery = "Delete From MSTER Where TERPAR = 'TPDVISPOS' And TERTER = " + iTer.ToString();
                                Utils.BO_RunQryNoResult(sQuery, Utils.BO_Database, ref sErro);
                                if (sErro != "") { throw new Exception(sErro); }

                                // sTypes already holds quoted codes, so its quotes are doubled to
                                // embed it as one literal. For example, codes FT and VD are stored
                                // in TERVAL as 'FT','VD', quotes included.
                                sQuery = "Insert Into MSTER(TERPAR, TERVAL, TERDSC, TERGRP, TERTER, TERACL, TERST1, TERST2, TERST3) " +
                                    "Values('TPDVISPOS', '" + sTypes.Replace("'", "''") + "', 'Documentos para considerar visita como positiva', 'Agenda', " +
                                    iTer.ToString() + ",'', '', 'G', '')";
                                Utils.BO_RunQryNoResult(sQuery, Utils.BO_Database, ref sErro);
                                if (sErro != "") { throw new Exception(sErro); }
                            }
                            else
                            {
                                sQuery = "Insert Or Replace Into MSTER(TERPAR, TERVAL, TERDSC, TERGRP, TERTER, TERACL, TERST1, TERST2, TERST3) " +
                                    "Values('TPDVISPOS', '" + sTypes.Replace("'", "''") + "', 'Documentos para considerar visita como positiva', 'Agenda', " +
                                    iTer.ToString() + ",'', '', 'G', '')";
                                Utils.BO_RunQryNoResult(sQuery, Utils.BO_Database, ref sErro);
                                if (sErro != "") { throw new Exception(sErro); }
                            }
                        }

                        // The new terminal's list starts empty before its first code is appended.
                        sTypes = "";
                        // Later rows with the same terminal number append to this group's list.
                        iTer = cConversions.sysStringToInt(oRow["TPDTER"].ToString());
                    }

                    // Example: rows FT and then VD for terminal 5 build the list 'FT','VD'.
                    if (sTypes != "") { sTypes += ","; }

                    sTypes += "'" + oRow["TPDCOD"].ToString() + "'";
                }

                // The loop writes a group only when the next terminal starts, so the last
                // terminal's list is written here with the same two branches.
                if (iTer > 0 && sTypes != "")
                {
                    if (Utils.BackType == "2" || Utils.BackType == "3")
                    {
                        sQuery = "Delete From MSTER Where TERPAR = 'TPDVISPOS' And TERTER = " + iTer.ToString();
                        Utils.BO_RunQryNoResult(sQuery, Utils.BO_Database, ref sErro);
                        if (sErro != "") { throw new Exception(sErro); }

                        sQuery = "Insert Into MSTER(TERPAR, TERVAL, TERDSC, TERGRP, TERTER, TERACL, TERST1, TERST2, TERST3) " +
                            "Values('TPDVISPOS', '" + sTypes.Replace("'", "''") + "', 'Documentos para considerar visita como positiva', 'Agenda', " +
                            iTer.ToString() + ",'', '', 'G', '')";
                        Utils.BO_RunQryNoResult(sQuery, Utils.BO_Database, ref sErro);
                        if (sErro != "") { throw new Exception(sErro); }
                    }
                    else
                    {
                        sQuery = "Insert Or Replace Into MSTER(TERPAR, TERVAL, TERDSC, TERGRP, TERTER, TERACL, TERST1, TERST2, TERST3) " +
                            "Values('TPDVISPOS', '" + sTypes.Replace("'", "''") + "', 'Documentos para considerar visita como positiva', 'Agenda', " +
                            iTer.ToString() + ",'', '', 'G', '')";
                        Utils.BO_RunQryNoResult(sQuery, Utils.BO_Database, ref sErro);
                        if (sErro != "") { throw new Exception(sErro); }
                    }
                }

                // Set version to 8

                sQuery = "UPDATE BOMSCFG SET CFGVAL = '8' WHERE CFGPAR = 'DATABASEVERSION'";
                // The version is set last, so a failure in any earlier step leaves the stored
                // version unchanged.
                Utils.BO_RunQryNoResult(sQuery, Utils.BO_Database, ref sErro);
                if (sErro != "") { throw new Exception(sErro); }

                bRetVal = true;
            }
            catch (Exception ex)
            {
                // The message reaches the caller through the ref parameter and is also logged.
                sErro = ex.Message;
                if (sErro == "") { sErro = "Erro desconhecido a atualizar a base de dados do backoffice"; }
                Utils.pWriteLogError(sErro);
            }

            return bRetVal;
        }
    }
}
