using System;
using System.Globalization;
using System.Net;
using Dorribex.Services.Core.Manager;

namespace Dorribex.Services.Core
{
    /// <summary>
    /// Reads the current time from the Date header of the server's answer to GET ServerUrl + "/".
    /// </summary>
    public class NetworkTime
    {
        /// <summary>
        /// configureRequest is called before the request is sent (Utility sets the proxy there).
        /// Returns UTC; any failure propagates to the caller.
        /// </summary>
        public DateTime GetDateTime(IPreferencesManager prefMgr, Action<WebRequest> configureRequest)
        {
            WebRequest request = WebRequest.Create(prefMgr.GetServerUrl() + "/");
            request.Method = "GET";
            configureRequest(request);
            using (WebResponse response = request.GetResponse())
            {
                string date = response.Headers[HttpResponseHeader.Date];
                if (string.IsNullOrEmpty(date))
                    throw new InvalidOperationException("The server's answer has no Date header");
                // RFC 1123 dates are in GMT; "r" parses them without conversion.
                return DateTime.SpecifyKind(DateTime.ParseExact(date, "r", CultureInfo.InvariantCulture), DateTimeKind.Utc);
            }
        }
    }
}
