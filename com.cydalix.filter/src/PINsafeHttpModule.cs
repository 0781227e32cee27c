using System;
using System.Globalization;
using System.Linq;
using System.Web;

namespace com.cydalix.filter
{
   public class PINsafeHttpModule : IHttpModule
   {
      public const string COOKIE_NAME = "PINSAFE";
      private PINsafeSettings settings;
      private Logger logger;

      public void Dispose()
      {
      }

      public void Init(HttpApplication context)
      {
         settings = new PINsafeSettings();
         logger = new Logger(settings);

         context.AuthenticateRequest += AuthenticateRequest;
      }

      private void AuthenticateRequest(object sender, EventArgs args)
      {
         if (!settings.FilterEnabled)
         {
            logger.LogInfo("Filter disabled");
            return;
         }

         HttpApplication app = (HttpApplication)sender;
         HttpContext context = app.Context;

         HttpRequest request = context.Request;
         string unauthenticatedRedirectUrl = settings.LogonUrl;
         string requestPath = request.Path;

         // Check for an existing session
         string requestUrl = request.RawUrl;
         bool requiresAuthentication = CheckAuthenticationRequired(requestPath);
         if (requiresAuthentication)
         {
            // User is accessing a secured or protected page, check the request
            HttpCookie pinsafeCookie = request.Cookies[COOKIE_NAME];
            bool gotCookie = false;
            PINsafeClient client = new PINsafeClient(settings);
            if (pinsafeCookie != null)
               gotCookie = client.CookieValid(pinsafeCookie.Value);
            if (!gotCookie)
            {
               if (pinsafeCookie == null)
                  logger.LogDebug("Authentication required for {0}", requestPath);
               else
                  logger.LogDebug("Invalid cookie: redirecting to login");

               // No valid cookie is present, go to the logon page
               context.Response.Redirect(unauthenticatedRedirectUrl + "?Source=" + requestPath);
               return;
            }

            string newCookie = client.UpdateCookie(pinsafeCookie.Value);
            if (newCookie != null)
            {
               string domain = settings.AuthenticationDomain;
               pinsafeCookie = new HttpCookie(COOKIE_NAME, newCookie) {Path = "/", Domain = domain};
               context.Response.Cookies.Add(pinsafeCookie);
            }
         }
         else
         {
            // Not on the secured resource. Check to see if on the logon page and so trying to log on
            bool atLogon = CheckPath(requestPath.ToLower(), unauthenticatedRedirectUrl);

            int postComparison = String.Compare(request.HttpMethod, "POST", StringComparison.OrdinalIgnoreCase);
            string username = request[settings.UsernameField];
            if (!atLogon && postComparison == 0 && !string.IsNullOrEmpty(username))
            {
               // Authentication is available, so try the login.
               DateTime expiry = DateTime.Now.AddSeconds(settings.IdleTimeSecs);
               string newCookie = null;
               PINsafeClient client = null;
               try
               {
                  // Try to login using the authentication information
                  string otc = request[settings.OTCField];
                  client = new PINsafeClient(settings);
                  newCookie = client.Login(username, "", otc, expiry);
               }
               catch (Exception ex)
               {
                  logger.LogError("Exception thrown authenticating to PINsafe: {0}\n{1}",
                     ex.Message, ex.StackTrace);
               }
               if (newCookie != null)
               {
                  logger.LogDebug("Login successful for user \"{0}\"", username);
                  // Login passed, create the cookie
                  HttpCookie pinsafeCookie = new HttpCookie(COOKIE_NAME, newCookie) { 
                     Expires = expiry, 
                     Domain = settings.AuthenticationDomain, 
                     Path = "/" 
                  };
                  context.Response.Cookies.Add(pinsafeCookie);

                  // See if password expiry warning needs to be displayed
                  if (!string.IsNullOrEmpty(settings.ChangePinUrl) &&
                     client.Warnings != null && client.Warnings.Length > 0)
                  {
                     bool needPasswordExpiredWarning = false;
                     string warning = "";
                     foreach (string warn in client.Warnings)
                     {
                        if (string.Compare(warn, "AGENT_WARN_CHANGE_PIN", true, CultureInfo.InvariantCulture) == 0)
                        {
                           needPasswordExpiredWarning = true;
                           warning = warn;
                           break;
                        }
                        if (string.Compare(warn, "AGENT_WARN_PIN_EXPIRES_TODAY", true, CultureInfo.InvariantCulture) == 0)
                        {
                           needPasswordExpiredWarning = true;
                           warning = warn;
                           break;
                        }
                        if (string.Compare(warn, "AGENT_WARN_PIN_EXPIRY", true, CultureInfo.InvariantCulture) == 0)
                        {
                           needPasswordExpiredWarning = true;
                           warning = warn;
                           break;
                        }
                     }

                     if (needPasswordExpiredWarning)
                     {
                        context.Response.Redirect(settings.ChangePinUrl + "?Username=" +
                           HttpUtility.UrlEncode(client.AdjustUsername(username)) + "&Reason=" + warning + "&Source=" +
                           HttpUtility.UrlEncode(request["wtrealm"]));
                        return;
                     }
                  }
               }
               else
               {
                  logger.LogInfo("Login failed for user \"{0}\"", username);
                  // Login failed, so redirect to the login page again with login error
                  context.Response.Redirect(requestUrl);
               }
            }
         }
      }

      private bool CheckAuthenticationRequired(string requestUrl)
      {
         // Check to see if an authdomain is present or if we are in the list of protected pages
         // Convert url to lowercase to make it case insensitive.
         requestUrl = requestUrl.ToLower();

         // First check that the url is not in the url exclusion list
         if (settings.ExcludedPaths.Any(path => !CheckPath(requestUrl, path)))
         {
            logger.LogDebug("Authentication not required for \"{0}\" - path excluded", requestUrl);
            return false;
         }

         // Next, make sure we're not trying to access the authentication page itself, otherwise
         // js files and images on the logon page will get blocked.
         if (!CheckPath(requestUrl, settings.LogonUrl))
         {
            logger.LogDebug("Authentication not required for \"{0}\" - logon request", requestUrl);
            return false;
         }

         logger.LogDebug("Authentication required for \"{0}\"", requestUrl);
         // Request must be for a protected page, redirect to the logon pages
         return true;
      }

      private static bool CheckPath(string requestUrl, string path)
      {
         string checkPath = path.ToLower();
         if (checkPath.StartsWith("./"))
         {
            // Relative to the url, so check end of string
            string[] requestParts = requestUrl.Split('/');
            string[] compareParts = checkPath.Split('/');
            for (int i = requestParts.Length - 1, j = compareParts.Length - 1; i >= 0 && j >= 0; i--, j--)
            {
               if (j == 0) return false;
               if (!requestParts[i].Equals(compareParts[j])) break;
            }
         }
         else
         {
            // This must be an absolute check
            if (requestUrl.StartsWith(checkPath)) return false;
         }
         return true;
      }
   }
}
