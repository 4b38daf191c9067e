/*
 * Upgrades the backoffice database one version at a time, from a current version up to a newer
 * one. Each numbered release runs in its own transaction on the shared BO_Database. Each helper
 * reports failure by leaving a message in the ref string sErro, which is turned into an exception
 * so that one catch handles every kind of failure. The method returns the result of the last
 * release that ran, or false once any step fails, with the message logged and left in sErro.
 */
using System;
using System.Data.SqlClient;

using ConvertUtils;
using SQLiteDrvUtils;
using MSSDUtils;

namespace GarreTor
{
    partial class UpdateBOMS50
    {
        public static bool Update(ref string sErro, int iBOVersion, int iBONewVersion)
        {
            bool bResult = true;
            // Cleared first because every check below treats any non-empty sErro as a failure, so
            // leftover text from the caller would abort the upgrade at once.
            sErro = "";

            try
            {
                while(iBOVersion < iBONewVersion)
                {
                    // Incrementing before the switch means the current version itself is not
                    // rerun: going from 2 to 4 runs releases 3 and 4.
                    iBOVersion++;

                    ConvertUtils.Utils.BO_BeginTransaction(ConvertUtils.Utils.BO_Database, ref sErro);
                    if(sErro != "")
                        throw new Exception(sErro);

                    try
                    {
                        // A version with no case runs no release, but its transaction is still
                        // begun and committed.
                        switch (iBOVersion)
                        {
                            case 1:
                                bResult = Release1(ref sErro);
                                break;
                            case 2:
                                bResult = Release2(ref sErro);
                                break;
                            case 3:
                                bResult = Release3(ref sErro);
                                break;
                            case 4:
                                bResult = Release4(ref sErro);
                                break;
                            case 5:
                                bResult = Release5(ref sErro);
                                break;
                            case 6:
                                bResult = Release6(ref sErro);
                                break;
                            case 7:
                                bResult = Release7(ref sErro);
                                break;
                            case 8:
                                bResult = Release8(ref sErro);
                                break;
                            case 9:
                                bResult = Release9(ref sErro);
                                break;
                        }
                        if (sErro != "")
                            throw new Exception(sErro);

                        // Each version commits on its own, so releases that already committed stay
                        // applied when a later one fails.
                        ConvertUtils.Utils.BO_Commit(ConvertUtils.Utils.BO_Database, ref sErro);
                        if (sErro != "")
                            throw new Exception(sErro);
                    }
                    catch (Exception ex)
                    {
                        sErro = ex.Message;
                        if(sErro == "")
                            sErro = "Erro desconhecido";
                        ConvertUtils.Utils.pWriteLogError(sErro);

                        // BO_Rollback keeps the release's own message in sErro (or puts its own
                        // there when it fails), so that message goes to the outer catch and no
                        // later release runs.
                        ConvertUtils.Utils.BO_Rollback(ConvertUtils.Utils.BO_Database, ref sErro);
                        if (sErro != "")
                            throw new Exception(sErro);
                    }
                }
            }
            catch (Exception ex)
            {
                // A release, its commit or its transaction failed: the upgrade stops unfinished.
                bResult = false;
                sErro= ex.Message;
                // The fallback message keeps sErro non-empty, so a caller that tests it also sees
                // the failure.
                if (sErro == "")
                    sErro = "Erro desconhecido a atualizar a base de dados do backoffice";
                ConvertUtils.Utils.pWriteLogError(sErro);
                
            }

            return bResult;
        }
    }
}
