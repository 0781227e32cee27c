// Stand-in for System.EnterpriseServices.Internal.Publish, whose GAC calls Mono leaves
// unimplemented. It keeps a copy of the assembly in a folder of its own laid out like a GAC,
// beside this assembly: assembly/GAC_MSIL/<name>/<version>__<public key token>/<file>. Mono's own
// GAC is not touched.
using System.IO;
using System.Linq;
using System.Reflection;

namespace System.EnterpriseServices.Internal
{
    public class Publish
    {
        private static string GacFolder
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(Publish).Assembly.Location), "assembly", "GAC_MSIL"); }
        }

        private static string AssemblyFolder(string assemblyPath)
        {
            AssemblyName name = AssemblyName.GetAssemblyName(assemblyPath);
            string token = string.Concat(name.GetPublicKeyToken().Select(b => b.ToString("x2")));
            return Path.Combine(GacFolder, name.Name, name.Version + "__" + token);
        }

        public void GacInstall(string assemblyPath)
        {
            assemblyPath = assemblyPath.Replace('\\', '/');
            string folder = AssemblyFolder(assemblyPath);
            Directory.CreateDirectory(folder);
            File.Copy(assemblyPath, Path.Combine(folder, Path.GetFileName(assemblyPath)), true);
        }

        public void GacRemove(string assemblyPath)
        {
            string folder = AssemblyFolder(assemblyPath.Replace('\\', '/'));
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }
    }
}
