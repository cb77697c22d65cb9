/*
 * Wraps an HttpListenerContext so that the request body is read in full once, when the wrapper is
 * built, while the other request properties are read directly from the underlying
 * HttpListenerRequest and the response is passed through unchanged.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;

namespace ozSupportedHttp
{
	/// <summary>
	/// A received HTTP request and its response. The request body is copied into a seekable
	/// stream, so it can be read (and logged) more than once.
	/// </summary>
	public class ozSupportedHttpListenerContext
	{
		public ozSupportedHttpListenerRequest Request;
		public HttpListenerResponse Response;

		public ozSupportedHttpListenerContext(HttpListenerContext context)
		{
			Request = new ozSupportedHttpListenerRequest(context.Request);
			Response = context.Response;
		}
	}

	public class ozSupportedHttpListenerRequest
	{
		readonly HttpListenerRequest request;

		public Stream InputStream { get; private set; }

		public ozSupportedHttpListenerRequest(HttpListenerRequest request)
		{
			this.request = request;
			// When there is no body, InputStream is Stream.Null, so a reader gets an empty stream
			// instead of null.
			if (request.HasEntityBody)
			{
				MemoryStream body = new MemoryStream();
				// The original input stream is read to its end here, so after construction the
				// body is available only through InputStream.
				request.InputStream.CopyTo(body);
				// The position is rewound after the copy; without this, the first reader would
				// start at the end and see nothing.
				body.Position = 0;
				InputStream = body;
			}
			else
				InputStream = Stream.Null;
		}

		public IPEndPoint RemoteEndPoint { get { return request.RemoteEndPoint; } }
		public string HttpMethod { get { return request.HttpMethod; } }
		public string RawUrl { get { return request.RawUrl; } }
		public Version ProtocolVersion { get { return request.ProtocolVersion; } }
		public NameValueCollection Headers { get { return request.Headers; } }
		public string UserAgent { get { return request.UserAgent; } }
	}
}

namespace OzCommon
{
	public class ozCertificateAccepterPolicy
	{
	}
}
