/*
 * Sends one HTTP request synchronously and returns the reply body as a string, or null with an
 * error message. Configure supplies the owning Main and the timeout, and must run before
 * SendRequest, which reads both. SendRequest builds the request from its arguments in a fixed
 * order: session id into the URL, then method and type, authentication, proxy, client certificate,
 * extra headers, then body. It writes the body, reads the reply as UTF-8, and logs both directions
 * when the server allows communication logging.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace garviNia
{
    /// <summary>
    /// Sends one HTTP request and waits for the reply. The reply body is returned for any HTTP status;
    /// error is set only when no reply could be had.
    /// </summary>
    public class HttpSyncSender
    {
        /// <summary>
        /// Owner whose SmsServer decides whether traffic is logged and holds the log writer.
        /// </summary>
        private Main _main;
        /// <summary>
        /// Passed straight to HttpWebRequest.Timeout, which counts milliseconds.
        /// </summary>
        private int _timeout;

        public void Configure(Main main, int timeout)
        {
            _main = main;
            _timeout = timeout;
        }

        /// <summary>
        /// Headers are "Name: Value" (or "Name=Value"). A session id goes in the URL as sessionid.
        /// </summary>
        public string SendRequest(string url, string method, string contentType, string authType, string user, string password,
        string proxy, string proxyUser, string proxyPassword, int proxyPort, string certFile, string certPassword,
        List<string> headers, string body, string sessionId, out string error)
        {
            error = null;
            try
            {
                if (!string.IsNullOrEmpty(sessionId))
                {
                    url += (url.Contains("?") ? "&" : "?") + "sessionid=" + Uri.EscapeDataString(sessionId);
                }

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = method;
                request.ContentType = contentType;
                request.Timeout = _timeout;
                // Each call opens its own connection and closes it after the reply.
                request.KeepAlive = false;

                // Only Basic adds an Authorization header here; e.g. user "u" and password "p"
                // give "Basic dTpw". Any other authType sends no credentials at this point.
                if (authType == AuthenticationType.Basic.Value)
                {
                    request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
                }
                if (!string.IsNullOrEmpty(proxy))
                {
                    // The proxy host and port come from separate arguments; proxy credentials are
                    // attached only when a proxy user is given.
                    WebProxy webProxy = new WebProxy(proxy, proxyPort);
                    if (!string.IsNullOrEmpty(proxyUser))
                    {
                        webProxy.Credentials = new NetworkCredential(proxyUser, proxyPassword);
                    }
                    request.Proxy = webProxy;
                }
                // The client certificate is loaded from its file on every call, and only for https
                // URLs; for http it is ignored.
                if (!string.IsNullOrEmpty(certFile) && url.StartsWith("https:", StringComparison.OrdinalIgnoreCase))
                {
                    request.ClientCertificates.Add(new X509Certificate2(certFile, certPassword));
                }
                foreach (string header in headers)
                {
                    // Splits at the first ':' or '=', so "X-Token: a=b" gives the value "a=b".
                    // Entries with no separator, or with one in the first position, are skipped.
                    int index = header.IndexOfAny(new[] { ':', '=' });
                    if (index > 0)
                    {
                        request.Headers[header.Substring(0, index).Trim()] = header.Substring(index + 1).Trim();
                    }
                }

                if (_main.SmsServer.CanLogComm)
                {
                    _main.SmsServer.Logwriter.Log("-> ", url + " " + body);
                }
                // ContentLength must be the UTF-8 byte count, not the character count; "é" is two
                // bytes. A null body makes GetBytes throw, which ends as the returned error.
                byte[] data = Encoding.UTF8.GetBytes(body);
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                HttpWebResponse response;
                try
                {
                    // HttpWebRequest throws WebException for 4xx and 5xx statuses as well as for
                    // transport failures.
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException ex)
                {
                    // No response object means nothing came back, such as a timeout or a failed
                    // connection, so the exception goes on to the outer catch.
                    if (ex.Response == null)
                    {
                        throw;
                    }
                    // An error status still has a body, which is read and returned like a success.
                    response = (HttpWebResponse)ex.Response;
                }
                using (response)
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    // The body is always decoded as UTF-8, whatever charset the response declares.
                    string reply = reader.ReadToEnd();
                    if (_main.SmsServer.CanLogComm)
                    {
                        _main.SmsServer.Logwriter.Log("<- ", reply);
                    }
                    return reply;
                }
            }
            catch (Exception ex)
            {
                // Every failure, including a bad certificate file or a rejected header, yields a
                // null reply and this message.
                error = ex.Message;
                return null;
            }
        }
    }
}
