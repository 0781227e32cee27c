using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace FilterTests
{
    /// <summary>
    /// The tool copies the filter dll from the folder of the program that runs it, so an install
    /// runs in a process of its own started from this folder, where the dll lies too: this program
    /// runs the tool's Main and closes its window, if it opens one.
    /// </summary>
    internal static class Runner
    {
        private static int Main(string[] args)
        {
            return Tool.Run(args, args[0] == "-u" ? new Action<Form>[0] : new Action<Form>[] { form => form.Press("Close") });
        }

        public static int Start(params string[] args)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FilterTests.exe") + "\" " + string.Join(" ", args))
            {
                UseShellExecute = false
            };
            using (Process process = Process.Start(info))
            {
                if (!process.WaitForExit(120000))
                    process.Kill();
                return process.ExitCode;
            }
        }
    }
}
