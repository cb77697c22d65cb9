// Part of the gateway server stand-in: an application plug-in (ozApplicationAPI) and the host
// object it is given.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using ozApplicationAPI;

namespace GatewayHost
{
	public class AppInstance : Instance, IApplication
	{
		public OzApplicationEventsImpl Plugin;
		public readonly List<string> MenuItems = new List<string>();

		public override Type PluginBase
		{
			get { return typeof(OzApplicationEventsImpl); }
		}

		public override string Init()
		{
			Plugin = (OzApplicationEventsImpl)PluginObject;
			Plugin.DoInit(this);
			return "(" + Plugin.OnGetDescription().ServiceName + ")";
		}

		public override string Enable()
		{
			Plugin.OnEnable();
			return "enabled";
		}

		public override string Disable()
		{
			Plugin.OnDisable();
			return "disabled";
		}

		protected override object MenuClick(string item)
		{
			return Plugin.OnMenuItemClick(item);
		}

		protected override object FormPost(Hashtable postData, string item)
		{
			return Plugin.OnFormPost(postData, item);
		}

		protected override void OnShutdown()
		{
			Plugin.OnShutdown();
		}

		#region IApplication
		public void RegisterMenuItem(string menuItemName, bool mainMenu, bool quickMenu)
		{
			MenuItems.Add(menuItemName);
			Host.Print(Name, "menu item: " + menuItemName);
		}

		public void UnRegisterMenuItem(string menuItemName)
		{
			MenuItems.Remove(menuItemName);
		}

		public string SendMessage(OzApplicationSMS sms)
		{
			return Host.SendMessage(this, sms);
		}

		public string GetConfigDir()
		{
			return ConfigDir;
		}

		public string GetInstanceName()
		{
			return Name;
		}

		/// <summary>No service period is set: always started, never expired.</summary>
		public DateTime GetStartDate()
		{
			return DateTime.MinValue;
		}

		public DateTime GetStopDate()
		{
			return DateTime.MaxValue;
		}

		public bool ServiceExpired()
		{
			return false;
		}

		public bool ServiceNotStarted()
		{
			return false;
		}

		public bool ServiceRunning()
		{
			return true;
		}

		public void CacheForm(Form form1)
		{
		}

		public bool ParseMessagesAndSend(string text)
		{
			throw new NotSupportedException("ParseMessagesAndSend is not used by the plug-ins here");
		}

		public bool ParseMessages(string text, out OzApplicationSMS[] messages)
		{
			throw new NotSupportedException("ParseMessages is not used by the plug-ins here");
		}

		public bool CanLogMsgs
		{
			get { return Host.CanLogMsgs; }
		}

		public bool CanLogComm
		{
			get { return Host.CanLogComm; }
		}
		#endregion
	}
}
