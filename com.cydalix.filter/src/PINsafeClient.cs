/*
 * Talks to a remote authentication server over HTTP or HTTPS through an XML agent endpoint and two
 * image endpoints, and it issues and checks signed login cookies. Each action builds an XML
 * request carrying an action name, the adjusted username and the shared secret. SendRequest sends
 * it, and DoRequest parses the reply, storing the text in Response, warnings in Warnings and
 * failure text in Error. Image calls start a session when none is given and fall back to a 1x1
 * white image. A cookie is a 32-character hex MD5, then a 10-digit expiry in seconds since 1970,
 * then the username.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Xml;

namespace com.cydalix.filter
{
   // ReSharper disable UnusedMember.Global
   public class PINsafeClient
   {
      private const string METHOD_GET = "GET";
      private readonly PINsafeSettings settings;
      /// <summary>
      /// Holds the last parsed reply; StartSession reads SessionID from it right after DoRequest
      /// fills it.
      /// </summary>
      private XmlDocument responseDoc;

      public PINsafeClient()
      {
         settings = new PINsafeSettings();
         settings.LoadSettings();
      }

      public PINsafeClient(PINsafeSettings settings)
      {
         this.settings = settings;
      }

      private bool SSL
      {
         get { return settings.Ssl; }
      }

      private string Server
      {
         get { return settings.Server; }
      }

      private int Port
      {
         get { return settings.Port; }
      }

      private string Context
      {
         get { return settings.Context; }
      }

      private string Secret
      {
         get { return settings.Secret; }
      }

      private bool AcceptSelfSigned
      {
         get { return settings.AcceptSelfSigned; }
      }

      private string CookieSecret
      {
         get { return settings.CookieSecret; }
      }

      private bool AllowNonPINsafeUsers
      {
         get { return settings.AllowNonPINsafeUsers; }
      }

      public string Address
      {
         get
         {
            StringBuilder sb = new StringBuilder();
            sb.Append(SSL ? "https://" : "http://");
            sb.AppendFormat("{0}:{1}/{2}/AgentXML", Server, Port, Context);

            return sb.ToString();
         }
      }

      private string ImageAddress
      {
         get { return GetServletAddress("SCImage"); }
      }

      private string GetServletAddress(string servlet)
      {
         StringBuilder sb = new StringBuilder();
         sb.Append(SSL ? "https://" : "http://");
         sb.AppendFormat("{0}:{1}/{2}/{3}", Server, Port, Context, servlet);
         return sb.ToString();
      }

      private string MessageAddress
      {
         get { return GetServletAddress("DCMessage"); }
      }

      public string Error { get; private set; }
      public string[] Warnings { get; private set; }

      public string Response { get; private set; }

      /// <summary>
      /// Writes an XML declaration and a SASRequest root with one child element per entry, named by
      /// its key, in the configured client encoding. Closing the writer flushes it before the bytes
      /// are copied out.
      /// </summary>
      private byte[] CreateAgentXmlRequest(Dictionary<string, string> parameters)
      {
         byte[] ret;

         using (MemoryStream ms = new MemoryStream())
         {
            XmlTextWriter writer = new XmlTextWriter(ms, Encoding.GetEncoding(settings.ClientEncoding));
            writer.WriteStartDocument();
            writer.WriteStartElement("SASRequest");
            foreach (KeyValuePair<string, string> entry in parameters)
               writer.WriteElementString(entry.Key, entry.Value);
            writer.WriteEndElement();
            writer.Close();
            ret = ms.ToArray();
         }
         return ret;
      }

      /// <summary>
      /// Adds action, the domain-adjusted username (only when non-empty) and the shared secret to
      /// the given dictionary, overwriting any same-named keys the caller put there.
      /// </summary>
      private byte[] CreateAgentXmlRequest(string action, string username = null,
         Dictionary<string, string> parameters = null)
      {
         if (parameters == null)
            parameters = new Dictionary<string, string>();
         parameters["action"] = action;
         if (!string.IsNullOrEmpty(username))
         {
            username = AdjustUsername(username);
            parameters["username"] = username;
         }

         parameters["secret"] = Secret;
         return CreateAgentXmlRequest(parameters);
      }

      /// <summary>
      /// Returns whether the server passed the existsbyattribute action for this user.
      /// </summary>
      public bool UserExists(string username)
      {
         try
         {
            byte[] data = CreateAgentXmlRequest("existsbyattribute", username);
            return DoRequest(data);
         }
         catch (Exception ex)
         {
            Logger.DefaultLogger.LogDebug("Error checking user: " + ex.Message);
            Error = ex.Message;
            // A failed check is not an unknown user: the caller decides what an error means.
            throw;
         }
      }

      /// <summary>
      /// Returns the SessionID text from a passing reply. It returns an empty string on failure, on
      /// a reply without that element, or on any exception, whose message is kept in Error.
      /// </summary>
      public string StartSession(string username)
      {
         string sessionId;
         try
         {
            byte[] data = CreateAgentXmlRequest("sessionstart", username);
            if (DoRequest(data))
            {
               XmlNodeList sessionIdNodes = responseDoc.GetElementsByTagName("SessionID");
               sessionId = sessionIdNodes.Count > 0 ? sessionIdNodes[0].InnerText : "";
            }
            else
               sessionId = "";
         }
         catch (Exception ex)
         {
            Error = ex.Message;
            sessionId = "";
         }
         return sessionId;
      }

      /// <summary>
      /// Returns a cookie string on success and null otherwise. When AllowNonPINsafeUsers is set
      /// and the user is not found, no login is sent and a cookie is still issued. Error holds a
      /// message even on success, and an exception from the user check also gives null.
      /// </summary>
      public string Login(string username, string password, string OTC, DateTime expiryTime)
      {
         bool ret;
         try
         {
            bool available = true;
            if (AllowNonPINsafeUsers)
               available = UserExists(username);

            if (available)
            {
               Dictionary<string, string> parameters = new Dictionary<string, string>();
               parameters["password"] = password;
               parameters["otc"] = OTC;
               byte[] data = CreateAgentXmlRequest("login", username, parameters);
               ret = DoRequest(data);

               Error = ret ? "PINsafe login successful for " + username : "PINsafe login failed for " + username;
            }
            else
            {
               Error = "User " + username + " not known to PINsafe";
               ret = true;
            }
         }
         catch (Exception ex)
         {
            Error = ex.Message;
            ret = false;
         }

         return ret ? GetCookie(username, expiryTime) : null;
      }

      public string GetCookie(string username, DateTime expiryTime)
      {
         // Seconds are counted from expiryTime as given, with no time zone conversion. D10 pads
         // with zeros, so 86400 becomes 0000086400.
         TimeSpan ts = expiryTime.Subtract(new DateTime(1970, 1, 1));
         string expData = ((long)ts.TotalSeconds).ToString("D10");
         string timeAndUser = expData + AdjustUsername(username);
         // The layout is the hash (32 chars), then the expiry (10 digits), then the username; the
         // fixed offsets 32 and 42 elsewhere rely on it.
         return GetHashValue(timeAndUser) + timeAndUser;
      }

      /// <summary>
      /// Issues a fresh cookie only when the old one is valid and fewer than IdleTimeSecs minus 10
      /// seconds remain; otherwise it returns null. Example: with IdleTimeSecs 600, 595 s left is
      /// not below 590, so null; 500 s left yields a cookie that expires 600 s from now.
      /// </summary>
      public string UpdateCookie(string oldCookie)
      {
         if (CookieValid(oldCookie))
         {
            string expiryTime = oldCookie.Substring(32, 10);
            DateTime expTime = new DateTime(1970, 1, 1).AddSeconds(long.Parse(expiryTime));
            TimeSpan ts = expTime - DateTime.Now;

            if (ts.TotalSeconds < settings.IdleTimeSecs - 10)
            {
               // The stored username is already adjusted, and GetCookie adjusts it again.
               string username = oldCookie.Substring(42);
               DateTime newExpiryTime = DateTime.Now.AddSeconds(settings.IdleTimeSecs);
               return GetCookie(username, newExpiryTime);
            }
         }
         return null;
      }

      private string GetHashValue(string timeAndUser)
      {
         string hashData = CookieSecret + timeAndUser;
         // The hash input is the cookie secret followed by the expiry digits and the username, so
         // a changed expiry or name no longer matches.
         byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(hashData));
         StringBuilder sb = new StringBuilder();
         // X2 gives two uppercase hex digits per byte, 32 characters for the 16-byte hash.
         // CookieValid compares ordinally, so the case must match.
         foreach (byte b in hash)
            sb.Append(b.ToString("X2"));
         return sb.ToString();
      }

      public bool CookieValid(string cookieData)
      {
         // A length over 42 guarantees at least one username character after the hash and the
         // expiry.
         if (cookieData == null || cookieData.Length <= 42)
            return false;

         string expiryTime = cookieData.Substring(32, 10);
         long expTime;

         // Is the expiry time valid
         if (!long.TryParse(expiryTime, out expTime))
            return false;

         DateTime expDate = new DateTime(1970, 1, 1).AddSeconds(expTime);
         if (expDate < DateTime.Now)
            return false;

         string hash = cookieData.Substring(0, 32);
         string username = cookieData.Substring(42);
         // The hash is checked last, after the format and expiry checks have passed.
         return string.CompareOrdinal(hash, GetHashValue(expiryTime + username)) == 0;
      }

      /// <summary>
      /// Sends the current and new passwords and one-time codes under the changepin action. Any
      /// exception becomes false, with its message in Error.
      /// </summary>
      public bool ChangePin(string username, string password, string newPassword, string OTC, string newOTC)
      {
         bool ret;
         try
         {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["password"] = password;
            parameters["newpassword"] = newPassword;
            parameters["otc"] = OTC;
            parameters["newotc"] = newOTC;
            byte[] data = CreateAgentXmlRequest("changepin", username, parameters);
            ret = DoRequest(data);
         }
         catch (Exception ex)
         {
            Error = ex.Message;
            ret = false;
         }

         return ret;
      }

      /// <summary>
      /// SendRequest must leave XML in Response; it throws otherwise, and so does LoadXml on
      /// malformed text.
      /// </summary>
      private bool DoRequest(byte[] request)
      {
         SendRequest(request);

         // A null resolver stops the parser from fetching external DTDs or entities.
         responseDoc = new XmlDocument { XmlResolver = null };
         responseDoc.LoadXml(Response);

         bool ret;

         XmlNodeList resultNodes = responseDoc.GetElementsByTagName("Result");
         // Success requires exactly one Result element reading PASS. On failure, Warnings keeps
         // its previous value, and Error changes only if the reply has an Error element.
         if (resultNodes.Count == 1 && resultNodes[0].InnerText.Equals("PASS"))
         {
            ret = true;
            XmlNodeList warnings = responseDoc.GetElementsByTagName("Warning");
            Warnings = new string[warnings.Count];
            for (int i = 0; i < warnings.Count; i++)
               Warnings[i] = warnings[i].InnerText;
         }
         else
         {
            ret = false;
            XmlNodeList errorNodes = responseDoc.GetElementsByTagName("Error");

            if (errorNodes.Count > 0)
               Error = errorNodes[0].InnerText;
         }
         return ret;
      }

      private void SendRequest(byte[] request)
      {
         Response = "";
         try
         {
            // The method name decides the transport. For GET the XML bytes are URL-encoded into an
            // xml query parameter; otherwise they are sent as the body.
            bool isGet = string.Compare(METHOD_GET, settings.ClientMethod, true, CultureInfo.InvariantCulture) == 0;
            // Construct Url
            string requestUrl = Address;
            byte[] body;
            if (isGet)
            {
               requestUrl = requestUrl + @"?xml=" + HttpUtility.UrlEncode(request);
               body = null;
            }
            else
               body = request;

            string contentType;
            HttpStatusCode status;
            using (Stream stream = GetPinsafeResponse(requestUrl, body, settings.ClientMethod,
               settings.ClientAccept, out contentType, out status))
            {
               // A non-OK status or a missing stream raises an exception, which is logged and
               // rethrown below.
               if (status == HttpStatusCode.OK && stream != null)
               {
                  using (BufferedStream bs = new BufferedStream(stream))
                  {
                     using (StreamReader sr = new StreamReader(bs, Encoding.GetEncoding(settings.ClientEncoding)))
                     {
                        StringBuilder sb = new StringBuilder();
                        string temp;
                        // The first ReadToEnd returns everything; the second returns empty and
                        // ends the loop.
                        while (!string.IsNullOrEmpty(temp = sr.ReadToEnd()))
                           sb.Append(temp);

                        Response = sb.ToString();
                        Logger.DefaultLogger.LogDebug("Northwind response: {0}", Response);
                     }
                  }
               }
               else
                  throw new WebException("AgentXML request failed with HTTP status " + (int)status);
            }
         }
         catch (Exception ex)
         {
            Logger.DefaultLogger.LogError("Error sending AgentXML request: {0}\n{1}",
               ex.Message, ex.StackTrace);
            throw;
         }
      }

      /// <summary>
      /// Accepts a certificate when there are no errors or only chain errors. A name mismatch or a
      /// missing certificate still fails.
      /// </summary>
      private bool DummyCertificateValidator(object sender,
           X509Certificate certificate,
           X509Chain chain,
           SslPolicyErrors sslPolicyErrors
      )
      {
         return sslPolicyErrors == SslPolicyErrors.None ||
            sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors;
      }

      // A blank image is returned when the server does not have successful credentials
      // to validate or in case of connection or other failure to server
      private static Image BlankImage
      {
         get
         {
            Bitmap img = new Bitmap(1, 1);
            img.SetPixel(0, 0, Color.White);
            return img;
         }
      }

      /// <summary>
      /// With no session and no username, the blank image comes back at once. Otherwise a session
      /// is started if needed. If that start fails, the blank image is returned when
      /// ShowBlankImageForUnknownUser is set; if not, the image is requested by username. status
      /// carries the HTTP code, or 200 for a blank image.
      /// </summary>
      private Image GetImage(string sessionID, string username, string address, out int status)
      {
         username = AdjustUsername(username);
         if (string.IsNullOrEmpty(sessionID))
         {
            // Try starting the session
            if (!string.IsNullOrEmpty(username))
               sessionID = StartSession(username);
            else
            {
               status = (int)HttpStatusCode.OK;
               return BlankImage;
            }
         }

         if (string.IsNullOrEmpty(sessionID) && settings.ShowBlankImageForUnknownUser)
         {
            status = (int)HttpStatusCode.OK;
            return BlankImage;
         }

         StringBuilder sb = new StringBuilder();
         if (string.IsNullOrEmpty(sessionID))
         {
            if (string.IsNullOrEmpty(username))
               sb.Append("username=_____");
            else
            {
               sb.Append("username=");
               sb.Append(username);
            }
         }
         else
         {
            sb.Append("sessionid=");
            sb.Append(sessionID);
         }

         //Get a random number
         Random random = new Random();
         // A new random number makes each query string differ between requests.
         sb.Append("&random=");
         sb.Append(random.Next());

         string contentType;
         HttpStatusCode httpStatus;
         Image img = GetPinsafeImage(address, sb.ToString(), out contentType, out httpStatus);
         status = (int)httpStatus;
         if (httpStatus == HttpStatusCode.OK)
            return img;

         return BlankImage;
      }

      public Image GetImage(string sessionID, string username, out int status)
      {
         return GetImage(sessionID, username, ImageAddress, out status);
      }

      public Image GetMessage(string sessionID, string username, out int status)
      {
         return GetImage(sessionID, username, MessageAddress, out status);
      }

      /// <summary>
      /// Sends one request using the configured timeout (given in seconds, multiplied into
      /// milliseconds), redirect, user agent, proxy and Accept settings. It returns the open
      /// response stream for 200, or closes the response and returns null otherwise.
      /// </summary>
      private Stream GetPinsafeResponse(string requestUrl, byte[] body, string method, string accept,
         out string contentType, out HttpStatusCode status)
      {
         bool isGet = string.Compare(METHOD_GET, method, true, CultureInfo.InvariantCulture) == 0;
         HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requestUrl);
         request.Timeout = settings.ClientTimeout * 1000;
         request.AllowAutoRedirect = settings.AllowClientRedirect;
         request.Method = method;
         if (!string.IsNullOrEmpty(settings.UserAgent))
            request.UserAgent = settings.UserAgent;
         if (!settings.UseClientProxy)
            request.Proxy = null;
         else if (string.IsNullOrEmpty(settings.ClientProxyUrl))
            request.Proxy = WebRequest.DefaultWebProxy;
         else
            request.Proxy = new WebProxy(settings.ClientProxyUrl);
         request.Accept = accept;
         // ServicePointManager settings are process-wide, so this callback and the protocol choice
         // below also apply to later requests elsewhere in the process.
         if (AcceptSelfSigned)
            ServicePointManager.ServerCertificateValidationCallback = DummyCertificateValidator;
         ServicePointManager.SecurityProtocol = settings.ClientUseTls ?
            SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls :
            SecurityProtocolType.SystemDefault;
         if (!isGet && body != null && body.Length > 0)
         {
            // There might be some invalid data at the beginning of the request body - possibly a
            // byte order mark - so strip out any data that does not appear to be part of the xml data.
            int start = 0;
            int length = body.Length;
            // Leading bytes that are control characters or above 128 are skipped. A UTF-8 byte
            // order mark (EF BB BF) is dropped this way, while the XML starting with < is kept.
            while (start < body.Length && (char.IsControl((char)body[start]) || body[start] > 128))
            {
               start++;
               length--;
            }
            using (Stream stream = request.GetRequestStream())
               stream.Write(body, start, length);
         }

         HttpWebResponse response = (HttpWebResponse)request.GetResponse();
         status = response.StatusCode;

         Stream responseStream = null;
         if (status == HttpStatusCode.OK)
         {
            responseStream = response.GetResponseStream();
            contentType = response.ContentType;
         }
         else
         {
            contentType = "";
            response.Close();
         }

         return responseStream;
      }

      /// <summary>
      /// GET puts the parameters in the query string; other methods send them as an encoded body.
      /// </summary>
      private Image GetPinsafeImage(string requestUrl, string requestParams, out string contentType,
         out HttpStatusCode status)
      {
         byte[] body = null;
         string method = settings.ImageMethod;

         bool isGet = string.Compare(METHOD_GET, method, true, CultureInfo.InvariantCulture) == 0;
         if (!string.IsNullOrEmpty(requestParams))
         {
            if (isGet)
               requestUrl = requestUrl + "?" + requestParams;
            else
               body = Encoding.GetEncoding(settings.ClientEncoding).GetBytes(requestParams);
         }

         Stream responseStream = GetPinsafeResponse(requestUrl, body, method, settings.ImageAccept,
            out contentType, out status);

         if (status == HttpStatusCode.OK)
         {
            // The whole response is copied into a memory stream that is left open, because
            // Image.FromStream needs its stream for the lifetime of the image.
            MemoryStream memoryStream = new MemoryStream();
            if (responseStream != null)
            {
               byte[] buffer = new byte[1024];
               int n = responseStream.Read(buffer, 0, buffer.Length);
               while (n > 0)
               {
                  memoryStream.Write(buffer, 0, n);
                  n = responseStream.Read(buffer, 0, buffer.Length);
               }
               responseStream.Close();
            }

            memoryStream.Position = 0;
            return Image.FromStream(memoryStream);
         }

         contentType = "";
         return null;
      }

      /// <summary>
      /// Applies the configured domain stripping; it is used for request usernames, cookies and
      /// image queries.
      /// </summary>
      public string AdjustUsername(string username)
      {
         return RemoveDomain(username, settings.IgnoreDomainPrefix, settings.IgnoreDomainSuffix);
      }

      // remove the domain prefix and/or the domain suffix from the username
      private static string RemoveDomain(string username, bool ignorePrefix, bool ignoreSuffix)
      {
         // With both options on, ab\cd@ef becomes cd: the text through the first backslash is
         // removed, then the text from the first @ onward. A separator at index 0 is left in
         // place.
         if (string.IsNullOrEmpty(username))
            return username;
         if (ignorePrefix)
         {
            int index = username.IndexOf("\\", StringComparison.Ordinal);
            if (index > 0 && index < username.Length)
               username = username.Substring(index + 1);
         }
         if (ignoreSuffix)
         {
            int index = username.IndexOf('@');
            if (index > 0)
               username = username.Substring(0, index);
         }
         return username;
      }
   }
   // ReSharper restore UnusedMember.Global
}
