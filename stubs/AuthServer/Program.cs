// Stand-in for the authentication server that the filter asks: no sign-in service is rebuilt
// here. It answers the AgentXML requests that PINsafeClient sends (existsbyattribute,
// sessionstart, login, changepin) from a small users file, and draws a plain image for the
// SCImage and DCMessage servlets. HTTP on a loopback port.
//   AuthServer.exe <port> <context> <agent secret> <users file>
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Web;
using System.Xml;

namespace AuthServer
{
    internal class User
    {
        public string Code;
        public string[] Warnings;
    }

    internal static class Program
    {
        private static readonly Dictionary<string, User> Users = new Dictionary<string, User>();
        private static readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
        private static string secret;

        private static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("usage: AuthServer.exe <port> <context> <agent secret> <users file>");
                return 2;
            }
            secret = args[2];
            foreach (string line in File.ReadAllLines(args[3]).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
            {
                string[] fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                Users[fields[0]] = new User { Code = fields[1], Warnings = fields.Skip(2).ToArray() };
            }

            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + args[0] + "/" + args[1] + "/");
            listener.Start();
            Console.WriteLine("Authentication stand-in on http://localhost:{0}/{1}/ with {2} users", args[0], args[1], Users.Count);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string servlet = request.Url.Segments.Last();
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            if (servlet == "AgentXML")
            {
                string xml = request.HttpMethod == "GET" ? request.QueryString["xml"] : body;
                Write(context.Response, "text/xml", Encoding.UTF8.GetBytes(AgentXml(xml)));
                return;
            }
            if (servlet != "SCImage" && servlet != "DCMessage")
            {
                context.Response.StatusCode = 404;
                return;
            }
            // The image parameters come in the query (GET) or as a form body (POST).
            var parameters = request.HttpMethod == "GET" ? request.QueryString : HttpUtility.ParseQueryString(body);
            string username;
            if (!Sessions.TryGetValue(parameters["sessionid"] ?? "", out username))
                username = parameters["username"];
            if (username == null || !Users.ContainsKey(username))
            {
                context.Response.StatusCode = 404;
                return;
            }
            Write(context.Response, "image/png", Draw((servlet == "SCImage" ? "TURing for " : "Message for ") + username));
        }

        private static void Write(HttpListenerResponse response, string contentType, byte[] data)
        {
            response.ContentType = contentType;
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
        }

        private static byte[] Draw(string text)
        {
            using (var image = new Bitmap(240, 40))
            using (Graphics graphics = Graphics.FromImage(image))
            using (var font = new Font(FontFamily.GenericSansSerif, 12))
            using (var stream = new MemoryStream())
            {
                graphics.Clear(Color.White);
                graphics.DrawString(text, font, Brushes.Black, 8, 10);
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>Answers one SASRequest with a SASResponse.</summary>
        private static string AgentXml(string xml)
        {
            var request = new XmlDocument { XmlResolver = null };
            request.LoadXml(xml.Substring(xml.IndexOf('<')));
            Func<string, string> field = name =>
            {
                XmlNode node = request.DocumentElement[name];
                return node == null ? null : node.InnerText;
            };

            string username = field("username") ?? "", error = null, sessionId = null;
            User user;
            Users.TryGetValue(username, out user);
            string[] warnings = new string[0];
            if (field("secret") != secret)
                error = "Agent secret does not match";
            else if (user == null)
                error = "User " + username + " not found";
            else
                switch (field("action"))
                {
                    case "existsbyattribute":
                        break;
                    case "sessionstart":
                        sessionId = Guid.NewGuid().ToString("N");
                        Sessions[sessionId] = username;
                        break;
                    case "login":
                        if (field("otc") != user.Code)
                            error = "One-time code is wrong";
                        else
                            warnings = user.Warnings;
                        break;
                    case "changepin":
                        if (field("otc") != user.Code)
                            error = "One-time code is wrong";
                        else
                            user.Code = field("newotc");
                        break;
                    default:
                        error = "Unknown action " + field("action");
                        break;
                }

            var response = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><SASResponse>");
            response.Append(error == null ? "<Result>PASS</Result>" : "<Result>FAIL</Result><Error>" + SecurityElement.Escape(error) + "</Error>");
            foreach (string warning in warnings)
                response.Append("<Warning>" + warning + "</Warning>");
            if (sessionId != null)
                response.Append("<SessionID>" + sessionId + "</SessionID>");
            return response.Append("</SASResponse>").ToString();
        }
    }
}
