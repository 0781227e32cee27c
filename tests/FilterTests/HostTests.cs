/*
 * Serves the example site through stubs/host on three ports and sends it plain HTTP requests,
 * checking redirects, the filter's cookie, the installed sign-in page, the image handler and the
 * log. Host is an xUnit class fixture: its constructor writes each site's settings, installs the
 * tool into the main site, starts the host script and waits until all three ports answer, and
 * Dispose stops the script. Send turns a request into a Reply holding status, headers and body,
 * without following redirects. Tests also build a PINsafeClient from the main site's settings to
 * make or check cookies directly and to call the server.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using com.cydalix.filter;
using Xunit;

namespace FilterTests
{
    /// <summary>
    /// The example site served with the filter by stubs/host, in three settings: installed by the
    /// tool, with debug logging to a file and a cookie domain (port 8300), with the filter disabled
    /// (8301), and letting users the server does not know through, with a blank image for them (8302).
    /// </summary>
    public sealed class Host : IDisposable
    {
        public const int Main = 8300, Disabled = 8301, Open = 8302;
        // The log lies outside the site: Mono's ASP.NET restarts a site when files in its folder change.
        public readonly string LogFile = Path.Combine(Path.GetTempPath(), "filter-" + Guid.NewGuid().ToString("N") + ".log");
        // Kept from before the start: loading the file again would rewrite it, and restart the site.
        public PINsafeSettings MainSettings;
        private readonly Process host;

        public Host()
        {
            // Each Site call copies a fresh example site and rewrites its web.config through
            // PINsafeSettings; the main site's settings object is also kept for Client() in the
            // tests.
            string main = Site(s => { s.LogLevel = Logger.LogLevel.Debug; s.LogToFile = true; s.LogFile = LogFile; s.AuthenticationDomain = "127.0.0.1"; MainSettings = s; });
            string disabled = Site(s => s.FilterEnabled = false);
            string open = Site(s => { s.AllowNonPINsafeUsers = true; s.ShowBlankImageForUnknownUser = true; });
            // The main site gets the tool's install, so that its sign-in page is the customised one.
            Assert.Equal(0, Runner.Start("-i", main));
            // bash runs the host script with the three site folders as its arguments; the Process
            // object is kept so Dispose can stop the script by its Id.
            host = Process.Start(new ProcessStartInfo("bash", string.Join(" ", Path.Combine(Tool.Repo, "stubs", "host"), main, disabled, open))
            {
                UseShellExecute = false
            });
            // Each port is polled at the logon page every half second; a refused connection gives
            // a Reply whose status is 0, not OK, so the loop keeps waiting, up to 120 tries, about
            // a minute, for each port.
            foreach (int port in new[] { Main, Disabled, Open })
                for (int wait = 0; Get(port, "/FormsSignIn.aspx").Status != HttpStatusCode.OK; wait++)
                {
                    Assert.True(wait < 120, "The host did not start");
                    Thread.Sleep(500);
                }
        }

        private static string Site(Action<PINsafeSettings> change)
        {
            string site = Tool.ExampleSite(), config = Path.Combine(site, "web.config");
            var settings = new PINsafeSettings(false);
            settings.LoadSettings(config);
            change(settings);
            settings.SaveSettings(config);
            return site;
        }

        public void Dispose()
        {
            // kill sends its default termination signal to the bash process; the wait is capped at
            // ten seconds so a stuck host cannot hold up the test run.
            Process.Start("kill", host.Id.ToString()).WaitForExit();
            host.WaitForExit(10000);
        }

        public class Reply
        {
            public HttpStatusCode Status;
            public WebHeaderCollection Headers = new WebHeaderCollection();
            public byte[] Body = new byte[0];

            public string Text
            {
                get { return Encoding.UTF8.GetString(Body); }
            }

            public string Location
            {
                get { return Headers["Location"]; }
            }

            /// <summary>The value of the filter's cookie that the reply sets, or null.</summary>
            public string Cookie
            {
                get
                {
                    string header = Headers["Set-Cookie"] ?? "";
                    int start = header.IndexOf(PINsafeHttpModule.COOKIE_NAME + "=", StringComparison.Ordinal);
                    // The 8 skipped characters are the name and its equals sign, PINSAFE= as the
                    // header check in the tests shows; the value ends at a semicolon, or at a
                    // comma where several cookies share the header.
                    return start < 0 ? null : header.Substring(start + 8).Split(';', ',')[0];
                }
            }
        }

        public static Reply Get(int port, string path, string cookie = null)
        {
            return Send(port, path, cookie, null);
        }

        /// <summary>A sign-in at the logon page, with the page's username field and the code field.</summary>
        public static Reply SignIn(int port, string username, string code, string query = "")
        {
            // The username field carries the ASP.NET name of the page's text box, with each $
            // encoded as %24; the code goes in the plain otc field that the installed page adds.
            return Send(port, "/FormsSignIn.aspx" + query, null, "ctl00%24ContentPlaceHolder1%24UsernameTextBox=" +
                HttpUtility.UrlEncode(username) + "&otc=" + HttpUtility.UrlEncode(code));
        }

        private static Reply Send(int port, string path, string cookie, string form)
        {
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + port + path);
            // Redirects are not followed so that tests see the 302 and its Location, and no proxy
            // is used, so the request goes straight to the loopback port.
            request.AllowAutoRedirect = false;
            request.Proxy = null;
            if (cookie != null)
                request.Headers["Cookie"] = PINsafeHttpModule.COOKIE_NAME + "=" + cookie;
            if (form != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] body = Encoding.ASCII.GetBytes(form);
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                // Error statuses arrive as a WebException whose response is read like any other;
                // only a failure with no response at all, such as a refused connection, gives an
                // empty Reply with status 0.
                response = ex.Response as HttpWebResponse;
                if (response == null)
                    return new Reply();
            }
            using (response)
            using (var body = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(body);
                return new Reply { Status = response.StatusCode, Headers = response.Headers, Body = body.ToArray() };
            }
        }
    }

    public class HostTests : IClassFixture<Host>
    {
        private readonly Host host;

        public HostTests(Host host)
        {
            this.host = host;
        }

        private PINsafeClient Client()
        {
            // The client shares the main site's settings, so cookies it makes are ones the filter
            // accepts and its calls reach the same server.
            return new PINsafeClient(host.MainSettings);
        }

        [Fact]
        public void ProtectedPagesRedirectToTheLogonPageAndOthersPass()
        {
            Host.Reply reply = Host.Get(Host.Main, "/Protected.aspx");
            Assert.Equal(HttpStatusCode.Found, reply.Status);
            // A protected page redirects to the logon page with its own path as Source, while the
            // logon page and the user check answer without a cookie, 1 meaning a known user.
            Assert.Equal("/FormsSignIn.aspx?Source=/Protected.aspx", reply.Location);

            Assert.Equal(HttpStatusCode.OK, Host.Get(Host.Main, "/FormsSignIn.aspx").Status);
            Assert.Equal("1", Host.Get(Host.Main, "/swivel/?type=exists&username=alice").Text);

            reply = Host.Get(Host.Disabled, "/Protected.aspx");
            Assert.Equal(HttpStatusCode.OK, reply.Status);
            Assert.Contains("Protected content", reply.Text);
        }

        [Fact]
        public void TheInstalledSignInPageShowsTheCodeRowAndTheImage()
        {
            string page = Host.Get(Host.Main, "/FormsSignIn.aspx").Text;

            Assert.Contains(@"id=""ctl00_ContentPlaceHolder1_UsernameTextBox"" onblur=""ShowTuring()""", page);
            Assert.Contains(@"document.getElementById(""ctl00_ContentPlaceHolder1_UsernameTextBox"")", page);
            Assert.Contains(@"<input type=""password"" ID=""otc"" name=""otc"" />", page);
            Assert.Contains(@"<img id=""imgTuring""", page);
            Assert.Contains(@"imgTuring.src = ""./swivel/?type=image&username=""", page);
        }

        [Fact]
        public void SignInWithTheRightCodeSetsTheCookie()
        {
            Host.Reply reply = Host.SignIn(Host.Main, "alice", "1234");
            Assert.Equal(HttpStatusCode.OK, reply.Status);
            Assert.EndsWith("alice", reply.Cookie);
            Assert.True(Client().CookieValid(reply.Cookie));
            // A sign-in with a domain prefix still yields a cookie ending in the bare user name.
            Assert.EndsWith("alice", Host.SignIn(Host.Main, "EXAMPLE\\alice", "1234").Cookie);

            reply = Host.SignIn(Host.Main, "alice", "9999");
            Assert.Equal(HttpStatusCode.Found, reply.Status);
            // A wrong code sends the browser back to the logon page with no Source and sets no
            // cookie.
            Assert.Equal("/FormsSignIn.aspx", reply.Location);
            Assert.Null(reply.Cookie);
        }

        [Fact]
        public void UnknownUsersGetThroughOnlyWhereAllowed()
        {
            // An unknown user with an empty code gets a cookie only on the Open site; a known user
            // with a wrong code is still refused there, and the main site refuses the unknown one.
            Assert.EndsWith("mallory", Host.SignIn(Host.Open, "mallory", "").Cookie);
            Assert.Null(Host.SignIn(Host.Open, "alice", "9999").Cookie);
            Assert.Null(Host.SignIn(Host.Main, "mallory", "").Cookie);
        }

        [Fact]
        public void TheCookieKeepsTheSessionAndIsRenewedNearItsEnd()
        {
            string cookie = Host.SignIn(Host.Main, "alice", "1234").Cookie;
            Host.Reply reply = Host.Get(Host.Main, "/Protected.aspx", cookie);
            Assert.Contains("Protected content", reply.Text);
            // A cookie far from its end is used as it is; no new one is set.
            Assert.Null(reply.Cookie);

            PINsafeClient client = Client();
            string nearEnd = client.GetCookie("alice", DateTime.Now.AddSeconds(100));
            reply = Host.Get(Host.Main, "/Protected.aspx", nearEnd);
            Assert.Contains("Protected content", reply.Text);
            // A cookie made 100 seconds before its end is replaced by a valid one whose compared
            // slice sorts higher than the old one's.
            Assert.True(client.CookieValid(reply.Cookie));
            Assert.True(string.CompareOrdinal(reply.Cookie.Substring(32, 10), nearEnd.Substring(32, 10)) > 0);
            // The renewed cookie replaces the one that the sign-in set for the domain.
            Assert.Matches("PINSAFE=[^,]*; domain=127.0.0.1", reply.Headers["Set-Cookie"]);

            string expired = client.GetCookie("alice", DateTime.Now.AddSeconds(-10));
            Assert.Equal(HttpStatusCode.Found, Host.Get(Host.Main, "/Protected.aspx", expired).Status);
            // Changing only the first character must get the cookie rejected, like the one that
            // expired ten seconds ago.
            string forged = (cookie[0] == 'A' ? "B" : "A") + cookie.Substring(1);
            Assert.Equal(HttpStatusCode.Found, Host.Get(Host.Main, "/Protected.aspx", forged).Status);
        }

        [Fact]
        public void APinExpiryWarningRedirectsToTheChangePinPage()
        {
            string realm = "/Protected.aspx?page=2&Reason=none";
            // The realm holds its own & and a Reason key, so it is URL-encoded once; the redirect
            // must carry it whole as Source beside a separate Reason, with the keys in that order.
            Host.Reply reply = Host.SignIn(Host.Main, "bob", "5678", "?wtrealm=" + HttpUtility.UrlEncode(realm));
            Assert.Equal(HttpStatusCode.Found, reply.Status);
            Assert.StartsWith("/ChangePin.aspx?", reply.Location);
            var query = HttpUtility.ParseQueryString(reply.Location.Substring(reply.Location.IndexOf('?')));
            Assert.Equal(new[] { "Username", "Reason", "Source" }, query.AllKeys);
            Assert.Equal("bob", query["Username"]);
            Assert.Equal("AGENT_WARN_CHANGE_PIN", query["Reason"]);
            Assert.Equal(realm, query["Source"]);
            // The cookie is set even though the warning redirects to the change-PIN page.
            Assert.EndsWith("bob", reply.Cookie);
        }

        private static Image ImageOf(Host.Reply reply)
        {
            // The server draws 240 by 40 PNG images; the handler must send them on labelled
            // image/jpg, and the next test checks they are really JPEG at the same size.
            Assert.Equal("image/jpg", reply.Headers["Content-Type"]);
            return Image.FromStream(new MemoryStream(reply.Body));
        }

        [Fact]
        public void TheHandlerServesImagesAndUserChecks()
        {
            foreach (string type in new[] { "image", "message" })
            {
                Image image = ImageOf(Host.Get(Host.Main, "/swivel/?type=" + type + "&username=alice"));
                Assert.Equal(ImageFormat.Jpeg, image.RawFormat);
                Assert.Equal(new Size(240, 40), image.Size);
            }
            Assert.Equal("0", Host.Get(Host.Main, "/swivel/?type=exists&username=mallory").Text);
            // For an unknown user, the Open site's blank-image setting gives a 1 by 1 image.
            Assert.Equal(new Size(1, 1), ImageOf(Host.Get(Host.Open, "/swivel/?type=image&username=mallory")).Size);
        }

        [Fact]
        public void DebugLoggingWritesTheFiltersLinesToTheFile()
        {
            Host.Get(Host.Main, "/Protected.aspx?log");

            // The logged path is lower-cased and has no query string.
            Assert.Contains("Authentication required for \"/protected.aspx\"", File.ReadAllText(host.LogFile));
        }

        [Fact]
        public void ChangePinChangesTheCodeTheNextLoginNeeds()
        {
            PINsafeClient client = Client();
            // A wrong current code fails and leaves the code; with the right one the server keeps
            // the new code in memory, so carol's code stays changed for the rest of this fixture.
            Assert.False(client.ChangePin("carol", "", "", "0000", "1357"));
            Assert.True(client.ChangePin("carol", "", "", "2468", "1357"));

            // Login gives null when refused: the old code now fails and the new one works.
            Assert.Null(client.Login("carol", "", "2468", DateTime.Now.AddMinutes(5)));
            Assert.NotNull(client.Login("carol", "", "1357", DateTime.Now.AddMinutes(5)));
        }
    }
}
