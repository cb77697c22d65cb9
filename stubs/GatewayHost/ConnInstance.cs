// Part of the gateway server stand-in: a connection driver (ozConnectionAPI) and the host object
// it is given.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using OzCommon;
using ozApplicationAPI;
using ozConnectionAPI;

namespace GatewayHost
{
	public class ConnInstance : Instance, IConnection
	{
		public OzConnectionEventsImpl Plugin;
		public bool Connected;
		/// <summary>The settings of the last OnConfigure, with the validator's results.</summary>
		public ozHashtable LastSettings;
		readonly object submitLock = new object();

		public override Type PluginBase
		{
			get { return typeof(OzConnectionEventsImpl); }
		}

		public override string Init()
		{
			Plugin = (OzConnectionEventsImpl)PluginObject;
			DeliveryReportRequest = true;
			Plugin.DoInit(this);
			OzConnectionDescription description = Plugin.OnGetDescription();
			return "(" + description.ServiceProviderConnectionName + ", " + description.ServiceProviderProtocol + ")" + Environment.NewLine + Configure("");
		}

		/// <summary>
		/// Merges the keys into hostdata/NAME/settings.txt and calls OnConfigure with them; what the
		/// driver leaves in the settings is kept.
		/// </summary>
		public override string Configure(string parameters)
		{
			ozHashtable settings = MergeSettings(parameters);
			StringBuilder error = new StringBuilder();
			LastSettings = settings;
			Plugin.OnConfigure(settings, error);
			KeepSettings(settings);
			return error.Length > 0 ? "config errors: " + error.ToString().Trim() : "configured " + Plugin.OnGetNiceName();
		}

		public override string ConfigMenu()
		{
			Form form = Plugin.OnGetConfigformControl();
			if (form == null)
				return "no config form";
			return Host.RenderForm(form, LastSettings);
		}

		public override string Connect()
		{
			int result = Plugin.OnConnect();
			Connected = result == 1;
			return Connected ? "connected" : "not connected (" + result + ")";
		}

		public override string Disconnect()
		{
			Plugin.OnDisconnect();
			Connected = false;
			return "disconnected";
		}

		protected override void OnShutdown()
		{
			if (Connected)
				Disconnect();
			Plugin.OnShutdown();
		}

		/// <summary>
		/// The host's own send: a text message to RECEIVER through this driver.
		/// </summary>
		public string Send(string receiver, string text)
		{
			return Send(receiver, text, "SMS:TEXT", Host.NewMessageId());
		}

		/// <summary>
		/// The host's own MMS: FOLDER's files, and the text as msgtext.txt, go into ExeDir/MMS/ID/
		/// (anew: ids start again at each start), the folder the driver reads for message ID.
		/// </summary>
		public string SendMms(string receiver, string folder, string text)
		{
			string id = Host.NewMessageId();
			string dir = Path.Combine(ExeDir, "MMS", id);
			if (Directory.Exists(dir))
				Directory.Delete(dir, true);
			Directory.CreateDirectory(dir);
			foreach (string file in Directory.GetFiles(folder))
				File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
			if (text != "")
				File.WriteAllText(Path.Combine(dir, "msgtext.txt"), text);
			return Send(receiver, text, "MMS:XML", id);
		}

		string Send(string receiver, string text, string messageType, string id)
		{
			OzConnectionSMS sms = new OzConnectionSMS
			{
				MessageId = id,
				MessageType = messageType,
				Sender = PhoneNum,
				Receiver = receiver,
				MessageData = text,
				SentTime = DateTime.Now,
			};
			string errorMessage;
			return Submit(sms, null, out errorMessage) == (int)OzQueueItemResultCode.OK ? "sent id=" + sms.MessageId : "failed id=" + sms.MessageId + ": " + errorMessage;
		}

		/// <summary>
		/// Turns the text into binary user data when the driver asks for it, then calls OnSubmit.
		/// </summary>
		public int Submit(OzConnectionSMS sms, OzApplicationSMS appSms, out string errorMessage)
		{
			sms.Deliveryreportrequest = DeliveryReportRequest;
			bool unicode = sms.MessageData.Any(c => c > 0xFF);
			bool multipart = sms.MessageData.Length > (unicode ? 70 : 160);
			if (sms.MessageType == "SMS:TEXT" && (unicode ? Plugin.SendUnicodeTextAsBinary() : multipart ? Plugin.SendMultipartTextAsBinary() : Plugin.SendTextAsBinary()))
			{
				byte[] data = unicode ? Encoding.BigEndianUnicode.GetBytes(sms.MessageData) : Encoding.GetEncoding("iso-8859-1").GetBytes(sms.MessageData);
				sms.Encoded = true;
				sms.Udtext = sms.MessageData;
				sms.Ud = new string(data.Select(b => (char)b).ToArray());
				sms.UdhPlusUd = sms.Udh + sms.Ud;
				sms.Udl = data.Length;
				sms.Dcs = unicode ? 8 : 4;
			}
			int errorCode = 0;
			errorMessage = "";
			int result;
			lock (submitLock)
				result = Plugin.OnSubmit(sms, ref errorCode, ref errorMessage);
			if (appSms != null)
				appSms.CallbackId = sms.CallbackId;
			Host.Print(Name, "submit " + sms.MessageId + " to " + sms.Receiver + (sms.Encoded ? " (binary)" : "") + ": " + (result == (int)OzQueueItemResultCode.OK ? "accepted" : "failed (" + result + ", " + errorCode + ") " + errorMessage));
			return result;
		}

		#region IConnection
		public OzLogger Logwriter
		{
			get { return Logger; }
		}

		public string NiceName
		{
			get { return Name; }
		}

		public string PhoneNum
		{
			get { return LastSettings != null && LastSettings["PHONENUM"] is string ? (string)LastSettings["PHONENUM"] : ""; }
		}

		public bool DeliveryReportRequest { get; set; }

		bool IConnection.CanLogMsgs
		{
			get { return Host.CanLogMsgs; }
		}

		bool IConnection.CanLogComm
		{
			get { return Host.CanLogComm; }
		}

		public string ExeDir
		{
			get { return Path.GetDirectoryName(typeof(ConnInstance).Assembly.Location); }
		}

		public string ProductName
		{
			get { return "GatewayHost"; }
		}

		public string ProductVersion
		{
			get { return "1.0"; }
		}

		public string ProductUrl
		{
			get { return "http://localhost/"; }
		}

		public int SubmitTimeout
		{
			get { return 30; }
		}

		/// <summary>A submit that timed out counts as failed.</summary>
		public int SubmitTimeoutAct
		{
			get { return (int)OzQueueItemResultCode.ProtocolError; }
		}

		public void RequestDisconnection()
		{
			Host.Print(Name, "driver requested disconnection");
			Disconnect();
		}

		public void MessageReceived(OzConnectionSMS sms)
		{
			Host.MessageReceived(this, sms);
		}

		public void DeliveryReportReceived(OzConnectionDeliveryReport report)
		{
			Host.DeliveryReportReceived(this, report);
		}
		#endregion
	}
}
