/*
 * Defines messaging types: OzMessageArgs wraps one OzMessage for event delivery, while OzDialog,
 * OzMessageClient, OzServer and OzMessageServer only declare fields and add no methods of their
 * own.
 */
using System;
using System.Collections.Generic;
using FenreLin.Logger;

namespace FenreLin.Net
{
	/// <summary>
	/// Payload of OzPostMan.OnMessageReceived, carrying one message.
	/// </summary>
	public class OzMessageArgs : EventArgs
	{
		public OzMessage Msg;
		
		public OzMessageArgs (OzMessage msg)
		{
			// The reference is stored as given, and null is not rejected.
			this.Msg = msg;
		}
	}
	
	public class OzDialog
	{
		private List<OzContact> Contacts;
		private List<OzMessage> Messages;
	}
	
	public class OzMessageClient : ManagedItem
	{
		private OzAcc Account;
	}
	
	public class OzServer : OzProtocolStack
	{
		public OzConnDetails ConnDetails;
	}
	
	public class OzMessageServer : OzServer
	{
	}
}
