/*
 * Applies the backoffice database upgrade steps that move the schema to versions 2, 3 and 4. Each
 * Release method runs SQL against Utils.BO_Database, checks the ref error string after every call,
 * and throws when it is non-empty, so the first failure skips all remaining statements. The shared
 * catch logs the message and returns false with sErro filled, while success returns true. The last
 * statement of each method writes its own number to the DATABASEVERSION row of BOMSCFG, so the
 * recorded version moves only after every earlier statement reported no error.
 */
using System;
using System.Data;

using ConvertUtils;

namespace GarreTor
{
    partial class UpdateBOMS50
    {
        //-------------------------------------------------------------------
        private static bool Release2(ref string sErro)
        {
            // Stays false unless execution reaches the end of the try block.
            bool bRes = false;

            // Starts empty so that a message left by the caller is not read as a failure by the
            // checks below.
            sErro = "";
            try
            {
                // The column is added first and then blanked on the next statement, so rows that
                // exist at upgrade time hold '' instead of NULL.
                Utils.BO_RunQryNoResult("ALTER TABLE BOERPMSUSR ADD USRCodigoSubConta VARCHAR(10)", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                Utils.BO_RunQryNoResult("UPDATE BOERPMSUSR SET USRCodigoSubConta = ''", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // Runs last, so the version is recorded only when both schema statements
                // succeeded.
                Utils.BO_RunQryNoResult("UPDATE BOMSCFG SET CFGVAL = '2' WHERE CFGPAR = 'DATABASEVERSION'", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                bRes = true;
            }
            catch (Exception ex)
            {
                sErro = ex.Message;
                // Ensures the log and the caller always receive a non-empty message, even for an
                // exception whose message is empty.
                if (sErro == "")
                    sErro = "Erro desconhecido a atualizar a base de dados do backoffice";

                Utils.pWriteLogError(sErro);
            }

            return bRes;
        }
        //-------------------------------------------------------------------
        private static bool Release3(ref string sErro)
        {
            bool bRes = false;

            sErro = "";
            try
            {
                // Adds five VARCHAR(100) columns, each followed by an update that fills existing
                // rows with ''. Each pair must keep its order because the update needs the column
                // to exist.
                Utils.BO_RunQryNoResult("ALTER TABLE BOERPMSUSR ADD USRS50CCodZona VARCHAR(100)", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                Utils.BO_RunQryNoResult("UPDATE BOERPMSUSR SET USRS50CCodZona = ''", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                Utils.BO_RunQryNoResult("ALTER TABLE BOERPMSUSR ADD USRS50CCodCaixa VARCHAR(100)", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);
                Utils.BO_RunQryNoResult("UPDATE BOERPMSUSR SET USRS50CCodCaixa = ''", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                Utils.BO_RunQryNoResult("ALTER TABLE BOERPMSUSR ADD USRS50CCodBanco VARCHAR(100)", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);
                Utils.BO_RunQryNoResult("UPDATE BOERPMSUSR SET USRS50CCodBanco = ''", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                Utils.BO_RunQryNoResult("ALTER TABLE BOERPMSUSR ADD USRS50CTipoConta VARCHAR(100)", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);
                Utils.BO_RunQryNoResult("UPDATE BOERPMSUSR SET USRS50CTipoConta = ''", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                Utils.BO_RunQryNoResult("ALTER TABLE BOERPMSUSR ADD USRS50CCodigoConta VARCHAR(100)", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);
                Utils.BO_RunQryNoResult("UPDATE BOERPMSUSR SET USRS50CCodigoConta = ''", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // Written only after all ten previous statements succeeded.
                Utils.BO_RunQryNoResult("UPDATE BOMSCFG SET CFGVAL = '3' WHERE CFGPAR = 'DATABASEVERSION'", Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                bRes = true;
            }
            catch (Exception ex)
            {
                sErro = ex.Message;
                if (sErro == "")
                    sErro = "Erro desconhecido a atualizar a base de dados do backoffice";

                Utils.pWriteLogError(sErro);
            }

            return bRes;
        }
        //-------------------------------------------------------------------
        private static bool Release4(ref string sErro)
        {
            bool bRes = false;
            string sqlComm = "";
            sErro = "";
            // Holds the ERP code first and is then reused for the CFGImpostos value, 0 when that
            // row is missing, so later checks see the tax setting, not the ERP code.
            int iConfigValue = 0;
            DataTable Dt = null;

            try
            {
                //Update ERPCODE
                sqlComm = "SELECT CFGValue FROM BOERPDriverConfigs WHERE CFGParameter = 'CFGERPCode'";
                // Dt is reused for both lookups, and each query replaces the previous table.
                Dt = Utils.BO_RunQryWithResult(Utils.BO_Database, sqlComm, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                // If no CFGERPCode row exists, iConfigValue stays 0 and the ERP-specific branch
                // below is skipped.
                if (Dt.Rows.Count > 0)
                    iConfigValue = MSSDUtils.cConversions.sysStringToInt(Dt.Rows[0][0].ToString());
                // Only ERP code 9 runs the tax migration. For any other code, the method only sets
                // the version to 4.
                if (iConfigValue == 9)
                {
                    //Obtem valor campo Imposto
                    sqlComm = "SELECT CFGValue FROM BOERPDriverConfigs WHERE CFGParameter = 'CFGImpostos'";
                    Dt = Utils.BO_RunQryWithResult(Utils.BO_Database, sqlComm, ref sErro);
                    if (sErro != "")
                        throw new Exception(sErro);

                    // Reset so that a missing CFGImpostos row counts as 0 and not as the ERP code
                    // 9 read before.
                    iConfigValue = 0;
                    if (Dt.Rows.Count > 0)
                        iConfigValue = MSSDUtils.cConversions.sysStringToInt(Dt.Rows[0][0].ToString());

                    //Se 0 Iva Incluído anterior => Valor por defeito do novo Campo já preenchido a 1
                    if (iConfigValue > 0)
                    {
                        //Insere Valor
                        sqlComm = "INSERT INTO BOERPDriverConfigs(CFGParameter,CFGValue)";

                        // 1 = Por defeito na venda (pode ser alterado no documento), 2 = Por Item
                        switch (iConfigValue)
                        {
                            // The tax setting picks which parameter gets the value '2'. For
                            // example, CFGImpostos = 3 builds INSERT INTO
                            // BOERPDriverConfigs(CFGParameter,CFGValue)
                            // VALUES('CFGPriTipoImp3','2').
                            case 1:
                                sqlComm += " VALUES('CFGPriTipoImp1','2')";
                                break;
                            case 2:
                                sqlComm += " VALUES('CFGPriTipoImp2','2')";
                                break;
                            case 3:
                                sqlComm += " VALUES('CFGPriTipoImp3','2')";
                                break;
                        }

                        // Inserts a new row without checking whether the parameter already exists.
                        Utils.BO_RunQryNoResult(sqlComm, Utils.BO_Database, ref sErro);
                        if (sErro != "")
                            throw new Exception(sErro);
                    }
                    
                }

                // Reached for every ERP code, and for code 9 only after any insert above
                // succeeded.
                sqlComm = "UPDATE BOMSCFG SET CFGVAL = '4' WHERE CFGPAR = 'DATABASEVERSION'";
                Utils.BO_RunQryNoResult(sqlComm, Utils.BO_Database, ref sErro);
                if (sErro != "")
                    throw new Exception(sErro);

                bRes = true;
            }
            catch (Exception ex)
            {
                // Any failure, including a null Dt or an exception thrown by a helper, ends here
                // and leaves the version unchanged.
                sErro = ex.Message;
                if (sErro == "")
                    sErro = "Erro desconhecido a atualizar a base de dados do backoffice";

                Utils.pWriteLogError(sErro);
            }

            return bRes;
        }
    }
}
