/*
 * Runs the database upgrade from a starting version to a target version against a SqlServerStandIn
 * that records every SQL statement it is sent, then checks the recorded text. Upgrade sets the
 * shared Utils fields (INI path, back type, database object) before it opens the object and calls
 * UpdateBOMS50.Update, so those assignments must come first. Each test then checks the returned
 * statement list for expected T-SQL forms, counts and order.
 */
using System.Collections.Generic;
using System.Linq;
using ConvertUtils;
using Xunit;

namespace GarreTor.Tests
{
    public class UpdateSqlServerTests
    {
        // The start with DB_Type 3, the stand-in in place of the server; the base database that
        // Release7_NormalizeIntFields opens is the back-office file beside the INI.
        static List<string> Upgrade(int iVersion, int iNewVersion)
        {
            string sErro = "";
            SqlServerStandIn oServer = new SqlServerStandIn();
            Utils.IniPath = BackOffice.Create("3");
            // BackType is read from the DB_Type key in the Config section of MSSBO.INI, under the
            // folder that Create returned, so it holds the "3" written there.
            Utils.BackType = MSSDUtils.cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Config", "DB_Type");
            Utils.BO_Database = oServer;
            oServer.Open();

            // Update reports failure both through its return value and through the error text
            // passed by ref, and that text becomes the assert message.
            Assert.True(UpdateBOMS50.Update(ref sErro, iVersion, iNewVersion), sErro);
            Assert.Equal("", sErro);
            // The version stamp must be the very last statement; for example, Upgrade(5, 9) must
            // end with CFGVAL = '9'.
            Assert.Equal("UPDATE BOMSCFG SET CFGVAL = '" + iNewVersion + "' WHERE CFGPAR = 'DATABASEVERSION'", oServer.Statements.Last());
            return oServer.Statements;
        }

        [Fact]
        public void From5To9TheTSqlFormsAreSent()
        {
            List<string> aSent = Upgrade(5, 9);

            Assert.Contains("CREATE UNIQUE NONCLUSTERED INDEX STMSCLI1 ON dbo.STMSCLI(CLICOD) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]", aSent);
            // The split triggers: three by Release7, all four again by Release8.
            Assert.Equal(2, aSent.Count(s => s.StartsWith("CREATE TRIGGER DCCACL_Split")));
            Assert.Equal(2, aSent.Count(s => s.StartsWith("CREATE TRIGGER DCLACL_Split")));
            Assert.Equal(2, aSent.Count(s => s.StartsWith("CREATE TRIGGER RCCACL_Split")));
            // Triggers sent by both releases are counted twice, while CLIACL_Split is sent only by
            // Release8 and so is counted once.
            Assert.Equal(1, aSent.Count(s => s.StartsWith("CREATE TRIGGER CLIACL_Split")));
            Assert.Contains(aSent, s => s.StartsWith("INSERT INTO BOMSACA(ACAACA, ACANOM, ACAOBS, ACADFT) VALUES(1, 'CREATE'"));
            Assert.Contains(aSent, s => s.StartsWith("INSERT INTO BOMSACE (ACEFUN, ACENOM, ACEOBS, ACEPOS, ACEPRT, ACEDFT) VALUES"));
            Assert.Contains("UPDATE MSDBP SET DBPTIP = '2' WHERE DBPTIP = 3 AND DBPNUM = 1", aSent);
            // EndsWith requires the identity ROWID column to close the table definition.
            Assert.Contains(aSent, s => s.StartsWith("CREATE TABLE BOMYTTET") && s.EndsWith("ROWID BIGINT NOT NULL IDENTITY (1, 1))"));
            Assert.Contains(aSent, s => s.StartsWith("CREATE TABLE MSVID") && s.EndsWith("ROWID BIGINT NOT NULL IDENTITY (1, 1))"));
            Assert.Contains("ALTER TABLE MSCLI ADD CLIZON_NEW VARCHAR(60)", aSent);
            Assert.Contains("EXEC sp_rename 'STMSCLI.CLIZON_NEW', 'CLIZON', 'COLUMN'", aSent);
            // OBJVND is filled before the unique index on it is built.
            Assert.True(aSent.FindIndex(s => s.StartsWith("UPDATE MSOBJ SET OBJVND = dbo.ExtractString(OBJACL, 1, 7)"))
                < aSent.FindIndex(s => s.StartsWith("CREATE UNIQUE NONCLUSTERED INDEX OBJ1 ON dbo.MSOBJ")));
        }

        [Fact]
        public void From0To4TheWideColumnsAreNVarcharMax()
        {
            List<string> aSent = Upgrade(0, 4);

            // The StartsWith match is case-sensitive, so the lowercase "table" must match exactly.
            // The Contains checks do not depend on the order of the columns.
            Assert.Contains(aSent, s => s.StartsWith("CREATE table MSLOG") && s.Contains("LOGREF NVARCHAR(MAX)") && s.Contains("LOGACL NVARCHAR(MAX)"));
            Assert.Contains(aSent, s => s.StartsWith("CREATE TABLE BOERPFieldMaps") && s.Contains("FMDefValue NVARCHAR(MAX)"));
            Assert.Contains(aSent, s => s.StartsWith("CREATE TABLE BOERPTableDefs") && s.Contains("TDSQLText NVARCHAR(MAX)"));
        }
    }
}
