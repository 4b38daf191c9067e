/*
 * Brings the back office to version 1 by running one long, fixed sequence of statements on
 * Utils.BO_Database. Every statement goes through Utils.BO_RunQryNoResult, or through
 * BO_RunQryWithResult for the two MSTPD reads. Each call reports failure only through the shared
 * sErro text, which the method turns into an exception so that control jumps to a single catch.
 * The sequence depends on state set elsewhere: the connection must be open, Utils.IniPath must
 * name the folder of MSSBO.INI, and Utils.BackType decides column widths for MSLOG and two ERP
 * tables. Order matters near the end, where the MSTPD passes and updates rely on values written by
 * the earlier ones.
 */
using System;
using System.Data;
using ConvertUtils;
using MSSDUtils;

namespace GarreTor
{
    partial class UpdateBOMS50
    {
        /// <summary>
        /// Upgrades the back-office database to version 1. It creates the configuration, target,
        /// log, ERP mapping, user-sync and keyword tables, copies the INI settings into BOMSCFG,
        /// reworks MSTPD document types and MSTER options, and finally records the version. It
        /// returns true only when the last statement has run. On any checked failure, sErro holds a
        /// non-empty message, the message is logged, and the method returns false.
        /// </summary>
        static private bool Release1(ref string sErro)
        {
            // This stays false unless execution reaches the end of the try block.
            bool bOK = false;
            // sSQL is overwritten before every step and is not included in the message, so the
            // logged error carries only the text the helper put in sErro, not the statement that
            // failed.
            string sSQL = "";
            // sErro is cleared on entry. Each checked step compares it with "" straight after its
            // call and turns a non-empty value into an exception, so the catch block is the one
            // place where failures end up.
            sErro = "";
            // Exceptions raised inside the helpers themselves, not only those built from sErro,
            // end in the same catch, so every kind of failure leaves bOK false.
            try
            {
                // TABELAS
                sSQL = "CREATE TABLE BOMSCFG (CFGGRP VARCHAR (50), CFGPAR VARCHAR (255), CFGVAL VARCHAR (255), PRIMARY KEY (CFGGRP, CFGPAR ASC))";
                // BO_RunQryNoResult takes the statement first and the connection second, while
                // BO_RunQryWithResult further down takes the connection first. New steps must keep
                // each helper's own argument order.
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                // sErro is never cleared between steps; it is still empty here only because every
                // earlier non-empty value threw. A new step that skipped this check would leave
                // its message in sErro, and the next step's check would then throw with the wrong
                // message.
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // This index covers the same columns as the BOMSCFG primary key.
                sSQL = "CREATE INDEX PAR1 ON BOMSCFG (CFGGRP, CFGPAR)";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // There is one target row per client, year, month, article and salesman. Quantity
                // and value are DECIMAL(12,3), which allows up to nine digits before the point and
                // three after.
                sSQL = "CREATE TABLE BOMSETA(ETACLI VARCHAR (60), ETAANO VARCHAR (8), ETAMES VARCHAR (4), ETAART VARCHAR (60), ETAQTD DECIMAL(12,3), ETAVAL DECIMAL(12,3), ETAACL VARCHAR (2000), ETAVND VARCHAR (100), PRIMARY KEY (ETACLI,ETAANO,ETAMES,ETAART,ETAVND ASC))";
                // ETAANO and ETAMES are text, so they compare character by character: '10' sorts
                // before '9' unless the stored months are padded with a leading zero.
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // BOETA1 repeats the five primary key columns in the same order, as PAR1 does for
                // BOMSCFG.
                sSQL = "CREATE INDEX BOETA1 ON BOMSETA (ETACLI,ETAANO,ETAMES,ETAART,ETAVND)";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // This is the same target shape as BOMSETA without the article column, keyed by
                // client, year, month and salesman.
                sSQL = "CREATE TABLE BOMSEST(ESTCLI VARCHAR (60), ESTANO VARCHAR (8), ESTMES VARCHAR (4), ESTVLF DECIMAL(12,3), ESTACL VARCHAR (2000), ESTVND VARCHAR (100), PRIMARY KEY (ESTCLI,ESTANO,ESTMES,ESTVND ASC))";
                // ESTVLF is the only amount here, where BOMSETA has separate quantity and value
                // columns. ESTACL is the same 2000-character text column as ETAACL.
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // BOEST1 repeats the four key columns of BOMSEST in key order.
                sSQL = "CREATE INDEX BOEST1 ON BOMSEST (ESTCLI,ESTANO,ESTMES,ESTVND)";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // Objectives are keyed by start date text, end date text and salesman, so one
                // salesman cannot have two objectives with the same period bounds.
                sSQL = "CREATE TABLE BOMSOBJ(OBJDTI VARCHAR (16), OBJDTF VARCHAR (16), OBJDSC VARCHAR (60), OBJVOB DECIMAL(12,3), OBJVAT DECIMAL(12,3), OBJACL VARCHAR (2000), OBJVND VARCHAR (100), PRIMARY KEY (OBJDTI,OBJDTF,OBJVND ASC))";
                // OBJDTI and OBJDTF are 16-character text, so the period bounds are compared as
                // strings, not as dates, both in the key and in any range query on them.
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // BOOBJ1 follows the key order of BOMSOBJ: start text, end text, then salesman.
                sSQL = "CREATE INDEX BOOBJ1 ON BOMSOBJ (OBJDTI,OBJDTF,OBJVND)";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // The version row starts at '0' and is raised to '1' only by the last statement of
                // the upgrade. A run that stops at any checked step before that leaves the stored
                // version at '0'.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('DATABASE','DATABASEVERSION', '0')";
                // ReadVersion in MainWindow turns both a missing BOMSCFG and this '0' into 0. The
                // window therefore shows the same number for a base that never started this
                // upgrade and for one where it stopped after this row.
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // Each setting is read from MSSBO.INI in Utils.IniPath and embedded in a SQL
                // string literal. Single quotes are replaced by an acute accent rather than
                // doubled, so the quoting stays intact but the stored text differs from the INI
                // text. For example, O'Neil is stored as O´Neil. Every later INI copy follows the
                // same rule.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Routes_ODBC','Use', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Routes_ODBC", "Use").Replace("'", "´") + "')";
                // The INI path is rebuilt from Utils.IniPath for every key, the same folder
                // MainWindow used when it read DB_Type. Each value is read only when its own
                // INSERT is built.
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // ODBC, USER, PASS and SQL join Use under group 'Routes_ODBC'. Because the key is
                // (CFGGRP, CFGPAR), a parameter name used in one group may be reused in another
                // group without clashing.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Routes_ODBC','ODBC', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Routes_ODBC", "ODBC").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Routes_ODBC','USER', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Routes_ODBC", "USER").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // CFGVAL is VARCHAR(255). What happens to a longer INI value depends on the
                // engine; if the engine reports an error, the step throws like any other.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Routes_ODBC','PASS', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Routes_ODBC", "PASS").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // SQL is the last Routes_ODBC key. The five rows are sent one by one, so a failure
                // here comes after Use, ODBC, USER and PASS have already been sent.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Routes_ODBC','SQL', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Routes_ODBC", "SQL").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // The INI section and the stored group are both 'AT' here. Most of the copies that
                // follow keep the INI section name as the group; only the SAFT-PT and FilesPath
                // rows map to a different name.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AT','EXCLUDE_COM_INTERNATIONAL', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AT", "EXCLUDE_COM_INTERNATIONAL").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // The Company keys keep their INI section and key names as CFGGRP and CFGPAR, so a
                // reader can look up the same section and key pair it would have used in
                // MSSBO.INI.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Company','TaxRegistrationNumber', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Company", "TaxRegistrationNumber").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Company','Name', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Company", "Name").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Company','Address', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Company", "Address").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Company','City', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Company", "City").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Company','PostalCode', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Company", "PostalCode").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // Country closes the first run of Company keys. The AT rows come next and the
                // remaining Company keys follow them; row order plays no part in the key.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Company','Country', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Company", "Country").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // Each (CFGGRP, CFGPAR) pair is inserted once. Inserting a pair already present,
                // such as a second 'AT' and 'User' row, would break the primary key and stop the
                // upgrade at that step.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AT','User', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AT", "User").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AT','Password', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AT", "Password").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AT','URLDocTransporte', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AT", "URLDocTransporte").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AT','ComMode', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AT", "ComMode").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AT','ComProfile', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AT", "ComProfile").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // ConnectionName is the last AT key copied in this run.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AT','ConnectionName', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AT", "ConnectionName").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // The value is stored under group 'SAFT-PT' but is read from the 'Company' section
                // of the INI, so the database group and the INI section differ for this key.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('SAFT-PT','DEFAULT_EXPORT_FOLDER', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Company", "DEFAULT_EXPORT_FOLDER").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // CRC and the Company keys after it go back to the plain rule, where group and key
                // both match the INI.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Company','CRC', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Company", "CRC").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Company','Currency', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Company", "Currency").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Company','Phone', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Company", "Phone").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Company','Fax', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Company", "Fax").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Company','Email', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Company", "Email").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Company','Website', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Company", "Website").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // RegistrationNumber is the last Company key stored under its own name. The next
                // Company read, Layout, is stored under another group and name.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Company','RegistrationNumber', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Company", "RegistrationNumber").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // The value is stored as Config/FilesPath but is read from the Company/Layout key
                // of the INI.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Config','FilesPath', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Company", "Layout").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // From here each Config key is copied under the same group and key it has in the
                // INI, unlike FilesPath just above.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Config','CommunicationPath', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Config", "CommunicationPath").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Config','Templates_Path', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Config", "Templates_Path").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Config','ReportsPath', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Config", "ReportsPath").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Config','ImagesPath', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Config", "ImagesPath").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Config','Language', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Config", "Language").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Config','ClipArtPath', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Config", "ClipArtPath").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Config','UpdatePath', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Config", "UpdatePath").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('Config','MISCommunicator', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Config", "MISCommunicator").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // RESULT is the only key copied from the PRINT section.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('PRINT','RESULT', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "PRINT", "RESULT").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // All AutomaticProcess settings are copied key for key, with the same group and
                // parameter names as in the INI.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocEmail', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocEmail").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocEmailServerType', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocEmailServerType").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocEmailServer', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocEmailServer").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocEmailAccount', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocEmailAccount").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocEmailUser', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocEmailUser").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocEmailPass', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocEmailPass").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocEmailSender', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocEmailSender").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocEmailForceRecipient', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocEmailForceRecipient").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocEmailRecipient', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocEmailRecipient").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // Values are copied as text whatever they hold, so a number such as
                // ProcessDocImpressoraNVias stays a string in CFGVAL and comes back to any reader
                // as text.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocImprimir', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocImprimir").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocImpressora', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocImpressora").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocImpressoraNVias', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocImpressoraNVias").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocGuardarCopiaPDF', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocGuardarCopiaPDF").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocFax', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocFax").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocFaxServer', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocFaxServer").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocFaxPrefix', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocFaxPrefix").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocLogo', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocLogo").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocNomeEmpr', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocNomeEmpr").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessDocDadosEmp', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessDocDadosEmp").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // ProcessMsgTerminals starts the message keys of AutomaticProcess. They follow the
                // same copy rule as the document keys before them.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessMsgTerminals', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessMsgTerminals").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessMsgEmail', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessMsgEmail").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessMsgEmailServerType', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessMsgEmailServerType").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessMsgEmailServer', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessMsgEmailServer").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessMsgEmailAccount', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessMsgEmailAccount").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessMsgEmailUser', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessMsgEmailUser").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessMsgEmailPass', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessMsgEmailPass").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','ProcessMsgEmailSender', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "ProcessMsgEmailSender").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // Log is the last value read from MSSBO.INI; no later step in this method reads
                // the INI.
                sSQL = "INSERT INTO BOMSCFG(CFGGRP,CFGPAR,CFGVAL) VALUES('AutomaticProcess','Log', '" + cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "AutomaticProcess", "Log").Replace("'", "´") + "')";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // MSLOG has a fixed set of leading columns. The width of the remaining columns
                // depends on Utils.BackType. When it is "2" or "3" the wide columns are
                // NVARCHAR(MAX); otherwise they are bounded VARCHAR columns. Both branches name
                // the same columns in the same order and both close the column list, so code that
                // reads MSLOG sees the same names either way.
                sSQL = "CREATE table MSLOG (LOGSTP VARCHAR(60),LOGGRP VARCHAR(40),LOGDAT VARCHAR(16),LOGHOR VARCHAR(12),LOGTYP BIGINT,LOGMSG VARCHAR(2000),LOGOBS VARCHAR(6000), ";
                // BackType is compared as text, so any value other than "2" or "3" takes the
                // bounded branch.
                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    // Each piece ends with ", " or ") " so the two appends join into one column
                    // list. The first piece ends after LOGDT1, and the second starts with LOGDT2
                    // and closes the statement.
                    sSQL += "LOGREF NVARCHAR(MAX),LOGSTS BIGINT,LOGPRT VARCHAR(30),LOGEXR VARCHAR(60),LOGTPD VARCHAR(20),LOGSER VARCHAR(20),LOGNDC BIGINT,LOGLIN BIGINT,LOGDT1 NVARCHAR(MAX), ";
                    sSQL += "LOGDT2 NVARCHAR(MAX),LOGDT3 NVARCHAR(MAX),LOGDT4 NVARCHAR(MAX),LOGDT5 NVARCHAR(MAX),LOGUSR VARCHAR(120),LOGACL NVARCHAR(MAX),LOGTER INT,LOGST1 VARCHAR(1),LOGST2 VARCHAR(1),LOGST3 VARCHAR(1)) ";
                }
                else
                {
                    // The bounded widths here, such as LOGREF VARCHAR(1000) and LOGACL
                    // VARCHAR(4000), cap what a log row can hold on other BackType values.
                    sSQL += "LOGREF VARCHAR(1000),LOGSTS BIGINT,LOGPRT VARCHAR(30),LOGEXR VARCHAR(60),LOGTPD VARCHAR(20),LOGSER VARCHAR(20),LOGNDC BIGINT,LOGLIN BIGINT,LOGDT1 VARCHAR(200), ";
                    sSQL += "LOGDT2 VARCHAR(200),LOGDT3 VARCHAR(200),LOGDT4 VARCHAR(200),LOGDT5 VARCHAR(200),LOGUSR VARCHAR(120),LOGACL VARCHAR(4000),LOGTER INT,LOGST1 VARCHAR(1),LOGST2 VARCHAR(1),LOGST3 VARCHAR(1)) ";
                }
                // One call runs whichever CREATE the branch built, and the check after it is the
                // same for both.
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // LOG1 indexes LOGSTP alone; LOG3 below also starts with LOGSTP and adds LOGTER.
                sSQL = "CREATE INDEX LOG1 ON MSLOG (LOGSTP)";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // LOG2 orders its columns from LOGEXR down to LOGLIN, so a lookup that supplies
                // the leading columns can use it.
                sSQL = "CREATE INDEX LOG2 ON MSLOG (LOGEXR,LOGTPD,LOGSER,LOGNDC,LOGLIN)";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // LOG3 is unique on (LOGSTP, LOGTER). The same stamp may appear for different
                // terminals, but inserting the same stamp twice for one terminal fails.
                sSQL = "CREATE UNIQUE INDEX LOG3 ON MSLOG (LOGSTP, LOGTER)";
                // MSLOG was created a few steps earlier in this same run and nothing has been
                // inserted since, so it is empty when the unique index is built and no existing
                // duplicates can block it.
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // Driver settings are one value per parameter name, since CFGParameter is the
                // whole key.
                sSQL = "CREATE TABLE BOERPDriverConfigs (CFGParameter VARCHAR (100), CFGValue VARCHAR (2000), PRIMARY KEY (CFGParameter ASC))";
                // The table is created empty; this method puts no rows in it.
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // The same BackType split as for MSLOG: FMDefValue is NVARCHAR(MAX) when BackType
                // is "2" or "3", and VARCHAR(1000) otherwise. The key columns are identical in
                // both branches.
                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    // Only FMDefValue changes between the branches. It is not in the key, so the
                    // five-column primary key is the same whatever BackType holds.
                    sSQL = "CREATE TABLE BOERPFieldMaps (FMVersion VARCHAR(10), FMFldRowId INT, FMERP INT, FMNSQL INT, FMTableID VARCHAR(25), FMDefValue NVARCHAR(MAX), PRIMARY KEY (FMVersion, FMFldRowId, FMERP, FMNSQL, FMTableID ASC))";
                }
                else
                {
                    sSQL = "CREATE TABLE BOERPFieldMaps (FMVersion VARCHAR(10), FMFldRowId INT, FMERP INT, FMNSQL INT, FMTableID VARCHAR(25), FMDefValue VARCHAR(1000), PRIMARY KEY (FMVersion, FMFldRowId, FMERP, FMNSQL, FMTableID ASC))";
                }
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // The same BackType split: the text columns are NVARCHAR(MAX) when BackType is "2"
                // or "3", and bounded VARCHAR otherwise. TDSQLText is the widest bounded one, at
                // 8000. The primary key is the same in both branches.
                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    // In this branch the filter, join, master and SQL text columns are
                    // NVARCHAR(MAX), so the column itself does not cap their length.
                    sSQL = "CREATE TABLE BOERPTableDefs (TDVersion VARCHAR (10), TDTableID VARCHAR (25), TDERP INT, TDNSQL INT, TDFilter NVARCHAR(MAX), TDJoins NVARCHAR(MAX), TDMaster NVARCHAR(MAX), TDDist INT, TDAdvMode INT, TDSQLText NVARCHAR(MAX), TDFldDateChanged NVARCHAR(MAX), TDFldHourChanged NVARCHAR(MAX), TDFldSalesman NVARCHAR(MAX), TDFilterValidate NVARCHAR(MAX), PRIMARY KEY (TDVersion, TDTableID, TDERP, TDNSQL ASC))";
                }
                else
                {
                    // The bounded branch gives TDSQLText 8000 characters and TDFilter, TDJoins and
                    // TDFilterValidate 4000 each. SQL text longer than that exceeds the column on
                    // these back ends.
                    sSQL = "CREATE TABLE BOERPTableDefs (TDVersion VARCHAR (10), TDTableID VARCHAR (25), TDERP INT, TDNSQL INT, TDFilter VARCHAR(4000), TDJoins VARCHAR(4000), TDMaster VARCHAR(1000), TDDist INT, TDAdvMode INT, TDSQLText VARCHAR(8000), TDFldDateChanged VARCHAR(1000), TDFldHourChanged VARCHAR(1000), TDFldSalesman VARCHAR(1000), TDFilterValidate VARCHAR(4000), PRIMARY KEY (TDVersion, TDTableID, TDERP, TDNSQL ASC))";
                }
                // After this call both ERP definition tables exist, with column names that match
                // across BackType values.
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // BOERPUSRSync is keyed by salesman index and table ID. The date and time columns
                // are eight and six characters wide, which matches the AAAAMMDD and HHMMSS forms
                // named in the keyword descriptions below.
                sSQL = "CREATE TABLE BOERPUSRSync (VTBLVendIdx VARCHAR(120),  VTBLTblID VARCHAR(6), VTBLLastSyncDate VARCHAR(8), VTBLLastSyncTime VARCHAR(6), VTBLSync INT, VTBLKill INT, PRIMARY KEY (VTBLVendIdx ASC, VTBLTblID ASC))";
                // VTBLTblID is six characters. The date and time are separate text columns, so a
                // sync moment is stored as two strings rather than one date value.
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // This has the same key as BOERPUSRSync: one row per salesman index and table ID.
                sSQL = "CREATE TABLE BOERPUSRTables (VTBLVendIdx VARCHAR(120), VTBLTblID VARCHAR(6), VTBLSQLs VARCHAR(200), VTBLLastSyncDate VARCHAR(8), VTBLLastSyncTime VARCHAR(6), PRIMARY KEY (VTBLVendIdx ASC, VTBLTblID ASC))";
                // BOERPUSRTables repeats the last-sync columns of BOERPUSRSync and adds VTBLSQLs,
                // a 200-character text column.
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // Log rows are unique per salesman index and stamp text.
                sSQL = "CREATE TABLE BOERPUSRLogs (USRLVendIdx VARCHAR(120), USRLStamp VARCHAR (20), USRLType INT, USRLStatus VARCHAR (200), PRIMARY KEY (USRLVendIdx ASC, USRLStamp ASC))";
                // USRLStamp is 20-character text and part of the key, so two log rows for one
                // salesman index need different stamps.
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // There is one row per USRUSR, which is the sole primary key. The column list is
                // built across several concatenated strings, so each piece must keep its
                // separating commas.
                sSQL = "CREATE TABLE BOERPMSUSR (USRUSR VARCHAR(60), USRAllRecords INT, USRLastSyncDate VARCHAR(8), USRLastSyncTime VARCHAR(8), USROnlyInfoVnd INT, USRIncludeVend0 INT, USRCustomizeExport INT, ";
                sSQL += "USRLastSyncYearDash INT, USRLastSyncMonthDash INT, USRAssociados VARCHAR(1000), USRZona VARCHAR(30), USRSubZona VARCHAR(30), USRSeccao VARCHAR(10), USRCaixa VARCHAR(20), USRGereLocalizacao INT, USRLocalizacao VARCHAR(100), ";
                // This piece ends with a comma and no space. The next piece begins straight with
                // USRAComerc, which SQL accepts.
                sSQL += "USRIdioma VARCHAR(8), USRConcelho INT, USRDistrito INT, USRDelegacao VARCHAR(20), USRContaCheque VARCHAR(10), USRActividade VARCHAR(5), USRClassificacao VARCHAR(5), USRgrupo VARCHAR(10),";
                sSQL += "USRAComerc VARCHAR(8), USRContaOutros VARCHAR(10), USRContaNumer VARCHAR(10),USRpraca VARCHAR(50),USROutrosAssociados VARCHAR(200),USRTecnico VARCHAR(100),USRUtilizador VARCHAR(100),USRArmazem VARCHAR(10),PRIMARY KEY (USRUSR ASC))";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // There is one row per document type code, since TPDCOD alone is the key.
                sSQL = "CREATE TABLE BOERPMSTPD (TPDCOD VARCHAR(10), DOCERP VARCHAR(20), DOCCateg INT, DOCDirection INT, DOCLigaContab INT, DOCCodContab VARCHAR(20), DOCArmazem INT, DOCPrecoERP INT, DOCVndCli INT, DOCRegulDoc INT, DOCEstado VARCHAR(20), DOCImprime INT, DOCIntegra INT, TPDTER INT, PRIMARY KEY (TPDCOD ASC))";
                // BOERPMSTPD is created empty. The MSTPD passes later in this method change MSTPD
                // itself, not this table.
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // The key is the ERP list, the group and the keyword, so each group has its header
                // row with an empty KEYKEY, and one keyword can be described for several ERPs.
                sSQL = "CREATE TABLE BOERPKEYWORDS(KEYERP VARCHAR(50), KEYCAB VARCHAR(100), KEYKEY VARCHAR(100), KEYDET VARCHAR(2000), PRIMARY KEY (KEYERP, KEYCAB, KEYKEY ASC))";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // KEYERP holds a list of ERP codes, each ending in ';', such as 'ART;GCO;'. A row
                // with an empty KEYKEY and KEYDET carries only the KEYCAB group name.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Clientes','','')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                // Keyword rows follow their group header. Every insert is checked separately, so a
                // clash on (KEYERP, KEYCAB, KEYKEY) stops the upgrade at that row and leaves out
                // the keywords after it.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Clientes','[CLIFACTFIL]',' - Factura a filiales')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Clientes','[CLIFILSEP]',' - Separador caso factura a filiais activo')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ART;','Clientes','[CLICONTPREF]',' - Nº de caracteres do prefixo de conta de cliente(para efeito da decomposição do campo CtaConta')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ART;','Clientes','[CLILENCONTPREF]',' - Nº de caracteres do prefixo de conta de cliente(para efeito da decomposição do campo CtaConta)')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ART;','Clientes','[CLILENCOD]',' - Nº de caracteres do código do cliente(para efeito da decomposição do campo CtaConta)')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                // This keyword is listed only under 'NXT;', while the rest of the Clientes
                // keywords use 'ALL;' or 'ART;'.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('NXT;','Clientes','[CLINDIASGLOBAL]',' - Nº de dias de tolerância de atraso de pagamento global')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ART;','Clientes','[CLILENFILIAL]',' - Nº de caracteres do código da filial(para efeito da decomposição do campo CtaConta)')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // Each group starts with its header row, which has an empty KEYKEY and KEYDET
                // under the group name, before its keywords, as for Clientes above.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Vendedores','','')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Vendedores','[VENDID]',' - Código do vendedor')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Vendedores','[VENDARMS]',' - Armazém de stock do vendedor')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Vendedores','[VENDLASTMONTHDASH]',' - Ultímo mês exportado referente às tabelas dos dashboards')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Vendedores','[VENDLASTYEARDASH]',' - Ultímo ano exportado referente às tabelas dos dashboards')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Vendedores','[VENDIDASSOCIATE]',' - Código do Vendedor e de todos os vendedores associados')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Vendedores','[VENDTECNICO]','- Código do técnico correspondente ao vendedor')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Vendedores','[USERID]','- Utilizador do ERP associado ao vendedor')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // The Artigos group mixes KEYERP lists: 'ALL;' for [ARTEXT], 'ART;' for most
                // keywords, 'ART;GCO;' for one and 'ETI;' for the last.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Artigos','','')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Artigos','[ARTEXT]',' - Exportar stocks')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ART;','Artigos','[ARTPREFDESC]',' - Preço de referência a ser utilizado para o cálculo do preço mínimo quando utiliza a tabela de descontos máximos')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ART;','Artigos','[ARTCONTADOR]',' - Se está configurado para trabalhar com contadores')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ART;','Artigos','[ARTCONTMARCA]',' - Marca que define se o artigo é do tipo contador')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ART;','Artigos','[ARTNIVFAM]',' - Código do nível de família a ser utilizado na exportação de famílias')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                // 'ART;GCO;' lists two ERP codes in one KEYERP value, each ending in ';'.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ART;GCO;','Artigos','[ARTNCHARFAM]',' - Comprimento do código da família')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ART;','Artigos','[USAQTDEMBUNID]',' - Para utilizar o valor do parametro (Usar quantidade por embalagem como unidade alternativa no MSS)')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ART;','Artigos','[USAUNIDLOGCBR]',' - Para utilizar o valor do parametro (Usar unidades logisticas como códigos de barras)')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ART;','Artigos','[UNIDLOGCBRNDIGIT]',' - Para utilizar o valor do parametro (nº de caracteres mínimo) na configuração de utilização de unidades logística como cód barras')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                // [ARTNIVFAM] is already stored under 'ART;'. Because KEYERP is part of the key,
                // this 'ETI;' row with its own description fits beside it.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ETI;', 'Artigos', '[ARTNIVFAM]', ' - Código do nível de família a ser utilizado no filtro de artigos')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // The header's KEYCAB text holds spaces and accented letters. It goes into the
                // literal unchanged because it has no single quote.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Controlo de registos alterados','','')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                // The [SYN...] keywords describe the last sync moment in several ways: the MSS
                // form AAAAMMDD, three dashed date orders, and the year, month and date on their
                // own.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Controlo de registos alterados','[SYNDATA]',' - Data da última sincronização - Formato do MSS (AAAAMMDD)')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Controlo de registos alterados','[SYNDATADMA]',' - Data da última sincronização - Formato DD-MM-AAAA')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Controlo de registos alterados','[SYNDATAMDA]', ' - Data da última sincronização - Formato MM-DD-AAAA')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Controlo de registos alterados','[SYNDATAAMD]', ' - Data da última sincronização - Formato AAAA-MM-DD')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Controlo de registos alterados','[SYNDATAANO]', ' - Ano da última sincronização')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Controlo de registos alterados','[SYNDATAMES]', ' - Mês da última sincronização')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Controlo de registos alterados','[SYNDATADIA]', ' - Data da última sincronização')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                // [SYNHORA] uses HHMMSS, six characters, which matches the six-character time
                // columns of BOERPUSRSync and BOERPUSRTables.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Controlo de registos alterados','[SYNHORA]', ' - Hora da última sincronização - Formato do MSS (HHMMSS)')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;','Controlo de registos alterados','[SYNHORAHMS]', '- Hora da última sincronização - Formato HH:MM:SS')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // This group exists only under 'PHC;' and holds a single keyword.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('PHC;', 'Stored Procedures (ToPC)', '', '')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('PHC;', 'Stored Procedures (ToPC)', '[SPCALCDESC]', ' - Calcular o desconto sobre o preço unitário ou o total da linha do documento')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // The header lists 'ART;NXT;GCO;', while its keywords use narrower lists such as
                // 'ART;' or 'NXT;GCO;', and one uses 'ETI;'.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ART;NXT;GCO;', 'Dados Empresa', '', '')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ART;NXT;GCO;', 'Dados Empresa', '[IVAREGIME]', ' - Regime de IVA')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ART;', 'Dados Empresa', '[CODTABFORMPAG]', ' - Código da tabela de formas de pagamento a exportar')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('NXT;', 'Dados Empresa', '[MOEDA]', ' - Código da moeda configurada nos dados da empresa')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('NXT;GCO;', 'Dados Empresa', '[IVAINC]', ' - Se trabalha com preços com IVA incluído')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ETI;', 'Dados Empresa', '[IVAARTISENTO]', ' - Código de IVA quando o artigo é isento de IVA')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // 'Geral' is the last group. The long descriptions for it are built in sSQL before
                // their inserts.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;', 'Geral', '', '')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;', 'Geral', '[DATAACTUAL]', ' - Valor da data actual no formato AAAAMMDD')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;', 'Geral', '[YEAR]', ' - Ano actual')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                // sSQL is reused here to hold keyword description text, not a statement. Single
                // quotes are doubled by Replace("'", "''") so the text survives inside the literal
                // with its quotes intact. For example, ab'c is sent as ab''c and stored as ab'c.
                // This differs from the INI copies above, which swap the quote for an accent.
                sSQL = " - Esta keyword é utilizada no seguinte caso, temos a instrução: SELECT 1, Campo1 FROM Tabela', 'SELECT 1, Campo1 FROM Tabela e pretendemos ter outro SQL para ler do Campo2, teriamos de criar', 'e pretendemos ter outro SQL para ler do Campo2, teriamos de criar ";
                sSQL += "quantos SQLs quantos os campos prentendidos. Desta forma utilizamos o LOOP. ";
                sSQL += "Ficando da seguinte forma o SQL: ";
                // {1..9} and [SQLLOOP] are plain text in the description; nothing here expands
                // them.
                sSQL += "{1..9}SELECT [SQLLOOP], Campo[SQLLOOP] FROM Tabela ";
                // Only KEYDET passes through Replace; the other three values are literals with no
                // quote. For example, the part Tabela', 'SELECT in the text is sent as Tabela'',
                // ''SELECT and stored with single quotes again.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;', 'Geral', '[SQLLOOP]', '" + sSQL.Replace("'", "''") + "')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                // sSQL is reassigned, not appended to, so no text from the [SQLLOOP] description
                // leaks into this one. The range in the text holds 15 - 10 + 1 = 6 values, which
                // is why it speaks of 1 to 6.
                sSQL = " - Esta keyword devolve por cada iteracção do SQLLOOP um número sequêncial, por exemplo: ";
                sSQL += "{10..15}SELECT [SQLLOOPRECNO], Campo[SQLLOOP] FROM Tabela ";
                sSQL += "Iria devolver no primeiro campo valores de 1 a 6 para os campos Campo10 a Campo15 ";
                // The [SQLLOOPRECNO] text is quoted with the same Replace as the [SQLLOOP] text.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;', 'Geral', '[SQLLOOPRECNO]', '" + sSQL.Replace("'", "''") + "')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                // The ´ marks in this text are accents, not quotes, so Replace leaves them alone;
                // only a plain ' would be doubled.
                sSQL = "- Esta keyword é utilizada para calcular a percentagem de desconto com base em vários campos. ";
                sSQL += "Por exemplo, temos um cliente com Desconto1, Desconto2 e Desconto3, no MSS o cliente só tem ";
                sSQL += "1 campo de Desconto. Então utilizamos esta keyword para com base nos campos calcular uma ";
                sSQL += "taxa a utilizar. Para o exemplo indicado teriamos de colocar no campo do mapeamento da seguinte forma: ";
                sSQL += "´[CD:´+Desconto1+´+´+Desconto2+´+´+Desconto3+´]´ ";
                // The KEYKEY literal '[CD:Desc1+Desc2...]' has no quote of its own, so it is
                // written straight into the statement.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;', 'Geral', '[CD:Desc1+Desc2...]', '" + sSQL.Replace("'", "''") + "')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                sSQL = "- Esta keyword é utilizada para extrair de uma string, um determinado valor baseado ";
                sSQL += "num separador e qual a posição onde se encontra o valor a extrair. ";
                sSQL += "Por exemplo, temos um campo que guarda vários valores separados pelo caracter TAB e ";
                sSQL += "queremos extrair o 2º valor: ";
                sSQL += "´[EXTSTR:´ + Campo + ´;2;TAB]´ ";
                sSQL += "O caracter tab tem um tratamento espcífico visto ser um caracter invisível, se o separador ";
                sSQL += "for por exemplo o pipe basta colocar | ou outro caracter qualquer. ";
                // The ';' characters in the KEYKEY literal sit inside quotes, so the statement
                // stays a single INSERT.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;', 'Geral', '[EXTSTR:Campo;Rank;Separador]', '" + sSQL.Replace("'", "''") + "')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                // This keyword applies only to rows whose KEYERP contains 'ART;'. The description
                // text is doubled-quoted the same way as above before it is inserted.
                sSQL = "Para obter a partir do doctipo qual o tipo de documento de conta corrente no Artsoft que vai preencher o tipo ";
                sSQL += "de documento no MSS. ";
                sSQL += "Por exemplo o DocTipo 1025 corresponde ao tipo de documento A001; ";
                sSQL += "Como o campo DocTipo é numérico é necessário utilizar a função CONVERT ficando: ";
                sSQL += "´[GETDPNTPD:´+CONVERT(DocTipo, SQL_VARCHAR)+´]´  ";
                sSQL += "Para a série a Keyword é [GETDPNSER:Campo] ";
                // This row uses 'ART;' as KEYERP, so it is listed only for that code, while the
                // earlier Geral keywords use 'ALL;'.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ART;', 'Geral', '[GETDPNTPD:Campo]', '" + sSQL.Replace("'", "''") + "')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                // This text contains no single quote, so it is inserted directly without Replace,
                // unlike the long descriptions around it.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;', 'Geral', '[SEPACL]', 'Separador de campos para a coluna ACL das tabelas. Este campo pode ter vários valores separados pelo ASCII 7.')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                // The offset ranges listed here are description text only; the code does not use
                // them.
                sSQL = "Para obter a série correspondente ao DocTipo do documento. ";
                sSQL += "Segue a configuração do Offset da TI: ";
                sSQL += "1..999 - Entradas ";
                sSQL += "2049..3047 - Saídas ";
                sSQL += "4097..5095 - Vendas  ";
                sSQL += "8193..9191 - Encomendas fornecedores ";
                sSQL += "10241..11239 - Encomendas clientes ";
                // Like [GETDPNTPD:Campo], this row uses 'ART;' only.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ART;', 'Geral', '[GETDOCSTR:Campo]', '" + sSQL.Replace("'", "''") + "')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                // [TERMINALSYNC] is the last keyword row; the MSTPD and MSTER changes follow.
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;', 'Geral', '[TERMINALSYNC]', 'Terminal que está a sincronizar')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // These working values are shared by both ACL passes below and are reset between
                // the passes.
                string sACLaux = "";
                string sValACL = "";
                // The value 1 is replaced by each for loop, which sets iRank to 1 itself.
                int iRank = 1;

                // This selects document types with TPDDAD = 'S' whose description contains
                // "ENCOMENDA" in any case. UPPER is applied to TPDDSC so the pattern can be
                // written in capitals. Column 0 is TPDCOD and column 1 is TPDACL, read below by
                // position.
                DataTable oDT = Utils.BO_RunQryWithResult(Utils.BO_Database, "SELECT TPDCOD, TPDACL FROM MSTPD WHERE TPDDAD = 'S' AND UPPER(TPDDSC) LIKE '%ENCOMENDA%'", ref sErro);
                // A failed read throws before this pass changes any MSTPD row; an empty result
                // does not throw.
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                // A null result or no matching rows skips this pass without error.
                if (oDT != null && oDT.Rows.Count > 0)
                {
                    // Rows are changed with one UPDATE per TPDCOD, in the order the query returned
                    // them.
                    foreach (DataRow oDR in oDT.Rows)
                    {
                        // Column 1 is TPDACL. ToString turns a database null into an empty string,
                        // so a missing ACL gets the same rebuild as an empty one.
                        sACLaux = oDR[1].ToString();
                        // sValACL is cleared per row so the rebuilt ACL of one type never starts
                        // with text from the type before it.
                        sValACL = "";
                        // Rebuilds TPDACL rank by rank for ranks 1 to 43, reading each rank of the
                        // old value split on cStrings.sMSSSEPACL. Ranks beyond 43 in the old value
                        // are dropped. A separator is written before every rank after the first,
                        // so each old rank keeps its place, empty ones included. Example, writing
                        // the separator as "·": an old value "·X" gives "·X", then sixteen empty
                        // fields for ranks 3 to 18, then "WD" at rank 19, then twenty-four empty
                        // fields, for 43 fields in all.
                        for (iRank = 1; iRank <= 43; iRank++)
                        {
                            if (iRank > 1)
                            {
                                // The separator goes before each rank's value, so after rank 43
                                // the string holds exactly 42 separators, whatever the old value
                                // held.
                                sValACL += cStrings.sMSSSEPACL.ToString();
                            }
                            // Rank 19 is always written as "WD", whatever the old value held at
                            // that rank, even when the old value had fewer than 19 ranks.
                            if (iRank == 19)
                            {
                                // "WD" is written after the separator that opens rank 19, so it
                                // lands in field 19 of the new value.
                                sValACL += "WD";
                            }
                            else
                            {
                                // sysExtractString is called twice with the same arguments, once
                                // to test and once to append. An empty result appends nothing and
                                // leaves that rank an empty field between two separators.
                                if (cStrings.sysExtractString(sACLaux, iRank, cStrings.sMSSSEPACL) != "")
                                {
                                    sValACL += cStrings.sysExtractString(sACLaux, iRank, cStrings.sMSSSEPACL);
                                }
                                else
                                {
                                    if (sValACL == null)
                                    {
                                        sValACL = "";
                                    }
                                }
                            }
                        }
                        // Matching types get TPDTSF = 'NE' together with the rebuilt ACL. Both
                        // values are quoted through cStrings.sysQuotedStr.
                        sSQL = "UPDATE MSTPD SET TPDTSF = 'NE', TPDACL = " + cStrings.sysQuotedStr(sValACL) + " WHERE TPDCOD = " + cStrings.sysQuotedStr(oDR[0].ToString());
                        // The UPDATE targets the single type whose TPDCOD came from column 0 of
                        // the same query row.
                        Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                        if (sErro != "")
                        {
                            throw new Exception(sErro);
                        }
                    }
                }

                // The working values are reset before the 'OR' pass so that nothing carries over
                // from the ENCOMENDA pass.
                oDT = null;
                sACLaux = "";
                sValACL = "";
                iRank = 1;

                // This pass must run after the ENCOMENDA pass. That pass sets TPDTSF to 'NE', and
                // this filter only takes rows whose TPDTSF is empty or 'DC', so a type already
                // marked 'NE' is not claimed here a second time. The description must contain both
                // "OR" and "AMENTO", compared in upper case.
                oDT = Utils.BO_RunQryWithResult(Utils.BO_Database, "SELECT TPDCOD, TPDACL FROM MSTPD WHERE TPDDAD = 'S' AND UPPER(TPDDSC) LIKE '%OR%' AND UPPER(TPDDSC) LIKE '%AMENTO%' AND ((TPDTSF = '') OR (TPDTSF = 'DC'))", ref sErro);
                // As in the first pass, a failed read throws and an empty result does not.
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }
                // As in the first pass, a null result or no rows leaves MSTPD untouched.
                if (oDT != null && oDT.Rows.Count > 0)
                {
                    foreach (DataRow oDR in oDT.Rows)
                    {
                        // Column 1 is again TPDACL, and ToString maps a database null to an empty
                        // string here as well.
                        sACLaux = oDR[1].ToString();
                        sValACL = "";
                        // This is the same 43-rank rebuild as the first pass. A change to the ACL
                        // layout has to be made in both loops, or 'NE' and 'OR' types end up with
                        // different layouts.
                        for (iRank = 1; iRank <= 43; iRank++)
                        {
                            if (iRank > 1)
                            {
                                sValACL += cStrings.sMSSSEPACL.ToString();
                            }
                            if (iRank == 19)
                            {
                                sValACL += "WD";
                            }
                            else
                            {
                                if (cStrings.sysExtractString(sACLaux, iRank, cStrings.sMSSSEPACL) != "")
                                {
                                    sValACL += cStrings.sysExtractString(sACLaux, iRank, cStrings.sMSSSEPACL);
                                }
                                else
                                {
                                    if (sValACL == null)
                                    {
                                        sValACL = "";
                                    }
                                }
                            }
                        }
                        // The same rebuild as the ENCOMENDA pass, with rank 19 forced to "WD", but
                        // these types are marked 'OR'.
                        sSQL = "UPDATE MSTPD SET TPDTSF = 'OR', TPDACL = " + cStrings.sysQuotedStr(sValACL) + " WHERE TPDCOD = " + cStrings.sysQuotedStr(oDR[0].ToString());
                        // Each 'OR' type is updated on its own. The filter above has already left
                        // out the rows that the first pass marked 'NE'.
                        Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                        if (sErro != "")
                        {
                            throw new Exception(sErro);
                        }
                    }
                }

                // The working values are reset again after the 'OR' pass.
                oDT = null;
                sACLaux = "";
                sValACL = "";
                iRank = 1;

                // This must run after the 'OR' pass, because that pass also selects rows with
                // TPDTSF = 'DC'. Running this first would turn those rows into 'OU' before they
                // could become 'OR'. Only rows with TPDDAD = 'S' change.
                sSQL = "UPDATE MSTPD SET TPDTSF = 'OU' WHERE TPDDAD = 'S' AND TPDTSF = 'DC'";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // This sets TPDEDV for every type with TPDTSF = 'NC'. Unlike the neighbouring
                // updates, it does not filter on TPDDAD.
                sSQL = "UPDATE MSTPD SET TPDEDV  = 'S' WHERE TPDTSF = 'NC'";
                // This runs after the 'NE' and 'OR' passes but does not depend on them, because it
                // looks only at TPDTSF = 'NC'.
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "UPDATE MSTPD SET TPDTSF = 'OU' WHERE TPDDAD = 'S' AND TPDTSF = 'DC'";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // The MSTER key is built as "MSTPD " followed by the separator, the document type
                // code, another separator and "IVI". For example, with "·" as the separator the
                // key is "MSTPD ·FT·IVI". The same pattern is used below for FR, NC and ND. A key
                // with no matching row changes nothing and does not count as an error.
                sSQL = "UPDATE MSTER SET TERVAL = 'N' WHERE TERPAR = 'MSTPD " + cStrings.sMSSSEPACL.ToString() + "FT" + cStrings.sMSSSEPACL.ToString() + "IVI'";
                // Only TERVAL changes. Rows are found by the exact text of TERPAR, so a key that
                // differs even in spacing after MSTPD matches nothing.
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "UPDATE MSTER SET TERVAL = 'N' WHERE TERPAR = 'MSTPD " + cStrings.sMSSSEPACL.ToString() + "FR" + cStrings.sMSSSEPACL.ToString() + "IVI'";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                sSQL = "UPDATE MSTER SET TERVAL = 'N' WHERE TERPAR = 'MSTPD " + cStrings.sMSSSEPACL.ToString() + "NC" + cStrings.sMSSSEPACL.ToString() + "IVI'";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // ND is the last of the four codes FT, FR, NC and ND; no other MSTER rows are
                // changed by this method.
                sSQL = "UPDATE MSTER SET TERVAL = 'N' WHERE TERPAR = 'MSTPD " + cStrings.sMSSSEPACL.ToString() + "ND" + cStrings.sMSSSEPACL.ToString() + "IVI'";
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // This is the last database statement, so DATABASEVERSION reads '1' only when
                // every checked step before it has passed. The WHERE clause filters on CFGPAR
                // alone, so any row with this parameter name in any group is updated.
                sSQL = "UPDATE BOMSCFG SET CFGVAL = '1' WHERE CFGPAR = 'DATABASEVERSION'";
                // The quotes around 1 keep CFGVAL as text, the same as the '0' inserted near the
                // start.
                Utils.BO_RunQryNoResult(sSQL, Utils.BO_Database, ref sErro);
                if (sErro != "")
                {
                    throw new Exception(sErro);
                }

                // This is reached only when every checked step has passed.
                bOK = true;
            }
            catch (Exception ex)
            {
                // An exception with an empty message is given a fixed text, so a false return
                // always comes with a non-empty sErro. The message is logged before returning.
                sErro = ex.Message;
                if (sErro == "")
                {
                    sErro = "Erro desconhecido a atualizar a base de dados do backoffice";
                }
                // Only failures are logged here; a run that reaches bOK = true writes no log entry
                // in this method.
                Utils.pWriteLogError(sErro);
            }
            // The caller gets bOK as the result, and sErro carries the message back through the
            // ref parameter.
            return bOK;
        }
    }
}
