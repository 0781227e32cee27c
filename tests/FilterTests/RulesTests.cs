using System.Collections.Generic;
using System.IO;
using System.Reflection;
using com.cydalix.filter;
using com.cydalix.filter.config;
using Xunit;

namespace FilterTests
{
    /// <summary>The rules under the jobs: the sign-in page's edits, the settings block and the log.</summary>
    public class RulesTests
    {
        private static List<string> Customise(string site, PINsafeSettings settings)
        {
            var errors = new List<string>();
            typeof(ConfigForm).Assembly.GetType("com.cydalix.filter.config.CustomisePage")
                .GetMethod("ModifyLoginPage", BindingFlags.Public | BindingFlags.Static)
                .Invoke(null, new object[] { site + "\\", settings, errors });
            return errors;
        }

        [Fact]
        public void AllowingUnknownUsersChecksTheUserAndHidesTheCodeRows()
        {
            string site = Tool.ExampleSite();
            var settings = new PINsafeSettings(false);
            settings.LoadSettings(Path.Combine(site, "web.config"));
            settings.AllowNonPINsafeUsers = true;

            Assert.Empty(Customise(site, settings));

            string page = File.ReadAllText(Path.Combine(site, "FormsSignIn.aspx"));
            Assert.Contains(@"ID=""UsernameTextBox"" onblur=""CheckUser()""", page);
            Assert.DoesNotContain(@"onblur=""ShowTuring()""", page);
            Assert.Contains("./swivel/?type=exists&username=", page);
            Assert.Contains(@"<tr id=""OTCRow"" style=""display:none"">", page);
            Assert.Contains(@"<tr id=""TuringRow"" style=""display:none"">", page);
        }

        [Fact]
        public void APageOfAnotherShapeIsLeftAloneWithAnError()
        {
            string site = Tool.Site("");
            string page = Path.Combine(site, "FormsSignIn.aspx");
            File.WriteAllText(page, "<p>Sign in</p>\n<div class=\"Info\"><input type=\"text\" /></div>\n");
            var settings = new PINsafeSettings(false);
            settings.SetDefaults();

            Assert.Equal(new[] { "Unable to modify sign-in page" }, Customise(site, settings));
            Assert.False(File.Exists(page + ".sav"));
        }

        [Fact]
        public void RemoveSettingsDropsOnlyTheMarkedBlock()
        {
            string site = Tool.Site(@"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <appSettings>
    <add key=""Before"" value=""1"" />
    <!-- PINsafe settings -->
    <add key=""PINsafeServer"" value=""auth.example"" />
    <!-- End of PINsafe settings -->
    <add key=""After"" value=""2"" />
  </appSettings>
</configuration>
");
            string config = Path.Combine(site, "web.config");

            new PINsafeSettings(false).RemoveSettings(config);

            string text = File.ReadAllText(config);
            Assert.Contains(@"<add key=""Before"" value=""1"" />", text);
            Assert.Contains(@"<add key=""After"" value=""2"" />", text);
            Assert.DoesNotContain("PINsafe", text);
            Assert.Contains("auth.example", File.ReadAllText(config + ".bak"));
        }

        [Fact]
        public void TheLogTakesOnlyLinesUpToItsLevel()
        {
            string file = Path.Combine(Tool.Site(""), "logs", "filter.log");
            var logger = new Logger(Logger.LogLevel.Info, true, file);

            logger.LogError("error {0}", 1);
            logger.LogInfo("info {0}", 2);
            logger.LogDebug("debug {0}", 3);

            string text = File.ReadAllText(file);
            Assert.Contains(" - error 1", text);
            Assert.Contains(" - info 2", text);
            Assert.DoesNotContain("debug", text);
        }
    }
}
