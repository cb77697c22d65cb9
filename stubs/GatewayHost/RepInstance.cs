// Part of the gateway server stand-in: a reporting plug-in (ozReportingAPI) and the host object it
// is given.
using System;
using System.Collections;
using System.IO;
using ozReportingAPI;

namespace GatewayHost
{
	public class RepInstance : Instance, IOzReporting
	{
		public OzReportingEventsImpl Plugin;

		public override Type PluginBase
		{
			get { return typeof(OzReportingEventsImpl); }
		}

		public override string Init()
		{
			Plugin = (OzReportingEventsImpl)PluginObject;
			Plugin.DoInit(this);
			return "(" + Plugin.GetInstanceName() + ")";
		}

		protected override object MenuClick(string item)
		{
			return Plugin.OnMenuItemClick(new Hashtable(), item);
		}

		protected override object FormPost(Hashtable postData, string item)
		{
			return Plugin.OnFormPost(postData, item);
		}

		protected override void OnShutdown()
		{
			Plugin.OnShutdown();
		}

		#region IOzReporting
		public void RegisterMenuItem(IOzReportingEvents sender, string menuItemName, bool adminonly)
		{
			Host.Print(Name, "menu item: " + menuItemName);
		}

		/// <summary>Ends with a separator, as the reporting plug-ins expect.</summary>
		public string GetConfigDir()
		{
			return ConfigDir + Path.DirectorySeparatorChar;
		}

		public object GetParameter(string parametername)
		{
			throw new NotSupportedException("GetParameter is not used by the plug-ins here");
		}

		/// <summary>The host has no translations: the text is its own.</summary>
		public string Tr(IOzReportingEvents sender, string texttotranslate)
		{
			return texttotranslate;
		}
		#endregion
	}
}
