/*
 * Runs the configuration tool in this process through Tool.Run to tick and untick the
 * shared-configuration box on temporary sites. It then checks the common settings file, the
 * network share and settings imported from a named server. Each run is a queue of steps taken
 * window by window, so the steps must be listed in the order the tool opens its windows. The
 * second test unshares in finally so the share does not outlive a failed run.
 */
using System;
using System.IO;
using System.Windows.Forms;
using com.cydalix.filter;
using Xunit;

namespace FilterTests
{
    public class ShareTests
    {
        private const string WebConfig = @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <appSettings>
    <add key=""PINsafeServer"" value=""shared.example"" />
  </appSettings>
</configuration>
";
        private const string Title = "Share configuring";
        /// <summary>
        /// Built from this machine's own name, so both tests look at the share this machine
        /// publishes.
        /// </summary>
        private static readonly string Share = "/" + Environment.MachineName + "/PINsafeADFS";

        private static Action<Form> Tick(bool shared)
        {
            return form => form.Get<CheckBox>("chkConfigShared").Checked = shared;
        }

        /// <summary>Ticks or unticks Share configuration on the site, and saves.</summary>
        private static void SetShared(string site, bool shared)
        {
            // The steps follow the windows in turn: tick on the main form, acknowledge the sharing
            // dialog, save, then decline the restart question.
            Tool.Run(new[] { site }, Tick(shared), Tool.Answer(Title, "OK"), form => form.Press("Save"),
                Tool.Answer("Restart IIS?", "No"));
        }

        [Fact]
        public void SharingPublishesTheSettingsAndUnsharingRemovesTheShare()
        {
            string site = Tool.Site(WebConfig);

            SetShared(site, true);

            Assert.True(Directory.Exists(Share));
            // The share's data file must hold the same text as the common config file.
            Assert.Equal(File.ReadAllText(PINsafeSettings.CommonConfigFile), File.ReadAllText(Share + "/PINsafeSettings.data"));
            var common = new PINsafeSettings(false);
            common.LoadSettings(PINsafeSettings.CommonConfigFile);
            Assert.Equal("shared.example", common.Server);
            Assert.True(common.ConfigShared);

            SetShared(site, false);

            Assert.False(Directory.Exists(Share));
        }

        [Fact]
        public void CopyConfigReadsTheSharedSettingsOfANamedServer()
        {
            string source = Tool.Site(WebConfig), site = Tool.Site(WebConfig.Replace("shared.example", "local.example"));
            SetShared(source, true);
            string shown = null;
            try
            {
                // An Import with the server box as it opens, and then one with an unknown name,
                // must each be refused with its message. The site's web.config still names its own
                // server before the third Import, with this machine's name, succeeds.
                Tool.Run(new[] { site }, form => form.Call("BtnCopyConfigClick"),
                    dialog => dialog.Press("Import"), Tool.Answer("No server configuration found", "OK"),
                    dialog =>
                    {
                        dialog.Get<TextBox>("txtServer").Text = "no-such-server";
                        dialog.Press("Import");
                    }, Tool.Answer("Server not found", "OK"),
                    dialog =>
                    {
                        Assert.Contains("local.example", File.ReadAllText(Path.Combine(site, "web.config")));
                        dialog.Get<TextBox>("txtServer").Text = Environment.MachineName;
                        dialog.Press("Import");
                    },
                    form =>
                    {
                        shown = form.Get<TextBox>("txtServer").Text;
                        form.Press("Close");
                    });
            }
            finally
            {
                SetShared(source, false);
            }

            // The form shows the imported server, and the site's config records where it was
            // copied from without being marked shared itself.
            Assert.Equal("shared.example", shown);
            var settings = new PINsafeSettings(false);
            settings.LoadSettings(Path.Combine(site, "web.config"));
            Assert.Equal("shared.example", settings.Server);
            Assert.Equal(Environment.MachineName, settings.ConfigCopyFrom);
            Assert.False(settings.ConfigShared);
        }
    }
}
