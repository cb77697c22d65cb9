/*
 * Wraps an HttpListener that turns each incoming request into an HttpContext holding the request
 * body, then raises ContextReceived with it. Configure must run before Start, because Start uses
 * the listener that Configure creates. Start serves requests one at a time on a single background
 * thread until Stop ends the listener. Every request gets the same OK body whether or not handling
 * succeeded, and handling errors are reported through main.Error.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace garviNia
{
    /// <summary>
    /// Listens on the listen URL for delivery reports and incoming messages, hands each request to
    /// ContextReceived and answers it with 200 in the configured response content type.
    /// </summary>
    public class HttpHost
    {
        public event EventHandler<HttpContext> ContextReceived;

        private Main _main;
        private HttpListener _listener;

        /// <summary>
        /// Sets the prefix (an invalid URL throws here); a running listener is restarted on it.
        /// </summary>
        public void Configure(Main main, string listenUrl)
        {
            _main = main;
            // This is captured before Stop, so a listener that was running gets started again on
            // the new prefix.
            bool running = _listener != null && _listener.IsListening;
            HttpListener listener = new HttpListener();
            // HttpListener prefixes must end with a slash, so one is appended when it is missing.
            listener.Prefixes.Add(listenUrl.EndsWith("/") ? listenUrl : listenUrl + "/");
            Stop();
            _listener = listener;
            if (running)
            {
                Start();
            }
        }

        public void Start()
        {
            HttpListener listener = _listener;
            if (listener.IsListening)
            {
                return;
            }
            listener.Start();
            // The thread gets this listener object rather than the field. After a reconfigure, the
            // old thread therefore ends with its own stopped listener.
            new Thread(() => Listen(listener)) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            if (_listener != null && _listener.IsListening)
            {
                _listener.Stop();
            }
        }

        private void Listen(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext throws once the listener is stopped, and that ends this thread.
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                HttpContext httpContext = new HttpContext();
                try
                {
                    if (context.Request.HttpMethod == "GET")
                    {
                        // For GET, the query string without its leading ? becomes the body. For
                        // example, /?id=7&status=ok gives id=7&status=ok.
                        httpContext.HttpBody = context.Request.Url.Query.TrimStart('?');
                    }
                    else
                    {
                        // The reader uses the request's declared encoding and falls back to UTF-8.
                        using (StreamReader reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding ?? Encoding.UTF8))
                        {
                            httpContext.HttpBody = reader.ReadToEnd();
                        }
                    }

                    // Handlers run on the listener thread, so a slow handler delays every later
                    // request.
                    if (ContextReceived != null)
                    {
                        ContextReceived(this, httpContext);
                    }
                }
                catch (Exception ex)
                {
                    _main.Error.Report(OzError.GARVINIASP_ERROR_INCOMINGPARSINGFAILED, "MSG", ex.Message);
                }

                // This runs even after a handling failure, so the sender always gets an answer.
                // Errors while writing the answer are ignored, for example when the client has
                // already gone.
                try
                {
                    byte[] data = Encoding.UTF8.GetBytes("OK");
                    context.Response.StatusCode = 200;
                    context.Response.ContentType = _main.OutgoingResponse;
                    context.Response.ContentLength64 = data.Length;
                    context.Response.OutputStream.Write(data, 0, data.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
