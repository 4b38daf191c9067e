/*
 * Handles the window's single update button: it points the shared Utils state at the program
 * folder and at the DB_Type read from MSSBO.INI, opens the back office, passes the stored version
 * and the target 9 to UpdateBOMS50.Update, then shows the version read back and any error text.
 */
using System;
using System.Data;
using System.Windows;
using ConvertUtils;
using MSSDUtils;

namespace GarreTor
{
    /// <summary>
    /// Opens the back office named by MSSBO.INI beside the program and upgrades it to version 9.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void btnAtualizar_Click(object sender, RoutedEventArgs e)
        {
            string sErro = "";
            // TrimEnd strips trailing slashes so each later join with @"\MSSBO.INI" gives one
            // separator; for example "C:\App\" becomes "C:\App".
            Utils.IniPath = AppContext.BaseDirectory.TrimEnd('\\', '/');
            Utils.BackType = cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Config", "DB_Type");
            if (Utils.BO_Connect(ref sErro))
            {
                UpdateBOMS50.Update(ref sErro, ReadVersion(), 9);
                // ReadVersion is called again so the label shows the value stored after Update has
                // run.
                txtVersao.Text = "Versão da base de dados: " + ReadVersion().ToString();
                Utils.BO_Database.Close();
            }
            else
            {
                txtVersao.Text = "Não foi possível abrir a base de dados do backoffice";
            }
            txtErro.Text = sErro;
        }

        // The stored version, 0 when BOMSCFG is missing.
        private static int ReadVersion()
        {
            string sErro = "";
            DataTable oDT = Utils.BO_RunQryWithResult(Utils.BO_Database, "SELECT CFGVAL FROM BOMSCFG WHERE CFGPAR = 'DATABASEVERSION'", ref sErro);
            return (oDT != null && oDT.Rows.Count > 0) ? cConversions.sysStringToInt(oDT.Rows[0][0].ToString()) : 0;
        }
    }
}
