/*
 * Drives the configuration tool through Runner in separate processes to install the filter into a
 * fresh copy of the example site and then undo it. The checks cover the dll copies it adds, the
 * web.config entries and the edited sign-in page. Install takes the site path, while undo is
 * started with only "-u" and no path. The second test makes the Bin dll immutable to show that
 * undo still restores the page and the settings when that delete fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace FilterTests
{
    public class InstallTests
    {
        /// <summary>
        /// Counts non-overlapping regex matches, so literal dots in patterns must be escaped, as
        /// the config checks below do.
        /// </summary>
        private static int Count(string text, string pattern)
        {
            return Regex.Matches(text, pattern).Count;
        }

        [Fact]
        public void InstallThenUndoLeavesTheSiteAsItWas()
        {
            string site = Tool.ExampleSite();
            string page = Path.Combine(site, "FormsSignIn.aspx"), config = Path.Combine(site, "web.config");
            string original = File.ReadAllText(page);
            // The global assembly cache copy is looked for under the test's own base folder.
            // Deleting it first makes the later Exists check prove that install created it.
            string gacCopy = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "assembly", "GAC_MSIL",
                "PINsafeASPNetFilter", "1.2.1.15__ac3acc67555c2ea8", "PINsafeASPNetFilter.dll");
            File.Delete(gacCopy);

            // Installing twice must still succeed. The exact-count checks below then guard against
            // the second run adding duplicate module or handler entries or extra page edits.
            Assert.Equal(0, Runner.Start("-i", site));
            Assert.Equal(0, Runner.Start("-i", site));

            Assert.True(File.Exists(Path.Combine(site, "Bin", "PINsafeASPNetFilter.dll")));
            Assert.True(File.Exists(gacCopy));
            string text = File.ReadAllText(config);
            Assert.Equal(1, Count(text, @"<add name=""PINsafeFilter"" type=""com\.cydalix\.filter\.PINsafeHttpModule, PINsafeASPNetFilter, Version=1\.2\.1\.15, Culture=Neutral, PublicKeyToken=ac3acc67555c2ea8"" />"));
            Assert.Equal(1, Count(text, @"<add name=""SwivelHandler"" path=""swivel/"" verb=""GET"" type=""com\.cydalix\.filter\.PINsafeClientHandler, "));
            string customised = File.ReadAllText(page);
            Assert.Equal(3, Count(customised, "<!-- PINsafe customisation start -->"));
            Assert.Contains("function ShowTuring()", customised);
            Assert.Contains(@"ID=""UsernameTextBox"" onblur=""ShowTuring()""", customised);
            Assert.Contains(@"<input type=""password"" ID=""otc"" name=""otc"" />", customised);
            Assert.Contains(@"<img id=""imgTuring""", customised);
            // After two installs the .sav backup still holds the untouched page, so the second
            // install did not overwrite it with the edited one.
            Assert.Equal(original, File.ReadAllText(page + ".sav"));

            // Undo's expected exit code is 1, not install's 0, and the checks after it show
            // everything undo must still have restored.
            Assert.Equal(1, Runner.Start("-u"));

            Assert.Equal(original, File.ReadAllText(page));
            Assert.False(File.Exists(page + ".sav"));
            Assert.False(File.Exists(Path.Combine(site, "Bin", "PINsafeASPNetFilter.dll")));
            Assert.False(File.Exists(gacCopy));
            text = File.ReadAllText(config);
            // Singleline lets . cross newlines, so the whole system.webServer section is captured.
            // Its modules element must survive while the filter's entries go.
            string webServer = Regex.Match(text, "<system.webServer>.*</system.webServer>", RegexOptions.Singleline).Value;
            Assert.Contains("<modules", webServer);
            Assert.DoesNotContain("PINsafe", webServer);
            Assert.DoesNotContain("SwivelHandler", webServer);
            Assert.DoesNotContain("PINsafe", Regex.Match(text, "<appSettings>.*</appSettings>", RegexOptions.Singleline).Value);
        }

        [Fact]
        public void UndoGoesOnWhenTheDllCannotBeDeleted()
        {
            string site = Tool.ExampleSite();
            string page = Path.Combine(site, "FormsSignIn.aspx"), dll = Path.Combine(site, "Bin", "PINsafeASPNetFilter.dll");
            string original = File.ReadAllText(page);
            Assert.Equal(0, Runner.Start("-i", site));
            // Not even root may delete an immutable file.
            Process.Start("chattr", "+i \"" + dll + "\"").WaitForExit();
            try
            {
                // With the dll pinned, undo still exits with 1, yet it goes on to restore the page
                // and drop the settings block.
                Assert.Equal(1, Runner.Start("-u"));
                Assert.True(File.Exists(dll));
                Assert.Equal(original, File.ReadAllText(page));
                Assert.DoesNotContain("PINsafe", Regex.Match(File.ReadAllText(Path.Combine(site, "web.config")),
                    "<appSettings>.*</appSettings>", RegexOptions.Singleline).Value);
            }
            finally
            {
                // Clearing the flag in finally keeps the dll deletable even when an assertion
                // above fails.
                Process.Start("chattr", "-i \"" + dll + "\"").WaitForExit();
            }
        }
    }
}
