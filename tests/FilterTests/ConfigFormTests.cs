using System.Configuration;
using System.IO;
using System.Windows.Forms;
using com.cydalix.filter;
using com.cydalix.filter.config;
using Xunit;

namespace FilterTests
{
    public class ConfigFormTests
    {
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

        private const string Closing = "The configuration tool will now close.";

        private static PINsafeSettings Saved(string site)
        {
            var settings = new PINsafeSettings(false);
            settings.LoadSettings(Path.Combine(site, "web.config"));
            return settings;
        }

        [Fact]
        public void OpeningASiteShowsItsSettingsAndFillsTheMissingOnes()
        {
            string site = Tool.Site(WebConfig);
            string server = null, port = null;

            int result = Tool.Run(new[] { site }, form =>
            {
                server = form.Get<TextBox>("txtServer").Text;
                port = form.Get<TextBox>("txtPort").Text;
                form.Press("Close");
            });

            Assert.Equal(0, result);
            Assert.Equal("auth.example", server);
            Assert.Equal("8181", port);
            var stored = (ApplicationSettingsBase)typeof(ConfigForm).Assembly
                .GetType("com.cydalix.filter.config.Properties.Settings").GetProperty("Default").GetValue(null);
            Assert.Equal(site + "\\", stored["WebFolder"]);
            string text = File.ReadAllText(Path.Combine(site, "web.config"));
            Assert.Contains(@"<add key=""Other"" value=""keep"" />", text);
            int start = text.IndexOf("<!-- PINsafe settings -->"), end = text.IndexOf("<!-- End of PINsafe settings -->");
            Assert.True(start < text.IndexOf("PINsafeCookieSecret") && text.IndexOf("PINsafeLogonPath") < end);
            PINsafeSettings settings = Saved(site);
            Assert.False(string.IsNullOrEmpty(settings.CookieSecret));
            Assert.Equal("/adfs/ls", settings.LogonUrl);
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

            Assert.Contains(@"""auth.example""", File.ReadAllText(Path.Combine(site, "web.config.bak")));
            PINsafeSettings settings = Saved(site);
            Assert.Equal("auth2.example", settings.Server);
            Assert.Equal("agent", settings.Secret);
        }

        [Fact]
        public void SaveStopsWhileTheSecretsDiffer()
        {
            string site = Tool.Site(WebConfig);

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

            Tool.Run(new[] { site }, form =>
            {
                form.Get<TextBox>("txtServer").Text = "auth2.example";
                form.Press("Close");
            }, Tool.Answer(Closing, "Cancel"), form =>
            {
                form.Get<TextBox>("txtPort").Text = "9090";
                form.Press("Close");
            }, Tool.Answer(Closing, "Yes"), Tool.Answer("Restart IIS?", "No"));

            PINsafeSettings settings = Saved(site);
            Assert.Equal("auth2.example", settings.Server);
            Assert.Equal(9090, settings.Port);
        }
    
        [Fact]
        public void LogLevelIsShownAndSavedByName()
        {
            string site = Tool.Site(WebConfig);
            object shown = null;
            bool fileChoice = true;

            Tool.Run(new[] { site }, form =>
            {
                var levels = form.Get<ComboBox>("drpLogLevel");
                shown = levels.SelectedItem;
                fileChoice = form.Get<RadioButton>("rbLogText").Enabled;
                levels.SelectedItem = Logger.LogLevel.Debug;
                form.Press("Save");
            }, Tool.Answer("Restart IIS?", "No"));

            Assert.Equal(Logger.LogLevel.None, shown);
            Assert.False(fileChoice);
            Assert.Contains(@"<add key=""PINsafeLogLevel"" value=""Debug"" />", File.ReadAllText(Path.Combine(site, "web.config")));
            PINsafeSettings settings = Saved(site);
            Assert.Equal(Logger.LogLevel.Debug, settings.LogLevel);
            Assert.True(settings.LogToFile);
            Assert.Equal(PINsafeSettings.DefaultLogFile, settings.LogFile);
        }
    
        [Fact]
        public void AboutShowsTheToolsVersion()
        {
            string text = null;

            Tool.Run(new[] { Tool.Site(WebConfig) }, form => form.Call("BtnAboutClick"), about =>
            {
                text = about.Get<Label>("lblTitle").Text + " " + about.Get<Label>("lblVersion").Text;
                about.Press("OK");
            }, form => form.Press("Close"));

            Assert.Equal("FilterConfig Version 1.2.1.15", text);
        }
    }
}
