// Stand-in for the gateway server: the host's part and no more.
// Commands (one a line):
//   load app|conn|rep|book NAME ASSEMBLY.dll    config NAME KEY=value&KEY=value (values URL-escaped)
//   connect|disconnect|enable|disable|shutdown NAME    send CONN RECEIVER TEXT...    mms CONN RECEIVER FOLDER [TEXT]
//   menu NAME [ITEM]    post NAME ITEM KEY=value&... (ITEM up to the first word with '=')    wait SECONDS    quit
//   import BOOK FILE    export BOOK FILE [GROUP]    contacts BOOK    (address book, Excel files)
//   lookup BOOK ADDRESS    resolve BOOK NAME    (the book's answers to the host's lookups)
// A kind of plug-in is added with a case in Load and an Instance subclass; a command with a line in
// the Commands table.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using OzCommon;
using ozApplicationAPI;
using ozConnectionAPI;
using ozForm;
using ozReportingAPI;

namespace GatewayHost
{
	public class Host
	{
		public string DataDir = "hostdata";
		public bool CanLogMsgs = true;
		public bool CanLogComm = true;
		public bool Finished;
		public readonly List<Instance> Instances = new List<Instance>();
		public readonly Dictionary<string, Func<string[], string>> Commands;
		/// <summary>Every printed line, for callers that drive the host in-process.</summary>
		public readonly List<string> Lines = new List<string>();

		readonly TextWriter output;
		int lastMessageId;
		readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		readonly Dictionary<string, SentMessage> sent = new Dictionary<string, SentMessage>();

		public class SentMessage
		{
			public OzApplicationSMS Sms;
			public AppInstance App;
		}

		public Host(TextWriter output)
		{
			this.output = output;
			Commands = new Dictionary<string, Func<string[], string>>(StringComparer.OrdinalIgnoreCase)
			{
				{ "load", a => Load(a[1], a[2], string.Join(" ", a.Skip(3))) },
				{ "config", a => Get(a[1]).Configure(Rest(a, 2)) },
				{ "connect", a => Get(a[1]).Connect() },
				{ "disconnect", a => Get(a[1]).Disconnect() },
				{ "enable", a => Get(a[1]).Enable() },
				{ "disable", a => Get(a[1]).Disable() },
				{ "shutdown", a => Shutdown(Get(a[1])) },
				{ "send", a => Get<ConnInstance>(a[1]).Send(a[2], Rest(a, 3)) },
				{ "mms", a => Get<ConnInstance>(a[1]).SendMms(a[2], a[3], Rest(a, 4)) },
				{ "menu", a => a.Length > 2 ? Get(a[1]).Menu(Rest(a, 2)) : Get(a[1]).ConfigMenu() },
				{ "post", a => { int i = Array.FindIndex(a, 3, w => w.Contains("=")); i = i < 0 ? a.Length : i; return Get(a[1]).Post(string.Join(" ", a.Skip(2).Take(i - 2)), ParseParams(Rest(a, i), true)); } },
				{ "import", a => Get<BookInstance>(a[1]).Import(Rest(a, 2)) },
				{ "export", a => Get<BookInstance>(a[1]).Export(a[2], Rest(a, 3)) },
				{ "contacts", a => Get<BookInstance>(a[1]).Contacts() },
				{ "lookup", a => Get<BookInstance>(a[1]).Lookup(Rest(a, 2)) },
				{ "resolve", a => Get<BookInstance>(a[1]).Resolve(Rest(a, 2)) },
				{ "wait", a => { Thread.Sleep((int)(double.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture) * 1000)); return ""; } },
				{ "quit", a => Quit() },
			};
			new Thread(() => { foreach (Action action in queue.GetConsumingEnumerable()) action(); }) { IsBackground = true, Name = "host queue" }.Start();
		}

		#region Commands
		/// <summary>
		/// Runs one command line and returns its result (also printed). Empty and # lines are skipped.
		/// </summary>
		public string Execute(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				return "";
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			string name = words.Length > 1 ? words[1] : "host";
			string result;
			Func<string[], string> command;
			try
			{
				if (!Commands.TryGetValue(words[0], out command))
					result = "error: unknown command " + words[0];
				else
					result = command(words);
			}
			catch (IndexOutOfRangeException)
			{
				result = "error: missing arguments";
			}
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				result = "error: " + e.GetType().Name + ": " + e.Message;
			}
			Print(words[0] == "load" && words.Length > 2 ? words[2] : name, result);
			return result;
		}

		static string Rest(string[] words, int from)
		{
			return string.Join(" ", words.Skip(from));
		}

		public Instance Get(string name)
		{
			lock (Instances)
			{
				Instance instance = Instances.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
				if (instance == null)
					throw new ArgumentException("no instance named " + name);
				return instance;
			}
		}

		public T Get<T>(string name) where T : Instance
		{
			T instance = Get(name) as T;
			if (instance == null)
				throw new ArgumentException(name + " is not a " + typeof(T).Name);
			return instance;
		}

		/// <summary>
		/// Loads the one public non-abstract class of the assembly that derives from the kind's base
		/// class, gives it a config folder and a logger, and calls its DoInit.
		/// </summary>
		public string Load(string kind, string name, string assemblyPath)
		{
			Assembly assembly = Assembly.LoadFrom(Path.GetFullPath(assemblyPath));
			Instance instance;
			switch (kind.ToLowerInvariant())
			{
				case "app": instance = new AppInstance(); break;
				case "conn": instance = new ConnInstance(); break;
				case "rep": instance = new RepInstance(); break;
				case "book": instance = new BookInstance(); break;
				default: return "error: unknown kind " + kind;
			}
			Type[] types = assembly.GetExportedTypes().Where(t => t.IsClass && !t.IsAbstract && instance.PluginBase.IsAssignableFrom(t)).ToArray();
			if (types.Length != 1)
				return "error: " + types.Length + " classes deriving from " + instance.PluginBase.Name + " in " + assemblyPath;
			instance.Setup(this, name, Activator.CreateInstance(types[0]));
			lock (Instances)
				Instances.Add(instance);
			return "loaded " + types[0].FullName + " " + instance.Init();
		}

		string Shutdown(Instance instance)
		{
			instance.Shutdown();
			lock (Instances)
				Instances.Remove(instance);
			return "shut down";
		}

		string Quit()
		{
			foreach (Instance instance in Instances.ToArray())
				Shutdown(instance);
			queue.CompleteAdding();
			Finished = true;
			return "bye";
		}
		#endregion

		#region Output
		public void Print(string name, string text)
		{
			if (string.IsNullOrEmpty(text))
				return;
			lock (Lines)
				foreach (string line in text.Replace("\r\n", "\n").TrimEnd('\n').Split('\n'))
				{
					Lines.Add(name + ": " + line);
					output.WriteLine(name + ": " + line);
				}
			output.Flush();
		}

		/// <summary>
		/// Waits until a printed line contains the text; true if one did within the time.
		/// </summary>
		public bool WaitFor(string text, int milliseconds = 10000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			do
			{
				lock (Lines)
					if (Lines.Any(l => l.Contains(text)))
						return true;
				Thread.Sleep(50);
			}
			while (DateTime.Now < end);
			return false;
		}
		#endregion

		#region Settings and forms
		/// <summary>
		/// Parses KEY=value&amp;KEY=value; values are URL-unescaped (%26 for &amp;), a '+' is kept.
		/// </summary>
		public static ozHashtable ParseParams(string text, bool upperKeys)
		{
			ozHashtable values = new ozHashtable();
			foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = (eq < 0 ? pair : pair.Substring(0, eq)).Trim();
				string value = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
				values[upperKeys ? key.ToUpperInvariant() : key] = value;
			}
			return values;
		}

		/// <summary>
		/// Captures a form with ozForm, fills it with the settings (validator results included) and
		/// returns its HTML.
		/// </summary>
		public static string RenderForm(Form form, ozHashtable settings)
		{
			ozGUIForm gui = new ozGUIForm();
			gui.CreateFrom(form);
			if (settings != null)
				gui.updateValues(settings);
			return gui.ToHTML(true);
		}

		/// <summary>
		/// A form named by a plug-in: the Form class of that name (or ending in it) in the plug-in's
		/// assembly.
		/// </summary>
		public static Form CreateForm(Assembly assembly, string formName)
		{
			Type type = assembly.GetTypes().FirstOrDefault(t => typeof(Form).IsAssignableFrom(t) && (t.FullName == formName || t.Name == formName || t.FullName.EndsWith("." + formName)));
			if (type == null)
				throw new ArgumentException("no form " + formName + " in " + assembly.GetName().Name);
			return (Form)Activator.CreateInstance(type);
		}

		/// <summary>
		/// Writes posted values into the form's controls of the same name.
		/// </summary>
		public static void FillControls(Control parent, Hashtable values)
		{
			foreach (Control control in parent.Controls)
			{
				string key = control.Name.ToUpperInvariant();
				if (values.ContainsKey(key))
				{
					string value = values[key] as string ?? "";
					if (control is CheckBox)
						((CheckBox)control).Checked = value == "on";
					else if (control is ComboBox && ((ComboBox)control).Items.Contains(value))
						((ComboBox)control).SelectedItem = value;
					else if (control is TextBoxBase || control is ComboBox)
						control.Text = value;
				}
				FillControls(control, values);
			}
		}

		/// <summary>
		/// Renders what a menu click or form post returned: a string as is, a Form or a Hashtable with
		/// "formName" as the form's HTML.
		/// </summary>
		public static string RenderResult(object result, Assembly assembly)
		{
			if (result == null)
				return "(no result)";
			if (result is Form)
				return RenderForm((Form)result, null);
			Hashtable values = result as Hashtable;
			if (values != null && values.ContainsKey("formName"))
			{
				ozHashtable settings = new ozHashtable();
				foreach (DictionaryEntry entry in values)
					if ((string)entry.Key != "formName")
						settings["OZFORM_" + entry.Key] = entry.Value;
				Form form = CreateForm(assembly, (string)values["formName"]);
				ozGUIForm gui = new ozGUIForm();
				gui.CreateFrom(form);
				gui.updateValues(settings, true);
				return gui.ToHTML(true);
			}
			return result.ToString();
		}
		#endregion

		#region Routing
		public string NewMessageId()
		{
			return Interlocked.Increment(ref lastMessageId).ToString();
		}

		/// <summary>
		/// An application's message: a new id now, the submit on the host's queue. A receiver list
		/// is split at commas into one message per number; their ids are returned comma separated.
		/// </summary>
		public string SendMessage(AppInstance app, OzApplicationSMS sms)
		{
			string[] receivers = (sms.Receiver ?? "").Split(',').Select(r => r.Trim()).Where(r => r.Length > 0).ToArray();
			if (receivers.Length > 1)
				return string.Join(",", receivers.Select((receiver, i) =>
				{
					OzApplicationSMS one = i == 0 ? sms : Copy(sms);
					one.Receiver = receiver;
					return SendMessage(app, one);
				}));
			sms.MessageId = NewMessageId();
			if (sms.SentTime == DateTime.MinValue)
				sms.SentTime = DateTime.Now;
			lock (sent)
				sent[sms.MessageId] = new SentMessage { Sms = sms, App = app };
			queue.Add(() => Submit(app, sms));
			return sms.MessageId;
		}

		/// <summary>
		/// Submits through the connection named in OperatorNames, else the first connected one, and
		/// tells the sender and the reporting plug-ins the outcome.
		/// </summary>
		void Submit(AppInstance app, OzApplicationSMS sms)
		{
			try
			{
				ConnInstance conn = PickConnection(sms.OperatorNames);
				Report(r => r.OnEnvelopeAcceptedForDelivery(ToReporting(sms)));
				string errorMessage = "no connected connection";
				int result = conn == null ? (int)OzQueueItemResultCode.ProtocolError : conn.Submit(ToConnection(sms), sms, out errorMessage);
				Print(app.Name, "message " + sms.MessageId + (result == (int)OzQueueItemResultCode.OK ? " delivered to network via " + conn.Name : " failed: " + errorMessage));
				if (result == (int)OzQueueItemResultCode.OK)
				{
					app.Plugin.OnMessageDeliveredToNetwork(sms);
					Report(r => r.OnEnvelopeDeliveredToNetwork(ToReporting(sms)));
				}
				else
				{
					sms.ErrorMessage = errorMessage;
					app.Plugin.OnMessageDeliveryToNetworkFailed(sms);
					Report(r => r.OnEnvelopeDeliveryFailed(ToReporting(sms), errorMessage));
				}
			}
			catch (Exception e)
			{
				Print(app.Name, "error: " + e.Message);
			}
		}

		ConnInstance PickConnection(string operatorNames)
		{
			List<ConnInstance> connected;
			lock (Instances)
				connected = Instances.OfType<ConnInstance>().Where(c => c.Connected).ToList();
			foreach (string name in (operatorNames ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				ConnInstance named = connected.FirstOrDefault(c => string.Equals(c.Name, name.Trim(), StringComparison.OrdinalIgnoreCase));
				if (named != null)
					return named;
			}
			return connected.FirstOrDefault();
		}

		/// <summary>
		/// A driver's incoming message goes to every application and reporting plug-in.
		/// </summary>
		public void MessageReceived(ConnInstance conn, OzConnectionSMS sms)
		{
			OzApplicationSMS appSms = new OzApplicationSMS
			{
				MessageId = string.IsNullOrEmpty(sms.MessageId) ? NewMessageId() : sms.MessageId,
				MessageType = sms.MessageType,
				Sender = sms.Sender,
				Receiver = sms.Receiver,
				MessageData = sms.MessageData,
				SentTime = sms.SentTime,
				ReceivedTime = sms.ReceivedTime == DateTime.MinValue ? DateTime.Now : sms.ReceivedTime,
				CallbackId = sms.CallbackId,
			};
			Print(conn.Name, "received from " + sms.Sender + " to " + sms.Receiver + ": " + sms.MessageData);
			Report(r => r.OnEnvelopeReceived(ToReporting(appSms)));
			foreach (AppInstance app in Instances.OfType<AppInstance>().ToArray())
				app.Plugin.OnMessageReceived(appSms);
		}

		/// <summary>
		/// A delivery report for one of our messages (by our id, else by the provider's CallbackId).
		/// </summary>
		public void DeliveryReportReceived(ConnInstance conn, OzConnectionDeliveryReport report)
		{
			SentMessage message;
			lock (sent)
				if (!sent.TryGetValue(report.ReferenceMessageId ?? "", out message))
					message = sent.Values.FirstOrDefault(m => !string.IsNullOrEmpty(m.Sms.CallbackId) && m.Sms.CallbackId == report.ReferenceMessageId);
			bool delivered = report.StatusCode == DeliveryStatus.Delivered;
			Print(conn.Name, "delivery report " + report.ReferenceMessageId + ": " + report.StatusCode + " " + report.StatusMessage + (message == null ? " (unknown message)" : ""));
			if (message == null)
				return;
			if (delivered)
			{
				message.App.Plugin.OnMessageDeliveredToHandset(message.Sms);
				Report(r => r.OnEnvelopeDeliveredToHandset(ToReporting(message.Sms)));
			}
			else if (report.StatusCode != DeliveryStatus.BUFFERED)
			{
				message.Sms.ErrorMessage = report.StatusMessage;
				message.App.Plugin.OnMessageDeliveryToHandsetFailed(message.Sms);
				Report(r => r.OnEnvelopeDeliveryFailed(ToReporting(message.Sms), report.StatusMessage));
			}
		}

		void Report(Action<IOzReportingEvents> action)
		{
			foreach (RepInstance rep in Instances.OfType<RepInstance>().ToArray())
			{
				try { action(rep.Plugin); }
				catch (Exception e) { Print(rep.Name, "error: " + e.Message); }
			}
		}

		static OzApplicationSMS Copy(OzApplicationSMS sms)
		{
			return new OzApplicationSMS
			{
				MessageType = sms.MessageType,
				Sender = sms.Sender,
				MessageData = sms.MessageData,
				SentTime = sms.SentTime,
				OperatorNames = sms.OperatorNames,
				Tag = sms.Tag,
				Tag2 = sms.Tag2,
			};
		}

		static OzConnectionSMS ToConnection(OzApplicationSMS sms)
		{
			return new OzConnectionSMS
			{
				MessageId = sms.MessageId,
				MessageType = string.IsNullOrEmpty(sms.MessageType) ? "SMS:TEXT" : sms.MessageType,
				Sender = sms.Sender ?? "",
				Receiver = sms.Receiver ?? "",
				MessageData = sms.MessageData ?? "",
				SentTime = sms.SentTime,
				CallbackId = sms.CallbackId ?? "",
			};
		}

		static OzReportingSms ToReporting(OzApplicationSMS sms)
		{
			return new OzReportingSms
			{
				MessageId = sms.MessageId,
				MessageType = sms.MessageType,
				Sender = sms.Sender,
				Receiver = sms.Receiver,
				MessageData = sms.MessageData,
				SentTime = sms.SentTime,
				ReceivedTime = sms.ReceivedTime,
				OperatorNames = sms.OperatorNames,
			};
		}
		#endregion
	}
}
