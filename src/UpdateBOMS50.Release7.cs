/*
 * Upgrades the back-office database schema to release 7 by running a long, fixed sequence of SQL
 * statements through Utils.BO_RunQryNoResult, with sErro as the error channel for every call.
 * First it stamps the ERP field-map and table-definition rows with 'MS51'. It then creates nine
 * STMS tables with unique keys, adds columns to MSVIS and BOMSGRU, and moves values out of the ACL
 * columns of MSVIS and MSOBJ into their own columns. It also re-keys BOERPUSRSync from USRVND
 * values to USRUSR values, creates the access and filter tables, and writes DATABASEVERSION = '7'
 * last. Utils.BackType chooses the dialect: "2" and "3" take the SQL Server path (dbo-qualified
 * indexes, identity ROWID columns, sp_rename and three extra helper steps), and any other value
 * takes a path that rebuilds tables by copying them. The first failing statement becomes an
 * exception, and the single catch logs it and returns the message through sErro with a false
 * result.
 */
using System;
using System.Linq;
using ConvertUtils;
using System.Data;

namespace GarreTor
{
    partial class UpdateBOMS50
    {

        /// <summary>
        /// Returns true only when every statement, including the final version stamp, has run
        /// without an error text; otherwise it returns false and sErro holds the message. The steps
        /// are separate calls in a fixed order, and nothing in this method groups them or reverses
        /// earlier ones when a later one fails. A run after a partial failure can therefore meet
        /// tables and columns that the first run already created.
        /// </summary>
        private static bool Release7(ref string sErro)
        {
            // Starts false and is set true only as the last statement of the try, so every
            // exception path returns false.
            bool bRes = false;
            string sSql = "";
            // Clears whatever the caller passed in, so an old message is not read as a failure of
            // this run. Every check below treats an empty string as the only success signal.
            sErro = "";
            // Each step below follows the same pattern: build sSql, run it, and throw if sErro is
            // not empty. The throw skips every later step, including the DATABASEVERSION update.
            try
            {
                // There is no WHERE clause, so every row gets 'MS51' whatever version it held
                // before.
                sSql = "UPDATE BOERPFieldMaps SET FMVersion = 'MS51'";
                // The checks that follow each call treat a non-empty sErro as failure. If the call
                // throws instead, the catch at the end handles it the same way.
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // Same stamp for every BOERPTableDefs row. The TDConnection column is added much
                // later, and this update does not touch it.
                sSql = "UPDATE BOERPTableDefs SET TDVersion = 'MS51'";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                //STMS --------------------------------------------------------------------------------------------
                #region STMSCLI

                sSql = "CREATE TABLE STMSCLI (CLICOD VARCHAR (60),CLINOM VARCHAR (120),CLIMOR VARCHAR (120),CLILOC VARCHAR (120),CLICPT VARCHAR (120),CLINCT VARCHAR (40),CLITPC VARCHAR (2),CLIPLA DECIMAL (12, 3),CLIRES DECIMAL (12, 3),CLIPRC BIGINT,CLITEL VARCHAR (60),CLITLM VARCHAR (60),CLIFAX VARCHAR (60),CLIZON VARCHAR (12),CLICVD VARCHAR (60),CLIEML VARCHAR (200),CLIOBS VARCHAR (1000),CLITDC DECIMAL (5, 2),CLIDPP DECIMAL (5, 2),CLINM2 VARCHAR (120),CLIMO2 VARCHAR (120),CLICT1 VARCHAR (60),CLINIB VARCHAR (60),CLIREQ VARCHAR (2),CLIDTV VARCHAR (2),CLIDDV BIGINT,CLILCE VARCHAR (40),CLIGP1 VARCHAR (60),CLIGP2 VARCHAR (60),CLIGP3 VARCHAR (60),CLISU1 VARCHAR (200),CLISU2 VARCHAR (200),CLISU3 VARCHAR (200),CLIII1 VARCHAR (2),CLIOBD VARCHAR (1000),CLISU4 VARCHAR (200),CLISU5 VARCHAR (200),CLISU6 VARCHAR (200),CLISU7 VARCHAR (200),CLISU8 VARCHAR (200),CLISU9 VARCHAR (200),CLIPCA DECIMAL (12, 3),CLIPCF DECIMAL (12, 3),CLIPCC DECIMAL (12, 3),CLIPBN DECIMAL (5, 2),CLIUNA DECIMAL (12, 3),CLITIP VARCHAR (2),CLICLA VARCHAR (200),CLICT2 VARCHAR (60),CLICT3 VARCHAR (60),CLICT4 VARCHAR (60),CLICT5 VARCHAR (60),CLICT6 VARCHAR (60),CLICT7 VARCHAR (60),CLICT8 VARCHAR (60),CLICT9 VARCHAR (60),CLIIVA VARCHAR (60),CLIII2 VARCHAR (2),CLIII3 VARCHAR (2),CLIS10 VARCHAR (200),CLIS11 VARCHAR (200),CLIS12 VARCHAR (200),CLIS13 VARCHAR (200),CLIS14 VARCHAR (200),CLIS15 VARCHAR (200),CLIS16 VARCHAR (200),CLIS17 VARCHAR (200),CLIS18 VARCHAR (200),CLIPRO VARCHAR (60),CLIUCT DECIMAL (12, 3),CLINDA BIGINT,CLIDTC VARCHAR (16),CLIHRC VARCHAR (12),CLIACP VARCHAR (2),CLIMOE VARCHAR (60),CLIPAI VARCHAR (100),CLICTP VARCHAR (120),CLICCT VARCHAR (120),CLITCT VARCHAR (60),CLIACL VARCHAR (4000))";
                // Creates the table with no primary key or NOT NULL columns. Uniqueness of CLICOD
                // comes only from the STMSCLI1 index created next.
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // BackType "2" or "3" selects the SQL Server syntax. The same test is repeated
                // throughout the method, and any other value, including an empty string, takes the
                // else branch.
                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    // With IGNORE_DUP_KEY = OFF, a later insert that repeats an existing CLICOD
                    // fails with an error instead of being silently discarded. The table is empty
                    // at this point, so building the index cannot hit duplicates. On SQL Server a
                    // unique index admits only one NULL CLICOD.
                    sSql = "CREATE UNIQUE NONCLUSTERED INDEX STMSCLI1 ON dbo.STMSCLI(CLICOD) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }
                else
                {
                    // Plain CREATE UNIQUE INDEX with no schema prefix or options. It keeps the
                    // same index name and key column as the SQL Server form.
                    sSql = "CREATE UNIQUE INDEX STMSCLI1 ON STMSCLI (CLICOD)";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }

                #endregion

                #region STMSART

                // STMSART follows the same create-then-index pattern, keyed on ARTCOD alone.
                sSql = "CREATE TABLE STMSART (ARTCOD VARCHAR (120),ARTDSC VARCHAR (200),ARTPUN DECIMAL (15, 6),ARTEX1 DECIMAL (12, 3),ARTUN1 VARCHAR (16),ARTFCT DECIMAL (11, 5),ARTTXI VARCHAR (60),ARTFAM VARCHAR (40),ARTPU2 DECIMAL (15, 6),ARTPU3 DECIMAL (15, 6),ARTPU4 DECIMAL (15, 6),ARTPM1 DECIMAL (15, 6),ARTCMP DECIMAL (12, 3),ARTLGR DECIMAL (12, 3),ARTALT DECIMAL (12, 3),ARTPES DECIMAL (12, 3),ARTTCP VARCHAR (2),ARTQTS DECIMAL (12, 3),ARTTRD VARCHAR (2),ARTCBR VARCHAR (120),ARTQTE DECIMAL (12, 3),ARTDC2 VARCHAR (200),ARTCT1 VARCHAR (120),ARTOBS VARCHAR (1000),ARTLOT VARCHAR (120),ARTIM1 DECIMAL (12, 3),ARTSFM VARCHAR (40),ARTSU1 VARCHAR (200),ARTSU2 VARCHAR (200),ARTSU3 VARCHAR (200),ARTIVI VARCHAR (60),ARTFCH VARCHAR (200),ARTIM2 DECIMAL (12, 3),ARTIM3 DECIMAL (12, 3),ARTNSR VARCHAR (2),ARTSRV VARCHAR (2),ARTACU VARCHAR (2),ARTOFE VARCHAR (2),ARTCTG VARCHAR (2),ARTEX2 DECIMAL (12, 3),ARTPCU DECIMAL (15, 6),ARTCT2 VARCHAR (120),ARTCT3 VARCHAR (120),ARTCT4 VARCHAR (120),ARTCT5 VARCHAR (120),ARTCT6 VARCHAR (120),ARTCT7 VARCHAR (120),ARTCT8 VARCHAR (120),ARTCT9 VARCHAR (120),ARTSU4 VARCHAR (200),ARTSU5 VARCHAR (200),ARTSU6 VARCHAR (200),ARTSU7 VARCHAR (200),ARTSU8 VARCHAR (200),ARTSU9 VARCHAR (200),ARTPM2 DECIMAL (15, 6),ARTPM3 DECIMAL (15, 6),ARTPM4 DECIMAL (15, 6),ARTFRN VARCHAR (60),ARTFNM VARCHAR (120),ARTTI1 VARCHAR (2),ARTTI2 VARCHAR (2),ARTTI3 VARCHAR (2),ARTTGR VARCHAR (2),ARTMCP VARCHAR (2),ARTS10 VARCHAR (200),ARTS11 VARCHAR (200),ARTS12 VARCHAR (200),ARTS13 VARCHAR (200),ARTS14 VARCHAR (200),ARTS15 VARCHAR (200),ARTS16 VARCHAR (200),ARTS17 VARCHAR (200),ARTS18 VARCHAR (200),ARTPAC VARCHAR (2),ARTCSC VARCHAR (2),ARTNOB VARCHAR (2),ARTCHL VARCHAR (2),ARTOLT VARCHAR (2),ARTODL VARCHAR (2),ARTODV VARCHAR (2),ARTOLA VARCHAR (2),ARTPCP DECIMAL (12, 3),ARTACL VARCHAR (4000))";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    // Same option set as the other SQL Server indexes in this method. Only the
                    // index name and key column change.
                    sSql = "CREATE UNIQUE NONCLUSTERED INDEX STMSART1 ON dbo.STMSART(ARTCOD) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }
                else
                {
                    sSql = "CREATE UNIQUE INDEX STMSART1 ON STMSART (ARTCOD)";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }

                #endregion

                #region STMSFAM

                // STMSFAM holds three columns, with FAMCOD as its unique key.
                sSql = "CREATE TABLE STMSFAM (FAMCOD VARCHAR (40),FAMDSC VARCHAR (120),FAMACL VARCHAR (4000))";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    sSql = "CREATE UNIQUE NONCLUSTERED INDEX STMSFAM1 ON dbo.STMSFAM(FAMCOD) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }
                else
                {
                    sSql = "CREATE UNIQUE INDEX STMSFAM1 ON STMSFAM (FAMCOD)";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }

                #endregion

                #region STMSDCC

                // DCCACL_27 and DCCACL_38 are separate columns created alongside DCCACL. They are
                // not parts of it.
                sSql = "CREATE TABLE STMSDCC (DCCEXR VARCHAR (60),DCCTPD VARCHAR (20),DCCSER VARCHAR (20),DCCNDC BIGINT,DCCDTA VARCHAR (16),DCCCLI VARCHAR (60),DCCLCE VARCHAR (40),DCCNOM VARCHAR (120),DCCMOR VARCHAR (120),DCCLOC VARCHAR (120),DCCCPT VARCHAR (120),DCCNCT VARCHAR (40),DCCDTV VARCHAR (16),DCCVLI DECIMAL (12, 3),DCCVLL DECIMAL (12, 3),DCCVIV DECIMAL (12, 3),DCCVDC DECIMAL (12, 3),DCCTX1 DECIMAL (5, 2),DCCBI1 DECIMAL (12, 3),DCCVI1 DECIMAL (12, 3),DCCTX2 DECIMAL (5, 2),DCCBI2 DECIMAL (12, 3),DCCVI2 DECIMAL (12, 3),DCCTX3 DECIMAL (5, 2),DCCBI3 DECIMAL (12, 3),DCCVI3 DECIMAL (12, 3),DCCTX4 DECIMAL (5, 2),DCCBI4 DECIMAL (12, 3),DCCVI4 DECIMAL (12, 3),DCCCVD VARCHAR (60),DCCDCG DECIMAL (5, 2),DCCVDG DECIMAL (12, 3),DCCVDL DECIMAL (12, 3),DCCANU VARCHAR (2),DCCMTA VARCHAR (60),DCCDAN VARCHAR (16),DCCHRA VARCHAR (12),DCCOBS VARCHAR (1000),DCCDPP DECIMAL (5, 2),DCCVPP DECIMAL (12, 3),DCCMIN VARCHAR (200),DCCIMP SMALLINT,DCCHOR VARCHAR (12),DCCI1V DECIMAL (12, 3),DCCTR1 DECIMAL (5, 2),DCCBR1 DECIMAL (12, 3),DCCVR1 DECIMAL (12, 3),DCCTR2 DECIMAL (5, 2),DCCBR2 DECIMAL (12, 3),DCCVR2 DECIMAL (12, 3),DCCTR3 DECIMAL (5, 2),DCCBR3 DECIMAL (12, 3),DCCVR3 DECIMAL (12, 3),DCCTR4 DECIMAL (5, 2),DCCBR4 DECIMAL (12, 3),DCCVR4 DECIMAL (12, 3),DCCVRE DECIMAL (12, 3),DCCSGC VARCHAR (20),DCCNGC BIGINT,DCCRQC VARCHAR (60),DCCDTP VARCHAR (20),DCCDSR VARCHAR (20),DCCDND BIGINT,DCCI2V DECIMAL (12, 3),DCCETP VARCHAR (20),DCCESR VARCHAR (20),DCCEND BIGINT,DCCHRE VARCHAR (12),DCCDTD VARCHAR (16),DCCHRD VARCHAR (12),DCCDGC VARCHAR (16),DCCHGC VARCHAR (12),DCCPNT DECIMAL (12, 3),DCCARO VARCHAR (40),DCCARD VARCHAR (40),DCCGP1 VARCHAR (60),DCCGP2 VARCHAR (60),DCCGP3 VARCHAR (60),DCCGPT VARCHAR (2),DCCGTS VARCHAR (28),DCCPCU DECIMAL (12, 3),DCCSSR VARCHAR (20),DCCSND BIGINT,DCCSU1 VARCHAR (200),DCCSU2 VARCHAR (200),DCCSU3 VARCHAR (200),DCCFCH VARCHAR (2),DCCTDI VARCHAR (20),DCCSDI VARCHAR (20),DCCNDI BIGINT,DCCI3V DECIMAL (12, 3),DCCUCT DECIMAL (12, 3),DCCCTA DECIMAL (12, 3),DCCTIP VARCHAR (2),DCCTDC DECIMAL (12, 3),DCCSU4 VARCHAR (1000),DCCSU5 VARCHAR (1000),DCCSU6 BIGINT,DCCSU7 BIGINT,DCCSU8 DECIMAL (15, 6),DCCSU9 DECIMAL (15, 6),DCCDTE VARCHAR (16),DCCCBF VARCHAR (2),DCCCBE VARCHAR (2),DCCCBI VARCHAR (2),DCCMOE VARCHAR (60),DCCCMB DECIMAL (15, 6),DCCSIG VARCHAR (1000),DCCSIV BIGINT,DCCDUA VARCHAR (16),DCCHUA VARCHAR (12),DCCLUS VARCHAR (100),DCCNSF VARCHAR (2),DCCPAI VARCHAR (100),DCCENO VARCHAR (120),DCCEMO VARCHAR (120),DCCELO VARCHAR (120),DCCECP VARCHAR (120),DCCEPA VARCHAR (100),DCCREG VARCHAR (60),DCCEGC VARCHAR (60),DCCEEX VARCHAR (60),DCCEDI VARCHAR (60),DCCSEX VARCHAR (60),DCCVIA VARCHAR (100),DCCPNS VARCHAR (2),DCCSSG VARCHAR (2000),DCCTSF VARCHAR (40),DCCACL VARCHAR (4000),DCCACL_27 VARCHAR(2),DCCACL_38 VARCHAR(120))";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    // The key is the combination of four columns in this order. For example, two
                    // rows with equal DCCEXR, DCCTPD and DCCSER but DCCNDC 1 and 2 can coexist,
                    // while a second row with DCCNDC 1 is rejected.
                    sSql = "CREATE UNIQUE NONCLUSTERED INDEX STMSDCC1 ON dbo.STMSDCC(DCCEXR,DCCTPD,DCCSER,DCCNDC) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }
                else
                {
                    sSql = "CREATE UNIQUE INDEX STMSDCC1 ON STMSDCC (DCCEXR,DCCTPD,DCCSER,DCCNDC)";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }

                #endregion

                #region STMSDCL

                // The key of STMSDCL is STMSDCC's four key columns plus DCLLIN. Many rows can
                // share one four-column value as long as each has a different DCLLIN.
                sSql = "CREATE TABLE STMSDCL (DCLEXR VARCHAR (60),DCLTPD VARCHAR (20),DCLSER VARCHAR (20),DCLNDC BIGINT,DCLLIN BIGINT,DCLART VARCHAR (120),DCLQTD DECIMAL (12, 3),DCLPRU DECIMAL (15, 6),DCLTXI DECIMAL (5, 2),DCLTDC DECIMAL (5, 2),DCLTD2 DECIMAL (5, 2),DCLVLD DECIMAL (12, 3),DCLDTE VARCHAR (16),DCLUND VARCHAR (16),DCLOBS VARCHAR (1000),DCLTPL VARCHAR (2),DCLCMP DECIMAL (12, 3),DCLLGR DECIMAL (12, 3),DCLALT DECIMAL (12, 3),DCLPES DECIMAL (12, 3),DCLTCL VARCHAR (2),DCLTD3 DECIMAL (5, 2),DCLTD4 DECIMAL (5, 2),DCLI1V DECIMAL (12, 3),DCLREQ DECIMAL (5, 2),DCLDSA VARCHAR (200),DCLQT2 DECIMAL (12, 3),DCLUN2 VARCHAR (16),DCLVD1 DECIMAL (15, 6),DCLIVI VARCHAR (2),DCLVDL DECIMAL (12, 3),DCLVDC DECIMAL (12, 3),DCLI2V DECIMAL (12, 3),DCLPNT DECIMAL (12, 3),DCLPRO DECIMAL (15, 6),DCLD1O DECIMAL (12, 3),DCLD2O DECIMAL (5, 2),DCLD3O DECIMAL (5, 2),DCLD4O DECIMAL (5, 2),DCLPCU DECIMAL (15, 6),DCLACP VARCHAR (2),DCLMTD VARCHAR (60),DCLSTM VARCHAR (2),DCLSU1 VARCHAR (200),DCLSU2 VARCHAR (200),DCLSU3 VARCHAR (200),DCLI3V DECIMAL (12, 3),DCLI1T DECIMAL (5, 2),DCLI2T DECIMAL (5, 2),DCLI3T DECIMAL (5, 2),DCLCAC VARCHAR (120),DCLDAC VARCHAR (200),DCLSU4 VARCHAR (1000),DCLSU5 VARCHAR (1000),DCLSU6 BIGINT,DCLSU7 BIGINT,DCLSU8 DECIMAL (15, 6),DCLSU9 DECIMAL (15, 6),DCLPET DECIMAL (12, 3),DCLOEX VARCHAR (60),DCLOTP VARCHAR (20),DCLOSR VARCHAR (20),DCLOND BIGINT,DCLOLN BIGINT,DCLSRV VARCHAR (2),DCLIVA VARCHAR (60),DCLPLI VARCHAR (1000),DCLQTM DECIMAL (12, 3),DCLPSI DECIMAL (15, 6),DCLACL VARCHAR (4000),DCLACL_33 DECIMAL (15, 6),DCLACL_34 DECIMAL (15, 6))";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    // Example: rows with DCLLIN 1, 2 and 3 under the same DCLEXR, DCLTPD, DCLSER
                    // and DCLNDC are all accepted. A second row with DCLLIN 2 is refused.
                    sSql = "CREATE UNIQUE NONCLUSTERED INDEX STMSDCL1 ON dbo.STMSDCL(DCLEXR,DCLTPD,DCLSER,DCLNDC,DCLLIN) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }
                else
                {
                    sSql = "CREATE UNIQUE INDEX STMSDCL1 ON STMSDCL (DCLEXR,DCLTPD,DCLSER,DCLNDC,DCLLIN)";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }

                #endregion

                #region STMSDPN

                // STMSDPN uses the same four-column key shape as STMSDCC, with the DPN prefix.
                sSql = "CREATE TABLE STMSDPN (DPNEXR VARCHAR (60),DPNTPD VARCHAR (20),DPNSER VARCHAR (20),DPNNDC BIGINT,DPNDTA VARCHAR (16),DPNCLI VARCHAR (60),DPNVLD DECIMAL (12, 3),DPNVLA DECIMAL (12, 3),DPNDCR VARCHAR (60),DPNDTV VARCHAR (16),DPNOBS VARCHAR (1000),DPNVSI DECIMAL (12, 3),DPNMOE VARCHAR (60),DPNCMB DECIMAL (15, 6),DPNACL VARCHAR (4000))";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    sSql = "CREATE UNIQUE NONCLUSTERED INDEX STMSDPN1 ON dbo.STMSDPN(DPNEXR,DPNTPD,DPNSER,DPNNDC) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }
                else
                {
                    sSql = "CREATE UNIQUE INDEX STMSDPN1 ON STMSDPN (DPNEXR,DPNTPD,DPNSER,DPNNDC)";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }

                #endregion

                #region STMSRCC

                // RCCACL_9 is a separate column next to RCCACL. The table is keyed like STMSDCC on
                // EXR, TPD, SER and NDC.
                sSql = "CREATE TABLE STMSRCC (RCCEXR VARCHAR (60),RCCTPD VARCHAR (20),RCCSER VARCHAR (20),RCCNDC BIGINT,RCCCLI VARCHAR (60),RCCDTA VARCHAR (16),RCCVDC DECIMAL (12, 3),RCCVLR DECIMAL (12, 3),RCCTXD DECIMAL (5, 2),RCCVLD DECIMAL (12, 3),RCCANU VARCHAR (2),RCCMTA VARCHAR (60),RCCDAN VARCHAR (16),RCCHRA VARCHAR (12),RCCOBS VARCHAR (1000),RCCIMP SMALLINT,RCCHOR VARCHAR (12),RCCGP1 VARCHAR (60),RCCGP2 VARCHAR (60),RCCGP3 VARCHAR (60),RCCGPT VARCHAR (2),RCCGTS VARCHAR (28),RCCNOM VARCHAR (120),RCCMOR VARCHAR (120),RCCLOC VARCHAR (120),RCCCPT VARCHAR (120),RCCNCT VARCHAR (40),RCCSU1 VARCHAR (200),RCCSU2 VARCHAR (200),RCCSU3 VARCHAR (200),RCCSU4 VARCHAR (1000),RCCSU5 VARCHAR (1000),RCCSU6 BIGINT,RCCSU7 BIGINT,RCCSU8 DECIMAL (15, 6),RCCSU9 DECIMAL (15, 6),RCCMOE VARCHAR (60),RCCCMB DECIMAL (15, 6),RCCLUS VARCHAR (100),RCCACL VARCHAR (4000),RCCACL_9 VARCHAR (120))";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    sSql = "CREATE UNIQUE NONCLUSTERED INDEX STMSRCC1 ON dbo.STMSRCC(RCCEXR,RCCTPD,RCCSER,RCCNDC) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }
                else
                {
                    sSql = "CREATE UNIQUE INDEX STMSRCC1 ON STMSRCC (RCCEXR,RCCTPD,RCCSER,RCCNDC)";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }

                #endregion

                #region STMSRCL

                // Like STMSDCL, this extends the four-column key with a line number, RCLLIN.
                sSql = "CREATE TABLE STMSRCL (RCLEXR VARCHAR (60),RCLTPD VARCHAR (20),RCLSER VARCHAR (20),RCLNDC BIGINT,RCLLIN BIGINT,RCLDOT VARCHAR (20),RCLDOS VARCHAR (20),RCLDON BIGINT,RCLVLO DECIMAL (12, 3),RCLVLA DECIMAL (12, 3),RCLVLR DECIMAL (12, 3),RCLOBS VARCHAR (1000),RCLDDO VARCHAR (16),RCLDOR VARCHAR (60),RCLSU1 VARCHAR (200),RCLSU2 VARCHAR (200),RCLSU3 VARCHAR (200),RCLSU4 VARCHAR (1000),RCLSU5 VARCHAR (1000),RCLSU6 BIGINT,RCLSU7 BIGINT,RCLSU8 DECIMAL (15, 6),RCLSU9 DECIMAL (15, 6),RCLMVR VARCHAR (60),RCLCVR DECIMAL (15, 6),RCLVMD DECIMAL (12, 3),RCLDOE VARCHAR (60),RCLACL VARCHAR (4000))";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    sSql = "CREATE UNIQUE NONCLUSTERED INDEX STMSRCL1 ON dbo.STMSRCL(RCLEXR,RCLTPD,RCLSER,RCLNDC,RCLLIN) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }
                else
                {
                    sSql = "CREATE UNIQUE INDEX STMSRCL1 ON STMSRCL (RCLEXR,RCLTPD,RCLSER,RCLNDC,RCLLIN)";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }

                #endregion

                #region STMSTER

                // The table has two columns. With TERPAR unique, it holds at most one TERVAL per
                // TERPAR value.
                sSql = "CREATE TABLE STMSTER(TERPAR VARCHAR (60),TERVAL VARCHAR (400))";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    sSql = "CREATE UNIQUE NONCLUSTERED INDEX STMSTER1 ON dbo.STMSTER(TERPAR) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }
                else
                {
                    sSql = "CREATE UNIQUE INDEX STMSTER1 ON STMSTER (TERPAR)";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }

                #endregion

                #region MSVIS

                //Adicionar campos
                sSql = "ALTER TABLE MSVIS ADD VISAGD VARCHAR(80)";
                // Nine separate ALTER TABLE ADD statements follow, one column each. Existing rows
                // hold NULL in the new columns until the fill below.
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                sSql = "ALTER TABLE MSVIS ADD VISCTP VARCHAR(1)";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                sSql = "ALTER TABLE MSVIS ADD VISTCA VARCHAR(1)";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // VISDIN and VISHIN, like VISCTP and VISTCA above, are added but never filled by
                // this method. The fill below sets only VISAGD, VISDIR, VISHIR, VISDFR and VISHFR.
                sSql = "ALTER TABLE MSVIS ADD VISDIN VARCHAR(16)";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                sSql = "ALTER TABLE MSVIS ADD VISHIN VARCHAR(12)";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                sSql = "ALTER TABLE MSVIS ADD VISDIR VARCHAR(16)";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                sSql = "ALTER TABLE MSVIS ADD VISHIR VARCHAR(12)";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // These columns must exist before the UPDATE below, which writes to them.
                sSql = "ALTER TABLE MSVIS ADD VISDFR VARCHAR(16)";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                sSql = "ALTER TABLE MSVIS ADD VISHFR VARCHAR(12)";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                //Preencher campos
                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    // SQL Server requires scalar user-defined functions to be called with their
                    // schema, hence dbo.ExtractString. The same statement copies VISDTI, VISHRI,
                    // VISDTF and VISHRF into the new columns for every row.
                    sSql = "UPDATE MSVIS SET VISAGD = dbo.ExtractString(VISACL, 1, 7), VISDIR = VISDTI, VISHIR = VISHRI, VISDFR = VISDTF, VISHFR = VISHRF";
                }
                else
                {
                    // This branch calls ExtractString without a schema and passes 0 where the SQL
                    // Server branch passes 1, for the same VISACL field. Change both branches
                    // together.
                    sSql = "UPDATE MSVIS SET VISAGD = ExtractString(VISACL, 0, 7), VISDIR = VISDTI, VISHIR = VISHRI, VISDFR = VISDTF, VISHFR = VISHRF";
                }
                // Runs whichever of the two fill statements the BackType test selected.
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                //Limpar ACL
                sSql = "UPDATE MSVIS SET VISACL = ''";
                // Clears VISACL on every row. It must run after the fill, because the fill reads
                // VISACL; in the reverse order VISAGD would be extracted from empty strings.
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);
                #endregion

                #region BOERPUSRSync
                // The new table has no index yet, so the copy loop below cannot fail on key
                // uniqueness. Uniqueness is first enforced when ERPUSRSync1 is built after the old
                // table is replaced.
                sSql = "CREATE TABLE BOERPUSRSync_New (VTBLVendIdx VARCHAR(120),  VTBLTblID VARCHAR(10), VTBLLastSyncDate VARCHAR(8), VTBLLastSyncTime VARCHAR(6), VTBLSync INT, VTBLKill INT)";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // These hold the USRUSR and USRVND values of the row being copied.
                string usr = "";
                string vnd = "";

                // DISTINCT works on the (USRUSR, USRVND) pair. The WHERE clause drops empty USRVND
                // values, and NULLs as well, because a comparison with NULL is never true. ORDER
                // BY only affects the order of the inserts.
                sSql = "SELECT DISTINCT USRUSR, USRVND FROM MSUSR WHERE USRVND <> '' ORDER BY USRVND";
                // BO_RunQryWithResult takes the database first and the SQL second, which is the
                // reverse of BO_RunQryNoResult.
                DataTable dtUSR = Utils.BO_RunQryWithResult(Utils.BO_Database, sSql, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // Select() with no filter returns every row. If the query found no rows,
                // BOERPUSRSync_New stays empty and every old sync row is lost when the old table
                // is dropped.
                foreach (DataRow row in dtUSR.Select())
                {
                    usr = row[0].ToString();
                    vnd = row[1].ToString();
                    // Copies the old rows of one USRVND value under the user's name. Example: if
                    // users U1 and U2 both have USRVND V1 and the old table holds 3 rows for V1,
                    // the new table gets 6 rows, 3 under U1 and 3 under U2. Old rows whose
                    // VTBLVendIdx matches no USRVND are not carried over. Both values go through
                    // MSSDUtils.cStrings.sysQuotedStr before being placed in the SQL.
                    sSql = "INSERT INTO BOERPUSRSync_New (VTBLVendIdx,VTBLTblID,VTBLLastSyncDate,VTBLLastSyncTime,VTBLSync,VTBLKill) SELECT " + MSSDUtils.cStrings.sysQuotedStr(usr) + ",VTBLTblID,VTBLLastSyncDate,VTBLLastSyncTime,VTBLSync,VTBLKill FROM BOERPUSRSync WHERE VTBLVendIdx = " + MSSDUtils.cStrings.sysQuotedStr(vnd);
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }

                // The old table is dropped only after every copy has succeeded. A failure inside
                // the loop throws first, leaving the old table in place beside a partly filled
                // _New table.
                sSql = "DROP TABLE BOERPUSRSync";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    // On SQL Server the filled table is renamed into place instead of being
                    // copied.
                    sSql = "EXEC sp_rename 'BOERPUSRSync_New', 'BOERPUSRSync'";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // After re-keying, a user listed with two different USRVND values receives the
                    // rows of both. If those rows share a VTBLTblID, building this unique index
                    // fails.
                    sSql = "CREATE UNIQUE NONCLUSTERED INDEX ERPUSRSync1 ON dbo.BOERPUSRSync(VTBLVendIdx,VTBLTblID) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }
                else
                {
                    // This branch copies into the original name instead of renaming. CREATE TABLE
                    // ... AS SELECT carries the columns and rows but no indexes, so the index is
                    // built again below.
                    sSql = "CREATE TABLE BOERPUSRSync AS SELECT * FROM BOERPUSRSync_New";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // Only runs after the copy succeeds, so the data always exists under one of
                    // the two names.
                    sSql = "DROP TABLE BOERPUSRSync_New";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // Same uniqueness rule as the SQL Server index, including the case of a user
                    // with two USRVND values sharing a VTBLTblID.
                    sSql = "CREATE UNIQUE INDEX ERPUSRSync1 ON BOERPUSRSync (VTBLVendIdx,VTBLTblID)";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }

                #endregion

                #region BOERPUSRTables

                // The primary key is declared on the new table, so a duplicate (VTBLVendIdx,
                // VTBLTblID) pair in the old table makes the copy below fail.
                sSql = "create table BOERPUSRTables_New (VTBLVendIdx VARCHAR(120), VTBLTblID VARCHAR(10), VTBLSQLs VARCHAR(200), VTBLLastSyncDate VARCHAR(8), VTBLLastSyncTime VARCHAR(6),	PRIMARY KEY (VTBLVendIdx ASC, VTBLTblID ASC))";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                sSql = "INSERT INTO BOERPUSRTables_New (VTBLVendIdx, VTBLTblID, VTBLSQLs, VTBLLastSyncDate, VTBLLastSyncTime) " +
                            "SELECT VTBLVendIdx, VTBLTblID, VTBLSQLs, VTBLLastSyncDate, VTBLLastSyncTime " +
                            "FROM BOERPUSRTables";
                // Copies all rows unchanged, unlike BOERPUSRSync, which was re-keyed. Only the
                // five named columns are carried into the new table.
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                sSql = "DROP TABLE BOERPUSRTables";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    // sp_rename keeps the primary key declared at creation, so the unique index
                    // below covers the same two columns as that key.
                    sSql = "EXEC sp_rename 'BOERPUSRTables_New', 'BOERPUSRTables'";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    sSql = "CREATE UNIQUE NONCLUSTERED INDEX ERPUSRTables1 ON dbo.BOERPUSRTables(VTBLVendIdx,VTBLTblID) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }
                else
                {
                    // CREATE TABLE ... AS SELECT does not carry the primary key. On this branch,
                    // the index created below is the only thing that enforces uniqueness.
                    sSql = "CREATE TABLE BOERPUSRTables AS SELECT * FROM BOERPUSRTables_New";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    sSql = "DROP TABLE BOERPUSRTables_New";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    sSql = "CREATE UNIQUE INDEX ERPUSRTables1 ON BOERPUSRTables (VTBLVendIdx,VTBLTblID)";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }
                #endregion

                #region MSOBJ

                // On SQL Server, MSOBJ is rebuilt with OBJVND as its first column. The ROWID
                // identity values are kept.
                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    // After rows are inserted with explicit ROWID values, SQL Server advances the
                    // identity to the highest value inserted. For example, if the old maximum
                    // ROWID is 40, the next new row gets 41.
                    sSql = "CREATE TABLE dbo.Tmp_MSOBJ(	OBJVND varchar(120) NULL,	OBJDTI varchar(16) NULL,	OBJDTF varchar(16) NULL,	OBJDSC varchar(60) NULL,	OBJVOB decimal(12, 3) NULL,	OBJVAT decimal(12, 3) NULL,	OBJACL varchar(4000) NULL,	OBJST3 varchar(1) NULL,	OBJTER int NULL,	ROWID bigint NOT NULL IDENTITY (1, 1)	) ON [PRIMARY]";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // Sets the table's lock escalation to whole-table level.
                    sSql = "ALTER TABLE dbo.Tmp_MSOBJ SET (LOCK_ESCALATION = TABLE)";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // Allows the copy to write the old ROWID values into the identity column. SQL
                    // Server lets only one table per session have this ON, so it is switched off
                    // below before MSOBF needs it.
                    sSql = "SET IDENTITY_INSERT dbo.Tmp_MSOBJ ON";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // The INSERT sits inside EXEC(...), so it is compiled and run only when MSOBJ
                    // has rows. It reads MSOBJ.ROWID, so the old table must already have that
                    // column. OBJVND is not in the column list, so every copied row holds NULL
                    // there until the UPDATE below. HOLDLOCK TABLOCKX takes an exclusive lock on
                    // the old table for the copy.
                    sSql = "IF EXISTS(SELECT * FROM dbo.MSOBJ) EXEC('INSERT INTO dbo.Tmp_MSOBJ (OBJDTI, OBJDTF, OBJDSC, OBJVOB, OBJVAT, OBJACL, OBJST3, OBJTER, ROWID)" +
                                    "	SELECT OBJDTI, OBJDTF, OBJDSC, OBJVOB, OBJVAT, OBJACL, OBJST3, OBJTER, ROWID FROM dbo.MSOBJ WITH (HOLDLOCK TABLOCKX)')";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    sSql = "SET IDENTITY_INSERT dbo.Tmp_MSOBJ OFF";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // Dropped only after the copy, so the rows exist in Tmp_MSOBJ before the
                    // original disappears.
                    sSql = "DROP TABLE dbo.MSOBJ";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // The 'OBJECT' type tells sp_rename that the name refers to a table, not a
                    // column or index.
                    sSql = "EXECUTE sp_rename N'dbo.Tmp_MSOBJ', N'MSOBJ', 'OBJECT'";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // Within a single UPDATE, every SET expression reads the values from before
                    // the update. OBJVND is therefore extracted from the old OBJACL text even
                    // though OBJACL is cleared in the same statement.
                    sSql = "UPDATE MSOBJ SET OBJVND = dbo.ExtractString(OBJACL, 1, 7), OBJACL = ''";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // This index is built once OBJVND is filled, as in the SQLite branch: SQL
                    // Server treats NULLs as equal in a unique index, so while OBJVND was NULL,
                    // rows of two vendors that share OBJDTI, OBJDTF and OBJTER would collide.
                    sSql = "CREATE UNIQUE NONCLUSTERED INDEX OBJ1 ON dbo.MSOBJ(OBJVND,OBJDTI,OBJDTF,OBJTER) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }
                else
                {
                    // This branch rebuilds MSOBJ by copying. The CREATE TABLE ... AS SELECT keeps
                    // the data, but not the column order or any index.
                    sSql = "CREATE TABLE sqlitestudio_temp_table AS SELECT * FROM MSOBJ  ";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // The original must be dropped before a table with the same name can be
                    // created with the new column order.
                    sSql = "DROP TABLE MSOBJ ";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // This table has no ROWID column, unlike the SQL Server rebuild.
                    sSql = "CREATE TABLE MSOBJ (OBJVND VARCHAR (60),OBJDTI VARCHAR (16),OBJDTF VARCHAR (16),OBJDSC VARCHAR (60),OBJVOB DECIMAL (12, 3),OBJVAT DECIMAL (12, 3),OBJACL VARCHAR (4000),OBJST3 VARCHAR (1),	OBJTER Int  ) ";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // OBJVND is filled during the copy, using 0 as the second ExtractString
                    // argument just like the MSVIS fill on this branch. '' is written straight
                    // into OBJACL, so no separate UPDATE is needed here.
                    sSql = "INSERT INTO MSOBJ(OBJVND,OBJDTI,OBJDTF,OBJDSC,OBJVOB,OBJVAT,OBJACL,OBJST3,OBJTER) SELECT ExtractString(OBJACL, 0, 7),OBJDTI,OBJDTF,OBJDSC,OBJVOB,OBJVAT,'',OBJST3,OBJTER  FROM sqlitestudio_temp_table ";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // The same temporary name is reused for MSOBF below. This drop must run before
                    // that CREATE TABLE, or the second create finds the table already there.
                    sSql = "DROP TABLE sqlitestudio_temp_table ";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // Built after OBJVND is filled, matching the order used in the SQL Server
                    // branch.
                    sSql = "CREATE UNIQUE INDEX OBJ1 ON MSOBJ (OBJVND,OBJDTI,OBJDTF,OBJTER) ";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }

                #endregion

                #region MSOBF

                // MSOBF gets the same rebuild as MSOBJ, except that nothing is extracted from
                // OBFACL.
                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    sSql = "CREATE TABLE dbo.Tmp_MSOBF(	OBFVND varchar(120) NULL,	OBFDTI varchar(16) NULL,	OBFDTF varchar(16) NULL,	OBFFAM varchar(40) NULL,	OBFVOB decimal(12, 3) NULL,	OBFVAT decimal(12, 3) NULL,	OBFACL varchar(4000) NULL,	OBFST3 varchar(1) NULL,	OBFTER int NULL,	ROWID bigint NOT NULL IDENTITY (1, 1)	) ON [PRIMARY]";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    sSql = "ALTER TABLE dbo.Tmp_MSOBF SET (LOCK_ESCALATION = TABLE)";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    sSql = "SET IDENTITY_INSERT dbo.Tmp_MSOBF ON";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // OBFVND is not in the column list, so every copied row holds NULL there.
                    // OBFACL is copied unchanged.
                    sSql = "IF EXISTS(SELECT * FROM dbo.MSOBF) EXEC('INSERT INTO dbo.Tmp_MSOBF (OBFDTI, OBFDTF, OBFFAM, OBFVOB, OBFVAT, OBFACL, OBFST3, OBFTER, ROWID)" +
                                    "	SELECT OBFDTI, OBFDTF, OBFFAM, OBFVOB, OBFVAT, OBFACL, OBFST3, OBFTER, ROWID FROM dbo.MSOBF WITH (HOLDLOCK TABLOCKX)')";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    sSql = "SET IDENTITY_INSERT dbo.Tmp_MSOBF OFF";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    sSql = "DROP TABLE dbo.MSOBF";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    sSql = "EXECUTE sp_rename N'dbo.Tmp_MSOBF', N'MSOBF', 'OBJECT'";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // The index is built straight after the rename, while OBFVND is NULL in every
                    // copied row. Because SQL Server treats NULLs as equal in a unique index, the
                    // old rows must already be unique on OBFDTI, OBFDTF, OBFFAM and OBFTER for
                    // this step to succeed.
                    sSql = "CREATE UNIQUE NONCLUSTERED INDEX OBF1 ON dbo.MSOBF(OBFVND,OBFDTI,OBFDTF,OBFFAM,OBFTER) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }
                else
                {
                    sSql = "CREATE TABLE sqlitestudio_temp_table AS SELECT * FROM MSOBF  ";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    sSql = "DROP TABLE MSOBF ";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    sSql = "CREATE TABLE MSOBF (OBFVND VARCHAR (60),OBFDTI VARCHAR (16),OBFDTF VARCHAR (16),OBFFAM VARCHAR (20),OBFVOB DECIMAL (12, 3),OBFVAT DECIMAL (12, 3),OBFACL VARCHAR (4000),OBFST3 VARCHAR (1),	OBFTER Int  ) ";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // OBFVND is written as '' for every copied row. A migrated row therefore holds
                    // '' on this branch but NULL on the SQL Server branch. OBFACL is kept as it
                    // was.
                    sSql = "INSERT INTO MSOBF(OBFVND,OBFDTI,OBFDTF,OBFFAM,OBFVOB,OBFVAT,OBFACL,OBFST3,OBFTER) SELECT '',OBFDTI,OBFDTF,OBFFAM,OBFVOB,OBFVAT,OBFACL,OBFST3,OBFTER  FROM sqlitestudio_temp_table ";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    sSql = "DROP TABLE sqlitestudio_temp_table ";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // Built right after the copy, with OBFVND equal to '' in every row. The old
                    // rows must already be unique on the other four key columns.
                    sSql = "CREATE UNIQUE INDEX OBF1 ON MSOBF (OBFVND,OBFDTI,OBFDTF,OBFFAM,OBFTER) ";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }

                #endregion

                #region BOMSGRU

                // Six columns are added to BOMSGRU, one statement each. Existing rows hold NULL in
                // them.
                sSql = "ALTER TABLE BOMSGRU ADD GRUOBS VARCHAR(2000)";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // GRUDTC and GRUDTU use VARCHAR(15), the same width as the DTC and DTU columns of
                // BOMSUSG, BOMSUSA and BOMSGRA created below.
                sSql = "ALTER TABLE BOMSGRU ADD GRUDTC VARCHAR(15)";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                sSql = "ALTER TABLE BOMSGRU ADD GRUDTU VARCHAR(15)";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                sSql = "ALTER TABLE BOMSGRU ADD GRUUSC VARCHAR(120)";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                sSql = "ALTER TABLE BOMSGRU ADD GRUUSU VARCHAR(120)";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                sSql = "ALTER TABLE BOMSGRU ADD GRUACT VARCHAR(1)";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // BOMSUSG gets no index here, so the schema does not reject repeated (USGUSR,
                // USGGRU) pairs.
                sSql = "CREATE TABLE BOMSUSG( USGUSR VARCHAR(120), USGGRU VARCHAR(120), USGDTC VARCHAR(15), USGDTU VARCHAR(15), USGUSC VARCHAR(120), USGUSU VARCHAR(120))";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                #endregion
   
                #region BOMSACE

                // Only ACEOBS is declared NULL explicitly. The other columns take the backend's
                // default nullability, and the table has no key.
                sSql = "CREATE TABLE BOMSACE ( ACEFUN BIGINT,ACENOM VARCHAR(200), ACEOBS VARCHAR(2000)	NULL, ACEPOS BIGINT, ACEPRT BIGINT, ACEDFT VARCHAR(1))";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                #endregion

                #region BOMSACA

                // Like BOMSACE, this table is created without a key or index.
                sSql = "CREATE TABLE  BOMSACA(ACAACA BIGINT, ACANOM VARCHAR(200), ACAOBS VARCHAR(2000), ACADFT VARCHAR(1))";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                #endregion

                #region BOMSUSA

                // BOMSUSA and BOMSGRA below share one layout and differ only in their first column
                // (USAUSR and GRAGRU). Their ACE and ACA columns are BIGINT, the same type as
                // ACEFUN and ACAACA.
                sSql = "CREATE TABLE  BOMSUSA (USAUSR VARCHAR(120), USAACE BIGINT, USAACA BIGINT, USADSC VARCHAR(2000), USADTC VARCHAR(15), USADTU VARCHAR(15), USAUSC VARCHAR(120), USAUSU VARCHAR(120))";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                #endregion


                #region BOMSGRA

                sSql = "CREATE TABLE  BOMSGRA (GRAGRU VARCHAR(120), GRAACE BIGINT, GRAACA BIGINT, GRADSC VARCHAR(2000), GRADTC VARCHAR(15), GRADTU VARCHAR(15), GRAUSC VARCHAR(120), GRAUSU VARCHAR(120))";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                #endregion

                #region BOERPTableDefs

                // Existing BOERPTableDefs rows get NULL in TDConnection.
                sSql = "ALTER TABLE BOERPTableDefs ADD TDConnection INT";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                #endregion

                #region MSFLT

                // Only the SQL Server form adds a ROWID identity column; otherwise the two
                // definitions match.
                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    sSql = "CREATE TABLE MSFLT (FLTSTP VARCHAR(30),FLTCLI VARCHAR(60),FLTDSC VARCHAR(200),FLTDTI VARCHAR(16),FLTDTF VARCHAR(16),FLTFCH VARCHAR(200),FLTACL VARCHAR(4000),FLTST3 VARCHAR(1), FLTTER INT, ROWID BIGINT NOT NULL IDENTITY (1, 1) ); ";
                }
                else
                {
                    sSql = "CREATE TABLE MSFLT (FLTSTP VARCHAR(30),FLTCLI VARCHAR(60),FLTDSC VARCHAR(200),FLTDTI VARCHAR(16),FLTDTF VARCHAR(16),FLTFCH VARCHAR(200),FLTACL VARCHAR(4000),FLTST3 VARCHAR(1), FLTTER INT); ";
                }

                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // A plain CREATE UNIQUE INDEX is valid on both backends, so one statement serves
                // both and no BackType branch is needed.
                sSql = "CREATE UNIQUE INDEX FLT1 ON MSFLT(FLTSTP,FLTTER)";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                #endregion

                #region MSFLD

                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    sSql = "CREATE TABLE MSFLD(FLDSTP VARCHAR(30),FLDLIN BIGINT,FLDART VARCHAR(120),FLDPRU DECIMAL(15, 6),FLDDS1 DECIMAL(12, 3),FLDDS2 DECIMAL(5, 2),FLDDS3 DECIMAL(5, 2),FLDDS4 DECIMAL(5, 2),FLDOBS VARCHAR(1000),FLDUND VARCHAR(16),FLDFCH VARCHAR(200),FLDSK1 VARCHAR(200),FLDSK2 VARCHAR(200),FLDSK3 VARCHAR(200),FLDRSC VARCHAR(200),FLDACL VARCHAR(2000),FLDST3 VARCHAR(1),FLDTER INT, ROWID BIGINT NOT NULL IDENTITY (1, 1) ); ";
                }
                else
                {
                    sSql = "CREATE TABLE MSFLD(FLDSTP VARCHAR(30),FLDLIN BIGINT,FLDART VARCHAR(120),FLDPRU DECIMAL(15, 6),FLDDS1 DECIMAL(12, 3),FLDDS2 DECIMAL(5, 2),FLDDS3 DECIMAL(5, 2),FLDDS4 DECIMAL(5, 2),FLDOBS VARCHAR(1000),FLDUND VARCHAR(16),FLDFCH VARCHAR(200),FLDSK1 VARCHAR(200),FLDSK2 VARCHAR(200),FLDSK3 VARCHAR(200),FLDRSC VARCHAR(200),FLDACL VARCHAR(2000),FLDST3 VARCHAR(1),FLDTER INT); ";
                }

                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // For example, rows with the same FLDSTP and FLDTER can coexist as long as their
                // FLDLIN values differ.
                sSql = "CREATE UNIQUE INDEX FLD1 ON MSFLD(FLDSTP,FLDLIN,FLDTER)";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                #endregion

                #region MSAGR

                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    sSql = "CREATE TABLE MSAGR(AGRSTP VARCHAR(60),AGRDTI VARCHAR(16),AGRDTF VARCHAR(16),AGRHRI VARCHAR(12),AGRHRF VARCHAR(12),AGRTPR BIGINT,AGRFRQ BIGINT,AGRDIA VARCHAR(20),AGRRFC VARCHAR(2000),AGRAGD VARCHAR(60),AGRCLI VARCHAR(60),AGRLCE VARCHAR(60),AGRRTC VARCHAR(60),AGRRTL VARCHAR(60),AGRCLA VARCHAR(60),AGRLCA VARCHAR(60),AGRORI VARCHAR(1),AGRUSR VARCHAR(100),AGRVND VARCHAR(30),AGRACL VARCHAR(4000),AGRST3 VARCHAR(1),AGRTER INT, ROWID BIGINT NOT NULL IDENTITY (1, 1) ); ";
                }
                else
                {
                    sSql = "CREATE TABLE MSAGR(AGRSTP VARCHAR(60),AGRDTI VARCHAR(16),AGRDTF VARCHAR(16),AGRHRI VARCHAR(12),AGRHRF VARCHAR(12),AGRTPR BIGINT,AGRFRQ BIGINT,AGRDIA VARCHAR(20),AGRRFC VARCHAR(2000),AGRAGD VARCHAR(60),AGRCLI VARCHAR(60),AGRLCE VARCHAR(60),AGRRTC VARCHAR(60),AGRRTL VARCHAR(60),AGRCLA VARCHAR(60),AGRLCA VARCHAR(60),AGRORI VARCHAR(1),AGRUSR VARCHAR(100),AGRVND VARCHAR(30),AGRACL VARCHAR(4000),AGRST3 VARCHAR(1),AGRTER INT); ";
                }

                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // AGR1 is unique on (AGRSTP, AGRTER), the same pattern as FLT1 on MSFLT.
                sSql = "CREATE UNIQUE INDEX AGR1 ON MSAGR(AGRSTP,AGRTER)";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                #endregion

                #region MSOLR

                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    // On SQL Server, OLRSQL is widened in place, and the rows stay where they are.
                    sSql = "ALTER TABLE MSOLR ALTER COLUMN OLRSQL VARCHAR(8000)";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }
                else
                {
                    // This branch changes the column width by copying the data out, recreating
                    // MSOLR and copying the data back.
                    sSql = "create table MSOLR_Temp as Select * from MSOLR";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    sSql = "Drop table MSOLR";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    sSql = "create table MSOLR ( OLRCOD VARCHAR (60),OLRDSC VARCHAR (200),OLRSQL VARCHAR (8000),OLRODB VARCHAR (60),OLRUSR VARCHAR (60),OLRPWD VARCHAR (60),OLRTIP VARCHAR (2),OLRACL VARCHAR (2000), OLRST3 VARCHAR (1), OLRTER INT)";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                     // The explicit column list makes the copy independent of the column order in
                     // MSOLR_Temp. Any old column not named here is not carried over.
                     sSql = "insert into MSOLR(OLRCOD,OLRDSC,OLRSQL,OLRODB,OLRUSR,OLRPWD,OLRTIP,OLRACL,OLRST3,OLRTER) select OLRCOD,OLRDSC,OLRSQL,OLRODB,OLRUSR,OLRPWD,OLRTIP,OLRACL,OLRST3,OLRTER from MSOLR_Temp";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // Dropped only after the copy back has succeeded.
                    sSql = "Drop table MSOLR_Temp";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }
                #endregion

                #region Verificar se existe pelo menos 1 loja como principal

                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    // Sets DBPSTP to 1 on any row with DBPNUM 1, whatever the other rows hold. If
                    // no such row exists, nothing changes and no error is raised. This step runs
                    // only on SQL Server.
                    sSql = "UPDATE MSDBP SET DBPSTP = 1 WHERE DBPNUM = 1";
                    Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);
                }
                #endregion

                #region Normalizar campos INT

                if (Utils.BackType == "2" || Utils.BackType == "3")
                {
                    // The helper returns a bool. A false result becomes an exception with a fixed
                    // message, which the catch then returns through sErro.
                    if (!Release7_NormalizeIntFields())
                        throw new Exception("Erro a normalizar campos int");
                }

                #endregion

                #region Check Integrity

                if (Utils.BackType == "2" || Utils.BackType == "3")//SQLSERVER
                {
                    // Runs after all the table changes above, so the check sees the release-7
                    // schema. The argument is the release number.
                    if (!Release7_CheckIntegrity(7))
                    {
                        throw new Exception("Erro a verificar os triggers das tabelas ST");
                    }
                }

                #endregion

                #region Insert Defaults

                if (Utils.BackType == "2" || Utils.BackType == "3")//SQLSERVER
                {
                    // Runs after BOMSACE, BOMSACA and the other new tables exist, and before the
                    // version stamp.
                    if (!Release7_InsertDefaults())
                    {
                        throw new Exception("Erro a inserir defaults");
                    }
                } 

                #endregion

                // This is the last statement, so the value '7' is written only after every earlier
                // step has succeeded. If no row has CFGPAR 'DATABASEVERSION', the update changes
                // nothing and reports no error.
                sSql = "UPDATE BOMSCFG SET CFGVAL = '7' WHERE CFGPAR = 'DATABASEVERSION'";
                Utils.BO_RunQryNoResult(sSql, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // Reached only when no step threw.
                bRes = true;
            }
            catch (Exception ex)
            {
                // This catch receives the messages thrown from sErro as well as any exception
                // raised by the query helpers, the DataTable access or the three helper checks.
                sErro = ex.Message;
                // Some exceptions can carry an empty message, and an empty sErro would look like
                // success to the caller, so a fixed text replaces it.
                if (sErro == "")
                    sErro = "Erro desconhecido a atualizar a base de dados do backoffice";
                // The message is written to the log and also returned to the caller through sErro.
                Utils.pWriteLogError(sErro);
            }
            // A true result is always paired with an empty sErro, and a false result with a
            // non-empty one.
            return bRes;
        }
    }
}
