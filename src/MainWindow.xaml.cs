using System;
using System.Data;
using System.Windows;
using ConvertUtils;
using MSSDUtils;

namespace GarreTor
{
    /// <summary>
    /// Opens the back office named by MSSBO.INI beside the program, shows its stored version and
    /// upgrades it to version 9 when asked.
    /// </summary>
    public partial class MainWindow : Window
    {
        private const int iNewVersion = 9;
        private int iVersion = 0;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string sErro = "";
            Utils.IniPath = AppContext.BaseDirectory.TrimEnd('\\', '/');
            Utils.BackType = cIniFile.sysIniReadValue(Utils.IniPath + @"\MSSBO.INI", "Config", "DB_Type");
            if (!Utils.BO_Connect(ref sErro))
            {
                btnAtualizar.IsEnabled = false;
                txtVersao.Text = "Não foi possível abrir a base de dados do backoffice";
                txtErro.Text = sErro;
                return;
            }
            pShowVersion();
        }

        private void btnAtualizar_Click(object sender, RoutedEventArgs e)
        {
            string sErro = "";
            UpdateBOMS50.Update(ref sErro, iVersion, iNewVersion);
            pShowVersion();
            txtErro.Text = sErro;
        }

        // Reads the stored version, 0 when BOMSCFG is missing.
        private void pShowVersion()
        {
            string sErro = "";
            DataTable oDT = Utils.BO_RunQryWithResult(Utils.BO_Database, "SELECT CFGVAL FROM BOMSCFG WHERE CFGPAR = 'DATABASEVERSION'", ref sErro);
            iVersion = (oDT != null && oDT.Rows.Count > 0) ? cConversions.sysStringToInt(oDT.Rows[0][0].ToString()) : 0;
            txtVersao.Text = "Versão da base de dados: " + iVersion.ToString();
            btnAtualizar.IsEnabled = iVersion < iNewVersion;
        }
    }
}
