/*
 * Rewrites an ASP.NET forms sign-in page so that it carries a one-time code field, optional image
 * and message buttons and supporting JavaScript, and can put the unmodified page back.
 * ModifyLoginPage reads the page, or its .sav backup when one exists, and rebuilds it in a
 * StringBuilder. It copies the page segment by segment and inserts marked blocks at anchor strings
 * found in document order. It writes only when something was inserted, and the first write moves
 * the page aside as the backup. RestoreLoginPage later moves that backup back over the modified
 * page. Both methods report missing files and unmatched anchors by adding messages to the caller's
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace com.cydalix.filter.config
{
    /// <summary>
    /// Holds static helpers only; location must be a folder path with no trailing separator,
    /// because both file names below begin with a backslash.
    /// </summary>
    internal class CustomisePage
    {
        // Markers for any modifications that PINsafe has made.
        private const string PINSAFE_CUSTOM_START = "<!-- PINsafe customisation start -->";
        /// <summary>
        /// The end marker carries its own trailing blank line, so text copied after an inserted
        /// block starts on a fresh line.
        /// </summary>
        private const string PINSAFE_CUSTOM_END = "<!-- PINsafe customisation end -->\n\n";

        // The file name of the original login page.
        private const string LOGIN_PAGE = "\\FormsSignIn.aspx";
        // The file name of the login page backup.
        private const string BACKUP_LOGIN_PAGE = "\\FormsSignIn.aspx.sav";

        // Pages to which the login page will post data.
        private const string SWIVEL_URL = "./swivel/";
        /// <summary>
        /// These URLs end with username= so the generated script can append the typed user name
        /// directly.
        /// </summary>
        private const string SCIMAGE_URL = "./swivel/?type=image&username=";
        private const string EXISTS_URL = "./swivel/?type=exists&username=";
        private const string DCMESSAGE_URL = "./swivel/?type=message&username=";

        /// <summary>
        /// Returns false only when neither the page nor its backup exists; a missing backup with
        /// the page present is noted in errors but still counts as success, and the page is left as
        /// it is.
        /// </summary>
        public static bool RestoreLoginPage(string location, List<string> errors)
        {
            string loginPage = location + LOGIN_PAGE;
            string backupPage = location + BACKUP_LOGIN_PAGE;
            if (File.Exists(backupPage))
            {
                if (File.Exists(loginPage))
                {
                    // File.Move does not overwrite an existing file, so the modified page must be
                    // deleted before the backup can take its name.
                    File.Delete(loginPage);
                }
                else
                {
                    // The login page should exist.  Make a note of this in errors.
                    errors.Add(string.Format("File \"{0}\" does not exist. Backup file has been restored.", loginPage));
                }
                // Moving rather than copying removes the backup, so a later ModifyLoginPage reads
                // the restored page and makes a fresh backup.
                File.Move(backupPage, loginPage);
            }
            else
            {
                if (!File.Exists(loginPage))
                {
                    errors.Add(string.Format("Neither \"{0}\" nor its backup exist. Cannot be restored", loginPage));
                    return false;
                }
                errors.Add(string.Format("Backup file \"{0}\" does not exist. Cannot be restored", backupPage));
            }
            return true;
        }

        /// <summary>
        /// Returns false only when neither the page nor its backup exists; a page whose anchors
        /// cannot be found is reported in errors, left unwritten, and still returns true.
        /// </summary>
        public static bool ModifyLoginPage(string location, PINsafeSettings settings, List<string> errors)
        {
            string loginPage = location + LOGIN_PAGE;
            string backupPage = location + BACKUP_LOGIN_PAGE;
            // When a backup exists the build starts from it rather than from the current page, so
            // settings changed between runs replace earlier insertions instead of adding to them.
            string readPage = (File.Exists(backupPage)) ? backupPage : loginPage;
            if (!File.Exists(readPage))
            {
                errors.Add(string.Format("Login page \"{0}\" does not exist.", loginPage));
                return false;
            }

            string login;
            StringBuilder text = null;
            using (StreamReader reader = new StreamReader(readPage))
            {
                login = reader.ReadToEnd();
            }
            bool modify = false;
            // <div class="Info">
            int pos = login.IndexOf("<div class=", StringComparison.Ordinal);
            // Everything before the first div class attribute is copied unchanged. From here on,
            // pos marks how much of login has been copied, and every later search starts at or
            // after pos so that segments are appended in document order. A match at index 0 is
            // treated as not found.
            if (pos > 0)
            {
                text = new StringBuilder(login.Substring(0, pos));

                int javascriptPos;
                if (settings.ShowTURing || settings.ShowMessage || settings.AllowNonPINsafeUsers)
                {
                    // Javascript.
                    javascriptPos = login.IndexOf(PINSAFE_CUSTOM_START, StringComparison.Ordinal);
                    // A start marker before the first div means a script block is already present;
                    // only when there is none is a new block appended, just ahead of the div.
                    if (javascriptPos < 0 || javascriptPos > pos)
                    {
                        InsertJavaScriptComplete(text, settings.UseridField, settings.AllowNonPINsafeUsers, settings.AutoShowTURing, settings.AutoSendMessage);
                        modify = true;
                    }
                }

                javascriptPos = login.IndexOf("ID=\"UsernameTextBox\"", pos, StringComparison.Ordinal);
                if (javascriptPos > 0)
                {
                    // 20 is the length of ID="UsernameTextBox", so javascriptPos now points just
                    // past its closing quote, which is where the handler attribute goes.
                    javascriptPos += 20;
                    // Only one handler is attached, chosen in this order: CheckUser when unknown
                    // users are allowed, then ShowTuring, then SendMessage.
                    if (settings.AllowNonPINsafeUsers)
                    {
                        int checkPos = login.IndexOf("onblur=\"CheckUser()\"", javascriptPos, StringComparison.Ordinal);
                        // IndexOf returns -1 when CheckUser is not attached anywhere later in the
                        // page, which is below javascriptPos and triggers the insert; any later
                        // occurrence suppresses it.
                        if (checkPos < javascriptPos)
                        {
                            // For example, <asp:TextBox ID="UsernameTextBox" runat="server" />
                            // becomes <asp:TextBox ID="UsernameTextBox" onblur="CheckUser()"
                            // runat="server" />.
                            text.Append(login, pos, javascriptPos - pos);
                            text.Append(" onblur=\"CheckUser()\"");
                            pos = javascriptPos;
                            modify = true;
                        }
                    }
                    else if (settings.ShowTURing && settings.AutoShowTURing)
                    {
                        // The handler counts as present only when it immediately follows the ID
                        // attribute; 22 is the length of the ShowTuring handler text, including
                        // its leading space.
                        if (string.CompareOrdinal(login.Substring(javascriptPos, 22), " onblur=\"ShowTuring()\"") != 0)
                        {
                            text.Append(login, pos, javascriptPos - pos);
                            text.Append(" onblur=\"ShowTuring()\"");
                            pos = javascriptPos;
                            modify = true;
                        }
                    }
                    else if (settings.ShowMessage && settings.AutoSendMessage)
                    {
                        // 23 is the length of the SendMessage handler text.
                        if (string.CompareOrdinal(login.Substring(javascriptPos, 23), " onblur=\"SendMessage()\"") != 0)
                        {
                            text.Append(login, pos, javascriptPos - pos);
                            text.Append(" onblur=\"SendMessage()\"");
                            pos = javascriptPos;
                            modify = true;
                        }
                    }
                }
                // TextMode="Password"
                javascriptPos = login.IndexOf("TextMode=\"Password\"", pos, StringComparison.Ordinal);
                if (javascriptPos > 0)
                {
                    // otcPos locates any marker after the password field; if that marker lies
                    // before the next <tr>, an OTC row is already there and nothing is inserted.
                    int otcPos = login.IndexOf(PINSAFE_CUSTOM_START, javascriptPos, StringComparison.Ordinal);
                    javascriptPos = login.IndexOf("<tr>", javascriptPos, StringComparison.Ordinal);
                    if (javascriptPos > 0)
                    {
                        if (otcPos < 0 || otcPos > javascriptPos)
                        {
                            // The OTC row goes in front of the first table row after the password
                            // field, so it becomes the next row of the sign-in table; its input
                            // name comes from settings.OTCField.
                            text.Append(login.Substring(pos, javascriptPos - pos));
                            // Add OTC arrangement
                            text.Append(PINSAFE_CUSTOM_START);
                            text.Append("\r\n\t\t<!-- Insert the following table row to add a one-time code field -->\r\n        <tr id=\"OTCRow\"");
                            if (settings.AllowNonPINsafeUsers)
                            {
                                // Rows start hidden when unknown users are allowed; the generated
                                // setUserExists script shows them once the server confirms that
                                // the user exists.
                                text.Append(" style=\"display:none\"");
                            }
                            text.Append(">\r\n            <td>\r\n                <span class=\"Label\">OTC</span>\r\n            </td>\r\n            <td>\r\n                <input type=\"password\" ID=\"otc\" name=\"");
                            text.Append(settings.OTCField);
                            text.Append("\" />\r\n            </td>\r\n            <td>&nbsp;</td>\r\n        </tr>\r\n");
                            text.Append(PINSAFE_CUSTOM_END);
                            modify = true;
                            pos = javascriptPos;
                            // The TURing table is only attempted after a new OTC row has been
                            // added, so its marker check starts from the row's insertion point.
                            if (settings.ShowTURing || settings.ShowMessage)
                            {
                                otcPos = login.IndexOf(PINSAFE_CUSTOM_START, pos, StringComparison.Ordinal);
                                // The table is placed before the closing asp:Content tag of the
                                // block that holds the sign-in fields.
                                javascriptPos = login.IndexOf("</asp:Content>", pos, StringComparison.Ordinal);
                                if (javascriptPos > 0)
                                {
                                    if (otcPos < 0 || otcPos > javascriptPos)
                                    {
                                        text.Append(login.Substring(pos, javascriptPos - pos));
                                        // Add TURing arrangement
                                        text.Append(PINSAFE_CUSTOM_START);
                                        text.Append("\r\n\t<!-- Insert the following table to display the TURing image -->\r\n    <table width=\"300\" border=\"0\" cellpadding=\"0\" cellspacing=\"0\">\r\n      <tr id=\"TuringRow\"");
                                        if (settings.AllowNonPINsafeUsers)
                                        {
                                            text.Append(" style=\"display:none\"");
                                        }
                                        text.Append(">\r\n        <td width=\"300\" align=\"center\">\r\n          ");
                                        // With both options on, the two buttons share one hidden
                                        // image, which ShowTuring and SendMessage each point at
                                        // their own URL.
                                        if (settings.ShowTURing)
                                        {
                                            text.Append("<input type=\"button\" value=\"Show TURing\" onclick=\"ShowTuring();\" class=\"Resizable\" />");
                                        }
                                        if (settings.ShowMessage)
                                        {
                                            text.Append("<input type=\"button\" value=\"Send Message\" onclick=\"SendMessage();\" class=\"Resizable\" />");
                                        }
                                        text.Append("<br/>\r\n          <img id=\"imgTuring\" style=\"display:none\" />\r\n        </td>\r\n      </tr>\r\n    </table>\r\n");
                                        text.Append(PINSAFE_CUSTOM_END);
                                        pos = javascriptPos;
                                    }
                                }
                                else if (javascriptPos < 0)
                                {
                                    // A missing closing content tag discards every insertion,
                                    // including the script and OTC row already appended, because
                                    // clearing modify means nothing is written.
                                    errors.Add("Unable to modify sign-in page");
                                    modify = false;
                                }
                            }
                        }
                    }
                    else if (javascriptPos < 0)
                    {
                        errors.Add("Unable to modify sign-in page");
                        modify = false;
                    }
                }
                else
                {
                    errors.Add("Unable to modify sign-in page");
                    modify = false;
                }

                if (modify)
                {
                    // The remainder after the last insertion point completes the page; without it
                    // the output would end at the last anchor.
                    text.Append(login.Substring(pos));
                }
            }
            else
            {
                errors.Add("Unable to modify sign-in page");
            }

            // Returning true with nothing written covers both a page that is already customised
            // and one whose anchors did not match, so callers must check errors to tell the two
            // apart.
            if (!modify)
            {
                return true;
            }

            // The page is moved aside as the backup only the first time; after that the backup
            // stays untouched and the login page is simply overwritten.
            if (!File.Exists(backupPage))
            {
                File.Move(loginPage, backupPage);
            }

            using (StreamWriter writer = new StreamWriter(loginPage))
            {
                writer.Write(text);
            }
            return true;
        }

        /// <summary>
        /// Wraps the generated functions in a script element between the markers, so that the
        /// marker search in ModifyLoginPage finds this block on a later run.
        /// </summary>
        private static void InsertJavaScriptComplete(StringBuilder text, string usernameField, bool allowUnknownUsers, bool autoDisplayTURing, bool autoSendMessage)
        {
            text.Append(PINSAFE_CUSTOM_START);
            text.Append("\r\n<script language=\"JavaScript\">\r\n");
            InsertJavaScript(text, usernameField, allowUnknownUsers, autoDisplayTURing, autoSendMessage);
            text.Append("\r\n</script>\r\n");
            text.Append(PINSAFE_CUSTOM_END);
        }

        /// <summary>
        /// Always emits GetUsername, ShowTuring and SendMessage, but emits the request helpers and
        /// CheckUser only when unknown users are allowed, since only the CheckUser onblur handler
        /// needs them. The user name field id is written into the script text as given.
        /// </summary>
        private static void InsertJavaScript(StringBuilder text, string usernameField, bool allowUnknownUsers, bool autoDisplayTURing, bool autoSendMessage)
        {
            text.Append("\r\n\r\nfunction GetUsername() {\r\n    username = document.getElementById(\"");
            text.Append(usernameField);
            text.Append("\");\r\n    if ((username != null) && (username.value != \"\")) {\r\n\t\treturn username.value;\r\n    }\r\n\treturn \"\";\r\n}\r\n\r\nfunction ShowTuring() {\r\n    // Change the following line depending on the name of the username field.\r\n    var usernameField = document.getElementById(\"");
            text.Append(usernameField);
            text.Append("\");\r\n    var imgTuring = document.getElementById(\"imgTuring\");\r\n    if (usernameField && usernameField.value && imgTuring) {\r\n        imgTuring.style.display = \"\";\r\n        imgTuring.src = \"");
            // A random number is appended to each image URL, so successive requests for the same
            // user differ and the browser fetches a new image.
            text.Append(SCIMAGE_URL);
            text.Append("\" + usernameField.value + \"&random=\" + Math.round(Math.random() * 10000);\r\n    }\r\n}\r\n\r\nfunction SendMessage() {\r\n    // Change the following line depending on the name of the username field.\r\n    var usernameField = document.getElementById(\"");
            text.Append(usernameField);
            text.Append("\");\r\n    var imgTuring = document.getElementById(\"imgTuring\");\r\n    if (usernameField && usernameField.value && imgTuring) {\r\n        imgTuring.style.display = \"\";\r\n        imgTuring.src = \"");
            text.Append(DCMESSAGE_URL);
            text.Append("\" + usernameField.value + \"&random=\" + Math.round(Math.random() * 10000);\r\n    }\r\n}\r\n");
            // Without unknown users, the OTC and TURing rows are never hidden, so no existence
            // check is needed.
            if (!allowUnknownUsers)
            {
                return;
            }
            // In the emitted script, a status 200 response whose body is exactly 1 means the user
            // exists; anything else, including a failed request, hides the OTC and TURing rows and
            // the StartSession button.
            text.Append("\r\nvar xmlHttp;\r\n\r\nvar XMLHttpFactories = [\r\n    function () {return new XMLHttpRequest()},\r\n    function () {return new ActiveXObject(\"Msxml3.XMLHTTP\")},\r\n    function () {return new ActiveXObject(\"Msxml2.XMLHTTP\")},\r\n    function () {return new ActiveXObject(\"Microsoft.XMLHTTP\")}\r\n];\r\n\r\nfunction createXMLHttpRequest() {\r\n    var xmlhttp = false;\r\n    for (var i=0;i<XMLHttpFactories.length;i++) {\r\n\t    try {\r\n\t\t    xmlhttp = XMLHttpFactories[i]();\r\n\t    }\r\n\t    catch (e) {\r\n\t\t    continue;\r\n\t    }\r\n\t    break;\r\n    }\r\n    return xmlhttp;\r\n}\r\n\r\nfunction onUserExists()\r\n{\r\n    if (xmlHttp.readyState != 4) return;\r\n    var exists = false;\r\n    if (xmlHttp.status == 200) {\r\n\t    var resultText = xmlHttp.responseText;\r\n\t    exists = (resultText == \"1\");\r\n    }\r\n    setUserExists(exists);\r\n}\r\n\r\nfunction setUserExists(exists)\r\n{\r\n    var rowOtc = document.getElementById(\"OTCRow\");\r\n    var rowTuring = document.getElementById(\"TuringRow\");\r\n    var btnRefresh = document.getElementById(\"StartSession\");\r\n    if (exists) {\r\n\t    if (rowOtc) {\r\n\t\t    rowOtc.style.display = \"\";\r\n\t    }\r\n\t    if (rowTuring) {\r\n\t\t    rowTuring.style.display = \"\";");
            // When both auto options are set, only ShowTuring is emitted, which matches the
            // handler precedence in ModifyLoginPage.
            if (autoDisplayTURing)
            {
                text.Append("\r\n\t\t    ShowTuring();");
            }
            else if (autoSendMessage)
            {
                text.Append("\r\n\t\t    SendMessage();");
            }
            // CheckUser sends an asynchronous GET to the exists URL; an empty user name skips the
            // request and hides the rows directly.
            text.Append("\r\n\t    }\r\n    } else {\r\n\t    if (rowOtc) {\r\n\t\t    rowOtc.style.display = \"none\";\r\n\t    }\r\n\t    if (rowTuring) {\r\n\t\t    rowTuring.style.display = \"none\";\r\n\t    }\r\n\t    if (btnRefresh) {\r\n\t        btnRefresh.style.display = \"none\";\r\n\t    }\r\n    }\r\n}\r\n\r\nvar fCheckUserExists;\r\n\r\nfunction CheckUser()\r\n{\r\n    var username = GetUsername();\r\n    if (username != \"\")\r\n    {\r\n\t    var pinsafeUrl = \"");
            text.Append(EXISTS_URL);
            text.Append("\" + username + \"&random=\" + Math.floor(Math.random()*100000);\r\n\t    xmlHttp = createXMLHttpRequest();\r\n\t    xmlHttp.onreadystatechange = onUserExists;\r\n\t    xmlHttp.open(\"GET\", pinsafeUrl, true);\r\n\t    xmlHttp.send(null);\r\n    } else {\r\n\t    setUserExists(false);\r\n    }\r\n}\r\n");
        }
    }
}
