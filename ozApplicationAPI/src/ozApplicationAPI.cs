/*
 * Defines the contract between an SMS host and its plug-in applications. The host implements
 * IApplication to offer menu registration, sending, logging, form persistence and service-period
 * checks. A plug-in implements IApplicationEvents to receive lifecycle, message, menu, form-post
 * and web-request callbacks. OzApplicationSMS carries one message between the two and can pull out
 * its keyword or render itself as text. OzApplicationEventsImpl supplies default answers, and its
 * DoInit stores the server reference before calling OnInit, so overrides can use SmsServer from
 * OnInit onward.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace ozApplicationAPI
{
	/// <summary>
	/// The base OnGetDescription returns these field defaults unchanged unless a subclass overrides
	/// it.
	/// </summary>
	public class OzApplicationDescription
	{	
			
			public string	ServiceName="Sample Application";				
			public string	ServiceIcon80X56="appicon.gif";			
			public string	ServiceDescription="This is a sample application";				
			public string	ServiceDescriptionShort="This is sample application";			
			public string	ServiceGroup="General applications";
			public string	LicenceName="ALL";
	}	

	public interface IApplication
	{
		void RegisterMenuItem(string menuItemName, bool mainMenu, bool quickMenu);
		void UnRegisterMenuItem(string menuItemName);

		string SendMessage(OzApplicationSMS sms);

		string GetConfigDir();
		
		string GetInstanceName();

		void Log( string logEntry);

		DateTime GetStartDate();
		DateTime GetStopDate();

		bool ServiceExpired();
		bool ServiceNotStarted();
		bool ServiceRunning();

		void CacheForm(Form form1);
		bool LoadForm(Form form1, string fileName);
		bool SaveForm(Form form1, string fileName);
		bool LoadForm(string formName, string fileName, out Hashtable settings);
		bool SaveForm(string formName, string fileName, Hashtable settings);

		bool ParseMessagesAndSend(string text);
		bool ParseMessages(string text, out OzApplicationSMS[] messages);

		bool CanLogMsgs{get;}
		bool CanLogComm{get;}
	}

	public interface IApplicationEvents
	{   
		void DoInit(IApplication myServer);
		void OnShutdown();
		void OnEnable() ;
		void OnDisable() ;

		OzApplicationDescription OnGetDescription();
		
		bool OnMessageReceived(OzApplicationSMS sms);		
		bool OnMessageDeliveredToNetwork(OzApplicationSMS sms);
		bool OnMessageDeliveredToHandset(OzApplicationSMS sms);
		bool OnMessageDeliveryToNetworkFailed(OzApplicationSMS sms);
		bool OnMessageDeliveryToHandsetFailed(OzApplicationSMS sms);
		bool OnMessageReceviedSendResponse(OzApplicationSMS sms, out OzApplicationSMS responseSms);

		object	OnMenuItemClick(string menuItemName);
		object	OnFormPost(Hashtable postData, string menuItemName);
		
		bool OnWebRequest(System.Net.HttpListenerContext context);
		
		bool OnGetConfigFormTabVisibility(string tabName);
		
		bool AllowedByAll {get;}
		bool AllowedInTrial {get;}
	}

	public class OzApplicationSMS
	{
		public string	MessageId;
		public string	MessageType;
        public string   Sender;
        public string   Receiver;
        public string   MessageData;
        public DateTime SentTime;
        public DateTime ReceivedTime;
        public string   OperatorNames;
		public string	CallbackId;
        public string   Tag;
		public string	Tag2;
		public string	ErrorMessage;

		/// <summary>
		/// Returns the upper-cased first word of the trimmed text, or "" for empty text. For
		/// example, "Hello, world" has a comma at index 5 and gives "HELLO", and text with no
		/// separator is returned whole.
		/// </summary>
		public string GetKeyWord()
		{
			String smsText =this.MessageData.Trim();
			String keyWord="";
			if (smsText.Length>0)
			{
				int keywordEnd = smsText.IndexOfAny(new char[]{' ', '.', ',', ';', '!', ':', '\n', '\r'});
				//'keyword' will contain the first word in the sms message i.e. up to the first ocurance of a space character or any other punctuation
				keyWord=keywordEnd>0 ? smsText.Substring(0,keywordEnd) : smsText;
				keyWord=keyWord.ToUpper();
			}
			return keyWord;
		}

		public override string ToString()
		{
			return ToString(DisplayFormat.FORMAT_SENDER_INFO);
		}

		public enum DisplayFormat{FORMAT_SENDER_INFO, FORMAT_RECEIVER_INFO, FORMAT_CSV};
		/// <summary>
		/// Any format other than the two info formats falls through to the CSV branch.
		/// </summary>
		public string ToString(DisplayFormat format)
		{
			switch (format)
			{
				case DisplayFormat.FORMAT_SENDER_INFO:
					return SentTime + ", " + Sender + ", " + MessageData;
				case DisplayFormat.FORMAT_RECEIVER_INFO:
					return ReceivedTime + ", " + Receiver + ", " + MessageData;
                default: //CSV
					// Every field is wrapped in double quotes, but only MessageData has its
					// embedded quotes escaped, as backslash-quote.
					return "\"" + MessageId + "\",\""+SentTime+"\",\""+ReceivedTime+"\",\""+Sender+"\",\""+Receiver+"\",\""+MessageData.Replace("\"","\\\"")+"\"";
			}
		}
	}

	/// <summary>
	/// Base class for plug-ins: every callback has a harmless default, so subclasses override only
	/// what they need.
	/// </summary>
	public class OzApplicationEventsImpl: IApplicationEvents
	{

		private bool allowedByAll=true;
		private bool allowedInTrial=true;
		/// <summary>
		/// Null until DoInit assigns the host.
		/// </summary>
		protected IApplication SmsServer;

		public virtual void	OnInit()
		{
		} 

		public virtual void	OnEnable()
		{
		} 
			
		public virtual void	OnDisable()
		{
		} 
	
		public virtual void	OnShutdown()
		{
		}
	
		/// <summary>
		/// Assigns SmsServer before calling OnInit, so an OnInit override can already call the
		/// host.
		/// </summary>
		public void DoInit(IApplication myServer)
		{
			SmsServer=myServer;
			OnInit();
		}

		public virtual OzApplicationDescription	OnGetDescription()
		{
			return new OzApplicationDescription();
		}

		/// <summary>
		/// DoInit calls the parameterless OnInit, not this overload. This overload registers
		/// "About" in both the main and quick menus.
		/// </summary>
		public virtual void	OnInit(IApplication myServer)
		{
			SmsServer.RegisterMenuItem("About", true, true);
		}

		public virtual bool OnMessageReceived(OzApplicationSMS sms)
		{
			return true;
		}
		
		public virtual bool OnMessageDeliveredToNetwork(OzApplicationSMS sms)
		{
			return true;
		}
		
		public virtual bool OnMessageDeliveredToHandset(OzApplicationSMS sms)
		{
			return true;
		}

		public virtual bool OnMessageDeliveryToNetworkFailed(OzApplicationSMS sms)
		{
			return true;
		}
		
		public virtual bool OnMessageDeliveryToHandsetFailed(OzApplicationSMS sms)
		{
			return true;
		}

		/// <summary>
		/// By default no reply is produced: the out value is null and false is returned.
		/// </summary>
		public virtual bool OnMessageReceviedSendResponse(OzApplicationSMS sms, out OzApplicationSMS responseSms)
		{
			responseSms=null;
			return false;
		}

		/// <summary>
		/// Only "About" gets text, which matches the item registered by the OnInit overload. Any
		/// other name returns an empty string.
		/// </summary>
		public virtual object OnMenuItemClick(string menuItemName)
		{
			switch (menuItemName)
			{
				case "About":
					return "This is a demo application";
				default:
					return "";
			}
		}
		
		public virtual object OnFormPost(Hashtable postData, string menuItemName)
		{
			return "";
		}

		public virtual bool OnWebRequest(System.Net.HttpListenerContext context)
		{
			return false;
		}

		public virtual bool OnGetConfigFormTabVisibility(string tabName)
		{
			return true;
		}

		/// <summary>
		/// Both flags start true, and only subclasses can change them through the protected
		/// setters.
		/// </summary>
		public bool AllowedByAll
		{
			get
			{
				return allowedByAll;
			}
			protected set
			{
				allowedByAll=value;
			}
		}

		public bool AllowedInTrial
		{
			get
			{
				return allowedInTrial;
			}
			protected set
			{
				allowedInTrial=value;
			}
		}

		/// <summary>
		/// OnGetFormControl and OnConfigure are not members of IApplicationEvents, so callers reach
		/// them only through this class type.
		/// </summary>
		public virtual Form OnGetFormControl(string formName)
		{
			return null;
		}

		public virtual void OnConfigure(OzCommon.ozHashtable settings)
		{
		}
	}
}
