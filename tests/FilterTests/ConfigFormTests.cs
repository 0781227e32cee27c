/*
 * Drives the configuration tool's form on throwaway site folders and checks what each action
 * leaves in web.config, in its web.config.bak copy and in the folder the tool stores for its next
 * start. Each test gives Tool.Run the site folder as the argument and then a chain of steps, each
 * acting on the next window that opens: the form itself, a message box answered through
 * Tool.Answer, or a file dialog filled through Tool.ChooseFile. Results are read back after the
 * run through PINsafeSettings, so they show what the filter would load, not what the form
 * displayed.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using com.cydalix.filter;
using com.cydalix.filter.config;
using Xunit;

namespace FilterTests
{
    public class ConfigFormTests
    {
        /// <summary>
        /// One unrelated key and three settings between the two marker comments: tests check that
        /// the Other key survives and that settings the tool adds land between the markers.
        /// </summary>
        private const string WebConfig = @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <appSettings>
    <add key=""Other"" value=""keep"" />
    <!-- PINsafe settings -->
    <add key=""PINsafeServer"" value=""auth.example"" />
    <add key=""PINsafePort"" value=""8181"" />
    <add key=""PINsafeLogLevel"" value=""Verbose"" />
    <!-- End of PINsafe settings -->
  </appSettings>
</configuration>
";

        /// <summary>
        /// The question asked when the form closes; the tests answer Yes to save first, No to leave
        /// the site as it was, or Cancel to stay on the form.
        /// </summary>
        private const string Closing = "The configuration tool will now close.";

        /// <summary>The folder the tool keeps in its user settings for the next start.</summary>
        private static object StoredFolder
        {
            get
            {
                // The Settings class is reached by reflection and WebFolder read from its Default
                // instance; the stored value ends in a backslash, so tests compare it with the
                // site path plus one.
                var settings = (ApplicationSettingsBase)typeof(ConfigForm).Assembly
                    .GetType("com.cydalix.filter.config.Properties.Settings").GetProperty("Default").GetValue(null);
                return settings["WebFolder"];
            }
        }

        private static PINsafeSettings Saved(string site)
        {
            // Reads back what the tool wrote through the same loader the filter uses, so asserts
            // see saved values and not what the form showed.
            var settings = new PINsafeSettings(false);
            settings.LoadSettings(Path.Combine(site, "web.config"));
            return settings;
        }

        [Fact]
        public void OpeningASiteShowsItsSettingsAndFillsTheMissingOnes()
        {
            string site = Tool.Site(WebConfig);
            string server = null, port = null;

            // The form is only opened and closed, yet the tool must still write the missing
            // settings, such as the cookie secret and the logon path, and keep the untouched file
            // as web.config.bak.
            int result = Tool.Run(new[] { site }, form =>
            {
                server = form.Get<TextBox>("txtServer").Text;
                port = form.Get<TextBox>("txtPort").Text;
                form.Press("Close");
            });

            Assert.Equal(0, result);
            Assert.Equal("auth.example", server);
            Assert.Equal("8181", port);
            Assert.Equal(site + "\\", StoredFolder);
            string text = File.ReadAllText(Path.Combine(site, "web.config"));
            Assert.Contains(@"<add key=""Other"" value=""keep"" />", text);
            int start = text.IndexOf("<!-- PINsafe settings -->"), end = text.IndexOf("<!-- End of PINsafe settings -->");
            // Both added keys must fall inside the markers: the cookie secret after the start
            // marker and the logon path before the end one.
            Assert.True(start < text.IndexOf("PINsafeCookieSecret") && text.IndexOf("PINsafeLogonPath") < end);
            PINsafeSettings settings = Saved(site);
            Assert.False(string.IsNullOrEmpty(settings.CookieSecret));
            Assert.Equal("/adfs/ls", settings.LogonUrl);
            Assert.Equal(WebConfig, File.ReadAllText(Path.Combine(site, "web.config.bak")));

            // A second open and close must change nothing, and above all must not replace the
            // backup with the already-filled file.
            Tool.Run(new[] { site }, form => form.Press("Close"));

            Assert.Equal(text, File.ReadAllText(Path.Combine(site, "web.config")));
            Assert.Equal(WebConfig, File.ReadAllText(Path.Combine(site, "web.config.bak")));
        }

        [Fact]
        public void ASiteWithoutAppSettingsOpensWithTheDefaults()
        {
            // With no appSettings section the form must fall back to the defaults, here the
            // context pinsafe, and Save must still write the edited server.
            string site = Tool.Site(@"<configuration><system.web><compilation debug=""true"" /></system.web></configuration>");
            string context = null;

            Tool.Run(new[] { site }, form =>
            {
                context = form.Get<TextBox>("txtContext").Text;
                form.Get<TextBox>("txtServer").Text = "auth2.example";
                form.Press("Save");
            }, Tool.Answer("Restart IIS?", "No"));

            Assert.Equal("pinsafe", context);
            Assert.Equal("auth2.example", Saved(site).Server);
        }

        [Fact]
        public void AWebConfigThatDoesNotLoadStillCloses()
        {
            // A web.config cut off after its opening tags cannot be loaded; closing, answered No,
            // must leave the broken text exactly as it was.
            string site = Tool.Site("<configuration><appSettings>");

            Tool.Run(new[] { site }, form => form.Press("Close"), Tool.Answer(Closing, "No"));

            Assert.Equal("<configuration><appSettings>", File.ReadAllText(Path.Combine(site, "web.config")));
        }

        [Fact]
        public void AFailedSaveShowsTheError()
        {
            string site = Tool.Site("");
            // With no web.config left, Save fails; the error message must be shown and no new
            // web.config created in its place.
            File.Delete(Path.Combine(site, "web.config"));

            Tool.Run(new[] { site }, form =>
            {
                form.Get<TextBox>("txtServer").Text = "auth2.example";
                form.Press("Save");
            }, Tool.Answer("An unexpected error occurred whilst saving your changes. Re-run the configuration program.", "OK"));

            Assert.False(File.Exists(Path.Combine(site, "web.config")));
        }

        [Fact]
        public void SaveWritesTheEditedFieldsAndKeepsABackup()
        {
            string site = Tool.Site(WebConfig);

            Tool.Run(new[] { site }, form =>
            {
                form.Get<TextBox>("txtServer").Text = "auth2.example";
                form.Get<TextBox>("txtSecret").Text = "agent";
                form.Get<TextBox>("txtSecret2").Text = "agent";
                form.Press("Save");
            }, Tool.Answer("Restart IIS?", "No"));

            // The backup still holds the old server, so it was taken before the edited settings
            // were written.
            Assert.Contains(@"""auth.example""", File.ReadAllText(Path.Combine(site, "web.config.bak")));
            PINsafeSettings settings = Saved(site);
            Assert.Equal("auth2.example", settings.Server);
            Assert.Equal("agent", settings.Secret);
        }

        [Fact]
        public void SaveStopsWhileTheSecretsDiffer()
        {
            string site = Tool.Site(WebConfig);

            // Differing secrets stop Save with an Error box; the secrets are then cleared, but the
            // server is still edited, so Close asks and is answered No, leaving the old server
            // saved.
            Tool.Run(new[] { site }, form =>
            {
                form.Get<TextBox>("txtServer").Text = "auth2.example";
                form.Get<TextBox>("txtSecret").Text = "agent";
                form.Get<TextBox>("txtSecret2").Text = "other";
                form.Press("Save");
            }, Tool.Answer("Error", "OK"), form =>
            {
                form.Get<TextBox>("txtSecret").Text = "";
                form.Get<TextBox>("txtSecret2").Text = "";
                form.Press("Close");
            }, Tool.Answer(Closing, "No"));

            Assert.Equal("auth.example", Saved(site).Server);
        }

        [Fact]
        public void ClosingWithChangesAsksFirst()
        {
            string site = Tool.Site(WebConfig);

            // The first Close is answered Cancel and the form stays open for a second Close; Yes
            // then saves, and that save asks about restarting IIS like the Save button does.
            Tool.Run(new[] { site }, form =>
            {
                form.Get<TextBox>("txtServer").Text = "auth2.example";
                form.Press("Close");
            }, Tool.Answer(Closing, "Cancel"), form => form.Press("Close"), Tool.Answer(Closing, "Yes"),
                Tool.Answer("Restart IIS?", "No"));

            Assert.Equal("auth2.example", Saved(site).Server);
        }

        [Fact]
        public void ClosingAnsweredNoLeavesTheSiteAsItWas()
        {
            // Ticking chkAllowUnknown and closing with No must leave the setting off; the
            // unchanged sign-in page and the absent Bin folder show that nothing else was written
            // into the site either.
            string site = Tool.ExampleSite();
            string page = File.ReadAllText(Path.Combine(site, "FormsSignIn.aspx"));

            Tool.Run(new[] { site }, form =>
            {
                form.Get<CheckBox>("chkAllowUnknown").Checked = true;
                form.Press("Close");
            }, Tool.Answer(Closing, "No"));

            Assert.False(Saved(site).AllowNonPINsafeUsers);
            Assert.Equal(page, File.ReadAllText(Path.Combine(site, "FormsSignIn.aspx")));
            Assert.False(Directory.Exists(Path.Combine(site, "Bin")));
        }
    
        [Fact]
        public void LogLevelIsShownAndSavedByName()
        {
            string site = Tool.Site(WebConfig);
            object shown = null;
            bool fileChoice = true;
            string types = null;

            // The log level list holds LogLevel values, not strings: None is selected at the
            // start, while the text-file choice is disabled, and Debug must be saved under its
            // name.
            Tool.Run(new[] { site }, form =>
            {
                var levels = form.Get<ComboBox>("drpLogLevel");
                shown = levels.SelectedItem;
                fileChoice = form.Get<RadioButton>("rbLogText").Enabled;
                levels.SelectedItem = Logger.LogLevel.Debug;
                // Call runs the form's click handler for choosing the log file, which opens a save
                // dialog; the next step reads the dialog's file-type list and picks filter.log in
                // the site.
                form.Call("BtnSelectLogClick");
            }, dialog =>
            {
                // The file-type list is taken to be the dialog's only combo box that is a
                // DropDownList.
                types = dialog.Controls.OfType<ComboBox>().First(box => box.DropDownStyle == ComboBoxStyle.DropDownList).Text;
                Tool.ChooseFile(Path.Combine(site, "filter.log"), "Save")(dialog);
            }, form => form.Press("Save"), Tool.Answer("Restart IIS?", "No"));

            Assert.Equal("Trace log file (*.log)", types);

            Assert.Equal(Logger.LogLevel.None, shown);
            Assert.False(fileChoice);
            Assert.Contains(@"<add key=""PINsafeLogLevel"" value=""Debug"" />", File.ReadAllText(Path.Combine(site, "web.config")));
            PINsafeSettings settings = Saved(site);
            Assert.Equal(Logger.LogLevel.Debug, settings.LogLevel);
            Assert.True(settings.LogToFile);
            Assert.Equal(Path.Combine(site, "filter.log"), settings.LogFile);
        }
    
        [Fact]
        public void AboutShowsTheToolsVersion()
        {
            string text = null;

            // About is opened through its click handler; its title and version come from the
            // tool's assembly attributes, as AboutForm sets them.
            Tool.Run(new[] { Tool.Site(WebConfig) }, form => form.Call("BtnAboutClick"), about =>
            {
                text = about.Get<Label>("lblTitle").Text + " " + about.Get<Label>("lblVersion").Text;
                about.Press("OK");
            }, form => form.Press("Close"));

            Assert.Equal("FilterConfig Version 1.2.1.15", text);
        }
    
        [Fact]
        public void SaveAnsweredYesRestartsTheServer()
        {
            string site = Tool.Site(WebConfig);
            string path = Environment.GetEnvironmentVariable("PATH");
            // The stubs folder is put first on PATH for this test only, so any program the restart
            // runs by name is found there first; finally puts PATH back even if Run fails.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Tool.Repo, "stubs") + Path.PathSeparator + path);
            try
            {
                // Yes starts the restart, and a second box with the same title is then answered
                // OK.
                Tool.Run(new[] { site }, form =>
                {
                    form.Get<TextBox>("txtServer").Text = "auth2.example";
                    form.Press("Save");
                }, Tool.Answer("Restart IIS?", "Yes"), Tool.Answer("Restart IIS?", "OK"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }

            Assert.Equal("auth2.example", Saved(site).Server);
        }

        [Fact]
        public void SettingsAreSavedToAndLoadedFromAChosenFile()
        {
            string site = Tool.Site(WebConfig), other = Tool.Site(WebConfig);
            string file = Path.Combine(other, "exported.data");
            string shown = null;

            // The menu's save writes the settings to the chosen file and, as the later check
            // shows, to the site's web.config as well; a Restart IIS question follows.
            Tool.Run(new[] { site }, form =>
            {
                form.Get<TextBox>("txtServer").Text = "exported.example";
                form.Call("saveSettingsMenuItem_Click");
            }, Tool.ChooseFile(file, "Save"), Tool.Answer("Restart IIS?", "No"), form => form.Press("Close"));

            var exported = new PINsafeSettings(false);
            exported.LoadSettings(file);
            Assert.Equal("exported.example", exported.Server);
            Assert.Equal("exported.example", Saved(site).Server);

            // Loading the file into the other site shows its server on the form; closing, answered
            // Yes, then saves it into that site's web.config.
            Tool.Run(new[] { other }, form => form.Call("loadSettingsMenuItem_Click"), Tool.ChooseFile(file, "Open"),
                form =>
                {
                    shown = form.Get<TextBox>("txtServer").Text;
                    form.Press("Close");
                }, Tool.Answer(Closing, "Yes"), Tool.Answer("Restart IIS?", "No"));

            Assert.Equal("exported.example", shown);
            Assert.Equal("exported.example", Saved(other).Server);
        }
    
        [Fact]
        public void SetFolderSwitchesToTheChosenFolder()
        {
            string site = Tool.Site(WebConfig), chosen = Tool.Site(WebConfig.Replace("auth.example", "chosen.example"));
            string shown = null, server = null;

            Tool.Run(new[] { site }, form => form.Call("BtnSetFolderClick"), dialog =>
            {
                // The folder is chosen as a click in Mono's folder tree would: on the dialog behind it.
                Control tree = dialog.Controls.Cast<Control>().First(control => control is TreeView);
                // Mono's tree view keeps the FolderBrowserDialog in a private parentDialog field;
                // setting SelectedPath there and pressing OK picks the folder without clicking the
                // tree.
                var browser = (FolderBrowserDialog)tree.GetType()
                    .GetField("parentDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tree);
                browser.SelectedPath = chosen;
                dialog.Press("OK");
            }, form =>
            {
                shown = form.Get<Label>("lblWebFolder").Text;
                server = form.Get<TextBox>("txtServer").Text;
                form.Get<TextBox>("txtPort").Text = "9191";
                form.Press("Save");
            }, Tool.Answer("Restart IIS?", "No"));

            // The label and the stored folder both end in a backslash; the port edited after the
            // switch goes to the chosen site, and the first site keeps 8181.
            Assert.Equal(chosen + "\\", shown);
            Assert.Equal(chosen + "\\", StoredFolder);
            Assert.Equal("chosen.example", server);
            Assert.Equal(9191, Saved(chosen).Port);
            Assert.Equal(8181, Saved(site).Port);
        }
    }
}
