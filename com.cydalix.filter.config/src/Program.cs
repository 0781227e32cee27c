/*
 * Installs or removes an ASP.NET filter assembly for one web site. With -u it takes the filter DLL
 * out of the GAC and the site's Bin folder, restores the login page and strips the filter's
 * entries from web.config. Otherwise it shows ConfigForm, and if the logon page is to change or -i
 * was given, it copies and registers the DLL, adds module and handler entries to web.config and
 * customises the login page. The web root is kept in the user setting WebFolder, which is taken
 * from the command line or the form and saved back. The steps add failures to one shared error
 * list, which is shown in a single message box at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.EnterpriseServices.Internal;
using System.Security;
using com.cydalix.filter.config.Properties;

namespace com.cydalix.filter.config
{
    static class Program
    {
        /// <summary>
        /// Folder under the web root that receives the filter DLL; the trailing backslash lets a
        /// file name be appended directly, so "C:\inetpub\wwwroot\" gives
        /// "C:\inetpub\wwwroot\Bin\".
        /// </summary>
        const string BIN_FOLDER=@"Bin\";
        const string FILTER_DLL="PINsafeASPNetFilter.dll";
        /// <summary>
        /// Used as the path attribute of the added handler entry, so GET requests to this path are
        /// mapped to the handler type.
        /// </summary>
        const string SWIVEL_URL="swivel/";
        /// <summary>
        /// Starts with a backslash because it is appended straight to the web folder path to name
        /// the site's config file.
        /// </summary>
        const string WEB_CONFIG=@"\web.config";

        /// <summary>
        /// Value of the name attribute that marks the module entry; adding checks it to avoid a
        /// second entry, and undo removes the entry carrying it.
        /// </summary>
        const string PINSAFE_FILTER_NAME="PINsafeFilter";
        /// <summary>
        /// Begins with a comma and space so it can be appended to a full type name, forming the
        /// assembly-qualified type written into each entry's type attribute.
        /// </summary>
        const string PINSAFE_STRONG_NAME=", PINsafeASPNetFilter, Version=1.2.1.15, Culture=Neutral, PublicKeyToken=ac3acc67555c2ea8";
        const string PINSAFE_FILTER_STRONG_NAME="com.cydalix.filter.PINsafeHttpModule"+PINSAFE_STRONG_NAME;
        const string PINSAFE_HANDLER_NAME="SwivelHandler";
        const string PINSAFE_HANDLER_STRONG_NAME="com.cydalix.filter.PINsafeClientHandler"+PINSAFE_STRONG_NAME;

        /// <summary>
        /// A handler entry whose name equals this value is the anchor the new handler is inserted
        /// before; without it the new handler goes after the last entry.
        /// </summary>
        const string CHECK_HANDLER="PassiveProtocolHandler";


        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // get the web root folder saved from before
            string webFolder=Settings.Default.WebFolder;

            // process arguments
            bool bUndo=false;
            bool bIntegrate=false;
            if (args.Length>0)
            {
                // With -i the folder comes from the second argument; otherwise the first argument
                // itself is tested as a folder, so with -u arg keeps the flag text and any further
                // argument is ignored.
                string arg=args[0];

                if (string.Compare(arg,"-u",StringComparison.OrdinalIgnoreCase)==0)
                {
                    bUndo=true;
                }
                else if (string.Compare(arg,"-i",StringComparison.OrdinalIgnoreCase)==0)
                {
                    bIntegrate=true;
                    if (args.Length>1)
                        arg=args[1];
                }

                // Only an existing folder replaces the saved one; a path that does not exist is
                // ignored and the earlier setting stays in use.
                if (Directory.Exists(arg))
                {
                    // append '\' if required and store
                    if (!arg.EndsWith(@"\"))
                        arg+=@"\";
                    // The comparison happens after the backslash is added and ignores case, so
                    // "C:\Web" against a saved "c:\web\" counts as equal and nothing is saved.
                    if (string.Compare(webFolder,arg,StringComparison.OrdinalIgnoreCase)!=0)
                    {
                        // store folder
                        Settings.Default.WebFolder=arg;
                        webFolder=arg;
                        Settings.Default.Save();
                    }
                }
            }

            // Shared by every step below; messages are collected rather than thrown and shown
            // together once.
            List<string> errors=new List<string>();

            // Undo runs without showing the form and returns straight away.
            if (bUndo)
            {
                //// undo from web.config as well as restoring login.aspx or login.html
                bool bSucceed=RemoveFiles(webFolder);

                ConfigForm.RemoveShare();

                // The non-short-circuit & makes every undo step run even after an earlier one
                // failed.
                bSucceed=bSucceed & CustomisePage.RestoreLoginPage(webFolder, errors);

                bSucceed=bSucceed & UndoWebConfig(webFolder+WEB_CONFIG, errors);

                if (errors.Count>0)
                    ShowErrors(errors);

                // RemoveFiles and UndoWebConfig return true on every path, so this exit code is
                // decided by RestoreLoginPage: 1 if it succeeded, otherwise 0.
                if (bSucceed)
                    return 1;
                else
                    return 0;
            }

            // Visual styles and the text rendering default must be set before the first window is
            // created, which is why they precede constructing ConfigForm.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // show the form
            ConfigForm form=new ConfigForm();
            form.WebFolder=webFolder;
            form.AppLocation=webFolder;
            // Blocks until the form closes; the values read below are whatever the form holds at
            // that point.
            Application.Run(form);

            // save the web root
            webFolder=form.WebFolder;
            // append '\' if required and store
            if (!webFolder.EndsWith(@"\"))
                webFolder+=@"\";
            // The folder from the form is saved on every normal run, even when no integration
            // follows.
            Settings.Default.WebFolder=webFolder;
            Settings.Default.Save();

            // -i forces integration even when the form did not ask to change the logon page; each
            // step runs even if an earlier one failed, since failures only add to errors.
            if (form.ChangeLogonPage || bIntegrate)
            {
                // copy the filter dll to bin folder of web root
                CopyFiles(webFolder, errors);

                // amend web.config
                AmendWebConfig(webFolder+WEB_CONFIG, errors);

                // copy login.aspx
                CustomisePage.ModifyLoginPage(webFolder, form.Settings, errors);
            }

            if (errors.Count>0)
                ShowErrors(errors);

            if (form.SaveRequired)
            {
                form.SaveSettings();
            }

            // The normal path returns 0 whatever errors were recorded.
            return 0;
        }

        /// <summary>
        /// Reverses AmendWebConfig: removes the first module and first handler add entry with the
        /// filter's names, plus the appSettings block between the start and end marker comments.
        /// The file is rewritten only if something was removed; every failure is recorded in errors
        /// and the method still returns true.
        /// </summary>
        static bool UndoWebConfig(string configFile, List<string> errors)
        {
            if (!File.Exists(configFile))
            {
                errors.Add(string.Format("Config file \"{0}\" does not exist", configFile));
                return true;
            }

            XmlDocument doc=new XmlDocument();
            // Whitespace is preserved so the rest of the file keeps its layout when written back.
            doc.PreserveWhitespace=true;
            // With no resolver, external DTDs and entities referenced by the file are not fetched
            // while loading.
            doc.XmlResolver=null;

            using (StreamReader streamReader=new StreamReader(configFile))
            {
                try
                {
                    // The whole text is read first and parsed from memory; any read or parse error
                    // becomes this one message.
                    doc.LoadXml(streamReader.ReadToEnd());
                }
                catch (Exception)
                {
                    errors.Add("Error reading config file or not a valid XML file");
                    return true;
                }
            }

            XmlElement configuration=doc.DocumentElement;
            if (configuration==null)
            {
                errors.Add("Config file is empty");
                return true;
            }

            // A missing system.webServer section is added only in memory and reaches disk only if
            // some entry below is removed.
            XmlElement webServer=configuration["system.webServer"];
            if (webServer==null)
            {
                webServer=doc.CreateElement("system.webServer");
                configuration.AppendChild(webServer);
            }

            bool bWrite=false;

            XmlElement modules=webServer["modules"];
            if (modules!=null)
            {
                // find a node with attribute name equal to PINSAFE_FILTER_NAME
                XmlNodeList nl=modules.GetElementsByTagName("add");
                // The name must match exactly, case included, and only the first match is removed,
                // so a duplicate entry would stay.
                XmlElement elem=nl.Cast<XmlElement>().FirstOrDefault(module => (PINSAFE_FILTER_NAME.Equals(module.GetAttribute("name"))));
                if (elem!=null)
                {
                    modules.RemoveChild(elem);
                    bWrite=true;
                }
            }

            XmlElement handlers=webServer["handlers"];
            if (handlers!=null)
            {
                // find a node with attribute name equal to PINSAFE_HANDLER_NAME
                XmlNodeList nl=handlers.GetElementsByTagName("add");
                XmlElement elem=nl.Cast<XmlElement>().FirstOrDefault(handler => (PINSAFE_HANDLER_NAME.Equals(handler.GetAttribute("name"))));
                if (elem!=null)
                {
                    handlers.RemoveChild(elem);
                    bWrite=true;
                }
            }

            XmlElement appSettings=configuration["appSettings"];
            if (appSettings!=null)
            {
                // find the comment preceeding swivel settings in appsettings section
                XmlNodeList nl=appSettings.ChildNodes;
                XmlComment comment1=null;
                XmlComment comment2=null;
                // Comments are scanned in order: the first containing the start marker opens the
                // block and the next one after it containing the end marker closes it; an end
                // marker seen before any start is ignored.
                foreach (XmlComment childNode in nl.OfType<XmlComment>())
                {
                    if (comment1==null)
                    {
                        if (childNode.InnerText.Contains(PINsafeSettings.PINSAFE_START_COMMENT))
                            comment1=childNode;
                    }
                    else
                    {
                        // had start comment already look for      end comment
                        if (childNode.InnerText.Contains(PINsafeSettings.PINSAFE_END_COMMENT))
                        {
                            comment2=childNode;
                            break;
                        }
                    }
                }

                // remove nodes between comments and comments themselves
                if (comment2!=null)
                {
                    XmlNode child=comment1;
                    while ((child!=null) && (child!=comment2))
                    {
                        // NextSibling is read before each removal because a removed node no longer
                        // has siblings; the walk removes the start comment and every node up to
                        // the end comment, whitespace included.
                        XmlNode tmpChild=child;
                        child=child.NextSibling;
                        appSettings.RemoveChild(tmpChild);
                    }
                    appSettings.RemoveChild(comment2);
                    bWrite=true;
                }
            }

            // An untouched config is never rewritten, so it keeps its original bytes.
            if (bWrite)
            {
                // write to config file
                using (StreamWriter streamWriter = new StreamWriter(configFile))
                {
                    XmlWriterSettings xmlWriterSettings = new XmlWriterSettings { Indent = true, IndentChars = "\t" };
                    using (XmlWriter writer = XmlWriter.Create(streamWriter, xmlWriterSettings))
                    {
                        try
                        {
                            doc.Save(writer);
                        }
                        catch (Exception)
                        {
                            errors.Add(string.Format("Failed to save web.config file \"{0}\"", configFile));
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Removes the filter DLL from the GAC and then from the site's Bin folder; it returns true
        /// on every path, including a missing folder or a failed delete.
        /// </summary>
        static bool RemoveFiles(string location)
        {
            // check for existance of location
            if (!Directory.Exists(location))
                // do not report error
                return true;

            string filterDir=location+BIN_FOLDER;

            // remove file from GAC
            UninstallGac(filterDir);

            try
            {
                // File.Delete does not fail on a missing file, and other IO and access errors are
                // ignored.
                File.Delete(filterDir+FILTER_DLL);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }

            // do not report error if failed to delete filter dll

            return true;
        }

        /// <summary>
        /// Joins all messages into one box, each on its own line; for ["A","B"] the text is the
        /// heading, an empty line, then A and B.
        /// </summary>
        static void ShowErrors(IEnumerable<string> errors)
        {
            StringBuilder sb=new StringBuilder("The following errors occurred:\n");
            foreach (string e in errors)
            {
                sb.Append("\n");
                sb.Append(e);
            }
            MessageBox.Show(sb.ToString(), Properties.Resources.Errors, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// sourceDir and destDir must end with a separator, since file names are appended directly.
        /// A missing source folder or file is reported and stops the copy; an existing target with
        /// identical bytes is kept, and any other is overwritten.
        /// </summary>
        static void CopyFile(string sourceDir, string destDir, string filename, List<string> errors)
        {
            if (!Directory.Exists(sourceDir))
            {
                errors.Add(string.Format("Directory \"{0}\" does not exist", sourceDir));
                return;
            }

            string source=sourceDir+filename;

            // check the source file exists
            if (!File.Exists(source))
            {
                errors.Add(string.Format("File \"{0}\" does not exist", source));
                return;
            }

            // create target folder
            if (!Directory.Exists(destDir))
                Directory.CreateDirectory(destDir);

            // check if file already exists in bin folder
            string dest=destDir+filename;
            // An identical dll is left in place; any other copy is replaced.
            if (File.Exists(dest) && File.ReadAllBytes(dest).SequenceEqual(File.ReadAllBytes(source)))
                return;

            try
            {
                File.Copy(source, dest, true);
            }
            catch (Exception)
            {
                errors.Add(string.Format("Failed to copy \"{0}\" to \"{1}\"", source, dest));
            }
        }

        /// <summary>
        /// Copies the DLL from the folder of the running executable into the web root's Bin folder,
        /// then registers the Bin copy in the GAC.
        /// </summary>
        static void CopyFiles(string location, List<string> errors)
        {
            // work out where the current running dir is
            string runningDir=Application.ExecutablePath;
            // Keep the trailing separator. For example, C:\Tools\FilterConfig.exe becomes C:\Tools\.
            runningDir=runningDir.Substring(0,runningDir.LastIndexOf(Path.DirectorySeparatorChar)+1);

            // create bin folder
            string filterDir=location+BIN_FOLDER;
            if (!Directory.Exists(filterDir))
                Directory.CreateDirectory(filterDir);

            // copy file if in right place
            CopyFile(runningDir, filterDir, FILTER_DLL, errors);

            // always attempt to add in GAC: XP likes to remove files from GAC outside assembly cache folder!?
            InstallGac(filterDir, errors);
        }

        /// <summary>
        /// Adds the module and handler entries only when no add entry with the same name exists, so
        /// running twice leaves one of each. Unlike undo, it always rewrites the file once it has
        /// loaded.
        /// </summary>
        static void AmendWebConfig(string fileLoc, List<string> errors)
        {
            if (!File.Exists(fileLoc))
            {
                errors.Add(string.Format("Config file \"{0}\" does not exist", fileLoc));
                return;
            }

            XmlDocument doc=new XmlDocument();
            doc.PreserveWhitespace=true;
            doc.XmlResolver=null;

            using (StreamReader streamReader=new StreamReader(fileLoc))
            {
                try
                {
                    doc.LoadXml(streamReader.ReadToEnd());
                }
                catch (Exception)
                {
                    errors.Add("Error reading config file or not a valid XML file");
                    return;
                }
            }

            XmlElement configuration=doc.DocumentElement;
            if (configuration==null)
            {
                errors.Add("Config file is empty");
                return;
            }

            // ensure a system webserver element exists
            XmlElement webServer=configuration["system.webServer"];
            if (webServer==null)
            {
                webServer=doc.CreateElement("system.webServer");
                configuration.AppendChild(webServer);
            }

            // ensure a system webserver handlers and modules element exist
            // create modules if required
            XmlElement modules=webServer["modules"];
            if (modules==null)
            {
                modules=doc.CreateElement("modules");
                webServer.AppendChild(modules);
            }

            // does element exist?
            XmlNodeList nl=modules.GetElementsByTagName("add");
            // Presence is decided by name alone; an existing entry with a different type string is
            // left as it is.
            bool bFound=nl.Cast<XmlElement>().Any(addElem => PINSAFE_FILTER_NAME.Equals(addElem.GetAttribute("name")));

            // does not exist already, add in
            if (!bFound)
            {
                XmlElement newNode=doc.CreateElement("add");
                newNode.SetAttribute("name", PINSAFE_FILTER_NAME);
                newNode.SetAttribute("type", PINSAFE_FILTER_STRONG_NAME);

                // Whatever node precedes the last add entry is cloned and placed after that entry,
                // followed by the new one; with whitespace preserved this can be the indentation
                // text, so the new entry follows the same layout.
                if (nl.Count>0)
                {
                    // insert 2nd from last, copy export node
                    XmlNode lastNode=nl[nl.Count-1];
                    XmlNode exportNode=lastNode.PreviousSibling;

                    // When nothing precedes the last entry, the new one is simply appended.
                    if (exportNode!=null)
                    {
                        XmlNode copyNode=exportNode.CloneNode(true);
                        modules.InsertAfter(copyNode, lastNode);
                        modules.InsertAfter(newNode, copyNode);
                    }
                    else
                    {
                        // there is no export node at the end?
                        modules.AppendChild(newNode);
                    }
                }
                else
                {
                    // no use lets just stick it on the end
                    modules.AppendChild(newNode);
                }
            }

            // create handlers if required
            XmlElement handlers=webServer["handlers"];
            if (handlers==null)
            {
                handlers=doc.CreateElement("handlers");
                webServer.AppendChild(handlers);
            }

            // does element exist?
            nl=handlers.GetElementsByTagName("add");
            bFound=nl.Cast<XmlElement>().Any(addElem => PINSAFE_HANDLER_NAME.Equals(addElem.GetAttribute("name")));

            // does not exist already, add in
            if (!bFound)
            {
                XmlElement newNode=doc.CreateElement("add");
                newNode.SetAttribute("name", PINSAFE_HANDLER_NAME);
                newNode.SetAttribute("path", SWIVEL_URL);
                newNode.SetAttribute("verb", "GET");
                newNode.SetAttribute("type", PINSAFE_HANDLER_STRONG_NAME);

                if (nl.Count>0)
                {
                    // Trace: with the anchor present and node P before it, "P, anchor" becomes
                    // "copy of P, new, P, anchor"; without the anchor, last entry L becomes "L,
                    // copy, new", where the copy repeats the node before L.
                    bool bInsertBefore=true;
                    // look for check node
                    XmlNode checkNode=nl.Cast<XmlNode>().FirstOrDefault(handlerNode => (handlerNode is XmlElement) && (handlerNode.Attributes!=null) && ((XmlElement)handlerNode).HasAttribute("name") && CHECK_HANDLER.Equals(handlerNode.Attributes["name"].Value));
                    if (checkNode==null)
                    {
                        checkNode=nl[nl.Count-1];
                        bInsertBefore=false;
                    }

                    // insert wherever, copy the trace node
                    XmlNode exportNode=checkNode.PreviousSibling;

                    if (exportNode!=null)
                    {
                        XmlNode copyNode=exportNode.CloneNode(true);
                        if (bInsertBefore)
                        {
                            handlers.InsertBefore(newNode, exportNode);
                            handlers.InsertBefore(copyNode, newNode);
                        }
                        else
                        {
                            handlers.InsertAfter(copyNode, checkNode);
                            handlers.InsertAfter(newNode, copyNode);
                        }
                    }
                    else
                    {
                        // When nothing precedes the chosen node, the new entry goes directly
                        // before the anchor or directly after the last entry.
                        if (bInsertBefore)
                            handlers.InsertBefore(newNode, checkNode);
                        else
                            handlers.InsertAfter(newNode, checkNode);
                    }
                }
                else
                {
                    // no handlers all ready! just stick it on the end
                    handlers.AppendChild(newNode);
                }
            }

            // write to config file
            using (StreamWriter streamWriter=new StreamWriter(fileLoc))
            {
                // Saving re-indents the whole document with tabs.
                XmlWriterSettings xmlWriterSettings=new XmlWriterSettings { Indent = true, IndentChars = "\t" };
                using (XmlWriter writer=XmlWriter.Create(streamWriter, xmlWriterSettings))
                {
                    try
                    {
                        doc.Save(writer);
                    }
                    catch (Exception)
                    {
                        errors.Add(string.Format("Failed to save web.config file \"{0}\"", fileLoc));
                    }
                }
            }
        }

        /// <summary>
        /// Appends the DLL name to the folder, adding a backslash if absent, and registers that
        /// file through Publish.GacInstall. An empty folder does nothing; only a SecurityException
        /// becomes an error message, and any other exception reaches the caller.
        /// </summary>
        static void InstallGac(string location, List<string> errors)
        {
            if (string.IsNullOrEmpty(location))
                return;

            if (!location.EndsWith(@"\"))
                location+=@"\";

            try
            {
                Publish pub=new Publish();
                string filename=location+FILTER_DLL;
                pub.GacInstall(filename);
            }
            catch (SecurityException)
            {
                errors.Add("Unable to register Filter DLL in GAC");
            }
        }

        /// <summary>
        /// Builds the path the same way as InstallGac, but skips removal when the file is missing
        /// and swallows a SecurityException without recording an error.
        /// </summary>
        static void UninstallGac(string location)
        {
            if (string.IsNullOrEmpty(location))
                return;

            if (!location.EndsWith(@"\"))
                location+=@"\";

            try
            {
                Publish pub=new Publish();
                string filename=location+FILTER_DLL;
                if (File.Exists(filename))
                    pub.GacRemove(filename);
            }
            catch (SecurityException)
            {
                // do not report errors trying to remove
            }
        }
    }
}
