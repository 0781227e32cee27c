// Stand-in for the WMI classes of System.Management that the configuration tool calls, for the
// Win32_Share class only: Mono has no WMI. A share named N of the folder P is a link
// /<machine name>/N -> P, which is where \\<machine name>\N\ leads under MONO_IOMAP=all.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string name]
        {
            // A name that was never set gives null in this stub, unlike System.Management, whose
            // indexer throws a ManagementException for a property the object does not have.
            get { object value; return values.TryGetValue(name, out value) ? value : null; }
            set { values[name] = value; }
        }

        public PropertyDataCollection Properties
        {
            get { return new PropertyDataCollection(this); }
        }
    }

    public class PropertyDataCollection
    {
        private readonly ManagementBaseObject owner;

        internal PropertyDataCollection(ManagementBaseObject owner)
        {
            this.owner = owner;
        }

        public PropertyData this[string name]
        {
            get { return new PropertyData(owner[name]); }
        }
    }

    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }

    public class SelectQuery
    {
        public SelectQuery(string className, string condition)
        {
            Condition = condition;
        }

        public string Condition { get; private set; }
    }

    internal static class Shares
    {
        // Win32_Share.Create's return values
        internal const uint Success = 0, AccessDenied = 2, DuplicateShare = 22;

        internal static string Folder
        {
            get { return "/" + Environment.MachineName; }
        }

        [DllImport("libc", SetLastError = true)]
        internal static extern int symlink(string target, string link);

        [DllImport("libc", SetLastError = true)]
        internal static extern int unlink(string path);
    }

    public class ManagementObject : ManagementBaseObject
    {
        private readonly string link;

        internal ManagementObject(string link)
        {
            this.link = link;
        }

        public void Delete()
        {
            if (Shares.unlink(link) != 0)
                throw new IOException("Share " + link + " could not be removed");
        }
    }

    public class ManagementClass
    {
        /// <summary>
        /// The class name is ignored and every instance acts on the shares under Shares.Folder,
        /// unlike System.Management, which binds to the named WMI class.
        /// </summary>
        public ManagementClass(string className)
        {
        }

        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            return new ManagementBaseObject();
        }

        /// <summary>Only Create: it links the share to its folder and answers its ReturnValue.</summary>
        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, object options)
        {
            string link = Path.Combine(Shares.Folder, (string)inParameters["Name"]);
            string target = ((string)inParameters["Path"]).Replace('\\', '/');
            uint result;
            if (Directory.Exists(link) || File.Exists(link))
                result = Shares.DuplicateShare;
            else
            {
                Directory.CreateDirectory(Shares.Folder);
                result = Shares.symlink(target, link) == 0 ? Shares.Success : Shares.AccessDenied;
            }
            var outParameters = new ManagementBaseObject();
            outParameters["ReturnValue"] = result;
            return outParameters;
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly SelectQuery query;

        public ManagementObjectSearcher(SelectQuery query)
        {
            this.query = query;
        }

        /// <summary>The shares whose name fits a condition of the form Name='...'.</summary>
        public ManagementObjectCollection Get()
        {
            // Only a condition of exactly the form Name='...' filters, and it compares
            // case-insensitively; any other condition matches every share, where WMI would
            // evaluate it as WQL.
            Match name = Regex.Match(query.Condition, "^Name='([^']*)'$");
            IEnumerable<string> links = Directory.Exists(Shares.Folder)
                ? Directory.GetFileSystemEntries(Shares.Folder)
                : new string[0];
            return new ManagementObjectCollection(links
                .Where(link => !name.Success || string.Equals(Path.GetFileName(link), name.Groups[1].Value, StringComparison.OrdinalIgnoreCase))
                .Select(link => new ManagementObject(link)).ToList());
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public int Count
        {
            get { return objects.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }
}
