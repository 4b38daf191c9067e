using System.IO;
using Xunit;
using static GarreTor.Tests.BackOffice;

namespace GarreTor.Tests
{
    public class UpdateSQLiteTests
    {
        [Fact]
        public void FromVersion0EveryReleaseRunsUpTo9()
        {
            string sErro = "";
            int iVersion = Start(Create());
            Assert.Equal(0, iVersion);

            Assert.True(UpdateBOMS50.Update(ref sErro, iVersion, 9), sErro);
            Assert.Equal("", sErro);
            Assert.Equal("9", Value("SELECT CFGVAL FROM BOMSCFG WHERE CFGPAR = 'DATABASEVERSION'"));
            // Release1: INI values, the quote stored as an accent; order types rebuilt with every
            // old rank in its place and WD at rank 19.
            Assert.Equal("O´Neil Lda", Value("SELECT CFGVAL FROM BOMSCFG WHERE CFGGRP = 'Company' AND CFGPAR = 'Name'"));
            Assert.Equal("NE", Value("SELECT TPDTSF FROM MSTPD WHERE TPDCOD = 'ENC'"));
            string[] aACL = Fields("SELECT TPDACL FROM MSTPD WHERE TPDCOD = 'ENC'");
            Assert.Equal(43, aACL.Length);
            Assert.Equal(new[] { "", "X", "Y" }, aACL[0..3]);
            Assert.Equal("WD", aACL[18]);
            Assert.Equal("OR", Value("SELECT TPDTSF FROM MSTPD WHERE TPDCOD = 'ORC'"));
            // Every keyword row of Release1 and Release6: the group headers, and one keyword for
            // two ERPs.
            Assert.Equal("58", Value("SELECT COUNT(*) FROM BOERPKEYWORDS"));
            // Release5: profiles, the dashboard profile of terminal 1 (which has no DASH_PWD), the
            // catalogue filters for terminals 1 and 2, the online request profile, the user keys.
            Assert.Equal("3", Value("SELECT DBPTIP FROM MSDBP WHERE DBPNUM = 1"));
            Assert.Equal("101", Value("SELECT TERVAL FROM MSTER WHERE TERPAR = 'DASH_DBProfile' AND TERTER = 1"));
            Assert.Equal("SRV1", Value("SELECT DBPSRV FROM MSDBP WHERE DBPNUM = 101"));
            Assert.Equal("0", Value("SELECT COUNT(*) FROM MSTER WHERE TERPAR LIKE 'DASH_ODBC'"));
            Assert.Equal("1,2", Value("SELECT group_concat(TERTER) FROM (SELECT TERTER FROM MSTER WHERE TERPAR = 'FCAT001' ORDER BY TERTER)"));
            Assert.Equal("Lista C", Value("SELECT TERVAL FROM MSTER WHERE TERPAR = 'FCAT002' AND TERTER = 2"));
            Assert.Equal("102", Fields("SELECT OLRACL FROM MSOLR")[0]);
            string[] aUser = Fields("SELECT USRACL FROM MSUSR WHERE USRUSR = 'ana'");
            Assert.NotEqual("", aUser[5]);
            Assert.StartsWith("MIGRATIONV50:", aUser[6]);
            // Release7: STMS tables, visits and objectives split from their ACL (rank from 0).
            Assert.Equal("1", Value("SELECT COUNT(*) FROM sqlite_master WHERE name = 'STMSDCC1'"));
            Assert.Equal("AG1", Value("SELECT VISAGD FROM MSVIS"));
            Assert.Equal("V1,V2", Value("SELECT group_concat(OBJVND) FROM (SELECT OBJVND FROM MSOBJ ORDER BY OBJVND)"));
            // Release8: one list per terminal, terminal 0's codes left out.
            Assert.Equal("'ENC','ORC'", Value("SELECT TERVAL FROM MSTER WHERE TERPAR = 'TPDVISPOS' AND TERTER = 1"));
            Assert.Equal("1", Value("SELECT COUNT(*) FROM MSTER WHERE TERPAR = 'TPDVISPOS'"));
        }

        [Theory]
        [InlineData("INSERT INTO BOERPDriverConfigs VALUES ('CFGImpostos', '2');", "CFGPriTipoImp2")]
        [InlineData("", "")]
        public void FromALaterVersionOnlyTheLaterReleasesRun(string sImpostos, string sInserted)
        {
            string sErro = "";
            string sFolder = Create();
            Assert.True(UpdateBOMS50.Update(ref sErro, Start(sFolder), 3), sErro);
            string sSQL = "INSERT INTO BOERPDriverConfigs VALUES ('CFGERPCode', '9'), ('CFGToPDADBName', 'ERPDB');" + sImpostos +
                "INSERT INTO BOERPMSUSR (USRUSR, USRTecnico) VALUES ('ana', 'T7');";
            Run(sSQL);

            int iVersion = Start(sFolder);
            Assert.Equal(3, iVersion);
            Assert.True(UpdateBOMS50.Update(ref sErro, iVersion, 9), sErro);
            Assert.Equal("9", Value("SELECT CFGVAL FROM BOMSCFG WHERE CFGPAR = 'DATABASEVERSION'"));
            // Release4 inserts the setting that CFGImpostos names, none without that row.
            Assert.Equal(sInserted, Value("SELECT CFGParameter FROM BOERPDriverConfigs WHERE CFGParameter LIKE 'CFGPriTipoImp%'"));
            // Release5: the ERP's database name stays in its own profile, not in the dashboard or
            // online request ones.
            Assert.Equal("2", Value("SELECT group_concat(DBPNUM) FROM MSDBP WHERE DBPDBN <> ''"));
            // Release9: the technician code in ACL field 17.
            Assert.Equal("T7", Fields("SELECT USRACL FROM MSUSR WHERE USRUSR = 'ana'")[16]);
        }

        [Fact]
        public void AFailedReleaseIsRolledBackLoggedAndStopsTheUpgrade()
        {
            string sErro = "";
            string sFolder = Create(sExtraSQL: "CREATE TABLE MSOPT (OPTTIP);");

            Assert.False(UpdateBOMS50.Update(ref sErro, Start(sFolder), 9));
            Assert.Contains("MSOPT", sErro);
            Assert.Contains(sErro, File.ReadAllText(Path.Combine(sFolder, "MSSBO.log")));
            Assert.Equal("4", Value("SELECT CFGVAL FROM BOMSCFG WHERE CFGPAR = 'DATABASEVERSION'"));
            // Release5 created MSDBP before it failed; Release6 would create MSTEM.
            Assert.Equal("0", Value("SELECT COUNT(*) FROM sqlite_master WHERE name IN ('MSDBP', 'MSTEM')"));
        }

        [Fact]
        public void ABackOfficeWithNoTerminalsIsUpgraded()
        {
            string sErro = "";
            Assert.True(UpdateBOMS50.Update(ref sErro, Start(Create(sExtraSQL: "DELETE FROM MSTER;")), 9), sErro);
            Assert.Equal("9", Value("SELECT CFGVAL FROM BOMSCFG WHERE CFGPAR = 'DATABASEVERSION'"));
        }

        [Fact]
        public void AFailedBeginOrCommitFailsTheUpgradeAndRollsBack()
        {
            string sErro = "";
            Start(Create());
            ConvertUtils.Utils.BO_Database.Close();
            Assert.False(UpdateBOMS50.Update(ref sErro, 0, 9));
            Assert.NotEqual("", sErro);

            // Release1 changes the MSTER value that a deferred foreign key points at, so its
            // commit fails.
            int iVersion = Start(Create(sExtraSQL: "CREATE UNIQUE INDEX TERVAL1 ON MSTER (TERVAL); CREATE TABLE MSREF (REFVAL REFERENCES MSTER (TERVAL) DEFERRABLE INITIALLY DEFERRED); INSERT INTO MSREF VALUES ('S');"));
            Run("PRAGMA foreign_keys = ON");
            Assert.False(UpdateBOMS50.Update(ref sErro, iVersion, 9));
            Assert.Contains("FOREIGN KEY", sErro);
            Assert.Equal("0", Value("SELECT COUNT(*) FROM sqlite_master WHERE name = 'BOMSCFG'"));
        }

        [Fact]
        public void ABackOfficeAt9IsLeftAsItIs()
        {
            string sErro = "";
            string sFolder = Create(sExtraSQL: "CREATE TABLE BOMSCFG (CFGGRP, CFGPAR, CFGVAL); INSERT INTO BOMSCFG VALUES ('DATABASE', 'DATABASEVERSION', '9');");
            int iVersion = Start(sFolder);
            string sSchema = Value("SELECT group_concat(sql) FROM sqlite_master");

            Assert.True(UpdateBOMS50.Update(ref sErro, iVersion, 9));
            Assert.Equal("", sErro);
            Assert.Equal(sSchema, Value("SELECT group_concat(sql) FROM sqlite_master"));
            Assert.Equal("1", Value("SELECT COUNT(*) FROM BOMSCFG"));
        }

        static void Run(string sSQL)
        {
            string sErro = "";
            ConvertUtils.Utils.BO_RunQryNoResult(sSQL, ConvertUtils.Utils.BO_Database, ref sErro);
            Assert.Equal("", sErro);
        }
    }
}
