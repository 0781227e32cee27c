/*
 * Calls the configuration library's parts directly, without the tool's window: the page customiser
 * through reflection, the settings loader and remover, the logger and the client. Each test builds
 * its own temporary site or file. The theory varies four settings and checks that the edited
 * sign-in page calls only script functions it defines and hides the rows the settings ask for.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using com.cydalix.filter;
using com.cydalix.filter.config;
using Xunit;

namespace FilterTests
{
    /// <summary>The rules under the jobs: the sign-in page's edits, the settings block, the log and
    /// a sign-in with no server to ask.</summary>
    public class RulesTests
    {
        /// <summary>
        /// Finds the CustomisePage type by name in the assembly that holds ConfigForm and invokes
        /// its static ModifyLoginPage. The site path is passed with a trailing backslash, and the
        /// errors list the method fills is what the caller checks.
        /// </summary>
        private static List<string> Customise(string site, PINsafeSettings settings)
        {
            var errors = new List<string>();
            typeof(ConfigForm).Assembly.GetType("com.cydalix.filter.config.CustomisePage")
                .GetMethod("ModifyLoginPage", BindingFlags.Public | BindingFlags.Static)
                .Invoke(null, new object[] { site + "\\", settings, errors });
            return errors;
        }

        [Theory]
        // Unknown users are allowed: the user is checked before the code rows show.
        [InlineData(true, true, false, false)]
        // The message is requested when the username box is left.
        [InlineData(false, false, true, false)]
        // Unknown users are allowed with neither image nor message: the script still checks the user.
        [InlineData(true, false, false, false)]
        // Another content block comes before the one with the sign-in fields.
        [InlineData(false, true, false, true)]
        public void ThePageCallsOnlyWhatItsScriptDefines(bool allowUnknown, bool image, bool autoMessage, bool headBlock)
        {
            string site = Tool.ExampleSite();
            string file = Path.Combine(site, "FormsSignIn.aspx");
            // Putting another content block ahead of the sign-in one shows that the final check
            // finds the table in the block with the fields, not in the first asp:Content.
            if (headBlock)
                File.WriteAllText(file, File.ReadAllText(file).Replace("<asp:Content ID=\"SignInContent\"",
                    "<asp:Content ID=\"HeadContent\" ContentPlaceHolderID=\"HeadPlaceHolder\" runat=\"server\"><title>Sign in</title></asp:Content>\n<asp:Content ID=\"SignInContent\""));
            var settings = new PINsafeSettings(false);
            settings.LoadSettings(Path.Combine(site, "web.config"));
            settings.AllowNonPINsafeUsers = allowUnknown;
            settings.ShowTURing = image;
            // One flag drives both showing the message and sending it automatically.
            settings.ShowMessage = settings.AutoSendMessage = autoMessage;

            Assert.Empty(Customise(site, settings));

            string page = File.ReadAllText(file);
            // The username box must carry exactly one onblur attribute, whatever mix of user
            // check, image and message is on.
            Assert.Single(Regex.Matches(page, @"ID=""UsernameTextBox"" onblur="""));
            // Every inline on...= handler name needs a matching declaration; for example,
            // onblur="CheckUser()" needs function CheckUser() on the page.
            foreach (Match call in Regex.Matches(page, @"on\w+=""(\w+)\("))
                Assert.Contains("function " + call.Groups[1].Value + "()", page);
            Assert.Equal(allowUnknown, page.Contains(@"ID=""UsernameTextBox"" onblur=""CheckUser()"""));
            Assert.Equal(allowUnknown, page.Contains(@"<tr id=""OTCRow"" style=""display:none"">"));
            Assert.Equal(allowUnknown && image, page.Contains(@"<tr id=""TuringRow"" style=""display:none"">"));
            int table = page.IndexOf(@"<img id=""imgTuring""");
            // The image must sit between the start of SignInContent and the last closing
            // asp:Content exactly when the image or the automatic message is on. When it is
            // absent, IndexOf gives -1, which fails the first comparison.
            Assert.Equal(image || autoMessage, table > page.IndexOf("<asp:Content ID=\"SignInContent\"") && table < page.LastIndexOf("</asp:Content>"));
        }

        [Fact]
        public void APageOfAnotherShapeIsLeftAloneWithAnError()
        {
            // Site("") writes an empty web.config, so settings come from SetDefaults, and the page
            // is replaced with markup lacking the expected fields.
            string site = Tool.Site("");
            string page = Path.Combine(site, "FormsSignIn.aspx");
            File.WriteAllText(page, "<p>Sign in</p>\n<div class=\"Info\"><input type=\"text\" /></div>\n");
            var settings = new PINsafeSettings(false);
            settings.SetDefaults();

            // The single error message is the whole result, and no .sav backup is left for a page
            // that was not edited.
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

            // Everything between the two marker comments goes, markers included, while the entries
            // before and after stay. The .bak copy checked last still holds the removed server
            // name.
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
            // The test creates no logs subfolder, so the logger must make the path it writes to.
            string file = Path.Combine(Tool.Site(""), "logs", "filter.log");
            var logger = new Logger(Logger.LogLevel.Info, true, file);

            logger.LogError("error {0}", 1);
            logger.LogInfo("info {0}", 2);
            logger.LogDebug("debug {0}", 3);

            string text = File.ReadAllText(file);
            Assert.Contains(" - error 1", text);
            Assert.Contains(" - info 2", text);
            Assert.DoesNotContain("debug", text);

            // Request threads write at the same time.
            Parallel.For(0, 200, i => logger.LogInfo("request {0}", i));
            // The two earlier lines plus 200 concurrent ones make 202, so each call must write one
            // whole line, none lost or merged.
            Assert.Equal(202, File.ReadAllLines(file).Length);
        }

        [Fact]
        public void AnUnreachableServerLetsNoOneInAndSaysWhy()
        {
            // Port 0 makes the system pick a free port. Stopping the listener at once leaves that
            // port with nothing listening, so connections to it are refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var settings = new PINsafeSettings(false);
            settings.SetDefaults();
            settings.Server = "localhost";
            settings.Port = port;
            settings.AllowNonPINsafeUsers = true;
            var client = new PINsafeClient(settings);

            // Even with unknown users allowed, a failed server call yields null rather than a
            // sign-in.
            Assert.Null(client.Login("alice", "", "1234", DateTime.Now.AddMinutes(5)));

            // A direct request to the client's address with no proxy reproduces the failure, and
            // its exception message must match the client's Error text exactly.
            var request = WebRequest.Create(client.Address);
            request.Proxy = null;
            Assert.Equal(Assert.Throws<WebException>(() => request.GetResponse()).Message, client.Error);
        }
    }
}
