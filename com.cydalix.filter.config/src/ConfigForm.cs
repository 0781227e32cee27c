/*
 * Loads a PINsafe filter's web.config into a shared PINsafeSettings object, shows it in a tabbed
 * dialog, and copies edited values back into that object. Setting AppLocation picks the file and
 * loads it, and the Load event then runs SetValues to fill the controls. SetValues only ever reads
 * configFile, which AppLocation assigns and the load-settings menu item swaps for a moment, so
 * AppLocation is set before the form loads. Closing runs AllowExit, which validates the secret,
 * calls CheckValues to copy control values into settings, and asks whether to save. SaveSettings
 * writes the file and offers an IIS restart. The form only records the save request in
 * SaveRequired; apart from the save-settings menu item, calling SaveSettings is left to the code
 * that shows the form.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Windows.Forms;
using com.cydalix.filter.config.Properties;

namespace com.cydalix.filter.config
{
	public partial class ConfigForm : Form
	{

		public ConfigForm() {
			SaveRequired = false;
			InitializeComponent();
			settingsChanged = false;
		}

        /// <summary>
        /// The one settings instance that every method reads and writes. LoadSettings refills it in
        /// place, and the Settings property returns this same object.
        /// </summary>
        private readonly PINsafeSettings settings = new PINsafeSettings(false);

	    private string appLocation;
		private bool settingsValid = true;
		/// <summary>
		/// Marks changes that a comparison of controls against settings cannot see, such as a
		/// generated cookie secret, a loaded settings file or a cancelled close. It makes AllowExit
		/// prompt even when CheckValues finds no difference.
		/// </summary>
		private bool settingsChanged;
		private string configFile;
		private string webFolder;

		public string AppLocation {
			get { return appLocation; }
			// The path is the folder plus "\\web.config", so "C:\\site" gives
			// "C:\\site\\web.config". Loading replaces the cookie secret, so CheckCookieSecret
			// runs afterwards and may generate one.
			set { 
				appLocation = value;
				configFile = appLocation+"\\web.config";
				settingsValid = settings.LoadSettings(configFile);
				CheckCookieSecret();
			}
		}

		/// <summary>
		/// Writes web.config, and also the common file when sharing is on. On failure it shows an
		/// error and returns before the restart prompt. After a successful write it offers to run
		/// iisreset and clears settingsChanged whatever the answer.
		/// </summary>
		public void SaveSettings() {
			if (settings.SaveSettings(configFile, false)) {
				if (settings.ConfigShared) {
					settings.SaveSettings(PINsafeSettings.CommonConfigFile, true);
				}
				settingsChanged = true;
			}
			else
			{
                MessageBox.Show(string.Format(Resources.Failed_to_save_changes, configFile),
                                Resources.Error_saving_changes, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if (!settingsChanged) return;
			
			if (MessageBox.Show(Resources.Settings_have_changed, Resources.Restart_IIS, MessageBoxButtons.YesNo) == DialogResult.Yes) {
				ResetIIS();
			}
			settingsChanged = false;
		}

		public string WebFolder {
			get { return webFolder; }
			set {
				// The label and the field are kept in step so the Application tab always shows the
				// folder in use.
				lblWebFolder.Text = value;
				webFolder = value;
			}
		}

		/// <summary>
		/// Set by the Save button or by a Yes at the close prompt. Inside this class it only stops
		/// AllowExit from prompting a second time.
		/// </summary>
		public bool SaveRequired { get; private set; }

		public bool SettingsValid {
			get { return settingsValid; }
		}

		public PINsafeSettings Settings {
			get { return settings; }
		}

        /// <summary>
        /// True when an option that affects the logon page changed: non-PINsafe users, the TURing
        /// image options, the request string options, or the logon URL. It is cleared only when the
        /// user answers No.
        /// </summary>
        public bool ChangeLogonPage { get; private set; }


		/// <summary>
		/// Reloads settings from configFile and pushes every value into the controls. If the load
		/// fails it returns false and leaves the controls as they were.
		/// </summary>
		private bool SetValues() {
			settingsValid = settings.LoadSettings(configFile);
			if (!settingsValid) {
				return false;
			}
			CheckCookieSecret();
			
			txtServer.Text = settings.Server;
			txtPort.Text = settings.Port.ToString(CultureInfo.InvariantCulture);
			txtContext.Text = settings.Context;
			txtSecret.Text = settings.Secret;
			// Both boxes get the stored secret so that CheckSecret passes until the user edits the
			// secret.
			txtSecret2.Text = settings.Secret;

			// Index 1 is "https" and index 0 is "http", matching the order of the designer's Items
			// list.
			drpSecure.SelectedIndex = settings.Ssl ? 1 : 0;
			chkSelfSigned.Checked = settings.AcceptSelfSigned;
			chkAllowUnknown.Checked = settings.AllowNonPINsafeUsers;
			chkIgnoreDomainPrefix.Checked = settings.IgnoreDomainPrefix;
			chkIgnoreDomainSuffix.Checked = settings.IgnoreDomainSuffix;

			txtLogonPath.Text = settings.LogonUrl;
			txtLogoffPath.Text = settings.LogoffUrl;
			txtExcPaths.Lines = settings.ExcludedPaths ;

			chkShowImage.Checked = settings.ShowTURing;
			chkAutoDisplayImage.Checked = settings.AutoShowTURing;
			chkRequestString.Checked = settings.ShowMessage;
			// Setting chkAutoDisplayImage first fires its handler, which disables
			// chkAutoSendMessage. The AND keeps the two options exclusive even if the file sets
			// both.
			chkAutoSendMessage.Checked = settings.AutoSendMessage && !settings.AutoShowTURing;
			chkBlankImage.Checked = settings.ShowBlankImageForUnknownUser;
			txtUsernameField.Text = settings.UsernameField;
			txtUseridField.Text = settings.UseridField;
			txtOTCField.Text = settings.OTCField;

			// The list is rebuilt on each call, so reloading after a folder change or import does
			// not duplicate entries. Items are enum values, so assigning SelectedItem matches
			// settings.LogLevel directly.
			drpLogLevel.Items.Clear();
			foreach (Logger.LogLevel lvl in Enum.GetValues(typeof(Logger.LogLevel)))
			{
				drpLogLevel.Items.Add(lvl);
			}
			// This fires DrpLogLevelSelectedIndexChanged, which may check rbLogText and fill the
			// label. The branch below then overrides those controls from settings.
			drpLogLevel.SelectedItem = settings.LogLevel;

			if (settings.LogLevel == Logger.LogLevel.None)
			{
				rbEventLog.Enabled = false;
				rbLogText.Enabled = false;
				lblLogFile.Enabled = false;
				lblLogFile.Text = "";
				btnSelectLog.Enabled = false;
			}
			else
			{
				rbEventLog.Enabled = true;
				rbLogText.Enabled = true;
				// Checking rbEventLog fires LogSourceChanged, which blanks the label. The
				// assignment below then restores it from settings.
				rbEventLog.Checked = !settings.LogToFile;
				rbLogText.Checked = settings.LogToFile;
				lblLogFile.Enabled = true;
				lblLogFile.Text = settings.LogFile;
				btnSelectLog.Enabled = true;
			}

			chkConfigShared.Checked = settings.ConfigShared;

            txtClientMethod.Text = settings.ClientMethod;
            txtImageMethod.Text = settings.ImageMethod;
            txtEncoding.Text = settings.ClientEncoding;
            txtAccept.Text = settings.ClientAccept;
            txtImageAccept.Text = settings.ImageAccept;
            txtUserAgent.Text = settings.UserAgent;
            chkUseProxy.Checked = settings.UseClientProxy;
            if (settings.UseClientProxy)
            {
                txtProxyUrl.Enabled = true;
                txtProxyUrl.Text = settings.ClientProxyUrl;
            }
            else
            {
                txtProxyUrl.Enabled = false;
                txtProxyUrl.Text = "";
            }
            // Invariant culture keeps the number free of group separators, so CheckValues can
            // parse it back with int.TryParse.
            txtClientTimeout.Text = settings.ClientTimeout.ToString(CultureInfo.InvariantCulture);
            chkAllowTls.Checked = settings.ClientUseTls;
            chkAllowRedirect.Checked = settings.AllowClientRedirect;

			return settingsValid;
		}

		/// <summary>
		/// A secret left as stored needs no confirmation. A changed secret must match the confirm
		/// box ordinally. For example, "xyz" against "xy" shows an error, focuses the confirm box
		/// and returns false.
		/// </summary>
		private bool CheckSecret() {
			if (string.CompareOrdinal(txtSecret.Text, settings.Secret) == 0) {
				return true;
			}
			if (string.CompareOrdinal(txtSecret.Text, txtSecret2.Text) != 0) {
                MessageBox.Show(Resources.Secrets_do_not_match,
                                Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				txtSecret2.Focus();
				return false;
			}
			return true;
		}

		/// <summary>
		/// This copies each differing control value into settings and returns true if any changed.
		/// ChangeLogonPage is set when a logon-page option changed, and stays set until No.
		/// </summary>
		private bool CheckValues() {
		    bool changed = false;
            int value;
			if (string.CompareOrdinal(txtServer.Text, settings.Server) != 0) {
				settings.Server = txtServer.Text;
				changed = true;
			}
			// Text that does not parse, such as "80a", is ignored without a message and the old
			// port is kept.
			if (int.TryParse(txtPort.Text, out value) && (value != settings.Port)) {
				settings.Port = value;
				changed = true;
			}
			if (string.CompareOrdinal(txtContext.Text, settings.Context) != 0) {
				settings.Context = txtContext.Text;
				changed = true;
			}
			if (string.CompareOrdinal(txtSecret.Text, settings.Secret) != 0) {
				settings.Secret = txtSecret.Text;
				changed = true;
			}
			// A SelectedIndex of -1 (nothing selected) matches neither test, so Ssl stays as it
			// was.
			if (((drpSecure.SelectedIndex == 0) && settings.Ssl) ||
				((drpSecure.SelectedIndex == 1) && !settings.Ssl) ) {
				settings.Ssl = (drpSecure.SelectedIndex == 1);
				changed = true;
			}
			if (chkSelfSigned.Checked != settings.AcceptSelfSigned) {
				settings.AcceptSelfSigned = chkSelfSigned.Checked;
				changed = true;
			}
			if (chkAllowUnknown.Checked != settings.AllowNonPINsafeUsers) {
				settings.AllowNonPINsafeUsers = chkAllowUnknown.Checked;
				changed = true;
			    ChangeLogonPage = true;
			}
            if (chkIgnoreDomainPrefix.Checked != settings.IgnoreDomainPrefix) {
                settings.IgnoreDomainPrefix = chkIgnoreDomainPrefix.Checked;
                changed = true;
            }
            if (chkIgnoreDomainSuffix.Checked != settings.IgnoreDomainSuffix) {
                settings.IgnoreDomainSuffix = chkIgnoreDomainSuffix.Checked;
                changed = true;
            }
            if (chkShowImage.Checked != settings.ShowTURing) {
				settings.ShowTURing = chkShowImage.Checked;
				changed = true;
				ChangeLogonPage = true;
			}
            if (chkAutoDisplayImage.Checked != settings.AutoShowTURing) {
                settings.AutoShowTURing = chkAutoDisplayImage.Checked;
                changed = true;
                ChangeLogonPage = true;
            }
            if (chkRequestString.Checked != settings.ShowMessage) {
                settings.ShowMessage = chkRequestString.Checked;
                changed = true;
                ChangeLogonPage = true;
            }
            if (chkAutoSendMessage.Checked != settings.AutoSendMessage) {
       			settings.AutoSendMessage = chkAutoSendMessage.Checked;
				changed = true;
				ChangeLogonPage = true;
			}
            if (chkBlankImage.Checked != settings.ShowBlankImageForUnknownUser) {
				settings.ShowBlankImageForUnknownUser = chkBlankImage.Checked;
				changed = true;
			}
			if (string.CompareOrdinal(txtLogonPath.Text, settings.LogonUrl) != 0) {
				settings.LogonUrl = txtLogonPath.Text;
				changed = true;
				ChangeLogonPage = true;
			}
			if (string.CompareOrdinal(txtLogoffPath.Text, settings.LogoffUrl) != 0) {
				settings.LogoffUrl = txtLogoffPath.Text;
				changed = true;
			}
			// The paths are compared by count, then position by position. ["/a","/b"] against
			// ["/a","/c"] counts as changed, and so does the same list in a different order. The
			// indexed Where is only reached when the counts are equal, so oldExcPaths[idx] stays
			// in range.
			string[] paths = txtExcPaths.Lines;
		    string[] oldExcPaths = settings.ExcludedPaths;
            if (paths.Length != oldExcPaths.Length) {
				settings.ExcludedPaths = paths;
				changed = true;
			}
		    else {
		        var changedPaths = paths
		            .Where((t, idx) => string.CompareOrdinal(t, oldExcPaths[idx]) != 0);
		        if (changedPaths.Any()) {
		            settings.ExcludedPaths = paths;
		            changed = true;
		        }
		    }
		    if (string.CompareOrdinal(txtUsernameField.Text, settings.UsernameField) != 0) {
				settings.UsernameField = txtUsernameField.Text;
				changed = true;
			}
			if (string.CompareOrdinal(txtUseridField.Text, settings.UseridField) != 0) {
				settings.UseridField = txtUseridField.Text;
				changed = true;
			}
			if (string.CompareOrdinal(txtOTCField.Text, settings.OTCField) != 0) {
				settings.OTCField = txtOTCField.Text;
				changed = true;
			}
			// The levels are compared by name, ignoring case. If the selection is null, empty or
			// not a level name, it falls back to None.
			if (string.Compare(settings.LogLevel.ToString(), Convert.ToString(drpLogLevel.SelectedItem), StringComparison.OrdinalIgnoreCase) != 0)
			{
				changed = true;
                try
                {
                    object objLogLevel = drpLogLevel.SelectedItem;
                    settings.LogLevel = objLogLevel == null || "".Equals(objLogLevel.ToString())
                                            ? Logger.LogLevel.None
                                            : (Logger.LogLevel) Enum.Parse(typeof (Logger.LogLevel),
                                                                           objLogLevel.ToString(), true);
                }
                catch (ArgumentException)
                {
                    // Enum.Parse throws ArgumentException for text that is not a level name, so
                    // that case becomes None.
                    settings.LogLevel = Logger.LogLevel.None;
                }
            }
            // A log file is kept only when logging is above None. Otherwise, if anything else
            // changed, the file settings are cleared so that they are saved as not logging to a
            // file.
            if (settings.LogLevel > Logger.LogLevel.None)
            {
  				if (rbLogText.Checked)
				{
					if (!settings.LogToFile)
					{
						settings.LogToFile = true;
						changed = true;
					}
                    // The comparison ignores case, so a path that differs only in letter case is
                    // not saved.
                    if (string.Compare(settings.LogFile, lblLogFile.Text, true, CultureInfo.InvariantCulture) != 0)
					{
						settings.LogFile = lblLogFile.Text;
						changed = true;
					}
				}
				else if (settings.LogToFile)
				{
					settings.LogToFile = false;
					settings.LogFile = "";
					changed = true;
				}
            }
            else if (changed)
			{
				settings.LogToFile = false;
				settings.LogFile = "";
			}
			// Only the flag is updated here. The share itself was already created or removed when
			// the checkbox was toggled.
			if (settings.ConfigShared != chkConfigShared.Checked)
			{
				settings.ConfigShared = chkConfigShared.Checked;
				changed = true;
			}

            if (string.CompareOrdinal(settings.ClientMethod, txtClientMethod.Text) != 0)
            {
                settings.ClientMethod = txtClientMethod.Text;
                changed = true;
            }
            if (string.CompareOrdinal(settings.ImageMethod, txtImageMethod.Text) != 0)
            {
                settings.ImageMethod = txtImageMethod.Text;
                changed = true;
            }
            if (string.CompareOrdinal(settings.ClientEncoding, txtEncoding.Text) != 0)
            {
                settings.ClientEncoding = txtEncoding.Text;
                changed = true;
            }
			if (string.CompareOrdinal(settings.ClientAccept, txtAccept.Text) != 0)
			{
				settings.ClientAccept = txtAccept.Text;
				changed = true;
			}
            if (string.CompareOrdinal(settings.ImageAccept, txtImageAccept.Text) != 0)
            {
                settings.ImageAccept = txtImageAccept.Text;
                changed = true;
            }

			if (string.CompareOrdinal(settings.UserAgent, txtUserAgent.Text) != 0)
			{
				settings.UserAgent = txtUserAgent.Text;
				changed = true;
			}
			// Turning the proxy on stores the URL as it is. Turning it off clears the URL, and
			// SetValues then shows an empty, disabled box.
			if (chkUseProxy.Checked)
			{
				if (!settings.UseClientProxy)
				{
					settings.UseClientProxy = true;
					settings.ClientProxyUrl = txtProxyUrl.Text;
					changed = true;
				}
				else if (string.CompareOrdinal(settings.ClientProxyUrl, txtProxyUrl.Text) != 0)
				{
					settings.ClientProxyUrl = txtProxyUrl.Text;
					changed = true;
				}
			}
			else if (settings.UseClientProxy)
			{
				settings.UseClientProxy = false;
				settings.ClientProxyUrl = "";
				changed = true;
			}
            // Parsed the same way as the port: non-numeric text keeps the old timeout without a
            // message.
            if (int.TryParse(txtClientTimeout.Text, out value) && (value != settings.ClientTimeout))
            {
                settings.ClientTimeout = value;
                changed = true;
            }
            if (settings.AllowClientRedirect != chkAllowRedirect.Checked)
            {
                settings.AllowClientRedirect = chkAllowRedirect.Checked;
                changed = true;
            }
            if (settings.ClientUseTls != chkAllowTls.Checked)
            {
                settings.ClientUseTls = chkAllowTls.Checked;
                changed = true;
            }

            return changed;
		}

        /// <summary>
        /// Returns whether the form may close. The secret check comes first, so a mismatched
        /// confirmation blocks closing even when nothing else changed.
        /// </summary>
        private bool AllowExit() {
			if (!CheckSecret()) {
				return false;
			}
			// The prompt appears when CheckValues finds a change, or settings still hold unsaved
			// ones, and no save is already requested. CheckValues copies the form values into
			// settings, so No loads the saved ones back.
			if ((CheckValues() || settingsChanged) && !SaveRequired) {
				switch (MessageBox.Show(Resources.Save_changes, Resources.Program_Closing, MessageBoxButtons.YesNoCancel)) {
					case DialogResult.Yes:
						// Yes only records the request. This method writes nothing to disk.
						SaveRequired = true;
						break;
					case DialogResult.No:
						ChangeLogonPage = false;
						// CheckValues has already copied the edits into the shared settings
						// object, so reloading is what throws them away.
						settings.LoadSettings(configFile);
						return true;
					case DialogResult.Cancel:
						// The edits now sit in settings, so the next CheckValues would find no
						// difference. Setting the flag keeps the prompt for the next close
						// attempt.
						settingsChanged = true;
 						return false;
				}
			}
            return true;
		}

		/// <summary>
		/// Runs iisreset with /noforce and blocks the UI thread until it exits, if Process.Start
		/// returned a process object. It then reports the restart.
		/// </summary>
		private static void ResetIIS() {
			Process prc = Process.Start("iisreset", "/noforce");
			if (prc != null) prc.WaitForExit();
            MessageBox.Show(Resources.IIS_restarted, Resources.Restart_IIS, MessageBoxButtons.OK);
		}

		void BtnSaveClick(object sender, EventArgs e)
		{
			// SaveRequired is set before AllowExit so that no prompt appears. AllowExit still runs
			// CheckValues, which copies the edits into settings.
			if (!CheckSecret()) {
				return;
			}
			SaveRequired = true;
			if (AllowExit()) {
				Close();
			}
        }
		
		void BtnCloseClick(object sender, EventArgs e)
		{
			if (AllowExit()) {
				Close();
			}
		}

		void ConfigFormLoad(object sender, EventArgs e)
		{
			// The result is ignored. If loading fails, the controls keep their designer defaults
			// and SettingsValid reports false.
			SetValues();
		}

		void BtnSetFolderClick(object sender, EventArgs e)
		{
			// If the user cancels, nothing changes.
			var fbd = new FolderBrowserDialog {SelectedPath = webFolder};
		    if (fbd.ShowDialog() != DialogResult.OK) {
                return;
            }
            WebFolder = fbd.SelectedPath;
            // A trailing backslash is added, so "D:\\web" becomes "D:\\web\\" before it is passed
            // to AppLocation.
            if (!WebFolder.EndsWith("\\")) {
                WebFolder += "\\";
            }
            // The AppLocation setter loads the new web.config, and SetValues loads it again to
            // fill the controls.
            AppLocation = WebFolder;
            SetValues();
		}

		/// <summary>
		/// A missing or empty cookie secret gets a fresh one. settingsChanged is set so that
		/// closing asks to save it.
		/// </summary>
		private void CheckCookieSecret() {
			if (string.IsNullOrEmpty(settings.CookieSecret)) {
				settings.CookieSecret = GenSecret();
				settingsChanged = true;
			}
        }
        /// <summary>
        /// Fills 48 bytes from the cryptographic random generator and Base64-encodes them. 48 bytes
        /// is 16 groups of 3, giving 64 characters with no padding.
        /// </summary>
        private static string GenSecret() {
			var rnd = new byte[48];
			var rndProv = new RNGCryptoServiceProvider();
			rndProv.GetBytes(rnd);
			return Convert.ToBase64String(rnd);
		}

		/// <summary>
		/// Wired only to rbEventLog, so it fires both when the event log is chosen and when the
		/// file option takes over.
		/// </summary>
		void LogSourceChanged(object sender, EventArgs e)
		{
			if (rbEventLog.Checked) {
				lblLogFile.Enabled = false;
				lblLogFile.Text = "";
				btnSelectLog.Enabled = false;
			}
			else {
				lblLogFile.Enabled = true;
				btnSelectLog.Enabled = true;
				if (string.IsNullOrEmpty(lblLogFile.Text)) {
			      if (string.IsNullOrEmpty(settings.LogFile)) {
                      lblLogFile.Text = PINsafeSettings.DefaultLogFile;
					  // The file picker opens at once with the default name filled in. Cancelling
					  // keeps the default path.
					  BtnSelectLogClick(sender, e);
			      }
			      else {
			          lblLogFile.Text = settings.LogFile;
			      }
			    } 
			}
		}

		/// <summary>
		/// Starts from the current label, or the default log file when the label is empty.
		/// Cancelling leaves the label unchanged.
		/// </summary>
		void BtnSelectLogClick(object sender, EventArgs e)
		{
            var sfd = new SaveFileDialog {
                    FileName = (String.IsNullOrEmpty(lblLogFile.Text)) ? PINsafeSettings.DefaultLogFile : lblLogFile.Text,
                    Filter = Resources.ConfigForm_Select_Log_File
                };
		    if (sfd.ShowDialog() == DialogResult.OK) {
				lblLogFile.Text = sfd.FileName;
			}
		}

		/// <summary>
		/// The share is created or removed as soon as the box is toggled, before any save. Nothing
		/// happens if settings already agree with the box.
		/// </summary>
		void ChkConfigSharedCheckedChanged(object sender, EventArgs e)
		{
			if (chkConfigShared.Checked)
			{
				if (!settings.ConfigShared)
				{
					CreateShare();
				}
			}
			else
			{
				if (settings.ConfigShared)
				{
					RemoveShare();
				}
			}
		}

		void BtnCopyConfigClick(object sender, EventArgs e)
		{
			// ImportConfig is given the current web.config path. On OK, settings are reloaded, and
			// SetValues loads once more to fill the controls.
			var form = new ImportConfig(configFile);
			if (form.ShowDialog(this) == DialogResult.OK) {
                settings.LoadSettings(configFile);
                SetValues();
            }
		}

		private void CreateShare()
		{
			// One trailing backslash is removed from the path before it is passed to the
			// Win32_Share Create method.
			string path = PINsafeSettings.CommonDataPath;
			if (path.EndsWith("\\"))
			{
				path = path.Substring(0, path.Length - 1);
			}
			var mc = new ManagementClass("Win32_Share");
			var mo = new ManagementObjectSearcher(new SelectQuery("Win32_Share", PINsafeSettings.SHARE_SEARCH_PATH));
			// A share is created only when the search finds no existing match. Otherwise the user
			// is warned that it already exists.
			if (mo.Get().Count == 0)
			{
				ManagementBaseObject inParams = mc.GetMethodParameters("Create");
				inParams["Name"] = PINsafeSettings.SHARE_NAME;
				inParams["Path"] = path;
				inParams["Type"] = 0x0;	//Disk Drive
				ManagementBaseObject outParams = mc.InvokeMethod("Create", inParams, null);
                // A null result or a nonzero ReturnValue counts as failure. In that case the
                // common config file is not written.
                if (outParams == null || (uint)outParams.Properties["ReturnValue"].Value != 0)
				{
					MessageBox.Show(Resources.Share_Config_Failed, Resources.Share_Config_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				// After the share is created, the common config file is written so that it holds
				// the current settings.
				settings.SaveSettings(PINsafeSettings.CommonConfigFile, true);
				MessageBox.Show(Resources.Share_Config_Succeeded, Resources.Share_Config_Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				MessageBox.Show(Resources.Share_Config_Already, Resources.Share_Config_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Deletes every share that the search matches and shows one message for each. When nothing
		/// matches, it does nothing and says nothing.
		/// </summary>
		public static void RemoveShare()
		{
			var mos = new ManagementObjectSearcher(new SelectQuery("Win32_Share", PINsafeSettings.SHARE_SEARCH_PATH));
		    foreach (ManagementObject mo in mos.Get().Cast<ManagementObject>()) {
		        mo.Delete();
		        MessageBox.Show(Resources.RemoveShare_Message, Resources.Share_Config_Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
		    }
		}

		void ChkAutoDisplayImageCheckedChanged(object sender, EventArgs e)
		{
			// Auto-display and auto-request are mutually exclusive. Checking one unchecks and
			// disables the other, and unchecking it enables the other again.
			chkAutoSendMessage.Enabled = !chkAutoDisplayImage.Checked;
			if (chkAutoDisplayImage.Checked)
			{
				chkAutoSendMessage.Checked = false;
			}
		}

		void ChkAutoSendMessageCheckedChanged(object sender, EventArgs e)
		{
			chkAutoDisplayImage.Enabled = !chkAutoSendMessage.Checked;
			if (chkAutoSendMessage.Checked)
			{
				chkAutoDisplayImage.Checked = false;
			}
		}

		void BtnAboutClick(object sender, EventArgs e)
		{
			var about = new AboutForm();
			about.ShowDialog(this);
		}

		/// <summary>
		/// A null selection is forced to index 0. That change fires this handler again, this time
		/// with an item selected.
		/// </summary>
		void DrpLogLevelSelectedIndexChanged(object sender, EventArgs e)
		{
			if (drpLogLevel.SelectedItem == null)
			{
				drpLogLevel.SelectedIndex = 0;
			}

			// Index 0 is the first value in Enum.GetValues order and disables every log
			// destination control. Any other level switches to "To File".
			if (drpLogLevel.SelectedIndex == 0)
			{
				rbEventLog.Enabled = false;
				rbLogText.Enabled = false;
				lblLogFile.Enabled = false;
				btnSelectLog.Enabled = false;
			}
			else
			{
				rbEventLog.Enabled = true;
				rbLogText.Enabled = true;
				// Checking the file option unchecks rbEventLog, which fires LogSourceChanged.
				rbLogText.Checked = true;
				lblLogFile.Enabled = true;
				btnSelectLog.Enabled = true;

				if (String.IsNullOrEmpty(lblLogFile.Text)) {
					lblLogFile.Text = String.IsNullOrEmpty(settings.LogFile) ? PINsafeSettings.DefaultLogFile : settings.LogFile;
				}
			}
		}

        void UseProxyCheckedChanged(object sender, EventArgs e)
        {
            txtProxyUrl.Enabled = chkUseProxy.Checked;
        }

		/// <summary>
		/// The dialog starts in the common data folder with the common file name. Changed values
		/// are first saved to web.config through SaveSettings. The settings are then written to the
		/// chosen file whether or not anything changed.
		/// </summary>
		void saveSettingsMenuItem_Click(object sender, EventArgs e)
		{
			saveFileDialog.InitialDirectory = PINsafeSettings.CommonDataPath;
			saveFileDialog.FileName = PINsafeSettings.CommonConfigFile;
			if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				if (CheckValues()) {
					SaveSettings();    
				}
				Settings.SaveSettings(saveFileDialog.FileName, true);
			}
		}

		void loadSettingsMenuItem_Click(object sender, EventArgs e)
		{
			openFileDialog.InitialDirectory = PINsafeSettings.CommonDataPath;
			openFileDialog.FileName = PINsafeSettings.CommonConfigFile;
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				// The file is swapped only for the load. configFile is restored so that a later
				// save still writes to web.config. settingsChanged is set so that closing asks to
				// save and the IIS restart is offered.
				string oldConfigFile = configFile;
				configFile = openFileDialog.FileName;
				SetValues();
				configFile = oldConfigFile;
				settingsChanged = true;
			}
		}
	}

}
