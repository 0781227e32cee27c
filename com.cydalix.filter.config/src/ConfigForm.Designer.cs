using System.Windows.Forms;

namespace com.cydalix.filter.config {
        partial class ConfigForm
        {
                /// <summary>
                /// Designer variable used to keep track of non-visual components.
                /// </summary>
                private System.ComponentModel.IContainer components = null;
                
                /// <summary>
                /// Disposes resources used by the form.
                /// </summary>
                /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
                protected override void Dispose(bool disposing)
                {
                        if (disposing) {
                                if (components != null) {
                                        components.Dispose();
                                }
                        }
                        base.Dispose(disposing);
                }
                
                /// <summary>
                /// This method is required for Windows Forms designer support.
                /// Do not change the method contents inside the source code editor. The Forms designer might
                /// not be able to load this method if it was changed manually.
                /// </summary>
                private void InitializeComponent()
                {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigForm));
			this.btnSave = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPINsafe = new System.Windows.Forms.TabPage();
			this.chkIgnoreDomainSuffix = new System.Windows.Forms.CheckBox();
			this.chkIgnoreDomainPrefix = new System.Windows.Forms.CheckBox();
			this.chkAllowUnknown = new System.Windows.Forms.CheckBox();
			this.txtSecret2 = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.chkSelfSigned = new System.Windows.Forms.CheckBox();
			this.txtSecret = new System.Windows.Forms.TextBox();
			this.lblSecret = new System.Windows.Forms.Label();
			this.txtContext = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtPort = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtServer = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.drpSecure = new System.Windows.Forms.ComboBox();
			this.lblUrl = new System.Windows.Forms.Label();
			this.tabApp = new System.Windows.Forms.TabPage();
			this.btnSetFolder = new System.Windows.Forms.Button();
			this.lblWebFolder = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.txtExcPaths = new System.Windows.Forms.TextBox();
			this.lblExcPaths = new System.Windows.Forms.Label();
			this.txtLogoffPath = new System.Windows.Forms.TextBox();
			this.lblLogoffPath = new System.Windows.Forms.Label();
			this.txtLogonPath = new System.Windows.Forms.TextBox();
			this.lblLogonPath = new System.Windows.Forms.Label();
			this.tabLogon = new System.Windows.Forms.TabPage();
			this.chkPinpad = new System.Windows.Forms.CheckBox();
			this.chkAutoSendMessage = new System.Windows.Forms.CheckBox();
			this.chkAutoDisplayImage = new System.Windows.Forms.CheckBox();
			this.chkBlankImage = new System.Windows.Forms.CheckBox();
			this.txtUseridField = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.txtOTCField = new System.Windows.Forms.TextBox();
			this.lblOTCField = new System.Windows.Forms.Label();
			this.txtUsernameField = new System.Windows.Forms.TextBox();
			this.lblUsernameField = new System.Windows.Forms.Label();
			this.chkRequestString = new System.Windows.Forms.CheckBox();
			this.chkShowImage = new System.Windows.Forms.CheckBox();
			this.tabAdvanced = new System.Windows.Forms.TabPage();
			this.drpLogLevel = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.btnAbout = new System.Windows.Forms.Button();
			this.btnCopyConfig = new System.Windows.Forms.Button();
			this.chkConfigShared = new System.Windows.Forms.CheckBox();
			this.btnSelectLog = new System.Windows.Forms.Button();
			this.lblLogFile = new System.Windows.Forms.Label();
			this.rbLogText = new System.Windows.Forms.RadioButton();
			this.rbEventLog = new System.Windows.Forms.RadioButton();
			this.tabClient = new System.Windows.Forms.TabPage();
			this.label13 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.txtImageAccept = new System.Windows.Forms.TextBox();
			this.txtImageMethod = new System.Windows.Forms.TextBox();
			this.txtEncoding = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.txtAccept = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.chkAllowRedirect = new System.Windows.Forms.CheckBox();
			this.txtProxyUrl = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.chkUseProxy = new System.Windows.Forms.CheckBox();
			this.txtUserAgent = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.txtClientMethod = new System.Windows.Forms.TextBox();
			this.lblClientMethod = new System.Windows.Forms.Label();
			this.chkAllowTls = new System.Windows.Forms.CheckBox();
			this.txtClientTimeout = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.mnuContext = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.saveSettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.loadSettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.tabControl1.SuspendLayout();
			this.tabPINsafe.SuspendLayout();
			this.tabApp.SuspendLayout();
			this.tabLogon.SuspendLayout();
			this.tabAdvanced.SuspendLayout();
			this.tabClient.SuspendLayout();
			this.mnuContext.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnSave
			// 
			this.btnSave.Location = new System.Drawing.Point(168, 247);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(75, 23);
			this.btnSave.TabIndex = 27;
			this.btnSave.Text = "Save";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.BtnSaveClick);
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(313, 247);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 28;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.BtnCloseClick);
			// 
			// tabControl1
			// 
			this.tabControl1.ContextMenuStrip = this.mnuContext;
			this.tabControl1.Controls.Add(this.tabPINsafe);
			this.tabControl1.Controls.Add(this.tabApp);
			this.tabControl1.Controls.Add(this.tabLogon);
			this.tabControl1.Controls.Add(this.tabAdvanced);
			this.tabControl1.Controls.Add(this.tabClient);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Top;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(549, 231);
			this.tabControl1.TabIndex = 30;
			// 
			// tabPINsafe
			// 
			this.tabPINsafe.Controls.Add(this.chkIgnoreDomainSuffix);
			this.tabPINsafe.Controls.Add(this.chkIgnoreDomainPrefix);
			this.tabPINsafe.Controls.Add(this.chkAllowUnknown);
			this.tabPINsafe.Controls.Add(this.txtSecret2);
			this.tabPINsafe.Controls.Add(this.label4);
			this.tabPINsafe.Controls.Add(this.chkSelfSigned);
			this.tabPINsafe.Controls.Add(this.txtSecret);
			this.tabPINsafe.Controls.Add(this.lblSecret);
			this.tabPINsafe.Controls.Add(this.txtContext);
			this.tabPINsafe.Controls.Add(this.label3);
			this.tabPINsafe.Controls.Add(this.txtPort);
			this.tabPINsafe.Controls.Add(this.label2);
			this.tabPINsafe.Controls.Add(this.txtServer);
			this.tabPINsafe.Controls.Add(this.label1);
			this.tabPINsafe.Controls.Add(this.drpSecure);
			this.tabPINsafe.Controls.Add(this.lblUrl);
			this.tabPINsafe.Location = new System.Drawing.Point(4, 22);
			this.tabPINsafe.Name = "tabPINsafe";
			this.tabPINsafe.Padding = new System.Windows.Forms.Padding(3);
			this.tabPINsafe.Size = new System.Drawing.Size(541, 205);
			this.tabPINsafe.TabIndex = 0;
			this.tabPINsafe.Text = "PINsafe";
			this.tabPINsafe.UseVisualStyleBackColor = true;
			// 
			// chkIgnoreDomainSuffix
			// 
			this.chkIgnoreDomainSuffix.AutoSize = true;
			this.chkIgnoreDomainSuffix.Location = new System.Drawing.Point(141, 176);
			this.chkIgnoreDomainSuffix.Name = "chkIgnoreDomainSuffix";
			this.chkIgnoreDomainSuffix.Size = new System.Drawing.Size(120, 17);
			this.chkIgnoreDomainSuffix.TabIndex = 45;
			this.chkIgnoreDomainSuffix.Text = "Ignore domain suffix";
			this.chkIgnoreDomainSuffix.UseVisualStyleBackColor = true;
			// 
			// chkIgnoreDomainPrefix
			// 
			this.chkIgnoreDomainPrefix.AutoSize = true;
			this.chkIgnoreDomainPrefix.Location = new System.Drawing.Point(141, 152);
			this.chkIgnoreDomainPrefix.Name = "chkIgnoreDomainPrefix";
			this.chkIgnoreDomainPrefix.Size = new System.Drawing.Size(121, 17);
			this.chkIgnoreDomainPrefix.TabIndex = 44;
			this.chkIgnoreDomainPrefix.Text = "Ignore domain prefix";
			this.chkIgnoreDomainPrefix.UseVisualStyleBackColor = true;
			// 
			// chkAllowUnknown
			// 
			this.chkAllowUnknown.AutoSize = true;
			this.chkAllowUnknown.Location = new System.Drawing.Point(141, 128);
			this.chkAllowUnknown.Name = "chkAllowUnknown";
			this.chkAllowUnknown.Size = new System.Drawing.Size(141, 17);
			this.chkAllowUnknown.TabIndex = 43;
			this.chkAllowUnknown.Text = "Allow non-PINsafe users";
			this.chkAllowUnknown.UseVisualStyleBackColor = true;
			// 
			// txtSecret2
			// 
			this.txtSecret2.Location = new System.Drawing.Point(141, 101);
			this.txtSecret2.Name = "txtSecret2";
			this.txtSecret2.PasswordChar = '*';
			this.txtSecret2.Size = new System.Drawing.Size(234, 20);
			this.txtSecret2.TabIndex = 42;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(56, 105);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(79, 13);
			this.label4.TabIndex = 41;
			this.label4.Text = "Confirm Secret:";
			// 
			// chkSelfSigned
			// 
			this.chkSelfSigned.AutoSize = true;
			this.chkSelfSigned.Location = new System.Drawing.Point(141, 49);
			this.chkSelfSigned.Name = "chkSelfSigned";
			this.chkSelfSigned.Size = new System.Drawing.Size(158, 17);
			this.chkSelfSigned.TabIndex = 38;
			this.chkSelfSigned.Text = "Allow self-signed certificates";
			this.chkSelfSigned.UseVisualStyleBackColor = true;
			// 
			// txtSecret
			// 
			this.txtSecret.Location = new System.Drawing.Point(141, 72);
			this.txtSecret.Name = "txtSecret";
			this.txtSecret.PasswordChar = '*';
			this.txtSecret.Size = new System.Drawing.Size(234, 20);
			this.txtSecret.TabIndex = 40;
			// 
			// lblSecret
			// 
			this.lblSecret.AutoSize = true;
			this.lblSecret.Location = new System.Drawing.Point(63, 76);
			this.lblSecret.Name = "lblSecret";
			this.lblSecret.Size = new System.Drawing.Size(72, 13);
			this.lblSecret.TabIndex = 39;
			this.lblSecret.Text = "Agent Secret:";
			// 
			// txtContext
			// 
			this.txtContext.Location = new System.Drawing.Point(413, 23);
			this.txtContext.Name = "txtContext";
			this.txtContext.Size = new System.Drawing.Size(84, 20);
			this.txtContext.TabIndex = 37;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(401, 27);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(12, 13);
			this.label3.TabIndex = 36;
			this.label3.Text = "/";
			// 
			// txtPort
			// 
			this.txtPort.Location = new System.Drawing.Point(352, 23);
			this.txtPort.Name = "txtPort";
			this.txtPort.Size = new System.Drawing.Size(49, 20);
			this.txtPort.TabIndex = 35;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(342, 27);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(10, 13);
			this.label2.TabIndex = 34;
			this.label2.Text = ":";
			// 
			// txtServer
			// 
			this.txtServer.Location = new System.Drawing.Point(216, 22);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(120, 20);
			this.txtServer.TabIndex = 33;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(196, 26);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(20, 13);
			this.label1.TabIndex = 32;
			this.label1.Text = "://";
			// 
			// drpSecure
			// 
			this.drpSecure.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.drpSecure.FormattingEnabled = true;
			this.drpSecure.Items.AddRange(new object[] {
									"http",
									"https"});
			this.drpSecure.Location = new System.Drawing.Point(141, 22);
			this.drpSecure.Name = "drpSecure";
			this.drpSecure.Size = new System.Drawing.Size(55, 21);
			this.drpSecure.TabIndex = 31;
			// 
			// lblUrl
			// 
			this.lblUrl.AutoSize = true;
			this.lblUrl.Location = new System.Drawing.Point(62, 26);
			this.lblUrl.Name = "lblUrl";
			this.lblUrl.Size = new System.Drawing.Size(73, 13);
			this.lblUrl.TabIndex = 30;
			this.lblUrl.Text = "PINsafe URL:";
			// 
			// tabApp
			// 
			this.tabApp.Controls.Add(this.btnSetFolder);
			this.tabApp.Controls.Add(this.lblWebFolder);
			this.tabApp.Controls.Add(this.label5);
			this.tabApp.Controls.Add(this.txtExcPaths);
			this.tabApp.Controls.Add(this.lblExcPaths);
			this.tabApp.Controls.Add(this.txtLogoffPath);
			this.tabApp.Controls.Add(this.lblLogoffPath);
			this.tabApp.Controls.Add(this.txtLogonPath);
			this.tabApp.Controls.Add(this.lblLogonPath);
			this.tabApp.Location = new System.Drawing.Point(4, 22);
			this.tabApp.Name = "tabApp";
			this.tabApp.Padding = new System.Windows.Forms.Padding(3);
			this.tabApp.Size = new System.Drawing.Size(541, 205);
			this.tabApp.TabIndex = 1;
			this.tabApp.Text = "Application";
			this.tabApp.UseVisualStyleBackColor = true;
			// 
			// btnSetFolder
			// 
			this.btnSetFolder.Location = new System.Drawing.Point(449, 11);
			this.btnSetFolder.Name = "btnSetFolder";
			this.btnSetFolder.Size = new System.Drawing.Size(75, 23);
			this.btnSetFolder.TabIndex = 56;
			this.btnSetFolder.Text = "Change...";
			this.btnSetFolder.UseVisualStyleBackColor = true;
			this.btnSetFolder.Click += new System.EventHandler(this.BtnSetFolderClick);
			// 
			// lblWebFolder
			// 
			this.lblWebFolder.AutoSize = true;
			this.lblWebFolder.Location = new System.Drawing.Point(148, 16);
			this.lblWebFolder.Name = "lblWebFolder";
			this.lblWebFolder.Size = new System.Drawing.Size(104, 13);
			this.lblWebFolder.TabIndex = 55;
			this.lblWebFolder.Text = "C:\\inetpub\\wwwroot";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(17, 16);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(120, 13);
			this.label5.TabIndex = 54;
			this.label5.Text = "Web Application Folder:";
			// 
			// txtExcPaths
			// 
			this.txtExcPaths.Location = new System.Drawing.Point(150, 102);
			this.txtExcPaths.Multiline = true;
			this.txtExcPaths.Name = "txtExcPaths";
			this.txtExcPaths.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtExcPaths.Size = new System.Drawing.Size(234, 85);
			this.txtExcPaths.TabIndex = 63;
			// 
			// lblExcPaths
			// 
			this.lblExcPaths.AutoSize = true;
			this.lblExcPaths.Location = new System.Drawing.Point(60, 102);
			this.lblExcPaths.Name = "lblExcPaths";
			this.lblExcPaths.Size = new System.Drawing.Size(84, 13);
			this.lblExcPaths.TabIndex = 62;
			this.lblExcPaths.Text = "Excluded URLs:";
			// 
			// txtLogoffPath
			// 
			this.txtLogoffPath.Location = new System.Drawing.Point(150, 76);
			this.txtLogoffPath.Name = "txtLogoffPath";
			this.txtLogoffPath.Size = new System.Drawing.Size(234, 20);
			this.txtLogoffPath.TabIndex = 61;
			// 
			// lblLogoffPath
			// 
			this.lblLogoffPath.AutoSize = true;
			this.lblLogoffPath.Location = new System.Drawing.Point(79, 80);
			this.lblLogoffPath.Name = "lblLogoffPath";
			this.lblLogoffPath.Size = new System.Drawing.Size(65, 13);
			this.lblLogoffPath.TabIndex = 60;
			this.lblLogoffPath.Text = "Logoff URL:";
			// 
			// txtLogonPath
			// 
			this.txtLogonPath.Location = new System.Drawing.Point(150, 50);
			this.txtLogonPath.Name = "txtLogonPath";
			this.txtLogonPath.Size = new System.Drawing.Size(234, 20);
			this.txtLogonPath.TabIndex = 59;
			// 
			// lblLogonPath
			// 
			this.lblLogonPath.AutoSize = true;
			this.lblLogonPath.Location = new System.Drawing.Point(79, 54);
			this.lblLogonPath.Name = "lblLogonPath";
			this.lblLogonPath.Size = new System.Drawing.Size(65, 13);
			this.lblLogonPath.TabIndex = 58;
			this.lblLogonPath.Text = "Logon URL:";
			// 
			// tabLogon
			// 
			this.tabLogon.Controls.Add(this.chkPinpad);
			this.tabLogon.Controls.Add(this.chkAutoSendMessage);
			this.tabLogon.Controls.Add(this.chkAutoDisplayImage);
			this.tabLogon.Controls.Add(this.chkBlankImage);
			this.tabLogon.Controls.Add(this.txtUseridField);
			this.tabLogon.Controls.Add(this.label6);
			this.tabLogon.Controls.Add(this.txtOTCField);
			this.tabLogon.Controls.Add(this.lblOTCField);
			this.tabLogon.Controls.Add(this.txtUsernameField);
			this.tabLogon.Controls.Add(this.lblUsernameField);
			this.tabLogon.Controls.Add(this.chkRequestString);
			this.tabLogon.Controls.Add(this.chkShowImage);
			this.tabLogon.Location = new System.Drawing.Point(4, 22);
			this.tabLogon.Name = "tabLogon";
			this.tabLogon.Size = new System.Drawing.Size(541, 205);
			this.tabLogon.TabIndex = 2;
			this.tabLogon.Text = "Logon Page";
			this.tabLogon.UseVisualStyleBackColor = true;
			// 
			// chkPinpad
			// 
			this.chkPinpad.AutoSize = true;
			this.chkPinpad.Location = new System.Drawing.Point(49, 69);
			this.chkPinpad.Name = "chkPinpad";
			this.chkPinpad.Size = new System.Drawing.Size(89, 17);
			this.chkPinpad.TabIndex = 11;
			this.chkPinpad.Text = "Show Pinpad";
			this.chkPinpad.UseVisualStyleBackColor = true;
			// 
			// chkAutoSendMessage
			// 
			this.chkAutoSendMessage.AutoSize = true;
			this.chkAutoSendMessage.Location = new System.Drawing.Point(240, 69);
			this.chkAutoSendMessage.Name = "chkAutoSendMessage";
			this.chkAutoSendMessage.Size = new System.Drawing.Size(114, 17);
			this.chkAutoSendMessage.TabIndex = 3;
			this.chkAutoSendMessage.Text = "Auto-request string";
			this.chkAutoSendMessage.UseVisualStyleBackColor = true;
			this.chkAutoSendMessage.CheckedChanged += new System.EventHandler(this.ChkAutoSendMessageCheckedChanged);
			// 
			// chkAutoDisplayImage
			// 
			this.chkAutoDisplayImage.AutoSize = true;
			this.chkAutoDisplayImage.Location = new System.Drawing.Point(240, 45);
			this.chkAutoDisplayImage.Name = "chkAutoDisplayImage";
			this.chkAutoDisplayImage.Size = new System.Drawing.Size(114, 17);
			this.chkAutoDisplayImage.TabIndex = 1;
			this.chkAutoDisplayImage.Text = "Auto-display image";
			this.chkAutoDisplayImage.UseVisualStyleBackColor = true;
			this.chkAutoDisplayImage.CheckedChanged += new System.EventHandler(this.ChkAutoDisplayImageCheckedChanged);
			// 
			// chkBlankImage
			// 
			this.chkBlankImage.AutoSize = true;
			this.chkBlankImage.Location = new System.Drawing.Point(240, 22);
			this.chkBlankImage.Name = "chkBlankImage";
			this.chkBlankImage.Size = new System.Drawing.Size(198, 17);
			this.chkBlankImage.TabIndex = 4;
			this.chkBlankImage.Text = "Show blank image for unknown user";
			this.chkBlankImage.UseVisualStyleBackColor = true;
			// 
			// txtUseridField
			// 
			this.txtUseridField.Location = new System.Drawing.Point(164, 133);
			this.txtUseridField.Name = "txtUseridField";
			this.txtUseridField.Size = new System.Drawing.Size(259, 20);
			this.txtUseridField.TabIndex = 8;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(42, 136);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(116, 13);
			this.label6.TabIndex = 7;
			this.label6.Text = "Username ID atttribute:";
			// 
			// txtOTCField
			// 
			this.txtOTCField.Location = new System.Drawing.Point(164, 165);
			this.txtOTCField.Name = "txtOTCField";
			this.txtOTCField.Size = new System.Drawing.Size(259, 20);
			this.txtOTCField.TabIndex = 10;
			// 
			// lblOTCField
			// 
			this.lblOTCField.AutoSize = true;
			this.lblOTCField.Location = new System.Drawing.Point(101, 168);
			this.lblOTCField.Name = "lblOTCField";
			this.lblOTCField.Size = new System.Drawing.Size(57, 13);
			this.lblOTCField.TabIndex = 9;
			this.lblOTCField.Text = "OTC Field:";
			// 
			// txtUsernameField
			// 
			this.txtUsernameField.Location = new System.Drawing.Point(164, 104);
			this.txtUsernameField.Name = "txtUsernameField";
			this.txtUsernameField.Size = new System.Drawing.Size(259, 20);
			this.txtUsernameField.TabIndex = 6;
			// 
			// lblUsernameField
			// 
			this.lblUsernameField.AutoSize = true;
			this.lblUsernameField.Location = new System.Drawing.Point(30, 107);
			this.lblUsernameField.Name = "lblUsernameField";
			this.lblUsernameField.Size = new System.Drawing.Size(128, 13);
			this.lblUsernameField.TabIndex = 5;
			this.lblUsernameField.Text = "Username name attribute:";
			// 
			// chkRequestString
			// 
			this.chkRequestString.AutoSize = true;
			this.chkRequestString.Location = new System.Drawing.Point(49, 45);
			this.chkRequestString.Name = "chkRequestString";
			this.chkRequestString.Size = new System.Drawing.Size(126, 17);
			this.chkRequestString.TabIndex = 2;
			this.chkRequestString.Text = "Show Request String";
			this.chkRequestString.UseVisualStyleBackColor = true;
			// 
			// chkShowImage
			// 
			this.chkShowImage.AutoSize = true;
			this.chkShowImage.Location = new System.Drawing.Point(49, 22);
			this.chkShowImage.Name = "chkShowImage";
			this.chkShowImage.Size = new System.Drawing.Size(124, 17);
			this.chkShowImage.TabIndex = 0;
			this.chkShowImage.Text = "Show TURing image";
			this.chkShowImage.UseVisualStyleBackColor = true;
			// 
			// tabAdvanced
			// 
			this.tabAdvanced.Controls.Add(this.drpLogLevel);
			this.tabAdvanced.Controls.Add(this.label7);
			this.tabAdvanced.Controls.Add(this.btnAbout);
			this.tabAdvanced.Controls.Add(this.btnCopyConfig);
			this.tabAdvanced.Controls.Add(this.chkConfigShared);
			this.tabAdvanced.Controls.Add(this.btnSelectLog);
			this.tabAdvanced.Controls.Add(this.lblLogFile);
			this.tabAdvanced.Controls.Add(this.rbLogText);
			this.tabAdvanced.Controls.Add(this.rbEventLog);
			this.tabAdvanced.Location = new System.Drawing.Point(4, 22);
			this.tabAdvanced.Name = "tabAdvanced";
			this.tabAdvanced.Size = new System.Drawing.Size(541, 205);
			this.tabAdvanced.TabIndex = 3;
			this.tabAdvanced.Text = "Advanced";
			this.tabAdvanced.UseVisualStyleBackColor = true;
			// 
			// drpLogLevel
			// 
			this.drpLogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.drpLogLevel.FormattingEnabled = true;
			this.drpLogLevel.Location = new System.Drawing.Point(91, 15);
			this.drpLogLevel.Name = "drpLogLevel";
			this.drpLogLevel.Size = new System.Drawing.Size(121, 21);
			this.drpLogLevel.TabIndex = 9;
			this.drpLogLevel.SelectedIndexChanged += new System.EventHandler(this.DrpLogLevelSelectedIndexChanged);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(18, 17);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(48, 13);
			this.label7.TabIndex = 8;
			this.label7.Text = "Logging:";
			// 
			// btnAbout
			// 
			this.btnAbout.Location = new System.Drawing.Point(436, 167);
			this.btnAbout.Name = "btnAbout";
			this.btnAbout.Size = new System.Drawing.Size(75, 23);
			this.btnAbout.TabIndex = 7;
			this.btnAbout.Text = "About...";
			this.btnAbout.UseVisualStyleBackColor = true;
			this.btnAbout.Click += new System.EventHandler(this.BtnAboutClick);
			// 
			// btnCopyConfig
			// 
			this.btnCopyConfig.Location = new System.Drawing.Point(42, 138);
			this.btnCopyConfig.Name = "btnCopyConfig";
			this.btnCopyConfig.Size = new System.Drawing.Size(94, 23);
			this.btnCopyConfig.TabIndex = 6;
			this.btnCopyConfig.Text = "Copy Config...";
			this.btnCopyConfig.UseVisualStyleBackColor = true;
			this.btnCopyConfig.Click += new System.EventHandler(this.BtnCopyConfigClick);
			// 
			// chkConfigShared
			// 
			this.chkConfigShared.AutoSize = true;
			this.chkConfigShared.Location = new System.Drawing.Point(18, 114);
			this.chkConfigShared.Name = "chkConfigShared";
			this.chkConfigShared.Size = new System.Drawing.Size(118, 17);
			this.chkConfigShared.TabIndex = 5;
			this.chkConfigShared.Text = "Share configuration";
			this.chkConfigShared.UseVisualStyleBackColor = true;
			this.chkConfigShared.CheckedChanged += new System.EventHandler(this.ChkConfigSharedCheckedChanged);
			// 
			// btnSelectLog
			// 
			this.btnSelectLog.Enabled = false;
			this.btnSelectLog.Location = new System.Drawing.Point(185, 60);
			this.btnSelectLog.Name = "btnSelectLog";
			this.btnSelectLog.Size = new System.Drawing.Size(75, 23);
			this.btnSelectLog.TabIndex = 4;
			this.btnSelectLog.Text = "Browse...";
			this.btnSelectLog.UseVisualStyleBackColor = true;
			this.btnSelectLog.Click += new System.EventHandler(this.BtnSelectLogClick);
			// 
			// lblLogFile
			// 
			this.lblLogFile.AutoSize = true;
			this.lblLogFile.Enabled = false;
			this.lblLogFile.Location = new System.Drawing.Point(61, 90);
			this.lblLogFile.Name = "lblLogFile";
			this.lblLogFile.Size = new System.Drawing.Size(230, 13);
			this.lblLogFile.TabIndex = 3;
			this.lblLogFile.Text = "C:\\Users\\Public\\Documents\\PINsafe_Filter.log";
			// 
			// rbLogText
			// 
			this.rbLogText.AutoSize = true;
			this.rbLogText.Enabled = false;
			this.rbLogText.Location = new System.Drawing.Point(42, 66);
			this.rbLogText.Name = "rbLogText";
			this.rbLogText.Size = new System.Drawing.Size(57, 17);
			this.rbLogText.TabIndex = 2;
			this.rbLogText.TabStop = true;
			this.rbLogText.Text = "To File";
			this.rbLogText.UseVisualStyleBackColor = true;
			// 
			// rbEventLog
			// 
			this.rbEventLog.AutoSize = true;
			this.rbEventLog.Enabled = false;
			this.rbEventLog.Location = new System.Drawing.Point(42, 42);
			this.rbEventLog.Name = "rbEventLog";
			this.rbEventLog.Size = new System.Drawing.Size(137, 17);
			this.rbEventLog.TabIndex = 1;
			this.rbEventLog.TabStop = true;
			this.rbEventLog.Text = "To Windows Event Log";
			this.rbEventLog.UseVisualStyleBackColor = true;
			this.rbEventLog.CheckedChanged += new System.EventHandler(this.LogSourceChanged);
			// 
			// tabClient
			// 
			this.tabClient.Controls.Add(this.label13);
			this.tabClient.Controls.Add(this.label14);
			this.tabClient.Controls.Add(this.txtImageAccept);
			this.tabClient.Controls.Add(this.txtImageMethod);
			this.tabClient.Controls.Add(this.txtEncoding);
			this.tabClient.Controls.Add(this.label12);
			this.tabClient.Controls.Add(this.txtAccept);
			this.tabClient.Controls.Add(this.label11);
			this.tabClient.Controls.Add(this.chkAllowRedirect);
			this.tabClient.Controls.Add(this.txtProxyUrl);
			this.tabClient.Controls.Add(this.label10);
			this.tabClient.Controls.Add(this.chkUseProxy);
			this.tabClient.Controls.Add(this.txtUserAgent);
			this.tabClient.Controls.Add(this.label9);
			this.tabClient.Controls.Add(this.txtClientMethod);
			this.tabClient.Controls.Add(this.lblClientMethod);
			this.tabClient.Controls.Add(this.chkAllowTls);
			this.tabClient.Controls.Add(this.txtClientTimeout);
			this.tabClient.Controls.Add(this.label8);
			this.tabClient.Location = new System.Drawing.Point(4, 22);
			this.tabClient.Name = "tabClient";
			this.tabClient.Size = new System.Drawing.Size(541, 205);
			this.tabClient.TabIndex = 4;
			this.tabClient.Text = "Web Client";
			this.tabClient.UseVisualStyleBackColor = true;
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(266, 62);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(76, 13);
			this.label13.TabIndex = 8;
			this.label13.Text = "Image Accept:";
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(264, 14);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(78, 13);
			this.label14.TabIndex = 6;
			this.label14.Text = "Image Method:";
			// 
			// txtImageAccept
			// 
			this.txtImageAccept.Location = new System.Drawing.Point(348, 62);
			this.txtImageAccept.Name = "txtImageAccept";
			this.txtImageAccept.Size = new System.Drawing.Size(100, 20);
			this.txtImageAccept.TabIndex = 9;
			// 
			// txtImageMethod
			// 
			this.txtImageMethod.Location = new System.Drawing.Point(348, 11);
			this.txtImageMethod.Name = "txtImageMethod";
			this.txtImageMethod.Size = new System.Drawing.Size(57, 20);
			this.txtImageMethod.TabIndex = 7;
			// 
			// txtEncoding
			// 
			this.txtEncoding.Location = new System.Drawing.Point(96, 37);
			this.txtEncoding.Name = "txtEncoding";
			this.txtEncoding.Size = new System.Drawing.Size(100, 20);
			this.txtEncoding.TabIndex = 3;
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(32, 40);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(55, 13);
			this.label12.TabIndex = 2;
			this.label12.Text = "Encoding:";
			// 
			// txtAccept
			// 
			this.txtAccept.Location = new System.Drawing.Point(96, 62);
			this.txtAccept.Name = "txtAccept";
			this.txtAccept.Size = new System.Drawing.Size(100, 20);
			this.txtAccept.TabIndex = 5;
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(45, 69);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(44, 13);
			this.label11.TabIndex = 4;
			this.label11.Text = "Accept:";
			// 
			// chkAllowRedirect
			// 
			this.chkAllowRedirect.AutoSize = true;
			this.chkAllowRedirect.Location = new System.Drawing.Point(96, 173);
			this.chkAllowRedirect.Name = "chkAllowRedirect";
			this.chkAllowRedirect.Size = new System.Drawing.Size(123, 17);
			this.chkAllowRedirect.TabIndex = 17;
			this.chkAllowRedirect.Text = "Allow Client Redirect";
			this.chkAllowRedirect.UseVisualStyleBackColor = true;
			// 
			// txtProxyUrl
			// 
			this.txtProxyUrl.Location = new System.Drawing.Point(160, 121);
			this.txtProxyUrl.Name = "txtProxyUrl";
			this.txtProxyUrl.Size = new System.Drawing.Size(328, 20);
			this.txtProxyUrl.TabIndex = 14;
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(93, 124);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(61, 13);
			this.label10.TabIndex = 13;
			this.label10.Text = "Proxy URL:";
			// 
			// chkUseProxy
			// 
			this.chkUseProxy.AutoSize = true;
			this.chkUseProxy.Location = new System.Drawing.Point(13, 124);
			this.chkUseProxy.Name = "chkUseProxy";
			this.chkUseProxy.Size = new System.Drawing.Size(74, 17);
			this.chkUseProxy.TabIndex = 12;
			this.chkUseProxy.Text = "Use Proxy";
			this.chkUseProxy.UseVisualStyleBackColor = true;
			this.chkUseProxy.CheckedChanged += new System.EventHandler(this.UseProxyCheckedChanged);
			// 
			// txtUserAgent
			// 
			this.txtUserAgent.Location = new System.Drawing.Point(96, 88);
			this.txtUserAgent.Name = "txtUserAgent";
			this.txtUserAgent.Size = new System.Drawing.Size(282, 20);
			this.txtUserAgent.TabIndex = 11;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(24, 91);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(63, 13);
			this.label9.TabIndex = 10;
			this.label9.Text = "User Agent:";
			// 
			// txtClientMethod
			// 
			this.txtClientMethod.Location = new System.Drawing.Point(96, 11);
			this.txtClientMethod.Name = "txtClientMethod";
			this.txtClientMethod.Size = new System.Drawing.Size(57, 20);
			this.txtClientMethod.TabIndex = 1;
			// 
			// lblClientMethod
			// 
			this.lblClientMethod.AutoSize = true;
			this.lblClientMethod.Location = new System.Drawing.Point(43, 14);
			this.lblClientMethod.Name = "lblClientMethod";
			this.lblClientMethod.Size = new System.Drawing.Size(46, 13);
			this.lblClientMethod.TabIndex = 0;
			this.lblClientMethod.Text = "Method:";
			// 
			// chkAllowTls
			// 
			this.chkAllowTls.AutoSize = true;
			this.chkAllowTls.Location = new System.Drawing.Point(270, 173);
			this.chkAllowTls.Name = "chkAllowTls";
			this.chkAllowTls.Size = new System.Drawing.Size(74, 17);
			this.chkAllowTls.TabIndex = 18;
			this.chkAllowTls.Text = "Allow TLS";
			this.chkAllowTls.UseVisualStyleBackColor = true;
			// 
			// txtClientTimeout
			// 
			this.txtClientTimeout.Location = new System.Drawing.Point(96, 147);
			this.txtClientTimeout.Name = "txtClientTimeout";
			this.txtClientTimeout.Size = new System.Drawing.Size(68, 20);
			this.txtClientTimeout.TabIndex = 16;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(10, 150);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(79, 13);
			this.label8.TabIndex = 15;
			this.label8.Text = "Timeout (secs):";
			// 
			// mnuContext
			// 
			this.mnuContext.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.saveSettingsMenuItem,
									this.loadSettingsMenuItem});
			this.mnuContext.Name = "mnuContext";
			this.mnuContext.Size = new System.Drawing.Size(155, 48);
			// 
			// saveSettingsMenuItem
			// 
			this.saveSettingsMenuItem.Name = "saveSettingsMenuItem";
			this.saveSettingsMenuItem.Size = new System.Drawing.Size(154, 22);
			this.saveSettingsMenuItem.Text = "Save Settings...";
			this.saveSettingsMenuItem.Click += new System.EventHandler(this.saveSettingsMenuItem_Click);
			// 
			// loadSettingsMenuItem
			// 
			this.loadSettingsMenuItem.Name = "loadSettingsMenuItem";
			this.loadSettingsMenuItem.Size = new System.Drawing.Size(154, 22);
			this.loadSettingsMenuItem.Text = "Load Settings...";
			this.loadSettingsMenuItem.Click += new System.EventHandler(this.loadSettingsMenuItem_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.FileName = "PINsafeSettings.data";
			// 
			// ConfigForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(549, 287);
			this.ContextMenuStrip = this.mnuContext;
			this.ControlBox = false;
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnSave);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "ConfigForm";
			this.Text = "Northwind ADFS Web Filter Configuration";
			this.Load += new System.EventHandler(this.ConfigFormLoad);
			this.tabControl1.ResumeLayout(false);
			this.tabPINsafe.ResumeLayout(false);
			this.tabPINsafe.PerformLayout();
			this.tabApp.ResumeLayout(false);
			this.tabApp.PerformLayout();
			this.tabLogon.ResumeLayout(false);
			this.tabLogon.PerformLayout();
			this.tabAdvanced.ResumeLayout(false);
			this.tabAdvanced.PerformLayout();
			this.tabClient.ResumeLayout(false);
			this.tabClient.PerformLayout();
			this.mnuContext.ResumeLayout(false);
			this.ResumeLayout(false);

                }

		private Button btnSave;
		private Button btnClose;
		private TabControl tabControl1;
		private TabPage tabPINsafe;
		private TabPage tabApp;
		private TextBox txtSecret2;
		private Label label4;
		private TextBox txtSecret;
		private Label lblSecret;
		private TextBox txtContext;
		private Label label3;
		private TextBox txtPort;
		private Label label2;
		private TextBox txtServer;
		private Label label1;
		private ComboBox drpSecure;
		private Label lblUrl;
		private CheckBox chkSelfSigned;
		private CheckBox chkAllowUnknown;
		private TextBox txtUsernameField;
		private Label lblUsernameField;
		private CheckBox chkRequestString;
		private CheckBox chkShowImage;
		private TabPage tabLogon;
		private TextBox txtOTCField;
		private Label lblOTCField;
		private TextBox txtExcPaths;
		private Label lblExcPaths;
		private TextBox txtLogoffPath;
		private Label lblLogoffPath;
		private TextBox txtLogonPath;
		private Label lblLogonPath;
		private CheckBox chkBlankImage;
		private TextBox txtUseridField;
		private Label label6;
		private Label label5;
		private Button btnSetFolder;
		private Label lblWebFolder;
		private TabPage tabAdvanced;
		private Button btnSelectLog;
		private Label lblLogFile;
		private RadioButton rbLogText;
		private RadioButton rbEventLog;
		private Button btnCopyConfig;
		private CheckBox chkConfigShared;
		private CheckBox chkAutoSendMessage;
		private CheckBox chkAutoDisplayImage;
		private Button btnAbout;
		private CheckBox chkPinpad;
		private ComboBox drpLogLevel;
		private Label label7;
		private TabPage tabClient;
		private Label label8;
		private TextBox txtClientTimeout;
		private CheckBox chkAllowTls;
		private TextBox txtClientMethod;
		private Label lblClientMethod;
		private TextBox txtUserAgent;
		private Label label9;
		private TextBox txtProxyUrl;
		private Label label10;
		private CheckBox chkUseProxy;
		private TextBox txtAccept;
		private Label label11;
		private CheckBox chkAllowRedirect;
		private TextBox txtEncoding;
		private Label label12;
		private Label label13;
		private Label label14;
		private TextBox txtImageAccept;
		private TextBox txtImageMethod;
		private CheckBox chkIgnoreDomainSuffix;
		private CheckBox chkIgnoreDomainPrefix;
		private ContextMenuStrip mnuContext;
		private ToolStripMenuItem saveSettingsMenuItem;
		private ToolStripMenuItem loadSettingsMenuItem;
		private OpenFileDialog openFileDialog;
		private SaveFileDialog saveFileDialog;
        }
}
