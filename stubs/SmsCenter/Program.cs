// Stand-in for the SMS centres of the providers the drivers talk to (they can't be reached here):
// SmsCenter.exe PROVIDER PORT [CALLBACK-URL] listens on http://127.0.0.1:PORT/, answers each request
// in the provider's format, prints an outbox line per accepted message, and on a typed
// "mo FROM TO TEXT" injects an incoming SMS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace SmsCenter
{
	public abstract class Provider
	{
		public string CallbackUrl;
		private int lastId;

		public string NewId()
		{
			return Interlocked.Increment(ref lastId).ToString();
		}

		/// <summary>
		/// This only prints the line: no provider here delivers anything to a handset, unlike the
		/// real SMS centres.
		/// </summary>
		public void Outbox(string line)
		{
			Console.WriteLine("outbox " + line);
		}

		public abstract void Handle(HttpListenerContext context, string body);

		public virtual void Mo(string from, string to, string text)
		{
			Console.WriteLine("mo is not supported by this provider");
		}

		public static void Answer(HttpListenerContext context, int status, string contentType, string body)
		{
			byte[] data = Encoding.UTF8.GetBytes(body);
			context.Response.StatusCode = status;
			context.Response.ContentType = contentType;
			context.Response.ContentLength64 = data.Length;
			context.Response.OutputStream.Write(data, 0, data.Length);
			context.Response.Close();
		}

		public static string Post(string url, string contentType, string body, Dictionary<string, string> headers = null)
		{
			using (var client = new WebClient())
			{
				client.Headers[HttpRequestHeader.ContentType] = contentType;
				if (headers != null)
					foreach (var header in headers)
						client.Headers[header.Key] = header.Value;
				return client.UploadString(url, body);
			}
		}
	}

	public static class Program
	{
		public static Provider Create(string name)
		{
			switch (name)
			{
				case "emx": return new EmxProvider();
				case "madar": return new MadarProvider();
				case "infoblast": return new InfoblastProvider();
				case "bezeq": return new BezeqProvider();
				case "vodafonehu": return new VodafoneHuProvider();
				case "http": return new HttpProvider();
				case "parlayx": return new ParlayXProvider();
				default: return null;
			}
		}

		public static int Main(string[] args)
		{
			Provider provider = args.Length >= 2 ? Create(args[0]) : null;
			if (provider == null)
			{
				Console.Error.WriteLine("usage: SmsCenter.exe PROVIDER PORT [CALLBACK-URL]");
				return 2;
			}
			provider.CallbackUrl = args.Length > 2 ? args[2] : null;
			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + args[1] + "/");
			listener.Start();
			Console.WriteLine(args[0] + " listening on http://127.0.0.1:" + args[1] + "/");
			new Thread(() => Serve(listener, provider)) { IsBackground = true }.Start();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] words = line.Split(new[] { ' ' }, 4);
				if (words[0] == "mo" && words.Length == 4)
					provider.Mo(words[1], words[2], words[3]);
				else if (words[0] == "quit")
					break;
			}
			listener.Stop();
			return 0;
		}

		public static void Serve(HttpListener listener, Provider provider)
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ =>
				{
					try
					{
						string body;
						using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
							body = reader.ReadToEnd();
						provider.Handle(context, body);
					}
					catch (Exception e)
					{
						Console.WriteLine("error " + e.Message);
						try { Provider.Answer(context, 500, "text/plain", e.Message); } catch (Exception) { }
					}
				});
			}
		}
	}
}
