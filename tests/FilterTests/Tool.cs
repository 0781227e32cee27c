using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using com.cydalix.filter.config;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace FilterTests
{
    /// <summary>
    /// Runs the configuration tool's Main in this process and plays the user: each step acts on
    /// the next window that comes to the top (the tool's form, a message box or a dialog).
    /// </summary>
    internal static class Tool
    {
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        public static int Run(string[] args, params Action<Form>[] steps)
        {
            var queue = new Queue<Action<Form>>(steps);
            Exception failure = null;
            Form last = null;
            int idle = 0;
            var timer = new Timer { Interval = 100 };

            void Fail(Exception ex)
            {
                failure = failure ?? ex;
                foreach (Form form in Application.OpenForms.Cast<Form>().Reverse().ToList())
                    form.Close();
            }

            timer.Tick += (s, e) =>
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (top == null || top == last)
                {
                    if (++idle > 300)
                        Fail(new TimeoutException("No window came up for the next step"));
                    return;
                }
                last = top;
                idle = 0;
                if (queue.Count == 0)
                {
                    Fail(new InvalidOperationException("Unexpected window \"" + top.Text + "\""));
                    return;
                }
                // The step runs from the window's queue, so that a dialog it opens gets its turn.
                Action<Form> step = queue.Dequeue();
                top.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        step(top);
                    }
                    catch (Exception ex)
                    {
                        Fail(ex);
                    }
                }));
            };
            timer.Start();
            try
            {
                Type program = typeof(ConfigForm).Assembly.GetType("com.cydalix.filter.config.Program");
                int result = (int)program.GetMethod("Main", Hidden).Invoke(null, new object[] { args });
                if (failure != null)
                    throw failure;
                if (queue.Count > 0)
                    throw new InvalidOperationException(queue.Count + " steps were not reached");
                return result;
            }
            finally
            {
                timer.Dispose();
            }
        }

        public static T Get<T>(this Form form, string field)
        {
            return (T)form.GetType().GetField(field, Hidden).GetValue(form);
        }

        /// <summary>Calls one of the form's own event handlers, as its control would.</summary>
        public static void Call(this Form form, string handler)
        {
            form.GetType().GetMethod(handler, Hidden).Invoke(form, new object[] { form, EventArgs.Empty });
        }

        /// <summary>Clicks the button with this text, wherever it sits in the window.</summary>
        public static void Press(this Control parent, string text)
        {
            Button button = Buttons(parent).FirstOrDefault(b => b.Text.Replace("&", "") == text);
            if (button == null)
                throw new InvalidOperationException("No button \"" + text + "\" in \"" + parent.Text + "\"");
            button.PerformClick();
        }

        private static IEnumerable<Button> Buttons(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is Button)
                    yield return (Button)control;
                foreach (Button button in Buttons(control))
                    yield return button;
            }
        }

        /// <summary>A step that expects a window with this title and presses one of its buttons.</summary>
        public static Action<Form> Answer(string title, string button)
        {
            return form =>
            {
                if (form.Text != title)
                    throw new InvalidOperationException("Expected \"" + title + "\", got \"" + form.Text + "\"");
                form.Press(button);
            };
        }

        /// <summary>A step for a file dialog: types the file's name and presses its button.</summary>
        public static Action<Form> ChooseFile(string path, string button)
        {
            return form =>
            {
                form.Controls.OfType<ComboBox>()
                    .First(box => box.GetType() == typeof(ComboBox) && box.DropDownStyle != ComboBoxStyle.DropDownList)
                    .Text = path;
                form.Press(button);
            };
        }

        /// <summary>The folder of this checkout.</summary>
        public static string Repo
        {
            get
            {
                string root = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(root, "Filter.slnx")))
                    root = Path.GetDirectoryName(root);
                return root;
            }
        }

        /// <summary>A copy of the example site, less what a host put in its Bin.</summary>
        public static string ExampleSite()
        {
            string site = Tool.Site("");
            foreach (string file in Directory.GetFiles(Path.Combine(Tool.Repo, "com.cydalix.filter", "site")))
                File.Copy(file, Path.Combine(site, Path.GetFileName(file)), true);
            return site;
        }

        /// <summary>A new site folder holding this web.config.</summary>
        public static string Site(string webConfig)
        {
            string folder = Path.Combine(Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "web.config"), webConfig);
            return folder;
        }
    }
}
