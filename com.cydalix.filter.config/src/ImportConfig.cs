/*
 * Dialog that imports a shared master configuration. The user enters a server name, and the Import
 * handler checks that a shared configuration exists there, reads settings from it and saves them
 * to the file given to the constructor, closing with OK. Any failed step shows an error box and
 * leaves the dialog open; Cancel closes with Cancel.
 */
using System;
using System.Windows.Forms;

namespace com.cydalix.filter.config
{
    public partial class ImportConfig : Form
    {
        /// <summary>
        /// Destination path for the imported settings, fixed at construction.
        /// </summary>
        public string ConfigFile
        {
            get; private set;
        }
        public ImportConfig(string file)
        {
            InitializeComponent();
            ConfigFile = file;
        }

        void BtnCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        void BtnImportClick(object sender, EventArgs e)
        {
            string server = txtServer.Text;
            if (string.IsNullOrEmpty(server))
            {
                MessageBox.Show(Properties.Resources.No_Server_Message, Properties.Resources.No_Server_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Existence is checked before reading so that a missing file gets its own message; a
            // null result from the read is reported separately as a read error.
            if (!PINsafeSettings.SharedConfigFileExists(server, string.Empty))
            {
                MessageBox.Show(string.Format(Properties.Resources.Server_Not_Found_Message, server), Properties.Resources.Server_Not_Found_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            PINsafeSettings settings = PINsafeSettings.SettingsFromShared(server);
            if (settings == null)
            {
                MessageBox.Show(string.Format(Properties.Resources.Server_Read_Error_Message, server), Properties.Resources.Server_Read_Error_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The settings are written to ConfigFile before DialogResult becomes OK, so a caller
            // can reload from that file once ShowDialog returns OK.
            settings.SaveSettings(ConfigFile, false);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
