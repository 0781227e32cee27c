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
            var title = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute));
            lblTitle.Text = title != null ? title.Title : assembly.GetName().Name;
            lblVersion.Text = "Version " + assembly.GetName().Version;
        }
    }
}
