/*
 * Fills the About dialog's two labels from the running assembly's title attribute and version
 * number, after InitializeComponent has built the labels and the OK button.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace com.cydalix.filter.config
{
    public partial class AboutForm : Form
    {
        public AboutForm()
        {
            InitializeComponent();
            Assembly assembly = Assembly.GetExecutingAssembly();
            lblTitle.Text = ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute))).Title;
            lblVersion.Text = "Version " + assembly.GetName().Version;
        }
    }
}
