/*
 * Release6 migrates the backoffice database to version 6. It creates the MSTEM, MSUSM, BOMYMPNA
 * and BOMYMNOT tables with their indexes, adds two MYMSS keyword rows to BOERPKEYWORDS, and
 * indexes MSDCC. Every statement runs through Utils.BO_RunQryNoResult, which reports failure only
 * by writing a message into sErro. The version row is updated last, so the database is recorded as
 * version 6 only after all earlier steps have succeeded.
 */
using ConvertUtils;
using System;
using System.Windows;

namespace GarreTor
{
    partial class UpdateBOMS50
    {
        /*******************************************************************
         Release de migração da base de dados: 6
        *******************************************************************/
        private static Boolean Release6(ref String sErro)
        {
            // bRes stays false unless the try block reaches its last line.
            Boolean bRes = false;
            // sErro is cleared so that any text found after a query can only have come from that
            // query.
            sErro = "";

            try
            {
                // usuários agenda
                Utils.BO_RunQryNoResult("CREATE TABLE MSTEM (TEMUSM VARCHAR(60), TEMPAR VARCHAR(60), TEMVAL VARCHAR(4000), TEMACL VARCHAR(4000), TEMST3 VARCHAR(1))", Utils.BO_Database, ref sErro);
                // Each check turns a non-empty error into an exception, so the remaining
                // statements are skipped and control goes to the catch block.
                if (sErro != "")
                    throw new Exception(sErro);

                // With this unique index, MSTEM holds at most one row per (TEMUSM, TEMPAR) pair.
                Utils.BO_RunQryNoResult("CREATE UNIQUE INDEX TEM1 ON MSTEM (TEMUSM, TEMPAR)", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                Utils.BO_RunQryNoResult("CREATE TABLE MSUSM (USMUSR VARCHAR(120), USMNOM VARCHAR(200), USMPWD VARCHAR(2000), USMSLT VARCHAR(2000), USMPTM VARCHAR(2), USMPWE VARCHAR(2000), USMPUB VARCHAR(2000), USMPRI VARCHAR(4000), USMSTP VARCHAR(30), USMCLI VARCHAR(60), USMLCE VARCHAR(40), USMCNM VARCHAR(120), USMGRM VARCHAR(60), USMPWT VARCHAR(2000), USMSTS VARCHAR(1), USMCEV VARCHAR(1), USMACL VARCHAR(4000), USMST3 VARCHAR(1))", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // With this unique index, each USMUSR value can appear only once in MSUSM.
                Utils.BO_RunQryNoResult("CREATE UNIQUE INDEX USM1 ON MSUSM (USMUSR)", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // atualiza tabela chaves
                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;', 'MYMSS', '[MYMSSCLI]', ' - Código do cliente configurado na ficha do cliente')", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                Utils.BO_RunQryNoResult("INSERT INTO BOERPKEYWORDS(KEYERP, KEYCAB, KEYKEY, KEYDET) VALUES('ALL;', 'MYMSS', '[MYMSSLCE]', ' - Código do local de entrega configurado na ficha do cliente')", Utils.BO_Database, ref sErro);
                // This is the second of the two keyword rows, and it uses the same KEYERP and
                // KEYCAB values as the first.
                if (sErro != "")
                    throw new Exception(sErro);

                // postos atendimento
                Utils.BO_RunQryNoResult("CREATE TABLE BOMYMPNA (PNASTP VARCHAR(60), PNACLI VARCHAR(60), PNALCE VARCHAR(40), PNATIT VARCHAR(200), PNATXT VARCHAR(500), PNACMD INT," +
                                                               " PNASTS VARCHAR(1), PNAST3 VARCHAR(1))", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // The key is PNASTP alone, so there can be only one BOMYMPNA row per PNASTP value.
                Utils.BO_RunQryNoResult("CREATE UNIQUE INDEX BOMYMPNA1 ON BOMYMPNA (PNASTP)", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                Utils.BO_RunQryNoResult("CREATE TABLE BOMYMNOT (NOTUSM VARCHAR(120), NOTTIT VARCHAR(200), NOTTXT VARCHAR(500), NOTCMD INT," +
                                                               " NOTSTS VARCHAR(1), NOTST3 VARCHAR(1))", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // The key is NOTUSM alone, so there can be only one BOMYMNOT row per NOTUSM value.
                Utils.BO_RunQryNoResult("CREATE UNIQUE INDEX BOMYMNOT1 ON BOMYMNOT (NOTUSM)", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // docs persistencia
                Utils.BO_RunQryNoResult("CREATE INDEX DCC_BO2 ON MSDCC (DCCTPD, DCCST3)", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // atualiza versão da bd
                Utils.BO_RunQryNoResult("UPDATE BOMSCFG SET CFGVAL = '6' WHERE CFGPAR = 'DATABASEVERSION'", Utils.BO_Database, ref sErro);
                // A failure here leaves the stored version unchanged.
                if (sErro != "")
                    throw new Exception(sErro);

                bRes = true;
            }
            catch (Exception e)
            {
                sErro = e.Message;
                // An exception with an empty message gets a fixed text instead, so that a false
                // result always comes with a non-empty sErro.
                if (sErro == "")
                    sErro = "Erro desconhecido a atualizar a base de dados do backoffice";
                // The final message is logged before it is returned to the caller through sErro.
                Utils.pWriteLogError(sErro);
            }

            return bRes;
        }

    }
}
