/*
 * Upgrades the backoffice database to version 5 with a fixed series of SQL statements, all run
 * through ConvertUtils.Utils against BO_Database. It first creates the MSDBP profile table and the
 * access, option, dashboard and terminal-group tables with their indexes. It then fills MSDBP with
 * numbered connection profiles taken from MSSBO.INI, BOERPDriverConfigs, BOMSCFG, the DASH_* rows
 * of MSTER and MSOLR, and removes or blanks several of those old settings once they are copied.
 * Next it writes FCAT filter rows for each terminal, replaces key fields in each user's USRACL and
 * stamps version columns. It sets DATABASEVERSION to 5 last. Each helper reports failure through
 * the shared sErro string, which is rethrown so that the first failing step stops all later ones.
 */
using System;
using System.Data;

namespace GarreTor
{
    partial class UpdateBOMS50
    {
        /// <summary>
        /// Returns true only when every statement ran. On failure it returns false with the message
        /// in sErro, and the message is also written to the error log. The catch block does not
        /// undo statements that already ran, so tables and rows written before the failing step
        /// remain.
        /// </summary>
        static bool Release5(ref string sErro)
        {
            // Stays false until the final version update has succeeded.
            bool bRes = false;
            string sSQL = "";
            DataTable oRes = null;
            sErro = "";
            // Holds the ERP profile's server name only when that profile is of type 1. The routing
            // step compares against it to decide whether routing can reuse profile 2.
            string sDBSCon = "";
            // Profile number written to the Routes_ODBC DBProfile setting: 100 when routing gets
            // its own profile, 2 when it shares the ERP connection.
            int nRoutingProfile = 0;
            // Working values shared by every MSDBP insert below. Each section resets the values it
            // reads, so a value from an earlier profile is not carried into the next one.
            string sDBType, sDBTypePanel, sServerBO, sDBNameBO, sUserBO, sPasswordBO, sConString;

            try
            {
                //Cria a tabela de bases de dados
                sSQL = "CREATE TABLE MSDBP (DBPNUM BIGINT, DBPDSC VARCHAR(200), DBPTIP VARCHAR(1), DBPSTP VARCHAR(1), DBPSRV VARCHAR(200), DBPPRT VARCHAR(20), DBPDBN VARCHAR(200), DBPUSR VARCHAR(120), DBPPWD VARCHAR(2000), DBPCON VARCHAR(2000), DBPACL VARCHAR(4000), ";
                sSQL += "DBPST1 VARCHAR(1), DBPST2 VARCHAR(1), DBPST3 VARCHAR(1))";
                // Every helper call takes sErro by reference, and a non-empty value afterwards
                // means the call failed. Throwing it hands the message to the catch block, and the
                // same check follows every call in this method.
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                // Because DBPNUM is unique, the profile numbers inserted below (1, 2, 3, 100 and
                // 101 upward) must never repeat.
                sSQL = "CREATE UNIQUE INDEX DBP1 ON MSDBP (DBPNUM)";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }

                //Adiciona tabela de acessos
                sSQL = "CREATE TABLE MSACP(ACPTIP VARCHAR(1), ACPART VARCHAR(120), ACPCOM VARCHAR(120), ACPOBS VARCHAR(1000), ACPACL VARCHAR(4000), ACPTER INT, ACPST1 VARCHAR(1), ACPST2 VARCHAR(1), ACPST3 VARCHAR(1))";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                // ACP1 indexes ACPTIP, ACPART and ACPCOM without uniqueness. ACP2 makes the same
                // columns plus ACPTER unique, so a given key may appear once per terminal.
                sSQL = "CREATE INDEX ACP1 ON MSACP (ACPTIP, ACPART, ACPCOM)";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                sSQL = "CREATE UNIQUE INDEX ACP2 ON MSACP (ACPTIP, ACPART, ACPCOM, ACPTER)";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }

                //Cria a tabela de registo de opções
                sSQL = "CREATE TABLE MSOPT(OPTTIP BIGINT, OPTCOD VARCHAR(60), OPTDSC VARCHAR(200), OPTACL VARCHAR(4000), OPTTER INT, OPTST1 VARCHAR(1), OPTST2 VARCHAR(1), OPTST3 VARCHAR(1))";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                sSQL = "CREATE INDEX OPT1 ON MSOPT(OPTTIP, OPTCOD)";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                sSQL = "CREATE UNIQUE INDEX OPT2 ON MSOPT(OPTTIP, OPTCOD, OPTTER)";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }

                //Cria a tabela de seguimento de opções
                sSQL = "CREATE TABLE MSOPS(OPSTIP BIGINT, OPSCOD VARCHAR(60), OPSLIN BIGINT, OPSDSC VARCHAR(200), OPSPER DECIMAL(12, 3), OPSACL VARCHAR(4000), OPSTER INT, OPSST1 VARCHAR(1), OPSST2 VARCHAR(1), OPSST3 VARCHAR(1))";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                sSQL = "CREATE INDEX OPS1 ON MSOPS(OPSTIP, OPSCOD, OPSLIN)";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                // OPSLIN is part of the unique key, so each OPSTIP and OPSCOD pair can hold
                // several numbered lines per terminal.
                sSQL = "CREATE UNIQUE INDEX OPS2 ON MSOPS(OPSTIP, OPSCOD, OPSLIN, OPSTER)";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }

                //Cria a tabela de Histórico de Opções
                sSQL = "CREATE TABLE MSOPH(OPHEXR VARCHAR(60), OPHSER VARCHAR(20), OPHNDC BIGINT, OPHLIN BIGINT, OPHDTA VARCHAR(16), OPHHOR VARCHAR(12), OPHDSC VARCHAR(2000), OPHTIP BIGINT, OPHACL VARCHAR(4000), OPHTER INT, OPHST1 VARCHAR(1), OPHST2 VARCHAR(1), OPHST3 VARCHAR(1))";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                sSQL = "CREATE INDEX OPH1 ON MSOPH(OPHEXR, OPHSER, OPHNDC, OPHLIN)";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                sSQL = "CREATE UNIQUE INDEX OPH2 ON MSOPH(OPHEXR, OPHSER, OPHNDC, OPHLIN, OPHTER)";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }

                //Tabela de connexões de dashboards 
                sSQL = "CREATE TABLE MSDSB(DSBCOD BIGINT, DSBDSC VARCHAR(200), DSBTIP BIGINT, DSBHNT VARCHAR(4000), DSBFDT VARCHAR(1), DSBFDF VARCHAR(1), DSBFCL VARCHAR(1), DSBFAR VARCHAR(1), ";
                sSQL += "DSBFFM VARCHAR(1), DSBFVD VARCHAR(1), DSBACL VARCHAR(4000), DSBST1 VARCHAR(1), DSBST2 VARCHAR(1), DSBST3 VARCHAR(1))";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                // Unlike the other code indexes here, DSB1 is not unique, so MSDSB itself does not
                // reject two rows with the same DSBCOD.
                sSQL = "CREATE INDEX DSB1 ON MSDSB(DSBCOD)";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }

                //Tabela de sinónimos de dashboards 
                sSQL = "CREATE TABLE MSDSD(DSDCOD BIGINT, DSDLIN BIGINT, DSDDBP BIGINT, DSDSYN BIGINT, DSDTIP VARCHAR(1), DSDQRY VARCHAR(8000), DSDCOL VARCHAR(2000), DSDHNT VARCHAR(4000), DSDTI1 VARCHAR(200), DSDTI2 VARCHAR(200), DSDACL VARCHAR(4000), DSDST1 VARCHAR(1), DSDST2 VARCHAR(1), DSDST3 VARCHAR(1))";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                // Within MSDSD, the pair DSDCOD and DSDLIN must be unique.
                sSQL = "CREATE UNIQUE INDEX DSD1 ON MSDSD(DSDCOD, DSDLIN)";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }

                // Tabelas de grupos de terminais
                sSQL = "CREATE TABLE BOGRPTER(GRPCOD INT, GRPDSC VARCHAR(500))";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                sSQL = "CREATE UNIQUE INDEX GRP1 ON BOGRPTER(GRPCOD)";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                sSQL = "CREATE TABLE BOGRPTERList(GRPTCOD INT, GRPTTER INT)";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                sSQL = "CREATE UNIQUE INDEX GRPT1 ON BOGRPTERList(GRPTCOD, GRPTTER)";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }

                // Faz cópia das configurações da ligação ao Backoffice
                sDBType = MSSDUtils.cIniFile.sysIniReadValue(ConvertUtils.Utils.IniPath + "\\" + "MSSBO.INI", "Config", "DB_Type");
                sDBTypePanel = "";
                sServerBO = "";
                sDBNameBO = "";
                sUserBO = "";
                sPasswordBO = "";
                sConString = "";
                // Mapping traced: INI 1 becomes type 3 with server MSS_Database.sdf and no other
                // fields. INI 2 becomes 1 and INI 3 becomes 2, and both get panel type 1 and the
                // ODBC_* values. Any other value is stored unchanged with every other field empty.
                if (sDBType == "1")
                {
                    sDBType = "3";
                    sServerBO = "MSS_Database.sdf";
                }
                else if (sDBType == "2" || sDBType == "3")
                {
                    // This test must come before the reassignment, because after it sDBType holds
                    // the new code, not the INI one.
                    if (sDBType == "2")
                    {
                        sDBType = "1";
                    }
                    else
                    {
                        sDBType = "2";
                    }
                    sDBTypePanel = "1";
                    sServerBO = MSSDUtils.cIniFile.sysIniReadValue(ConvertUtils.Utils.IniPath + "\\" + "MSSBO.INI", "Config", "ODBC_Name");
                    sDBNameBO = MSSDUtils.cIniFile.sysIniReadValue(ConvertUtils.Utils.IniPath + "\\" + "MSSBO.INI", "Config", "ODBC_DB_Name");
                    sUserBO = MSSDUtils.cIniFile.sysIniReadValue(ConvertUtils.Utils.IniPath + "\\" + "MSSBO.INI", "Config", "ODBC_User");
                    sPasswordBO = MSSDUtils.cIniFile.sysIniReadValue(ConvertUtils.Utils.IniPath + "\\" + "MSSBO.INI", "Config", "ODBC_Pass");
                    // The check reads the new code, so only INI 3 gets a connection string.
                    // Example: server S, database D, user U and password P give Provider=SQLOLEDB;
                    // Data Source = S; Initial Catalog=D; User Id=U;Password=P;.
                    if(sDBType == "2")
                    {
                        sConString = "Provider=SQLOLEDB; Data Source = " + sServerBO + "; Initial Catalog=" + sDBNameBO + "; User Id=" + sUserBO + ";Password=" + sPasswordBO + ";";
                    }
                }
                // Profile 1 is always inserted. DBPPRT and DBPACL are written empty and DBPST3 as
                // 'S', as in every MSDBP insert below, and DBPST1 and DBPST2 are not listed.
                sSQL = "INSERT INTO MSDBP(DBPNUM, DBPDSC, DBPTIP, DBPSTP, DBPSRV, DBPPRT, DBPDBN, DBPUSR, DBPPWD, DBPCON, DBPACL, DBPST3) ";
                sSQL += "VALUES(1,'Backoffice', " + MSSDUtils.cStrings.sysQuotedStr(sDBType) + ", " + MSSDUtils.cStrings.sysQuotedStr(sDBTypePanel) + ",";
                sSQL += MSSDUtils.cStrings.sysQuotedStr(sServerBO) + ", '', " + MSSDUtils.cStrings.sysQuotedStr(sDBNameBO) + ", " + MSSDUtils.cStrings.sysQuotedStr(sUserBO) + ", ";
                sSQL += MSSDUtils.cStrings.sysQuotedStr(sPasswordBO) + ", " + MSSDUtils.cStrings.sysQuotedStr(sConString) + ", '', 'S')";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }

                // Transfere configurações de toPDA Online para lista de bases da dados
                oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, "SELECT CFGValue FROM BOERPDriverConfigs WHERE CFGParameter = 'CFGToPDAConType'", ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                sDBType = "";
                if (oRes != null && oRes.Rows.Count > 0)
                {
                    sDBType = oRes.Rows[0][0].ToString();
                }
                // Panel type is fixed at 1 for the ERP profile, whatever the connection type.
                sDBTypePanel = "1";
                oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, "SELECT CFGValue FROM BOERPDriverConfigs WHERE CFGParameter = 'CFGToPDAConName'", ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                sServerBO = "";
                if (oRes != null && oRes.Rows.Count > 0)
                {
                    sServerBO = oRes.Rows[0][0].ToString();
                }
                oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, "SELECT CFGValue FROM BOERPDriverConfigs WHERE CFGParameter = 'CFGToPDADBName'", ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                sDBNameBO = "";
                if (oRes != null && oRes.Rows.Count > 0)
                {
                    sDBNameBO = oRes.Rows[0][0].ToString();
                }
                oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, "SELECT CFGValue FROM BOERPDriverConfigs WHERE CFGParameter = 'CFGToPDAUserName'", ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                sUserBO = "";
                if (oRes != null && oRes.Rows.Count > 0)
                {
                    sUserBO = oRes.Rows[0][0].ToString();
                }
                oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, "SELECT CFGValue FROM BOERPDriverConfigs WHERE CFGParameter = 'CFGToPDAPassword'", ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                sPasswordBO = "";
                if (oRes != null && oRes.Rows.Count > 0)
                {
                    sPasswordBO = oRes.Rows[0][0].ToString();
                }
                // As for profile 1, only type 2 gets an SQLOLEDB connection string, built the same
                // way.
                sConString = "";
                if (sDBType == "2")
                {
                    sConString = "Provider=SQLOLEDB; Data Source = " + sServerBO + "; Initial Catalog=" + sDBNameBO + "; User Id=" + sUserBO + ";Password=" + sPasswordBO + ";";
                }

                // Profile 2 is always inserted. When none of the five settings exists, every field
                // is empty except panel type 1.
                sSQL = "INSERT INTO MSDBP(DBPNUM, DBPDSC, DBPTIP, DBPSTP, DBPSRV, DBPPRT, DBPDBN, DBPUSR, DBPPWD, DBPCON, DBPACL, DBPST3) ";
                sSQL += "VALUES(2,'ERP', " + MSSDUtils.cStrings.sysQuotedStr(sDBType) + ", " + MSSDUtils.cStrings.sysQuotedStr(sDBTypePanel) + ",";
                sSQL += MSSDUtils.cStrings.sysQuotedStr(sServerBO) + ", '', " + MSSDUtils.cStrings.sysQuotedStr(sDBNameBO) + ", " + MSSDUtils.cStrings.sysQuotedStr(sUserBO) + ", ";
                sSQL += MSSDUtils.cStrings.sysQuotedStr(sPasswordBO) + ", " + MSSDUtils.cStrings.sysQuotedStr(sConString) + ", '', 'S')";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }

                // The copied settings are deleted only after profile 2 is stored, so a failure
                // before this point leaves them in BOERPDriverConfigs.
                ConvertUtils.Utils.BO_RunQryNoResult("DELETE FROM BOERPDriverConfigs WHERE CFGParameter IN('CFGToPDAConType', 'CFGToPDAConName', 'CFGToPDADBName', 'CFGToPDAUserName', 'CFGToPDAPassword')", ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }

                // Keeps the ERP server name for the routing comparison. For any other ERP type,
                // sDBSCon stays empty.
                if (sDBType == "1")
                {
                    sDBSCon = sServerBO;
                }

                // Transfere configurações de local de armazenamento do toPDA para a lista de bases da dados
                oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, "SELECT CFGValue FROM BOERPDriverConfigs WHERE CFGParameter = 'CFGToPCUseDBStandard'", ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                int nUsaDBSToPCConfig = 0;
                if (oRes != null && oRes.Rows.Count > 0)
                {
                    nUsaDBSToPCConfig = MSSDUtils.cConversions.sysStringToInt(oRes.Rows[0][0].ToString());
                }
                if (nUsaDBSToPCConfig == 1)
                {
                    oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, "SELECT CFGValue FROM BOERPDriverConfigs WHERE CFGParameter = 'CFGToPCDBSConType'", ref sErro);
                    if (sErro != "")
                    {
                        throw new System.Exception(sErro);
                    }
                    sDBType = "";
                    if (oRes != null && oRes.Rows.Count > 0)
                    {
                        sDBType = oRes.Rows[0][0].ToString();
                    }
                    // Profile 3 follows the same rules as profile 2: type copied unchanged, panel
                    // type 1, and a connection string only for type 2.
                    sDBTypePanel = "1";
                    oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, "SELECT CFGValue FROM BOERPDriverConfigs WHERE CFGParameter = 'CFGToPCDBSConName'", ref sErro);
                    if (sErro != "")
                    {
                        throw new System.Exception(sErro);
                    }
                    sServerBO = "";
                    if (oRes != null && oRes.Rows.Count > 0)
                    {
                        sServerBO = oRes.Rows[0][0].ToString();
                    }
                    oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, "SELECT CFGValue FROM BOERPDriverConfigs WHERE CFGParameter = 'CFGToPCDBSDBName'", ref sErro);
                    if (sErro != "")
                    {
                        throw new System.Exception(sErro);
                    }
                    sDBNameBO = "";
                    if (oRes != null && oRes.Rows.Count > 0)
                    {
                        sDBNameBO = oRes.Rows[0][0].ToString();
                    }
                    oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, "SELECT CFGValue FROM BOERPDriverConfigs WHERE CFGParameter = 'CFGToPCDBSUserName'", ref sErro);
                    if (sErro != "")
                    {
                        throw new System.Exception(sErro);
                    }
                    sUserBO = "";
                    if (oRes != null && oRes.Rows.Count > 0)
                    {
                        sUserBO = oRes.Rows[0][0].ToString();
                    }
                    oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, "SELECT CFGValue FROM BOERPDriverConfigs WHERE CFGParameter = 'CFGToPCDBSPassword'", ref sErro);
                    if (sErro != "")
                    {
                        throw new System.Exception(sErro);
                    }
                    sPasswordBO = "";
                    if (oRes != null && oRes.Rows.Count > 0)
                    {
                        sPasswordBO = oRes.Rows[0][0].ToString();
                    }
                    sConString = "";
                    if (sDBType == "2")
                    {
                        sConString = "Provider=SQLOLEDB; Data Source = " + sServerBO + "; Initial Catalog=" + sDBNameBO + "; User Id=" + sUserBO + ";Password=" + sPasswordBO + ";";
                    }
                    
                    sSQL = "INSERT INTO MSDBP(DBPNUM, DBPDSC, DBPTIP, DBPSTP, DBPSRV, DBPPRT, DBPDBN, DBPUSR, DBPPWD, DBPCON, DBPACL, DBPST3) ";
                    sSQL += "VALUES(3,'BD Standard', " + MSSDUtils.cStrings.sysQuotedStr(sDBType) + ", " + MSSDUtils.cStrings.sysQuotedStr(sDBTypePanel) + ",";
                    sSQL += MSSDUtils.cStrings.sysQuotedStr(sServerBO) + ", '', " + MSSDUtils.cStrings.sysQuotedStr(sDBNameBO) + ", " + MSSDUtils.cStrings.sysQuotedStr(sUserBO) + ", ";
                    sSQL += MSSDUtils.cStrings.sysQuotedStr(sPasswordBO) + ", " + MSSDUtils.cStrings.sysQuotedStr(sConString) + ", '', 'S')";
                    ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                    if (sErro != "")
                    {
                        throw new System.Exception(sErro);
                    }
                    // The five CFGToPCDBS* rows are deleted only on this branch, after profile 3
                    // is stored.
                    ConvertUtils.Utils.BO_RunQryNoResult("DELETE FROM BOERPDriverConfigs WHERE CFGParameter IN('CFGToPCDBSConType', 'CFGToPCDBSConName', 'CFGToPCDBSDBName', 'CFGToPCDBSUserName', 'CFGToPCDBSPassword')", ConvertUtils.Utils.BO_Database, ref sErro);
                    if (sErro != "")
                    {
                        throw new System.Exception(sErro);
                    }
                }
                else
                {
                    // Without the flag, profile 3 is still created with every field empty, so
                    // profiles 1 to 3 always exist once this point is passed.
                    sSQL = "INSERT INTO MSDBP(DBPNUM, DBPDSC, DBPTIP, DBPSTP, DBPSRV, DBPPRT, DBPDBN, DBPUSR, DBPPWD, DBPCON, DBPACL, DBPST3) ";
                    sSQL += "VALUES(3,'BD Standard', '', '', '', '', '', '', '', '', '', 'S')";
                    ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                    if (sErro != "")
                    {
                        throw new System.Exception(sErro);
                    }
                }

                // Transfere configurações de bases de dados do Routing
                int nDBProfileRouting = 100;
                // nDBProfileRouting starts at 100. That number is the routing profile, and it is
                // also the base that dashboard and online request profiles count up from, so those
                // begin at 101 whether or not 100 is used.
                oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, "SELECT CFGVAL FROM BOMSCFG WHERE CFGGRP = 'Routes_ODBC' AND CFGPAR = 'Use'", ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                int nUsaODBCRouting = 0;
                if (oRes != null && oRes.Rows.Count > 0)
                {
                    nUsaODBCRouting = MSSDUtils.cConversions.sysStringToInt(oRes.Rows[0][0].ToString());
                }
                // The rest of the routing step runs only when Routes_ODBC/Use parses to 1.
                // Otherwise no Rotas profile or DBProfile setting is written, and the Routes_ODBC
                // rows stay as they are.
                if (nUsaODBCRouting == 1)
                {
                    // Both type and panel type are fixed at 1 for routing.
                    sDBType = "1";
                    sDBTypePanel = "1";
                    oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, "SELECT CFGVAL FROM BOMSCFG WHERE CFGGRP = 'Routes_ODBC' AND CFGPAR = 'ODBC'", ref sErro);
                    if (sErro != "")
                    {
                        throw new System.Exception(sErro);
                    }
                    sServerBO = "";
                    if (oRes != null && oRes.Rows.Count > 0)
                    {
                        sServerBO = oRes.Rows[0][0].ToString();
                    }
                    // Routing reuses profile 2 when its ODBC name equals sDBSCon. Example: an ERP
                    // of type 1 with server X and Routes_ODBC/ODBC X gives DBProfile 2 and no
                    // Rotas row, while Y inserts profile 100. When the ERP is not type 1, sDBSCon
                    // is empty, so only an empty ODBC name matches.
                    if (sDBSCon != sServerBO )
                    {
                        // The Rotas profile names no database, whatever an earlier profile held.
                        sDBNameBO = "";
                        oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, "SELECT CFGVAL FROM BOMSCFG WHERE CFGGRP = 'Routes_ODBC' AND CFGPAR = 'USER'", ref sErro);
                        if (sErro != "")
                        {
                            throw new System.Exception(sErro);
                        }
                        sUserBO = "";
                        if (oRes != null && oRes.Rows.Count > 0)
                        {
                            sUserBO = oRes.Rows[0][0].ToString();
                        }
                        oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, "SELECT CFGVAL FROM BOMSCFG WHERE CFGGRP = 'Routes_ODBC' AND CFGPAR = 'PASS'", ref sErro);
                        if (sErro != "")
                        {
                            throw new System.Exception(sErro);
                        }
                        sPasswordBO = "";
                        if (oRes != null && oRes.Rows.Count > 0)
                        {
                            sPasswordBO = oRes.Rows[0][0].ToString();
                        }
                        // Routing profiles get no connection string.
                        sConString = "";

                        sSQL = "INSERT INTO MSDBP(DBPNUM, DBPDSC, DBPTIP, DBPSTP, DBPSRV, DBPPRT, DBPDBN, DBPUSR, DBPPWD, DBPCON, DBPACL, DBPST3) ";
                        sSQL += "VALUES(" + nDBProfileRouting.ToString() + ",'Rotas', " + MSSDUtils.cStrings.sysQuotedStr(sDBType) + ", " + MSSDUtils.cStrings.sysQuotedStr(sDBTypePanel) + ",";
                        sSQL += MSSDUtils.cStrings.sysQuotedStr(sServerBO) + ", '', " + MSSDUtils.cStrings.sysQuotedStr(sDBNameBO) + ", " + MSSDUtils.cStrings.sysQuotedStr(sUserBO) + ", ";
                        sSQL += MSSDUtils.cStrings.sysQuotedStr(sPasswordBO) + ", " + MSSDUtils.cStrings.sysQuotedStr(sConString) + ", '', 'S')";
                        ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                        if (sErro != "")
                        {
                            throw new System.Exception(sErro);
                        }
                        nRoutingProfile = nDBProfileRouting;
                    }
                    else
                    {
                        nRoutingProfile = 2;
                    }
                    // The chosen number is stored as text in a new Routes_ODBC/DBProfile row, and
                    // the Use row is kept.
                    ConvertUtils.Utils.BO_RunQryNoResult("INSERT INTO BOMSCFG(CFGGRP, CFGPAR, CFGVAL) VALUES ('Routes_ODBC', 'DBProfile', " + MSSDUtils.cStrings.sysQuotedStr(nRoutingProfile.ToString()) + ")", ConvertUtils.Utils.BO_Database, ref sErro);
                    if (sErro != "")
                    {
                        throw new System.Exception(sErro);
                    }
                    // ODBC, USER and PASS are deleted on both branches, including when profile 2
                    // is reused and USER and PASS were never read.
                    ConvertUtils.Utils.BO_RunQryNoResult("DELETE FROM BOMSCFG WHERE CFGGRP = 'Routes_ODBC' AND CFGPAR IN('ODBC', 'USER', 'PASS')", ConvertUtils.Utils.BO_Database, ref sErro);
                    if (sErro != "")
                    {
                        throw new System.Exception(sErro);
                    }
                }

                // One row per terminal with a non-empty DASH_ODBC, joined with its DASH_USR and
                // DASH_PWD values. The columns are server, user, password, and the terminal of the
                // DASH_ODBC row itself. Sorting by the first three keeps equal connections next
                // to each other for the loop below.
                sSQL = "SELECT TERVAL, USR, PWD, TERTER FROM MSTER ";
                sSQL += "LEFT JOIN(SELECT TERVAL AS USR, TERTER AS USRTER FROM MSTER WHERE TERPAR = 'DASH_USR') USR ON TERTER = USRTER ";
                sSQL += "LEFT JOIN(SELECT TERVAL AS PWD, TERTER AS PWDTER FROM MSTER WHERE TERPAR = 'DASH_PWD') TER ON TERTER = PWDTER ";
                sSQL += "WHERE TERPAR = 'DASH_ODBC' AND TERVAL <> '' ORDER BY 1, 2, 3";
                oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, sSQL, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                sServerBO = "";
                // The dashboard and online request profiles below name an ODBC source and no
                // database, whatever an earlier profile held.
                sDBNameBO = "";
                // Nothing in this block runs when no terminal has a non-empty DASH_ODBC, including
                // the DASH_* delete, so any DASH_USR or DASH_PWD rows then stay in MSTER.
                if (oRes != null && oRes.Rows.Count > 0)
                {
                    string sLastKeys = "";
                    // nDashCount counts rows, not profiles, so the number in a profile name is the
                    // position of that profile's first terminal in the sorted result.
                    int nDashCount = 1;
                    string sCodTer = "";

                    foreach (System.Data.DataRow dtbRow in oRes.Rows)
                    {
                        sDBType = "1";
                        sDBTypePanel = "1";
                        // A missing DASH_USR or DASH_PWD row comes back from the LEFT JOIN as
                        // DBNull, whose ToString is an empty string, so it is compared and stored
                        // as empty.
                        sServerBO = dtbRow[0].ToString();
                        sUserBO = dtbRow[1].ToString();
                        sPasswordBO = dtbRow[2].ToString();
                        sCodTer = dtbRow[3].ToString();
                        sConString = "";

                        // A new profile starts whenever the server;user;password key differs from
                        // the previous row's key. Example: rows (A,u,p,T1), (A,u,p,T2), (B,u,p,T3)
                        // create 101 'Dashboards 1' for A and 102 'Dashboards 3' for B.
                        if (sLastKeys != sServerBO + ";" + sUserBO + ";" + sPasswordBO)
                        {
                            nDBProfileRouting += 1;
                            sSQL = "INSERT INTO MSDBP(DBPNUM, DBPDSC, DBPTIP, DBPSTP, DBPSRV, DBPPRT, DBPDBN, DBPUSR, DBPPWD, DBPCON, DBPACL, DBPST3) ";
                            sSQL += "VALUES(" + nDBProfileRouting.ToString() + ",'Dashboards " + nDashCount.ToString() + "', " + MSSDUtils.cStrings.sysQuotedStr(sDBType) + ", " + MSSDUtils.cStrings.sysQuotedStr(sDBTypePanel) + ",";
                            sSQL += MSSDUtils.cStrings.sysQuotedStr(sServerBO) + ", '', " + MSSDUtils.cStrings.sysQuotedStr(sDBNameBO) + ", " + MSSDUtils.cStrings.sysQuotedStr(sUserBO) + ", ";
                            sSQL += MSSDUtils.cStrings.sysQuotedStr(sPasswordBO) + ", " + MSSDUtils.cStrings.sysQuotedStr(sConString) + ", '', 'S')";
                            ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                            if (sErro != "")
                            {
                                throw new System.Exception(sErro);
                            }
                            sLastKeys = sServerBO + ";" + sUserBO + ";" + sPasswordBO;
                        }
                        // Each terminal gets a DASH_DBProfile row that points at the current
                        // profile number, which is either the profile just created or the one
                        // shared with the previous row. In the example above, T1 and T2 get 101
                        // and T3 gets 102.
                        sSQL = "INSERT INTO MSTER(TERPAR, TERVAL, TERACL, TERST3, TERTER, TERDSC, TERGRP, TERST1, TERST2) VALUES (";
                        sSQL += "'DASH_DBProfile', '" + nDBProfileRouting.ToString() + "', '', 'S', " + sCodTer + ", '', '', '', '')";
                        ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                        if (sErro != "")
                        {
                            throw new System.Exception(sErro);
                        }
                        nDashCount += 1;
                    }
                    // The old per-terminal connection rows are removed only after every terminal
                    // has its DASH_DBProfile row.
                    ConvertUtils.Utils.BO_RunQryNoResult("DELETE FROM MSTER WHERE TERPAR IN('DASH_ODBC', 'DASH_USR', 'DASH_PWD')", ConvertUtils.Utils.BO_Database, ref sErro);
                    if (sErro != "")
                    {
                        throw new System.Exception(sErro);
                    }
                }

                // Online request connections are grouped the same way as dashboards. The ORDER BY
                // places equal OLRODB, OLRUSR and OLRPWD values next to each other, so one profile
                // serves each run of equal rows.
                sSQL = "SELECT OLRCOD, OLRODB, OLRUSR, OLRPWD, OLRACL FROM MSOLR ORDER BY OLRODB, OLRUSR, OLRPWD";
                oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, sSQL, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                sServerBO = "";
                string sCodOLR = "";
                string sACL = "";
                if (oRes != null && oRes.Rows.Count > 0)
                {
                    // sLastKeys and nDashCount restart here, but profile numbers continue from the
                    // last dashboard profile. After dashboards 101 and 102, the first online
                    // request profile is 103, 'Online Request 1'.
                    string sLastKeys = "";
                    int nDashCount = 1;

                    foreach (System.Data.DataRow dtbRow in oRes.Rows)
                    {
                        sDBType = "1";
                        sDBTypePanel = "1";
                        // sCodOLR identifies the row to rewrite, and sACL holds its current
                        // OLRACL, which is changed below.
                        sCodOLR = dtbRow[0].ToString();
                        sServerBO = dtbRow[1].ToString();
                        sUserBO = dtbRow[2].ToString();
                        sPasswordBO = dtbRow[3].ToString();
                        sACL = dtbRow[4].ToString();
                        sConString = "";

                        if (sLastKeys != sServerBO + ";" + sUserBO + ";" + sPasswordBO)
                        {
                            nDBProfileRouting += 1;
                            sSQL = "INSERT INTO MSDBP(DBPNUM, DBPDSC, DBPTIP, DBPSTP, DBPSRV, DBPPRT, DBPDBN, DBPUSR, DBPPWD, DBPCON, DBPACL, DBPST3) ";
                            sSQL += "VALUES(" + nDBProfileRouting.ToString() + ",'Online Request " + nDashCount.ToString() + "', " + MSSDUtils.cStrings.sysQuotedStr(sDBType) + ", " + MSSDUtils.cStrings.sysQuotedStr(sDBTypePanel) + ",";
                            sSQL += MSSDUtils.cStrings.sysQuotedStr(sServerBO) + ", '', " + MSSDUtils.cStrings.sysQuotedStr(sDBNameBO) + ", " + MSSDUtils.cStrings.sysQuotedStr(sUserBO) + ", ";
                            sSQL += MSSDUtils.cStrings.sysQuotedStr(sPasswordBO) + ", " + MSSDUtils.cStrings.sysQuotedStr(sConString) + ", '', 'S')";
                            ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                            if (sErro != "")
                            {
                                throw new System.Exception(sErro);
                            }
                            sLastKeys = sServerBO + ";" + sUserBO + ";" + sPasswordBO;
                        }

                        // sysSetString places the current profile number at position 1 of OLRACL,
                        // using the sMSSSEPACL separator.
                        sACL =  MSSDUtils.cStrings.sysSetString(sACL, 1, MSSDUtils.cStrings.sMSSSEPACL.ToString(), nDBProfileRouting.ToString());
                        // The three connection columns are blanked in the same update that stores
                        // the new OLRACL. The row is matched on OLRCOD, passed through
                        // sysQuotedStr.
                        sSQL = "UPDATE MSOLR SET OLRODB = '', OLRUSR = '', OLRPWD = '', OLRACL = " + MSSDUtils.cStrings.sysQuotedStr(sACL) + " WHERE OLRCOD = " + MSSDUtils.cStrings.sysQuotedStr(sCodOLR);

                        ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                        if (sErro != "")
                        {
                            throw new System.Exception(sErro);
                        }
                        // This counts rows, so online request profile names can skip numbers, just
                        // like dashboard names.
                        nDashCount += 1;
                    }
                }

                // Atualiza Tabelas der ERP
                int nLastTerm = 0;
                // Filters are written for every number from 1 to the highest terminal in MSTER,
                // including numbers that have no rows of their own, and none when MSTER has no
                // terminal.
                oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, "SELECT MAX(CAST(TERTER AS INT)) FROM MSTER", ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                if (oRes != null && oRes.Rows.Count > 0)
                {
                    nLastTerm = MSSDUtils.cConversions.sysStringToInt(oRes.Rows[0][0].ToString());
                }
                // nFCAT numbers the filter sets, and the D3 format gives FCAT001, FCAT002 and so
                // on. Set 1 is the Famílias and Sub Famílias pair, followed by one set for each
                // MSTLC row.
                int nFCAT = 1;
                // All FCAT001 rows go into one multi-row INSERT with six rows per terminal. With
                // nLastTerm 3, the statement carries 18 rows.
                sSQL = "INSERT INTO MSTER(TERPAR, TERVAL, TERACL, TERST3, TERTER, TERDSC, TERGRP, TERST1, TERST2) VALUES ";
                for (int i = 1; i <= nLastTerm; i++)
                {
                    // This comma joins a terminal's block to the previous one. Inside a block, the
                    // first five rows end with a comma and the sixth does not, so the statement
                    // never ends with a comma.
                    if (i > 1)
                    {
                        sSQL += ",";
                    }
                    // TERST1 is '1' on the top-level rows and '2' on the .001 sublevel rows. The
                    // .S1 values hold a SELECT stored as text, and the .S2 values hold a filter
                    // condition.
                    sSQL += "('FCAT" + nFCAT.ToString("D3") + "', 'Famílias', '', '', " + i.ToString() + ", '', '', '1', ''),";
                    sSQL += "('FCAT" + nFCAT.ToString("D3") + ".S1', 'SELECT FAMCOD, FAMDSC FROM MSFAM', '', '', " + i.ToString() + ", '', '', '1', ''),";
                    // The doubled quotes escape single quotes inside the SQL literal, so TERVAL is
                    // stored as ARTFAM = '[FCAT01]', with the bracketed token kept as literal
                    // text.
                    sSQL += "('FCAT" + nFCAT.ToString("D3") + ".S2', 'ARTFAM = ''[FCAT01]''', '', '', " + i.ToString() + ", '', '', '1', ''),";
                    sSQL += "('FCAT" + nFCAT.ToString("D3") + ".001', 'Sub Famílias', '', '', " + i.ToString() + ", '', '', '2', ''),";
                    sSQL += "('FCAT" + nFCAT.ToString("D3") + ".001.S1', 'SELECT SFMSFM, SFMDSC FROM MSSFM WHERE SFMFAM = ''[FCAT01]''', '', '', " + i.ToString() + ", '', '', '2', ''),";
                    sSQL += "('FCAT" + nFCAT.ToString("D3") + ".001.S2', 'ARTSFM = ''[FCAT02]''', '', '', " + i.ToString() + ", '', '', '2', '')";
                }
                // With no terminal, sSQL is only the INSERT header with no rows, so it is not run.
                // sErro is then still empty from the previous call, and the check below passes.
                if (nLastTerm > 0)
                {
                    ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                }
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }

                // Each MSTLC row with TLCCDX = 'C' becomes its own filter set, numbered after
                // FCAT001.
                oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, "SELECT TLCNUM, TLCDSC FROM MSTLC WHERE TLCCDX = 'C'", ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                // nLastTerm > 0 is needed here as well, or each INSERT below would have no rows.
                if (oRes != null && oRes.Rows.Count > 0 && nLastTerm > 0)
                {
                    foreach (System.Data.DataRow dtbRow in oRes.Rows)
                    {
                        sSQL = "INSERT INTO MSTER(TERPAR, TERVAL, TERACL, TERST3, TERTER, TERDSC, TERGRP, TERST1, TERST2) VALUES ";
                        // nFCAT is incremented before use, so the first MSTLC row gets FCAT002.
                        // Each set is sent as its own INSERT with three rows per terminal.
                        nFCAT += 1;
                        for (int i = 1; i <= nLastTerm; i++)
                        {
                            if (i > 1)
                            {
                                sSQL += ",";
                            }
                            // The set label is TLCDSC passed through sysQuotedStr, and the .S1
                            // value is left empty.
                            sSQL += "('FCAT" + nFCAT.ToString("D3") + "', " + MSSDUtils.cStrings.sysQuotedStr(dtbRow["TLCDSC"].ToString()) + ", '', '', " + i.ToString() + ", '', '', '1', ''),";
                            sSQL += "('FCAT" + nFCAT.ToString("D3") + ".S1', '', '', '', " + i.ToString() + ", '', '', '1', ''),";
                            // The filter keeps ARTCOD values listed in MSTLD for this TLCNUM.
                            // Example: TLCNUM 7 gives ARTCOD IN (SELECT TLDART FROM MSTLD WHERE
                            // TLDNUM = 7).
                            sSQL += "('FCAT" + nFCAT.ToString("D3") + ".S2', 'ARTCOD IN (SELECT TLDART FROM MSTLD WHERE TLDNUM = " + dtbRow["TLCNUM"].ToString() + ")', '', '', " + i.ToString() + ", '', '', '1', '')";
                        }
                        ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                        if (sErro != "")
                        {
                            throw new System.Exception(sErro);
                        }
                    }
                }

                // Atualiza chaves dos utilizadores
                oRes = ConvertUtils.Utils.BO_RunQryWithResult(ConvertUtils.Utils.BO_Database, "SELECT * FROM MSUSR", ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                // Every MSUSR row gets new key values, whatever USRACL held before.
                if (oRes != null && oRes.Rows.Count > 0)
                {
                    // Declared once and reused across iterations through the ref parameters of the
                    // encryption helpers.
                    string sKeyPU = null;
                    string sKeyPROt = null, sKeyPRO = null;
                    foreach (System.Data.DataRow dtbRow in oRes.Rows)
                    {
                        sACL = dtbRow["USRACL"].ToString();

                        // A new sKeyPU and sKeyPROt pair is generated for each user. A false
                        // result throws with the message the helper left in sErro.
                        if (!MSSDUtils.cEncryption.Encrypt_GenerateUserKeyPair(ref sKeyPU, ref sKeyPROt, ref sErro))
                        {
                            throw new System.Exception(sErro);
                        }

                        // Encrypt_MSS writes its result into sKeyPRO. The next line then replaces
                        // sKeyPU with that result behind the MIGRATIONV50: prefix.
                        if (!MSSDUtils.cEncryption.Encrypt_MSS(sKeyPU, "<MIGRATION_PASSWORD>", "<ENCRYPTION_KEY>", ref sKeyPRO, ref sErro))
                        {
                            throw new System.Exception(sErro);
                        }
                        sKeyPU = "MIGRATIONV50:" + sKeyPRO;

                        // Position 6 of USRACL receives sKeyPROt as generated, and position 7
                        // receives the prefixed encrypted value. Both are set with sysSetString
                        // and the sMSSSEPACL separator.
                        sACL = MSSDUtils.cStrings.sysSetString(sACL, 6, MSSDUtils.cStrings.sMSSSEPACL.ToString(), sKeyPROt);
                        sACL = MSSDUtils.cStrings.sysSetString(sACL, 7, MSSDUtils.cStrings.sMSSSEPACL.ToString(), sKeyPU);
                        // The update is matched on USRUSR from the same row, passed through
                        // sysQuotedStr.
                        sSQL = "UPDATE MSUSR SET USRACL = " + MSSDUtils.cStrings.sysQuotedStr(sACL) + " WHERE USRUSR = " + MSSDUtils.cStrings.sysQuotedStr(dtbRow["USRUSR"].ToString());
                        ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                        if (sErro != "")
                        {
                            throw new System.Exception(sErro);
                        }
                    }
                }

                // Atualiza versão dos manuais
                sSQL = "UPDATE BOERPFieldMaps SET FMVersion = 'MS50'";
                // Every row in BOERPFieldMaps, and below in BOERPTableDefs, is stamped MS50,
                // because neither update has a WHERE clause.
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                sSQL = "UPDATE BOERPTableDefs SET TDVersion = 'MS50'";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }
                // Sets TPDTIP to 'I' for the ten listed TPDCOD values. The TPDTIP <> 'I' test
                // skips rows that already hold 'I' and, under SQL comparison rules, rows where
                // TPDTIP is NULL.
                sSQL = "UPDATE MSTPD SET TPDTIP = 'I' WHERE TPDCOD IN ('DEPB', 'DESP', 'NCLI', 'NFRN', 'NPRP', 'OPRT', 'RCON', 'REQP', 'SRVC', 'VISI') AND TPDTIP <> 'I'";
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }

                //Arranca com o processo de migração
                sSQL = "UPDATE BOMSCFG SET CFGVAL = '5' WHERE CFGPAR = 'DATABASEVERSION'";
                // This runs last, so DATABASEVERSION reaches '5' only when every earlier statement
                // has succeeded. A failure anywhere before this leaves the stored version
                // unchanged.
                ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new System.Exception(sErro);
                }

                bRes = true;
            }
            catch (System.Exception ex)
            {
                // For helper failures, the message is the sErro text thrown above. Exceptions from
                // other calls, such as conversions or the key helpers, are caught here too.
                sErro = ex.Message;
                // An empty message is replaced with a fixed Portuguese text meaning an unknown
                // error occurred while updating the backoffice database, so the caller never gets
                // false with an empty sErro.
                if (sErro == "")
                {
                    sErro = "Erro desconhecido a atualizar a base de dados do backoffice";
                }
                bRes = false;
                // The message is both logged here and returned to the caller through sErro.
                ConvertUtils.Utils.pWriteLogError(sErro);
            }
            return bRes;
        }
    }
}
