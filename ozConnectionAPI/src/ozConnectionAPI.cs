using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using OzCommon;

namespace ozConnectionAPI
{
	/// <summary>
	/// Drivers fill these fields in OnInit; OnGetDescription returns this same object.
	/// </summary>
	public class OzConnectionDescription
	{
			public string	ServiceProviderConnectionName="Sample connection";
			public string	ServiceProviderConnectionDescription="This is a sample connection";
			public string	ServiceProviderConnectionIcon80X56="connicon.gif";
			public string	ServiceProviderProtocol="Sample";
			public string	Page="IP SMS connections (SMS)";
			public string	LicenceName="ALL";
			public int		Order=0;
	}

	/// <summary>
	/// Delivery report states. The drivers name them in three sets; the names of a set map onto
	/// the same values.
	/// </summary>
	public enum DeliveryStatus
	{
		Unknown=0,
		Delivered=1, SUCCESS=Delivered, DeliverySuccess=Delivered,
		NotDelivered=2, FAILED=NotDelivered, FAILURE=NotDelivered, DeliveryFailure=NotDelivered,
		NotDeliveredExpired=3,
		Rejected=4,
		BUFFERED=5, PENDING=BUFFERED,
		InvalidStatusReport=6
	}

	/// <summary>
	/// OnSubmit results: 0 accepted, 1 failed.
	/// </summary>
	public enum OzQueueItemResultCode
	{
		OK=0,
		ProtocolError=1
	}

	/// <summary>
	/// The host side passed to DoInit: logging, settings of the connection, and the callbacks for
	/// received messages and delivery reports.
	/// </summary>
	public interface IConnection
	{
		OzLogger Logwriter{get;}
		string NiceName{get;}
		string PhoneNum{get;}
		bool DeliveryReportRequest{get;set;}
		bool CanLogMsgs{get;}
		bool CanLogComm{get;}
		string ExeDir{get;}
		string ProductName{get;}
		string ProductVersion{get;}
		string ProductUrl{get;}
		int SubmitTimeout{get;}
		int SubmitTimeoutAct{get;}

		void RequestDisconnection();
		void MessageReceived(OzConnectionSMS sms);
		void DeliveryReportReceived(OzConnectionDeliveryReport report);
	}

	/// <summary>
	/// The callbacks the host makes into a driver. DoInit is given the host object.
	/// </summary>
	public interface IConnectionEvents
	{
		void DoInit(IConnection myServer);
		void OnShutdown();

		OzConnectionDescription OnGetDescription();

		void OnConfigure(ozHashtable settings, StringBuilder error);
		int OnConnect();
		void OnDisconnect();
		int OnSubmit(OzConnectionSMS sms, ref int errorCode, ref string errorMessage);
		string OnGetNiceName();

		Form OnGetConfigformControl();
		string OnGetConfigFormControlName();

		bool SendSegmented();
		bool SendTextAsBinary();
		bool SendMultipartTextAsBinary();
		bool SendUnicodeTextAsBinary();
	}

	public class OzConnectionSMS
	{
		public string	MessageId="";
		public string	MessageType="";
		public string	Sender="";
		public string	Receiver="";
		public string	MessageData="";
		public string	CallbackId="";
		public DateTime	SentTime;
		public DateTime	ReceivedTime;

		public string	Username="";
		public string	Userpassword="";
		public string	Userstr="";
		public string	TagOptional="";

		public bool		Encoded;
		public string	Udtext="";
		public string	Udh="";
		public string	Ud="";
		public string	UdhPlusUd="";
		public int		Udl;
		public int		Dcs;
		public int		Pid;

		public bool		Deliveryreportrequest;
		public bool		Tpmms;
		public bool		Tprp;
		public TimeSpan	Validityperiodrel;
		public DateTime	Validityperiodabs;
		public TimeSpan	Firstdeliveryrel;
		public DateTime	Firstdeliveryabs;

		public Dictionary<string,string> OptionalParameters=new Dictionary<string,string>();
	}

	public class OzConnectionDeliveryReport
	{
		public string	ReferenceMessageId="";
		public string	StatusMessage="";
		public string	Sender="";
		public string	Receiver="";
		public DeliveryStatus StatusCode;
		public DateTime	ReceivedTime=DateTime.Now;
	}

	public class OzConnectionEventsImpl: IConnectionEvents
	{
		public IConnection SmsServer;
		public OzConnectionDescription Description=new OzConnectionDescription();

		/// <summary>
		/// SmsServer is set before OnInit runs. The host may pass null just to read the description.
		/// </summary>
		public void DoInit(IConnection myServer)
		{
			SmsServer=myServer;
			OnInit();
		}

		public virtual void	OnInit()
		{
		}

		public virtual void	OnShutdown()
		{
		}

		public virtual OzConnectionDescription OnGetDescription()
		{
			return Description;
		}

		public virtual void OnConfigure(ozHashtable settings, StringBuilder error)
		{
		}

		/// <summary>
		/// 1 means online; drivers with nothing to log in to return this.
		/// </summary>
		public virtual int OnConnect()
		{
			return 1;
		}

		public virtual void OnDisconnect()
		{
		}

		/// <summary>
		/// 0 means accepted, 1 failed; every driver overrides it.
		/// </summary>
		public virtual int OnSubmit(OzConnectionSMS sms, ref int errorCode, ref string errorMessage)
		{
			errorCode=0;
			errorMessage="OnSubmit not implemented";
			return 1;
		}

		public virtual string OnGetNiceName()
		{
			return SmsServer!=null ? SmsServer.NiceName : Description.ServiceProviderConnectionName;
		}

		public virtual Form OnGetConfigformControl()
		{
			return null;
		}

		public virtual string OnGetConfigFormControlName()
		{
			return "";
		}

		public virtual bool SendSegmented()
		{
			return true;
		}

		public virtual bool SendTextAsBinary()
		{
			return false;
		}

		public virtual bool SendMultipartTextAsBinary()
		{
			return false;
		}

		public virtual bool SendUnicodeTextAsBinary()
		{
			return false;
		}
	}
}
