/*
 * Serves an HTTP endpoint that, for a non-empty username, returns an image, a message image, or a
 * single character saying whether the user exists, chosen by the type parameter. Each request
 * builds a client from freshly loaded settings. Failures are logged and leave the response without
 * an image. Replies are marked private and already expired so they are not reused from a cache.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net;
using System.Web;

namespace com.cydalix.filter
{
   // This handler returns the Turing image, the DC message and the user check result

   #region PINsafeClientHandler Class

   internal class PINsafeClientHandler : IHttpHandler
   {
      public void ProcessRequest(HttpContext context)
      {
         HttpRequest request = context.Request;

         // Get the type of http request. It can be the TURing image, the
         // DC message or a user check
         string requestType = request["type"];

         // Get the username for the image
         string userName = request["username"];

         if (!string.IsNullOrEmpty(userName))
         {
            // Any other or missing type value produces an empty response.
            if ("image".Equals(requestType))
               ShowTuringImage(context.Response, userName);
            else if ("message".Equals(requestType))
               RequestMessage(context.Response, userName);
            else if ("exists".Equals(requestType))
               CheckUserExists(context.Response, userName);
         }
      }

      /// <summary>
      /// The handler keeps no instance fields, so one instance can serve many requests.
      /// </summary>
      public bool IsReusable
      {
         get { return true; }
      }

      private static void ShowTuringImage(HttpResponse response, string username)
      {
         PINsafeClient client = new PINsafeClient();
         try
         {
            int status;
            // A null session makes GetImage start one for this user; the using block disposes the
            // image after it is written.
            using (Image turingImage = client.GetImage(null, username, out status))
               WriteImage(response, turingImage, status);
         }
         catch (Exception ex)
         {
            Logger.DefaultLogger.LogError("Error requesting TURing image: {0}\n{1}", ex.Message, ex.StackTrace);
         }
      }

      private static void RequestMessage(HttpResponse response, string username)
      {
         PINsafeClient client = new PINsafeClient();
         try
         {
            int status;
            using (Image image = client.GetMessage(null, username, out status))
               WriteImage(response, image, status);
         }
         catch (Exception ex)
         {
            Logger.DefaultLogger.LogError("Error requesting DC message: {0}\n{1}", ex.Message, ex.StackTrace);
         }
      }

      /// <summary>
      /// A non-200 status is copied to the response and no image is written, while a null image at
      /// 200 is only logged. Images are re-encoded as JPEG.
      /// </summary>
      private static void WriteImage(HttpResponse response, Image img, int statusCode)
      {
         if (statusCode != (int)HttpStatusCode.OK)
         {
            response.StatusCode = statusCode;
            Logger.DefaultLogger.LogError("Received HTTP error {0} requesting TURing image", statusCode);
         }
         else if (img == null)
         {
            Logger.DefaultLogger.LogError("No image received from Northwind server");
         }
         else
         {
            response.ContentType = "image/jpg";
            response.AddHeader("Content-Disposition", "inline; filename=turing.jpg");
            img.Save(response.OutputStream, ImageFormat.Jpeg);
         }
         response.CacheControl = "private";
         // A past expiry together with the no-cache headers keeps the reply out of caches.
         response.ExpiresAbsolute = new DateTime(1970, 1, 1);
         response.AddHeader("Pragma", "no-cache");
      }

      /// <summary>
      /// Writes the single byte '1' or '0'; any exception from the lookup is reported as '0'.
      /// </summary>
      private static void CheckUserExists(HttpResponse response, string username)
      {
         PINsafeClient client = new PINsafeClient();
         bool exists = false;

         if (!string.IsNullOrEmpty(username))
         {
            try
            {
               exists = client.UserExists(username);
            }
            catch
            {
               exists = false;
            }
         }

         byte[] data = new byte[1] { exists ? (byte)'1' : (byte)'0' };
         response.OutputStream.Write(data, 0, 1);

         response.CacheControl = "private";
         response.ExpiresAbsolute = new DateTime(1970, 1, 1);
         response.AddHeader("Pragma", "no-cache");
      }
   }

   #endregion
}
